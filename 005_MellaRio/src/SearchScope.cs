/// <summary>
/// Values run 0 to 5, and Value6 is set to 0, so it equals Value0.
/// </summary>
internal enum SearchScope
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5,
    Value6 = 0
}
