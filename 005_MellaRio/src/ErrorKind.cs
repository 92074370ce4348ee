/// <summary>
/// Five members, Zero to Four, are numbered 0 through 4 by default.
/// </summary>
internal enum ErrorKind
{
    Zero,
    One,
    Two,
    Three,
    Four
}
