/// <summary>
/// Option0 and Option1 share 0, leaving three distinct values, 0 to 2.
/// </summary>
internal enum UpdateMode
{
    Option0 = 0,

    Option1 = 0,

    Option2 = 1,

    Option3 = 2
}
