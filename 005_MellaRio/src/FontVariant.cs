/// <summary>
/// Seven members, Zero through Six, are numbered 0 to 6 by default.
/// </summary>
internal enum FontVariant
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
