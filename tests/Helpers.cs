using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the player as a new user would, signed in as the given player or a guest.</summary>
	public static class Start
	{
		public static Session Boot(string player = "Tester", string scene = null, string back = null)
		{
			Environment.SetEnvironmentVariable("EVVIVAN_PLAYER", player);
			Environment.SetEnvironmentVariable("EVVIVAN_BACK", back ?? FreshBack());
			Debug.quiet = true;
			Session s = new Session(scene);
			if (scene == null) s.Frames(400);
			return s;
		}

		/// <summary>A new back folder of the test's own, holding the music as the program's does; the server's store starts empty there.</summary>
		public static string FreshBack()
		{
			string back = Path.Combine(Path.GetTempPath(), "evvivan-back", Guid.NewGuid().ToString());
			Directory.CreateDirectory(back);
			File.Copy(Path.Combine(AppContext.BaseDirectory, "back", "splume-bgm.ogg"), Path.Combine(back, "splume-bgm.ogg"));
			Environment.SetEnvironmentVariable("EVVIVAN_BACK", back);
			return back;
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
