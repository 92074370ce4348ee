/// <summary>
/// Six named values, Row through Book, numbered 0 through 5 in order.
/// </summary>
internal enum HorizontalAlignment2
{
    Row = 0,
    Column = 1,
    Cell = 2,
    Range = 3,
    Sheet = 4,
    Book = 5,
}
