using UnityEngine;
using System.Collections;
//http://forum.unity3d.com/threads/161035-Attempting-multiple-IgnoreCollision-calls?p=1066477&viewfull=1#post1066477
using System.Linq;

//requires rigidbody AND collider; uses axis b/c balls initialize w/ fixed axes
[RequireComponent(typeof(Sticky))]
[RequireComponent(typeof(AntiGravity))]
[System.Serializable] //Inspector can see variables
public class Ball : MonoBehaviour {
	public ArrayList cluster = null;
	public Hashtable stuckTo = new Hashtable();
	public ArrayList stuckToBalls = new ArrayList();
	public bool anchored = false;
	[HideInInspector]
	public int prefab = 0;
	[HideInInspector]
	public Sticky sticky;
	public bool dead = false; //should be dead as over endzone
	public bool popped = false;
	public bool toPop = false;
	public bool popScored = false;
	public Vector3 popCenter;
	public bool ghost = false;
	[HideInInspector]
	public AntiGravity antiGravity;
	[HideInInspector]
	public BallEndzone endzone;
	public bool fresh = true; //no collisions yet
	//hinge settings
	public float hingeMass = 0.2f; //weak hinges; makes Pop look cool
	public float hingeDrag = 1.3f;
	public float hingeAngularDrag = 4;
	public EyeballManager eyeManager;
	
	public void Awake(){
		sticky = (Sticky)GetComponent(typeof(Sticky));
		antiGravity = (AntiGravity)GetComponent(typeof(AntiGravity));
		endzone = (BallEndzone)GetComponent(typeof(BallEndzone)); 
	}

	public void Update(){
		if (toPop) {
			// Pop is broadcast to every script on this object and its children with 1.5 as the
			// argument.
			BroadcastMessage("Pop", 1.5f);
			toPop = false;
		}
	}
	
