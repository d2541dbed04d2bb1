// The prefabs the inspector fields point at, built in code as engine assets (they get no
// messages until instantiated).
using System;
using UnityEngine;

namespace Player
{
	public class Prefabs
	{
		public static readonly string[] colorNames = { "Red", "Orange", "Yellow", "Green", "Blue", "Purple", "Gold", "Bomb", "Poison" };
		public static readonly Color[] colors = {
			new Color(0.9f, 0.15f, 0.15f), new Color(1, 0.55f, 0.1f), new Color(1, 0.9f, 0.15f), new Color(0.2f, 0.8f, 0.25f),
			new Color(0.2f, 0.4f, 1), new Color(0.6f, 0.25f, 0.85f), new Color(1, 0.8f, 0.3f), new Color(0.2f, 0.2f, 0.2f), new Color(0.5f, 0.9f, 0.4f) };
		public static readonly string[] campaign = { "Sticky Start", "Bobble Drop", "Sideways Slide" };

		public GUISkin skin;
		public GameObject globals, portal;

		public Prefabs()
		{
			Engine.MakeAsset(() => {
				skin = new GUISkin { name = "Splume Skin" };
				globals = MakeGlobals();
				portal = new GameObject("Evvivan");
				portal.AddComponent<Evvivan>();
				portal.AddComponent<EvvivanAchievements>();
				return 0;
			});
		}

		public static Texture2D Blank(string name) { return new Texture2D(8, 8) { name = name }; }
		public static Material Mat(string name, Color color) { return new Material(name, color); }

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
			game.colorsText = colors;
			game.colorsBall = Array.ConvertAll(colorNames, n => Mat(n, colors[Array.IndexOf(colorNames, n)]));
			game.colorsFlash = Array.ConvertAll(colorNames, n => Mat(n + " Flash", Color.white));
			game.prefabBalls = new Ball[0];
			game.prefabPopBlast = new PopBlast[0];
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
			cursorTexture.enabled = false;
			return go;
		}
	}
}
