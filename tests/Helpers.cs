using System;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the player as a new user would, signed in as the given player or a guest.</summary>
	public static class Start
	{
		public static Session Boot(string player = "Tester", string scene = null)
		{
			Environment.SetEnvironmentVariable("EVVIVAN_PLAYER", player);
			Debug.quiet = true;
			Session s = new Session(scene);
			if (scene == null) s.Frames(400);
			return s;
		}

		/// <summary>Runs frames until the screen shows text, at most max of them; returns the screen.</summary>
		public static string Until(this Session s, string text, int max = 1000)
		{
			for (int i = 0; i < max && !s.Screen().Contains(text); i++) s.Frames(1);
			return s.Screen();
		}

		public static string Do(this Session s, params string[] commands)
		{
			string output = string.Empty;
			foreach (string c in commands) output += s.Command(c) + "\n";
			return output;
		}
	}
}
