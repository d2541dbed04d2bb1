/*
 * Shows the "You Lose" window for built-in levels, with campaign and survival variants picked by
 * the current game mode. LevelLose turns the component on and sizes the window; in survival it
 * also posts a high-score entry through webTalk and waits until waitHighScoreEntry clears before
 * copying the returned rank into highScoreRank. For user levels LevelLose returns at once, so it
 * neither enables nor sizes this window. Both variants show score, play time and balls fired, and
 * offer retrying the level or going to the title screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DisplayLoseDefault : MonoBehaviour {

    /// <summary>
    /// Stays at its default until survival posting completes; it is shown only on Evvivan builds.
    /// </summary>
    public int highScoreRank;

	Rect winRect;

	public DisplayLoseDefault() {
	}

	public IEnumerator LevelLose() {
		if (GameLevel.instance.userLevel) yield break;

		enabled = true;
		winRect = Helpers.RectCentered(290, 310);

		// In survival the score is posted and the rank is read once posting finishes.
		if (Globals.game.currentMode == (int)Modes.Survival) {
            // The coroutine runs on the webTalk component rather than this one, so this method can
            // only learn its outcome by polling webTalk's flag.
            Globals.webTalk.StartCoroutine(Globals.webTalk.HighScoreEntry("Survival Mode",
                             Globals.game.currentLevel,
                             Globals.score.scoreLevel,
                             GameLevel.instance.trackBallsFired,
                             GameLevel.instance.trackPlayTime
                             ));
            // Checks once per frame; highScoreRank is read only after the post reports it has
            // finished.
            while (Globals.webTalk.waitHighScoreEntry) {
                yield return null;
            }
            highScoreRank = Globals.webTalk.highScoreRank;
		}

		yield return null;
	}

	public void OnGUI() {
		GUI.skin = Global.instance.defaultSkin;
		// Re-centres the window every frame, so it stays centred if the screen size changes.
		winRect.x = Screen.width / 2 - winRect.width / 2;
		winRect.y = Screen.height / 2 - winRect.height / 2;
		// The mode is checked on every GUI pass, so the variant always follows currentMode.
		if (Globals.game.currentMode == (int)Modes.Survival) winRect = GUILayout.Window(0, winRect, GUISurvival, "You Lose", GUILayout.Width(290));
		else winRect = GUILayout.Window(0, winRect, GUICampaign, "You Lose", GUILayout.Width(290));
	}

	public void GUICampaign(int winID) {
		GUILayout.Label("Oh noes!  You lost!");
		// Evvivan builds mention saved progress and the level editor; other builds get a shorter
		// encouragement.
		if (Global.use.build == EnumBuildTarget.Evvivan)
			GUILayout.Label("Fear not, though, you can always try again!  The game will save your progress, so feel free to come back anytime.\n\nOur levels too tricky?  Make your own in the level editor!");
		else
			GUILayout.Label("Fear not, though, you can always try again!  You can try as many times as you need to.  Take your time!");

		GUILayout.BeginHorizontal();
		GUILayout.Label("Your Score:", GUILayout.Width(75));
		GUILayout.Label(String.Format("{0:#,0}", Globals.score.scoreLevel), GUILayout.Width(200));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Your Time:", GUILayout.Width(75));
		GUILayout.Label(Helpers.FormatTime(GameLevel.instance.trackPlayTime), GUILayout.Width(200));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Balls Fired:", GUILayout.Width(75));
		GUILayout.Label(String.Format("{0:#,0}", GameLevel.instance.trackBallsFired), GUILayout.Width(200));
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("Try Again")) {
			Globals.game.FlowRetryLevel();
		}

		if (GUILayout.Button("Main Menu")) {
			Globals.game.FlowTitle();
		}

		GUILayout.EndHorizontal();
	}

	public void GUISurvival(int winID) {
		GUILayout.Label("Oh noes!  You lost!");
		GUILayout.Label("You fought the good fight, but the balls kept coming.  Try for big combos to push back your inevitable demise.  Try to beat your highest score!");

		GUILayout.BeginHorizontal();
		GUILayout.Label("Your Score:", GUILayout.Width(75));
		// Survival shows scoreTotal, while the campaign variant shows scoreLevel.
		GUILayout.Label(String.Format("{0:#,0}", Globals.score.scoreTotal), GUILayout.Width(200));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Your Time:", GUILayout.Width(75));
		GUILayout.Label(Helpers.FormatTime(GameLevel.instance.trackPlayTime), GUILayout.Width(200));
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Balls Fired:", GUILayout.Width(75));
		GUILayout.Label(String.Format("{0:#,0}", GameLevel.instance.trackBallsFired), GUILayout.Width(200));
		GUILayout.EndHorizontal();

        // The rank row appears only on Evvivan builds, matching where a rank is fetched for
        // display.
        if (Global.use.build == EnumBuildTarget.Evvivan) {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Your Rank:", GUILayout.Width(75));
            GUILayout.Label(String.Format("{0:#,0}", highScoreRank), GUILayout.Width(200));
            GUILayout.EndHorizontal();
        }

		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("Try Again")) {
			Globals.game.FlowRetryLevel();
		}

		if (GUILayout.Button("Main Menu")) {
			Globals.game.FlowTitle();
		}

		GUILayout.EndHorizontal();
	}

	public void Main() {}
}
