using UnityEngine;
//http://forum.unity3d.com/threads/161035-Attempting-multiple-IgnoreCollision-calls?p=1066477&viewfull=1#post1066477

//connector between two balls, or a ball and another module
//each end holds a HingeJoint to this connector
[System.Serializable]
public class BallHinge : MonoBehaviour {
	//these are in the hierarchy now -- destroyed w/ this
	public HingeJoint hinge1;
	public HingeJoint hinge2;
	TextMesh debugText;
	
	public void Start() {
		debugText = (TextMesh)Instantiate(Globals.game.prefabDebugDisplay3D, transform.position, Quaternion.identity);
		debugText.transform.parent = transform;
		debugText.text = string.Empty;
		debugText.gameObject.active = false;
		
	}
		
	public void Update() {
	
	}
	
	//STRING RELOADED
	public void KillHinge () {
		// Both hinge components must still exist here; this restores the collision that Ball
		// turned off when it made the hinge.
		Physics.IgnoreCollision(hinge1.collider, hinge2.collider, false); //false re-enables collisions between the two
		//Tell the Ball objects to disconnect these hinges
		DisconnectFrom(hinge1, hinge2);
		DisconnectFrom(hinge2, hinge1);
		//remove hinges
		Destroy(hinge1);
		Destroy(hinge2);
		//remove this-self
		Destroy(gameObject);
	}
	
	public void DisconnectFrom(HingeJoint hinge1, HingeJoint hinge2) {
		// Only ends that carry a Ball are updated; other modules keep no records.
		Ball ball = (Ball)hinge1.GetComponent(typeof(Ball));
		if (ball) ball.DisconnectFrom(hinge2.gameObject);
	}
}
