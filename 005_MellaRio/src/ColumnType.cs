/// <summary>
/// Four values from 6 to 9, and the default 0 matches no member.
/// </summary>
internal enum ColumnType
{
    Option0 = 6,

    Option1 = 7,

    Option2 = 8,

    Option3 = 9
}
