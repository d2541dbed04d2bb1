// The scenes, built in code the way the original scenes evidently held them: each gets the
// portal and Globals prefabs (which destroy themselves when one already lives) and its own
// objects with their inspector values.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		static readonly Dictionary<string, int> extra = new Dictionary<string, int>();
		public static int Index(string name) { int i; return extra.TryGetValue(name, out i) ? i : -1; }

		public static void Register(Session session)
		{
			Prefabs p = session.prefabs;
			Add(Levels.Blank, () => {
				Common(p);
				new GameObject("Whiteout");
			});
			Add(Levels.Logos, () => {
				Common(p);
				Camera();
				SceneLogos logos = new GameObject("Logos").AddComponent<SceneLogos>();
				logos.logoPartner = Logo("Partner Logo");
				logos.logoEvnerix = Logo("Evnerix Logo");
				logos.fadeEvnerixLogo = true;
				logos.validUrls = new[] { "evvivan" };
			});
			Add(Levels.Loading, () => {
				Common(p);
				Camera();
				new GameObject("Login").AddComponent<EvvivanLogin>();
			});
			Add(Levels.Title, () => {
				Common(p);
				Camera();
				new GameObject("Title").AddComponent<SceneTitle>();
			});
			Add(Levels.Credits, () => {
				Common(p);
				Camera();
				new GameObject("Credits").AddComponent<SceneCredits>();
			});
			Add(Levels.HighScores, () => {
				Common(p);
				Camera();
				new GameObject("High Scores").AddComponent<SceneHighScores>();
			});
			Add(Levels.PlayLevel, () => {
				Common(p);
				Camera();
				ScenePlayLevel play = new GameObject("Play Level").AddComponent<ScenePlayLevel>();
				play.iconCampaign = Prefabs.Blank("Campaign");
				play.iconSurvival = Prefabs.Blank("Survival");
			});
			Add(Levels.CampaignWin, () => {
				Common(p);
				Camera();
				new GameObject("Campaign Win").AddComponent<SceneCampaignWin>();
			});
		}

		static void Add(Levels level, Action build) { Engine.RegisterScene((int)level, level.ToString(), build); }
		public static void Add(int index, string name, Action build) { extra[name] = index; Engine.RegisterScene(index, name, build); }

		/// <summary>The portal and Globals prefabs every scene holds.</summary>
		public static void Common(Prefabs p)
		{
			UnityEngine.Object.Instantiate(p.portal).name = "Evvivan";
			UnityEngine.Object.Instantiate(p.globals).name = "Globals";
		}

		public static Camera Camera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0, 0, -25);
			return go.AddComponent<Camera>();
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
