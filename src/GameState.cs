/// <summary>
/// Whether the parent's app is in a game (Client queues socket messages while Gaming).
/// </summary>
public enum GameState
{
    NotGaming,
    Gaming
}
