/*
 * Holds the next ball to fire as a ghost at this object's origin. NextColor picks a random color,
 * puts that color's material on the arrow renderer, creates the ball as a child and calls GhostOn.
 * GhostOn makes the ball kinematic and a trigger, calls SetAlpha with 0.7, puts it on layer 2 and
 * attaches a TriggerTracker. GhostOff turns physics back on, moves the ball to layer 9, adds a
 * BallFade starting at 0.7 and removes only the tracker component.
 */
using UnityEngine;

[System.Serializable]
public class AIFire : MonoBehaviour {
	public Ball prefabBall;
	public float fireStrength;
	
	public Renderer drawArrow;

	private TriggerTracker tracker;
	private int mode = 0;
	
	public Ball nextBall;
	public int nextColor;
	
	public void Start () {
		NextColor();
	}
	
	
	public void Update () {
		nextBall.transform.localRotation = Quaternion.identity;
	}
	
	public void NextColor() {
		nextColor = BallManager.instance.GetRandomColor();
		drawArrow.material = Globals.game.colorsBall[nextColor];

		nextBall = BallManager.instance.CreateBall(nextColor, -1, Vector3.zero, Quaternion.identity, -1);
		nextBall.transform.parent = transform;
		nextBall.transform.localPosition = Vector3.zero;
		nextBall.transform.localRotation = Quaternion.identity;

		GhostOn();
	}
	
	public void GhostOn() {
		nextBall.ghost = true;
		nextBall.rigidbody.isKinematic = true;
		nextBall.collider.isTrigger = true;
		nextBall.SetAlpha(1, 0.7f);
		nextBall.gameObject.layer = 2;
		tracker = (TriggerTracker)nextBall.gameObject.AddComponent( typeof(TriggerTracker) );
	}
	
	public void GhostOff() {
		nextBall.ghost = false;
		nextBall.rigidbody.isKinematic = false;
		nextBall.collider.isTrigger = false;
		BallFade ballFade = (BallFade)nextBall.gameObject.AddComponent( typeof(BallFade) );
		ballFade.start = 0.7f;
		nextBall.gameObject.layer = 9;
		Destroy(tracker);
	}
}
