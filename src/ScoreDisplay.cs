/*
 * Pairs a raw score with an internal name, a display label and a formatted string. Every
 * constructor goes through Initialize, which stores the fields and then calls FormatScore.
 */
using UnityEngine;


[System.Serializable]
public class ScoreDisplay {
	public float rawValue;
	public string score;
	public string name; // Internal Name
	public string text; // Display Name
	
	public ScoreDisplay( float value, string name, string text, ScoreDisplayFormat format ) {
		Initialize(value, name, text, format);
	}
	
	public ScoreDisplay( float value, string name ) {
		Initialize(value, name, string.Empty, ScoreDisplayFormat.Default);
	}
	
	public ScoreDisplay( float value, string name, string text ) {
		Initialize(value, name, text, ScoreDisplayFormat.Default);
	}
	
	
	
	private void Initialize( float value, string name, string text, ScoreDisplayFormat format ) {
		rawValue = value;

		this.name = name;
		this.text = text;
		
		FormatScore(format);
	}
	
	public void FormatScore( ScoreDisplayFormat format ) {
		// Default is treated as comma grouping, so 1234567 becomes "1,234,567". Percent multiplies
		// by 100, so 0.125 becomes "12.50%". A format with no case leaves score unchanged.
		if( format == ScoreDisplayFormat.Default ) format = ScoreDisplayFormat.Commas;
		switch( format ) {
			case ScoreDisplayFormat.Commas:
				score = string.Format("{0:#,0}", rawValue);
				break;
			case ScoreDisplayFormat.Money:
				score = Helpers.FormatMoney(rawValue);
				break;
			case ScoreDisplayFormat.Time:
				score = Helpers.FormatTime(rawValue);
				break;
			case ScoreDisplayFormat.Percent:
				score = string.Format("{0:0.00}%", rawValue * 100);
				break;
		}
	}

}
