/// <summary>
/// Mode numbers that GameState.Mode is compared with beside the difficulty modes
/// 0..GameState.TotalModes-1.
/// </summary>
public static class GameMode
{
    /// <summary>
    /// The whole picture shown as one image, not cut; no difficulty toggle selects it.
    /// </summary>
    public const int OneImage = -1;
}
