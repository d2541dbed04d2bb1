// Stand-in for Unity's Time, Input, Screen, Application and Debug: a fixed 0.02 s frame scaled by
// timeScale, input fed by the start program, an 800 x 600 screen, scene loads and logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Drives the per-frame globals from a caller. FixedStepDue hands out one fixed step per call
	/// until fixedTime catches up with time. Input moves queued changes into its held, down and up
	/// sets once per frame, taking them in order until a key repeats.
	/// </summary>
	public static class Time
	{
		public const float frameStep = 0.02f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		static float fixedTime;

		internal static void Reset() { time = deltaTime = fixedTime = 0; timeScale = 1; }
		internal static void BeginFrame()
		{
			deltaTime = frameStep * timeScale;
			time += deltaTime;
		}
		internal static bool FixedStepDue()
		{
			if (fixedTime + fixedDeltaTime > time + 1e-6f) return false;
			fixedTime += fixedDeltaTime;
			return true;
		}
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly List<KeyValuePair<string, bool>> queued = new List<KeyValuePair<string, bool>>();
		static Vector3 mouse, lastMouse;
		static float scroll, queuedScroll;
		static string typed = string.Empty, queuedTyped = string.Empty;
		public static Vector3 mousePosition { get { return mouse; } }
		public static string inputString { get { return typed; } }

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); queued.Clear();
			mouse = lastMouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			scroll = queuedScroll = 0; typed = queuedTyped = string.Empty;
		}

		/// <summary>Queues a key or mouse button ("mouse 0") change for the next frame.</summary>
		public static void Feed(string name, bool pressed)
		{
			queued.Add(new KeyValuePair<string, bool>(name, pressed));
			if (pressed && name.Length == 1) queuedTyped += name;
		}
		public static void FeedText(string text) { queuedTyped += text; }
		public static void FeedMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
		public static void FeedScroll(float delta) { queuedScroll += delta; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			List<KeyValuePair<string, bool>> now = new List<KeyValuePair<string, bool>>();
			HashSet<string> seen = new HashSet<string>();
			// A key pressed and released in the same command gets its up a frame after its down.
			foreach (KeyValuePair<string, bool> k in queued.ToArray()) {
				if (seen.Contains(k.Key)) break;
				seen.Add(k.Key);
				now.Add(k);
				queued.Remove(k);
			}
			foreach (KeyValuePair<string, bool> k in now) {
				if (k.Value && held.Add(k.Key)) down.Add(k.Key);
				if (!k.Value && held.Remove(k.Key)) up.Add(k.Key);
			}
			scroll = queuedScroll; queuedScroll = 0;
			typed = queuedTyped; queuedTyped = string.Empty;
			deltaMouse = mouse - lastMouse;
			lastMouse = mouse;
		}
		static Vector3 deltaMouse;

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
		/// <summary>Mouse X and Y move 1 for 25 pixels, so GlobalMouse's fake cursor keeps up with the real one.</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName) {
				case "Mouse X": return deltaMouse.x / 25f;
				case "Mouse Y": return deltaMouse.y / 25f;
				case "Mouse ScrollWheel": return scroll;
			}
			return 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed here, while Unity reports the real window size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
		public static bool lockCursor;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static string absoluteURL { get { return string.Empty; } }
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
		/// <summary>
		/// Every level is reported as loadable and fully streamed, and absoluteURL is empty, where
		/// Unity reports real streaming progress and the page address.
		/// </summary>
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
		public static float GetStreamProgressForLevel(int levelIndex) { return 1; }
		public static float GetStreamProgressForLevel(string levelName) { return 1; }
	}

	/// <summary>Writes to standard error; the last lines are kept so tests can read them.</summary>
	public static class Debug
	{
		public static readonly List<string> lines = new List<string>();
		public static bool quiet;
		static void Write(string kind, object message)
		{
			string text = kind + (message == null ? "Null" : message.ToString());
			lines.Add(text);
			if (lines.Count > 2000) lines.RemoveRange(0, 1000);
			if (!quiet) Console.Error.WriteLine(text);
		}
		public static void Log(object message) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}
}
