/// <summary>
/// Three styles with values 0, 1 and 2, and Option0 is the default.
/// </summary>
internal enum CursorStyle
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2
}
