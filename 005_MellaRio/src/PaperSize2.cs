/// <summary>
/// Six consecutive values from 0 to 5, with Option0 as the zero default.
/// </summary>
internal enum PaperSize2
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 5
}
