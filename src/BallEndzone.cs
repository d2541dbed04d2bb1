using UnityEngine;
using System.Collections;

/// <summary>
/// Per-ball countdown that runs while the ball touches one or more Endzone triggers.
/// </summary>
[System.Serializable]
public class BallEndzone : MonoBehaviour {
	//local data specific to each Ball
	
	TextMesh fallCountdown = null; //initiated by Start
	public float fallTimeStart = 0;
	public ArrayList fallTriggers = new ArrayList();
	public Ball ball;
	float endzoneTime = 0;
	
	public void Start () {
		if (!GameLevel.instance)
			return;
		
		ball = (Ball)GetComponent(typeof(Ball)); 
		//timer for trigger until kill time
		fallCountdown = (TextMesh)GetComponentInChildren(typeof(TextMesh));
		//won't trigger w/o text field
		if (!fallCountdown) {
			Debug.Log("BallEndzone needs text mesh and ball");
			this.enabled = false;
			return;
		}
		//set invisible until endzone is entered, and left at Exit
		fallCountdown.gameObject.active = false;
		
		endzoneTime = GameLevel.instance.endzoneTime;
		
		
	}
	
	public void Update () {
		//Check for fall
		if (fallTimeStart > 0)
			TimerDisplay();
	}
	
	//update time display
	public void TimerDisplay() {
		
		// A fresh or unanchored ball keeps resetting the start time, so the countdown only runs
		// while it is anchored.
		if (ball.fresh || !ball.anchored) {
			fallTimeStart = Time.time;
			fallCountdown.text = string.Empty;
		}
		else {
			// With endzoneTime 5 and 2 s anchored, this shows 3.0; going below zero loses the
			// level unless the game is already over.
			float diff = endzoneTime - (Time.time - fallTimeStart);
			fallCountdown.text = string.Format("{0:0.0}",diff);
			if (diff < 0 && !GameLevel.instance.gameOver )
				GameLevel.instance.LevelLose();
		}
	}
	
	public void OnTriggerEnter(Collider other) {
		if (BallManager.instance.preloading)
			return;

		if (other.tag == "Endzone") {
			//start timer if the first of a possible cluster
			if (fallTriggers.Count == 0) {
				fallTimeStart = Time.time;
				//will make timer visible
				fallCountdown.gameObject.active = true;
			}
			fallTriggers.Add(other);
		}
	}
	
	public void OnTriggerExit(Collider other) {
		if (other.tag == "Endzone") {
			fallTriggers.Remove(other);
			//clear timer if no other is on endzone trigger
			if (fallTriggers.Count == 0) {
				fallTimeStart = 0;
				fallCountdown.gameObject.active = false;
			}
		}
	}
}
