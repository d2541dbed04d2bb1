/*
 * Writes the level's elapsed play time into the lowerRight GUIText every frame once PreloadEnd
 * enables the component, while TimerDisplay stores the seconds passed to it in secondsLeft.
 */
using System;

[Serializable]
public class DisplayTimeDefault : UnityEngine.MonoBehaviour
{
	public UnityEngine.GUIText lowerRight;

	private int secondsLeft = 0;

	public DisplayTimeDefault() {}

	public void PreloadEnd() {
		enabled = true;
	}

	public void TimerDisplay(int seconds) {
		secondsLeft = seconds;
	}

	public void Update() {
		lowerRight.text = Helpers.FormatTime(GameLevel.instance.trackPlayTime);
	}

	public void OnGUI() {}

	public void Main() {}
}
