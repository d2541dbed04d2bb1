/*
 * Checks the play rules on the first campaign board once 300 frames have let it settle. New balls
 * are created at (20, 20), and Stick fakes their collisions so that cluster joins happen exactly
 * when the test calls them. Results are read from the score tracks and notes in Globals.score.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The play rules the campaign rests on, on the first level's board (a row of pairs under the ceiling).</summary>
	public class RulesTests
	{
		/// <summary>
		/// The 300 frames give the board's balls time to settle and anchor before a test changes
		/// anything.
		/// </summary>
		static Session Board()
		{
			Session s = Start.Boot("Alice", "Sticky Start");
			s.Frames(300);
			return s;
		}

		static Ball Named(string name) { return BallManager.instance.balls.First(b => b.name == name); }
		static Ball Make(int color, float x, float y) { return BallManager.instance.CreateBall(color, 0, new Vector3(x, y, 0), Quaternion.identity, 1); }
		/// <summary>
		/// Casts the score entry; tests that expect no event check the entry for null instead.
		/// </summary>
		static ScoreTrack Track(string type) { return (ScoreTrack)Globals.score.events[type]; }
		/// <summary>A touches B, as the physics reports it.</summary>
		static void Stick(Ball a, Ball b)
		{
			// Passes zero relative velocity and one contact at the midpoint of the two centres.
			a.OnCollisionEnter(new Collision { collider = b.collider, relativeVelocity = Vector3.zero,
				contacts = new[] { new ContactPoint { point = (a.transform.position + b.transform.position) * 0.5f } } });
		}

		/// <summary>
		/// Ball 0 and Ball 6 start in separate two-ball clusters. A colour-0 ball touching both
		/// merges them into 5 (2 + 2 + 1), which turn slick and score a Match of 5; within 100
		/// frames the balls are destroyed.
		/// </summary>
		[Fact]
		public void ClustersJoinAndMergeThenThreeOrMorePop()
		{
			Session s = Board();
			Ball left = Named("Ball 0"), right = Named("Ball 6");
			Assert.Equal(2, left.cluster.Count);
			Assert.NotSame(left.cluster, right.cluster);
			Ball joiner = Make(0, 20, 20);
			Stick(joiner, left);
			Stick(joiner, right);
			Assert.Same(left.cluster, right.cluster);
			Assert.Equal(5, right.cluster.Count);
			s.Frames(25);
			Assert.True(left.sticky.slick && right.sticky.slick);
			Assert.Equal(5, Track("Match").lastData);
			Assert.Contains("\"Matched 5!", s.Screen());
			s.Frames(100);
			Assert.False(left);
		}

		/// <summary>
		/// A colour-1 ball touching Ball 0 makes no match: the ball stays unslick and no Match
		/// event is recorded.
		/// </summary>
		[Fact]
		public void TwoOfAColourStayOnTheBoard()
		{
			Session s = Board();
			Ball joiner = Make(1, 20, 20);
			Stick(joiner, Named("Ball 0"));
			s.Frames(30);
			Assert.False(Named("Ball 0").sticky.slick);
			Assert.Null(Globals.score.events["Match"]);
		}

		/// <summary>
		/// A hit at speed 0.5 on a slick ball scores nothing. Two hits at speed 8 score once, for
		/// 5000.
		/// </summary>
		[Fact]
		public void HittingAPoppingBallScoresBallPopped()
		{
			Session s = Board();
			Ball popping = Named("Ball 2");
			popping.Slick();
			Ball fired = Make(3, 20, 20);
			Collision slow = new Collision { collider = fired.collider, relativeVelocity = new Vector3(0, 0.5f, 0) };
			popping.OnCollisionEnter(slow);
			Assert.Null(Globals.score.events["Ball Popped"]);
			popping.OnCollisionEnter(new Collision { collider = fired.collider, relativeVelocity = new Vector3(0, 8, 0) });
			popping.OnCollisionEnter(new Collision { collider = fired.collider, relativeVelocity = new Vector3(0, 8, 0) });
			Assert.Equal(1, Track("Ball Popped").count);
			Assert.Equal(5000, Track("Ball Popped").score);
		}

		/// <summary>
		/// Two balls hung at x 0.5 anchor within 5 frames. After the pop through Ball 6 they fall
		/// as a drop of 2, scoring (int)(5000 × 2^1.75) = 16817, and the biggest-drop note records
		/// 2.
		/// </summary>
		[Fact]
		public void ALooseGroupFallsAndScoresItsDrop()
		{
			Session s = Board();
			Make(1, 0.5f, 8.5f);
			Make(2, 0.5f, 7.5f);
			s.Frames(5);
			Assert.True(BallManager.instance.balls.Where(b => b.transform.position.x == 0.5f && !b.ghost).All(b => b.anchored));
			Stick(Make(0, 20, 20), Named("Ball 6"));
			s.Frames(200);
			Assert.Equal(2, Track("Cluster Drop").lastData);
			Assert.Equal((int)(5000 * Mathf.Pow(2, 1.75f)), Track("Cluster Drop").score);
			Assert.Equal(2, (int)Globals.score.notes["Biggest Drop"]);
		}

		/// <summary>
		/// Killing every colour-0 ball records one Color Cleared and removes 0 from the fire
		/// colours, the next colour and the next ball. Killing the rest brings up the cleared
		/// screen and sets the arrows to null.
		/// </summary>
		[Fact]
		public void ClearedColoursLeaveTheFireColoursAndTheLastWins()
		{
			Session s = Board();
			foreach (Ball b in BallManager.instance.balls.Where(b => !b.ghost && b.sticky.color == 0).ToArray()) b.Kill();
			s.Frames(2);
			Assert.Equal(1, Track("Color Cleared").count);
			Assert.DoesNotContain(0, BallManager.instance.colorFire.Cast<int>());
			Assert.NotEqual(0, GameLevel.instance.arrows[0].nextColor);
			Assert.NotEqual(0, BallManager.instance.nextBall.sticky.color);
			foreach (Ball b in BallManager.instance.balls.Where(b => !b.ghost).ToArray()) b.Kill();
			s.Frames(60);
			Assert.Contains("== Level Cleared! ==", s.Screen());
			Assert.Null(GameLevel.instance.arrows);
		}

		/// <summary>
		/// Two pops at once score 5000 + 5000 plus a 2000 combo bonus, 12000 in all. A third pop 30
		/// frames later adds only 5000, giving 17000, and resets the combo to 0.
		/// </summary>
		[Fact]
		public void RepeatsWithinHalfASecondAddTheComboBonus()
		{
			Session s = Board();
			Globals.score.ScoreEvent("Ball Popped", 0, 0, Vector3.zero);
			Globals.score.ScoreEvent("Ball Popped", 0, 0, Vector3.zero);
			Assert.Equal(5000 + 5000 + 2000, Globals.score.scoreLevel);
			Assert.Contains("Popped! Combo x2", s.Do("frames 1", "screen"));
			s.Frames(30);
			Globals.score.ScoreEvent("Ball Popped", 0, 0, Vector3.zero);
			Assert.Equal(17000, Globals.score.scoreLevel);
			Assert.Equal(0, Track("Ball Popped").combo);
		}
	}
}