	//record stuck status
	public void OnCollisionEnter(Collision collision){ 
		
		//ignore collision if dead or no manager is running
		if (dead || !BallManager.instance)
			return;
		
		if (sticky.color == 8) //ignore ghosted balls
			return;
		
		// Only a ball already marked slick and not yet popped can score or pop here; contacts at
		// relative speed 1.0 or below are ignored.
		if (sticky.slick && !popped) { //target or removed in process
			if (collision.relativeVelocity.magnitude > 1.0F) { //not considered kill below threshold

				Ball stack = collision.gameObject.GetComponent(typeof(Ball)) as Ball; //all balls and basic endzones are Balls 

				//score event that kills target kills only target, not stack around target
				if (!popScored && stack && stack.fresh) {
					// Set before scoring so later hard hits on the same ball never score it a
					// second time.
					popScored = true;
					Globals.score.ScoreEvent("Ball Popped", 0, sticky.color, transform.position);
				}
				// The pop is deferred to Update, so it runs at most once per frame however many
				// contacts arrive.
				toPop = true;
			}
		} else { //unstuck or stuck normal above endzone
			//check for Sticky script indicating sticky GameObject
			Sticky incoming = collision.collider.GetComponent(typeof(Sticky)) as Sticky;
			if (!incoming)
				return;
			if (incoming.ballStick) { //gooey ball: connect w/ hinges
				//if already stuck to this, ignore
				if (IsStuckTo(collision.gameObject)) return; //already stuck

				//CREATE CONNECTOR - but don't make it a Ball
				GameObject connect = new GameObject();
				connect.name = "Hinge Connect " + gameObject.name + " + " + collision.gameObject.name;
				Rigidbody connectRb = (Rigidbody)connect.AddComponent(typeof(Rigidbody));
				//force of the hinge
				connectRb.mass = hingeMass; //weak hinges; makes Pop look cool
				connectRb.drag = hingeDrag;
				connectRb.angularDrag = hingeAngularDrag;
				connectRb.useGravity = BallManager.instance.hingeGravity;
				//if either ball is gold, freeze rotation of the connector
				if (sticky.color == 6 || incoming.color == 6) //gold freezes rotation
					connect.rigidbody.freezeRotation = true; //can still turn using hinge forces, but not wobble
				BallHinge ballHinge = (BallHinge) connect.AddComponent(typeof(BallHinge));
				//set connector point
				Vector3 point = collision.contacts [0].point;
				// The connector must sit at the contact point before the joints are added, because
				// each hinge anchor is taken from that point.
				connect.transform.position = point; //b/c Hinges check position on creation
				//CREATE HINGES
				ballHinge.hinge1 = CreateHingeJoint (transform, point, connect.rigidbody);
				ballHinge.hinge2 = CreateHingeJoint (collision.transform, point, connect.rigidbody);

				//record each end of connection
				RecordConnect(collision.gameObject, ballHinge); //manage cluster removal on contact
				//audio-video signal
				BallManager.instance.BallCollide(point, collision.relativeVelocity, sticky, incoming); //calls audio
		
				//other ball
				Ball other = collision.gameObject.GetComponent(typeof(Ball)) as Ball; //all balls and basic endzones are Balls 
				if (other) { //may be endzone or diverter
					// Stops the two hinged balls from colliding with each other; KillHinge turns
					// this back on.
					Physics.IgnoreCollision(collider, collision.collider);
					
					//if connecting to another ball, maintain State
					anchored = other.anchored;
					// Both ends must record the same BallHinge, because KillHinge disconnects each
					// side through these records.
					other.RecordConnect(gameObject, ballHinge);
					//audio-video signal
					if (!BallManager.instance.preloading) {
						if (sticky.color == other.sticky.color) {
							other.eyeManager.SetTargetWithTimer(transform.position, 2f, true);
							other.eyeManager.PlayCoroutine("HappyToSeeYou"); 
							//this
							eyeManager.SetTargetWithTimer(other.transform.position, 2f, true);
							eyeManager.PlayCoroutine("HappyToSeeYou"); 
						}
						else { //color mismatch
							other.eyeManager.SetTargetWithTimer(transform.position, 2.5f, false);
							other.eyeManager.PlayCoroutine("AngryToSeeYou"); 
							//this
							eyeManager.SetTargetWithTimer(other.transform.position, 2.5f, false);
							eyeManager.PlayCoroutine("AngryToSeeYou"); 
						}
					}
				}
				//this ball is now sticky too
				sticky.ballStick = true;
			}
		} //end else punt to hinge
	}
	
	public HingeJoint CreateHingeJoint (Transform transformHinge, Vector3 point, Rigidbody otherRigidbody) {
		HingeJoint hinge = (HingeJoint) transformHinge.gameObject.AddComponent(typeof(HingeJoint));
		// The anchor and axis are converted to the ball's local space; the axis is world forward,
		// so hinges turn in the XY plane.
		hinge.anchor = transformHinge.InverseTransformPoint(point);
		hinge.axis = transformHinge.InverseTransformDirection(Vector3.forward);
		hinge.connectedBody = otherRigidbody; 
		hinge.spring = new JointSpring() { damper = 7, spring = 500 };
		hinge.useLimits = true;
		hinge.useSpring = true;
		return hinge;
	}
	
	//remove go from the records of this ball
	public void DisconnectFrom(GameObject go) {
		stuckTo.Remove(go);
		Ball otherBall = go.GetComponent(typeof(Ball)) as Ball;
		if (otherBall) stuckToBalls.Remove(otherBall);		
	}
	
