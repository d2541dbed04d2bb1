using UnityEngine;
using System.Collections;

/// <summary>
/// Channels of listeners. Send hands a message to every listener of its channel as the method
/// named "_" plus the message class name without "Message", so MessageNewGame calls _NewGame.
/// </summary>
[System.Serializable]
public class Messenger : MonoBehaviour {
	public static Messenger use;
	private Hashtable channels = new Hashtable();

	public void Awake() {
		use = this;
	}

	public void Listen( string channel, MonoBehaviour listener ) {
		ArrayList listeners = (ArrayList)channels[channel];
		if( listeners == null ) channels[channel] = listeners = new ArrayList();
		if( !listeners.Contains(listener) ) listeners.Add(listener);
	}

	public void Send( string channel, object message ) {
		ArrayList listeners = (ArrayList)channels[channel];
		if( listeners == null ) return;
		string handler = "_" + message.GetType().Name.Replace("Message", string.Empty);
		foreach( MonoBehaviour listener in listeners.ToArray() ) {
			if( listener ) listener.SendMessage(handler, message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
