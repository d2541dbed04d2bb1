// The score library's example: a ScoreKeeper and a Messenger on objects in the stand-in engine,
// with a manager that hears when a combo is done. Run with --score-example.
using System;
using System.Text;
using UnityEngine;

namespace Player
{
	/// <summary>The example's manager object: it is told when a combo chain has run out.</summary>
	public class ScoreManager : MonoBehaviour
	{
		public string report = string.Empty;
		/// <summary>
		/// Appends one line per finished combo: its type, the chain it reached and how many events
		/// it held.
		/// </summary>
		public void Score_ComboDone(ScoreCombo combo)
		{
			report += string.Format("combo done: {0}, chain of {1}, {2} events\n", combo.type, combo.currentCombo, combo.events.Count);
		}
	}

	public static class ScoreExample
	{
		public static string Run()
		{
			// Builds fresh engine state and a single scene through Engine.Build without
			// registering Scenes. Its only objects are the portal copy, Global, Messenger,
			// ScoreManager and ScoreKeeper.
			Engine.Reset();
			EvvivanServer.Load();
			Prefabs p = new Prefabs();
			ScoreKeeper keeper = null;
			ScoreManager manager = null;
			Engine.Build(() => {
				UnityEngine.Object.Instantiate(p.portal);
				new GameObject("Global").AddComponent<Global>();
				new GameObject("Messenger").AddComponent<Messenger>();
				manager = new GameObject("Score Manager").AddComponent<ScoreManager>();
				keeper = new GameObject("Score Keeper").AddComponent<ScoreKeeper>();
				// The "drop" combo differs from "match" only by timeIncrease = 1. One description
				// and one bonus are given so GetDescription and Bonus have entries to find.
				keeper.combos = new[] { new ScoreCombo { type = "match", name = "Matches" }, new ScoreCombo { type = "drop", name = "Drops", timeIncrease = 1 } };
				keeper.descriptions = new[] { new ScoreText { type = "match", variant = "three", description = "Three in a row" } };
				keeper.bonuses = new[] { new DataScoreBonus { name = "perfect", display = "Perfect Board", description = "No ball left", points = 5000 } };
				keeper.manager = manager.gameObject;
			});
			StringBuilder output = new StringBuilder();
			// NewGame is started as a coroutine, and one frame runs before the first ScoreEvent.
			Evvivan.instance.StartCoroutine(Evvivan.instance.NewGame());
			Step(1);
			Log(output, keeper.ScoreEvent("match", "three", 1000));
			// Ten frames separate the first and second match, but the second match and the drop
			// follow with no frame between them.
			Step(10);
			Log(output, keeper.ScoreEvent("match", "four", 1000));
			Log(output, keeper.ScoreEvent("drop", string.Empty, 2049));
			Log(output, keeper.Bonus("perfect"));
			// These 500 frames run before manager.report is read, so the report holds whatever
			// combo endings they produce.
			Step(500);
			output.Append(manager.report);
			keeper.SendLevelLog();
			// Counts the '|' separators in the stored log, since Split returns one more piece than
			// there are separators; for example, "x|a|b" gives 3 pieces and 2 events.
			output.AppendFormat("level log sent for game {0}: {1} events\n", Evvivan.instance.gameLogID, EvvivanServer.gameLogs[Evvivan.instance.gameLogID].Split('|').Length - 1);
			// The level total and time are saved before MessageNewLevel. The before-and-after line
			// and the display list below therefore use the values from before the message.
			int levelTotal = keeper.scoresLevel.total;
			float levelTime = keeper.scoresLevel.time;
			Messenger.use.Send("game", new MessageNewLevel());
			output.AppendFormat("game total {0}, level total {1} before and {2} after MessageNewLevel\n", keeper.scoresGame.total, levelTotal, keeper.scoresLevel.total);
			// Saved for the same reason, so the figures from before and after MessageNewGame can
			// be shown side by side.
			int gameTotal = keeper.scoresGame.total;
			Messenger.use.Send("game", new MessageNewGame());
			output.AppendFormat("game total {0} before and {1} after MessageNewGame\n", gameTotal, keeper.scoresGame.total);
			output.AppendFormat("descriptions: \"{0}\", \"{1}\", \"{2}\"\n", keeper.GetDescription("match", "three"), keeper.GetDescription("drop"), keeper.GetDescription("bonus", "perfect"));
			ScoreDisplayList list = new ScoreDisplayList();
			list.Add(new ScoreDisplay(levelTotal, "points", "Points"));
			// Earnings are the level total divided by 100; for example, a total of 4049 gives
			// 40.49.
			list.Add(new ScoreDisplay(levelTotal / 100f, "earnings", "Earnings", ScoreDisplayFormat.Money));
			list.Add(new ScoreDisplay(levelTime, "time", "Time", ScoreDisplayFormat.Time));
			list.Add(new ScoreDisplay(0.875f, "accuracy", "Accuracy", ScoreDisplayFormat.Percent));
			list.SortByValue();
			output.Append("by value:").Append(Describe(list)).AppendLine();
			list.SortByName();
			output.Append("by name:").Append(Describe(list)).AppendLine();
			// "#,0.##" groups thousands and keeps up to two decimals, so 12345.678 prints as
			// 12,345.68.
			output.AppendFormat("list total {0:#,0.##}\n", list.total);
			list.Shuffle();
			// The total is printed again after Shuffle, next to the new order.
			output.AppendFormat("shuffled:{0} list total {1:#,0.##}\n", Describe(list), list.total);
			return output.ToString();
		}

		static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Step(); }

		static void Log(StringBuilder output, DataScoreEvent e)
		{
			output.AppendFormat("{0} {1}: {2} points, combo {3}\n", e.type, e.variant, e.points, e.combo);
		}

		static string Describe(ScoreDisplayList list)
		{
			StringBuilder sb = new StringBuilder();
			foreach (ScoreDisplay d in list.displays) sb.AppendFormat(" {0} {1};", d.text, d.score);
			return sb.ToString();
		}
	}
}
