/// <summary>
/// Eighteen members on the codes 2 to 19 in order, each OptionN equal to N + 2; for example,
/// Option10 is 12. The values 0 and 1 have no name.
/// </summary>
internal enum FontWeight
{
    Option0 = 2,

    Option1 = 3,

    Option2 = 4,

    Option3 = 5,

    Option4 = 6,

    Option5 = 7,

    Option6 = 8,

    Option7 = 9,

    Option8 = 10,

    Option9 = 11,

    Option10 = 12,

    Option11 = 13,

    Option12 = 14,

    Option13 = 15,

    Option14 = 16,

    Option15 = 17,

    Option16 = 18,

    Option17 = 19
}
