using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CampaignTests
	{
		/// <summary>Where to aim for each colour of the first level: just under a pair of that colour still on the board.</summary>
		static string AimFor(int color)
		{
			Ball target = BallManager.instance.balls.Where(b => !b.ghost && !b.sticky.slick && b.sticky.color == color && b.anchored)
				.OrderBy(b => b.transform.position.x).FirstOrDefault();
			float x = target.transform.position.x + (target.transform.position.x < 0 ? 0.5f : -0.5f);
			return string.Format(CultureInfo.InvariantCulture, "aim {0} 8.3", x);
		}

		static void Fire(Session s, string aim)
		{
			s.Do(aim, "frames 3", "press", "unpress", "frames 60");
		}

		[Fact]
		public void FirstLevelPlaysToLevelCleared()
		{
			Session s = Start.Boot("Alice");
			s.Do("click Play Game", "frames 2", "click Campaign", "click Level 1: Sticky Start", "frames 5");
			Assert.Contains("Level 1", s.Screen());
			Assert.Contains("Sticky Start", s.Screen());
			s.Frames(260);
			for (int shot = 0; shot < 20 && !GameLevel.instance.gameOver && GameLevel.instance.arrows != null; shot++) {
				Fire(s, AimFor(GameLevel.instance.arrows[0].nextColor));
			}
			s.Frames(60);
			string win = s.Screen();
			Assert.Contains("== Level Cleared! ==", win);
			Assert.Contains("Color Cleared:", win);
			Assert.Contains("Match:", win);
			Assert.Equal(0, Engine.exceptions);
		}
	}
}
