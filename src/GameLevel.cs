/*
 * Runs one play session of a level. Start gathers the tagged punishers, displays and endzones,
 * asks for balls to be spawned and waits until BallManager finishes preloading, then spawns player
 * and AI launchers at tagged points and starts the clock. Update adds up play time, lets the R key
 * force a loss once the placard window has passed, and sends the earliest endzone countdown to the
 * displays. LevelLose and LevelWin both stop time and unlock the cursor; outside editor preview
 * they notify displays and tear down the launchers, and a win also submits a high score.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GameLevel : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the latest GameLevel; a second one only logs a message and then replaces the
	/// first.
	/// </summary>
	public static GameLevel instance;
	
	public PlayerFire[] arrows;
	public AIFire[] aiArrows;
						
	public float endzoneTime = 6;
	public bool gameOver = false;
	
	public GameObject[] punishers;
	public GameObject[] displays;
	public GameObject[] endzones;
	
	public bool inEditorPreview = false;

	public BallInfo[] ballOrder;

	public float arrowFireStrength = 1000;
	
	/// <summary>
	/// Reset to zero in Start once the launchers exist, and sent with the high-score entry on a
	/// win.
	/// </summary>
	public int trackBallsFired;
	public float trackPlayTime;
	
	public bool userLevel = false;
	
	public bool doScreenshot= true;
	/// <summary>
	/// Starts true so the play timer and the R reset stay inactive until Start has finished
	/// preloading.
	/// </summary>
	public bool timeStopped = true;
	
	public int shownResetHints;
	
	public void Awake () {
		if( GameLevel.instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one");
		GameLevel.instance = this;
	}
	
	/// <summary>
	/// -1 means the placard window is inactive; Start sets it to 0, Update counts it up and puts it
	/// back to -1 at 5 seconds, so R is ignored for about the first five seconds of play.
	/// </summary>
	private float placardTimer = -1;
	IEnumerator Start () {
		timeStopped = true;
		
		punishers = GameObject.FindGameObjectsWithTag("Punisher");
		displays = GameObject.FindGameObjectsWithTag("Level Display");
		endzones =  GameObject.FindGameObjectsWithTag("Endzone");
		
		BallManager.instance.hingeGravity = false;
		// Delivered to components on this same GameObject; the loop below then polls BallManager
		// once per frame until its preloading flag clears.
		SendMessage("SpawnBalls");
		
		DisplaySendMessage("PreloadBegin", null);
		while( BallManager.instance.preloading){
			yield return null;
		}

		CreateArrows();
		CreateAIArrows();
		
		trackBallsFired = 0;
		trackPlayTime = 0;
	
		DisplaySendMessage("PreloadEnd", null);
		
		timeStopped = false;
		
		placardTimer = 0;
		shownResetHints = 0;
		
		yield break;
	}
	
	void Update () {
		if( !timeStopped)
			trackPlayTime += Time.deltaTime;
		
		if( placardTimer >= 0)
			placardTimer += Time.deltaTime;
		if(placardTimer >= 5)
			placardTimer = -1;
		
		// Before the loss, every display gets ResetDisplayOff, and displays without that method
		// are skipped.
		if( Input.GetKeyUp("r") && !timeStopped && !inEditorPreview && placardTimer < 0) {
			foreach(GameObject display in instance.displays){
				display.SendMessage("ResetDisplayOff", SendMessageOptions.DontRequireReceiver);				
			}
			
			LevelLose();
		}
		
		// Finds the earliest fall start among balls that are neither ghost nor fresh and whose
		// endzone has a positive fallTimeStart. With endzoneTime 6 and a fall that began 2.5 s
		// ago, displays receive 3.5; if no ball qualifies, ts stays infinite and nothing is sent.
		float ts = Mathf.Infinity;
		foreach( Ball ball in BallManager.instance.balls)  {
			if( ball.ghost || ball.fresh)
				continue;
			
			if( ball.endzone && ball.endzone.fallTimeStart > 0 && ball.endzone.fallTimeStart < ts)
				 ts = ball.endzone.fallTimeStart;
		}
		
		if( ts < Mathf.Infinity)
			DisplaySendMessage("EndzoneUpdate", endzoneTime - (Time.time - ts));
	}
	
	public void DisplaySendMessage(String msg, System.Object data){
		foreach(GameObject display in displays){
			display.SendMessage(msg, data, SendMessageOptions.DontRequireReceiver);				
		}
	}
	
	public void LevelLose() {
		Screen.lockCursor = false;
		timeStopped = true;
		
		// In editor preview the cursor and timer still change, but displays, gameOver, time scale
		// and launchers are left alone.
		if( inEditorPreview)
			return;
			
		DisplaySendMessage("LevelLose", null);
		
		gameOver = true;
		// Freezes the scene until a flow call resets it; FlowTitle and FlowRetryLevel in
		// GlobalGame set it back to 1.
		Time.timeScale = 0;
		
		RemoveArrows();
	}
	
	public void LevelWin() {
		Screen.lockCursor = false;
		timeStopped = true;
		
		if( inEditorPreview)
			return;
		
		Globals.webTalk.StartCoroutine_Auto(Globals.webTalk.HighScoreEntry(Globals.game.currentLevelName, Globals.game.currentLevel, Globals.score.scoreLevel, instance.trackBallsFired, instance.trackPlayTime));
		
		DisplaySendMessage("LevelWin", null);
		
		SendMessage("StopTimers", null, SendMessageOptions.DontRequireReceiver);
		
		RemoveArrows();
		
		if( Globals.game.currentLevel >= 5)
			EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(54));	// Reach Level 5
		
		if( Globals.game.currentLevel >= 15)
			EvvivanAchievements.instance.StartCoroutine_Auto(EvvivanAchievements.instance.Did(55));	// Reach Level 15
	}
	
	/// <summary>
	/// One PlayerFire per object tagged Arrow Location, placed at its position, parented to that
	/// point's parent and given arrowFireStrength.
	/// </summary>
	public void CreateArrows()
	{
		GameObject[] locations = GameObject.FindGameObjectsWithTag("Arrow Location");
		
		arrows = new PlayerFire[locations.Length];
		int next = 0;		
		
		foreach( GameObject point in locations) {
			PlayerFire arrow;
			arrow = (PlayerFire)Instantiate(Globals.game.prefabArrow, point.transform.position, Quaternion.identity);
			arrow.fireStrength = arrowFireStrength;
			arrow.transform.parent = point.transform.parent;
			arrows[next++] = arrow;
		}
	}
	
	public void CreateAIArrows()
	{
		GameObject[] locations = GameObject.FindGameObjectsWithTag("AI Location");
		
		aiArrows = new AIFire[locations.Length];
		int next = 0;		
		
		foreach( GameObject point in locations) {
			AIFire arrow;
			arrow = (AIFire)Instantiate(Globals.game.prefabAIArrow, point.transform.position, Quaternion.identity);
			arrow.transform.parent = point.transform.parent;
			aiArrows[next++] = arrow;
		}
	}
		
	/// <summary>
	/// Removes each launcher's queued nextBall from BallManager before destroying the launcher,
	/// then clears both arrays; both must have been filled by CreateArrows and CreateAIArrows
	/// first.
	/// </summary>
	public void RemoveArrows() {
		foreach(PlayerFire a in arrows) {
			BallManager.instance.Remove(a.nextBall);
			Destroy(a.gameObject);
		}
		
		arrows = null;


		foreach(AIFire a in aiArrows) {
			BallManager.instance.Remove(a.nextBall);
			Destroy(a.gameObject);
		}
		
		aiArrows = null;
	}
}
