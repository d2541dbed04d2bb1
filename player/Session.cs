// The start program's command loop: it sets up the scenes and prefabs, then runs frames of the
// engine stand-in as typed commands ask, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	public class Session
	{
		public readonly Prefabs prefabs;

		/// <summary>Starts at scene 0, or plays one scene directly as Unity's editor does.</summary>
		public Session(string scene = null)
		{
			Engine.Reset();
			EvvivanServer.Load();
			prefabs = new Prefabs();
			// Register hands this session's prefabs to the build actions, so prefabs is assigned
			// first.
			Scenes.Register(this);
			int index = scene == null ? 0 : SceneIndex(scene);
			// Scenes.Index gives -1 for unknown names, which ends here as an exception.
			if (index < 0) throw new ArgumentException("No scene named " + scene);
			Engine.LoadScene(index);
		}

		static int SceneIndex(string name)
		{
			Levels level;
			// Matches Levels names ignoring case. Enum.TryParse also accepts a numeric string, so
			// "14" returns 14 without consulting the names registered in Scenes.
			if (Enum.TryParse(name, true, out level)) return (int)level;
			return Scenes.Index(name);
		}

		public void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }

		/// <summary>Runs one command line and returns what it prints; an input command runs its frames and one more, so the screen shows its effect.</summary>
		public string Command(string line)
		{
			string output = Run(line);
			// Adds one frame after input verbs, on top of the frames Run already stepped. For
			// example, "key" runs 2 frames in Run and 1 here, 3 in all. Verbs such as "screen" or
			// "frames" get none.
			if (inputs.Contains(line.Trim().Split(' ')[0].ToLowerInvariant())) Frames(1);
			return output;
		}

		static readonly string[] inputs = { "click", "grid", "hover", "type", "key", "hold", "release", "press", "unpress", "scroll", "mouse", "aim" };

		string Run(string line)
		{
			// Splits only at the first space, so click, hover and type keep spaces in their text.
			// args re-splits rest for the verbs that take numbers. A malformed number throws out
			// of Run.
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1] : string.Empty;
			string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (verb) {
				case "": return string.Empty;
				case "frames": Frames(int.Parse(rest)); return string.Empty;
				// Rounds to whole frames; for example, with a frameStep of 0.02, "seconds 1.5"
				// runs 75 frames.
				case "seconds": Frames((int)Math.Round(Number(rest) / Time.frameStep)); return string.Empty;
				case "screen": return Screen();
				case "click":
					GUI.QueueClick(rest);
					Frames(1);
					// An empty GUI.clicked after the frame means no control matched. Otherwise
					// only the first line of its text is shown, trimmed.
					return GUI.clicked == string.Empty ? "nothing to click: " + rest : "clicked: " + GUI.clicked.Split('\n')[0].Trim();
				case "grid": GUI.QueueGrid(int.Parse(args[0]), int.Parse(args[1])); Frames(1); return string.Empty;
				case "hover": GUI.QueueHover(rest); Frames(1); return string.Empty;
				case "type":
					// "type 2 hello world" gives field 2 and text "hello world", and "type 2"
					// gives empty text. The text reaches Input whether or not the field is on
					// screen.
					string text = rest.Length > args[0].Length ? rest.Substring(args[0].Length + 1) : string.Empty;
					bool field = GUI.QueueType(int.Parse(args[0]), text);
					Input.FeedText(text);
					Frames(1);
					return field ? string.Empty : "no field " + args[0] + " on screen: typed as keys only";
				// Press and release are both fed before the two frames.
				case "key": Input.Feed(rest, true); Input.Feed(rest, false); Frames(2); return string.Empty;
				case "hold": Input.Feed(rest, true); Frames(1); return string.Empty;
				case "release": Input.Feed(rest, false); Frames(1); return string.Empty;
				case "press": Input.Feed("mouse 0", true); Frames(1); return string.Empty;
				case "unpress": Input.Feed("mouse 0", false); Frames(1); return string.Empty;
				case "scroll": Input.FeedScroll(Number(rest)); Frames(1); return string.Empty;
				case "mouse": Input.FeedMouse(Number(args[0]), Number(args[1])); Frames(1); return string.Empty;
				case "aim":
					Camera cam = Camera.main;
					if (cam == null) return "no camera to aim with";
					// Converts a world point on the z = 0 plane into screen coordinates and feeds
					// it as the mouse position.
					Vector3 p = cam.WorldToScreenPoint(new Vector3(Number(args[0]), Number(args[1]), 0));
					Input.FeedMouse(p.x, p.y);
					Frames(1);
					return string.Empty;
			}
			// The list names quit, which Main handles before any line reaches Command.
			return "unknown command: " + verb + " (frames, seconds, screen, click, grid, hover, type, key, hold, release, mouse, aim, press, unpress, scroll, quit)";
		}

		/// <summary>
		/// Invariant culture makes "1.5" parse the same under any locale.
		/// </summary>
		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>The scene, the last frame's GUI, then the live objects that show something.</summary>
		public string Screen()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + Application.loadedLevel + ": " + Application.loadedLevelName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture)
				+ (UnityEngine.Screen.lockCursor ? ", cursor locked" : string.Empty) + (Engine.exceptions > 0 ? ", exceptions " + Engine.exceptions : string.Empty));
			sb.Append(GUI.Describe());
			sb.AppendLine("-- objects --");
			// Lists only objects active in the hierarchy, and only those Describe reports.
			foreach (GameObject go in Engine.LiveObjects().Where(g => g.activeInHierarchy)) {
				string shown = Describe(go);
				if (shown != null) sb.AppendLine(go.name + ": " + shown);
			}
			if (AudioSource.played.Count > 0) sb.AppendLine("-- last sound: " + AudioSource.played.Last() + " (" + AudioSource.played.Count + " played)");
			return sb.ToString();
		}

		static string Describe(GameObject go)
		{
			string at = " at " + new Vector2(go.transform.position.x, go.transform.position.y);
			TextMesh mesh = go.GetComponent<TextMesh>();
			Renderer r = go.GetComponent<Renderer>();
			// An object with a TextMesh never reaches the later checks. Its text shows only when
			// it is non-empty and its renderer is missing or enabled, with newlines shown as " /
			// ".
			if (mesh != null) return mesh.text != string.Empty && (r == null || r.enabled) ? "text \"" + mesh.text.Replace("\n", " / ") + "\"" + at : null;
			GUIText gt = go.GetComponent<GUIText>();
			if (gt != null && gt.enabled && gt.text != string.Empty) return "gui text \"" + gt.text + "\"";
			GUITexture tex = go.GetComponent<GUITexture>();
			if (tex != null && tex.enabled) return "gui texture " + (tex.texture != null ? tex.texture.name : "(none)") + ", alpha " + tex.color.a.ToString("0.00", CultureInfo.InvariantCulture);
			ParticleEmitter pe = go.GetComponent<ParticleEmitter>();
			if (pe != null && pe.particleCount > 0) return pe.particleCount + " particles";
			// Line renderers and renderers without a material are left out, and alpha is printed
			// only when it is below 1.
			if (r != null && r.enabled && !(r is LineRenderer) && r.sharedMaterial != null)
				return r.sharedMaterial.name + at + (r.sharedMaterial.color.a < 1 ? ", alpha " + r.sharedMaterial.color.a.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty);
			return null;
		}
	}

	public static class Program
	{
		public static void Main(string[] argv)
		{
			// --score-example prints the example and exits without creating a Session.
			if (Array.IndexOf(argv, "--score-example") >= 0) { Console.Write(ScoreExample.Run()); return; }
			int at = Array.IndexOf(argv, "--scene");
			// The scene name is the argument after --scene; when --scene is the last argument, the
			// session starts at scene 0.
			Session session = new Session(at >= 0 && at + 1 < argv.Length ? argv[at + 1] : null);
			string line;
			while ((line = Console.ReadLine()) != null) {
				if (line.Trim() == "quit") break;
				string output = session.Command(line);
				// Empty outputs print nothing, and others lose trailing newlines because WriteLine
				// adds its own.
				if (output != string.Empty) Console.WriteLine(output.TrimEnd('\n'));
			}
		}
	}
}
