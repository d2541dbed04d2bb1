/// <summary>
/// Keeps the object at the z depth it had when it woke, writing that z back every physics step so
/// it moves only in x and y.
/// </summary>
[System.Serializable]
public class Force2d : UnityEngine.MonoBehaviour
{
    private float depth;
    public Force2d() { depth = 0f; }
    public void Awake() { depth = this.transform.position.z; }
    public void FixedUpdate()
    {
        UnityEngine.Vector3 pos = this.transform.position;
        pos.z = this.depth;
        this.transform.position = pos;
    }
	public void Main()
	{
	}
}