	/// <summary>
	/// Records go in both the Hashtable and the list; duplicates are skipped, so a second contact
	/// with the same object adds nothing.
	/// </summary>
	public void RecordConnect(GameObject go, BallHinge ballHinge) {
		//no longer fresh once connected
		fresh = false;
		//record by Dictionary
		if (!stuckTo.ContainsKey(go))
			stuckTo.Add (go, ballHinge);
		
		//test if other is a ball
		Ball otherBall = go.GetComponent(typeof(Ball)) as Ball;
		if (!otherBall) { //not ball
			//anchor self, not other
			anchored = true;
			// A non-Ball contact, such as an endzone or diverter, anchors only this ball and
			// registers it with the manager.
			BallManager.instance.ConnectWorld(this);
		} else { //is ball
			if (!stuckToBalls.Contains(otherBall))
				stuckToBalls.Add (otherBall);
			
			//take over anchored state of the other ball
			anchored = otherBall.anchored;
			//if color matches make or join a cluster
			if (sticky.color == otherBall.sticky.color) {
				//create/add to cluster
				if (cluster == null && otherBall.cluster != null) {
					// With clusters A and B, the else-if branches cover this ball joining B, a new
					// pair, and B merging into A; if only this ball has a cluster, the other ball
					// is not added to it.
					cluster = otherBall.cluster;
					cluster.Add(this);
				} else if (cluster == null && otherBall.cluster == null) {
					//create cluster (can both be null)
					ArrayList newCluster = new ArrayList();
					newCluster.Add(this);
					newCluster.Add(otherBall);
					cluster = newCluster;
					otherBall.cluster = newCluster;
				} else if (cluster != null && otherBall.cluster != null && cluster != otherBall.cluster) {
					//join the two clusters
					ArrayList oldCluster = otherBall.cluster;
					// The old list is walked but never changed, while every member is pointed at
					// the surviving cluster.
					foreach (Ball ball in oldCluster) {
						cluster.Add(ball);
						ball.cluster = cluster;
					}
				}
				
				//flicker cluster
				StartCoroutine(FlashCluster());
			}
		}
		BallManager.instance.changeMade = true; //may affect ghosts
	}
	//flash the cluster, then pop it if big enough
    public IEnumerator FlashCluster () {
        //get colors to flash
        int currColor = sticky.color;
		if (!BallManager.instance.preloading) {
			// Colors 6 and up, such as gold and ghost, never flash or pop; only colors 0 to 5
			// index the flash and ball material arrays.
			if (BallManager.instance && currColor < 6) { //not gold, ghost or anomalous colors
				foreach (Ball collideAnCluster in cluster) { //fake a popping ball
					if (collideAnCluster) {
						collideAnCluster.renderer.material = 
							Globals.game.colorsFlash[currColor];
					}
				}
				//pause between flash and drop back to color
				yield return new WaitForSeconds(0.35f);
				foreach (Ball collideAnCluster in cluster) { //fake a popping ball
					// Destroyed balls can stay in the list and test false, so they are skipped.
					if (collideAnCluster) //not false if destroyed but enumerated
						collideAnCluster.renderer.material = Globals.game.colorsBall[currColor];
				}
				//pop the color
				if (cluster.Count >= 3)
					SlickCluster(cluster);
			}
			yield return 1;
        }
    }
	
	public void DeleteCluster(ArrayList cluster) { 
		foreach (Ball ball in cluster) {
			// Each Kill removes that ball from its cluster, so pass a copy, as DeleteFall does, or
			// the list changes while it is being walked.
			ball.Kill(); 
		}
	}
	
	public void Kill() { //notify hinge circuits of fade
		//take out of cluster
		if (cluster != null)
			cluster.Remove(this);
		
		//clone Hash to alter it ...
		Hashtable tempTable = (Hashtable)stuckTo.Clone();
		//walk through the circuit to ground, from each hinge ends
		foreach (GameObject go in tempTable.Keys) { 
			BallHinge ballHinge = (BallHinge)tempTable[go];
			if (ballHinge) {
				ballHinge.KillHinge(); //will trigger Ball.DisconnectFrom
			}
		}
		//remove from BallManager list
		BallManager.instance.Remove(this);
	
		// Guards against a ball already destroyed while its hinges were torn down.
		if (this)
			GameObject.Destroy(gameObject);
	}
	
