/// <summary>
/// Values 0 to 4, with Option5 aliasing Option0 at 0.
/// </summary>
internal enum ZoomLevel3
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 0
}
