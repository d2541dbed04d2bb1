/// <summary>
/// Draws the play menu with immediate-mode GUI. The show field picks the window OnGUI draws. Start
/// sets it to 1, the mode window. There the campaign button switches to 2, the campaign level list,
/// and the survival button leaves through Globals.game. The level list unlocks entries up to the
/// profile's stored maximum and hands the chosen index to the campaign flow.
/// </summary>
[System.Serializable]
public class ScenePlayLevel : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// 1 draws the mode window, 2 the campaign list; any other value draws nothing.
    /// </summary>
    public int show;
    public int mode;
    public UnityEngine.Texture iconCampaign;
    public UnityEngine.Texture iconSurvival;
    private UnityEngine.Vector2 scrollPosition = UnityEngine.Vector2.zero;
    private UnityEngine.Rect winRect;
    public void Start()
    {
        show = 1;
    }
    public void OnGUI()
    {
        UnityEngine.GUI.skin = Global.instance.defaultSkin;
        switch (show)
        {
            case 1:
                // The rectangle is rebuilt every frame at the horizontal centre, with its centre
                // at 65% of screen height, so a dragged position is not kept.
                winRect = new UnityEngine.Rect((UnityEngine.Screen.width * 0.5f)-275, (UnityEngine.Screen.height * 0.65f)-120, 550, 240);
                winRect = UnityEngine.GUILayout.Window(0, winRect, GUIModeSelect, "Select Mode");
                break;
                
            case 2:
                winRect = new UnityEngine.Rect((UnityEngine.Screen.width * 0.5f) - 142.5f, UnityEngine.Screen.height - 290.0f, 295, 290);
                winRect = UnityEngine.GUILayout.Window(0, winRect, GUICampaignLevels, "Select Start Level");
                break;
        }
    }
    public void GUIModeSelect(int winID)
    {
        UnityEngine.GUILayout.BeginHorizontal();
        if (UnityEngine.GUILayout.Button(new UnityEngine.GUIContent(iconCampaign,
            "A complete series of levels.  Variety is the spice of life!")))
        {
            show = 2;
        }
        if (UnityEngine.GUILayout.Button(new UnityEngine.GUIContent(iconSurvival,
            "How long can you survive?  Be careful, this is hard!")))
        {
            Globals.game.FlowGameSurvival();
        }
        UnityEngine.GUILayout.EndHorizontal();
        UnityEngine.GUILayout.BeginVertical("box");
        // GUI.tooltip holds the tooltip of the control under the mouse, so this box shows the
        // hovered mode's description.
        UnityEngine.GUILayout.Label(UnityEngine.GUI.tooltip);
        UnityEngine.GUILayout.EndVertical();
    }
    public void GUICampaignLevels(int winID)
    {
        UnityEngine.GUILayout.Space(2);
        scrollPosition = UnityEngine.GUILayout.BeginScrollView(scrollPosition);
        // Read every GUI pass; a missing key gives 0, which leaves only the first level open.
        int maxEverLevel = Evvivan.instance.profile.GetInt("maxCampaign", 0);
        for (int i = 0; i < Globals.game.levelsCampaign.Length; i++)
        {
            // Indices up to the stored maximum are playable: for example, maxCampaign 2 opens
            // indices 0 to 2, labelled Levels 1 to 3, and the rest show as LOCKED labels.
            if (maxEverLevel >= i)
            {
                string preText = "Level " + (i + 1) + ": ";
                if (UnityEngine.GUILayout.Button(preText + Globals.game.levelsCampaign[i], GlobalGUI.instance.styleButtonLeft))
                {
                    Globals.game.FlowLevelCampaign(i);
                }
            }
            else
            {
                UnityEngine.GUILayout.Label("Level " + (i + 1) + ": LOCKED", GlobalGUI.instance.styleButtonLeftDisabled);
            }
        }
        UnityEngine.GUILayout.EndScrollView();
        UnityEngine.GUILayout.Space(5);
        if (UnityEngine.GUILayout.Button("Back to Title"))
        {
            Globals.game.FlowTitle();
        }
    }
	public void Main()
	{
	}
}
