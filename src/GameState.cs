/// <summary>
/// The round that is chosen or played: picture, difficulty mode and rotation, shared by the menu
/// screens and the game scene. Mode and rotation start from the stored settings, so a new session
/// begins with the last choices.
/// </summary>
public static class GameState
{
    /// <summary>
    /// Columns and rows of a mode's grid.
    /// </summary>
    public struct FieldSize
    {
        public int Xcount;
        public int Ycount;

        public FieldSize(int x, int y)
        {
            Xcount = x;
            Ycount = y;
        }
    }

    /// <summary>
    /// One grid per mode (one difficulty toggle each), from few to many pieces, wider than high
    /// like the board: 12, 24, 48, 70 and 108 pieces.
    /// </summary>
    private static readonly FieldSize[] fieldSizes =
    {
        new FieldSize(4, 3), new FieldSize(6, 4), new FieldSize(8, 6), new FieldSize(10, 7), new FieldSize(12, 9)
    };

    public static bool isStartedNewGame;
    public static string PictureSetAlias;
    public static int Mode = SettingsManager.GetInt(SettingsManager.lastUsedMode);

    private static int index;
    private static bool rotation = SettingsManager.GetBoolean("is_rotation_enabled");

    public static int TotalModes
    {
        get { return fieldSizes.Length; }
    }

    public static FieldSize getFieldSize()
    {
        return fieldSizes[Mode];
    }

    public static int GetPiecesCount(int mode)
    {
        return fieldSizes[mode].Xcount * fieldSizes[mode].Ycount;
    }

    public static int GetPiecesCount()
    {
        return GetPiecesCount(Mode);
    }

    /// <summary>
    /// Index of the picture in its set.
    /// </summary>
    public static int GetIndex()
    {
        return index;
    }

    public static void SetIndex(int value)
    {
        index = value;
    }

    public static bool GetRotation()
    {
        return rotation;
    }

    public static void SetRotation(bool value)
    {
        rotation = value;
    }
}
