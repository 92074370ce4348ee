/// <summary>
/// Codes 2 to 25, without 18 and 21. Option0 to Option13 are 2 to 15 in order; Option14 is 20,
/// Option15 is 16, Option16 is 19 and Option17 is 17; Option18 to Option21 are 22 to 25.
/// </summary>
internal enum KeyCode2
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

    Option14 = 20,

    Option15 = 16,

    Option16 = 19,

    Option17 = 17,

    Option18 = 22,

    Option19 = 23,

    Option20 = 24,

    Option21 = 25
}
