// Stand-in for the portal's server: a small working replacement in the same process that keeps
// what the game sends in memory and answers each action in the line format the scripts parse
// (first line -1 and a message on error).
using System;
using System.Collections.Generic;

public static class EvvivanServer {
	static readonly Dictionary<string, Dictionary<string, int>> profiles = new Dictionary<string, Dictionary<string, int>>();

	public static void Reset() {
		profiles.Clear();
	}

	public static Dictionary<string, int> LoadProfile(string player) {
		Dictionary<string, int> saved;
		return profiles.TryGetValue(player, out saved) ? new Dictionary<string, int>(saved) : new Dictionary<string, int>();
	}

	public static void SaveProfile(string player, Dictionary<string, int> ints) {
		profiles[player] = new Dictionary<string, int>(ints);
	}

	public static string Handle(string action, string player, Dictionary<string, string> fields, Dictionary<string, byte[]> files) {
		return "-1\nunknown action " + action;
	}
}
