/*
 * Launches the text upward with a small random tilt and an off-centre push, and grows it from 0.2
 * to full scale through Mathfx.Berp. After fadeDelay, it fades the text out and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TextPop : MonoBehaviour
{
	public float scaleSpeed = 0.9f;
	public float fadeDelay = 1;
	public float fadeSpeed = 1;
	public TextMesh textMesh;
	
	// Use this for initialization
	public  void  Start (){
		var bounceDirection = Vector3.up;

		// The integer Random.Range gives a tilt from -20 up to 19 degrees about z. The push lands
		// up to 0.05 units off-centre along local x, which also sets the text spinning.
		bounceDirection = (Quaternion.AngleAxis(Random.Range(-20,20), Vector3.forward)) * bounceDirection;
		
		var position = Vector3.zero;
		position.x = Random.Range(0.05f * -1, 0.05f);
		position = transform.TransformPoint(position);
		
		rigidbody.AddForceAtPosition(bounceDirection * Random.Range(160, 190.0f), position, ForceMode.Acceleration);
		
		StartCoroutine("ScaleUp");
		StartCoroutine("FadeOut");
	}
	
	public  IEnumerator  ScaleUp (){
		var alpha = 0.0f;
		float temp;
		while(alpha < 1.0f){
			temp = Mathfx.Berp(0.2f,1.0f,alpha);
			transform.localScale = Vector3.one * temp;
			// At scaleSpeed 0.9 the growth takes about 1.1 seconds.
			alpha += Time.deltaTime * scaleSpeed;
			yield return null;
		}
	}
	
	public  IEnumerator  FadeOut (){
		yield return new WaitForSeconds(fadeDelay);
		var alpha = 0.0f;
		float temp;
		while(alpha < 1.0f){
			// The Hermite curve is inverted so alpha eases from 1 to 0; at fadeSpeed 1 this takes
			// about one second.
			temp = Mathfx.Hermite(0f,1f,alpha);
			temp = 1-temp;
			var color = textMesh.renderer.material.color;
			color.a = temp;
			
			textMesh.renderer.material.color = color;
			alpha += Time.deltaTime * fadeSpeed;
			
			yield return null;
		}
		Destroy (this.gameObject);  
	}
}
