/// <summary>
/// Five members, Zero to Four, are numbered 0 through 4 by default.
/// </summary>
internal enum LimitPlacement
{
    Zero,
    One,
    Two,
    Three,
    Four
}
