/*
 * Lists user-made levels and starts the one clicked. Start requests the list from Globals.webTalk,
 * polls its levelListLoading flag each frame, then copies levelList and opens the window.
 * ClickLevel makes the chosen level the current editor level, starts its load, and waits for
 * fullyLoaded before moving to user play. The window shows loading text, the level list with
 * ratings and thumbnails, or an error when no list arrived.
 */
using System.Collections;
[System.Serializable]
public class SceneUserLevels : UnityEngine.MonoBehaviour
{
    public bool loading = false;
    public LevelData[] levels = null;
    public int show = 0;
    private string newLevelName;
    private UnityEngine.Vector2 scrollPosition = UnityEngine.Vector2.zero;
    private UnityEngine.Rect winRect;
    public IEnumerator Start()
    {
        // Resets time scale so time runs normally in this scene, whatever value the previous scene
        // left.
        UnityEngine.Time.timeScale = 1;
        yield return null;
        loading = true;
        Globals.webTalk.StartCoroutine(Globals.webTalk.LevelsGetList("all"));
        while (Globals.webTalk.levelListLoading)
        {
            yield return null;
        }
        // A null list here is reported by GUILevelSelect as a load error.
        levels = Globals.webTalk.levelList;
        loading = false;
        // Until this point show is 0, so OnGUI draws nothing while the list loads.
        show = 1;
        winRect = Helpers.RectCentered(340, 440);
        yield break;
    }
    /// <summary>
    /// id indexes levels; a negative id does nothing.
    /// </summary>
    public IEnumerator ClickLevel(int id)
    {
        if (id > -1)
        {
            Globals.game.currentEditorLevel = levels[id];
            // Makes the window show Loading... in place of the list, so no other level can be
            // clicked meanwhile.
            loading = true;
            Globals.webTalk.StartCoroutine(Globals.webTalk.LevelLoad(levels[id]));
            // Polls once per frame; the flow moves on only once the level reports fullyLoaded.
            while (!(levels[id].fullyLoaded))
            {
                yield return null;
            }
            Globals.game.FlowUserPlay();
        }
        yield break;
    }
    public void OnGUI()
    {
        UnityEngine.GUI.skin = Global.instance.defaultSkin;
        winRect.x = (UnityEngine.Screen.width / 2) - (winRect.width / 2);
        winRect.y = (UnityEngine.Screen.height / 2) - (winRect.height / 2);
        switch (show)
        {
            case 1:
                winRect = UnityEngine.GUILayout.Window(0, winRect, GUILevelSelect, "User-Made Levels");
                break;
        }
    }
    public void GUILevelSelect(int winID)
    {
        UnityEngine.GUILayout.Space(2);
        if (loading)
        {
            UnityEngine.GUILayout.Label("Loading...");
        }
        else if (levels != null)
        {
            scrollPosition = UnityEngine.GUILayout.BeginScrollView(scrollPosition);
            for (int i = 0; i < levels.Length; i++)
            {
                // For example, rating 3.46 with 12 votes prints "3.5 stars (12 votes)"; the
                // {2:#.#} format prints an average of 0 as an empty string.
                if (UnityEngine.GUILayout.Button(new UnityEngine.GUIContent(string.Format("{0}\n  By {1}\n  {2:#.#} stars ({3} votes)", " " + levels[i].title, levels[i].authorName, levels[i].ratingAvg, levels[i].ratingVotes), levels[i].screenshot80), GlobalGUI.instance.styleButtonLeft))
                {
                    StartCoroutine(ClickLevel(i));
                }
            }
            UnityEngine.GUILayout.EndScrollView();
        }else if (levels == null){
            UnityEngine.GUILayout.Label("Level load error!\n\nTry again later...\n(Are you still connected to the web?)");
        }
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
