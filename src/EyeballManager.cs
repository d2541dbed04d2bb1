/*
 * Drives a ball's eye: it swaps materials to blink or show expressions, and each frame turns the
 * eye toward a chosen point. In play, Update keeps an explicit target set through SetTarget or
 * SetTargetWithTimer. Without one, it uses the nearest fresh non-ghost ball, or else either the
 * nearest arrow destination or a ball the parent is stuck to, alternating at random intervals.
 * Expressions pause blinking until StopExpression runs, and after Death, Unblink no longer opens
 * the eye. When an EditManager instance exists, EditorUpdate runs instead and the eye follows the
 * mouse.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EyeballManager : MonoBehaviour
{
	private Ball parent;
	
	public Material eyeballOpen;
	public Material eyeballClosed;
	public Material eyeballHappy;
	public Material eyeballAngry;
	
	public float minTimeTillBlink;
	public float maxTimeTillBlink;
	public float minTimeBlinking;
	public float maxTimeBlinking;
	
	private bool blinking = false;

	private float nextBlink;
	
	private bool expressioning;
	private bool expressHappy;
	private bool expressAngry;
	private float expressionTimer;
	
	private Vector3 lookAtTarget = new Vector3(0,0,0);
	private float lookAtTimer = 0;
	private bool usingTimer = false;
	private bool looking = false;
	public float minTimeAutoTarget;
	public float maxTimeAutoTarget;
	private float changeTargetTimer;
	private Vector3 autoTarget;
	private bool targetingDestination = true;

	
	public float rotationSpeed = 0.05f;
	
	private bool billboard = false;
	private bool dead = false;
	private bool editorMode = false;
	
	public  void  Start (){
		
		// The eye object must be a child of a Ball; every later step reads parent.
		parent = (Ball)transform.parent.GetComponent(typeof(Ball));
		// Each eye gets a random first delay, so eyes started together do not blink or switch
		// targets on the same frame.
		nextBlink = Random.Range(0, maxTimeTillBlink); 
		changeTargetTimer = Random.Range(0, maxTimeAutoTarget);
		if(EditManager.instance)
			editorMode = true;
		

	}
	
	public  void  Update (){
		if(editorMode){
			EditorUpdate();
			return;
		}
		
		if(expressioning && expressionTimer < 0){
			StopExpression();
			Debug.Log ("Stop Expression - 2");
		}
		
		// Each time nextBlink runs out, the eye toggles: Blink closes it and sets how long it
		// stays shut, and Unblink opens it and sets how long until the next blink.
		if(!expressioning){
			nextBlink -= Time.deltaTime;
			if(nextBlink <= 0){
				if(blinking)
					Unblink ();
				else
					Blink ();
				blinking = !blinking;
			}
		}
		
		
		// A timed target is dropped when its timer runs out; an untimed one stays until
		// StopTargetting.
		if(looking){
			if(usingTimer){
				lookAtTimer -= Time.deltaTime;
				if(lookAtTimer <= 0)
					StopTargetting();
			}
		}
		
		if(!looking){
			// Automatic targeting runs only while arrows exist and the parent is neither ghost nor
			// fresh; otherwise lookAtTarget keeps its last value unless the check further down
			// overrides it.
			if(GameLevel.instance.arrows != null && GameLevel.instance.arrows.Length > 0){
				if(typeof(BallManager) != null && !parent.ghost && !parent.fresh){
					var targetExists = false;
					// The closest fresh non-ghost ball wins, measured from the eye's own position.
					foreach(Ball ball in BallManager.instance.balls){
						if(ball.fresh && !ball.ghost){
							if(!targetExists){
								lookAtTarget = ball.transform.position;
								targetExists = true;
							} else if (Vector3.Distance(transform.position,lookAtTarget) > Vector3.Distance(transform.position,ball.transform.position)){
								lookAtTarget = ball.transform.position;
							}
						}
					}
					if(!targetExists){
						// With no such ball, targetingDestination decides between the nearest
						// arrow destination and the stuck-ball point in autoTarget.
						if(targetingDestination){
							var destExists = false;
							foreach(PlayerFire arrow in GameLevel.instance.arrows){
								if(!destExists) {
									lookAtTarget = arrow.GetDestination ();
									destExists = true;
								} else if (Vector3.Distance(transform.position,lookAtTarget) > Vector3.Distance(transform.position,arrow.GetDestination ())){
									lookAtTarget = arrow.GetDestination ();
								}
							}
							if(!destExists) {
								// Falls back to the point one unit along the facing.
								lookAtTarget = transform.position + parent.transform.forward;
							}
						} else {
							lookAtTarget = autoTarget;
						}
					}
				}
			}
		}
		
		// This timer also runs while an explicit target is held. Each interval flips between
		// destination and stuck-ball targeting, and a parent with nothing stuck to it goes
		// straight back to destinations.
		changeTargetTimer -= Time.deltaTime;
		if(changeTargetTimer <= 0){
			changeTargetTimer = Random.Range(minTimeAutoTarget, maxTimeAutoTarget);
			targetingDestination = !targetingDestination;
			if(!targetingDestination) {
				// Alternate Looking at Balls
				if(parent.stuckToBalls.Count > 0){
					Ball stuckBall = null;
					// Random picks repeat until a non-null entry is drawn.
					while(!stuckBall){
						stuckBall =  (Ball)parent.stuckToBalls[Random.Range (0,parent.stuckToBalls.Count)];
					} 
				 	// The position is copied once, so autoTarget does not follow that ball as it
				 	// moves.
				 	autoTarget = stuckBall.transform.position;
				}else{
					targetingDestination = true;
				}
			}
		
		}
		
		
		// Look at where you're facing if you're not facing anywhere else
		if(!looking)
			if(parent.ghost || parent.fresh)
				lookAtTarget = transform.position + parent.transform.forward;
		
		
		// Look at target
		if(billboard)
			transform.LookAt(transform.position - Vector3.up,new Vector3(0,0,-1));
		else{
			// The facing is turned perpendicular to the target direction within the XY plane: for
			// a target straight to the right (1,0,0), crossing with (0,0,-1) gives (0,-1,0).
			var direction = lookAtTarget - transform.position;
			direction.Normalize();
			direction = Vector3.Cross(new Vector3(0,0,-1),direction);
			
			// Each frame Slerp covers only rotationSpeed*deltaTime of the turn; at 0.05 and 60 fps
			// that is under 0.1%, so the eye turns slowly.
			transform.LookAt(Vector3.Slerp(transform.forward,direction,rotationSpeed * Time.deltaTime)+transform.position,new Vector3(0,0,-1));
		}
	}
	
	public  void  EditorUpdate (){
		nextBlink -= Time.deltaTime;
		if(nextBlink <= 0){
			if(blinking)
				Unblink ();
			else
				Blink ();
			blinking = !blinking;
		}
		
		// The eye targets the point on the mouse ray at the distance Helpers.DistanceRayPlane
		// returns for the plane with normal Vector3.forward and offset 0.
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		lookAtTarget = ray.GetPoint(Helpers.DistanceRayPlane(ray, Vector3.forward, 0));
		var direction = lookAtTarget - transform.position;
		direction.Normalize();
		direction = Vector3.Cross(new Vector3(0,0,-1),direction);
		
				
		transform.LookAt(Vector3.Slerp(transform.forward,direction,rotationSpeed * Time.deltaTime)+transform.position,new Vector3(0,0,-1));
	}

	/// <summary>
	/// Ignored while a target is already held, and it sets no timeout.
	/// </summary>
	public  void  SetTarget ( Vector3 target  ){
		if(!looking){
			looking = true;
			lookAtTarget = target;
			usingTimer = false;
		}
	}
	/// <summary>
	/// With override set, this replaces a held target; its timer counts down only in play-mode
	/// Update.
	/// </summary>
	public  void  SetTargetWithTimer ( Vector3 target ,   float  time ,   bool  @override  ){
	
		if(@override || !looking){
			looking = true;
			lookAtTarget = target;
			lookAtTimer = time;
			usingTimer = true;
		}
	}
	public  void  StopTargetting (){
		looking = false;
		usingTimer = false;
	}
	/// <summary>
	/// While expressioning is set, Update's blink cycle stops swapping materials.
	/// </summary>
	public  void  SetExpression ( Material expression ){
		renderer.material = expression;
		expressioning = true;
	}
	public  void  SetExpressionWithTimer ( Material expression ,   float  time  ){
		renderer.material = expression;
		expressioning = true;
		expressionTimer = time;
	}
	public  void  StopExpression (){
		
		expressioning = false;
		// Ending an expression reopens living eyes and restarts their open interval.
		Unblink ();
	}
	private  void  Blink (){
		renderer.material = eyeballClosed;
		nextBlink = Random.Range(minTimeBlinking,maxTimeBlinking);
	}
	private  void  Unblink (){
		if(dead) // Dead eyes stay closed
			return;
		renderer.material = eyeballOpen;
		nextBlink = Random.Range(minTimeTillBlink,maxTimeTillBlink);
	}
	
	/***Animations*/
	public  void  PlayCoroutine ( string  coroutine  ){
		switch (coroutine) {
		case "HappyToSeeYou":
			StartCoroutine(AnimHappyToSeeYou());
			break;
		case "Death":
			StartCoroutine(Death());
			break;
		case "AngryToSeeYou":
			StartCoroutine(AnimAngryToSeeYou());
			break;
		default:
			Debug.Log ("Unknown Eyeball Animation");
			break;
		}
	}


	IEnumerator Death(){
		// dead is set before Blink, so every later Unblink returns early and the eye stays shut.
		dead = true;
		Blink();
		yield return new WaitForSeconds(5.0f);
	}

	/// <summary>
	/// Happy and angry can overlap. Each clears the expression at its end only if the other is no
	/// longer running, so the one that finishes last ends the expression.
	/// </summary>
	IEnumerator AnimHappyToSeeYou(){
		expressHappy = true;
		expressionTimer = 2.0f;
		yield return new WaitForSeconds(0.45f); // Wait for the piece to fully unfold
		if(dead) // Don't animate if it's supposed to be dead
			yield break;
		SetExpression(eyeballHappy);
		yield return new WaitForSeconds(1.5f);
		if(!expressAngry) StopExpression();
		billboard = false;
		expressHappy = false;
	}
	IEnumerator AnimAngryToSeeYou(){
		expressAngry = true;
		yield return new WaitForSeconds(0.35f); // Wait for the piece to fully unfold
		if(dead) // Don't animate if it's supposed to be dead
			yield break;
		SetExpression(eyeballAngry);
		yield return new WaitForSeconds(1.5f);
		
		if(!expressHappy) StopExpression();
		expressAngry = false;
	}
}
