/*
 * Fades in a centred "Press R to restart" hint, at most twice per level as counted by GameLevel's
 * shownResetHints, with ResetDisplayOff hiding it and resetting fade so the next showing starts
 * transparent.
 */
using System;
using System.Collections;

[Serializable]
public class DisplayResetHint : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIStyle resetStyle;
	float fade = 0;

	public IEnumerator ResetDisplayOn() {
		// The counter is raised before the test, so the third call and every later one return
		// without enabling.
		if (++GameLevel.instance.shownResetHints > 2) yield break;
		this.enabled = true;
		while (fade < 1) {
			fade += UnityEngine.Time.deltaTime;
			yield return null;
		}
		yield return null;
	}

	public void ResetDisplayOff() {
		this.enabled = false;
		fade = 0;
	}

	public void OnGUI() {
		UnityEngine.Color c = UnityEngine.GUI.color;
		c.a = fade;
		UnityEngine.GUI.color = c;

		UnityEngine.GUILayout.BeginArea(Helpers.RectCentered(640, 200));
		UnityEngine.GUILayout.Label("Stuck? Press R to restart the level", resetStyle);
		UnityEngine.GUILayout.EndArea();
	}

	public void Main() {}
}
