/*
 * Orders ScoreDisplay entries by name with string CompareTo, swapping the operands for descending
 * order.
 */
using System.Collections;

[System.Serializable]
public class SortScoreDisplayName : IComparer {
	private bool ascending;
	
	public SortScoreDisplayName ( bool ascending ) {
		this.ascending = ascending;
	}
	
	public virtual int Compare( object a, object b ) {
		ScoreDisplay sda = (ScoreDisplay)a;
		ScoreDisplay sdb = (ScoreDisplay)b;
		if( ascending ) return sda.name.CompareTo(sdb.name);
		else return sdb.name.CompareTo(sda.name);
	}
}
