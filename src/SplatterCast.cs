/// <summary>
/// On each left click, casts a ray from this camera through the mouse position and spawns the splat
/// prefab where it hits. Each spawned splat is destroyed after 2 seconds.
/// </summary>
[System.Serializable]
public class SplatterCast : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject splat;
    public void Update()
    {
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            UnityEngine.Ray ray = this.camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
            if (UnityEngine.Physics.Raycast(ray, out hit, float.PositiveInfinity))
            {
                // Placed one unit out along the surface normal, so it sits in front of the surface
                // that was hit.
                UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.splat, hit.point + hit.normal * 1, UnityEngine.Quaternion.identity), 2);
            }
        }
    }
	public void Main()
	{
	}
}
