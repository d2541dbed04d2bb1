/*
 * Keeps one GUI style holder alive across scene loads: the first instance detaches from its parent
 * and survives loads, and later ones destroy their GameObject. Start derives its styles from the
 * default skin on Global.instance and leaves them unset when there is no skin.
 */
using UnityEngine;
using System;

[Serializable]
public class GlobalGUI : MonoBehaviour {
	public static GlobalGUI instance;
	/// <summary>
	/// Assigned together with instance, so both point to the same object.
	/// </summary>
	public static GlobalGUI use;
	
	public GUIStyle	styleButtonDisabled;
	public GUIStyle	styleButtonLeft;
	public GUIStyle	styleButtonLeftDisabled;
	public GUIStyle	styleLabelCentered;
	public GUIStyle	styleLabelRight;
	
	public void Awake () {
		if (instance) {
			Destroy(this.gameObject);
		} else {
			instance = this;
			use = this;
			this.transform.parent = null;
			DontDestroyOnLoad(this.gameObject);
		}
	}

	public void Start () {
		GUISkin skin = Global.instance.defaultSkin;
		
		if( !skin)
			return;
		
 		styleButtonDisabled = new GUIStyle(skin.button);
		styleButtonDisabled.normal.textColor = Color.gray;
		
		styleButtonLeft = new GUIStyle(skin.button);
		styleButtonLeft.alignment = TextAnchor.UpperLeft;
		
		styleButtonLeftDisabled = new GUIStyle(styleButtonLeft);
		styleButtonLeftDisabled.normal.textColor = Color.gray;
		
		styleLabelCentered = new GUIStyle(skin.label);
		styleLabelCentered.alignment = TextAnchor.LowerCenter;
		
		styleLabelRight = new GUIStyle(skin.label);
		styleLabelRight.alignment = TextAnchor.MiddleRight;
	}
}
