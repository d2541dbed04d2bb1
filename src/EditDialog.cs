/*
 * Dialog for editing the selected editor ball. OnEnable copies the ball's style, colour, rotation,
 * scale and initial velocity into text fields. MakeEditWindow draws them inside a window that
 * OnGUI recentres every frame. Commit parses each field on its own, keeps only values that parse
 * and pass range checks, refreshes the ball display and saves an undo state.
 */
using UnityEngine;
using System;
using System.Globalization;

[System.Serializable]
public class EditDialog : MonoBehaviour {
	private EditorBall setupBall;								// the ball we are editing
	private Rect winRect;
	private string title;
	public string ballStyle;
	public string ballColor;
	public string ballRotation;
	public string ballScale;
	public string ballvx;
	public string ballvy;

// start up the dialog
	public void OnEnable(){
		setupBall = EditManager.instance.selectedBall;
		ballStyle = setupBall.style.ToString();
		ballColor = setupBall.color.ToString();
		// The invariant culture keeps the decimal point stable, matching the parsing in
		// commitChanges.
		ballRotation = setupBall.transform.eulerAngles.z.ToString(NumberFormatInfo.InvariantInfo);
		ballScale = setupBall.transform.localScale.x.ToString(NumberFormatInfo.InvariantInfo);
		ballvx = setupBall.initialVelocity.x.ToString(NumberFormatInfo.InvariantInfo);
		ballvy = setupBall.initialVelocity.y.ToString(NumberFormatInfo.InvariantInfo);
		winRect = Helpers.RectCentered(200,175);
		title = "Settings for "+setupBall.gameObject.name;
	}

	public void OnGUI(){
		GUI.skin = Global.instance.defaultSkin;	
		winRect.x = Screen.width/2 - winRect.width/2;
		winRect.y = Screen.height/2 - winRect.height/2;
		winRect = GUILayout.Window (0, winRect, MakeEditWindow, title);
	}
	
	public void commitChanges() {
		try {
			// Each field sits in its own try block, so one bad entry leaves just that property
			// unchanged. Style and colour must be valid indexes into the prefab and material
			// arrays.
			int newStyle = int.Parse(ballStyle, NumberFormatInfo.InvariantInfo);
			if ((newStyle < Globals.game.prefabBalls.Length) && (newStyle >= 0)){
				setupBall.style=newStyle;
				setupBall.styleChanged = true;
			}
		} catch (Exception) {
		}
		try {
			int newColor = int.Parse(ballColor, NumberFormatInfo.InvariantInfo);
			if ((newColor < Globals.game.colorsBall.Length) && (newColor >= 0)) {
				setupBall.color=newColor;
				setupBall.colorChanged = true;
			}
		} catch (Exception) {
		}
		try {
			setupBall.transform.rotation = Quaternion.Euler(0,0,float.Parse(ballRotation, NumberFormatInfo.InvariantInfo));
		} catch (Exception) {
		}
		try {
			// Scale is clamped, so an entry of 10 becomes 4.5 and 0.1 becomes 0.25.
			float scale = Mathf.Clamp(float.Parse(ballScale, NumberFormatInfo.InvariantInfo),0.25f,4.5f);
			setupBall.transform.localScale = new Vector3(scale,scale,scale);
		} catch (Exception) {
		}
		try {
			// x is written before y is parsed, so a bad y still leaves the new x in place.
			setupBall.initialVelocity.x = float.Parse(ballvx, NumberFormatInfo.InvariantInfo);
			setupBall.initialVelocity.y = float.Parse(ballvy, NumberFormatInfo.InvariantInfo);
		} catch (Exception) {
		}		
		// The display is refreshed before the undo state is saved, so the snapshot holds the
		// committed values.
		EditManager.instance.selectBall(EditManager.instance.updateBallDisplay(setupBall));

		EditManager.instance.undoManager.saveState();
		
	}
	
	public void MakeEditWindow(int winID) {
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Ball Style");
		// Style and colour fields accept one character, which limits them to a single digit.
		ballStyle = GUILayout.TextField(ballStyle,1,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Ball Color");
		ballColor = GUILayout.TextField(ballColor,1,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Rotation");
		ballRotation = GUILayout.TextField(ballRotation,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label ("Scale");
		ballScale = GUILayout.TextField(ballScale,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.EndHorizontal();
		GUILayout.Label ("Initial Velocity");
		GUILayout.BeginHorizontal();
		GUILayout.Label ("x");
		ballvx = GUILayout.TextField(ballvx,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.Label ("y");
		ballvy = GUILayout.TextField(ballvy,GUILayout.MinHeight(20),GUILayout.Width(75));
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Commit")){
			commitChanges();
			// Disabling the component closes the dialog; the next OnEnable reloads the fields from
			// the selected ball.
			enabled = false;
		}
		if (GUILayout.Button("Close"))
			enabled = false;
		GUILayout.EndHorizontal();
	}
}
