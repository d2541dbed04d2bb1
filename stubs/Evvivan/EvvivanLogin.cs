// Stand-in for the portal SDK's sign-in screen: it signs the player in (after signing out when
// forceLogout is set) and hands on to the game through Globals._FlowTitle.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EvvivanLogin : MonoBehaviour {
	public static bool forceLogout = false;
	public float showSeconds = 1;
	private string status = "Connecting...";

	public IEnumerator Start() {
		if (forceLogout) {
			forceLogout = false;
			Evvivan.instance.SignOut();
		}
		yield return new WaitForSeconds(showSeconds * 0.5f);
		if (!Evvivan.instance.profile.online) Evvivan.instance.SignIn();
		status = "Signed in as " + Evvivan.instance.profile.name;
		yield return new WaitForSeconds(showSeconds * 0.5f);
		Globals.instance.SendMessage("_FlowTitle");
	}

	public void OnGUI() {
		GUILayout.Window(0, Helpers.RectCentered(290, 120), SignInWindow, "Sign In");
	}

	void SignInWindow(int id) {
		GUILayout.Label(status);
	}
}
