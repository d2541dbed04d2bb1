// Stand-in for the portal SDK's achievements: Did records an achievement for the signed-in player.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EvvivanAchievements : MonoBehaviour {
	public static EvvivanAchievements instance;

	public void Awake() {
		if (instance) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public IEnumerator Did(int achievement) {
		EvvivanForm form = Evvivan.GetForm();
		form.AddField("achievement", achievement);
		yield return form.Submit("player_achievement");
	}
}
