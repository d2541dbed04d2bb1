/*
 * Drives the game through scripted UI commands on a Session to check that user-shared levels
 * appear, play and take ratings. Share builds and publishes a two-piece level through the editor
 * as the booted player. The first test boots a second player on the same back folder to see those
 * levels, rate one and replay it. The second test seeds a level straight on the server and checks
 * the guest view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class UserLevelTests
	{
		/// <summary>
		/// Creates a level with two pieces, placed by two press/unpress clicks, then shares it and
		/// returns to the title screen, so calls can be repeated.
		/// </summary>
		static void Share(Session s, string title)
		{
			s.Do("click Level Editor", "frames 3", "click Create New Level", "type 0 " + title, "click Save Name", "frames 3", "click Close Help");
			s.Do("aim -2 9.5", "press", "unpress", "aim -1 9.5", "press", "unpress");
			s.Do("key s", "click Share With Other Players", "click Save", "frames 2", "key m", "frames 3", "click Back to Title", "frames 3");
		}

		[Fact]
		public void SharedLevelsAreListedPlayedAndRated()
		{
			Session s = Start.Boot("Alice");
			Share(s, "Hanging Pair");
			Share(s, "Second Pair");
			// Reusing the back folder lets Bob see the levels Alice shared.
			s = Start.Boot("Bob", back: Evvivan.BackFolder());
			Assert.Contains("Hello Bob!", s.Screen());
			string list = s.Do("click User Levels", "frames 5", "screen");
			Assert.Contains("Hanging Pair", list);
			Assert.Contains("Second Pair", list);
			Assert.Contains("By Alice", list);
			Assert.Contains(" stars (0 votes) <1-80>", list);
			s.Do("click Hanging Pair", "frames 5");
			Assert.Contains("by Alice", s.Screen());
			s.Frames(250);
			// Forces a win rather than playing through the level.
			GameLevel.instance.LevelWin();
			string feedback = s.Do("frames 60", "screen");
			Assert.Contains("== User Level Feedback ==", feedback);
			Assert.Contains("Level Score:", feedback);
			Assert.DoesNotContain("Level Cleared!", feedback);
			// The pick at grid 0 3 is expected to show as a rating of 4 below.
			s.Do("grid 0 3", "type 0 Lovely!", "click Submit Rating", "frames 2");
			string thanks = s.Screen();
			Assert.Contains("Thanks for rating this level!", thanks);
			Assert.Contains("Your Rating:  |  4", thanks);
			Assert.Contains("Comments:  |  Lovely!", thanks);
			string again = s.Do("click Play Next Level", "frames 5", "screen");
			Assert.Contains("4 stars (1 votes)", again);
			s.Do("click Hanging Pair", "frames 260");
			// After a loss the screen still shows the earlier rating of 4 and no loss message.
			GameLevel.instance.LevelLose();
			Assert.Contains("Your Rating:  |  4", s.Do("frames 5", "screen"));
			Assert.DoesNotContain("You Lose", s.Screen());
		}

		[Fact]
		public void GuestsSeeNoRatingControlsUnratedLevelsShowNoneAndEachPlayScoresAnew()
		{
			// A null name boots as a guest.
			Session s = Start.Boot(null);
			EvvivanServer.LoadProfile("alice", "Alice");
			// The level is saved on the server as alice, with no editor steps.
			EvvivanServer.Handle("splume_editor_save", "alice", new Dictionary<string, string> {
				{ "id", "-1" }, { "status", "1" }, { "title", "Plain" }, { "authorHash", "alice" },
				{ "data", "0\t1\t0\t0\t0\t-2\t9.5\t0\t0\t0\t1\t1\n1\t1\t0\t0\t0\t-1\t9.5\t0\t0\t0\t1\t1\n" } }, new Dictionary<string, byte[]>());
			string list = s.Do("click User Levels", "frames 5", "screen");
			Assert.Contains("Plain\n    By Alice\n     stars (0 votes)", list);
			string[] win = { "click Plain", "frames 260", "aim -1.5 8.3", "frames 3", "press", "unpress", "frames 120", "screen" };
			string feedback = s.Do(win);
			Assert.Contains("== User Level Feedback ==", feedback);
			Assert.DoesNotContain("Rate Level", feedback);
			Assert.DoesNotContain("Submit Rating", feedback);
			string score = feedback.Split('\n').First(l => l.Contains("Level Score:"));
			s.Do("click Play Next Level", "frames 5");
			// Replaying the same inputs must give the same score line, so scores do not carry over
			// between plays.
			Assert.Contains(score, s.Do(win));
		}
	}
}
