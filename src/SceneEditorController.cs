/*
 * Lets the player choose one of their own levels to edit, or create a new one. Start asks webTalk
 * for the "me" level list, waits for it, then copies it and opens the list window. Clicking a
 * level loads it fully before FlowEditor runs. "Create New Level" asks for a name first, then
 * builds a blank LevelData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SceneEditorController : MonoBehaviour 
{
	public bool loading;					// Will need to wait for web requests to finish
	
	public LevelData[] levels;				// Array of levels available to edit
	
	/// <summary>
	/// Chooses the window: 0 draws nothing, 1 is the level list, 2 is the name prompt.
	/// </summary>
	public int show;
	
	private string newLevelName;
	private Vector2 scrollPosition;
	private Rect winRect;
	
	
	public SceneEditorController ()
	{
		scrollPosition = Vector2.zero;
	}
	
	public IEnumerator Start ()
	{
		loading = true;
		// Load my levels
		Globals.webTalk.StartCoroutine(Globals.webTalk.LevelsGetList("me"));
		
		// Polled once per frame with no timeout; the list is read only after webTalk clears this
		// flag.
		while (Globals.webTalk.levelListLoading)
			yield return null;
	
		levels = Globals.webTalk.levelList;
		loading = false;
		show = 1;
		// The window rect is set only after loading, while show is still 0 and nothing is drawn.
		winRect = Helpers.RectCentered(340, 440);
	}
	
	public IEnumerator ClickLevel(int id)
	{
		// An id of -1 means "create new" and opens the name prompt.
		if (id > -1)
		{
			Globals.game.currentEditorLevel = levels[id];
			
			loading = true;	
			Globals.webTalk.StartCoroutine(Globals.webTalk.LevelLoad(levels[id]));
			
			// Waits for the LevelLoad coroutine to mark this level loaded; meanwhile loading makes
			// the list show "Loading...".
			while (! levels[id].fullyLoaded)
				yield return null;
				
			Globals.game.FlowEditor();
		}
		else
		{
			// Get name
			newLevelName = "New Level";
			show = 2;
		}
	}
	
	public void CreateNewLevel ()
	{
		LevelData ld 		= new LevelData();
		ld.title 			= newLevelName;
		ld.id 				= -1;
		ld.status 			= 0;
		ld.data 			= string.Empty;
		ld.authorHash		= Globals.webTalk.playerHash;
		// The author fields come from the player currently signed in through webTalk.
		ld.authorName		= Globals.webTalk.playerName;
		
		Globals.game.currentEditorLevel = ld;
		
		Globals.game.FlowEditor();
	}
	
	public void OnGUI ()
	{
		GUI.skin = Global.instance.defaultSkin;
		winRect.x = Screen.width  / 2 - winRect.width  / 2;
		winRect.y = Screen.height / 2 - winRect.height / 2;
		
		switch (show)
		{
			case 1:
				winRect = GUILayout.Window(0, winRect, GUILevelSelect, "Splume Level Editor");
				break;
			case 2:
				// The name prompt uses a shorter window than the list's 440.
				winRect.height = 245;
				winRect = GUILayout.Window(0, winRect, GUIGetName, "Enter Level Name", GUILayout.Width(340));
				break;
		}
	}
	
	public void GUIGetName (int winID)
	{
		GUILayout.Label("Name your new level:");
		// Names are limited to 24 characters.
		newLevelName = GUILayout.TextField(newLevelName, 24);
		if (GUILayout.Button("Save Name"))
			CreateNewLevel();
			
		GUILayout.BeginVertical("box", GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
			GUILayout.Label("Enter a name to start editing your new level.  Don't worry, you can always change it later.");
		GUILayout.EndVertical();
	}
	
	public void GUILevelSelect (int winID) 
	{
		GUILayout.Space(2);
		
		if (loading)
			GUILayout.Label("Loading...");
		else if (levels != null) 
		{
			if (GUILayout.Button("Create New Level"))
				StartCoroutine(ClickLevel(-1));
			
		    GUILayout.Label("Edit existing levels:");
	        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
	        for (int i = 0; i < levels.Length; i++)
	        {
				LevelData ld = levels[i];
	            // i is passed when the button is clicked, so each coroutine gets its own index.
	            if (GUILayout.Button(new GUIContent(" " + ld.title, ld.screenshot80), GlobalGUI.instance.styleButtonLeft))
					StartCoroutine(ClickLevel(i));
			}
			
	        GUILayout.EndScrollView(); 
		}
		else if (levels == null)
			GUILayout.Label("Level load error!\n\nTry again later...\n(Are you still connected to the web?)");
			
		GUILayout.Space(5);
		
	    if (GUILayout.Button ("Back to Title"))
	    	Globals.game.FlowTitle();
	}
}
