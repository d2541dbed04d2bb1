// The prefabs the inspector fields point at, built in code as engine assets (they get no
// messages until instantiated).
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Holds one of every prefab the scenes copy from. Session builds one Prefabs and passes it to
	/// Scenes.Register. The registered build actions read these fields when a scene loads, so every
	/// field must be set before the first scene loads.
	/// </summary>
	public class Prefabs
	{
		/// <summary>
		/// Index-parallel to colors. MakeGlobals pairs colorNames[i] with colors[i] for each i
		/// below colors.Length, so both arrays must keep the same length, nine now. popBlasts and
		/// colorsFlash each get one entry per name in this order.
		/// </summary>
		public static readonly string[] colorNames = { "Red", "Orange", "Yellow", "Green", "Blue", "Purple", "Gold", "Bomb", "Poison" };
		public static readonly Color[] colors = {
			new Color(0.9f, 0.15f, 0.15f), new Color(1, 0.55f, 0.1f), new Color(1, 0.9f, 0.15f), new Color(0.2f, 0.8f, 0.25f),
			new Color(0.2f, 0.4f, 1), new Color(0.6f, 0.25f, 0.85f), new Color(1, 0.8f, 0.3f), new Color(0.2f, 0.2f, 0.2f), new Color(0.5f, 0.9f, 0.4f) };
		/// <summary>
		/// These three names become the scene names Scenes registers at indices 14, 15 and 16, and
		/// GlobalGame receives the same array as levelsCampaign.
		/// </summary>
		public static readonly string[] campaign = { "Sticky Start", "Bobble Drop", "Sideways Slide" };

		public GUISkin skin;
		public GameObject globals, portal;
		public Ball[] balls;
		public PopBlast[] popBlasts;
		public TextPop textPop;
		public TextMesh debugText;
		public PlayerFire launcher;
		public AIFire aiLauncher;
		public Material[] eyes;
		public LineRenderer arrow;
		public GameObject splat, drip;

		public Prefabs()
		{
			// The order in this block matters because later builders read fields set earlier.
			// MakeBall reads eyes, and both launchers read balls[0]. The splat's SplatterCore
			// needs drip. MakeGlobals reads skin, balls, popBlasts, textPop, debugText and both
			// launchers, so it runs near the end.
			Engine.MakeAsset(() => {
				skin = new GUISkin { name = "Game Skin" };
				eyes = new[] { Mat("Eyes Open", Color.white), Mat("Eyes Closed", Color.white), Mat("Eyes Happy", Color.white), Mat("Eyes Angry", Color.white) };
				balls = new[] { MakeBall("Ball Round"), MakeBall("Ball Spiky") };
				// Array.ConvertAll keeps order, so popBlasts[i] belongs to colorNames[i].
				popBlasts = Array.ConvertAll(colorNames, n => MakePopBlast(n));
				textPop = MakeTextPop();
				debugText = Text(new GameObject("Debug Text"));
				launcher = MakeLauncher();
				arrow = new GameObject("Velocity Arrow").AddComponent<LineRenderer>();
				arrow.sharedMaterial = Mat("Velocity Arrow", Color.white);
				aiLauncher = MakeAILauncher();
				drip = new GameObject("Drip");
				drip.AddComponent<MeshRenderer>().sharedMaterial = Mat("Drip", Color.white);
				drip.AddComponent<DripMove>();
				splat = new GameObject("Splat");
				splat.AddComponent<MeshRenderer>().sharedMaterial = Mat("Splat", Color.white);
				SplatterCore core = splat.AddComponent<SplatterCore>();
				core.drip = drip;
				core.maxDrops = 3;
				globals = MakeGlobals();
				portal = new GameObject("Evvivan");
				portal.AddComponent<Evvivan>();
				portal.AddComponent<EvvivanAchievements>();
				return 0;
			});
		}

		/// <summary>
		/// An 8 by 8 texture that carries only a name, for fields that need some texture to hold.
		/// </summary>
		public static Texture2D Blank(string name) { return new Texture2D(8, 8) { name = name }; }
		public static Material Mat(string name, Color color) { return new Material(name, color); }

		/// <summary>A text mesh with its renderer.</summary>
		static TextMesh Text(GameObject go)
		{
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(go.name, Color.white);
			return go.AddComponent<TextMesh>();
		}

		/// <summary>
		/// Makes a named text mesh under parent, with a white material named after the child.
		/// </summary>
		static TextMesh Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return Text(go);
		}

		/// <summary>
		/// Builds a ball prefab from physics with a 0.5 radius sphere, its play scripts, an "Eyes"
		/// child and a "Countdown" text child. The "Eyes" child's EyeballManager swaps among the
		/// four eye materials. It reads this.eyes, so eyes must be built first.
		/// </summary>
		Ball MakeBall(string style)
		{
			GameObject go = new GameObject(style);
			Ball ball = go.AddComponent<Ball>();
			go.AddComponent<BallEndzone>();
			go.AddComponent<DeleteOnFall>();
			go.AddComponent<Force2d>();
			go.AddComponent<RotationMatrix>();
			go.AddComponent<Rigidbody>();
			go.AddComponent<SphereCollider>().radius = 0.5f;
			go.AddComponent<MeshRenderer>().sharedMaterial = Mat(style, Color.white);
			GameObject eyes = new GameObject("Eyes");
			eyes.transform.parent = go.transform;
			// The eyes start with the same material EyeballManager holds as eyeballOpen.
			eyes.AddComponent<MeshRenderer>().sharedMaterial = this.eyes[0];
			EyeballManager eye = eyes.AddComponent<EyeballManager>();
			eye.eyeballOpen = this.eyes[0]; eye.eyeballClosed = this.eyes[1]; eye.eyeballHappy = this.eyes[2]; eye.eyeballAngry = this.eyes[3];
			eye.minTimeTillBlink = 2; eye.maxTimeTillBlink = 5; eye.minTimeBlinking = 0.1f; eye.maxTimeBlinking = 0.25f;
			eye.minTimeAutoTarget = 1; eye.maxTimeAutoTarget = 3;
			ball.eyeManager = eye;
			Child(go, "Countdown");
			return ball;
		}

		/// <summary>
		/// The color argument only names the object, and every blast gets the same emitter sizes
		/// and energies.
		/// </summary>
		PopBlast MakePopBlast(string color)
		{
			GameObject go = new GameObject("Pop Blast " + color);
			ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
			emitter.minSize = 0.1f; emitter.maxSize = 0.3f; emitter.minEnergy = 0.3f; emitter.maxEnergy = 0.6f;
			return go.AddComponent<PopBlast>();
		}

		TextPop MakeTextPop()
		{
			GameObject go = new GameObject("Text Pop");
			go.AddComponent<Rigidbody>();
			TextPop pop = go.AddComponent<TextPop>();
			pop.textMesh = Child(go, "Text");
			return pop;
		}

		/// <summary>
		/// PlayerFire fires copies of the first ball prefab, and PlayerAim is wired to that
		/// PlayerFire. A "Laser Sight" child holds a LineRenderer, and the arrow renderer sits one
		/// unit below the launcher.
		/// </summary>
		PlayerFire MakeLauncher()
		{
			GameObject go = new GameObject("Launcher");
			PlayerFire fire = go.AddComponent<PlayerFire>();
			fire.prefabBall = balls[0];
			go.AddComponent<PlayerAim>().playerFire = fire;
			go.AddComponent<LaserSight>();
			GameObject sight = new GameObject("Laser Sight");
			sight.transform.parent = go.transform;
			sight.AddComponent<LineRenderer>();
			fire.drawArrow = Arrow(go);
			return fire;
		}

		/// <summary>
		/// Uses the same first ball and the same kind of arrow as the player's launcher, but has no
		/// aiming or laser-sight parts.
		/// </summary>
		AIFire MakeAILauncher()
		{
			GameObject go = new GameObject("AI Launcher");
			AIFire fire = go.AddComponent<AIFire>();
			fire.prefabBall = balls[0];
			fire.drawArrow = Arrow(go);
			return fire;
		}

		static Renderer Arrow(GameObject launcher)
		{
			GameObject arrow = new GameObject("Arrow");
			arrow.transform.parent = launcher.transform;
			arrow.transform.localPosition = new Vector3(0, -1, 0);
			MeshRenderer r = arrow.AddComponent<MeshRenderer>();
			r.sharedMaterial = Mat("Arrow", Color.white);
			return r;
		}

		/// <summary>
		/// Builds the Globals prefab that Scenes.Common copies into every scene. Global.Awake
		/// destroys a copy when a Global instance already exists.
		/// </summary>
		GameObject MakeGlobals()
		{
			GameObject go = new GameObject("Globals");
			go.AddComponent<Globals>();
			go.AddComponent<GlobalScore>();
			go.AddComponent<GlobalWebTalk>();
			GlobalSound sound = go.AddComponent<GlobalSound>();
			go.AddComponent<AudioSource>();
			sound.soundConnect = new[] { new AudioClip("connect", 0.2f) };
			sound.soundMatch = new[] { new AudioClip("match", 0.5f) };
			sound.soundPop = new[] { new AudioClip("pop", 0.2f) };
			sound.soundFire = new[] { new AudioClip("fire", 0.2f) };
			GlobalGame game = go.AddComponent<GlobalGame>();
			game.colors = colors;
			// colorsText gets the same array object as colors rather than a copy, so a change made
			// through one shows in the other.
			game.colorsText = colors;
			// Makes one material per color, named after it. For example, i = 0 gives a material
			// "Red" with color (0.9, 0.15, 0.15). Scenes.EditorBall reads colorsBall[0] from this
			// prefab.
			game.colorsBall = Enumerable.Range(0, colors.Length).Select(i => Mat(colorNames[i], colors[i])).ToArray();
			game.colorsFlash = Array.ConvertAll(colorNames, n => Mat(n + " Flash", Color.white));
			game.prefabBalls = balls;
			game.prefabPopBlast = popBlasts;
			game.prefabTextPop = textPop;
			game.prefabDebugDisplay3D = debugText;
			game.prefabArrow = launcher;
			game.prefabAIArrow = aiLauncher;
			game.levelsCampaign = campaign;
			Global global = go.AddComponent<Global>();
			global.defaultSkin = skin;
			global.build = EnumBuildTarget.Evvivan;
			global.gameVersion = "1.0";
			go.AddComponent<GlobalGUI>();
			go.AddComponent<GlobalDebug>();
			GameObject cursor = new GameObject("Mouse Cursor");
			cursor.transform.parent = go.transform;
			cursor.AddComponent<GlobalMouse>();
			GUITexture cursorTexture = cursor.AddComponent<GUITexture>();
			cursorTexture.texture = Blank("Fake Cursor");
			// The cursor exists with a blank texture but starts hidden.
			cursorTexture.enabled = false;
			return go;
		}
	}
}
