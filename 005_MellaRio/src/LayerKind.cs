/// <summary>
/// Four consecutive values from 0 to 3, and Option0 is the default.
/// </summary>
internal enum LayerKind
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3
}
