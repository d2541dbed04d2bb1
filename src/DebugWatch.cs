using System.Collections;

/// <summary>
/// Named values to watch while debugging, grouped under the section that Begin opens.
/// </summary>
public static class DebugWatch {
	public static Hashtable values = new Hashtable();
	private static string section = string.Empty;

	public static void Begin( string title ) {
		section = title + ": ";
	}

	public static void Add( string name, object value ) {
		values[section + name] = value;
	}

	public static void End() {
		section = string.Empty;
	}
}
