/// <summary>
/// Seven members, Zero to Six, take the default values 0 to 6.
/// </summary>
internal enum DelimiterSize
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
