/// <summary>
/// Five members, Zero to Four, hold the implicit values 0 through 4.
/// </summary>
internal enum ArrowKind
{
    Zero,
    One,
    Two,
    Three,
    Four
}
