/// <summary>
/// Values 0, 2 and 3, and 1 has no member name.
/// </summary>
internal enum PrintQuality
{
    Option0 = 0,

    Option1 = 2,

    Option2 = 3
}
