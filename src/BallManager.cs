/*
 * Tracks every live ball, works out which balls are held up, and keeps the list of colours the
 * player can fire. CreateBall, Remove and ConnectWorld update the ball lists and set changeMade,
 * and the next LateUpdate reruns the anchor flood fill and recounts colours. A colour whose last
 * counted ball is gone goes to ClearedColor, and a colour that reappears goes back into the fire
 * list. Start waits until preloading is turned off, rebuilds the fire colours from the board,
 * queues the level's ball order and prepares the first next ball.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BallManager : MonoBehaviour {
	public Ball[] balls;
	/// <summary>
	/// Backing list for the balls array, which NewBall and Remove rebuild from it after every
	/// change.
	/// </summary>
	System.Collections.ArrayList ballsInternal = new System.Collections.ArrayList();
	/// <summary>
	/// Balls joined to the world; UpdateBalls starts its anchoring search from these.
	/// </summary>
	public System.Collections.ArrayList ballsWorld = new System.Collections.ArrayList();
	public int[] colorCount;
	
	/// <summary>
	/// Holds 1 where a colour was on the board at the last count and 0 otherwise; UpdateColors
	/// compares it with colorCount to find colours that cleared or came back.
	/// </summary>
	public int[] colorStatus;
	public bool changeMade = false;
	public float dragAnchored = 0.5f;
	public float dragFree = 0.0f;
	
	public bool preloading = true;
					  	
	public int colorTotal;
	public System.Collections.ArrayList colorFire = new System.Collections.ArrayList();
	public int[] fireIDs;
	public int[] boardIDs;
	
	public EffectCollision effectCollision;
	public EffectPop effectPop;
	
	public Vector3 lastMatchPosition = Vector3.zero;
	public float scaleMin = 1.0f;
	public float scaleMax = 1.0f;
	
	public System.Collections.Queue nextBalls = new System.Collections.Queue();
	public Ball nextBall;
	
	public bool hingeGravity = false;
	
	public static BallManager instance;
	
	public void  Awake (){
		// A second manager only logs a message; the last one to wake becomes the instance.
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one");
			
		instance = this;
	}
	
	public IEnumerator  Start (){
		effectCollision = gameObject.AddComponent(typeof(EffectCollision)) as EffectCollision;
		effectPop = gameObject.AddComponent(typeof(EffectPop)) as EffectPop;
		
		// Both arrays have 50 slots, so every ball colour index must be between 0 and 49.
		colorStatus = new int[50];
		colorCount = new int[50];
		
		// create the fire color list
		for (int i = 0; i < colorTotal; ++i)
			if (i <= 6)
				colorFire.Add(i);
	
		// wait for balls to all be loaded
		while (preloading)
			yield return 0;
		
		
		// The list of colours 0 to 6 built above serves GetRandomColor while preloading; here it
		// is replaced by the colours below 6 that are really on the board, each marked present.
		colorFire.Clear();
		foreach (Ball ball in balls) {
			int color = ball.sticky.color;
			if (color < 6) {
				if (!colorFire.Contains (color))
					colorFire.Add (color);
				colorStatus[color] = 1;
			}
		}
		
		if (GameLevel.instance.ballOrder != null)
			foreach (BallInfo ball in GameLevel.instance.ballOrder)
				nextBalls.Enqueue(ball);
		CreateNextBall();
	}
	
	public void  LateUpdate (){
		// Both update methods always return true, so changeMade clears after a single pass, with
		// anchoring done before colours are counted.
		if (changeMade) {
			if (UpdateBalls())
			if (UpdateColors())
				changeMade = false;
		}
	}
	
	/// <summary>
	/// Returns the prepared ball and at once prepares the one after it.
	/// </summary>
	public Ball GetNextBall (){
		Ball retValue = nextBall;
		CreateNextBall();
		return retValue;
	}
	
	public void  CreateNextBall (){
		int color = instance.GetRandomColor();
		int prefab = -1;
		float scale = -1;
		BallInfo ball = null;
		if (instance.nextBalls.Count > 0) {
			ball = instance.nextBalls.Dequeue() as BallInfo;
		}
		// A queued entry from the level's ball order overrides the random colour; with no entry,
		// prefab and scale stay -1 so CreateBall picks them.
		if (ball != null) {
			color = ball.color;
			prefab = ball.prefab;
			scale = ball.scale;
		}

		nextBall = instance.CreateBall(color,prefab,Vector3.zero,Quaternion.identity, scale);
		// Kept as a kinematic ghost parked far above the play area, and ghosts are left out of
		// UpdateColors' counts.
		nextBall.ghost = true;
		nextBall.rigidbody.isKinematic = true;
		nextBall.transform.position = new Vector3(0,1000,0);
	}
	
	int ballCount = 0;
	/// <summary>
	/// A value of -1 for colour, prefab or scale means pick one: a random fire colour, a prefab
	/// from boardIDs while preloading or from fireIDs afterwards, and a scale between scaleMin and
	/// scaleMax.
	/// </summary>
	public Ball CreateBall (int color, int prefab, Vector3 position, Quaternion rotation, float scale){
		if (color == -1)
			color = GetRandomColor();
		if (prefab == -1)
			if (preloading)
				prefab = boardIDs[Random.Range(0,boardIDs.Length)];
			else
				prefab = fireIDs[Random.Range(0,fireIDs.Length)];
		Ball ball;
		ball = Instantiate(Globals.game.prefabBalls[prefab],position,rotation) as Ball;
		ball.sticky.color = color;
		ball.name = "Ball "+ballCount++;		
		ball.renderer.material = Globals.game.colorsBall[color];
		ball.prefab = prefab;
		// Colour 6 gets a fixed mass of 10, which the density step below leaves alone.
		if (color == 6)
			ball.rigidbody.mass = 10;
		if (scale == -1)
			scale = UnityEngine.Random.Range(scaleMin,scaleMax);
		ball.transform.localScale = Vector3.one * scale;
		// Density is applied after the scale change, so mass follows the new size; colour 6 keeps
		// its mass of 10.
		if (color != 6) ball.rigidbody.SetDensity(2);	
		
		// hardcode dynamite, bomb, poison to anchored
		if ((color == 7) || (color == 8)) {
			// Colours 7 and 8 start kinematic and joined to the world, so balls stuck to them
			// count as anchored.
			ball.anchored = true;
			ball.rigidbody.isKinematic = true;
			ball.fresh = false;
			ball.sticky.ballStick = true;
			ConnectWorld(ball);
		}
		
		// poison doesn't stick
		if (color == 8)
			ball.sticky.ballStick = false;
		
		NewBall(ball);
		return ball;
		
	}
	
	public void NewBall (Ball ball){
		ballsInternal.Add(ball);
		// The array is rebuilt on every add, so code holding an older balls array will not see the
		// new ball.
		balls = ballsInternal.ToArray(typeof(Ball)) as Ball[];
		changeMade = true;
	}
	
	public void Remove (Ball ball){
		ballsInternal.Remove(ball);
		RemoveWorld(ball);
		balls = ballsInternal.ToArray(typeof(Ball)) as Ball[];
		changeMade = true;
	}
	
	public void ConnectWorld (Ball ball){
		if (!ballsWorld.Contains(ball))
			ballsWorld.Add(ball);
		changeMade = true;
	}
	
	public void RemoveWorld (Ball ball){
		ballsWorld.Remove(ball);
		changeMade = true;
	}
	
	public bool UpdateColors (){
		
		
		
		// if preloading, just skip the color cleared event
		if (preloading) return true;
		else{
		
		// Slick and ghost balls are not counted, so they never keep a colour alive.
		for (int i = 0; i < colorCount.Length;++i)
			colorCount[i] = 0;
			
		foreach(Ball ball in balls)
			if ((!ball.sticky.slick) && (!ball.ghost))
				colorCount[ball.sticky.color]++;
		
		// Colours 6, 7 and 8 are skipped. Example: colour 2 had status 1 and now counts 0, so
		// ClearedColor(2) runs and its status becomes 0. If colour 2 later counts 1 again,
		// ZombieColor puts it back in the fire list.
		for (int i = 0; i < colorCount.Length;++i) {
			if ((i == 6) || (i == 7) || (i == 8)) continue;
			if (colorCount[i] == 0)
				if (colorStatus[i] == 1)
					ClearedColor(i);
			if (colorCount[i] > 0) {
				// if its not one of the colors that cleared, then its new
				if (colorStatus[i] == 0) 
					ZombieColor(i);
			}
			colorStatus[i] = (colorCount[i] == 0) ? 0 : 1;
		}
		return true;
		}
	}
	
	// when a color is cleared, update arrows
	public void ClearedColor (int color){
		colorFire.Remove(color);
		// The score value is the number of colours cleared so far, at least 1. Example: colorTotal
		// 6 with 4 fire colours left gives 2.
		Globals.score.ScoreEvent("Color Cleared",Mathf.Clamp(colorTotal-colorFire.Count,1,colorTotal-colorFire.Count),color,lastMatchPosition);
		// Clearing the last fire colour wins the level. Otherwise, arrows and the next ball still
		// holding the cleared colour are given a new random one.
		if (colorFire.Count == 0) 
			GameLevel.instance.LevelWin();
		else{
		foreach(PlayerFire playerFire in GameLevel.instance.arrows) {
			if (playerFire.nextColor == color) {
				int newColor = GetRandomColor();
				playerFire.nextColor = newColor;
				playerFire.drawArrow.material = Globals.game.colorsBall[newColor];
				playerFire.nextBall.renderer.material = Globals.game.colorsBall[newColor];
				playerFire.nextBall.sticky.color = newColor;
			}
		}
		if (nextBall.sticky.color == color) {
			int newColor = GetRandomColor();
			nextBall.renderer.material = Globals.game.colorsBall[newColor];
			nextBall.sticky.color = newColor;
			nextBall.sticky.color = newColor;
		}
		}
	}
	
	public void ZombieColor (int color){
		colorFire.Add(color);
	}
	
	public int GetRandomColor (){
		int retValue;
		// When no fire colours remain, colour 0 is returned.
		if (colorFire.Count == 0)
			retValue = 0;
		else
			retValue = (int)colorFire[Random.Range(0,colorFire.Count)];
		return retValue;
	}
	
	public void  BallCollide (Vector3 point,Vector3 velocity, Sticky sticky1, Sticky sticky2){
		// Does nothing if the collision effect component is missing.
		if (effectCollision)
			effectCollision.BallCollide(point,velocity,sticky1,sticky2);
	}
	
	public void  BallPop (Ball ball){
		PopBlast particle;
		// Spawns the pop effect prefab for the ball's colour and hands it the ball.
		particle =  Instantiate(Globals.game.prefabPopBlast[ball.sticky.color],ball.transform.position, ball.transform.rotation) as PopBlast;
		particle.ball = ball;
	}
	
	public bool UpdateBalls (){
		// First resets anchored so only colour 7 is set. Then every ball reachable through stuckTo
		// from a world-joined ball is marked. Anchored balls get anti-gravity and dragAnchored;
		// free balls lose anti-gravity and take dragFree unless slick, in which case their drag is
		// left as it is.
		foreach (Ball ball in balls)
			ball.anchored = (ball.sticky.color == 7) ? true : false;
		// only updateballs in contact with edge ball
		searchWorkspace = new System.Collections.ArrayList();
		foreach (Ball ball in ballsWorld) 
			AnchorTest(ball);
			
		foreach (Ball ball in balls)
			if (ball.anchored) {
			ball.antiGravity.enabled = true;
			ball.rigidbody.drag = dragAnchored;
			} else {
			ball.antiGravity.enabled = false;
			if (!ball.sticky.slick)
				ball.rigidbody.drag = dragFree;
			}
		return true;
	}
	
	System.Collections.ArrayList searchWorkspace;
	/// <summary>
	/// Depth-first walk; the workspace list, made fresh by UpdateBalls, stops loops in the stick
	/// graph from being revisited.
	/// </summary>
	void  AnchorTest (Ball ball){
		if (ball == null) return;
		// already checked
		if (searchWorkspace.Contains(ball)) 
			return;
		ball.anchored = true;
		searchWorkspace.Add(ball);
		
		foreach (GameObject o in ball.stuckTo.Keys) {
			Ball ballo = o.GetComponent(typeof(Ball)) as Ball;
			if (ballo)
				AnchorTest(ballo);
		}
	}
	
	/// <summary>
	/// Collects the ball and everything reachable from it through stuckTo.
	/// </summary>
	public  System.Collections.ArrayList GetClusterAll (Ball ball){
		System.Collections.ArrayList retValue = new System.Collections.ArrayList();
		GetClusterAllR(ball,retValue);
		return retValue;
	}
	
	// Get list of all balls stuck to argument
	void  GetClusterAllR (Ball ball, System.Collections.ArrayList clusterList){
		// one markup at a time, fool!
		if (ball.sticky.scored)
			return;
		// sticky.scored serves as the visit mark and stays set after the call, so already scored
		// balls are skipped by later calls until their flag is reset.
		clusterList.Add(ball);
		ball.sticky.scored = true;
		
		foreach (GameObject o in ball.stuckTo.Keys) {
			Ball ballo = o.GetComponent(typeof(Ball)) as Ball;
			if (ballo)
				GetClusterAllR(ballo,clusterList);
		}
	}
}
