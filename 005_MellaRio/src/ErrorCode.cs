/// <summary>
/// Codes from 0 to 55 with gaps. Option4 and Option5 share the value 4, so ToString of 4 may return
/// either name.
/// </summary>
internal enum ErrorCode
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 4,

    Option6 = 6,

    Option7 = 7,

    Option8 = 9,

    Option9 = 10,

    Option10 = 11,

    Option11 = 20,

    Option12 = 23,

    Option13 = 25,

    Option14 = 26,

    Option15 = 27,

    Option16 = 39,

    Option17 = 43,

    Option18 = 55
}
