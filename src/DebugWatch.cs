using UnityEngine;

/// <summary>
/// Named values to watch while debugging, grouped under the section that Begin opens: each value
/// Add receives goes to the log as a line of its own, under its section's title.
/// </summary>
public static class DebugWatch {
	private static string section = string.Empty;

	public static void Begin( string title ) {
		section = title + ": ";
	}

	public static void Add( string name, object value ) {
		Debug.Log(section + name + " = " + value);
	}

	public static void End() {
		section = string.Empty;
	}
}
