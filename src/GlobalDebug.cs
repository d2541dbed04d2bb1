/*
 * Shows a small debug panel once the typed input ends with the trigger word; the panel can force a
 * win or loss on the current GameLevel or jump to a campaign level.
 */
using UnityEngine;
using System;

[Serializable]
public class GlobalDebug : MonoBehaviour {
	
	private string inputText = string.Empty;
	private string inputTrigger = "debugon";
	public bool debug = false;
	
	void Update(){
	//keyboard Debugging
		inputText = inputText + Input.inputString;
 		// Keeps the last 50 characters, so the newest input can still end with the trigger.
 		if(inputText.Length>50) inputText= inputText.Substring(inputText.Length-50);
		if(inputText.Length>=inputTrigger.Length) {
			if( inputText.Substring(inputText.Length-inputTrigger.Length,inputTrigger.Length)== inputTrigger)
				debug = true;
		}
	}
	
	/// <summary>
	/// Typed as a one-based level number of up to two characters; Skip To subtracts one, so 10
	/// loads campaign index 9.
	/// </summary>
	string skipTo = "10";
	void OnGUI() {
		// Nothing here clears debug, so once shown the panel stays.
		if( !this.debug)
			return;
 		GUILayout.BeginVertical("box", GUILayout.Width(125), GUILayout.Height(220));
		GUILayout.Label("Debug Tools:");
		
		if( GameLevel.instance) {		
			if( GUILayout.Button("Level Win"))
				GameLevel.instance.LevelWin();
			
			if( GUILayout.Button("Level Lose"))
				GameLevel.instance.LevelLose();
				
			GUILayout.BeginHorizontal();
			if( GUILayout.Button("Skip To:")) {
				Globals.game.FlowLevelCampaign(int.Parse(skipTo) - 1);
			}

			skipTo = GUILayout.TextField(skipTo, 2, GUILayout.Width(25));	
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
	}
}
