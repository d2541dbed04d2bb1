/*
 * Holds one editor ball's settings and draws its initial velocity as a line from the ball's edge.
 * It also writes the ball as a tab-separated line that UndoManager.loadState parses back.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class EditorBall : MonoBehaviour {
	
	// Z-velocity is ignored
	public Vector3 initialVelocity;
	public int color;
	public int id;
	public int style;
	public bool colorChanged = false;
	public bool styleChanged = false;
	
	public LineRenderer lineRenderer;
	
	/// <summary>
	/// Anchors the line at the bounds point nearest a spot 10 units along negative z, nudged
	/// further that way by 0.02 of the z scale. The line ends at the anchor plus initialVelocity.
	/// </summary>
	public void updateLineDisplay () {
		// go away 10 units, find closest point, draw there
		Vector3 offset = GetComponent<Collider>().ClosestPointOnBounds(transform.position - Vector3.forward * 10);
		offset += new Vector3(0,0,0.02f * -1 * transform.localScale.z); // experimental arrow offset sizing
		lineRenderer.SetPosition(0, offset);
		lineRenderer.SetPosition(1, initialVelocity + offset);
	}
	
	public void resetTransform() {
		initialVelocity = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}
	
	public override string ToString() {
		// Invariant culture keeps "." as the decimal mark under any locale; the field order is id,
		// color, style, velocity x and y, position x and y, rotation x, y, z and w, scale x, then
		// euler z.
		return id.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+color.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+style.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+initialVelocity.x.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+initialVelocity.y.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.position.x.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.position.y.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.rotation.x.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.rotation.y.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.rotation.z.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.rotation.w.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.localScale.x.ToString(CultureInfo.InvariantCulture.NumberFormat)+"\t"+transform.rotation.eulerAngles.z.ToString(CultureInfo.InvariantCulture.NumberFormat);
	}
}
