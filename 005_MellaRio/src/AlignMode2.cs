/// <summary>
/// Six names over the values 0 to 4, with Option5 sharing 0 with Option0.
/// </summary>
internal enum AlignMode2
{
    Option0 = 0,

    Option1 = 1,

    Option2 = 2,

    Option3 = 3,

    Option4 = 4,

    Option5 = 0
}
