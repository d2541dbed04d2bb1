/*
 * Checks survival and the timed levels through scene object positions and through private fields
 * of the level logic read by reflection. Plunger and BoardBack measure how far a wall and the
 * board have moved along a push direction. The comparisons allow the board to trail its wall by up
 * to 10%.
 */
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SurvivalTests
	{
		/// <summary>
		/// Uses the local y of the named object as the distance its wall has pushed out.
		/// </summary>
		static float Plunger(string name) { return GameObject.Find(name).transform.localPosition.y; }
		/// <summary>How far along push the board's rearmost anchored ball stands.</summary>
		static float BoardBack(Vector3 push) { return BallManager.instance.balls.Where(b => !b.ghost && b.anchored).Min(b => Vector3.Dot(b.transform.position, push)); }
		static int NonGhostBalls() { return BallManager.instance.balls.Count(b => !b.ghost); }
		/// <summary>
		/// Reads a private instance field by name. A field name that does not exist makes GetField
		/// return null, and the GetValue call then throws.
		/// </summary>
		static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

		/// <summary>
		/// The countdown steps each arrive within 60 frames, then the wave adds balls and the wave
		/// size reaches 2. The board follows the ceiling by at least 90% of the ceiling's travel. A
		/// 6-match cuts the wave to 1 and the ceiling pulls back; losing with 7000 points shows
		/// rank 1 and stores a survival score.
		/// </summary>
		[Fact]
		public void SurvivalSendsGrowingWavesMovesPlungersHealsAndLosesWithARank()
		{
			Session s = Start.Boot("Alice");
			s.Do("click Play Game", "frames 2", "click Survival", "frames 5");
			Assert.Contains("Surival Mode", s.Screen());
			s.Frames(300);
			// Along -up, the smallest dot product belongs to the highest anchored ball, so this is
			// the board's top edge.
			float back = BoardBack(-Vector3.up), start = Plunger("Ceiling");
			Assert.Contains("Next wave in 3 seconds!", s.Until("Next wave in 3 seconds!"));
			Assert.Contains("Next wave in 2 seconds!", s.Until("Next wave in 2 seconds!", 60));
			Assert.Contains("Next wave in 1 second!", s.Until("Next wave in 1 second!", 60));
			int before = NonGhostBalls();
			Assert.Contains("Next wave incoming!", s.Until("Next wave incoming!", 60));
			LogicSurvival logic = GameObject.Find("Level").GetComponent<LogicSurvival>();
			s.Frames(300);
			Assert.True(NonGhostBalls() > before);
			Assert.Equal(2, Get<int>(logic, "spawnTimerBalls"));
			float moved = Plunger("Ceiling");
			Assert.True(moved > 0);
			Assert.True(BoardBack(-Vector3.up) > back + (moved - start) * 0.9f);
			Globals.score.ScoreEvent("Match", 6, 0, Vector3.zero);
			Assert.Contains("6x Match! Next wave reduced!", s.Do("frames 2", "screen"));
			Assert.Equal(1, Get<int>(logic, "spawnTimerBalls"));
			s.Frames(200);
			Assert.True(Plunger("Ceiling") < moved);
			Globals.score.scoreTotal = 7000;
			GameLevel.instance.LevelLose();
			s.Frames(5);
			string lose = s.Screen();
			Assert.Contains("== You Lose ==", lose);
			Assert.Contains("Your Rank:  |  1", lose);
			Assert.Contains("Survival Mode", EvvivanServer.scores.Select(x => x.mode));
			Assert.Contains("Surival Mode", s.Do("click Try Again", "frames 5", "screen"));
		}

		/// <summary>
		/// Punish(100) clamps the damage at maxDamage, and a 4-match with combo 1 heals 8. A Ball
		/// Popped event heals nothing, and Punish(-100) clamps the damage at 0.
		/// </summary>
		[Fact]
		public void DamageIsClampedToItsRangeAndHealsByMatchSize()
		{
			Session s = Start.Boot("Alice", "Survival");
			s.Frames(5);
			LogicSurvival logic = GameObject.Find("Level").GetComponent<LogicSurvival>();
			logic.Punish(100);
			Assert.Equal(logic.maxDamage, Get<float>(logic, "currentDamage"));
			logic.ScoreEvent(new ScoreTrack { type = "Match", lastData = 4, combo = 1 });
			Assert.Equal(logic.maxDamage - 8, Get<float>(logic, "currentDamage"), 3);
			logic.ScoreEvent(new ScoreTrack { type = "Ball Popped", lastData = 9, combo = 0 });
			Assert.Equal(logic.maxDamage - 8, Get<float>(logic, "currentDamage"), 3);
			logic.Punish(-100);
			Assert.Equal(0, Get<float>(logic, "currentDamage"));
		}

		/// <summary>
		/// Twelve triggers are enough to reach the maximum wave size, and twelve drops of 7 bring
		/// it down to the minimum.
		/// </summary>
		[Fact]
		public void WavesGrowByOneUpToTheMaximumAndShrinkNoFurtherThanTheMinimum()
		{
			Session s = Start.Boot("Alice", "Survival");
			s.Frames(5);
			LogicSurvival logic = GameObject.Find("Level").GetComponent<LogicSurvival>();
			for (int i = 0; i < 12; i++) logic.SpawnTimerTrigger();
			Assert.Equal(logic.spawnTimerMaxBalls, Get<int>(logic, "spawnTimerBalls"));
			for (int i = 0; i < 12; i++) logic.ScoreEvent(new ScoreTrack { type = "Cluster Drop", lastData = 7 });
			Assert.Equal(logic.spawnTimerMinBalls, Get<int>(logic, "spawnTimerBalls"));
		}

		/// <summary>
		/// On both levels 24 seconds remain after 300 frames and the wall starts at 0. After 1300
		/// more frames the wall has moved past 0.9, the board has followed by at least 90% of that,
		/// and the wall stands ahead of its mount along the push.
		/// </summary>
		[Fact]
		public void TimedLevelsSendSecondsLeftAndPushThePunishers()
		{
			foreach (string level in new[] { "Bobble Drop", "Sideways Slide" }) {
				Session s = Start.Boot("Alice", level);
				string wall = level == "Bobble Drop" ? "Ceiling" : "Left Wall";
				s.Frames(300);
				DisplayTimeDefault display = GameObject.Find("Displays").GetComponent<DisplayTimeDefault>();
				Assert.Equal(24, Get<int>(display, "secondsLeft"));
				Assert.Equal(0, Plunger(wall));
				Vector3 push = level == "Bobble Drop" ? -Vector3.up : Vector3.right;
				float back = BoardBack(push);
				s.Frames(1300);
				Assert.True(Plunger(wall) > 0.9f);
				Assert.True(BoardBack(push) > back + Plunger(wall) * 0.9f);
				Assert.True(Vector3.Dot(GameObject.Find(wall).transform.position, push) > Vector3.Dot(GameObject.Find(wall + " Mount").transform.position, push));
			}
		}

		/// <summary>
		/// The AI launcher's next ball is a ghost sitting at the launcher's position. The screen
		/// lists it by colour name at (5.0, 8.0).
		/// </summary>
		[Fact]
		public void TheSidewaysLevelsAILauncherShowsItsNextBall()
		{
			Session s = Start.Boot("Alice", "Sideways Slide");
			s.Frames(300);
			AIFire ai = GameLevel.instance.aiArrows[0];
			Assert.True(ai.nextBall.ghost);
			Assert.Equal(ai.transform.position, ai.nextBall.transform.position);
			Assert.Contains(Prefabs.colorNames[ai.nextColor] + " at (5.0, 8.0)", s.Screen());
		}
	}
}
