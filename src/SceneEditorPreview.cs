/*
 * Marks the level as an editor preview and returns to the editor by the space key or a toolbar
 * button at the bottom-left. The flag also stops PlayerFire from locking the mouse on a click.
 */
using UnityEngine;

[System.Serializable]
public class SceneEditorPreview : MonoBehaviour 
{
	public void Awake ()
	{
		GameLevel.instance.inEditorPreview = true;
	}
	
	public void Update()
	{
		if (Input.GetKeyDown("space"))
			Globals.game.FlowEditor();
	}
	
	public void OnGUI () 
	{
		GUI.skin = Global.instance.defaultSkin;
		
		GUILayout.BeginArea(new Rect(0, Screen.height - 25, 110, 25));
		    if (GUILayout.Button ("Return To Editor", "toolbarbutton"))
			{
				// Only the button path unlocks the cursor before going back.
				Screen.lockCursor = false;
		        Globals.game.FlowEditor();
			}
		GUILayout.EndArea();
	}
}