	public void SlickCluster(ArrayList cluster) {
		//sum of ball positions
		Vector3 center = Vector3.zero;
		//centralize explosion into ball center
		foreach (Ball ball in cluster) 
			center += ball.transform.position;
		
		//center is now center of explosion
		center /= cluster.Count;
		//first tell all balls the center
		foreach (Ball ball in cluster) {
			ball.popCenter = center;
		}
		
		//actually pop each ball
		foreach (Ball ball in cluster) {
			ball.Slick(); 
		}
		
		//score the pop
		Globals.score.PopCluster(cluster, sticky.color, center);
	}
	
	
	public void Slick() {
		// Slick runs once per ball; a second call on a slick ball returns early.
		if (this && sticky.slick) //already slick
			return; //don't disturb
		if (!this) //can't work
			return;
		
		eyeManager.PlayCoroutine("Death");
		
		//RECURSIVE FADING OF HINGES
		//clone Hash to alter it ...
		Hashtable tempTable = (Hashtable)stuckTo.Clone();
		//walk through the circuit
		foreach (GameObject go in tempTable.Keys) { 
			Ball ballAdd = (Ball)go.GetComponent(typeof(Ball));
			BallHinge ballHinge = (BallHinge)tempTable[go];
			if (ballHinge) {
				ballHinge.KillHinge(); //will trigger Ball.DisconnectFrom
			}
		}
		//THIS
		//set to let Ball pass through
		sticky.ballStick = false;
		//get ball out of stack
		sticky.slick = true;

		//Remove ball and connections from BallManager stuckToWorld table
		BallManager.instance.RemoveWorld(this);
		//trigger next ball to check game end
		BallManager.instance.changeMade = true;
		
		//modify balls to bounce
		rigidbody.mass = 0.05f;
		rigidbody.drag = 0.3f;
		rigidbody.angularDrag = 0.8f;
		
		BallManager.instance.BallPop(this);
		//set to Ignore Raycast layer
		gameObject.layer = 2;
		BallManager.instance.lastMatchPosition = transform.position;
	}
	
	//code for dropping a cluster once it has fallen
	public IEnumerator DeleteFall () {
		if (!sticky.scored) {
			ArrayList cluster = BallManager.instance.GetClusterAll(this);
			foreach (Ball trigger in cluster) {
				// Unsticking and marking every ball dead first stops new hinges and collision
				// handling while the cluster falls.
				trigger.sticky.ballStick = false;
				trigger.dead = true;
			}
		
			Vector3 deleteCenter = transform.position; //for score explosion graphics
			bool falling = false;
			// Checks once per frame until every surviving ball is below y -5.
			while (!falling) {
				falling = true;
				//wait for and test cluster to fall below the field
				foreach (Ball testBall in cluster) {
					if (!testBall) //can't test if is null
						continue;
					if 	(testBall.transform.position.y > -5) 
						falling = false; //one is still above
				}
				if (!falling)
					yield return null; //try again
			}
			// Scored at the position where the fall began, not where the balls end up.
			Globals.score.ScoreEvent("Cluster Drop", cluster.Count, -1, deleteCenter);
			DeleteCluster(cluster); //kills all in cluster
			yield return null;
		}
	}
	
	public bool IsStuckTo(GameObject go) {
		if (stuckTo.Contains(go))
			return true;
		
		//no hit
		return false;
	}
	
	public BallHinge GetBallHinge(GameObject go) {
		return (BallHinge)(stuckTo[go]);
	}
	
	public void SetAlpha(float alphaBorder, float alphaInside) {
		//set _OutColor alpha
		Color color = new Color();
		if (alphaBorder > -0.5f) {
			color = renderer.material.GetColor("_OutColor");
			color.a = alphaBorder;
			renderer.material.SetColor("_OutColor", color);
		}
		//set _ColorLight alpha
		color = renderer.material.GetColor("_ColorLight");
		color.a = alphaInside;
		renderer.material.SetColor("_ColorLight", color);
	}
}
