// Stand-in for the portal's server: a small working replacement in the same process. It keeps
// user levels (with their pictures under the back folder), ratings, leaderboards, profiles,
// achievements, events and game logs in one text file in the back folder, read at start and
// written whenever a form changes it, so they last from one start to the next. It answers each
// action in the line format the scripts parse (first line -1 and a message on error). Every reply
// is computed from what was stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

public static class EvvivanServer {
	public class Level { public int id, status; public string title, data, authorHash, authorName; }
	public class Rating { public int score; public string comments; }
	public class Score { public string mode, player; public int level, score, balls; public float time; }
	public class Event { public string player, type, text, data; public bool screenshot; }

	/// <summary>Everything the server keeps, as it is written to the back folder.</summary>
	public class Store {
		public Dictionary<int, Level> levels = new Dictionary<int, Level>();
		public Dictionary<int, Dictionary<string, Rating>> ratings = new Dictionary<int, Dictionary<string, Rating>>();
		public List<Score> scores = new List<Score>();
		public List<Event> events = new List<Event>();
		public Dictionary<int, string> gameLogs = new Dictionary<int, string>();
		public Dictionary<string, HashSet<int>> achievements = new Dictionary<string, HashSet<int>>();
		public Dictionary<string, Dictionary<string, int>> profiles = new Dictionary<string, Dictionary<string, int>>();
		public Dictionary<string, string> names = new Dictionary<string, string>();
		public int nextLevel = 1, nextGame = 1;
	}

	static Store store = new Store();
	public static Dictionary<int, Level> levels { get { return store.levels; } }
	static Dictionary<int, Dictionary<string, Rating>> ratings { get { return store.ratings; } }
	public static List<Score> scores { get { return store.scores; } }
	public static List<Event> events { get { return store.events; } }
	public static Dictionary<int, string> gameLogs { get { return store.gameLogs; } }
	public static Dictionary<string, HashSet<int>> achievements { get { return store.achievements; } }
	static Dictionary<string, Dictionary<string, int>> profiles { get { return store.profiles; } }
	static Dictionary<string, string> names { get { return store.names; } }
	/// <summary>While set, no request reaches the server and each fails with an error, as offline.</summary>
	public static bool unreachable;

	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
	static string StoreFile() { return Path.Combine(Evvivan.BackFolder(), "server-store.json"); }

