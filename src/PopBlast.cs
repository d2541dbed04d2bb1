/*
 * Attached to a bursting ball, it parents itself to that ball, sprays particles while power
 * decays, and fades the ball out. Once the fade reaches half alpha, gravity is switched off. After
 * a short random pause, Pop hands the ball to EffectPop, kills it, and destroys this object three
 * seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PopBlast : MonoBehaviour
{
	public Ball ball;
	public Rigidbody ballRigidbody;
	public Transform ballTransform;
	
	public float emit = 600.0f;
	public float power = 1.0f;
	
	private Vector3 thrustSource;
	private Vector3 thrustDirection;
	private float speed;
	
	// Use this for initialization
	public  void  Start (){
		ballRigidbody = ball.rigidbody;
		ballTransform = ball.transform;
		this.transform.parent = ballTransform;
		StartCoroutine("FadeOut");
		thrustSource = Random.insideUnitSphere;
		thrustSource.z = 0;
		
		thrustDirection = Random.insideUnitSphere;
		thrustDirection.z = 0;
		speed = Random.Range(800,1400);
	}
	
	public  void  FixedUpdate (){
		if (!ballTransform || !ballRigidbody)
			return;
		// power falls by 1.4 per second from 1, so spraying lasts about 0.7 s. The rate climbs
		// from 0.3*emit (180 per second at 600) to 1.3*emit as power drops, and thrust speed rises
		// too.
		particleEmitter.worldVelocity = ballTransform.TransformDirection(thrustDirection) * -13 * (1 - power);
		particleEmitter.Emit((int)(emit * (1.3f-power) * Time.deltaTime));

		power -= 1.4f * Time.deltaTime;
		if(power < 0)
			enabled = false;
	}
	
	public IEnumerator FadeOut(){
		var alpha = 1.0f;
		var speed = Random.Range(1.0f,1.6f);
		while(alpha > 0.5f){
			
			alpha -= speed* Time.deltaTime;
			if(!ball)
				yield break;
			ball.SetAlpha(Mathf.Clamp01(alpha*3),Mathf.Clamp01(alpha));
			yield return null;	
		}
		if(ballRigidbody)
			ballRigidbody.useGravity = false;
		yield return new WaitForSeconds(Random.Range(0.1f,0.3f));
		StartCoroutine(Pop(1));
	
	}
	
	public IEnumerator Pop(float strength){
		// popped stops a second pop of the same ball.
		if(!ball.popped){
			ball.popped = true;
			// Unparenting keeps this object alive after ball.Kill.
			transform.parent = null;
			BallManager.instance.effectPop.BallPop(ball,strength);
		
			ball.Kill();
		
			yield return new WaitForSeconds(3);
			Destroy (this.gameObject);
		}
	}
}
