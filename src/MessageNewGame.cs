/// <summary>
/// Sent on the "game" channel when a new game starts.
/// </summary>
[System.Serializable]
public class MessageNewGame {
}
