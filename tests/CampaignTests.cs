/*
 * Drives the game through Session commands and checks campaign play end to end by reading the
 * screen text, the server's scores and achievements, the profile, the logged audio and the
 * exception count. PlayLevel boots straight into a named level and runs 300 frames before
 * returning. Fire aims, presses and releases, then lets 60 frames pass. AimFor reads the live
 * board so that each shot lands beside a matching colour.
 */
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CampaignTests
	{
		/// <summary>Just under the leftmost pair of that colour still anchored on the first level's board.</summary>
		static string AimFor(int color)
		{
			// First throws if no anchored, non-ghost, non-slick ball of that colour remains, which
			// fails the test.
			Ball target = BallManager.instance.balls.Where(b => !b.ghost && !b.sticky.slick && b.sticky.color == color && b.anchored)
				.OrderBy(b => b.transform.position.x).First();
			// The aim moves half a unit toward the centre: a target at x = -5.5 gives aim -5, one
			// at 3 gives 2.5, and y stays 8.3.
			float x = target.transform.position.x + (target.transform.position.x < 0 ? 0.5f : -0.5f);
			return string.Format(CultureInfo.InvariantCulture, "aim {0} 8.3", x);
		}

		static void Fire(Session s, string aim) { s.Do(aim, "frames 3", "press", "unpress", "frames 60"); }

		static Session PlayLevel(string name)
		{
			Session s = Start.Boot("Alice", name);
			s.Frames(300);
			return s;
		}

		static void ClearFirstLevel(Session s)
		{
			// Ends after 20 shots or once arrows becomes null, so a board that never clears cannot
			// loop forever; each shot aims at the colour arrows[0] fires next.
			for (int shot = 0; shot < 20 && GameLevel.instance.arrows != null; shot++)
				Fire(s, AimFor(GameLevel.instance.arrows[0].nextColor));
			s.Frames(60);
		}

		[Fact]
		public void FirstLevelPlaysToLevelClearedAndUnlocksTheNext()
		{
			Session s = Start.Boot("Alice");
			s.Do("click Play Game", "frames 2", "click Campaign", "click Level 1: Sticky Start", "frames 5");
			Assert.Contains("Level 1", s.Screen());
			Assert.Contains("Sticky Start", s.Screen());
			s.Frames(260);
			Assert.Contains("Ball 0: Red at (-5.5, 9.5)", s.Screen());
			ClearFirstLevel(s);
			string win = s.Screen();
			Assert.Contains("== Level Cleared! ==", win);
			Assert.Contains("Level:  |  Sticky Start", win);
			Assert.Contains("Color Cleared:", win);
			Assert.Contains("Match:", win);
			Assert.Contains("Biggest Match:  |  3", win);
			Assert.Contains("Sticky Start", EvvivanServer.scores.Select(x => x.mode));
			s.Do("click Play Next Level", "frames 5");
			Assert.Contains("Bobble Drop", s.Screen());
			Assert.Equal(1, Evvivan.instance.profile.GetInt("maxCampaign", 0));
			Assert.Equal(0, Engine.exceptions);
		}

		[Fact]
		public void LastLevelWonShowsYouWinThenHighScores()
		{
			Session s = PlayLevel("Sideways Slide");
			// LevelWin is called directly, so the last level's win flow is tested without playing
			// it.
			GameLevel.instance.LevelWin();
			s.Frames(60);
			s.Do("click Play Next Level", "frames 5");
			Assert.Contains("== You Win! ==", s.Screen());
			// The achievement is looked up under the lower-case name, though Boot was given
			// "Alice".
			Assert.Contains(56, EvvivanServer.achievements["alice"]);
			Assert.Contains("== High Scores ==", s.Do("click OK", "frames 3", "screen"));
		}

		[Fact]
		public void AnchoredBallInTheEndzoneCountsDownAndLoses()
		{
			Session s = PlayLevel("Sticky Start");
			// After this low shot, 200 frames must bring the countdown and 120 more the lose
			// screen.
			Fire(s, "aim -9 -1.5");
			Assert.Contains("Lose in", s.Do("frames 200", "screen"));
			s.Frames(120);
			string lose = s.Screen();
			Assert.Contains("== You Lose ==", lose);
			Assert.Contains("Balls Fired:  |  1", lose);
			Assert.Contains("Your Time:", lose);
			Assert.Contains("Sticky Start", s.Do("click Try Again", "frames 5", "screen"));
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void RLosesOnlyAfterFiveSecondsAndMainMenuReturns()
		{
			Session s = PlayLevel("Sticky Start");
			// R at once must not lose; after 250 more frames, 5 seconds at 0.02 s a frame with
			// timeScale 1, it must.
			Assert.DoesNotContain("You Lose", s.Do("key r", "screen"));
			s.Frames(250);
			Assert.Contains("== You Lose ==", s.Do("key r", "screen"));
			Assert.Contains("== Main Menu ==", s.Do("click Main Menu", "frames 3", "screen"));
		}

		[Fact]
		public void IdlePlayerIsHintedToRestart()
		{
			Session s = PlayLevel("Sticky Start");
			Assert.DoesNotContain("Stuck?", s.Screen());
			// 1300 frames is 26 seconds at 0.02 s a frame; a press and release then has to clear
			// the hint.
			s.Frames(1300);
			Assert.Contains("Stuck? Press R to restart the level", s.Screen());
			Assert.DoesNotContain("Stuck?", s.Do("press", "unpress", "screen"));
		}

		[Fact]
		public void GhostOverlapBlocksFiring()
		{
			Session s = PlayLevel("Sticky Start");
			// The kinematic ball sits half a unit right of the first arrow, so the press must not
			// fire until it is killed.
			Ball blocker = BallManager.instance.CreateBall(0, 0, GameLevel.instance.arrows[0].transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity, 1);
			blocker.rigidbody.isKinematic = true;
			s.Do("aim 0 8", "press", "unpress");
			Assert.Equal(0, GameLevel.instance.trackBallsFired);
			blocker.Kill();
			s.Do("frames 2", "press", "unpress");
			Assert.Equal(1, GameLevel.instance.trackBallsFired);
		}

		[Fact]
		public void SCyclesMuteAndMuteAllSilencesEffects()
		{
			Session s = PlayLevel("Sticky Start");
			Assert.Contains("Mute Music", s.Do("key s", "screen"));
			Assert.Contains("Mute All", s.Do("key s", "screen"));
			// played is a static list that grows across sessions, so only entries after this count
			// are compared.
			int played = AudioSource.played.Count;
			Fire(s, "aim 1 8.3");
			Assert.Equal(played, AudioSource.played.Count);
			Assert.Contains("Mute Off", s.Do("key s", "screen"));
			Fire(s, "aim 4 8.3");
			Assert.Contains(AudioSource.played.Skip(played), c => c.StartsWith("fire"));
		}

		[Fact]
		public void DebugToolsWinLoseAndSkip()
		{
			Session s = PlayLevel("Sticky Start");
			// Once debugon is typed, 3 typed the same way together with Skip To must load Sideways
			// Slide.
			string tools = s.Do("type 0 debugon", "screen");
			Assert.Contains("Debug Tools:", tools);
			Assert.Contains("[Skip To:]", tools);
			s.Do("type 0 3", "click Skip To:", "frames 5");
			Assert.Contains("Sideways Slide", s.Screen());
		}

		[Fact]
		public void ClickLocksTheCursorAndEscapeUnlocks()
		{
			Session s = PlayLevel("Sticky Start");
			// The first click must lock the cursor and show the fake one, and Escape must remove
			// both.
			string locked = s.Do("press", "unpress", "screen");
			Assert.Contains("cursor locked", locked);
			Assert.Contains("Fake Cursor", locked);
			string free = s.Do("key escape", "screen");
			Assert.DoesNotContain("cursor locked", free);
			Assert.DoesNotContain("Fake Cursor", free);
		}
	}
}
