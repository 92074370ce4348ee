/// <summary>
/// Five members, Zero to Four, are numbered 0 through 4 implicitly.
/// </summary>
internal enum OutputKind
{
    Zero,
    One,
    Two,
    Three,
    Four
}