	/// <summary>Reads the store kept in the back folder, or starts an empty one where there is none.</summary>
	public static void Load() {
		store = File.Exists(StoreFile()) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(StoreFile()), json) : new Store();
		unreachable = false;
	}

	static void Save() {
		Directory.CreateDirectory(Evvivan.BackFolder());
		File.WriteAllText(StoreFile(), JsonSerializer.Serialize(store, json));
	}

	public static Dictionary<string, int> LoadProfile(string player, string name) {
		names[player] = name;
		Dictionary<string, int> saved;
		return profiles.TryGetValue(player, out saved) ? new Dictionary<string, int>(saved) : new Dictionary<string, int>();
	}

	public static void SaveProfile(string player, Dictionary<string, int> ints) {
		profiles[player] = new Dictionary<string, int>(ints);
		Save();
	}

	static string Field(Dictionary<string, string> fields, string name) {
		string value;
		if (!fields.TryGetValue(name, out value)) throw new ArgumentException("missing field " + name);
		return value;
	}
	static int Int(Dictionary<string, string> fields, string name) { return int.Parse(Field(fields, name), CultureInfo.InvariantCulture); }
	static string Num(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
	static string OneLine(string s) { return s.Replace("\r", string.Empty).Replace("\n", " "); }

	static float Average(int id) {
		Dictionary<string, Rating> r;
		return ratings.TryGetValue(id, out r) && r.Count > 0 ? (float)r.Values.Average(x => x.score) : 0;
	}
	static int Votes(int id) {
		Dictionary<string, Rating> r;
		return ratings.TryGetValue(id, out r) ? r.Count : 0;
	}

	static readonly string[] reads = { "splume_list_levels", "splume_editor_load", "splume_get_leaderboards", "splume_get_rating" };

	/// <summary>Answers one submitted form for the signed-in player; a form that may change the store writes it.</summary>
	public static string Handle(string action, string player, Dictionary<string, string> fields, Dictionary<string, byte[]> files) {
		string answer = Answer(action, player, fields, files);
		if (!reads.Contains(action)) Save();
		return answer;
	}

	static string Answer(string action, string player, Dictionary<string, string> fields, Dictionary<string, byte[]> files) {
		try {
			switch (action) {
				case "splume_list_levels": return ListLevels(Field(fields, "authorHash"));
				case "splume_editor_load": {
					Level level;
					if (!levels.TryGetValue(Int(fields, "id"), out level)) return "-1\nno such level";
					return "1\n" + level.id + "\n" + level.status + "\n" + level.title + "\n" + level.data.TrimEnd('\n');
				}
				case "splume_editor_save": return SaveLevel(player, fields, files);
				case "splume_new_leaderboard": {
					Score s = new Score { mode = Field(fields, "mode"), player = player, level = Int(fields, "level"), score = Int(fields, "score"),
						balls = Int(fields, "ballsFired"), time = float.Parse(Field(fields, "playTime"), CultureInfo.InvariantCulture) };
					scores.Add(s);
					return "1\n" + (Ranked(s.mode).IndexOf(s) + 1);
				}
				case "splume_get_leaderboards": {
					List<Score> table = Ranked(Field(fields, "mode"));
					return "#Scorelist " + table.Count + " entries\n" + string.Join("\n", table.Select((s, i) =>
						(i + 1) + "\t" + Name(s.player) + "\t" + string.Format("{0}:{1:00}", (int)s.time / 60, (int)s.time % 60) + "\t" + s.balls + "\t" + s.score));
				}
				case "splume_get_rating": {
					int id = Int(fields, "levelid");
					if (!levels.ContainsKey(id)) return "-1\nno such level";
					Dictionary<string, Rating> r;
					Rating mine = ratings.TryGetValue(id, out r) && r.ContainsKey(player) ? r[player] : null;
					return (mine == null ? "0\n0\n" : "1\n" + mine.score + "\n" + OneLine(mine.comments)) + "\n" + Num(Average(id)) + "\n" + Votes(id);
				}
				case "splume_set_rating": {
					int id = Int(fields, "levelid"), score = Int(fields, "score");
					if (!levels.ContainsKey(id)) return "-1\nno such level";
					if (score < 1 || score > 5) return "-1\nrating must be 1 to 5";
					if (player == "guest") return "-1\nguests cannot rate";
					if (!ratings.ContainsKey(id)) ratings[id] = new Dictionary<string, Rating>();
					ratings[id][player] = new Rating { score = score, comments = Field(fields, "comments") };
					return "1\n" + Num(Average(id)) + "\n" + Votes(id);
				}
				case "player_new_game": {
					int id = store.nextGame++;
					gameLogs[id] = string.Empty;
					return "1\n" + id;
				}
				case "player_game_log": {
					int id = Int(fields, "gamelogid");
					if (!gameLogs.ContainsKey(id)) return "-1\nno such game";
					gameLogs[id] += Field(fields, "scorelog");
					return "1";
				}
				case "player_achievement": {
					if (!achievements.ContainsKey(player)) achievements[player] = new HashSet<int>();
					return achievements[player].Add(Int(fields, "achievement")) ? "1\nnew" : "1\nalready";
				}
				case "player_event":
					events.Add(new Event { player = player, type = Field(fields, "type"), text = Field(fields, "text"), data = Field(fields, "data"), screenshot = files.ContainsKey("screenshot") });
					return "1\n" + events.Count;
			}
			return "-1\nunknown action " + action;
		} catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException) {
			return "-1\n" + e.Message;
		}
	}

	static string Name(string player) { string n; return names.TryGetValue(player, out n) ? n : player; }

	static List<Score> Ranked(string mode) {
		return scores.Where(s => s.mode == mode).OrderByDescending(s => s.score).ThenBy(s => s.time).ToList();
	}

	/// <summary>One author's levels, or "all": every shared level.</summary>
	static string ListLevels(string author) {
		List<Level> found = levels.Values.Where(l => author == "all" ? l.status == 1 : l.authorHash == author).OrderBy(l => l.id).ToList();
		return found.Count + string.Concat(found.Select(l => "\n" + l.id + "\t" + l.status + "\t" + l.title + "\t" + l.authorHash + "\t" + l.authorName + "\t" + Votes(l.id) + "\t" + Num(Average(l.id))));
	}

	/// <summary>Id -1 stores a new level under a new id; the screenshot becomes the level's picture.</summary>
	static string SaveLevel(string player, Dictionary<string, string> fields, Dictionary<string, byte[]> files) {
		int id = Int(fields, "id");
		Level level;
		if (id == -1) {
			level = new Level { id = store.nextLevel++, authorHash = Field(fields, "authorHash"), authorName = Name(Field(fields, "authorHash")) };
			levels[level.id] = level;
		} else if (!levels.TryGetValue(id, out level)) return "-1\nno such level";
		else if (level.authorHash != player) return "-1\nnot your level";
		level.status = Int(fields, "status");
		level.title = OneLine(Field(fields, "title"));
		level.data = Field(fields, "data");
		byte[] picture;
		if (files.TryGetValue("screenshot", out picture)) {
			string folder = Path.Combine(Evvivan.BackFolder(), "splume-levelpics");
			Directory.CreateDirectory(folder);
			File.WriteAllBytes(Path.Combine(folder, level.id + "-80.png"), picture);
		}
		return "1\n" + level.id;
	}
}
