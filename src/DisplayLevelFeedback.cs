/*
 * Shows an end-of-level window for a user-made level, listing the level score, per-event score
 * totals and note counts, and letting a non-guest player send a 1 to 5 rating with comments to the
 * server. Start asks the server whether this player already rated the level and keeps the answer
 * in ourScore. LevelWin or LevelLose sets the message and runs Display, which fades the window in
 * on a win and then reveals the next-level button. OnGUI draws nothing until display is set, and
 * ourScore decides whether the rating form or the thank-you summary appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class DisplayLevelFeedback : MonoBehaviour {
	string message;
	bool display = false;
	/// <summary>
	/// -1 means no rating is known; any other value is the 1-based rating shown in the summary.
	/// </summary>
	int ourScore = -1;
	string ourComments = String.Empty;
	bool showButtons = false;
	float fade = 0;
	bool stopped = false;
	bool[] toggles = new bool[5]; 	//Size = 5
	bool[] toggleStatus = new bool[5]; //Size = 5
	/// <summary>
	/// Zero-based selection in the rating grid, so 2 preselects the "3" button.
	/// </summary>
	int index = 2;
	string comments = String.Empty;
	bool ratingSent = false;
	bool useFade = false;
	Rect winRect;

	public IEnumerator Start() {
		//Have we rated this level?
		ourScore = -1;
		EvvivanForm connection = Evvivan.GetForm();
		connection.AddField("levelid", Globals.game.currentEditorLevel.id);
		//All feedback comes back in string format
		yield return connection.Submit("splume_get_rating");
		if (connection.OK()) {
			var lines = connection.GetLines();
			// A first reply line of "1" means a rating exists and the second line holds it, parsed
			// with invariant culture so it reads the same on any locale; any other reply leaves
			// ourScore at -1 and the form stays.
			if (lines[0] == "1") ourScore = Int32.Parse(lines[1], CultureInfo.InvariantCulture.NumberFormat);
		}
		// Only the size matters here, since OnGUI re-centres the window every frame.
		winRect = Helpers.RectCentered(350, 400);
		yield return null;
	}

	public void LevelWin() {
		display = true;
		message = "Great job!  You beat this level!";
		useFade = true;
		StartCoroutine(Display());
	}

	public void LevelLose() {
		display = true;
		message = "You snatched defeat from the jaws of victory!  Err, oops.";
		useFade = false;
		StartCoroutine(Display());
	}

	public IEnumerator Display() {
		enabled = true;
		fade = 0;
		if (useFade) {
			// Fade rises by one per second, so a full fade-in takes about one second unless
			// stopped ends it early.
			while (!(stopped) && fade < 1) {
				fade = fade + Time.deltaTime*1;
				yield return null;
			}
		}
		// Forces full opacity whether or not the loop ran, so on a loss, where useFade is false,
		// the window appears at once.
		fade = 1;
		showButtons = true;
		yield return null;
	}

	//Submit a rating for a level to the server
	public IEnumerator RateLevel(int score) {
		ratingSent = true;
		// Turns the zero-based grid index into the 1 to 5 rating, e.g. index 2 sends 3; setting
		// ourScore before the request switches the window to the summary on the next repaint
		// without waiting for the server.
		ourScore = score + 1;
		// Keeps the comments as sent for the summary, separate from the editable text area.
		ourComments = comments;

		EvvivanForm connection = Evvivan.GetForm();
		connection.AddField("levelid", Globals.game.currentEditorLevel.id);
		connection.AddField("score", ourScore);
		connection.AddField("comments", ourComments);
		yield return connection.Submit("splume_set_rating");
		yield return null;
	}

	public void OnGUI() {
		if (!display) return;

		GUI.skin = Global.instance.defaultSkin;
		Color c = GUI.color;
		// The alpha set here applies to everything drawn in the window.
		c.a = fade;
		GUI.color = c;
		winRect.x = Screen.width * .5f - winRect.width * .5f;
		winRect.y = Screen.height * .5f - winRect.height * .5f;
		winRect = GUILayout.Window(0, winRect, CreateEndWindow, "User Level Feedback", GUILayout.Width(350));
	}

	public void CreateEndWindow(int id) {
		GUILayout.Label(message);

		GUILayout.BeginHorizontal();
		GUILayout.Label("Level Score:", GUILayout.Width(85));
		GUILayout.Label(String.Format("{0:#,0}", Globals.score.scoreLevel), GUILayout.Width(200));
		GUILayout.EndHorizontal();
		foreach (string key in Globals.score.events.Keys) {
			ScoreTrack track = (ScoreTrack)Globals.score.events[key];
			GUILayout.BeginHorizontal();
			GUILayout.Label(track.type + ":", GUILayout.Width(85));
			GUILayout.Label(String.Format("{0:#,0} ({1} times)", track.score, track.count), GUILayout.Width(200));
			GUILayout.EndHorizontal();
		}
		foreach (string key in Globals.score.notes.Keys) {
			int count = (int)Globals.score.notes[key];
			GUILayout.BeginHorizontal();
			GUILayout.Label(key + ":", GUILayout.Width(85));
			GUILayout.Label("" + count, GUILayout.Width(200));
			GUILayout.EndHorizontal();
		}

		// Guests see only the score breakdown and no rating section.
		if (Globals.webTalk.playerHash != "guest") {
			if (ourScore == -1) {
				GUILayout.BeginHorizontal();
				GUILayout.Label("Rate Level:", GUILayout.Width(85));
				index = GUILayout.SelectionGrid(index, new string[] {"1", "2", "3", "4", "5"}, 5);
				GUILayout.EndHorizontal();

				GUILayout.Label("Comments:");
				comments = GUILayout.TextArea(comments, GUILayout.Height(80));

				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				// After a click, ourScore is no longer -1, so this button is gone from the next
				// repaint on.
				if (GUILayout.Button("Submit Rating")) StartCoroutine(RateLevel(index));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();

			} else {
				GUILayout.Space(10);
				GUILayout.Label("Thanks for rating this level!");

				GUILayout.BeginHorizontal();
				GUILayout.Label("Your Rating:", GUILayout.Width(85));
				GUILayout.Label("" + ourScore, GUILayout.Width(200));
				GUILayout.EndHorizontal();

				if (ourComments.Length > 0) {
					GUILayout.BeginHorizontal();
					GUILayout.Label("Comments:", GUILayout.Width(85));
					GUILayout.Label(ourComments, GUILayout.Width(200));
					GUILayout.EndHorizontal();
				}
			}
		}

		GUILayout.FlexibleSpace();

		// The button appears only once Display has finished its fade.
		if (showButtons && GUILayout.Button("Play Next Level")) {
			Globals.game.FlowNextLevel();
		}
	}

	public void Main() {}
}
