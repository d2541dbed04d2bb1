using UnityEngine;

// Wrapper for level data with fake pointers
[System.Serializable]
public class LevelData {
	
	// import/export variables
	public string title;			// filename
	/// <summary>
	/// This stays "#notloaded" until real contents are assigned. fullyLoaded tracks whether it has
	/// been unpacked.
	/// </summary>
	public string data;			// contents of the file
	
	// unpacked data
	public bool fullyLoaded = false;
	public int status;
	
	// cloudy info
	public int id = -1;
	public string authorHash;
	public string authorName;
	public Texture2D screenshot80;
	public float ratingAvg;
	public int ratingVotes;
	
	public LevelData() {
		id = -1;
		status = 0;
		title = "New Level";
		data = "#notloaded";
		fullyLoaded = false;
	}
}
