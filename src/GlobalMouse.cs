/*
 * Keeps a virtual cursor for when the real one is locked: mouse axis deltas, scaled by 25, move a
 * position clamped to the screen, and the transform follows it in viewport units so its GUI
 * texture is drawn there. Lock changes are found by comparing with the previous frame, turning the
 * texture on at lock and off at unlock.
 */
using UnityEngine;
using System;

[Serializable]
public class GlobalMouse : MonoBehaviour {
	private bool wasLocked = false;
	
	private Vector3 fakePosition;
	
	public Vector3 mousePosition;

	public void Update(){
		if( Input.GetKeyDown("escape"))
			Screen.lockCursor = false;
		
		if( !Screen.lockCursor && wasLocked){
			wasLocked = false;
			DidUnlockCursor();
		}
		
		if( Screen.lockCursor && !wasLocked){
			wasLocked = true;	
			DidLockCursor();
		}
		
		// Get Fake Mouse coordinates
		fakePosition.x = fakePosition.x + Input.GetAxis("Mouse X") * 25;
		fakePosition.y = fakePosition.y + Input.GetAxis("Mouse Y") * 25;
		
		fakePosition.x = Mathf.Clamp(fakePosition.x, 0, Screen.width );
		fakePosition.y = Mathf.Clamp(fakePosition.y, 0, Screen.height );
		
		// Store mouse pos in GUI coords
		Vector3 pos = this.transform.position;
		// The 16-pixel offset shifts the texture; on an 800-wide screen, x 416 gives 0.5.
		pos.x = (fakePosition.x-16) / Screen.width;
		this.transform.position = pos;
		pos = this.transform.position;
		pos.y = (fakePosition.y-16) / Screen.height;
		this.transform.position = pos;
		
		// Callers get the virtual position while locked and the real mouse position otherwise.
		mousePosition = Screen.lockCursor ? fakePosition : Input.mousePosition;
	}
	
	public void LockOn (){
		if( Global.use.build == EnumBuildTarget.Shockwave )
			return;
		
    	if( Screen.lockCursor)
			return;
		
		// Starting the virtual cursor at the real one keeps it from jumping when the lock begins.
		fakePosition = Input.mousePosition;
		
		Screen.lockCursor = true;
	}
	
	public void DidLockCursor() {
   		this.guiTexture.enabled = true;
	}
	
	public void DidUnlockCursor() {
   		this.guiTexture.enabled = false;
	}
	
	public void OnMouseDown(){
		Screen.lockCursor = true;
	}
}
