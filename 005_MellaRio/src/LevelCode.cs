internal enum LevelCode
{
    /// <summary>
    /// Six level codes, 0 through 5, matching the values in LevelCodeB.
    /// </summary>
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5

}
