/// <summary>
/// Whether the selected child is in a game.
/// </summary>
public enum ChildState
{
    NotGaming,
    Gaming
}
