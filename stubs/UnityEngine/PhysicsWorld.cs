// Stand-in for Unity's physics engine, plain but real: bodies integrate velocity under gravity,
// drag and added forces; spheres and boxes touch, raising OnCollisionEnter once per new contact
// and OnTriggerEnter/OnTriggerExit; a body stops against what it hits; bodies joined by hinges
// move as one rigid group, held by a kinematic member and following it when a script moves it
// (of several, the one a script moved since the last step holds; while none moves, the holder stays);
// springs pull; raycasts hit spheres and boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static partial class Physics
	{
		const float contactMargin = 0.02f;
		class Hold { public Rigidbody anchor; public Vector3 localPosition; public Quaternion localRotation; }
		class Group { public List<Rigidbody> bodies = new List<Rigidbody>(); public Rigidbody anchor; public bool held; public Vector3 velocity; }

		static readonly Dictionary<Rigidbody, Hold> holds = new Dictionary<Rigidbody, Hold>();
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static readonly HashSet<Tuple<Collider, Collider>> overlapping = new HashSet<Tuple<Collider, Collider>>();
		static readonly Dictionary<Rigidbody, Group> groupOf = new Dictionary<Rigidbody, Group>();
		/// <summary>Where each kinematic body stood after the last step, so a script's move shows.</summary>
		static Dictionary<Rigidbody, Tuple<Vector3, Quaternion>> poses = new Dictionary<Rigidbody, Tuple<Vector3, Quaternion>>();

		static void ClearWorld() { holds.Clear(); touching.Clear(); overlapping.Clear(); groupOf.Clear(); poses.Clear(); }

		static bool Live(Component c) { return c != null && !c.destroyed && c.gameObject.activeInHierarchy; }

		/// <summary>One fixed step of the world.</summary>
		internal static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Collider> colliders = new List<Collider>();
			List<Joint> joints = new List<Joint>();
			foreach (GameObject go in Engine.LiveObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) {
						if (c.destroyed) continue;
						if (c is Rigidbody) bodies.Add((Rigidbody)c);
						else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
						else if (c is Joint) joints.Add((Joint)c);
					}
			List<Group> groups = BuildGroups(bodies, joints);
			foreach (SpringJoint s in joints.OfType<SpringJoint>()) Pull(s);
			foreach (Group g in groups) Move(g, dt);
			Contacts(colliders, dt);
			poses = bodies.Where(b => b.isKinematic).ToDictionary(b => b, Pose);
		}

		static Tuple<Vector3, Quaternion> Pose(Rigidbody b) { return Tuple.Create(b.transform.position, b.transform.rotation); }

		static bool Moved(Rigidbody b) { return poses.ContainsKey(b) && !poses[b].Equals(Pose(b)); }

		static List<Group> BuildGroups(List<Rigidbody> bodies, List<Joint> joints)
		{
			Dictionary<Rigidbody, Rigidbody> parent = bodies.ToDictionary(b => b, b => b);
			Func<Rigidbody, Rigidbody> find = null;
			find = b => parent[b] == b ? b : (parent[b] = find(parent[b]));
			HashSet<Rigidbody> world = new HashSet<Rigidbody>();
			// Every hinge acts as a rigid weld: its axis, anchor, limits and spring are never
			// read, so joined bodies never swing about the axis as they would in Unity. A hinge
			// with no connected body holds its body fixed in place.
			foreach (HingeJoint j in joints.OfType<HingeJoint>()) {
				Rigidbody a = j.GetComponent<Rigidbody>();
				if (a == null || !parent.ContainsKey(a)) continue;
				if (j.connectedBody == null) world.Add(a);
				else if (parent.ContainsKey(j.connectedBody)) parent[find(a)] = find(j.connectedBody);
			}
			Dictionary<Rigidbody, Group> byRoot = new Dictionary<Rigidbody, Group>();
			foreach (Rigidbody b in bodies) {
				Group g;
				if (!byRoot.TryGetValue(find(b), out g)) byRoot[find(b)] = g = new Group();
				g.bodies.Add(b);
			}
			Dictionary<Rigidbody, Group> old = new Dictionary<Rigidbody, Group>(groupOf);
			groupOf.Clear();
			foreach (Group g in byRoot.Values) {
				List<Rigidbody> kinematic = g.bodies.Where(b => b.isKinematic).ToList();
				Rigidbody holder = g.bodies.Where(old.ContainsKey).Select(b => old[b].anchor).FirstOrDefault(kinematic.Contains);
				g.anchor = kinematic.FirstOrDefault(Moved) ?? holder ?? kinematic.FirstOrDefault();
				g.held = g.anchor != null || g.bodies.Any(world.Contains);
				float mass = g.bodies.Sum(b => b.mass);
				g.velocity = mass > 0 ? g.bodies.Aggregate(Vector3.zero, (v, b) => v + b.velocity * b.mass) / mass : Vector3.zero;
				foreach (Rigidbody b in g.bodies) groupOf[b] = g;
			}
			foreach (Rigidbody b in holds.Keys.ToArray()) {
				Group g;
				if (!groupOf.TryGetValue(b, out g) || !g.held || holds[b].anchor != g.anchor) holds.Remove(b);
			}
			return byRoot.Values.ToList();
		}

		/// <summary>A held group keeps each member where it was against its anchor; a free one moves as one body.</summary>
		static void Move(Group g, float dt)
		{
			if (g.held) {
				foreach (Rigidbody b in g.bodies) {
					b.force = b.torque = Vector3.zero;
					if (b.isKinematic) continue;
					b.velocity = b.angularVelocity = Vector3.zero;
					Hold h;
					if (!holds.TryGetValue(b, out h)) {
						holds[b] = h = new Hold { anchor = g.anchor };
						Tuple<Vector3, Quaternion> from = g.anchor == null ? Tuple.Create(Vector3.zero, Quaternion.identity) : poses.ContainsKey(g.anchor) ? poses[g.anchor] : Pose(g.anchor);
						h.localPosition = Quaternion.Inverse(from.Item2) * (b.transform.position - from.Item1);
						h.localRotation = Quaternion.Inverse(from.Item2) * b.transform.rotation;
					}
					if (g.anchor != null) {
						b.transform.position = g.anchor.transform.position + g.anchor.transform.rotation * h.localPosition;
						b.transform.rotation = g.anchor.transform.rotation * h.localRotation;
					}
				}
				return;
			}
			float mass = 0, drag = 0;
			Vector3 accel = Vector3.zero;
			foreach (Rigidbody b in g.bodies) {
				mass += b.mass;
				drag += b.drag * b.mass;
				accel += (b.force + (b.useGravity ? gravity : Vector3.zero)) * b.mass;
			}
			Vector3 v = g.velocity;
			if (mass > 0) {
				v += accel / mass * dt;
				v *= Mathf.Clamp01(1 - drag / mass * dt);
			}
			foreach (Rigidbody b in g.bodies) {
				b.force = Vector3.zero;
				b.velocity = v;
				b.transform.position += v * dt;
				if (g.bodies.Count == 1 && !b.freezeRotation) {
					b.angularVelocity = (b.angularVelocity + b.torque * dt) * Mathf.Clamp01(1 - b.angularDrag * dt);
					float speed = b.angularVelocity.magnitude;
					if (speed > 1e-6f) b.transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, b.angularVelocity) * b.transform.rotation;
				}
				b.torque = Vector3.zero;
			}
			g.velocity = v;
		}

		static void Pull(SpringJoint s)
		{
			Rigidbody body = s.GetComponent<Rigidbody>();
			if (body == null || s.connectedBody == null) return;
			// The pull works from the two transform positions and starts only once the distance
			// passes maxDistance. Anchor and minDistance are not read, whereas Unity's spring acts
			// between the anchor points and also pushes the bodies apart when they are closer than
			// minDistance.
			Vector3 from = s.transform.position, to = s.connectedBody.transform.position;
			Vector3 d = to - from;
			float stretch = d.magnitude - s.maxDistance;
			if (stretch <= 0) return;
			Vector3 n = d.normalized;
			float pull = s.spring * stretch - s.damper * Vector3.Dot(body.velocity - s.connectedBody.velocity, n);
			body.AddForce(n * pull);
			s.connectedBody.AddForce(-n * pull);
		}

		static bool Dynamic(Collider c)
		{
			Rigidbody b = c.attachedRigidbody;
			return b != null && !b.isKinematic;
		}

		struct Contact { public Collider a, b; public Vector3 normal, point; public float depth; }

		static void Contacts(List<Collider> colliders, float dt)
		{
			List<Contact> newTouches = new List<Contact>();
			List<Contact> responses = new List<Contact>();
			HashSet<Tuple<Collider, Collider>> nowTouching = new HashSet<Tuple<Collider, Collider>>();
			HashSet<Tuple<Collider, Collider>> nowOverlapping = new HashSet<Tuple<Collider, Collider>>();
			List<Tuple<Collider, Collider>> enters = new List<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || Ignored(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? a.attachedRigidbody == null && b.attachedRigidbody == null : !Dynamic(a) && !Dynamic(b)) continue;
					Contact c;
					if (!Touch(a, b, out c)) continue;
					Tuple<Collider, Collider> key = Tuple.Create(a, b);
					if (trigger) {
						if (c.depth < 0) continue;
						nowOverlapping.Add(key);
						if (!overlapping.Contains(key)) enters.Add(key);
						continue;
					}
					nowTouching.Add(key);
					if (!touching.Contains(key)) newTouches.Add(c);
					if (c.depth > 0) responses.Add(c);
				}
			List<Tuple<Collider, Collider>> exits = overlapping.Where(k => !nowOverlapping.Contains(k) && Live(k.Item1) && Live(k.Item2)).ToList();
			overlapping.Clear(); overlapping.UnionWith(nowOverlapping);
			touching.Clear(); touching.UnionWith(nowTouching);

			// Solid contacts raise only OnCollisionEnter. Unity also sends OnCollisionStay and
			// OnCollisionExit, and OnTriggerStay for triggers, none of which are raised here.
			List<KeyValuePair<Collider, Collision>> messages = new List<KeyValuePair<Collider, Collision>>();
			foreach (Contact c in newTouches) {
				Vector3 va = Velocity(c.a), vb = Velocity(c.b);
				messages.Add(new KeyValuePair<Collider, Collision>(c.a, new Collision { collider = c.b, relativeVelocity = va - vb,
					contacts = new[] { new ContactPoint { point = c.point } } }));
				messages.Add(new KeyValuePair<Collider, Collision>(c.b, new Collision { collider = c.a, relativeVelocity = vb - va,
					contacts = new[] { new ContactPoint { point = c.point } } }));
			}
			foreach (Contact c in responses) Respond(c);
			foreach (KeyValuePair<Collider, Collision> m in messages)
				if (Live(m.Key) && Live(m.Value.collider)) Messages.Send(m.Key.gameObject, "OnCollisionEnter", m.Value, true, SendMessageOptions.DontRequireReceiver);
			foreach (Tuple<Collider, Collider> k in enters) {
				if (Live(k.Item1) && Live(k.Item2)) Messages.Send(k.Item1.gameObject, "OnTriggerEnter", k.Item2, true, SendMessageOptions.DontRequireReceiver);
				if (Live(k.Item1) && Live(k.Item2)) Messages.Send(k.Item2.gameObject, "OnTriggerEnter", k.Item1, true, SendMessageOptions.DontRequireReceiver);
			}
			foreach (Tuple<Collider, Collider> k in exits) {
				Messages.Send(k.Item1.gameObject, "OnTriggerExit", k.Item2, true, SendMessageOptions.DontRequireReceiver);
				Messages.Send(k.Item2.gameObject, "OnTriggerExit", k.Item1, true, SendMessageOptions.DontRequireReceiver);
			}
		}

		static Vector3 Velocity(Collider c) { Rigidbody b = c.attachedRigidbody; return b == null ? Vector3.zero : b.velocity; }

		/// <summary>The moving side is pushed out and loses its speed into the surface; two free groups share it by mass.</summary>
		static void Respond(Contact c)
		{
			// A contact produces no friction, no angular response and no bounce, so only the
			// velocity along the normal changes. Unity's solver also applies friction, spin and
			// material bounciness.
			Group ga = Free(c.a), gb = Free(c.b);
			if (ga == gb) return;
			float ma = ga == null ? 0 : ga.bodies.Sum(x => x.mass), mb = gb == null ? 0 : gb.bodies.Sum(x => x.mass);
			if (ma + mb <= 0) return;
			float shareA = ga == null ? 0 : gb == null ? 1 : mb / (ma + mb);
			Shift(ga, -c.normal * c.depth * shareA);
			Shift(gb, c.normal * c.depth * (1 - shareA));
			Vector3 va = ga == null ? Vector3.zero : ga.velocity, vb = gb == null ? Vector3.zero : gb.velocity;
			float closing = Vector3.Dot(va - vb, c.normal);
			if (closing <= 0) return;
			Vector3 common = ga == null || gb == null ? Vector3.zero : (va * ma + vb * mb) / (ma + mb);
			if (ga != null) SetVelocity(ga, va - c.normal * (Vector3.Dot(va, c.normal) - Vector3.Dot(common, c.normal)));
			if (gb != null) SetVelocity(gb, vb - c.normal * (Vector3.Dot(vb, c.normal) - Vector3.Dot(common, c.normal)));
		}

		static Group Free(Collider c)
		{
			Rigidbody b = c.attachedRigidbody;
			Group g;
			return b != null && !b.isKinematic && groupOf.TryGetValue(b, out g) && !g.held ? g : null;
		}
		static void Shift(Group g, Vector3 by) { if (g != null) foreach (Rigidbody b in g.bodies) b.transform.position += by; }
		static void SetVelocity(Group g, Vector3 v) { g.velocity = v; foreach (Rigidbody b in g.bodies) b.velocity = v; }

		/// <summary>Normal points from a to b; depth is the overlap (negative while only within the contact margin).</summary>
		static bool Touch(Collider a, Collider b, out Contact c)
		{
			c = new Contact { a = a, b = b };
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) {
				Vector3 d = sb.WorldCenter - sa.WorldCenter;
				float dist = d.magnitude, r = sa.WorldRadius + sb.WorldRadius;
				if (dist > r + contactMargin) return false;
				c.normal = dist > 1e-6f ? d / dist : Vector3.up;
				c.depth = r - dist;
				c.point = sa.WorldCenter + c.normal * sa.WorldRadius;
				return true;
			}
			if (sa != null && b is BoxCollider) return SphereBox(sa, (BoxCollider)b, false, ref c);
			if (sb != null && a is BoxCollider) return SphereBox(sb, (BoxCollider)a, true, ref c);
			// This branch compares axis-aligned world bounds rather than the rotated boxes and
			// leaves depth at zero. Two overlapping boxes therefore raise OnCollisionEnter but are
			// never pushed apart or stopped, whereas Unity tests the oriented boxes and separates
			// them.
			if (a is BoxCollider && b is BoxCollider) {
				Bounds x = a.bounds, y = b.bounds;
				for (int i = 0; i < 3; i++) if (x.max[i] < y.min[i] || y.max[i] < x.min[i]) return false;
				c.normal = (y.center - x.center).normalized;
				c.point = (x.center + y.center) * 0.5f;
				return true;
			}
			return false;
		}

		static bool SphereBox(SphereCollider s, BoxCollider box, bool boxFirst, ref Contact c)
		{
			Vector3 center = s.WorldCenter;
			Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
			Quaternion rot = box.transform.rotation;
			Vector3 local = Quaternion.Inverse(rot) * (center - box.transform.TransformPoint(box.center));
			Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
			Vector3 toSphere;
			float dist, r = s.WorldRadius;
			if (clamped == local) {
				int axis = 0;
				float best = float.MaxValue;
				for (int i = 0; i < 3; i++) { float gap = half[i] - Mathf.Abs(local[i]); if (gap < best) { best = gap; axis = i; } }
				Vector3 n = Vector3.zero;
				n[axis] = local[axis] >= 0 ? 1 : -1;
				toSphere = rot * n;
				dist = -best;
			} else {
				Vector3 d = rot * (local - clamped);
				dist = d.magnitude;
				toSphere = d / dist;
			}
			if (dist > r + contactMargin) return false;
			Vector3 surface = box.transform.TransformPoint(box.center) + rot * clamped;
			c.depth = r - dist;
			c.normal = boxFirst ? toSphere : -toSphere;
			c.point = surface;
			return true;
		}

		/// <summary>The nearest sphere or box the ray meets within distance, on a layer in the mask.</summary>
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default(RaycastHit);
			Vector3 dir = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (GameObject go in Engine.LiveObjects()) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component comp in go.components) {
					Collider col = comp as Collider;
					if (col == null || col.destroyed || !col.enabled) continue;
					float t; Vector3 normal;
					if (!RayHits(col, origin, dir, out t, out normal) || t > best) continue;
					best = t; found = true;
					hit = new RaycastHit { collider = col, distance = t, point = origin + dir * t, normal = normal };
				}
			}
			return found;
		}

		static bool RayHits(Collider col, Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0; normal = Vector3.zero;
			SphereCollider s = col as SphereCollider;
			if (s != null) {
				Vector3 m = o - s.WorldCenter;
				float r = s.WorldRadius, b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
				if (cc > 0 && b > 0) return false;
				float disc = b * b - cc;
				if (disc < 0) return false;
				// When the origin is inside the sphere, t clamps to 0 and the ray counts as a hit
				// at its origin. Unity's raycast does not detect a collider that contains its
				// origin.
				t = Mathf.Max(0, -b - Mathf.Sqrt(disc));
				normal = (o + d * t - s.WorldCenter).normalized;
				return true;
			}
			BoxCollider box = col as BoxCollider;
			if (box == null) return false;
			Quaternion inv = Quaternion.Inverse(box.transform.rotation);
			Vector3 lo = inv * (o - box.transform.TransformPoint(box.center)), ld = inv * d;
			Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
			float tmin = 0, tmax = float.MaxValue;
			int axis = -1; float sign = 1;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(ld[i]) < 1e-8f) { if (Mathf.Abs(lo[i]) > half[i]) return false; continue; }
				float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
				float s1 = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s1 = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s1; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			// An origin inside the box likewise hits at distance 0. With no entry face, axis stays
			// -1 and the normal comes out as zero.
			t = tmin;
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = sign;
			normal = box.transform.rotation * n;
			return true;
		}
	}
}
