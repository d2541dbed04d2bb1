using UnityEngine;

[System.Serializable]
public class ScoreText {
	public string type;
	public string variant;
	public string description;
	public string extra; // Additional details about the event, such as a time or percent completion
}
