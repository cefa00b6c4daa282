/// <summary>
/// App-wide game state.
/// </summary>
public static class Game
{
    /// <summary>
    /// True while the brush link is connected (set by LiveGrushScript on connect and reset).
    /// </summary>
    public static bool mBlueToothOpened;
}
