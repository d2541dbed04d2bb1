using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a ball's inside, and with faderim its rim, from start toward 1, then removes this
/// component.
/// </summary>
[RequireComponent(typeof(Ball))]
[System.Serializable]
public class BallFade : MonoBehaviour {
	
	public float initialDelay = 0f;
	
	public float speed = 2;
	
	public float start = 0.01f; //sets alpha at start
	
	public bool faderim = true; //true to fade both rim + inside
	
	private float alpha = 0;
	
	private Ball ball;

	// Use this for initialization
	public void Start () {
		
		ball = (Ball)GetComponent(typeof(Ball));
		
		alpha = start;
		//all balls are turned off at creation, so make them visible here
		renderer.enabled = true;
		
		ball.SetAlpha(1.0f, alpha);
		
		StartCoroutine(FadeIn());
	}
	
	public IEnumerator FadeIn () {
		
		//wait a bit as requested
		if (initialDelay > 0)
			yield return new WaitForSeconds(initialDelay);
		// An alpha outside 0 to 1, including start 0, skips fading and the component is removed at
		// once.
		while (0 < alpha && alpha < 1) {
			//at least fade inside
			ball.SetAlpha(faderim ? alpha: 1.0f, alpha);
			//update the alpha
			alpha += speed * Time.deltaTime;
			
			yield return null;
		}
		//destroy self after ball fades in
		Destroy(this);
		yield return null;
	}


}
