/*
 * Shows an end-of-level summary window. LevelWin enables the component and raises the window's
 * alpha from 0 to 1 over about one second, then allows the next-level button. OnGUI draws the
 * window on every GUI pass at that alpha, and MakeWinWindow fills it from the shared score object.
 * User-made levels skip the whole sequence.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class DisplayWinDefault : MonoBehaviour
{
    public GUIStyle styleWin;
    public float speed;
    /// <summary>
    /// Stays false until the fade finishes, so the next-level button cannot be pressed while the
    /// window is still fading in.
    /// </summary>
    bool showButtons;
    /// <summary>
    /// Serves both as fade progress and as the GUI alpha, ranging from 0 to 1.
    /// </summary>
    float fade;
    bool stopped;
    Rect winRect;
    
    public DisplayWinDefault()
    {
        this.speed = 1;
        this.showButtons = false;
        this.fade = 0;
        this.stopped = false;
    }
    
    public virtual IEnumerator LevelWin()
    {
        // For user levels the coroutine ends before it enables the component, so no window
        // appears.
        if (GameLevel.instance.userLevel)
        {
            yield break;
        }
        // Enabling the behaviour lets Unity start calling OnGUI, which draws the window.
        this.enabled = true;
        this.fade = 0;
        this.winRect = Helpers.RectCentered(250, 350);
        while (!this.stopped && (this.fade < 1))
        {
            // Fade grows by elapsed seconds, so at 60 frames per second it takes about 60 frames
            // to go from 0 to 1.
            this.fade = this.fade + Time.deltaTime * 1;
            yield return null;
        }
        // Clamps the last frame's overshoot; for example, 0.99 + 0.02 would otherwise leave 1.01.
        this.fade = 1;
        this.showButtons = true;
    }
    
    public virtual void OnGUI()
    {
        GUI.skin = Global.instance.defaultSkin;
        // Color is a struct, so GUI.color is copied, changed and written back; its alpha applies
        // to everything drawn after it, including the window.
        Color color = GUI.color;
        color.a = this.fade;
        GUI.color = color;
        // The window is recentred on every pass, so it follows screen-size changes and any drag is
        // undone; for example, a 1920-pixel-wide screen and a 250-pixel window give x = 960 − 125
        // = 835.
        this.winRect.x = Screen.width / 2 - this.winRect.width / 2;
        this.winRect.y = Screen.height / 2 - this.winRect.height / 2;
        this.winRect = GUILayout.Window(0, this.winRect, new GUI.WindowFunction(this.MakeWinWindow), "Level Cleared!", new GUILayoutOption[] {GUILayout.Width(250)});
    }
    
    public virtual void MakeWinWindow(int winID)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Level:", new GUILayoutOption[] {GUILayout.Width(85)});
        GUILayout.Label(Application.loadedLevelName, new GUILayoutOption[] {GUILayout.Width(200)});
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Total Score:", new GUILayoutOption[] {GUILayout.Width(85)});
        // The {0:#,0} format writes whole numbers with group separators; for example, 1234567
        // becomes 1,234,567 under an English culture.
        GUILayout.Label(string.Format("{0:#,0}", Globals.score.scoreTotal), new GUILayoutOption[] {GUILayout.Width(200)});
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Level Score:", new GUILayoutOption[] {GUILayout.Width(85)});
        GUILayout.Label(string.Format("{0:#,0}", Globals.score.scoreLevel), new GUILayoutOption[] {GUILayout.Width(200)});
        GUILayout.EndHorizontal();
        // One row per scoring event type, showing its total and how many times it happened; each
        // value in events must be a ScoreTrack or the cast throws.
        foreach (string key in Globals.score.events.Keys)
        {
            ScoreTrack track = (ScoreTrack)Globals.score.events[key];
            GUILayout.BeginHorizontal();
            GUILayout.Label(track.type + ":", new GUILayoutOption[] {GUILayout.Width(85)});
            GUILayout.Label(string.Format("{0:#,0} ({1} times)", track.score, track.count), new GUILayoutOption[] {GUILayout.Width(200)});
            GUILayout.EndHorizontal();
        }
        foreach (string note in Globals.score.notes.Keys)
        {
            // Values in notes are unboxed as int, so any other stored type throws here.
            int count = (int)Globals.score.notes[note];
            GUILayout.BeginHorizontal();
            GUILayout.Label(note + ":", new GUILayoutOption[] {GUILayout.Width(85)});
            GUILayout.Label(string.Empty + count, new GUILayoutOption[] {GUILayout.Width(200)});
            GUILayout.EndHorizontal();
        }
        GUILayout.FlexibleSpace();
        // Because of the short-circuit, the button is not even laid out before showButtons is set.
        if (this.showButtons && GUILayout.Button("Play Next Level", new GUILayoutOption[] {}))
        {
            Globals.game.FlowNextLevel();
        }
    }
    
    public virtual void Main()
    {
    }
}
