/// <summary>
/// Seven values declared out of numeric order, and 0, the default, has no name.
/// </summary>
internal enum ClipboardFormat
{
    Option0 = 1,
    Option1 = 2,
    Option2 = 5,
    Option3 = 3,
    Option4 = 4,
    Option5 = 6,
    Option6 = 32773
}
