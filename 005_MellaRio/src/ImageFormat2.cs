/// <summary>
/// Ten members use each value from 0 to 9 once, out of order, and Option8 is 0.
/// </summary>
internal enum ImageFormat2
{
    Option0 = 6,
    Option1 = 2,
    Option2 = 1,
    Option3 = 4,
    Option4 = 5,
    Option5 = 8,
    Option6 = 3,
    Option7 = 7,
    Option8 = 0,
    Option9 = 9
}
