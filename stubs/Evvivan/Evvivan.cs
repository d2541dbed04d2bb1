// Stand-in for the game portal's SDK: the session object with the signed-in player's profile,
// the back URL and forms. Sign-in is plain: the player named by the setting EVVIVAN_PLAYER signs
// in (the hash is the name lower-cased), or a guest where it is unset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class EvvivanProfile {
	public bool online = false;
	public string hash = string.Empty;
	public string name = string.Empty;
	public string email = string.Empty;
	public bool guest = true;
	public Dictionary<string, int> ints = new Dictionary<string, int>();

	public int GetInt(string key, int defaultValue) {
		int value;
		return ints.TryGetValue(key, out value) ? value : defaultValue;
	}

	public void SetInt(string key, int value) {
		ints[key] = value;
	}
}

[Serializable]
public class Evvivan : MonoBehaviour {
	public static Evvivan instance;
	public EvvivanProfile profile = new EvvivanProfile();
	public bool isWebPlayer = false;
	public int gameLogID = -1;

	public void Awake() {
		if (instance) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		SignIn();
	}

	/// <summary>Signs in the player the setting names, or a guest, and loads the saved profile.</summary>
	public void SignIn() {
		string player = Environment.GetEnvironmentVariable("EVVIVAN_PLAYER");
		profile = new EvvivanProfile();
		if (string.IsNullOrEmpty(player)) {
			profile.name = "Guest";
			profile.hash = "guest";
			profile.guest = true;
		} else {
			profile.name = player;
			profile.hash = player.ToLowerInvariant();
			profile.email = profile.hash + "@players.invalid";
			profile.guest = false;
		}
		profile.ints = EvvivanServer.LoadProfile(profile.hash, profile.name);
		profile.online = true;
	}

	public void SignOut() {
		profile.online = false;
	}

	/// <summary>The back folder is the setting EVVIVAN_BACK, or "back" beside the program.</summary>
	public static string BackFolder() {
		string folder = Environment.GetEnvironmentVariable("EVVIVAN_BACK");
		if (string.IsNullOrEmpty(folder)) folder = Path.Combine(AppContext.BaseDirectory, "back");
		return Path.GetFullPath(folder);
	}

	public static string GetBackURL(string file) {
		return "file://" + Path.Combine(BackFolder(), file);
	}

	public static EvvivanForm GetForm() {
		return new EvvivanForm();
	}

	public void SaveProfile() {
		EvvivanServer.SaveProfile(profile.hash, profile.ints);
	}

	/// <summary>Starts a game log on the server; its id is kept in gameLogID.</summary>
	public IEnumerator NewGame() {
		EvvivanForm form = GetForm();
		yield return form.Submit("player_new_game");
		if (form.OK()) gameLogID = int.Parse(form.GetLines()[1]);
	}
}
