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
	public int currentMode = 0;
	
	// Level load progress
	public float loadNext = 0;
		
	public void OnGUI() {
		// loadNext runs from 0 to 1, so 0.423 shows as "Loading level... 42.3%".
		if( loadNext > 0 )
			GUILayout.Label(string.Format("Loading level... {0:0.0}%", loadNext * 100));
	}
	
	// Flow Control
	
	public void FlowTitle() {
		Time.timeScale = 1;
		StartCoroutine( StreamByID(3));
	}
	
	public IEnumerator StreamByID(int id) {
        // Goes back to scene 0 first and hides the white-out while the target scene streams in.
        Application.LoadLevel(0);
		
		GameObject whiteOut = GameObject.Find("Whiteout");
		if( whiteOut)
			whiteOut.active = false;
	    
		// Polls every frame until the streamed scene data can be loaded, publishing progress for
		// OnGUI.
		while (!Application.CanStreamedLevelBeLoaded(id)) {
			loadNext = Application.GetStreamProgressForLevel(id);
			yield return null;
		}
		
		// Resetting first hides the loading label before the new scene appears.
		loadNext = 0;
		Application.LoadLevel(id);
		yield return null;
	}
	
	public IEnumerator StreamByName(string name) {
        Application.LoadLevel(0);
		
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
		StartCoroutine( StreamByID(2));
	}
	
	public void FlowNewGame() {
		StartCoroutine( StreamByID(6));
		currentMode = 0;
	}
	
	public void FlowHighScores() {
		StartCoroutine( StreamByID(5));		
	}
	
	public void FlowCredits() {
		StartCoroutine( StreamByID(4));
	}

	public void FlowLevelCampaign(int levelid) {
		currentMode = 0;
		currentLevel = levelid;
		// Index must be within levelsCampaign; the name is also used for the streamed load and
		// score entry.
		currentLevelName = Globals.game.levelsCampaign[levelid];
		Globals.score.NewLevel();
		StartCoroutine( StreamByName(Globals.game.levelsCampaign[levelid]));			
	}

	public void FlowGameSurvival() {
		Debug.Log("start up survival game!");
		currentMode = 1;
		currentLevel = 0;
		currentLevelName = "Survival Mode";
		Globals.score.NewGame();
		Globals.score.NewLevel();
		StartCoroutine( StreamByID(11));			
	}
	
	public void FlowGameCampaign(int start){
		Debug.Log("start up campaign game on level "+start);
		Globals.score.NewGame();
			
		FlowLevelCampaign(start);		
	}

	public void FlowNextLevel() {
		int newLevel = currentLevel+1;
		
		// Records the next index as reached in every mode.
		Globals.webTalk.SetMaxCampaign(newLevel);
		
		if( currentMode == 0) {		
			// Going past the last campaign level streams scene 7 instead of a level.
			if( newLevel >= levelsCampaign.Length) {
				// Win game
				StartCoroutine(StreamByID(7));
			} else {
				// Next level
				FlowLevelCampaign(newLevel);
			}
		}
		
		if( currentMode == 1){
			// survival, same same
			FlowGameSurvival();
		}
		
		if( currentMode == 2){
			// user return to user select
			FlowUserSelect();
		}
	}
	
	public void FlowRetryLevel() {
		// Undoes the pause set by a loss. User mode has no retry path here.
		Time.timeScale = 1;
		
		if( currentMode == 0) {	
			FlowGameCampaign(currentLevel);
		}
		if( currentMode == 1) {	
			FlowGameSurvival();			
		}
	}
	
	public void FlowEditSelect() {
		StartCoroutine(StreamByID(8));
	}
	
	public void FlowUserSelect() {
		StartCoroutine(StreamByID(12));		
	}
	
	public void FlowUserPlay() {
		currentMode = 2;
		currentLevelName = currentEditorLevel.title;
		Globals.score.NewLevel();
		
		StartCoroutine(StreamByID(13));		
	}
	
	public void FlowEditor() {
		StartCoroutine(StreamByID(9));
	}
	
	public void FlowEditorPreview() {
		StartCoroutine(StreamByID(10));
	}
}
