/*
 * Shows a centered "You Win!" window at the end of the campaign. On Start it runs
 * EvvivanAchievements' Did coroutine with 56. The build target chooses both the message and where
 * OK leads: high scores for Evvivan builds, the title screen for all others.
 */
using UnityEngine;

[System.Serializable]
public class SceneCampaignWin : MonoBehaviour 
{	
	private Rect winRect;
	
	public void Awake()
	{
		winRect = Helpers.RectCentered(270, 250);
	}
	
	public void Start()
	{
		// The coroutine runs on the achievements object, so it is not tied to this scene object's
		// lifetime.
		EvvivanAchievements.instance.StartCoroutine(EvvivanAchievements.instance.Did(56));
	}
	
	public void OnGUI () 
	{
		GUI.skin = Global.instance.defaultSkin;
		// The window's returned rect is stored so that a drag by the player persists between
		// frames.
		winRect = GUILayout.Window(0, winRect, MakeWinWindow, "You Win!");
	}

	public void MakeWinWindow (int winID) 
	{
		GUILayout.Label("You are the ultimate champion!");
		// Evvivan builds point to the level editor and go on to high scores; others suggest
		// Survival Mode and return to the title.
		if (Global.use.build == EnumBuildTarget.Evvivan)
			GUILayout.Label("We'll be honest:  We're impressed.  I guess we need to make " + "some more levels!  In the meantime, though, you can make levels yourself.  " + "Give the level editor a try!");
		else
			GUILayout.Label("We'll be honest:  We're impressed.  I guess we need to make harder levels!  In the meantime, though, why \tdon't you go and try Survival Mode?  That goes on forever!");
			
		GUILayout.FlexibleSpace();
		
	    if (GUILayout.Button ("OK"))
		{
			if (Global.use.build == EnumBuildTarget.Evvivan)
	        	Globals.game.FlowHighScores();
			else
				Globals.game.FlowTitle();
		}
	}
}
