/*
 * Drops the object each frame by a speed that grows 0.0005 per frame, stopping once the total drop
 * reaches 10 units.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DripMove : MonoBehaviour {
	public float dripSpeed = 0;

	public void Start () {
		StartCoroutine( FadeIn() );
	}

	
	public IEnumerator FadeIn() {
		float until = 10;
		while( until > 0 ) {
			until -= dripSpeed * Time.deltaTime;
			transform.position = transform.position - new Vector3(0,dripSpeed,0) * Time.deltaTime;
			dripSpeed += 0.0005f;
			yield return null;
		}

		yield break;
	}
}
