/*
 * Draws a centered intro window naming the level or mode, fading it in while PreloadBegin runs and
 * out while PreloadEnd runs. Both coroutines share fade, which OnGUI applies as the GUI alpha.
 * They also share stopped, which PreloadEnd sets to cut a still-running fade-in short before the
 * component destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DisplayIntroDefault : MonoBehaviour {
	
	public GUIStyle styleIntro;
	
	public float speed = 1;
	private float fade = 0;
	private bool stopped = false;
	private Rect winRect;
	
	public IEnumerator PreloadBegin () {
		this.enabled = true;
		fade = 0;
		winRect = Helpers.RectCentered (640, 200);
		while (!stopped && fade < 1) {
			// At speed 1 the fade takes about one second, and speed 2 halves that.
			fade += Time.deltaTime * speed;
			yield return null;
		}
	}
	
	public IEnumerator PreloadEnd () {
		stopped = true;
		// A disabled component skips the fade-out and is destroyed at once.
		while (this.enabled && fade > 0) {
			fade -= Time.deltaTime * speed;
			yield return null;
		}

		Destroy(this);
	}
	
	public void OnGUI () {
		GUI.skin = Global.instance.defaultSkin;
		
		Color color = GUI.color;
		color.a = fade;
		GUI.color = color;
		
		winRect.x = Screen.width/2 - winRect.width/2;
		winRect.y = Screen.height/2 - winRect.height/2;
		winRect = GUILayout.Window (0, winRect, MakeIntroWindow, "");
	}
	
	public void MakeIntroWindow (int winID) {
		int currentMode = Globals.game.currentMode;
		
		if (currentMode == (int)Modes.Campaign) {
			// currentLevel is zero-based, so level 0 shows as "Level 1".
			GUILayout.Label("Level " + (Globals.game.currentLevel+1), styleIntro);
			GUILayout.Label("" + Application.loadedLevelName, styleIntro);
			
		} else if (currentMode == (int)Modes.Survival) {
			GUILayout.Label("Surival Mode", styleIntro);
			GUILayout.Label("Good luck!  You'll need it.", styleIntro);
			
		} else if (currentMode == (int)Modes.UserLevelPlay) {
			
			if (GameLevel.instance.inEditorPreview) {
				GUILayout.Label ("Editor Preview", styleIntro);
			} else {
				GUILayout.Label (Globals.game.currentEditorLevel.title, styleIntro);
				GUILayout.Label ("by "+Globals.game.currentEditorLevel.authorName, styleIntro);
			}
			
		}
	}
}
