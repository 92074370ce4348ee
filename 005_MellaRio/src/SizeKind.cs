internal enum SizeKind
{
    /// <summary>
    /// Four size kinds, 0 through 3.
    /// </summary>
    Size0 = 0,
    Size1 = 1,
    Size2 = 2,
    Size3 = 3
}
