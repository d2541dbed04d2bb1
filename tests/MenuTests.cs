/*
 * Boots the player and follows the menu routes by screen text: logos, sign-in, title, player info,
 * mode select, credits, and the guest, debug, web and other-build cases. Each test starts its own
 * session. Passing a scene name skips Boot's 400 warm-up frames, so those tests run their own
 * frames.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		[Fact]
		public void BootGoesFromLogosThroughSignInToTitle()
		{
			Session s = Start.Boot("Alice", null);
			string screen = s.Screen();
			Assert.Contains("Title", screen);
			Assert.Contains("Hello Alice!", screen);
			Assert.Contains("Version 1.0", screen);
			Assert.Equal(0, Engine.exceptions);
		}

		/// <summary>
		/// The partner logo shows at 10 frames and is gone 150 frames later. Sign-in appears within
		/// 100 frames after that.
		/// </summary>
		[Fact]
		public void LogosFadeBeforeSignIn()
		{
			Session s = Start.Boot("Alice", "Blank");
			s.Frames(10);
			Assert.Contains("Logos", s.Screen());
			Assert.Contains("Partner Logo: gui texture", s.Screen());
			s.Frames(150);
			Assert.DoesNotContain("Partner Logo: gui texture", s.Screen());
			s.Frames(100);
			Assert.Contains("== Sign In ==", s.Screen());
		}

		[Fact]
		public void TitleMenuOpensPlayerInfoAndChangesUser()
		{
			Session s = Start.Boot("Alice");
			string info = s.Do("click Your Info", "screen");
			Assert.Contains("== Your Info ==", info);
			Assert.Contains("alice", info);
			Assert.Contains("== Main Menu ==", s.Do("click Close", "screen"));
			Assert.Contains("== Sign In ==", s.Do("click Change User", "screen"));
			s.Frames(100);
			Assert.Contains("Hello Alice!", s.Screen());
		}

		/// <summary>
		/// The web flag is set two frames in. After 400 more frames the player is still on scene 1.
		/// </summary>
		[Fact]
		public void AWebPlayerOffTheListedDomainsStaysOnTheLogos()
		{
			Session s = Start.Boot("Alice", "Blank");
			s.Frames(2);
			Evvivan.instance.isWebPlayer = true;
			s.Frames(400);
			Assert.Equal(1, Application.loadedLevel);
		}

		/// <summary>
		/// Changing the build target after boot alters the menu drawn on the next frame: the mute
		/// hint appears, High Scores and Change User are hidden, and Credits stays.
		/// </summary>
		[Fact]
		public void TheOtherBuildShowsTheMuteHintAndHidesPortalEntries()
		{
			Session s = Start.Boot("Alice");
			Global.instance.build = EnumBuildTarget.Shockwave;
			string menu = s.Do("frames 1", "screen");
			Assert.Contains("Hint: Press S to mute the sound.", menu);
			Assert.DoesNotContain("High Scores", menu);
			Assert.DoesNotContain("Change User", menu);
			Assert.Contains("[Credits]", menu);
		}

		/// <summary>
		/// A null player boots as a guest, and clicking the greyed entry finds nothing to click.
		/// </summary>
		[Fact]
		public void GuestSeesLevelEditorGreyed()
		{
			Session s = Start.Boot(null);
			Assert.Contains("Level Editor (greyed)", s.Screen());
			Assert.Contains("nothing to click", s.Command("click Level Editor"));
		}

		/// <summary>
		/// The debug flag follows the player name on each boot, so a later boot as another player
		/// clears it.
		/// </summary>
		[Fact]
		public void DebugProfileTurnsDebugModeOn()
		{
			Start.Boot("debug");
			Assert.True(Global.instance.debug);
			Start.Boot("Alice");
			Assert.False(Global.instance.debug);
		}

		/// <summary>
		/// For a player with no progress, the campaign list shows level 1 open and level 2 locked.
		/// </summary>
		[Fact]
		public void ModeSelectDescribesModesAndLocksLevelsPastProgress()
		{
			Session s = Start.Boot("Alice");
			s.Do("click Play Game", "frames 2");
			Assert.Contains("How long can you survive?", s.Do("hover Survival", "screen"));
			string levels = s.Do("click Campaign", "screen");
			Assert.Contains("[Level 1: Sticky Start]", levels);
			Assert.Contains("Level 2: LOCKED (greyed)", levels);
			Assert.Contains("== Main Menu ==", s.Do("click Back to Title", "frames 2", "screen"));
		}

		[Fact]
		public void CreditsReturnToTitle()
		{
			Session s = Start.Boot("Alice");
			Assert.Contains("Bluefin Games", s.Do("click Credits", "screen"));
			Assert.Contains("== Main Menu ==", s.Do("click Back to Title", "frames 2", "screen"));
		}
	}
}
