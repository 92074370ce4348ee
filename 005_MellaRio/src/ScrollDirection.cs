/// <summary>
/// Values run 0 to 4, and Value5 is set to 0, so it equals Value0.
/// </summary>
internal enum ScrollDirection
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5 = 0
}
