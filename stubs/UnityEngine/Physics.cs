// Stand-in for Unity's physics types: rigidbodies, colliders, joints, collisions and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only these two modes exist here; Unity also has Impulse and VelocityChange.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation;
		public int solverIterationCount = 6;
		internal Vector3 force, torque;

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			switch (mode) {
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
			}
		}
		/// <summary>
		/// The position is dropped, so no torque results. Unity adds torque from the offset between
		/// the position and the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode) { AddForce(f, mode); }
		/// <summary>
		/// Torque is divided by mass here, not by the inertia tensor that Unity uses.
		/// </summary>
		public void AddRelativeTorque(Vector3 t) { torque += transform.TransformDirection(t) / mass; }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }
		/// <summary>Mass from density and the collider's volume.</summary>
		public void SetDensity(float density)
		{
			// Only a SphereCollider on the same object counts, and any other shape is taken as a
			// sphere of radius 0.5. Unity derives the mass from the volume of all attached
			// colliders. Radius 1 and density 3 give 3 · 4/3 · π ≈ 12.57.
			SphereCollider s = GetComponent<SphereCollider>();
			float r = s != null ? s.WorldRadius : 0.5f;
			mass = density * 4f / 3f * Mathf.PI * r * r * r;
		}
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public Vector3 ClosestPoint(Vector3 p)
		{
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds
		{
			get
			{
				Vector3 e = Vector3.zero;
				Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				foreach (Vector3 axis in new[] { transform.right * half.x, transform.up * half.y, transform.forward * half.z })
					e += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
				return new Bounds(transform.TransformPoint(center), e * 2);
			}
		}
	}

	[Serializable]
	public struct JointSpring { public float spring, damper; }

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right;
	}

	public class HingeJoint : Joint
	{
		public JointSpring spring;
		public bool useLimits, useSpring;
	}

	public class SpringJoint : Joint
	{
		public float spring = 2, damper = 0.2f, minDistance, maxDistance;
	}

	public struct ContactPoint { public Vector3 point; }

	public class Collision
	{
		public Vector3 relativeVelocity;
		public Collider collider;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<Tuple<Collider, Collider>> ignored = new HashSet<Tuple<Collider, Collider>>();

		internal static void Clear() { ignored.Clear(); ClearWorld(); }

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) { ignored.Add(Tuple.Create(a, b)); ignored.Add(Tuple.Create(b, a)); }
			else { ignored.Remove(Tuple.Create(a, b)); ignored.Remove(Tuple.Create(b, a)); }
		}
		internal static bool Ignored(Collider a, Collider b) { return ignored.Contains(Tuple.Create(a, b)); }

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			return Cast(origin, direction, out hit, distance, layerMask);
		}
	}
}
