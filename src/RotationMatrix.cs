/// <summary>
/// After each frame's updates, builds a matrix from the object's rotation alone and passes it and
/// its inverse to the renderer's material as shader parameters.
/// </summary>
[System.Serializable]
public class RotationMatrix : UnityEngine.MonoBehaviour
{
    public void LateUpdate()
    {
        UnityEngine.Matrix4x4 matrix = UnityEngine.Matrix4x4.TRS(UnityEngine.Vector3.zero, this.transform.rotation, UnityEngine.Vector3.one);
        this.renderer.material.SetMatrix("_InvRotation", matrix.inverse);
        this.renderer.material.SetMatrix("_Rotation", matrix);
    }
	public void Main()
	{
	}
}
