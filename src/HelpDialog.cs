/*
 * Displays a fixed-height help window with an introduction and a two-column table of editor
 * controls, re-centered each frame while the component is enabled. Closing it disables the
 * component and swaps the title, so the first showing reads as a welcome and later ones as plain
 * help.
 */
using UnityEngine;

[System.Serializable]
public class HelpDialog : MonoBehaviour {
	
	public string title = "Welcome to the Splume Level Editor";
	
	/// <summary>
	/// Fixed widths for the action and key columns let each row's FlexibleSpace push the key text
	/// to the right edge, so the columns line up.
	/// </summary>
	private int descriptionWidth = 165;
	private int keyWidth = 115;
	private Rect winRect;
	
	public void OnEnable() {
		// Only the size matters here, because OnGUI recomputes the position each frame.
		winRect = Helpers.RectCentered (450, 500);
	}
	
	public void OnGUI() {
		GUI.skin = Global.instance.defaultSkin;
		
		winRect.x = Screen.width/2 - winRect.width/2;
		winRect.y = Screen.height/2 - winRect.height/2;
		
		// The explicit 500 height lets the FlexibleSpace near the end push the Close button to the
		// bottom.
		winRect = GUILayout.Window (0, winRect, MakeHelpWindow, title, GUILayout.Height(500));
	}
	
	public void MakeHelpWindow (int winID) {
		// Every label here is display text only; the Close button is the only input this method
		// reads.
		GUILayout.Label("Using this Level Editor you can create your own puzzles. " +
			"Once done, share them and challenge your friends!");
		
		GUILayout.Label("The Editor will automatically save your creations when you " +
			"test them or leave. When you're done with your level, use the Share key " +
			"-- Name your level and check the Share With Other Players box to let " +
			"your friends try it!");
		
		GUILayout.BeginHorizontal();
		// Flexible space on both sides centers the heading.
		GUILayout.FlexibleSpace();
		GUILayout.Label("Level Editor Controls", GUILayout.Width(120));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		// Each row repeats the same pattern: the action on the left, a flexible gap, then the key
		// on the right.
		GUILayout.Label ("Create New Ball / Select Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Left click", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Move Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Drag left click", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Rotate Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Alt + Drag", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Change Ball Size", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Ctrl/Cmd + Drag, or Mousewheel", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Set Initial Velocity", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Shift + Drag", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Delete Selected Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("D", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Clone Selected Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("C", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Edit Selected Ball", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("E", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Undo (Redo)", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		// The parentheses mark the Shift modifier that turns Undo into Redo.
		GUILayout.Label ("Ctrl/Cmd + (Shift) + Z", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Return to Level Menu", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("M", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Share Current Level", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("S", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Test Play Current Level", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("Space", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Reset Level to Blank", GUILayout.Width(descriptionWidth));
		GUILayout.FlexibleSpace();
		GUILayout.Label ("R", GUILayout.Width(keyWidth));
		GUILayout.EndHorizontal();
		
		// Absorbs leftover height so the Close button sits at the bottom of the window.
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Disabling stops OnGUI, which hides the window; the changed title persists for the next
		// time it is enabled.
		if (GUILayout.Button("Close Help", GUILayout.Width(85))) {
			this.enabled = false;
			title = "Level Editor Help";
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
}
