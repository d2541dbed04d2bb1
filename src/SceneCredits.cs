/*
 * Draws the credits window with one button that returns to the title screen.
 */
using UnityEngine;

[System.Serializable]
public class SceneCredits : MonoBehaviour 
{
	private Rect winRect;
	
	public void OnEnable()
	{
		winRect = Helpers.RectCentered(290, 290);
	}
	
	public void OnGUI () 
	{
		
		GUI.skin = Global.instance.defaultSkin;
		// The window is recentered on every OnGUI call, so it follows screen resizes and any drag
		// is undone on the next frame.
		winRect.x = Screen.width  / 2 - winRect.width  / 2;
		winRect.y = Screen.height / 2 - winRect.height / 2;
		winRect = GUILayout.Window(0, winRect, MakeCreditsWindow, "Splume Credits", GUILayout.Width(290));
	}

	public void MakeCreditsWindow (int winID) 
	{
		GUILayout.Label("Thanks for playing!  We hope you enjoy Splume as much as we enjoyed making it for you.");
		GUILayout.Space(5);
		GUILayout.Label("We are Bluefin Games:");
		GUILayout.Label("-Alex Morgan\n-Jamie Carter\n-Sam Reed\n-Casey Lane\n-Robin Hale");
		GUILayout.Space(30);
		GUILayout.Label("Special Thanks to Unity Technologies!");
		
		GUILayout.FlexibleSpace();
	    if (GUILayout.Button ("Back to Title"))
	        Globals.game.FlowTitle();
	}
}
