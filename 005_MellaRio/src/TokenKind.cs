/// <summary>
/// Declaration order does not follow numeric order; for example Option15 is 11 and Option44 is 58.
/// Option47 is 256, which does not fit in one byte, unlike every other member.
/// </summary>
internal enum TokenKind
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 5,

    Option6 = 6,

    Option7 = 7,

    Option8 = 9,

    Option9 = 14,

    Option10 = 15,

    Option11 = 45,

    Option12 = 46,

    Option13 = 47,

    Option14 = 48,

    Option15 = 11,

    Option16 = 16,

    Option17 = 17,

    Option18 = 18,

    Option19 = 19,

    Option20 = 22,

    Option21 = 23,

    Option22 = 26,

    Option23 = 28,

    Option24 = 41,

    Option25 = 42,

    Option26 = 43,

    Option27 = 44,

    Option28 = 20,

    Option29 = 12,

    Option30 = 13,

    Option31 = 10,

    Option32 = 21,

    Option33 = 30,

    Option34 = 31,

    Option35 = 29,

    Option36 = 32,

    Option37 = 33,

    Option38 = 34,

    Option39 = 35,

    Option40 = 36,

    Option41 = 37,

    Option42 = 38,

    Option43 = 39,

    Option44 = 58,

    Option45 = 57,

    Option46 = 255,

    Option47 = 256
}
