/// <summary>
/// When created, casts a random number of rays forward from its position with a small random
/// spread, skipping layer 9. At each hit it places a drip prefab aligned to the surface, scales it
/// randomly in x and z, and spins it about the normal. Each drip is destroyed after 7 or 8 seconds,
/// since Random.Range with ints excludes the maximum.
/// </summary>
[System.Serializable]
public class SplatterCore : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject drip;
    public UnityEngine.RaycastHit hit;
    public int minDrops = 1;
    public int maxDrops = 1;
    public float dropsSizeMin = 0.5f;
    public float dropsSizeMax = 1.5f;
    public int dropsRotate = 359;
    public float sprayLow = 0.125f*-1;
    public float sprayHigh = 0.125f;
    public void Awake()
    {
        int i = 1;
        // The int overload excludes the maximum: min 1 and max 4 gives 1 to 3 drops, and equal
        // bounds such as 1 and 1 give exactly that value.
        int dropNum = UnityEngine.Random.Range(minDrops, maxDrops);
        while (i <= dropNum)
        {
            i++;
            float randomAddX = UnityEngine.Random.Range(sprayLow, sprayHigh);
            float randomAddY = UnityEngine.Random.Range(sprayLow, sprayHigh);
            UnityEngine.Vector3 randomVector = new UnityEngine.Vector3(randomAddX, randomAddY, 0);
            // The spread of up to ±0.125 per axis, added to world forward and then normalized,
            // tilts each ray by at most about 10 degrees.
            UnityEngine.Vector3 rayDirection = randomVector+UnityEngine.Vector3.forward;
            // Bit 9 is set and then inverted, so the mask matches every layer except layer 9.
            int layer_mask = 1 << 9;
            layer_mask = ~layer_mask;
            // Rays reach 10 units; a miss spawns nothing, so fewer drips than dropNum can appear.
            if (UnityEngine.Physics.Raycast(this.transform.position, rayDirection.normalized, out hit, 10, layer_mask))
            {
                // Lifted 0.1 along the normal and turned so the prefab's up axis matches the
                // normal.
                UnityEngine.GameObject newDrip = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.drip, hit.point + (hit.normal*0.1f), UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hit.normal));
                float dripsSizeRange = UnityEngine.Random.Range(dropsSizeMin, dropsSizeMax);
                UnityEngine.Vector3 dripScale = newDrip.transform.localScale;
                // x and z get the same factor, so y, the thickness along the normal, keeps its
                // size.
                dripScale.x *= dripsSizeRange;
                newDrip.transform.localScale = dripScale;
                dripScale = newDrip.transform.localScale;
                dripScale.z *= dripsSizeRange;
                newDrip.transform.localScale = dripScale;
                // Int overload again: with dropsRotate 359 the angle is 0 to 358 degrees.
                int dripsRotation = UnityEngine.Random.Range(0, dropsRotate);
                newDrip.transform.RotateAround(hit.point, hit.normal, dripsRotation);
                UnityEngine.Object.Destroy(newDrip, UnityEngine.Random.Range(7, 9));
            }
        }
    }
	public void Main()
	{
	}
}
