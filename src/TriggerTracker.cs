/*
 * Tracks colliders overlapping this trigger, adding them on enter (skipping triggers when
 * ignoreTriggers is set) and removing them on exit. GetCount skips colliders that have since been
 * destroyed.
 */
using UnityEngine; 
using System.Collections;

[System.Serializable]
public class TriggerTracker : MonoBehaviour {
	public bool ignoreTriggers = true;

	private ArrayList objectsInside = new ArrayList();

	public int GetCount() {
		int count = 0;
		foreach( Collider other in objectsInside ) {
			if( other ) count++;
		}

		return count;
	}

	
	public void OnTriggerEnter( Collider other ) {
		if( ignoreTriggers && other.isTrigger ) return;

		objectsInside.Add(other);
	}
	
	
	public void OnTriggerExit( Collider other ) {
		objectsInside.Remove(other);
	}
}
