/// <summary>
/// Three members, Zero through Two, are numbered 0 to 2 by default.
/// </summary>
internal enum SpacingMode
{
    Zero,
    One,
    Two
}
