/// <summary>
/// Names the codes 1 through 70 except 29, in rising order. Up to Option27 the value is the index
/// plus one (Option0 is 1, Option27 is 28). From Option28 on it is the index plus two, because 29
/// is skipped (Option28 is 30, Option50 is 52, Option68 is 70). Neither 0, the default of an unset
/// field, nor 29 has a member, so both print as bare numbers.
/// </summary>
internal enum FieldType
{
    Option0 = 1,

    Option1 = 2,

    Option2 = 3,

    Option3 = 4,

    Option4 = 5,

    Option5 = 6,

    Option6 = 7,

    Option7 = 8,

    Option8 = 9,

    Option9 = 10,

    Option10 = 11,

    Option11 = 12,

    Option12 = 13,

    Option13 = 14,

    Option14 = 15,

    Option15 = 16,

    Option16 = 17,

    Option17 = 18,

    Option18 = 19,

    Option19 = 20,

    Option20 = 21,

    Option21 = 22,

    Option22 = 23,

    Option23 = 24,

    Option24 = 25,

    Option25 = 26,

    Option26 = 27,

    Option27 = 28,

    Option28 = 30,

    Option29 = 31,

    Option30 = 32,

    Option31 = 33,

    Option32 = 34,

    Option33 = 35,

    Option34 = 36,

    Option35 = 37,

    Option36 = 38,

    Option37 = 39,

    Option38 = 40,

    Option39 = 41,

    Option40 = 42,

    Option41 = 43,

    Option42 = 44,

    Option43 = 45,

    Option44 = 46,

    Option45 = 47,

    Option46 = 48,

    Option47 = 49,

    Option48 = 50,

    Option49 = 51,

    Option50 = 52,

    Option51 = 53,

    Option52 = 54,

    Option53 = 55,

    Option54 = 56,

    Option55 = 57,

    Option56 = 58,

    Option57 = 59,

    Option58 = 60,

    Option59 = 61,

    Option60 = 62,

    Option61 = 63,

    Option62 = 64,

    Option63 = 65,

    Option64 = 66,

    Option65 = 67,

    Option66 = 68,

    Option67 = 69,

    Option68 = 70
}
