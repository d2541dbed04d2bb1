/// <summary>
/// Sent on the "game" channel when a new level starts.
/// </summary>
[System.Serializable]
public class MessageNewLevel {
}
