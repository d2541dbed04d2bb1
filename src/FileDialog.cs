/*
 * Shows a centered window that either saves the current editor level under a typed name with a
 * share flag, or clears the board. setMode picks which and sets the title and button text.
 * Enabling the component shows the window, and pressing either button disables it again.
 */
using UnityEngine;

[System.Serializable]
public class FileDialog : MonoBehaviour {
	
	private string filename;
	private bool publish = false;
	private int mode = 0; // save or reset
	
	private string title = "Share Current Level";
	private string commitText = "Save";
	
	private Rect winRect;
	
	// ----- Activation -----
	
	public void Start() {
		// fill it up with our current level
		filename = Globals.game.currentEditorLevel.title;
	}
	
	/// <summary>
	/// Status 0 means saved and 1 means published, as commitChanges writes them; any other status
	/// leaves publish as it was.
	/// </summary>
	public void OnEnable() {
		// fill it up with our current level
		if (Globals.game.currentEditorLevel.status == 0) {
			publish = false;
		} else if (Globals.game.currentEditorLevel.status == 1) {
			publish = true;
		}
		
		winRect = Helpers.RectCentered (275, 75);
	}
	
	public void OnGUI() {
		GUI.skin = Global.instance.defaultSkin;
		
		// Recentering every frame overrides any drag returned by GUILayout.Window, so the window
		// stays centered.
		winRect.x = Screen.width/2 - winRect.width/2;
		winRect.y = Screen.height/2 - winRect.height/2;
		winRect = GUILayout.Window (0, winRect, MakeFileWindow, title);
	}
	
	// ----- Buttons and Such -----
	
	public void commitChanges() {
		if (mode == 0) {
			// change level props
			Globals.game.currentEditorLevel.title = filename;
			if (publish) {
				Globals.game.currentEditorLevel.status = 1; // published
			} else {
				Globals.game.currentEditorLevel.status = 0; // saved
			}
			
			// save it out
			EditManager.instance.saveLevel(Globals.game.currentEditorLevel);
			
		} else if (mode == 1) {
			// reset current level
			EditManager.instance.clearLevel();
			// Recording the empty board after clearing makes the reset a step that undo can
			// reverse.
			EditManager.instance.undoManager.saveState();
		}
	}
	
	/// <summary>
	/// Matching ignores case, and any other string leaves mode, title and button text unchanged.
	/// </summary>
	public void setMode (string newMode) {
		// reset shared state variables
		if (string.Compare(newMode, "save", true) == 0) {
			// set mode to save
			mode = 0;
			title = "Share Current Level";
			commitText = "Save";
		} else if (string.Compare(newMode, "reset", true) == 0) {
			mode = 1;
			title = "Reset Level";
			commitText = "Make It So";
		}
	}
	
	// WINDOWS
	
	public void MakeFileWindow (int winID) {
		
		if (mode != 1) {	
			GUILayout.Label ("Level Name");
			// The name is capped at 24 characters.
			filename = GUILayout.TextField(filename, 24, GUILayout.Height(20), GUILayout.ExpandWidth(true));
			publish = GUILayout.Toggle(publish, "Share With Other Players");
		} else {
			GUILayout.Label ("Clear the current board?");
		}
		
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button(commitText)) {
			commitChanges();
			this.enabled = false;
		}
		if (GUILayout.Button("Cancel")) {
			this.enabled = false;
		}
		GUILayout.EndHorizontal();
	}
}
