using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreCombo {
	public string type;
	public string name;
	public Color color = Color.white;

	// Time Trackina
	public float timeIncrease = 2.0f; // How much time to add when this combo type is triggered
	public float maxTime = 8.0f; // The maximum total time a combo type can last
	public float maxDisplay = 3.0f; // When time in combo is less than this value, notify the player

	// How much of the combo time slider effect other types
	public float influenceOthers = 1.0f; // When the player achieves this combo, this percent of the time will be added to other combo types
	public float influencedByOthers = 0.25f; // When the player achieves another combo, this percent of the time will be added to this combo type

	// Degrading Amount of Time
	public int degradeLow = 4; // Minimum number of times a combo type was achieved
	public int degradeHigh = 10; // Maximum number of times a combo type was achieved

	// Score Magnifiers
	public float magnifierSame = 0.75f; // Score Bonus for repeatedly achieving this combo, multiplied by number of times acheived
	public float magnifierToOthers = 0.25f; // Score Bonus given to other achieved combos, multipled by number of times acheived
	public float magnifierFromOthers = 1.0f; // Score Bonus given to this combo when other combos are achieved, multipled by number of times acheived
	public float magnifierPow = 0.7f; // Exponential value to apply to bonuses, to reduce their growth

	// Current Status
	[HideInInspector]
	public float currentTime = 0.0f; // Time Remaining in current combo
	[HideInInspector]
	public int currentCombo = 0; // Current chain of this combo type

	[HideInInspector]
	public ArrayList events = new ArrayList(); // Each event performed during this type's current chain



	/// <summary>
	/// Scales the added time by how far the current chain sits between degradeLow and degradeHigh,
	/// so longer chains gain less time per hit.
	/// </summary>
	public float GetTimeIncrease() {
		return timeIncrease * Helpers.PercentInRange(currentCombo, degradeHigh, degradeLow);
	}

	/// <summary>
	/// Grows linearly with the chain, so on the first hit (currentCombo 1) this is just
	/// magnifierSame.
	/// </summary>
	public float GetMagnifierSame() {
		return magnifierSame * currentCombo;
	}

	public float GetMagnifierToOthers() {
		return magnifierToOthers * currentCombo;
	}

	public float GetMagnifierFromOthers() {
		return magnifierFromOthers;
	}



	/// <summary>
	/// Keeps the remaining time within 0 to maxTime; for example 7 + 2 with maxTime 8 gives 8.
	/// </summary>
	public float AddTime( float time ) {
		currentTime = Mathf.Clamp(currentTime + time, 0, maxTime);
		return currentTime;
	}



	public void AddEvent( DataScoreEvent dsEvent ) {
		events.Add(dsEvent);
	}

	/// <summary>
	/// Clears the chain and its events but leaves currentTime alone; the keeper calls this once
	/// the time has reached zero, and on a new level, where it then sets the time to zero.
	/// </summary>
	public void Reset() {
		currentCombo = 0;
		events = new ArrayList();
	}

	/// <summary>
	/// Returns null when no event has been recorded in the current chain.
	/// </summary>
	public DataScoreEvent GetLastEvent() {
		if( events.Count == 0 ) return null;
		DataScoreEvent dsEvent = (DataScoreEvent)events[events.Count - 1];
		return dsEvent;
	}

	public void ShowDebug() {
		DebugWatch.Add("Combo "+type+": Time", currentTime);
		DebugWatch.Add("Combo "+type+": Current", currentCombo);
	}
}
