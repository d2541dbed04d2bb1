// Stand-in for the Unity player loop: the live objects, the lifecycle (Awake, OnEnable, Start,
// FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame), deferred destruction and
// scene loading through registered scene builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> timedDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> frameDestroy = new List<Object>();
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly Dictionary<string, int> sceneIndices = new Dictionary<string, int>();
		internal static bool building, makingAsset;
		static int pendingLoad = -1;

		/// <summary>Exceptions caught in messages and coroutines, as Unity logs and goes on.</summary>
		public static int exceptions;
		public static int frameCount;

		public static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		/// <summary>Clears every object, scene and clock, for a fresh run in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); pendingAwake.Clear(); timedDestroy.Clear(); frameDestroy.Clear();
			builders.Clear(); sceneIndices.Clear(); Coroutines.Clear(); Physics.Clear();
			building = makingAsset = false; pendingLoad = -1; exceptions = 0; frameCount = 0;
			Time.Reset(); Input.Reset(); GUI.Reset(); AudioSource.played.Clear();
			// Reset seeds the random generator with 1, so Random draws, such as a shuffle, come
			// out the same on every run. Unity seeds it differently at each start.
			Screen.lockCursor = false; Random.InitState(1);
			Application.loadedLevel = 0; Application.loadedLevelName = string.Empty;
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			builders[index] = build;
			sceneIndices[name] = index;
		}
		internal static int SceneIndex(string name) { int i; return sceneIndices.TryGetValue(name, out i) ? i : -1; }
		internal static string SceneName(int index) { return sceneIndices.FirstOrDefault(p => p.Value == index).Key; }

		/// <summary>Builds a prefab: its objects are assets that get no messages.</summary>
		public static T MakeAsset<T>(Func<T> make)
		{
			bool was = makingAsset;
			makingAsset = true;
			try { return make(); } finally { makingAsset = was; }
		}

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			if (c is Transform || c.gameObject.isAsset) return;
			if (building) pendingAwake.Add(c);
			else Wake(c);
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.awoken) {
				mb.awoken = true;
				Messages.CallOwn(mb, "Awake");
				if (mb.enabled && !mb.destroyed) Messages.CallOwn(mb, "OnEnable");
			}
		}

		/// <summary>Loads scene index now: what DontDestroyOnLoad kept stays, the rest goes.</summary>
		public static void LoadScene(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.transform.root.gameObject.persistent) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = SceneName(index) ?? string.Empty;
			Build(builders[index]);
		}

		/// <summary>Runs a builder: inspector values first, then Awake and OnEnable in creation order.</summary>
		public static void Build(Action build)
		{
			building = true;
			try { build(); } finally { building = false; }
			Component[] woken = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (Component c in woken) Wake(c);
		}

		internal static void RequestLoad(int index)
		{
			if (!builders.ContainsKey(index)) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			pendingLoad = index;
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (t > 0) timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!obj.destroyQueued) { obj.destroyQueued = true; frameDestroy.Add(obj); }
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
			} else if (obj is Component && !(obj is Transform)) {
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			} else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) {
				if (mb.enabled && c.gameObject.activeInHierarchy) Messages.CallOwn(mb, "OnDisable");
				Messages.CallOwn(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static void EnabledChanged(Behaviour b, bool value)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
			Messages.CallOwn(mb, value ? "OnEnable" : "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool value)
		{
			foreach (GameObject g in go.Hierarchy())
				foreach (Component c in g.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (value) { if (mb != null && !mb.awoken) Wake(c); else if (mb != null && mb.enabled && g.activeInHierarchy) Messages.CallOwn(mb, "OnEnable"); }
					else if (mb != null && mb.awoken && mb.enabled) Messages.CallOwn(mb, "OnDisable");
				}
		}

		/// <summary>Live, enabled behaviours of active objects, in creation order.</summary>
		internal static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken) list.Add((MonoBehaviour)c);
			return list;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++) {
				List<MonoBehaviour> waiting = Running().Where(b => !b.started && !b.destroyQueued && !b.transform.root.gameObject.destroyQueued).ToList();
				if (waiting.Count == 0) return;
				foreach (MonoBehaviour b in waiting) {
					if (b.destroyed || b.started) continue;
					b.started = true;
					object result = Messages.CallOwn(b, "Start");
					if (result is IEnumerator) Coroutines.Start(b, (IEnumerator)result);
				}
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Running())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Messages.CallOwn(b, message);
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			frameCount++;
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			while (Time.FixedStepDue()) {
				Call("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			RunStarts();
			Call("Update");
			Coroutines.Resume(false);
			Call("LateUpdate");
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components.ToArray()) if (c is ParticleEmitter) ((ParticleEmitter)c).Tick(Time.deltaTime);
			GUI.BeginFrame();
			// Each running behaviour gets OnGUI only once a frame here. Unity calls OnGUI several
			// times a frame: at least once for layout and once for repaint, and again for each
			// input event.
			foreach (MonoBehaviour b in Running())
				if (b.started && !b.destroyed && b.enabled) { GUI.BeginCall(); Messages.CallOwn(b, "OnGUI"); GUI.EndCall(); }
			GUI.EndFrame();
			Coroutines.Resume(true);
			EndFrame();
		}

		static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> due in timedDestroy.Where(p => p.Value <= Time.time).ToArray()) {
				timedDestroy.Remove(due);
				Destroy(due.Key, 0);
			}
			while (frameDestroy.Count > 0) {
				Object[] now = frameDestroy.ToArray();
				frameDestroy.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingLoad >= 0) {
				int index = pendingLoad;
				pendingLoad = -1;
				LoadScene(index);
			}
		}
	}

	/// <summary>SendMessage and Unity's own messages, by reflection, 0 or 1 argument.</summary>
	internal static class Messages
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!cache.TryGetValue(key, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Members | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				cache[key] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>Calls a lifecycle message with no argument; an exception is logged.</summary>
		internal static object CallOwn(MonoBehaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			return m == null ? null : Run(b, m, null);
		}

		internal static object Run(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static void Report(Exception e)
		{
			Engine.exceptions++;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>Invokes name on one behaviour; returns the method's result, or null.</summary>
		internal static object Invoke(MonoBehaviour b, string name, object value, bool hasValue, bool require)
		{
			bool found;
			object result = TryInvoke(b, name, value, hasValue, out found);
			if (!found && require) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return result;
		}

		static object TryInvoke(MonoBehaviour b, string name, object value, bool hasValue, out bool found)
		{
			MethodInfo[] methods = Find(b.GetType(), name);
			MethodInfo m = hasValue ? methods.FirstOrDefault(x => x.GetParameters().Length == 1) ?? methods.FirstOrDefault()
			                        : methods.FirstOrDefault(x => x.GetParameters().Length == 0) ?? methods.FirstOrDefault();
			found = m != null;
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				object arg = value;
				Type pt = ps[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
					arg = Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture);
				else if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				args = new object[] { arg };
			}
			return Run(b, m, args);
		}

		/// <summary>SendMessage: every behaviour on the object, enabled or not; IEnumerator results run as coroutines.</summary>
		internal static bool Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			// A destroyed object just gives false here, whereas Unity throws a
			// MissingReferenceException when SendMessage is called on a destroyed GameObject.
			if ((object)go == null || go.destroyed) return false;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				bool found;
				object result = TryInvoke(b, name, value, hasValue, out found);
				received |= found;
				if (result is IEnumerator) Coroutines.Start(b, (IEnumerator)result);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return received;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal float resumeAt;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		internal static void Clear() { running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Advance(c);
			if (!c.done) running.Add(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Messages.Report(e); more = false; }
			if (!more) { c.done = true; return; }
			c.frame = Engine.frameCount;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			if (wait != null) c.resumeAt = Time.time + wait.seconds;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object current = c.routine.Current;
			if (current is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (current is WaitForSeconds) return Time.time >= c.resumeAt;
			if (current is Coroutine) return ((Coroutine)current).done;
			if (current is WWW) return ((WWW)current).isDone && Engine.frameCount > c.frame;
			return Engine.frameCount > c.frame;
		}

		/// <summary>Those waiting for the next frame go first, then those whose seconds are up; none runs twice a frame.</summary>
		internal static void Resume(bool endOfFrame)
		{
			foreach (bool timed in new[] { false, true })
				foreach (Coroutine c in running.ToArray()) {
					if (c.done || (c.routine.Current is WaitForSeconds) != timed) continue;
					if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
					if ((endOfFrame || c.frame < Engine.frameCount) && Ready(c, endOfFrame)) Advance(c);
				}
			running.RemoveAll(c => c.done);
		}
	}

	/// <summary>Instantiate: clones the hierarchy and the fields Unity serializes, remapping references inside the clone.</summary>
	internal static class Cloner
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			bool asset = Engine.makingAsset;
			GameObject copy = CloneTree(source, null, map, made, asset);
			copy.name = source.name + "(Clone)";
			foreach (Component c in made) CopyFields(map.First(p => p.Value == (object)c).Key, c, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!asset) foreach (Component c in made) Engine.ComponentAdded(c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> made, bool asset)
		{
			GameObject copy = new GameObject(source.name, asset, true);
			copy.tag = source.tag; copy.layer = source.layer;
			map[source] = copy;
			foreach (Component c in source.components) {
				if (c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = copy;
				copy.components.Add(nc);
				map[c] = nc;
				if (nc is Transform) copy.SetTransform((Transform)nc); else made.Add(nc);
			}
			Transform t = copy.transform, st = source.transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map, made, asset);
			FieldInfo active = typeof(GameObject).GetField("m_Active", Members);
			active.SetValue(copy, active.GetValue(source));
			return copy;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object value;
					if (TryCopy(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
				}
		}

		static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) {
				object mapped;
				if (value != null && map.TryGetValue(value, out mapped)) result = mapped;
				return true;
			}
			if (type.IsValueType) return type.Namespace == "UnityEngine";
			// A null field of a serializable class or array type stays null in the clone here.
			// Unity's serializer never keeps such fields null: it gives the clone a new empty
			// instance or an empty array.
			if (value == null) return type.IsArray || type.IsDefined(typeof(SerializableAttribute), false);
			if (type.IsArray) {
				Type et = type.GetElementType();
				Array src = (Array)value, dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++) { object v; if (TryCopy(src.GetValue(i), et, map, out v)) dst.SetValue(v, i); else return false; }
				result = dst;
				return true;
			}
			// A non-null List<T> or any other collection that is not an array is not copied, so
			// the clone keeps whatever its constructor set. Unity serializes List<T> fields and
			// copies their items on Instantiate.
			if (value is IEnumerable || !type.IsDefined(typeof(SerializableAttribute), false)) return false;
			object copy = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, copy, map);
			result = copy;
			return true;
		}
	}
}
