/// <summary>
/// Three consecutive codes from 1950 to 1952, so the default 0 is unnamed.
/// </summary>
internal enum YearCode
{
    Option0 = 1950,

    Option1 = 1951,

    Option2 = 1952
}
