/// <summary>
/// Seven fill kinds, numbered 0 through 6 with no gaps.
/// </summary>
internal enum FillKind5
{
    Fill0 = 0,
    Fill1 = 1,
    Fill2 = 2,
    Fill3 = 3,
    Fill4 = 4,
    Fill5 = 5,
    Fill6 = 6
}
