/// <summary>
/// Seven consecutive values from 0 to 6, with Option0 as the default.
/// </summary>
internal enum SortOrder2
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 5,

    Option6 = 6
}
