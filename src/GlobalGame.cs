/*
 * Drives scene flow and holds shared assets and session state. Each Flow method sets the mode,
 * level index and name and resets scores as needed, then starts a streaming coroutine. That
 * coroutine first loads the blank scene and hides its Whiteout object, reports stream progress
 * through loadNext each frame, and finally loads the target scene by build index or by name.
 * FlowNextLevel and FlowRetryLevel choose what comes next from currentMode.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GlobalGame : MonoBehaviour {

	public Color[] colors;
	public Color[] colorsText;
	public Material[] colorsBall;
	public Material[] colorsFlash;
	
	public Ball[] prefabBalls;
	public TextMesh prefabDebugDisplay3D;
	public TextPop prefabTextPop;
	public PlayerFire prefabArrow;
	public AIFire prefabAIArrow;
	public PopBlast[] prefabPopBlast;
	
	public String[] levelsCampaign;
	
	public int currentLevel = -1;
	public String currentLevelName = string.Empty;
	public LevelData currentEditorLevel;
	
	// 0 = Campaign, 1 = Survival, 2 = User
	public int currentMode = (int)Modes.Campaign;
	
	// Level load progress
	public float loadNext = 0;
		
	/// <summary>
	/// While streaming, loadNext 0.42 shows "Loading level... 42.0%"; at 0 nothing is drawn.
	/// </summary>
	public void OnGUI() {
		if( loadNext > 0 )
			GUILayout.Label(string.Format("Loading level... {0:0.0}%", loadNext * 100));
	}
	
	// Flow Control
	
	public void FlowTitle() {
		Time.timeScale = 1;
		StartCoroutine( StreamByID((int)Levels.Title));
	}
	
	public IEnumerator StreamByID(int id) {
        // Goes back to the blank scene first and hides the white-out while the target scene streams in.
        Application.LoadLevel((int)Levels.Blank);
		
		GameObject whiteOut = GameObject.Find("Whiteout");
		if( whiteOut)
			whiteOut.active = false;
	    
		// Yields one frame at a time until the scene's data has streamed in.
		while (!Application.CanStreamedLevelBeLoaded(id)) {
			loadNext = Application.GetStreamProgressForLevel(id);
			yield return null;
		}
		
		// Cleared before the load so OnGUI stops drawing the progress label.
		loadNext = 0;
		Application.LoadLevel(id);
		yield return null;
	}
	
	/// <summary>
	/// Same sequence as StreamByID, but looks the scene up by name, since levelsCampaign lists
	/// campaign levels by name.
	/// </summary>
	public IEnumerator StreamByName(string name) {
        Application.LoadLevel((int)Levels.Blank);
		
		GameObject whiteOut = GameObject.Find("Whiteout");
		if( whiteOut)
			whiteOut.active = false;
	    
		while (!Application.CanStreamedLevelBeLoaded(name)) {
			loadNext = Application.GetStreamProgressForLevel(name);
			yield return null;
		}
		
		loadNext = 0;
	    Application.LoadLevel(name);
		yield return null;
	}
	
	public void FlowLoading() {
		StartCoroutine( StreamByID((int)Levels.Loading));
	}
	
	public void FlowNewGame() {
		StartCoroutine( StreamByID((int)Levels.PlayLevel));
		currentMode = (int)Modes.Campaign;
	}
	
	public void FlowHighScores() {
		StartCoroutine( StreamByID((int)Levels.HighScores));		
	}
	
	public void FlowCredits() {
		StartCoroutine( StreamByID((int)Levels.Credits));
	}

	/// <summary>
	/// levelid is a zero-based index into levelsCampaign; NewLevel clears the level score but keeps
	/// the running total, while FlowGameCampaign also resets the total.
	/// </summary>
	public void FlowLevelCampaign(int levelid) {
		currentMode = (int)Modes.Campaign;
		currentLevel = levelid;
		currentLevelName = Globals.game.levelsCampaign[levelid];
		Globals.score.NewLevel();
		StartCoroutine( StreamByName(Globals.game.levelsCampaign[levelid]));			
	}

	public void FlowGameSurvival() {
		Debug.Log("start up survival game!");
		currentMode = (int)Modes.Survival;
		currentLevel = 0;
		currentLevelName = "Survival Mode";
		Globals.score.NewGame();
		Globals.score.NewLevel();
		StartCoroutine( StreamByID((int)Levels.Survival));			
	}
	
	public void FlowGameCampaign(int start){
		Debug.Log("start up campaign game on level "+start);
		Globals.score.NewGame();
			
		FlowLevelCampaign(start);		
	}

	public void FlowNextLevel() {
		// The next index goes to webTalk before the mode check, so it is sent in survival and user
		// modes too.
		int newLevel = currentLevel+1;
		
		Globals.webTalk.SetMaxCampaign(newLevel);
		
		if( currentMode == (int)Modes.Campaign) {		
			// Going past the last campaign level streams the campaign win scene instead of a level.
			if( newLevel >= levelsCampaign.Length) {
				// Win game
				StartCoroutine(StreamByID((int)Levels.CampaignWin));
			} else {
				// Next level
				FlowLevelCampaign(newLevel);
			}
		}
		
		// Survival restarts the survival scene with currentLevel 0 and a fresh total rather than
		// advancing.
		if( currentMode == (int)Modes.Survival){
			// survival, same same
			FlowGameSurvival();
		}
		
		if( currentMode == (int)Modes.UserLevelPlay){
			// user return to user select
			FlowUserSelect();
		}
	}
	
	/// <summary>
	/// Undoes the freeze from LevelLose; a campaign retry resets the running total as well as the
	/// level score.
	/// </summary>
	public void FlowRetryLevel() {
		Time.timeScale = 1;
		
		if( currentMode == (int)Modes.Campaign) {	
			FlowGameCampaign(currentLevel);
		}
		if( currentMode == (int)Modes.Survival) {	
			FlowGameSurvival();			
		}
	}
	
	public void FlowEditSelect() {
		StartCoroutine(StreamByID((int)Levels.EditControl));
	}
	
	public void FlowUserSelect() {
		StartCoroutine(StreamByID((int)Levels.UserLevels));		
	}
	
	/// <summary>
	/// Needs currentEditorLevel set beforehand; its title becomes the level name that LevelWin
	/// sends with the high score.
	/// </summary>
	public void FlowUserPlay() {
		currentMode = (int)Modes.UserLevelPlay;
		currentLevelName = currentEditorLevel.title;
		Globals.score.NewLevel();
		
		StartCoroutine(StreamByID((int)Levels.UserLevelPlay));		
	}
	
	public void FlowEditor() {
		StartCoroutine(StreamByID((int)Levels.Editor));
	}
	
	public void FlowEditorPreview() {
		StartCoroutine(StreamByID((int)Levels.EditorPreview));
	}
}
