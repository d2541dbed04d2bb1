using UnityEngine;
using System.Globalization;

/// <summary>
/// One scored event: what it was, its points after the combo, where, and when in the level and
/// the game.
/// </summary>
[System.Serializable]
public class DataScoreEvent {
	public string type;
	public string variant;
	public int points;
	public int combo;
	public Vector3 position;
	public float timeLevel;
	public float timeGame;
	public string levelID;

	public DataScoreEvent( string type, string variant, int points, int combo, Vector3 position, float timeLevel, float timeGame, string levelID ) {
		this.type = type;
		this.variant = variant;
		this.points = points;
		this.combo = combo;
		this.position = position;
		this.timeLevel = timeLevel;
		this.timeGame = timeGame;
		this.levelID = levelID;
	}

	/// <summary>
	/// Comma-separated fields for the level log, in invariant culture.
	/// </summary>
	public override string ToString() {
		return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4:0.##},{5:0.##},{6:0.##},{7:0.##},{8}", type, variant, points, combo, position.x, position.y, timeLevel, timeGame, levelID);
	}
}
