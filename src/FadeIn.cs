/*
 * Keeps the renderer's material fully opaque for waitTime seconds, then lowers its alpha each
 * frame until it reaches zero. fadeTime acts as a rate per second, so the default of 1 fades in
 * about one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FadeIn : MonoBehaviour
{
	public float fadeTime;
	public float waitTime;
	public FadeIn ()
	{
		fadeTime = 1.0f;
		waitTime = 3;
	}

	// Use this for initialization
	public  void  Start (){
		StartCoroutine(Fade());
	}
	
	public  IEnumerator  Fade (){
		var alpha = 1.0f;
		float temp;
		temp = alpha;
		Color color;
		color = renderer.material.color;
		color.a = temp;
		renderer.material.color = color;
		yield return new WaitForSeconds(waitTime);
		while(temp > 0.0f){
			temp = Mathf.Clamp01(alpha);
			color = renderer.material.color;
			color.a = temp;
			renderer.material.color = color;
			
			alpha -= fadeTime * Time.deltaTime;
			
			yield return null;
		}
	}
}
