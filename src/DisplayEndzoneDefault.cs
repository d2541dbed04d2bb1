/*
 * Shows a centered "Lose in N!" countdown during the last three seconds reported through
 * EndzoneUpdate, until LevelLose disables the component.
 */
using UnityEngine;

[System.Serializable]
public class DisplayEndzoneDefault : MonoBehaviour {
	private float secondsDisplay;
	
	public GUIStyle styleTimer;
	
	public DisplayEndzoneDefault () {
		secondsDisplay = 0;
	}
	
	public void EndzoneUpdate (float secondsUntil) {
		// A value of 3 or more stores 0, which hides the label; 2.46 shows as "Lose in 2.5!".
		secondsDisplay = (secondsUntil < 3) ? secondsUntil : 0;
	}
	
	public void LevelLose () {
		this.enabled = false;
	}
	
	public void OnGUI () {
		GUI.skin = Global.instance.defaultSkin;
	
		if (secondsDisplay > 0) {
			// display seconds until
			GUILayout.BeginArea (Helpers.RectCentered(800, 600));
			GUILayout.Label (string.Format("Lose in {0:0.0}!",secondsDisplay),styleTimer);
			GUILayout.EndArea();
		}
	}
}
