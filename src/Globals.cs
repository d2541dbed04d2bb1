/*
 * Holds the game's shared services on one persistent object: sound, the web back end and a
 * singleton that hands out static references to its sibling components, plus a score record and an
 * aiming line. Globals.Awake keeps the first instance alive across scenes and fills the static
 * fields through which other code reaches GlobalSound, GlobalWebTalk and the rest. GlobalSound
 * plays music and effects under a three-state mute cycled with the S key. GlobalWebTalk sends
 * forms through Evvivan and treats a reply whose first line is "-1" as an error. LaserSight
 * retraces the predicted shot each physics step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class GlobalSound : MonoBehaviour
{
	public AudioClip[] soundConnect;

	public AudioClip[] soundMatch;

	public AudioClip[] soundPop;

	public AudioClip[] soundFire;

	/// <summary>
	/// Mute state cycled by Update: 0 plays everything, 1 silences only the music source, and 2
	/// also stops every effect method from playing.
	/// </summary>
	public int statusPlayback;

	public AudioClip bgm;

	public string showText;

	public int showUntil;

	public GlobalSound()
	{
		statusPlayback = 0;
		showText = string.Empty;
		showUntil = 0;
	}

	public IEnumerator Start()
	{
		// Waits one frame before requesting the music file; the clip is assigned and played only
		// if oggVorbis yields one.
		yield return null;
		string url = Evvivan.GetBackURL("splume-bgm.ogg");
		WWW bgmfile = new WWW(url);
		yield return bgmfile;
		bgm = new AudioClip();
		if (bgmfile.oggVorbis) {
			bgm = bgmfile.oggVorbis;
			audio.clip = bgm;
			audio.Play();
			yield return new WaitForSeconds(bgm.length);
		}
	}

	public void OnGUI()
	{
		GUI.skin = Global.instance.defaultSkin;
		if (showUntil > Time.time) {
			Rect position = new Rect(Screen.width - 100, 10, 90, 20);
			GUI.Label(position, showText, "box");
		}
	}

	public void Update()
	{
		if (Input.GetKeyDown("s")) {
			statusPlayback = (statusPlayback + 1) % 3;
			// Muting sets only this object's source volume, while effects play through
			// PlayClipAtPoint with its own temporary source, so mode 1 leaves them audible.
			if (statusPlayback == 1 || statusPlayback == 2) {
				audio.volume = 0f;
			}
			if (statusPlayback == 0) {
				audio.volume = 1f;
			}
			switch (statusPlayback) {
			case 0:
				showText = "Mute Off";
				break;
			case 1:
				showText = "Mute Music";
				break;
			case 2:
				showText = "Mute All";
				break;
			}
			// Truncated to an int: at Time.time 10.7 the sum 13.2 becomes 13, so the label shows
			// for 2.3 seconds; any press gives between 1.5 and 2.5 seconds.
			showUntil = (int)(Time.time + 2.5f);
		}
	}

	public void BallConnect(Vector3 position)
	{
		// Each effect method picks a random clip from its array, which must not be empty, and is
		// skipped only in mode 2.
		if (statusPlayback != 2) {
			AudioSource.PlayClipAtPoint(soundConnect[UnityEngine.Random.Range(0, soundConnect.Length)], position);
		}
	}

	public void MatchCluster(Vector3 position)
	{
		if (statusPlayback != 2) {
			// Match and pop sounds get a random volume, 0.3 to 1 and 0.3 to 0.6, so repeats vary;
			// connect and fire play at full volume.
			float volume = UnityEngine.Random.Range(0.3f, 1f);
			AudioSource.PlayClipAtPoint(soundMatch[UnityEngine.Random.Range(0, soundMatch.Length)], position, volume);
		}
	}

	public void BallPop(Vector3 position)
	{
		if (statusPlayback != 2) {
			float volume = UnityEngine.Random.Range(0.3f, 0.6f);
			AudioSource.PlayClipAtPoint(soundPop[UnityEngine.Random.Range(0, soundPop.Length)], position, volume);
		}
	}

	public void BallFire(Vector3 position)
	{
		if (statusPlayback != 2) {
			AudioSource.PlayClipAtPoint(soundFire[UnityEngine.Random.Range(0, soundFire.Length)], position);
		}
	}
}
[Serializable]
public class GlobalWebTalk : MonoBehaviour
{
	public string baseURL;

	public string backURL;

	public string playerHash;

	public string playerName;

	public int maxCampaign;

	public bool loggedIn;

	public LevelData[] levelList;

	public bool levelListLoading;

	public bool isWebPlayer;

	public bool loadingLogin;

	public string loadingMessage;

	public bool noSaveLogin;

	public bool disabledWeb;

	public bool waitHighScoreEntry;

	public int highScoreRank;

	public GlobalWebTalk()
	{
		maxCampaign = 0;
		disabledWeb = false;
	}

	/// <summary>
	/// Polls every frame until the Evvivan profile is online, then copies the player's identity and
	/// saved campaign progress; maxCampaign stays 0 until then.
	/// </summary>
	public IEnumerator Start()
	{
		while (!Evvivan.instance.profile.online) {
			yield return null;
		}
		playerHash = Evvivan.instance.profile.hash;
		playerName = Evvivan.instance.profile.name;
		maxCampaign = Evvivan.instance.profile.GetInt("maxCampaign", 0);
	}

	/// <summary>
	/// Puts in a placeholder identity; of the request methods only HighScoreEntry checks
	/// disabledWeb to skip its request, the others log an error and go on.
	/// </summary>
	public void DisableWeb()
	{
		disabledWeb = true;
		playerHash = "disabled";
		loggedIn = false;
		playerName = "Player";
	}

	public void SetMaxCampaign(int level)
	{
		// Progress only rises: a lower or equal level leaves the field and profile untouched, and
		// a higher one is saved at once.
		if (level > maxCampaign) {
			maxCampaign = level;
			Evvivan.instance.profile.SetInt("maxCampaign", level);
			Evvivan.instance.SaveProfile();
		}
	}

	public IEnumerator LevelsGetList(string hash)
	{
		if (disabledWeb) {
			UnityEngine.Debug.LogError("In LevelsGetList() with disabledWeb");
		}
		// The alias "me" stands for the current player's hash.
		if (hash == "me") {
			hash = playerHash;
		}
		levelListLoading = true;
		EvvivanForm formLevelsGet = Evvivan.GetForm();
		formLevelsGet.AddField("authorHash", hash);
		yield return formLevelsGet.Submit("splume_list_levels");
		// The old list is dropped and the loading flag cleared before the reply is checked, so
		// after a network error levelList stays null.
		levelList = null;
		levelListLoading = false;
		if (formLevelsGet.www.error != null) {
			yield break;
		}
		string[] lines = formLevelsGet.GetLines();
		// The reply's first line is the level count, then one tab-separated line per level: id,
		// status, title, author hash, author name, vote count and average rating; "2" followed by
		// two such lines builds two entries.
		if (lines[0] != "-1") {
			int nlevels = int.Parse(lines[0], CultureInfo.InvariantCulture.NumberFormat);
			LevelData[] generatedList = new LevelData[nlevels];
			int i = 0;
			while (i < nlevels) {
				string[] levelData = lines[i + 1].Split('\t');
				LevelData nextLevel = new LevelData();
				// This marker says only the summary is here; LevelLoad fills data and sets
				// fullyLoaded later.
				nextLevel.data = "#notloaded";
				nextLevel.id = int.Parse(levelData[0], CultureInfo.InvariantCulture.NumberFormat);
				nextLevel.status = int.Parse(levelData[1], CultureInfo.InvariantCulture.NumberFormat);
				nextLevel.title = levelData[2];
				nextLevel.authorHash = levelData[3];
				nextLevel.authorName = levelData[4];
				nextLevel.ratingVotes = int.Parse(levelData[5], CultureInfo.InvariantCulture.NumberFormat);
				nextLevel.ratingAvg = float.Parse(levelData[6], CultureInfo.InvariantCulture.NumberFormat);
				// Thumbnails load in their own coroutines, so screenshot80 may not be set yet when
				// levelList is published.
				StartCoroutine_Auto(LevelLoadThumbnail(nextLevel));
				generatedList[i] = nextLevel;
				i++;
			}
			// Assigned only after every line is parsed, so readers never see a half-filled array.
			levelList = generatedList;
		}
		else {
			ErrorGeneric(formLevelsGet.GetData());
		}
	}

	public IEnumerator LevelLoadThumbnail(LevelData level)
	{
		if (disabledWeb) {
			UnityEngine.Debug.LogError("In LevelLoadThumbnail() with disabledWeb");
		}
		WWW www = new WWW(Evvivan.GetBackURL("splume-levelpics/" + level.id + "-80.png"));
		yield return www;
		level.screenshot80 = www.texture;
	}

	public IEnumerator LevelLoad(LevelData level)
	{
		if (disabledWeb) {
			UnityEngine.Debug.LogError("In LevelLoad() with disabledWeb");
		}
		// Marks loading until the reply arrives.
		levelListLoading = true;
		EvvivanForm formLevelGet = Evvivan.GetForm();
		formLevelGet.AddField("id", level.id);
		yield return formLevelGet.Submit("splume_editor_load");
		levelListLoading = false;
		string[] lines = formLevelGet.GetLines();
		if (lines[0] != "-1") {
			// After the status line come id, status and title; every later line is level data,
			// joined back with a newline after each, so lines "a" and "b" give "a\nb\n".
			level.id = int.Parse(lines[1], CultureInfo.InvariantCulture.NumberFormat);
			level.status = int.Parse(lines[2], CultureInfo.InvariantCulture.NumberFormat);
			level.title = lines[3];
			string data = string.Empty;
			int i = 4;
			while (i < lines.Length) {
				data += lines[i] + "\n";
				i++;
			}
			level.data = data;
			level.fullyLoaded = true;
		}
		else {
			ErrorGeneric(formLevelGet.GetData());
		}
	}

	public IEnumerator LevelSave(LevelData level)
	{
		if (disabledWeb) {
			UnityEngine.Debug.LogError("In LevelSave() with disabledWeb");
		}
		EvvivanForm formLevelSave = Evvivan.GetForm();
		formLevelSave.AddField("id", level.id);
		formLevelSave.AddField("status", level.status);
		formLevelSave.AddField("title", level.title);
		formLevelSave.AddField("data", level.data);
		formLevelSave.AddField("authorHash", playerHash);
		// Rendering must finish before ReadPixels, so the capture waits for the end of the frame;
		// the form fields already hold the level's values from before the wait.
		yield return new WaitForEndOfFrame();
		int lw = Screen.width;
		int lh = Screen.height;
		// The screen size is replaced, so the shot always reads an 800 by 600 area from the lower
		// left corner, whatever the window size.
		lw = 800;
		lh = 600;
		Texture2D fullShot = new Texture2D(lw, lh, TextureFormat.RGB24, false);
		fullShot.ReadPixels(new Rect(0f, 0f, lw, lh), 0, 0);
		fullShot.Apply();
		// Scaled to 320 by 240 before encoding; the resized texture is destroyed once its PNG
		// bytes are taken.
		fullShot = Helpers.TextureResize(fullShot, 320, 240, true);
		byte[] pngBytes = fullShot.EncodeToPNG();
		UnityEngine.Object.Destroy(fullShot);
		formLevelSave.AddBinaryData("screenshot", pngBytes, "screenshot.png", "image/png");
		yield return formLevelSave.Submit("splume_editor_save");
		string[] lines = formLevelSave.GetLines();
		if (lines[0] != "-1") {
			// The reply's second line is the level's id, written back so later saves and loads
			// send it.
			level.id = int.Parse(lines[1], CultureInfo.InvariantCulture.NumberFormat);
		}
		else {
			ErrorGeneric(formLevelSave.GetData());
		}
	}

	public IEnumerator HighScoreEntry(string mode, int level, int points, int ballsFired, float playTime)
	{
		if (disabledWeb) {
			// waitHighScoreEntry lets callers poll for the reply; with the web disabled it is
			// cleared at once and highScoreRank is left as it was.
			waitHighScoreEntry = false;
		}
		else {
			waitHighScoreEntry = true;
			EvvivanForm formHighScoreEntry = Evvivan.GetForm();
			formHighScoreEntry.AddField("mode", mode);
			formHighScoreEntry.AddField("level", level);
			formHighScoreEntry.AddField("score", points);
			formHighScoreEntry.AddField("ballsFired", ballsFired);
			formHighScoreEntry.AddField("playTime", playTime);
			yield return formHighScoreEntry.Submit("splume_new_leaderboard");
			waitHighScoreEntry = false;
			string[] lines = formHighScoreEntry.GetLines();
			if (lines[0] != "-1") {
				// On an error reply highScoreRank keeps its previous value.
				highScoreRank = int.Parse(lines[1], CultureInfo.InvariantCulture.NumberFormat);
			}
			else {
				ErrorGeneric(formHighScoreEntry.GetData());
			}
		}
	}

	public void RecordEvent(float delay, string type, string text, string data, bool screenshot)
	{
		// Starts the delayed upload and returns at once; callers get no result.
		StartCoroutine_Auto(RecordEventDelayed(delay, type, text, data, screenshot));
	}

	public IEnumerator RecordEventDelayed(float delay, string type, string text, string data, bool screenshot)
	{
		if (disabledWeb) {
			UnityEngine.Debug.LogError("In RecordEvent() with disabledWeb");
		}
		// The form is built only after the delay, so playerHash is read at send time.
		yield return new WaitForSeconds(delay);
		EvvivanForm formEvent = Evvivan.GetForm();
		formEvent.AddField("type", type);
		formEvent.AddField("text", text);
		formEvent.AddField("data", data);
		formEvent.AddField("playerHash", playerHash);
		if (screenshot) {
			// Taken as LevelSave takes it: an 800 by 600 read at the end of the frame, scaled to 320
			// by 240.
			yield return new WaitForEndOfFrame();
			Texture2D fullShot = new Texture2D(800, 600, TextureFormat.RGB24, false);
			fullShot.ReadPixels(new Rect(0f, 0f, 800f, 600f), 0, 0);
			fullShot.Apply();
			fullShot = Helpers.TextureResize(fullShot, 320, 240, true);
			formEvent.AddBinaryData("screenshot", fullShot.EncodeToPNG(), "screenshot.png", "image/png");
			UnityEngine.Object.Destroy(fullShot);
		}
		yield return formEvent.Submit("player_event");
		// Only a "-1" first line is reported, and only to the log.
		if (formEvent.GetLines()[0] == "-1") {
			ErrorGeneric(formEvent.GetData());
		}
	}

	public void ErrorGeneric(string error)
	{
		// Every web failure handled here ends as a log line; nothing is retried or shown to the
		// player.
		UnityEngine.Debug.Log("web error: " + error);
	}
}
[Serializable]
public class Globals : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; the static fields let any script reach the shared components without
	/// a lookup.
	/// </summary>
	public static Globals instance;

	public static GlobalScore score;

	public static GlobalWebTalk webTalk;

	public static GlobalSound sound;

	public static GlobalGame game;

	public static GlobalMouse mouse;

	public void Awake()
	{
		// A second Globals destroys its whole game object, siblings included, so the static fields
		// keep pointing at the first set.
		if (instance) {
			UnityEngine.Object.Destroy(gameObject);
			return;
		}
		instance = this;
		// Score, web, sound and game must sit on the same object as Globals; the mouse handler may
		// be on it or on a child.
		score = (GlobalScore)GetComponent(typeof(GlobalScore));
		webTalk = (GlobalWebTalk)GetComponent(typeof(GlobalWebTalk));
		sound = (GlobalSound)GetComponent(typeof(GlobalSound));
		game = (GlobalGame)GetComponent(typeof(GlobalGame));
		mouse = (GlobalMouse)GetComponentInChildren(typeof(GlobalMouse));
		// Unity keeps the whole object this component sits on, so the sibling components survive
		// scene loads too.
		UnityEngine.Object.DontDestroyOnLoad(this);
		Time.timeScale = 1f;
		// A scene whose name is in levelsCampaign sets the current level to its index and the mode
		// to campaign, so starting in a level scene plays it as campaign.
		for (int i = 0; i < game.levelsCampaign.Length; i++) {
			if (Application.loadedLevelName == game.levelsCampaign[i]) {
				game.currentLevel = i;
				game.currentMode = (int)Modes.Campaign;
			}
		}
		// Only the blank scene starts the loader; the coroutine is started by name, so the string
		// must match FirstLoad exactly.
		if (Application.loadedLevel == (int)Levels.Blank) {
			StartCoroutine("FirstLoad");
		}
	}

	public IEnumerator FirstLoad()
	{
		// The blank scene is a loader: it waits until the logos scene has streamed in, then
		// switches to it.
		while (!Application.CanStreamedLevelBeLoaded((int)Levels.Logos)) {
			yield return null;
		}
		Application.LoadLevel((int)Levels.Logos);
	}

	public void _FlowTitle()
	{
		// Parameterless wrappers let other objects start the title flow or the campaign flow with
		// argument 1.
		game.FlowTitle();
	}

	public void _FlowGame()
	{
		game.FlowGameCampaign(1);
	}
}
[Serializable]
public class ScoreTrack
{
	public int count;

	public int score;

	public int lastScore;

	public float lastTime;

	public int lastData;

	public string type;

	public int combo;

	/// <summary>
	/// Zeroes every numeric field; type is left null.
	/// </summary>
	public ScoreTrack()
	{
		count = 0;
		score = 0;
		lastScore = 0;
		lastTime = 0f;
		lastData = 0;
		combo = 0;
	}
}
[Serializable]
public class LaserSight : MonoBehaviour
{
	public LineRenderer sightLine;

	public PlayerFire playerFire;

	/// <summary>
	/// Must not change after Start: positions is sized from it there, and the line is always drawn
	/// with this many points.
	/// </summary>
	public int numVertices;

	/// <summary>
	/// Target length of each path segment in world units, and also the reach of each raycast.
	/// </summary>
	public float segmentScale;

	[HideInInspector]
	public Vector3[] positions;

	[HideInInspector]
	public GameObject hitObject;

	public LaserSight()
	{
		numVertices = 20;
		segmentScale = 1f;
	}

	public void Start()
	{
		sightLine = (LineRenderer)GetComponentInChildren(typeof(LineRenderer));
		playerFire = (PlayerFire)GetComponent(typeof(PlayerFire));
		positions = new Vector3[numVertices];
	}

	public void FixedUpdate()
	{
		this.simulatePath();
	}

	public void simulatePath()
	{
		positions[0] = playerFire.drawArrow.transform.position;
		float factor = 0;
		// The starting velocity is the fire direction times fireStrength, scaled by one physics
		// step.
		Vector3 velocity = playerFire.transform.up * playerFire.fireStrength * Time.fixedDeltaTime;
		RaycastHit hit = default(RaycastHit);
		hitObject = null;
		int i = 1;
		while (i < numVertices) {
			// factor scales the next move to about segmentScale: with segmentScale 1 and a
			// velocity length of 0.5, factor is 2, so gravity is added twice over and the step
			// covers about one unit; a zero velocity gives factor 0 and the point stays put.
			if (!(velocity.sqrMagnitude == 0f)) {
				factor = segmentScale / velocity.magnitude;
			}
			else {
				factor = 0;
			}
			velocity += Physics.gravity * factor;
			// Casts one segment ahead; a hit puts the point on the surface, takes back the gravity
			// for the unused part of the segment and reflects the velocity off the normal, so the
			// line bounces.
			if (Physics.Raycast(positions[i - 1], velocity, out hit, segmentScale)) {
				positions[i] = positions[i - 1] + velocity.normalized * hit.distance;
				velocity -= Physics.gravity * (segmentScale - hit.distance) / velocity.magnitude;
				velocity = Vector3.Reflect(velocity, hit.normal);
				Sticky hitSticky = (Sticky)hit.collider.GetComponent(typeof(Sticky));
				Ball hitBall = (Ball)hit.collider.GetComponent(typeof(Ball));
				// A ball, or a Sticky with ballStick set, ends the path: the remaining points
				// collapse onto the hit point and hitObject records what was hit.
				if (hitSticky && hitSticky.ballStick || hitBall) {
					for (int j = i + 1; j < numVertices; j++) {
						positions[j] = positions[i];
					}
					hitObject = hit.collider.gameObject;
					break;
				}
			}
			else {
				// Without a hit the point advances by velocity times factor, close to
				// segmentScale.
				positions[i] = positions[i - 1] + velocity * factor;
			}
			i++;
		}
		// Tinted with the color at nextColor, opaque at the launch end and fading to transparent
		// at the far end.
		Color topLinecolor = Globals.game.colors[playerFire.nextColor];
		Color bottomLinecolor = topLinecolor;
		topLinecolor.a = 1f;
		bottomLinecolor.a = .0f;
		sightLine.SetColors(topLinecolor, bottomLinecolor);
		sightLine.SetVertexCount(numVertices);
		for (i = 0; i < numVertices; i++) {
			sightLine.SetPosition(i, positions[i]);
		}
	}
}
