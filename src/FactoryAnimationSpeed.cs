/*
 * Slows the idle animation to one fifteenth of its normal playback speed.
 */
using UnityEngine;

[System.Serializable]
public class FactoryAnimationSpeed : MonoBehaviour {
	public void Start () {
		animation["idle"].speed = 1.0f / 15.0f;
	}
}
