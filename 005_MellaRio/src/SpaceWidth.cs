/// <summary>
/// Seven members, Zero to Six, take the implicit values 0 through 6.
/// </summary>
internal enum SpaceWidth
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
