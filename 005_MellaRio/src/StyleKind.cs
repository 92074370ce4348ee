/// <summary>
/// Seven members, Zero through Six, are numbered 0 to 6 implicitly.
/// </summary>
internal enum StyleKind
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
