using UnityEngine;

[System.Serializable]
public class SpringDraw : MonoBehaviour {
	public Rigidbody connectedBody; // The rigidbody to which this spring will connect
	public Vector3 connectPoint; // The anchor point in this rigidbody that the spring will be attached

	public Material material;
	public float lineWidth = 1;

	public float spring = 10;
	public float damper = 1;
	public float minDistance = 0;
	public float maxDistance = 0;

	private LineRenderer lineRender;
	private SpringJoint springJoint;


	public void Start() {
		springJoint = (SpringJoint)gameObject.AddComponent( typeof(SpringJoint) );
		springJoint.connectedBody = connectedBody;
		springJoint.spring = spring;
		springJoint.damper = damper;
		springJoint.minDistance = minDistance;
		springJoint.maxDistance = maxDistance;
		// The anchor is computed once from the connected body's local point, converted to world
		// space and then to this body's local space.
		springJoint.anchor = transform.InverseTransformPoint( connectedBody.transform.TransformPoint( connectPoint ) );
	
		lineRender = (LineRenderer)gameObject.AddComponent( typeof(LineRenderer) );
		lineRender.SetVertexCount( 2 );
		lineRender.material = material;
		lineRender.SetWidth(lineWidth, lineWidth);
	}

	public void Update() {
		// The line is refreshed every frame so it follows both bodies.
		lineRender.SetPosition( 0, transform.position );
		lineRender.SetPosition( 1, connectedBody.transform.TransformPoint( connectPoint ) );
	}

	public void FixedUpdate() {
		if( Input.GetKeyDown("s") ) {
			rigidbody.AddForce( Vector3.up * 1000, ForceMode.Acceleration );
		}
	}
}
