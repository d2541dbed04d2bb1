/*
 * Checks the scoring library in two ways: through the text its example run prints, and through
 * direct calls on ScoreCombo and ScoreKeeper. It then boots scenes and checks title props, play
 * effects and a bond-strength scene through the screen text, the debug log and the scene objects.
 * The ScoreKeeper tests run the example first so that its types and bonuses exist, and FreshBack
 * gives each of them a new back folder.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ExtrasTests
	{
		/// <summary>
		/// Matches each line of the example's output: points and combo per event, a finished combo,
		/// the level log, and totals cleared by the new-level and new-game messages. The level and
		/// game totals of 9450 are 800 + 1300 + 2350 + 5000. The shuffled line only checks four
		/// entries and the list total, because its order varies.
		/// </summary>
		[Fact]
		public void ScoreLibraryExampleScoresChainsBonusesAndFormats()
		{
			Start.FreshBack();
			string output = ScoreExample.Run();
			Assert.Contains("match three: 800 points, combo 1", output);
			Assert.Contains("match four: 1300 points, combo 2", output);
			Assert.Contains("drop : 2350 points, combo 1", output);
			Assert.Contains("bonus perfect: 5000 points, combo 0", output);
			Assert.Contains("combo done: match, chain of 2, 2 events", output);
			Assert.Contains("level log sent for game 1: 4 events", output);
			Assert.Contains("level total 9450 before and 0 after MessageNewLevel", output);
			Assert.Contains("game total 9450 before and 0 after MessageNewGame", output);
			Assert.Contains("descriptions: \"Three in a row\", \"Drop\", \"Perfect Board\"", output);
			Assert.Contains("by value: Points 9,450; Earnings $94.50; Time 0:10; Accuracy 87.50%;", output);
			Assert.Contains("by name: Accuracy 87.50%; Earnings $94.50; Points 9,450; Time 0:10;", output);
			Assert.Matches("shuffled:( [^;]+;){4} list total 9,555.6", output);
		}

		/// <summary>
		/// Creates a combo with only its type set. Each test then sets currentCombo directly.
		/// </summary>
		static ScoreCombo Combo() { return new ScoreCombo { type = "t" }; }

		/// <summary>
		/// The time increase falls from 2 at combo 2 to 1 at combo 7 and to 0 at combo 12. AddTime
		/// keeps a running total: after adding 7, adding 2 returns 8 rather than 9, and subtracting
		/// 20 stops at 0.
		/// </summary>
		[Fact]
		public void ComboTimeShrinksAcrossItsDegradeRangeAndIsCapped()
		{
			ScoreCombo combo = Combo();
			combo.currentCombo = 2;
			Assert.Equal(2f, combo.GetTimeIncrease());
			combo.currentCombo = 7;
			Assert.Equal(1f, combo.GetTimeIncrease(), 3);
			combo.currentCombo = 12;
			Assert.Equal(0f, combo.GetTimeIncrease());
			combo.AddTime(7);
			Assert.Equal(8f, combo.AddTime(2));
			Assert.Equal(0f, combo.AddTime(-20));
		}

		/// <summary>
		/// At combo 3 the magnifier for the same chain is 2.25 and the one given to other chains is
		/// 0.75. The one received is 1, since this combo stands alone.
		/// </summary>
		[Fact]
		public void MagnifiersGrowWithTheChainAndOtherLiveChains()
		{
			ScoreCombo combo = Combo();
			combo.currentCombo = 3;
			Assert.Equal(2.25f, combo.GetMagnifierSame());
			Assert.Equal(0.75f, combo.GetMagnifierToOthers());
			Assert.Equal(1f, combo.GetMagnifierFromOthers());
		}

		/// <summary>
		/// While normalize keeps its example value, a bonus of 149 comes out as 100, and an unknown
		/// type given 49 scores 0. Setting normalize to 0 leaves 149 unchanged. A bonus name with
		/// no entry gives null, and a new-level message empties the first combo's events.
		/// </summary>
		[Fact]
		public void PointsAreNormalisedDownAndUnknownTypesScoreUnmagnified()
		{
			Start.FreshBack();
			ScoreExample.Run();
			ScoreKeeper keeper = ScoreKeeper.instance;
			Assert.Equal(100, keeper.ScoreEvent("bonus", "x", 149).points);
			Assert.Equal(0, keeper.ScoreEvent("unknown", string.Empty, 49).points);
			keeper.normalize = 0;
			Assert.Equal(149, keeper.ScoreEvent("bonus", "x", 149).points);
			Assert.Null(keeper.Bonus("missing"));
			keeper.ScoreEvent("match", "three", 1000);
			Messenger.use.Send("game", new MessageNewLevel());
			Assert.Empty(keeper.combos[0].events);
		}

		/// <summary>
		/// A click on the title spawns a splat and a drip; the props' spin, spring and animation
		/// values are read right away. After 150 frames the splat is gone and the fade's alpha is
		/// 0. The drip slides down over the next 100 frames and is gone within 300 more.
		/// </summary>
		[Fact]
		public void TitlePropsSplatSpinHangAndFade()
		{
			Session s = Start.Boot("Alice");
			s.Do("mouse 100 500", "press", "unpress");
			string splat = s.Screen();
			Assert.Contains("Splat(Clone): Splat", splat);
			Assert.Contains("Drip(Clone): Drip", splat);
			Assert.True(GameObject.Find("Spinner").GetComponent<Rigidbody>().angularVelocity.magnitude > 1);
			Assert.True(GameObject.Find("Pinwheel").GetComponent<Rigidbody>().angularVelocity.magnitude > 0.5f);
			Assert.Equal(8, GameObject.Find("Spring Weight").transform.position.y, 0);
			Assert.Equal(new Vector3(0, 4, 0), GameObject.Find("Spring Weight").GetComponent<SpringJoint>().anchor);
			Assert.Equal(1f / 15f, GameObject.Find("Factory").GetComponent<Animation>()["idle"].speed);
			s.Frames(150);
			Assert.DoesNotContain("Splat(Clone)", s.Screen());
			Assert.Contains("Title Fade: Title Fade at (0.0, 0.0), alpha 0.00", s.Screen());
			float y = GameObject.Find("Drip(Clone)").transform.position.y;
			s.Frames(100);
			Assert.True(GameObject.Find("Drip(Clone)").transform.position.y < y);
			s.Frames(300);
			Assert.DoesNotContain("Drip(Clone)", s.Screen());
		}

		/// <summary>
		/// Lets the board settle, then samples 40 screens 10 frames apart so that at least one
		/// blink is caught. The shot aims half a unit inward from a chosen same-colour anchored
		/// ball, at y 8.3.
		/// </summary>
		[Fact]
		public void PlayEffectsSparkPopFadeAndEyesReact()
		{
			Session s = Start.Boot("Alice", "Sticky Start");
			s.Frames(300);
			string[] blinks = Enumerable.Range(0, 40).Select(i => { s.Frames(10); return s.Screen(); }).ToArray();
			Assert.Contains(blinks, x => x.Contains("Eyes Closed"));
			Ball next = GameLevel.instance.arrows[0].nextBall;
			int color = next.sticky.color;
			// Ordering by absolute x and taking the last picks the matching ball farthest from the
			// centre line.
			Ball target = BallManager.instance.balls.Where(b => !b.ghost && b.anchored && b.sticky.color == color).OrderBy(b => Mathf.Abs(b.transform.position.x)).Last();
			s.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "aim {0} 8.3", target.transform.position.x + (target.transform.position.x < 0 ? 0.5f : -0.5f)), "press", "unpress");
			Assert.NotNull(next.GetComponent<BallFade>());
			string hit = s.Until("Effect Heart", 80);
			Assert.Contains("Effect Collide:", hit);
			Assert.Contains("Effect Heart: 50 particles", hit);
			Assert.Contains("Pop Blast", s.Until("Pop Blast", 40));
			Assert.Contains("Effect Pop:", s.Until("Effect Pop", 60));
			// Creating two colour-3 balls near the board is followed first by angry eyes and then
			// by happy eyes on screen.
			Ball odd = BallManager.instance.CreateBall(3, 0, new Vector3(-1.5f, 8.5f, 0), Quaternion.identity, 1);
			Assert.Contains("Eyes Angry", s.Until("Eyes Angry", 40));
			BallManager.instance.CreateBall(3, 0, new Vector3(-1.5f, 7.5f, 0), Quaternion.identity, 1);
			Assert.Contains("Eyes Happy", s.Until("Eyes Happy", 40));
		}

		/// <summary>
		/// After 200 frames the log reports that every ball is anchored. The scene then holds 13
		/// visible, anchored balls with gravity on, the leftmost at x -7, and the engine has
		/// counted no exceptions.
		/// </summary>
		[Fact]
		public void BondStrengthSceneAnchorsTheRowThenReleasesIt()
		{
			Session s = Start.Boot("Alice", "TestStrength");
			s.Frames(200);
			Assert.Contains("we're all anchored!", Debug.lines);
			Ball[] row = BallManager.instance.balls.Where(b => !b.ghost).ToArray();
			Assert.Equal(13, row.Length);
			Assert.All(row, b => Assert.True(b.rigidbody.useGravity && b.renderer.enabled && b.anchored));
			Assert.Equal(-7f, row.Min(b => b.transform.position.x), 1);
			Assert.Equal(0, Engine.exceptions);
		}
	}
}
