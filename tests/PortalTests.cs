/*
 * Calls the portal methods of webTalk and checks the results in EvvivanServer's static
 * collections, the player profiles and the back folder. Coroutines are started directly, and a few
 * frames are run so they finish before the assertions. The high-score test also sets the server's
 * unreachable flag to check the error text.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PortalTests
	{
		/// <summary>
		/// After three submissions the rank reads 1. The survival table lists scores best first and
		/// shows 300 seconds as 5:00. Next moves to the campaign table, and two Previous steps
		/// reach the Sideways Slide table.
		/// </summary>
		[Fact]
		public void HighScoresShowEachModeBestFirstAndCycle()
		{
			Session s = Start.Boot("Alice");
			Globals.webTalk.StartCoroutine(Globals.webTalk.HighScoreEntry("Survival Mode", 0, 12000, 30, 95f));
			Globals.webTalk.StartCoroutine(Globals.webTalk.HighScoreEntry("Survival Mode", 0, 1234567, 80, 300f));
			Globals.webTalk.StartCoroutine(Globals.webTalk.HighScoreEntry("Sticky Start", 0, 5000, 9, 20f));
			s.Frames(2);
			Assert.Equal(1, Globals.webTalk.highScoreRank);
			string survival = s.Do("click High Scores", "frames 2", "screen");
			Assert.Contains("Survival Mode", survival);
			Assert.True(survival.IndexOf("1,234,567") < survival.IndexOf("12,000"));
			Assert.Contains("1  |  Alice  |  5:00  |  80  |  1,234,567", survival);
			string campaign = s.Do("click Next", "frames 2", "screen");
			Assert.Contains("Sticky Start", campaign);
			Assert.Contains("5,000", campaign);
			Assert.Contains("Sideways Slide", s.Do("click Previous", "click Previous", "frames 2", "screen"));
			// The flag stays set for the rest of this test, so the next page shows the error while
			// Back still works.
			EvvivanServer.unreachable = true;
			Assert.Contains("Error retrieving scores list. Could not reach the portal", s.Do("click Next", "frames 2", "screen"));
			Assert.Contains("== Main Menu ==", s.Do("click Back to Title", "frames 2", "screen"));
		}

		/// <summary>
		/// Setting progress to 1 and then 0 leaves it at 1, so a lower value does not lower it.
		/// Level 2 is open and level 3 locked, and another profile has no progress key.
		/// </summary>
		[Fact]
		public void ProgressUnlocksLevelsAndIsKeptPerPlayer()
		{
			Session s = Start.Boot("Alice");
			Globals.webTalk.SetMaxCampaign(1);
			Globals.webTalk.SetMaxCampaign(0);
			string levels = s.Do("click Play Game", "frames 2", "click Campaign", "screen");
			Assert.Contains("[Level 2: Bobble Drop]", levels);
			Assert.Contains("Level 3: LOCKED", levels);
			Assert.Equal(1, EvvivanServer.LoadProfile("alice", "Alice")["maxCampaign"]);
			Assert.False(EvvivanServer.LoadProfile("bob", "Bob").ContainsKey("maxCampaign"));
		}

		/// <summary>
		/// The first saved level gets id 1, and its picture file is 240 high. The list entry
		/// carries the author and a picture 320 wide, and loading by id returns the same data.
		/// </summary>
		[Fact]
		public void LevelsSaveWithNewIdsListLoadAndKeepPictures()
		{
			Session s = Start.Boot("Alice");
			string back = Evvivan.BackFolder();
			LevelData level = new LevelData { title = "Mine", data = "0\t1\t0\t0\t0\t1\t2\t0\t0\t0\t1\t1\t0\n", status = 1 };
			Globals.webTalk.StartCoroutine(Globals.webTalk.LevelSave(level));
			s.Frames(3);
			Assert.Equal(1, level.id);
			Assert.Equal(240, new WWW("file://" + Path.Combine(back, "splume-levelpics", "1-80.png")).texture.height);
			Globals.webTalk.StartCoroutine(Globals.webTalk.LevelsGetList("all"));
			s.Frames(3);
			Assert.Equal("Mine", Globals.webTalk.levelList[0].title);
			Assert.Equal("Alice", Globals.webTalk.levelList[0].authorName);
			Assert.Equal(320, Globals.webTalk.levelList[0].screenshot80.width);
			LevelData loaded = new LevelData { id = 1 };
			Globals.webTalk.StartCoroutine(Globals.webTalk.LevelLoad(loaded));
			s.Frames(2);
			Assert.Equal(level.data, loaded.data);
		}

		/// <summary>
		/// An event recorded with a screenshot is not stored after 10 frames, but is stored with
		/// its text and screenshot flag by 55.
		/// </summary>
		[Fact]
		public void BigDropsRecordAnEventWithAScreenshot()
		{
			Session s = Start.Boot("Alice");
			Globals.webTalk.RecordEvent(1, "drop", "dropped 9 as a cluster!", "9", true);
			s.Frames(10);
			Assert.Empty(EvvivanServer.events);
			s.Frames(45);
			Assert.Equal("dropped 9 as a cluster!", EvvivanServer.events[0].text);
			Assert.True(EvvivanServer.events[0].screenshot);
		}

		/// <summary>
		/// Checks that the music copied into the back folder plays at volume 1.0.
		/// </summary>
		[Fact]
		public void MusicStreamsFromTheBackFolder()
		{
			Start.Boot("Alice");
			Assert.Contains("splume-bgm at volume 1.0", AudioSource.played);
		}
	}
}
