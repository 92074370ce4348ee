/// <summary>
/// Six members, Zero to Five, are numbered 0 through 5 by default.
/// </summary>
internal enum TokenCategory
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five
}
