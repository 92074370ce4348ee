/// <summary>
/// The kind of arrow head at one end of a shape's line (the Office drawing line-end numbers: none 0,
/// triangle 1, stealth 2, diamond 3, oval 4, open 5), as the arrow painters cast and name them.
/// </summary>
internal enum ProtectionFlag
{
    None = 0,
    Triangle = 1,
    Stealth = 2,
    Diamond = 3,
    Oval = 4,
    Open = 5,
    Arrow = 6,
}

/// <summary>The width of an arrow head: narrow (the default) 0, medium 1, large 2.</summary>
internal enum ArrowSide
{
    Narrow = 0,
    Default = 0,
    Medium = 1,
    Large = 2,
}

/// <summary>The length (short, medium, long) or, for other callers, the width (narrow, medium, wide) of an arrow head.</summary>
internal enum ArrowPlacement
{
    Short = 0,
    Narrow = 0,
    Medium = 1,
    Wide = 2,
}

/// <summary>The theme colour a line takes its colour from; None when it has its own colour.</summary>
internal enum ThemeInfo
{
    None = 0,
}
