/// <summary>
/// A named bonus worth fixed points, with the text to show for it.
/// </summary>
[System.Serializable]
public class DataScoreBonus {
	public string name;
	public string display;
	public string description;
	public int points;
}
