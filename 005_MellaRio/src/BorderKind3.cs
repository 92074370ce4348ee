/// <summary>
/// Nine border kinds, numbered 0 through 8 with no gaps.
/// </summary>
internal enum BorderKind3
{
    Border0 = 0,
    Border1 = 1,
    Border2 = 2,
    Border3 = 3,
    Border4 = 4,
    Border5 = 5,
    Border6 = 6,
    Border7 = 7,
    Border8 = 8
}
