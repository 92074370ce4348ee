internal enum SortOrder
{
    /// <summary>
    /// Three sort orders, numbered 0, 1 and 2.
    /// </summary>
    Order0 = 0,
    Order1 = 1,
    Order2 = 2
}
