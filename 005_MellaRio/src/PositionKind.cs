internal enum PositionKind
{
    /// <summary>
    /// Four position kinds, numbered 0 through 3.
    /// </summary>
    Position0 = 0,
    Position1 = 1,
    Position2 = 2,
    Position3 = 3
}
