/*
 * Drives the level editor through scripted Session commands, as a user would, and checks both the
 * rendered screen text and the editor state held by EditManager.instance. Each test starts a fresh
 * session through NewLevel, which opens the editor, creates and names a level, and leaves the help
 * panel open for the test to close. Balls are placed with aim, press and unpress commands and
 * found again by their x position through At. Because of that lookup, the tests keep every ball at
 * a distinct x. The assertions read the ball list, the next ball and the undo manager straight
 * from the editor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EditorTests
	{
		/// <summary>
		/// Each test reads the single editor instance, which belongs to the session booted most
		/// recently.
		/// </summary>
		static EditManager Edit { get { return EditManager.instance; } }
		/// <summary>
		/// Returns the first ball whose x lies within 0.3 of the given x. First throws when no ball
		/// matches, so a ball that has moved or was never placed makes the test fail at once. For
		/// example, after a drag from -2 to -1, At(-1) finds the moved ball.
		/// </summary>
		static EditorBall At(float x) { return Edit.ballList.Cast<EditorBall>().First(b => Mathf.Abs(b.transform.position.x - x) < 0.3f); }

		/// <summary>
		/// Boots a signed-in session, opens the editor, creates a level, types the name into field
		/// 0 and saves it. The frames steps let each scene settle before the next command runs.
		/// </summary>
		static Session NewLevel(string name)
		{
			Session s = Start.Boot("Alice");
			s.Do("click Level Editor", "frames 3", "click Create New Level", "type 0 " + name, "click Save Name", "frames 3");
			return s;
		}

		/// <summary>
		/// The default y of 5 keeps the balls on one row, which the "(x, 5.0)" screen text checked
		/// later depends on.
		/// </summary>
		static void AddBalls(Session s, params float[] xs) { AddBallsAt(s, 5, xs); }
		static void AddBallsAt(Session s, float y, params float[] xs)
		{
			// Formatting with the invariant culture keeps a value such as 9.5 written as "9.5" in
			// the command, whatever the current culture is. Each press and unpress pair drops one
			// ball.
			foreach (float x in xs) s.Do(string.Format(CultureInfo.InvariantCulture, "aim {0} {1}", x, y), "press", "unpress");
		}

		/// <summary>
		/// Checks that the saved title keeps only the first 24 characters, trailing space included.
		/// It also checks that reopening the level from the list loads scene 9 with its one saved
		/// ball, and that an undo followed by a redo right after loading still leaves that single
		/// ball.
		/// </summary>
		[Fact]
		public void LevelListCreatesNamedLevelsCutTo24Characters()
		{
			Session s = NewLevel("A name much longer than twenty-four");
			Assert.Equal("A name much longer than ", Globals.game.currentEditorLevel.title);
			Assert.Contains("Welcome to the Splume Level Editor", s.Screen());
			s.Do("click Close Help");
			AddBalls(s, -2);
			// The m key and the frames after it bring up the level list, which is then read for
			// the cut title.
			s.Do("key m", "frames 3");
			s.Frames(3);
			string list = s.Screen();
			Assert.Contains("A name much longer than", list);
			s.Do("click A name much longer than", "frames 5");
			Assert.Equal(9, Application.loadedLevel);
			Assert.Single(Edit.ballList);
			s.Do("click Close Help", "hold left ctrl", "key z", "hold left shift", "key z", "release left shift", "release left ctrl");
			Assert.Single(Edit.ballList);
		}

		/// <summary>
		/// Every edit here is a drag on a placed ball with a different modifier: a plain drag
		/// moves, alt rotates, ctrl scales, scrolling while held scales further, and shift while
		/// held sets the launch velocity.
		/// </summary>
		[Fact]
		public void EditorPlacesMovesTurnsScalesAndAimsBalls()
		{
			Session s = NewLevel("Shapes");
			s.Do("click Close Help");
			AddBalls(s, -2, 0, 3);
			Assert.Equal(3, Edit.ballList.Count);
			Assert.Contains("Ball Number 2: Red at (3.0, 5.0)", s.Screen());
			// The ball moves from (-2, 5) to (-1, 6), so the later steps look it up at x -1.
			s.Do("aim -2 5", "press", "aim -1 6", "unpress");
			Assert.Equal(new Vector3(-1, 6, 0), At(-1).transform.position);
			s.Do("hold left alt", "aim 0.5 5", "press", "aim 0 5.5", "unpress", "release left alt");
			Assert.NotEqual(Quaternion.identity, At(0).transform.rotation);
			s.Do("hold left ctrl", "aim 3 5", "press", "aim 3 5.5", "unpress", "release left ctrl");
			Assert.Equal(1.5f, At(3).transform.localScale.x, 2);
			// Starting from scale 1.5, a scroll of 10 gives 4.5 and the following scroll of -0.99
			// gives 0.25. Both expected values therefore depend on these steps running in this
			// order.
			s.Do("aim 3 5", "press", "scroll 10", "unpress");
			Assert.Equal(4.5f, At(3).transform.localScale.x, 2);
			s.Do("aim 3 5", "press", "scroll -0.99", "unpress");
			Assert.Equal(0.25f, At(3).transform.localScale.x, 2);
			// A shift-drag from (-1, 6) to (1, 7) sets the velocity to (2, 1), the offset of the
			// drag.
			s.Do("aim -1 6", "press", "hold left shift", "aim 1 7", "release left shift", "unpress");
			Assert.Equal(new Vector3(2, 1, 0), At(-1).initialVelocity);
			// After selecting the ball, the two grid picks set colour 3 and style 1. The material
			// name then confirms which colour the renderer took.
			s.Do("aim -1 6", "press", "unpress", "grid 0 3", "grid 1 1", "frames 2");
			EditorBall recoloured = At(-1);
			Assert.Equal(3, recoloured.color);
			Assert.Equal(1, recoloured.style);
			Assert.Equal("Green", recoloured.renderer.sharedMaterial.name);
			// After escape the scroll acts on the next ball rather than on a placed one, bringing
			// its scale to 2. Reset Next Ball then returns it to scale 1.
			s.Do("key escape", "scroll 1", "frames 2");
			Assert.Equal(2, Edit.nextBall.transform.localScale.x);
			s.Do("click Reset Next Ball");
			Assert.Equal(Vector3.one, Edit.nextBall.transform.localScale);
		}

		/// <summary>
		/// The settings dialog fields map in this order: 0 style, 1 colour, 2 angle, 3 scale, 4 and
		/// 5 velocity. The non-numeric text "x" typed into the style field ends as style 0.
		/// </summary>
		[Fact]
		public void SettingsCopyDeleteUndoRedoAndReset()
		{
			Session s = NewLevel("Settings");
			s.Do("click Close Help");
			AddBalls(s, -2, 2);
			s.Do("aim 2 5", "press", "unpress", "key e");
			Assert.Contains("== Settings for Ball Number 1 ==", s.Screen());
			s.Do("type 0 x", "type 1 4", "type 2 90", "type 3 2", "type 4 1.5", "type 5 -1", "click Commit");
			EditorBall edited = At(2);
			Assert.Equal(0, edited.style);
			Assert.Equal(4, edited.color);
			Assert.Equal(90, edited.transform.eulerAngles.z, 1);
			Assert.Equal(2, edited.transform.localScale.x);
			Assert.Equal(new Vector3(1.5f, -1, 0), edited.initialVelocity);
			// Builds a culture that uses a comma as its decimal separator and commits the dialog
			// again under it. The velocity stays (1.5, -1) afterwards. The invariant culture is
			// put back before the check so that later parsing is unaffected.
			CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			CultureInfo.CurrentCulture = comma;
			s.Do("aim 2 5", "press", "unpress", "key e", "click Commit");
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Assert.Equal(new Vector3(1.5f, -1, 0), At(2).initialVelocity);
			// The c key copies the selected ball's colour, 4, into the next ball.
			s.Do("aim 2 5", "press", "unpress", "key c");
			Assert.Equal(4, Edit.nextBall.color);
			// The d key deletes the ball at -2. Ctrl+z restores it and ctrl+shift+z removes it
			// again.
			s.Do("aim -2 5", "press", "unpress", "key d");
			Assert.Single(Edit.ballList);
			s.Do("hold left ctrl", "key z", "release left ctrl");
			Assert.Equal(2, Edit.ballList.Count);
			s.Do("hold left ctrl", "hold left shift", "key z", "release left shift", "release left ctrl");
			Assert.Single(Edit.ballList);
			// Reset asks for confirmation, then empties the ball list. A single undo brings back
			// the one ball that was there before.
			Assert.Contains("== Reset Level ==", s.Do("key r", "screen"));
			s.Do("click Make It So");
			Assert.Empty(Edit.ballList);
			s.Do("hold left ctrl", "key z", "release left ctrl");
			Assert.Single(Edit.ballList);
		}

		/// <summary>
		/// The two balls sit at y 9.5. Sharing saves the level with status 1, one data line per
		/// ball, and a picture file named from the level id plus "-80" in the levelpics folder.
		/// After test play both balls are still on the left half. Returning to the editor keeps
		/// both balls and does not add a second stored level.
		/// </summary>
		[Fact]
		public void ShareSavesTheLevelWithItsPictureAndTestPlayComesBack()
		{
			Session s = NewLevel("Draft");
			s.Do("click Close Help");
			AddBallsAt(s, 9.5f, -2, -1);
			Assert.Contains("== Share Current Level ==", s.Do("key s", "screen"));
			s.Do("type 0 Shared One", "click Share With Other Players", "click Save", "frames 2");
			EvvivanServer.Level saved = EvvivanServer.levels.Values.Single();
			Assert.Equal("Shared One", saved.title);
			Assert.Equal(1, saved.status);
			// Empty entries are skipped so that the trailing newline is not counted as a line.
			Assert.Equal(2, saved.data.Split('\n').Count(l => l != string.Empty));
			Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Evvivan.BackFolder(), "splume-levelpics", saved.id + "-80.png")));
			s.Do("key space", "frames 3");
			s.Frames(250);
			Assert.Equal(2, BallManager.instance.balls.Count(b => !b.ghost && b.transform.position.x < 0));
			Assert.Contains("[Return To Editor]", s.Screen());
			s.Do("click Return To Editor", "frames 3");
			Assert.Equal(2, Edit.ballList.Count);
			Assert.Equal(1, EvvivanServer.levels.Count);
		}

		/// <summary>
		/// A ball's ToString line has 13 tab-separated fields. The test pins the first five fields,
		/// the x and y fields and the scale field, then feeds the same line through loadLevel,
		/// through undo and redo, and into test play.
		/// </summary>
		[Fact]
		public void SavedLinesReadBackThroughLoaderUndoAndWebLoader()
		{
			Session s = NewLevel("Lines");
			s.Do("click Close Help");
			AddBalls(s, 1);
			EditorBall ball = At(1);
			// These edits go straight to the transform and bypass the editor gestures. Undo later
			// brings back the ball at scale 1, its scale before these edits.
			ball.transform.rotation = Quaternion.Euler(0, 0, 30);
			ball.transform.localScale = Vector3.one * 1.5f;
			ball.initialVelocity = new Vector3(0.5f, -0.25f, 0);
			string line = ball.ToString();
			string[] f = line.Split('\t');
			Assert.Equal(13, f.Length);
			// Fields 3 and 4 hold the velocity written with the invariant culture, so they read
			// "0.5" and "-0.25".
			Assert.Equal(new[] { "0", "0", "0", "0.5", "-0.25" }, f.Take(5));
			Assert.Equal(1, float.Parse(f[5], CultureInfo.InvariantCulture), 3);
			Assert.Equal(5, float.Parse(f[6], CultureInfo.InvariantCulture), 3);
			Assert.Equal("1.5", f[11]);
			Edit.loadLevel(new LevelData { data = line + "\n" });
			EditorBall loaded = (EditorBall)Edit.ballList[0];
			Assert.Equal(30, loaded.transform.eulerAngles.z, 1);
			Assert.Equal(new Vector3(0.5f, -0.25f, 0), loaded.initialVelocity);
			Edit.undoManager.saveState();
			Edit.undoManager.undo();
			Assert.Equal(1, ((EditorBall)Edit.ballList[0]).transform.localScale.x);
			Edit.undoManager.redo();
			Assert.Equal(1.5f, ((EditorBall)Edit.ballList[0]).transform.localScale.x);
			// Replacing the level data makes test play start from this exact line.
			Globals.game.currentEditorLevel.data = line + "\n";
			s.Do("key space", "frames 3");
			s.Frames(20);
			Ball played = BallManager.instance.balls.First(b => !b.ghost);
			Assert.Equal(1.5f, played.transform.localScale.x);
			Assert.Equal(30, played.transform.eulerAngles.z, 1);
		}

		/// <summary>
		/// Twenty-five add-and-save steps are followed by 40 undos, which stop once the undo memory
		/// is used up. That leaves 25 - (undoMemory - 1) balls; with a memory of 10, for example,
		/// the count would stop at 16. Forty redos then bring back all 25. Saving after an undo and
		/// a new add drops the redo step, so the final redo changes nothing.
		/// </summary>
		[Fact]
		public void UndoKeepsOnlyItsMemoryAndRedoStopsAtTheNewest()
		{
			Session s = NewLevel("Undo");
			s.Do("click Close Help");
			// The balls start at x -10 and sit 0.1 apart at y -10.
			for (int i = 0; i < 25; i++) { Edit.addBall(new Vector3(i * 0.1f - 10, -10, 0)); Edit.undoManager.saveState(); }
			for (int i = 0; i < 40; i++) Edit.undoManager.undo();
			Assert.Equal(25 - (Edit.undoMemory - 1), Edit.ballList.Count);
			for (int i = 0; i < 40; i++) Edit.undoManager.redo();
			Assert.Equal(25, Edit.ballList.Count);
			Edit.undoManager.undo();
			Edit.addBall(Vector3.zero);
			Edit.undoManager.saveState();
			Edit.undoManager.redo();
			Assert.Equal(25, Edit.ballList.Count);
		}
	}
}
