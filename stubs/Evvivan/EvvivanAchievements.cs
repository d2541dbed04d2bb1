// Stand-in for the portal SDK's achievements: Did records an achievement for the signed-in player.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EvvivanAchievements : MonoBehaviour {
	public static EvvivanAchievements instance;

	/// <summary>Lives on the portal object, which Evvivan keeps across scenes or destroys as a copy.</summary>
	public void Awake() {
		if (!instance) instance = this;
	}

	public IEnumerator Did(int achievement) {
		EvvivanForm form = Evvivan.GetForm();
		form.AddField("achievement", achievement);
		yield return form.Submit("player_achievement");
	}
}
