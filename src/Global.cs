using UnityEngine;
using System;

/// <summary>
/// Game-wide settings on the Globals object: the GUI skin, the build target, debug mode and the
/// version shown on the title.
/// </summary>
[Serializable]
public class Global : MonoBehaviour {
	public static Global instance;
	public static Global use;
	
	public GUISkin defaultSkin;
	public EnumBuildTarget build = EnumBuildTarget.Evvivan;
	public bool debug = false;
	public string gameVersion = string.Empty;
	
	public void Awake () {
		if (instance) {
			Destroy(this.gameObject);
		} else {
			instance = this;
			use = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
