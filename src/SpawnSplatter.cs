/// <summary>
/// Only holds a splat GameObject reference; it has no behaviour.
/// </summary>
[System.Serializable]
public class SpawnSplatter : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject splat;
	public void Main()
	{
	}
}
