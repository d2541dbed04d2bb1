/*
 * Orders ScoreDisplay entries by rawValue using the difference cast to int, so gaps under 1, such
 * as 3.4 against 3.0, compare as equal.
 */
using System.Collections;

[System.Serializable]
public class SortScoreDisplayValue : IComparer {
	private bool ascending;
	
	public SortScoreDisplayValue ( bool ascending ) {
		this.ascending = ascending;
	}
	
	public virtual int Compare( object a, object b ) {
		ScoreDisplay sda = (ScoreDisplay)a;
		ScoreDisplay sdb = (ScoreDisplay)b;
		if( ascending ) return (int)(sda.rawValue - sdb.rawValue);
		else return (int)(sdb.rawValue - sda.rawValue);
	}
}
