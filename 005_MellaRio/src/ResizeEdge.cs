/// <summary>
/// Six members cover each value from 0 to 5 once, declared out of order.
/// </summary>
internal enum ResizeEdge
{
    Option0 = 0,
    Option1 = 3,
    Option2 = 5,
    Option3 = 2,
    Option4 = 4,
    Option5 = 1
}
