/// <summary>
/// Values 0, 1, 2, 4 and 8: a zero member plus four single-bit masks.
/// </summary>
internal enum FlagSet : int
{
    Flag0 = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
}
