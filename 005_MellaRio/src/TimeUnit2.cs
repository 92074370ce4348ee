/// <summary>
/// Fourteen names on the values 0 to 9, in which Option0/1, Option2/3, Option8/9 and Option12/13
/// are aliased pairs.
/// </summary>
internal enum TimeUnit2
{
    Option0 = 0,

    Option1 = 0,

    Option2 = 1,

    Option3 = 1,

    Option4 = 2,

    Option5 = 3,

    Option6 = 4,

    Option7 = 5,

    Option8 = 6,

    Option9 = 6,

    Option10 = 7,

    Option11 = 8,

    Option12 = 9,

    Option13 = 9
}
