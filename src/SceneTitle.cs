/// <summary>
/// Draws the title screen. Start turns debug on for a profile whose hash is "debug" and starts a
/// new-game coroutine when isFirstLoad is set. It then opens the main menu (show 2). OnGUI docks
/// the window at the bottom centre every frame and draws either the main menu or the player info
/// panel (show 3), plus a version label. Menu buttons hand off to Globals.game flow methods. The
/// Evvivan build adds high scores, user levels, the editor, player info and user switching.
/// </summary>
[System.Serializable]
public class SceneTitle : UnityEngine.MonoBehaviour
{
    public int show = 0;
    public string loginName = "Player";
    public string loginPassword = string.Empty;
    public string loginEmail = string.Empty;
    public bool loginClick = false;
    private bool isFirstLoad = true;
    private UnityEngine.Rect winRect;
    public void Start()
    {
        if (Evvivan.instance.profile.hash == "debug") { Global.instance.debug = true; }
        // Started on Evvivan.instance, so the coroutine runs on that object rather than on this
        // component.
        if (isFirstLoad) { Evvivan.instance.StartCoroutine_Auto(Evvivan.instance.NewGame()); }
        isFirstLoad = false;
        show = 2;
        // Only the size is used from here on; OnGUI overwrites x and y every frame.
        winRect = Helpers.RectCentered(290, 240);
    }
    public void OnGUI()
    {
        UnityEngine.GUI.skin = Global.instance.defaultSkin;
        // Centres the window and rests its bottom on the screen edge: for a 600-pixel-high screen
        // and a height of 240, y becomes 360.
        winRect.x = (UnityEngine.Screen.width / 2) - (winRect.width / 2);
        winRect.y = UnityEngine.Screen.height - winRect.height;
        switch (show)
        {
            case 2:
                winRect = UnityEngine.GUILayout.Window(0, winRect, GUIMainMenu, "Main Menu", UnityEngine.GUILayout.Width(290));
                break;
                
            case 3:
                winRect = UnityEngine.GUILayout.Window(0, winRect, GUIPlayerInfo, "Your Info", UnityEngine.GUILayout.Width(240));
                break;
        }
        // Drawn outside any window, so it appears at the screen's top-left corner.
        UnityEngine.GUILayout.Label("Version " + Global.use.gameVersion);
    }
    public void GUIMainMenu(int winID)
    {
        UnityEngine.GUILayout.BeginVertical("box", UnityEngine.GUILayout.ExpandWidth(true), UnityEngine.GUILayout.ExpandHeight(true));
        UnityEngine.GUILayout.Label("Hello " + Evvivan.instance.profile.name + "!\n\nWelcome to Splume!  Enjoy your stay.");
        if (Global.use.build == EnumBuildTarget.Shockwave)
        {
            UnityEngine.GUILayout.Label("Hint: Press S to mute the sound.");
        }
        UnityEngine.GUILayout.EndVertical();
        if (UnityEngine.GUILayout.Button("Play Game"))
        {
            Globals.game.FlowNewGame();
        }
        // High scores, user levels, the editor and changing user exist only in the Evvivan build.
        if (Global.use.build == EnumBuildTarget.Evvivan)
        {
            if (UnityEngine.GUILayout.Button("High Scores"))
            {
                Globals.game.FlowHighScores();
            }
            if (UnityEngine.GUILayout.Button("User Levels"))
            {
                Globals.game.FlowUserSelect();
            }
            // Guests get a disabled-style label in place of the editor button.
            if (!(Evvivan.instance.profile.guest))
            {
                if (UnityEngine.GUILayout.Button("Level Editor"))
                {
                    Globals.game.FlowEditSelect();
                }
            }
            else
            {
                UnityEngine.GUILayout.Label("Level Editor", GlobalGUI.instance.styleButtonDisabled);
            }
        }
        if (UnityEngine.GUILayout.Button("Credits"))
        {
            Globals.game.FlowCredits();
        }
        if (Global.use.build == EnumBuildTarget.Evvivan)
        {
            // Takes effect on the next OnGUI, which then draws the info panel.
            if (UnityEngine.GUILayout.Button("Your Info")) { show = 3; }
            if (UnityEngine.GUILayout.Button("Change User"))
            {
                // The flag is set before the Loading scene is requested, so it is already in place
                // when that scene starts.
                EvvivanLogin.forceLogout = true;
                UnityEngine.Application.LoadLevel((int)Levels.Loading);
            }
        }
    }
    public void GUIPlayerInfo(int winID)
    {
        UnityEngine.GUILayout.BeginVertical("box", UnityEngine.GUILayout.ExpandWidth(true), UnityEngine.GUILayout.ExpandHeight(true));
        UnityEngine.GUILayout.Label("Your details:");
        UnityEngine.GUILayout.EndVertical();
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label("Name:", UnityEngine.GUILayout.Width(50));
        UnityEngine.GUILayout.Label(Evvivan.instance.profile.name);
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.BeginHorizontal();
        UnityEngine.GUILayout.Label("Email:", UnityEngine.GUILayout.Width(50));
        UnityEngine.GUILayout.Label(Evvivan.instance.profile.email);
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.Label("Player ID (for support emails):");
        UnityEngine.GUILayout.Label(Evvivan.instance.profile.hash, "textfield");
        // Returns to the main menu window.
        if (UnityEngine.GUILayout.Button("Close")) { show = 2; }
    }
	public void Main()
	{
	}
}
