// The scenes, built in code the way the original scenes evidently held them: each gets the
// portal and Globals prefabs (which destroy themselves when one already lives) and its own
// objects with their inspector values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Registers every scene with the engine as an index, a name and a build action. The action
	/// creates that scene's objects each time the scene loads. The actions capture the Prefabs
	/// passed to Register and read its fields only at load time.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Holds the names of scenes registered through the int overload of Add, the campaign
		/// levels and "TestStrength", so Index can find them. Scenes registered from Levels are
		/// found by enum name in Session instead.
		/// </summary>
		static readonly Dictionary<string, int> extra = new Dictionary<string, int>();
		/// <summary>
		/// Reads a level text file from the Levels folder under the program's base directory. It is
		/// called only inside a build action, so a missing file throws when that scene loads, not
		/// at registration.
		/// </summary>
		public static string LevelFile(string name) { return System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Levels", name)); }
		/// <summary>
		/// Returns -1 for any name never given to the int overload of Add.
		/// </summary>
		public static int Index(string name) { int i; return extra.TryGetValue(name, out i) ? i : -1; }

		public static void Register(Session session)
		{
			Prefabs p = session.prefabs;
			// Each Levels value serves as both the scene index and, through ToString, the scene
			// name.
			Add(Levels.Blank, () => {
				Common(p);
				new GameObject("Whiteout");
			});
			Add(Levels.Logos, () => {
				SceneLogos logos = Screen<SceneLogos>(p, "Logos");
				logos.logoPartner = Logo("Partner Logo");
				logos.logoEvnerix = Logo("Evnerix Logo");
				logos.fadeEvnerixLogo = true;
				logos.validUrls = new[] { "evvivan" };
			});
			Add(Levels.Loading, () => Screen<EvvivanLogin>(p, "Login"));
			Add(Levels.Title, () => {
				Screen<SceneTitle>(p, "Title");
				// Camera.main finds the camera that Screen just created, since Camera() tags it
				// "MainCamera". The splat prefab goes to both splatter scripts.
				UnityEngine.Camera.main.gameObject.AddComponent<SplatterCast>().splat = p.splat;
				UnityEngine.Camera.main.gameObject.AddComponent<SpawnSplatter>().splat = p.splat;
				Props();
			});
			Add(Levels.Credits, () => Screen<SceneCredits>(p, "Credits"));
			Add(Levels.HighScores, () => Screen<SceneHighScores>(p, "High Scores"));
			Add(Levels.PlayLevel, () => {
				ScenePlayLevel play = Screen<ScenePlayLevel>(p, "Play Level");
				play.iconCampaign = Prefabs.Blank("Campaign");
				play.iconSurvival = Prefabs.Blank("Survival");
			});
			Add(Levels.Survival, () => {
				// Level builds the plain walls first. This callback then runs Punisher, which
				// swaps the plain "Ceiling" for a mounted one turned 180 degrees.
				Level(p, 6, level => {
					level.AddComponent<LogicSurvival>();
					Punisher("Ceiling", new Vector3(0, 10.5f, 0), new Vector3(17, 1, 4), 180);
				});
				// Level creates "Displays" only after the logic callback returns, so it can be
				// found here but not inside the callback.
				GameObject.Find("Displays").AddComponent<DisplaySurvivalMessages>();
			});
			// Index 14 and the name from campaign[0] are recorded in extra. The level file is read
			// again on every load of this scene.
			Add(14, Prefabs.campaign[0], () => Level(p, 3, level => {
				level.AddComponent<LogicLevelLoader>().levelFile = new TextAsset("StickyStart", LevelFile("StickyStart.txt"));
			}));
			Add(15, Prefabs.campaign[1], () => Level(p, 4, level => {
				LogicPuzzleBobble logic = level.AddComponent<LogicPuzzleBobble>();
				logic.punishTimerInterval = 30;
				logic.punishTimerDamage = 1;
				Punisher("Ceiling", new Vector3(0, 10.5f, 0), new Vector3(17, 1, 4), 180);
			}));
			Add(16, Prefabs.campaign[2], () => Level(p, 4, level => {
				LogicSideways logic = level.AddComponent<LogicSideways>();
				logic.punishTimerInterval = 30;
				logic.punishTimerDamage = 1;
				logic.pruneHeight = -1;
				// Here the left wall becomes the punisher, its mount turned -90 degrees instead of
				// the ceiling's 180.
				Punisher("Left Wall", new Vector3(-8, 3, 0), new Vector3(1, 16, 4), -90);
				new GameObject("AI Location") { tag = "AI Location" }.transform.position = new Vector3(5, 8, 0);
			}));
			Add(Levels.EditControl, () => Screen<SceneEditorController>(p, "Level Select"));
			Add(Levels.Editor, () => {
				Common(p);
				Camera().transform.position = new Vector3(0, 3, -25);
				// The preview camera sits at x = 100, far from the board, and draws into a 140 by
				// 140 pixel rectangle. The next ball is placed at (100, 0, 0), six units ahead of
				// it along z.
				Camera preview = new GameObject("Preview Camera").AddComponent<Camera>();
				preview.transform.position = new Vector3(100, 0, -6);
				preview.pixelRect = new Rect(650, 30, 140, 140);
				GameObject editor = new GameObject("Editor");
				EditManager edit = editor.AddComponent<EditManager>();
				edit.selectionColor = Color.yellow;
				edit.arrowPrefab = p.arrow;
				edit.previewCam = preview;
				edit.swatchTexture = Prefabs.Blank("Swatch");
				// One blank swatch texture per ball prefab, named after that prefab.
				edit.prefabSwatches = Array.ConvertAll(p.balls, b => Prefabs.Blank(b.name));
				edit.undoMemory = 20;
				edit.scaleTimerThreshold = 0.5f;
				editor.AddComponent<FileDialog>().enabled = false;
				editor.AddComponent<EditDialog>().enabled = false;
				editor.AddComponent<HelpDialog>();
				edit.nextBall = EditorBall(p, new Vector3(100, 0, 0));
			});
			Add(Levels.EditorPreview, () => {
				Level(p, 6, level => level.AddComponent<LogicWebLoader>());
				new GameObject("Preview").AddComponent<SceneEditorPreview>();
			});
			Add(Levels.UserLevels, () => Screen<SceneUserLevels>(p, "User Levels"));
			Add(Levels.UserLevelPlay, () => {
				Level(p, 6, level => {
					// GameLevel is already present because Level adds it before calling logic.
					level.GetComponent<GameLevel>().userLevel = true;
					level.AddComponent<LogicWebLoader>();
				});
				GameObject.Find("Displays").AddComponent<DisplayLevelFeedback>();
			});
			Add(17, "TestStrength", () => Level(p, 6, level => level.AddComponent<TestStrength>()));
			Add(Levels.CampaignWin, () => Screen<SceneCampaignWin>(p, "Campaign Win"));
		}

		/// <summary>A menu scene: the common prefabs, a camera and the scene's one script.</summary>
		static T Screen<T>(Prefabs p, string name) where T : MonoBehaviour
		{
			// Common runs first so the portal and Globals copies exist before the camera and the
			// scene's own script are created.
			Common(p);
			Camera();
			return new GameObject(name).AddComponent<T>();
		}

		/// <summary>The parts every level scene holds; logic adds the level's own logic component.</summary>
		public static GameObject Level(Prefabs p, int colorTotal, Action<GameObject> logic)
		{
			Common(p);
			Camera().transform.position = new Vector3(0, 3, -25);
			// The three plain walls. Punisher finds a wall by name to replace it, so these names
			// must match the names the level callbacks pass to it.
			Wall("Ceiling", new Vector3(0, 10.5f, 0), new Vector3(17, 1, 4), null, 0);
			Wall("Left Wall", new Vector3(-8, 3, 0), new Vector3(1, 16, 4), null, 0);
			Wall("Right Wall", new Vector3(8, 3, 0), new Vector3(1, 16, 4), null, 0);
			GameObject endzone = new GameObject("Endzone");
			endzone.tag = "Endzone";
			endzone.layer = 2;
			// A trigger box 15 wide and 1.5 high centred at y = -2.25, so it spans y from -3 to
			// -1.5, below the walls.
			endzone.transform.position = new Vector3(0, -2.25f, 0);
			BoxCollider zone = endzone.AddComponent<BoxCollider>();
			zone.size = new Vector3(15, 1.5f, 4);
			zone.isTrigger = true;
			new GameObject("Arrow Location") { tag = "Arrow Location" }.transform.position = new Vector3(0, -4, 0);
			GameObject level = new GameObject("Level");
			BallManager manager = level.AddComponent<BallManager>();
			level.AddComponent<GameLevel>();
			manager.colorTotal = colorTotal;
			manager.fireIDs = new[] { 0, 1 };
			manager.boardIDs = new[] { 0, 1 };
			manager.balls = new Ball[0];
			// logic runs after BallManager and GameLevel exist but before "Displays" and the
			// effect objects are created.
			logic(level);
			GameObject displays = new GameObject("Displays") { tag = "Level Display" };
			// Every display except DisplayEndzoneDefault starts disabled.
			displays.AddComponent<DisplayIntroDefault>().enabled = false;
			displays.AddComponent<DisplayWinDefault>().enabled = false;
			displays.AddComponent<DisplayLoseDefault>().enabled = false;
			displays.AddComponent<DisplayEndzoneDefault>();
			displays.AddComponent<DisplayResetHint>().enabled = false;
			DisplayTimeDefault time = displays.AddComponent<DisplayTimeDefault>();
			time.enabled = false;
			GameObject clock = new GameObject("Play Time");
			clock.transform.parent = displays.transform;
			// The play-time text hangs under Displays and becomes DisplayTimeDefault's lowerRight
			// text.
			time.lowerRight = clock.AddComponent<GUIText>();
			foreach (string effect in new[] { "Effect Collide", "Effect Heart", "Effect Pop" }) {
				// Each effect object is tagged with its own name; for example, "Effect Pop" gets
				// the tag "Effect Pop".
				GameObject e = new GameObject(effect) { tag = effect };
				ParticleEmitter emitter = e.AddComponent<ParticleEmitter>();
				emitter.minSize = 0.1f; emitter.maxSize = 0.3f;
			}
			return level;
		}

		/// <summary>A sticky wall; a punisher's mount is turned so that the plunger's local up points along push.</summary>
		public static GameObject Wall(string name, Vector3 position, Vector3 size, Transform mount, float turn)
		{
			GameObject wall = new GameObject(name);
			// With a mount, the mount takes the position and the turn about z. The wall sits at
			// the mount's origin with no local rotation, so it inherits that turn.
			if (mount != null) {
				mount.position = position;
				mount.rotation = Quaternion.Euler(0, 0, turn);
				wall.transform.parent = mount;
				wall.transform.localPosition = Vector3.zero;
				wall.transform.localRotation = Quaternion.identity;
				// Turning size back into the mount's frame keeps the box's world shape. For the
				// left wall, (1, 16, 4) with turn -90 becomes (-16, 1, 4), and Abs makes it (16,
				// 1, 4). The -90 turn then lays the 16 along world y again. For turn 180 the
				// ceiling's (17, 1, 4) comes back unchanged.
				size = Quaternion.Inverse(mount.rotation) * size;
				size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
			} else wall.transform.position = position;
			// Every wall, plain or punisher, is sticky to balls, has a box collider of the given
			// size and has a kinematic rigidbody.
			wall.AddComponent<Sticky>().ballStick = true;
			wall.AddComponent<BoxCollider>().size = size;
			wall.AddComponent<Rigidbody>().isKinematic = true;
			return wall;
		}

		static void Add(Levels level, Action build) { Engine.RegisterScene((int)level, level.ToString(), build); }
		/// <summary>
		/// The int overload records the name in extra too, and a repeated name keeps only the last
		/// index.
		/// </summary>
		public static void Add(int index, string name, Action build) { extra[name] = index; Engine.RegisterScene(index, name, build); }

		/// <summary>The portal and Globals prefabs every scene holds.</summary>
		public static void Common(Prefabs p)
		{
			// Global.Awake destroys a Globals copy when a Global instance already lives, so after
			// the first scene each new Globals copy removes itself.
			UnityEngine.Object.Instantiate(p.portal).name = "Evvivan";
			UnityEngine.Object.Instantiate(p.globals).name = "Globals";
		}

		public static Camera Camera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			// Level and the editor move this camera to (0, 3, -25), while menu scenes keep (0, 0,
			// -25).
			go.transform.position = new Vector3(0, 0, -25);
			return go.AddComponent<Camera>();
		}

		/// <summary>The title's backdrop and decorations.</summary>
		static void Props()
		{
			GameObject backdrop = new GameObject("Backdrop");
			backdrop.transform.position = new Vector3(0, 0, 5);
			backdrop.AddComponent<BoxCollider>().size = new Vector3(60, 40, 1);
			backdrop.AddComponent<MeshRenderer>().sharedMaterial = Prefabs.Mat("Backdrop", Color.white);
			GameObject spinner = Prop("Spinner", new Vector3(-9, 6, 0));
			spinner.AddComponent<Rigidbody>().useGravity = false;
			spinner.AddComponent<Spin>();
			GameObject pinwheel = Prop("Pinwheel", new Vector3(9, 6, 0));
			pinwheel.AddComponent<Rigidbody>().useGravity = false;
			pinwheel.AddComponent<Spin2>().rotZ = 1;
			Rigidbody anchor = Prop("Spring Anchor", new Vector3(-6, 9, 0)).AddComponent<Rigidbody>();
			anchor.isKinematic = true;
			// The spring weight starts four units below its kinematic anchor and is joined to it
			// through connectedBody.
			SpringDraw spring = Prop("Spring Weight", new Vector3(-6, 5, 0)).AddComponent<SpringDraw>();
			spring.gameObject.AddComponent<Rigidbody>().drag = 1;
			spring.connectedBody = anchor;
			spring.material = Prefabs.Mat("Spring", Color.white);
			Prop("Factory", new Vector3(6, -6, 0)).AddComponent<Animation>();
			// Find returns the "Factory" prop made on the line above.
			GameObject.Find("Factory").AddComponent<FactoryAnimationSpeed>();
			Prop("Title Fade", new Vector3(0, 0, -20)).AddComponent<FadeIn>();
		}

		static GameObject Prop(string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.position = position;
			go.AddComponent<MeshRenderer>().sharedMaterial = Prefabs.Mat(name, Color.white);
			return go;
		}

		/// <summary>A ball as the editor makes one: the first ball prefab with an EditorBall instead of its play scripts.</summary>
		static EditorBall EditorBall(Prefabs p, Vector3 position)
		{
			// Copies the first ball prefab at position and turns it into an editor piece.
			// EditorBall is added, and Ball, DeleteOnFall and BallEndzone are destroyed. The
			// physics, the eyes and the other scripts stay.
			Ball ball = (Ball)UnityEngine.Object.Instantiate(p.balls[0], position, Quaternion.identity);
			ball.name = "Next Ball";
			EditorBall editorBall = ball.gameObject.AddComponent<EditorBall>();
			foreach (Type t in new[] { typeof(Ball), typeof(DeleteOnFall), typeof(BallEndzone) }) UnityEngine.Object.Destroy(ball.GetComponent(t));
			editorBall.lineRenderer = (LineRenderer)UnityEngine.Object.Instantiate(p.arrow, position, Quaternion.identity);
			editorBall.lineRenderer.transform.parent = ball.transform;
			ball.rigidbody.useGravity = false;
			ball.rigidbody.drag = 50;
			// Reads the material made for colorNames[0] from the Globals prefab's GlobalGame.
			ball.renderer.material = p.globals.GetComponent<GlobalGame>().colorsBall[0];
			return editorBall;
		}

		/// <summary>Replaces a wall by a punisher: a sticky plunger whose mount turns its local up toward the board's push.</summary>
		static void Punisher(string name, Vector3 position, Vector3 size, float turn)
		{
			// Removes the plain wall at once, before the replacement with the same name is
			// created, so only the new wall carries that name afterwards.
			UnityEngine.Object.DestroyImmediate(GameObject.Find(name));
			GameObject wall = Wall(name, position, size, new GameObject(name + " Mount").transform, turn);
			wall.tag = "Punisher";
			wall.AddComponent<PunishPlunger>();
		}

		static GUITexture Logo(string name)
		{
			GUITexture logo = new GameObject(name).AddComponent<GUITexture>();
			logo.texture = Prefabs.Blank(name);
			logo.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			return logo;
		}
	}
}
