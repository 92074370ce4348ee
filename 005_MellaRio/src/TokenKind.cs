/// <summary>
/// Gives each value from 0 to 64 a KindN name and layers 48 OptionN aliases over a scattered
/// subset, so one number can print under either name when formatted. Option0 to Option7 match Kind0
/// to Kind7, after which the option order jumps: Option8 is 9, Option11 is 45 and Option15 is 11.
/// Values such as 8, 24 and 40 carry only a Kind name, while Option46 (255) and Option47 (256) lie
/// past Kind64 and have no Kind counterpart. Any int from 0 to 64 cast to TokenKind therefore lands
/// on a named member.
/// </summary>
internal enum TokenKind
{
    // The kinds as other layouts name them: KindN is (TokenKind)N, the number those layouts' copies cast to.
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind10 = 10,
    Kind11 = 11,
    Kind12 = 12,
    Kind13 = 13,
    Kind14 = 14,
    Kind15 = 15,
    Kind16 = 16,
    Kind17 = 17,
    Kind18 = 18,
    Kind19 = 19,
    Kind20 = 20,
    Kind21 = 21,
    Kind22 = 22,
    Kind23 = 23,
    Kind24 = 24,
    Kind25 = 25,
    Kind26 = 26,
    Kind27 = 27,
    Kind28 = 28,
    Kind29 = 29,
    Kind30 = 30,
    Kind31 = 31,
    Kind32 = 32,
    Kind33 = 33,
    Kind34 = 34,
    Kind35 = 35,
    Kind36 = 36,
    Kind37 = 37,
    Kind38 = 38,
    Kind39 = 39,
    Kind40 = 40,
    Kind41 = 41,
    Kind42 = 42,
    Kind43 = 43,
    Kind44 = 44,
    Kind45 = 45,
    Kind46 = 46,
    Kind47 = 47,
    Kind48 = 48,
    Kind49 = 49,
    Kind50 = 50,
    Kind51 = 51,
    Kind52 = 52,
    Kind53 = 53,
    Kind54 = 54,
    Kind55 = 55,
    Kind56 = 56,
    Kind57 = 57,
    Kind58 = 58,
    Kind59 = 59,
    Kind60 = 60,
    Kind61 = 61,
    Kind62 = 62,
    Kind63 = 63,
    Kind64 = 64,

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
