/*
 * Shows the online leaderboards, one game mode at a time. The modes are Survival first, then each
 * campaign level name. getHighScores sends the mode name in an Evvivan form and stores the reply
 * in hsContents. A reply containing "#Scorelist" is split into cleaned lines in scores and drawn
 * as a table; any other reply or error text is shown as a label. Previous and Next cycle through
 * the modes and start a new fetch each time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SceneHighScores : MonoBehaviour 
{
	public int currentMode;
	public string currentTitle;
	
	public string scoresLocation;

	public string[] gameModes;
	
	public string hsContents;
	public Vector2 scrollPosition;
	public bool showScores;
	public string[] scores;

	private Rect winRect;
	
	public SceneHighScores ()
	{
		hsContents = "Loading Scores List...";
		scrollPosition = Vector2.zero;
	}
	
	public void Awake ()
	{
		// Construct game modes list
		gameModes = new string[Globals.game.levelsCampaign.Length + 1];
		gameModes[0] = "Survival Mode";
		
		int i = 1;
		foreach (string game in Globals.game.levelsCampaign)
			gameModes[i++] = game;

		scoresLocation = Globals.webTalk.backURL + "highscores.php";
		
		currentMode = 0;
		currentTitle = gameModes[0];
		StartCoroutine(getHighScores(currentMode));
		
		// Leaves a 5-pixel margin on each side once the window is centered.
		winRect = Helpers.RectCentered(Screen.width - 10, Screen.height - 10);
	}
	
	public void OnGUI()
	{
		GUI.skin = Global.instance.defaultSkin;
		winRect.x = Screen.width  / 2 - winRect.width  / 2;
		winRect.y = Screen.height / 2 - winRect.height / 2;
		winRect   = GUILayout.Window (0, winRect, MakeHighScoresWindow, "High Scores");
	}
	
	public IEnumerator getHighScores ( int mode ) 
	{
		hsContents = "Loading Scores List...";
		
		EvvivanForm form = Evvivan.GetForm();
		// The mode is sent by name, not by index.
		form.AddField("mode", gameModes[mode]);
		
		yield return form.Submit("splume_get_leaderboards");
		// A reply for a mode the player has already left is dropped.
		if (mode != currentMode) yield break;
		
		if (form.www.error != null) 
			hsContents = "Error retrieving scores list. " + form.www.error;
		else
			hsContents = form.GetData();
		
		// Anything without the marker, including an error message, is shown as plain text by
		// displayHighScores.
		showScores = hsContents.Contains("#Scorelist"); 
		if (showScores)
		{
			scores = hsContents.Split("\n"[0]);
			for (int i = 0; i < scores.Length; i++)
			{
				string nextLine = scores[i];
				// Everything from the first '#' onward is cut, so the marker line becomes empty
				// and displayHighScores skips it.
				int comment = nextLine.IndexOf("#");
				if (comment >= 0)
					nextLine = nextLine.Substring (0, comment);
				nextLine = nextLine.Trim();
				scores[i] = nextLine;
			}
		}
	}
	
	public void MakeHighScoresWindow (int winID) 
	{
		GUILayout.BeginHorizontal();
			if (GUILayout.Button("Previous", GUILayout.Width(100)))
			{
				// Length - 1 is added before the modulo so the index never goes negative: with 11
				// modes, (0 + 10) % 11 wraps 0 to 10.
				currentMode = (currentMode + gameModes.Length - 1) % gameModes.Length;
			    currentTitle = gameModes[currentMode];
			    // A quick second click starts another fetch; only the current mode's reply sets
			    // the list.
			    StartCoroutine(getHighScores(currentMode));
			}
			GUILayout.Label(currentTitle, GUILayout.ExpandWidth(true));
			if (GUILayout.Button("Next", GUILayout.Width(100)))
			{
				// With 11 modes, (10 + 1) % 11 wraps back to 0, which is Survival.
				currentMode = (currentMode + 1) % gameModes.Length;
			    currentTitle = gameModes[currentMode];
			    StartCoroutine(getHighScores(currentMode));
			}
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical("box", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.BeginHorizontal();
				GUILayout.Label("Rank", GUILayout.Width(50));
				GUILayout.Label("Player", GUILayout.Width(180));
				GUILayout.Label("Time", GUILayout.Width(100));
				GUILayout.Label("Balls", GUILayout.Width(100));
				GUILayout.Label("Score", GUILayout.Width(120));
			GUILayout.EndHorizontal();
			
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
				displayHighScores();
			GUILayout.EndScrollView();
		GUILayout.EndVertical();
		

	    if (GUILayout.Button ("Back to Title"))
	        Globals.game.FlowTitle();
	}

	public void displayHighScores()
	{
		if (showScores) 
		{
			foreach (string line in scores)
            {
				if (line != string.Empty)
				{
                // Each row is tab-separated into rank, player, time, balls and score, so at least
                // five fields are read.
                string[] lineData = line.Split("\t"[0]);
				
                GUILayout.BeginHorizontal();
                    GUILayout.Label(lineData[0].Trim(), GUILayout.Width(50));
                    GUILayout.Label(lineData[1].Trim(), GUILayout.Width(180));
					GUILayout.Label(lineData[2].Trim(), GUILayout.Width(100));
					GUILayout.Label(lineData[3].Trim(), GUILayout.Width(100));
                    // The score is parsed with the invariant culture, then shown with digit
                    // grouping: 1234567 becomes 1,234,567 under a culture that uses commas.
                    GUILayout.Label(string.Format("{0:#,0}", int.Parse(lineData[4].Trim(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), GUILayout.Width(120));
                GUILayout.EndHorizontal();
				}
            }
		} 
		else
			GUILayout.Label( hsContents );
	}
}
