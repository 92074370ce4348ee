/// <summary>
/// Seven members, Zero to Six, take the default values 0 through 6.
/// </summary>
internal enum SymbolClass
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five,
    Six
}
