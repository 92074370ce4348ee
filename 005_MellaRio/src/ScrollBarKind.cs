/// <summary>
/// Values 0, 1 and 4, so 2 and 3 are unnamed.
/// </summary>
internal enum ScrollBarKind
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 4
}
