using UnityEngine;

// Rotates the player's cannon in the players devices aim.  
// This way the player can 'fling' the balls in that direction and strength

[System.Serializable]
public class PlayerAim : MonoBehaviour
{
	public PlayerFire playerFire;	// For fire strength
	
	private Transform myTransform;

	public void Awake () { myTransform = transform; }
	
	public void LateUpdate()
	{
		// Assuming our z position to be 0

		// Get Mouse Position and calculate the apex of projectile 'fling'
		Ray ray = Camera.main.ScreenPointToRay(Globals.mouse.mousePosition);
		// Distance along the ray to the z = 0 plane, so the apex is where the cursor meets the
		// play plane.
		Vector3 apex = ray.GetPoint(Helpers.DistanceRayPlane(ray, Vector3.forward, 0));
		
		float theta = Vector3.Angle(Vector3.up, apex - transform.position) * Mathf.Deg2Rad;
		// Horizontal speed per physics step; at theta 0 (aiming straight up) this is zero, which
		// the branch below guards against.
		float forceH = playerFire.fireStrength * Time.fixedDeltaTime * Mathf.Sin(theta);
		
		// Determine the time it will take for the projectile to reach the apex (basic physics)
		// Assuming its POSSIBLE for the projectile to reach that speed AND the apex is actually up in the air
		float timeVertical;
		if (forceH != 0)
			timeVertical = Mathf.Abs(apex.x - myTransform.position.x) / forceH;
		else
			timeVertical = 0;
		
		// Account for manipulations of the apex due to gravity acceleration a
		// f(t) = .5at^2 + vt + c
		// where v = -Cos(theta) * force
		// so, f(t) = (0.5 * a * t^2) + (-Cos(theta) * force) * t + (cannonR.y)
		float heightCheck = apex.y - myTransform.position.y - (0.5f * Physics.gravity.y * timeVertical * timeVertical) - (Mathf.Cos(theta) * Time.fixedDeltaTime * playerFire.fireStrength * timeVertical);
		
		// Lifts the aim point by the drop gravity would cause over that time, so the cannon aims
		// above the cursor.
		apex.y = apex.y + heightCheck;

		// Adjust rotation appropriately
		Quaternion rotation = Quaternion.FromToRotation(myTransform.up, (apex - myTransform.position));
		Vector3 euler = rotation.eulerAngles;
		// Only rotation about z is kept: x and y Euler angles are zeroed so the cannon stays in
		// the play plane.
		euler.x = 0;
		rotation.eulerAngles = euler;
		
		euler = rotation.eulerAngles;
		euler.y = 0;
		rotation.eulerAngles = euler;
		
		// Applied as a delta on top of the current rotation, since FromToRotation was measured
		// from the current up vector.
		myTransform.rotation = myTransform.rotation * rotation;
	}
}
