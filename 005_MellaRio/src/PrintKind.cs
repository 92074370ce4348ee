internal enum PrintKind
{
    /// <summary>
    /// Six print kinds, numbered 0 through 5.
    /// </summary>
    Print0 = 0,
    Print1 = 1,
    Print2 = 2,
    Print3 = 3,
    Print4 = 4,
    Print5 = 5
}
