/// <summary>
/// Five consecutive values from 0 to 4, with Option0 as the zero default.
/// </summary>
internal enum BorderStyle3
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4
}
