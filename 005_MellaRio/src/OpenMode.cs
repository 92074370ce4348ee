/// <summary>
/// Two values, 0 and 2, and 1 has no member name.
/// </summary>
internal enum OpenMode
{
    Option0 = 0,

    Option1 = 2
}
