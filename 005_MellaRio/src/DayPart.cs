/// <summary>
/// Four plain values, numbered 0 to 3 in declaration order.
/// </summary>
internal enum DayPart
{
    Value0,
    Value1,
    Value2,
    Value3
}
