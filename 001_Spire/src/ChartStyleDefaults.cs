/// <summary>
/// Three int-backed members, Value0 to Value2, numbered 0 to 2.
/// </summary>
internal enum ChartStyleDefaults
{
    Value0,
    Value1,
    Value2
}
