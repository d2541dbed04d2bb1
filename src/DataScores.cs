using UnityEngine;
using System.Collections;

/// <summary>
/// The scoring record of one game or one level: its events in order, their total and the time
/// spent in it.
/// </summary>
[System.Serializable]
public class DataScores {
	public ScoreKeeper keeper;
	public ArrayList scoreEvents = new ArrayList();
	public int total = 0;
	public float time = 0;

	public DataScores( ScoreKeeper keeper ) {
		this.keeper = keeper;
	}

	public void AddEvent( DataScoreEvent dsEvent ) {
		scoreEvents.Add(dsEvent);
		total += dsEvent.points;
	}

	public void ShowDebug( string title ) {
		DebugWatch.Begin(title);
		DebugWatch.Add("Total", total);
		DebugWatch.Add("Time", time);
		DebugWatch.Add("Events", scoreEvents.Count);
		DebugWatch.End();
	}
}
