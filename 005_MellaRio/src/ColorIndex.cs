/// <summary>
/// Thirty members cover each value from 0 to 29 exactly once, in scrambled order. Enum.GetValues
/// returns them sorted by value, so Option29 (0) comes first.
/// </summary>
internal enum ColorIndex
{
    Option0 = 18,

    Option1 = 8,

    Option2 = 3,

    Option3 = 22,

    Option4 = 11,

    Option5 = 5,

    Option6 = 25,

    Option7 = 15,

    Option8 = 19,

    Option9 = 28,

    Option10 = 29,

    Option11 = 13,

    Option12 = 9,

    Option13 = 7,

    Option14 = 12,

    Option15 = 14,

    Option16 = 1,

    Option17 = 2,

    Option18 = 4,

    Option19 = 23,

    Option20 = 6,

    Option21 = 26,

    Option22 = 16,

    Option23 = 20,

    Option24 = 24,

    Option25 = 27,

    Option26 = 17,

    Option27 = 21,

    Option28 = 10,

    Option29 = 0
}
