/*
 * After waitTime seconds, adds local torque each physics step while the rigidbody's angular speed
 * stays below maxSpeed, along axes weighted by rotX, rotY and rotZ.
 */
using System.Collections;
[System.Serializable]
public class Spin2 : UnityEngine.MonoBehaviour
{
    public float spinSpeed = 25f;
    public float maxSpeed = 1f;
    /// <summary>
    /// Public, so it can also be set true before the delay ends.
    /// </summary>
    public bool startSpin = false;
    public float waitTime = 2f;
    public float rotX = 0f;
    public float rotY = 0f;
    public float rotZ = 0f;
    private UnityEngine.Vector3 rotVector = new UnityEngine.Vector3(0, 0, 0);
    public void FixedUpdate()
    {
        if (((this.rigidbody.angularVelocity.magnitude < maxSpeed) && startSpin))
        {
            // Each axis is spinSpeed times its weight: spinSpeed 25 with rotY 1 gives (0, 25, 0),
            // and all-zero weights add no torque.
            rotVector = new UnityEngine.Vector3(spinSpeed * rotX, spinSpeed * rotY, spinSpeed *rotZ);
            this.rigidbody.AddRelativeTorque(rotVector);
        }
    }
    public IEnumerator Start()
    {
        yield return new UnityEngine.WaitForSeconds(waitTime);
        startSpin = true;
        yield break;
    }
	public void Main()
	{
	}
}
