/*
 * Collects ScoreDisplay entries in an ArrayList and rebuilds the displays array after every add,
 * sort or shuffle, so displays shows the current order. total sums each added rawValue and is not
 * changed by reordering.
 */
using System.Collections;

[System.Serializable]
public class ScoreDisplayList {
	public ScoreDisplay[] displays;
	public ArrayList array;
	public float total;

	public ScoreDisplayList() {
		displays = new ScoreDisplay[0];
		array = new ArrayList();
		total = 0;
	}

	public void Add( ScoreDisplay display ) {
		array.Add(display);
		BakeArray();
		total += display.rawValue;
	}

	private void BakeArray() {
		displays = (ScoreDisplay[])array.ToArray(typeof(ScoreDisplay));
	}

	public void SortByValue( bool ascending ) {
		array.Sort( new SortScoreDisplayValue(ascending) );
		BakeArray();
	}

	/// <summary>
	/// By default values sort highest first and names sort ascending.
	/// </summary>
	public void SortByValue() {
		SortByValue(false);
	}

	public void SortByName( bool ascending ) {
		array.Sort( new SortScoreDisplayName(ascending) );
		BakeArray();
	}

	public void SortByName() {
		SortByName(true);
	}

	public void Shuffle() {
		Helpers.ShuffleArrayList(array);
		BakeArray();
	}

}
