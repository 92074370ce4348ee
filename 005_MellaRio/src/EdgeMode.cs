/// <summary>
/// Two values, 0 and 8, and the values 1 to 7 have no name.
/// </summary>
internal enum EdgeMode
{
    Option0 = 0,

    Option1 = 8
}
