/*
 * Keeps score as a single persistent instance. Awake builds lookups for combos, descriptions and
 * bonuses. ScoreEvent turns each scored action into a DataScoreEvent stored in the game set, the
 * level set and its combo. A configured combo type extends its own timer, lends time to other
 * running chains and scales the points, which are then truncated to a multiple of normalize.
 * Update advances both clocks and ends each chain whose timer runs out.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Library/Scoring/Score Keeper")]
[System.Serializable]
public class ScoreKeeper : MonoBehaviour {
	public bool debug = false;

	// World settings
	public int normalize = 50;
	public ScoreDisplayFormat defaultFormat = ScoreDisplayFormat.Default;

	// Combos
	public ScoreCombo[] combos = new ScoreCombo[] { new ScoreCombo() };

	// Descriptions
	public ScoreText[] descriptions;
	private Hashtable descriptionsLookup = new Hashtable();

	// Bonuses
	public DataScoreBonus[] bonuses;
	private Hashtable bonusesLookup = new Hashtable();

	// Full Game Detilas
	[HideInInspector]
	public DataScores scoresGame;
	
	// Current Level Details
	[HideInInspector]
	public DataScores scoresLevel;
	
	// Current Combo's
	private Hashtable comboLookup = new Hashtable();

	[HideInInspector]
	public GameObject manager; // User reference of manager to accept messages

	[HideInInspector]
	public string levelID = string.Empty;



	
	public static ScoreKeeper instance;




	public void Awake() {
		// Only the first keeper survives; a later one destroys its whole GameObject before
		// building lookups, so its inspector settings are never used.
		if( instance ) {
			Destroy( gameObject );
			return;
		}
		DontDestroyOnLoad(this);
		instance = this;

		foreach ( ScoreCombo combo in combos ) {
			comboLookup[combo.type] = combo;
		}
		foreach ( ScoreText text in descriptions ) {
			descriptionsLookup[text.type+"-"+text.variant] = text;
		}
		foreach ( DataScoreBonus bonus in bonuses ) {
			bonusesLookup[bonus.name] = bonus;
			ScoreText st = new ScoreText();
			st.type = "bonus";
			st.variant = bonus.name;
			st.description = bonus.display;
			st.extra = bonus.description;
			// Each bonus also gets a description under "bonus-" plus its name, with its display
			// text as the description. Because these entries are stored after the ScoreText ones,
			// they replace any entry with the same key.
			descriptionsLookup["bonus-"+bonus.name] = st;
		}

		NewGame();
	}


	public void Start() {
		Messenger.use.Listen("game", this);
	}
	
	public void NewGame() {
		scoresGame = new DataScores(this);
	
		NewLevel();
	}
	
	public void NewLevel() {
		scoresLevel = new DataScores(this);
	
		foreach ( ScoreCombo combo in combos ) {
			combo.Reset();
			combo.currentTime = 0;
		}
	}



	public object GetCombo( string type ) {
		return comboLookup[type];
	}
	
	public string GetDescription( string type ) {
		return GetDescription(type, string.Empty);
	}
	
	/// <summary>
	/// Keys are type, a hyphen, then variant. With no match, the variant (or the type when the
	/// variant is empty) is passed to Helpers.Capitalize.
	/// </summary>
	public string GetDescription( string type, string variant ) {
		ScoreText descriptionText = (ScoreText)descriptionsLookup[type+"-"+variant];
		if( descriptionText != null ) return descriptionText.description;
		
		// Show the type as a backup, people have asked for it
		return Helpers.Capitalize(variant != string.Empty ? variant : type);
	}
	
	public string GetExtraText( string type ) {
		return GetExtraText(type, string.Empty);
	}
	
	public string GetExtraText( string type, string variant ) {
		ScoreText descriptionText = (ScoreText)descriptionsLookup[type+"-"+variant];
		if( descriptionText != null ) return descriptionText.extra;
		return string.Empty;
	}

	public DataScoreEvent ScoreEvent( string type, string variant, int points ) {
		return ScoreEvent(type, variant, points, Vector3.zero);
	}

	public DataScoreEvent ScoreEvent( string type, string variant, int points, Vector3 position ) {
	
		// Only configured combo types are scaled; "bonus" and unknown types keep their points
		// apart from normalizing, and only unknown non-bonus types warn.
		ScoreCombo combo = null;
		// Get the Combo
		if( comboLookup[type] != null ) {
			combo = (ScoreCombo)comboLookup[type];
			combo.currentCombo++;

			// Increase the time of this combo type
			float timeAdd = combo.GetTimeIncrease();
			combo.AddTime(timeAdd);
			
			// Add some time to other combo's
			float timeAddOthers = timeAdd * combo.influenceOthers;
			foreach ( ScoreCombo comboOther in combos ) {
				if( comboOther == combo ) continue;
				if( comboOther.currentCombo > 0 ) comboOther.AddTime( timeAddOthers * comboOther.influencedByOthers );
			}
			
			// Build the magnifier
			float magnifier = combo.GetMagnifierSame();
			foreach ( ScoreCombo comboOther in combos ) {
				if( comboOther == combo ) continue;
				if( comboOther.currentCombo > 0 ) magnifier += comboOther.GetMagnifierToOthers() * combo.GetMagnifierFromOthers();
			}
			// Apply an exponential factor
			magnifier = Mathf.Pow(magnifier, combo.magnifierPow);
			
			// Modify the score by magnifier
			points = (int)(points * magnifier);

		} else if( type != "bonus" ) Debug.LogWarning( string.Format("Tried to score an unknown combo type: '{0}'", type) );




		// Normalize the numbers
		if( normalize != 0 ) {
			// Integer division rounds toward zero, so with normalize 50, 147 becomes 100 and
			// anything under 50 becomes 0.
			points /= normalize;
			points *= normalize;
		}



		// Create the actual event
		int currentCombo = (combo == null) ? 0 : combo.currentCombo;
		// Events outside a combo record a chain of 0. The same event object goes into each list,
		// stamped with both clocks.
		DataScoreEvent dsEvent = new DataScoreEvent(type, variant, points, currentCombo, position, scoresLevel.time, scoresGame.time, levelID);
	
		scoresGame.AddEvent(dsEvent);
		scoresLevel.AddEvent(dsEvent);
		if( combo != null ) combo.AddEvent(dsEvent);
		
		return dsEvent;
	}



	public DataScoreEvent Bonus( string name ) {
		if( Global.instance.debug ) Debug.Log("Scoring Bonus: "+name);

		DataScoreBonus bonus = (DataScoreBonus)bonusesLookup[name];
		if( bonus == null ) { Debug.LogWarning("No bonus found: "+name); return null; }
		
		return Bonus(name, bonus.points);
	}

	public DataScoreEvent Bonus( string name, int points ) {
		// Unlike the overload above, an unknown name still scores here and only logs a warning.
		if( bonusesLookup[name] == null ) Debug.LogWarning("Scoring an unknown bonus: "+name);
		
		DataScoreEvent dsEvent = ScoreEvent("bonus", name, points);
		return dsEvent;
	}



	public void Update() {
		// Full Game
		scoresLevel.time += Time.deltaTime;
		scoresGame.time += Time.deltaTime;

		foreach ( ScoreCombo combo in combos ) {
			float last = combo.currentTime;
			combo.currentTime -= Time.deltaTime;
			if( combo.currentTime < 0 ) combo.currentTime = 0;

			// The chain ends only on the frame its timer falls from nonzero to zero, so combos
			// already idle at 0 never resend the message.
			if( !Mathf.Approximately(last, 0) && Mathf.Approximately(combo.currentTime, 0) ) {
				if( manager ) manager.SendMessage("Score_ComboDone", combo, SendMessageOptions.DontRequireReceiver);
				combo.Reset();
			}
		}

		if( debug ) ShowDebug();
	}

	/// <summary>
	/// Every level event's string is followed by "|", including the last one.
	/// </summary>
	public void SendLevelLog() {
		string log = string.Empty;
		foreach( DataScoreEvent dsEvent in scoresLevel.scoreEvents ) {
			log += dsEvent.ToString() + "|";
		}
		
		EvvivanForm form = Evvivan.GetForm();
		form.AddField("gamelogid", Evvivan.instance.gameLogID );
		form.AddField("scorelog", log);
		form.Submit("player_game_log");
	}



	public void ShowDebug() {
		if( !Global.instance.debug ) return;

		DebugWatch.Begin("ScoreKeeper");
		DebugWatch.Add("Score Game", scoresGame.total);
		DebugWatch.Add("Score Level", scoresLevel.total);
		foreach ( ScoreCombo combo in combos ){
			combo.ShowDebug();
		}
		DebugWatch.End();
		
		scoresGame.ShowDebug("ScoreKeeper Game");
		scoresLevel.ShowDebug("ScoreKeeper Level");
	}



	public void _NewGame( MessageNewGame msg ) {
		NewGame();
	}
	
	public void _NewLevel( MessageNewLevel msg ) {
		NewLevel();
	}
	

}
