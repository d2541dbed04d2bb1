/*
 * Each physics step cancels a strength share of gravity, whatever the mass.
 */
using UnityEngine;

[System.Serializable]
public class AntiGravity : MonoBehaviour
{
	public float strength = 0.4f;

	public  void  FixedUpdate (){
		rigidbody.AddForce(Physics.gravity * (-1) * strength, ForceMode.Acceleration);
	}
	
}
