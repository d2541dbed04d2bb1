/*
 * Keeps the next ball waiting at the cannon as a see-through ghost and launches it on a left
 * click. NextColor takes a ball from BallManager, parents it at the cannon's origin, tints the
 * arrow to its color and calls GhostOn, which makes the ball kinematic, a trigger on layer 2, and
 * gives it a TriggerTracker. A click fires only when a tracker exists and reports a count of zero.
 * GhostOff then restores physics and layer 9, the ball is unparented and pushed along the cannon's
 * up axis, and NextColor loads the following ball. Update also times inactivity and switches the
 * level's displays between ResetDisplayOn and ResetDisplayOff.
 */
using UnityEngine;

// Allows the player to shoot his amunition!
[System.Serializable]
public class PlayerFire : MonoBehaviour
{
	public Ball prefabBall;		// Ball prefab to create at runtime
	public float fireStrength;	// Velocity out of the cannon.
	public Renderer drawArrow;  // Dynamic arrow at the back of the cannon drawn in the appropriate ball color
	
	private TriggerTracker tracker;
	
	private int mode = 0;
	
	public Ball nextBall;
	public int nextColor;
	
	private LaserSight laserSight;
	
	private float inactivityTimer = 0;
	public  float inactivityThreshold = 25;
	
	public void Start ()
	{
		NextColor();
		laserSight = (LaserSight)GetComponent(typeof(LaserSight));
	}
	
	public void Update ()
	{
		// Reset every frame so the held ball keeps the cannon's orientation while the cannon
		// turns.
		nextBall.transform.localRotation = Quaternion.identity;
		
		
		if (!GameLevel.instance.timeStopped)
		{
			float insCheck = inactivityTimer;
			inactivityTimer += Time.deltaTime;
			// Comparing the value before and after this frame's increment sends ResetDisplayOn
			// only on the crossing frame: with a threshold of 25, a step from 24.99 to 25.01 sends
			// it once, and later frames start at or above 25.
			if ((inactivityTimer > inactivityThreshold) && (insCheck < inactivityThreshold))
			{
				foreach(GameObject item in GameLevel.instance.displays)
					item.SendMessage("ResetDisplayOn", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			if (!GameLevel.instance.inEditorPreview)
				Globals.mouse.LockOn();
				
			inactivityTimer = 0;
			foreach(GameObject item in GameLevel.instance.displays)
				item.SendMessage("ResetDisplayOff", SendMessageOptions.DontRequireReceiver);
				
			
			// A click always clears the idle timer, but fires only when the ghost's tracker is
			// present and its count is zero.
			if ((tracker) && (tracker.GetCount() == 0))
			{
				GhostOff();
				// The ball is unparented before the force is applied, so it flies in world space
				// instead of following the cannon.
				nextBall.transform.parent = null;	
				
				// Acceleration mode ignores the ball's mass, so every ball gets the same launch
				// from fireStrength.
				nextBall.GetComponent<Rigidbody>().AddForce(transform.up * fireStrength, ForceMode.Acceleration);			
				BallManager.instance.changeMade = true;
				GameLevel.instance.trackBallsFired++;
				Globals.sound.BallFire(transform.position);
				
				NextColor();	
			}
		}
	}
	
	
	public Vector3 GetDestination()
	{
		// The target is the last point of the laser sight's path.
		return laserSight.positions[laserSight.positions.Length - 1];	
	}
	
	public GameObject GetDestinationObject()
	{
		return laserSight.hitObject;	
	}	
	
	public void NextColor ()
	{
		nextBall = BallManager.instance.GetNextBall();
		nextColor = ((Sticky)nextBall.GetComponent(typeof(Sticky))).color;
		
		// Update Arrow
		drawArrow.material = Globals.game.colorsBall[nextColor];
		
		nextBall.transform.parent = transform;
		nextBall.transform.localPosition = Vector3.zero;
		nextBall.transform.localRotation = Quaternion.identity;
		GhostOn();
	}
	
	public void GhostOn()
	{
		nextBall.ghost = true;
		nextBall.GetComponent<Rigidbody>().isKinematic = true;
		nextBall.GetComponent<Collider>().isTrigger = true;
		nextBall.SetAlpha(1, 0.7f);
		nextBall.gameObject.layer = 2;
		// Each ghost gets a new tracker, and GhostOff destroys it once the ball is fired.
		tracker = (TriggerTracker)nextBall.gameObject.AddComponent(typeof(TriggerTracker));
	}
	
	public void GhostOff()
	{
		nextBall.ghost = false;
		nextBall.GetComponent<Rigidbody>().isKinematic = false;
		nextBall.GetComponent<Collider>().isTrigger = false;
		// The fade starts at 0.7, the same alpha that GhostOn gave the ghost.
		BallFade fader = (BallFade)nextBall.gameObject.AddComponent(typeof(BallFade));
		fader.start = 0.7f;
		nextBall.gameObject.layer = 9;
		Destroy(tracker);
	}
}
