/*
 * Keeps a bounded history of editor board snapshots, each made of one EditorBall.ToString line per
 * ball. pointer sits one past the newest state: saveState writes there and clears later slots,
 * while undo and redo move it and rebuild the board through loadState.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class UndoManager {
	
	private int pointer;
	private string[] saveStates;
	
	/// <summary>
	/// Records the current board as state 0, so EditManager.instance must already hold its ball
	/// list.
	/// </summary>
	public UndoManager (int numStates) {
		pointer = 0;
		saveStates = new string[numStates];
		this.saveState();
	}
	
	public void saveState () {
		// shift out the array
		if (pointer >= saveStates.Length) {
			// When full, entries shift down one slot, dropping the oldest, and pointer steps back
			// to the freed last slot.
			string[] copyState = saveStates;
			for (int i = 1; i < saveStates.Length; i++) {
				copyState[i - 1] = saveStates[i];
			}
			saveStates = copyState;
			
			pointer--;
		}
		saveStates[pointer] = "";
		foreach (EditorBall ball in EditManager.instance.ballList) {
			saveStates[pointer] += ball.ToString() + "\n";
		}
		
		// reset all iterators after this point
		for (int i = pointer + 1; i < saveStates.Length; i++) {
			// A new save discards any redo states past it.
			saveStates[i] = null;
		}
		
		pointer++;
	}
	
	/// <summary>
	/// The current board is at pointer-1, so the previous one is at pointer-2: with pointer 2,
	/// state 0 loads and pointer becomes 1. At pointer 1, loadState(-1) does nothing and the clamp
	/// keeps pointer at 1.
	/// </summary>
	public void undo () {
		// reset to the previous state
		this.loadState(pointer-2);
		pointer = Mathf.Clamp (pointer - 1, 1, pointer);
	}
	
	public void redo () {
		// Redo proceeds only when a state exists at pointer, and saveState clears that slot on
		// every new save.
		if (pointer < saveStates.Length && saveStates[pointer] != null) {
			// reset to the previous state
			this.loadState(pointer);
			pointer = Mathf.Clamp (pointer + 1, pointer, saveStates.Length);
		}
	}
	
	public void loadState(int stateNum) {
		// Out-of-range or cleared slots are ignored, and the trailing newline gives an empty last
		// entry that the loop skips.
		if (stateNum >= 0 && stateNum < saveStates.Length && saveStates[stateNum] != null) {
			// clear out the existing level, because we're loading from the start
			string[] stateBalls = saveStates[stateNum].Split("\n"[0]);
			EditManager.instance.clearLevel();
			
			string[] l; // for iterating below
			foreach (string state in stateBalls) {
				if (state != string.Empty) {
					l = state.Split("\t"[0]);
					
					// create the ball at the right place
					EditManager.instance.nextBall.id = int.Parse(l[0], CultureInfo.InvariantCulture.NumberFormat);
					EditManager.instance.nextBall.color = int.Parse(l[1], CultureInfo.InvariantCulture.NumberFormat);
					EditManager.instance.nextBall.style = int.Parse(l[2], CultureInfo.InvariantCulture.NumberFormat);
					EditManager.instance.nextBall.styleChanged = true;
					EditManager.instance.nextBall.colorChanged = true;
					EditManager.instance.nextBall.initialVelocity = new Vector3(float.Parse(l[3], CultureInfo.InvariantCulture.NumberFormat),float.Parse(l[4], CultureInfo.InvariantCulture.NumberFormat), 0);
					
					
					// apply transform and add it to the level
					EditManager.instance.nextBall.transform.rotation = new Quaternion(float.Parse(l[7], CultureInfo.InvariantCulture.NumberFormat), float.Parse(l[8], CultureInfo.InvariantCulture.NumberFormat), float.Parse(l[9], CultureInfo.InvariantCulture.NumberFormat), float.Parse(l[10], CultureInfo.InvariantCulture.NumberFormat));
					EditManager.instance.nextBall.transform.localScale = float.Parse(l[11], CultureInfo.InvariantCulture.NumberFormat)*Vector3.one;
					EditManager.instance.addBall(new Vector3(float.Parse(l[5], CultureInfo.InvariantCulture.NumberFormat), float.Parse(l[6], CultureInfo.InvariantCulture.NumberFormat), 0));
				}
			}
		}
	}
}
