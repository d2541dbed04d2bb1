/*
 * After waitTime seconds, adds torque each physics step while the rigidbody's angular speed stays
 * below maxSpeed.
 */
using System.Collections;
[System.Serializable]
public class Spin : UnityEngine.MonoBehaviour
{
    public float spinSpeed = 1000f;
    public float maxSpeed = 100f;
    private bool startSpin = false;
    public float waitTime = 2f;
    public void FixedUpdate()
    {
        UnityEngine.Debug.Log(this.rigidbody.angularVelocity.magnitude);
        // Torque is a fixed 1000 about local y, and spinSpeed is not used. maxSpeed only stops
        // adding torque; it does not clamp the speed.
        if (((this.rigidbody.angularVelocity.magnitude < maxSpeed) && startSpin)) { this.rigidbody.AddRelativeTorque(0, 1000, 0); }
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
