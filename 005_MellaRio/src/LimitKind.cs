/// <summary>
/// Levels 0 to 3, with LevelMax set to int.MaxValue, 2147483647.
/// </summary>
internal enum LimitKind : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    LevelMax = 2147483647,
}
