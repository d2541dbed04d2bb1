/*
 * Shows survival-mode banners near the bottom of the screen: wave countdowns from TimerDisplay and
 * free-form messages from MessageDisplay. Each fades in and is hidden after textSpeed seconds.
 * displayTimer is -1 while idle and counts up from 0 while a banner shows. While a MessageDisplay
 * message is up, countdown updates are ignored until Update clears textOverride.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DisplaySurvivalMessages : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIStyle styleSurvival;
	public float textSpeed = 1f;
	private float fade = 0;
	private string displayText;
	private float displayTimer = -1;

	private bool textOverride = false;

	public void Start(){
		GUI.skin = Global.instance.defaultSkin;
    }

	//Message System
	public void TimerDisplay(int time){
		if(!textOverride){
			if (time == 0)
				displayText = "Next wave incoming!";
			else if (time == 1)
				displayText = "Next wave in " + time + " second!";
			else
				displayText = "Next wave in " + time + " seconds!";

			StartCoroutine(startDisplayTimer());
		}
	}

	public void MessageDisplay(string message){
		displayText = message;
		textOverride = true;
		StartCoroutine(startDisplayTimer());
	}

	public void Update(){
		if(displayTimer >= 0)
			displayTimer += Time.deltaTime;

		// Once the timer reaches textSpeed, e.g. 1 second by default, the banner hides and fade
		// returns to 0 so the next one fades in from transparent.
		if(displayTimer >= textSpeed){
			stopDisplayTimer();
			textOverride = false;
			fade = 0;
		}
	}

	public void OnGUI(){
		if(displayTimer >= 0){
			Color c = GUI.color;
			c.a = fade;
			GUI.color = c;

			GUILayout.BeginArea(new Rect(Screen.width/2 - 320, Screen.height - 200, 640, 200));
			GUILayout.Label(displayText, styleSurvival);
			GUILayout.EndArea();
		}
	}

	public IEnumerator startDisplayTimer(){
		displayTimer = 0;

		// Fade is not reset here, so a new banner started while one is fully visible appears at
		// once instead of fading again.
		while(fade < 1){
			fade = fade + Time.deltaTime*1;
			yield return null;
		}
		yield return null;
	}

	public void stopDisplayTimer(){
		displayTimer = -1;
	}

	public void Main() {}
}
