/// <summary>
/// Six plain values, numbered 0 to 5 in declaration order.
/// </summary>
internal enum FontWeight2
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5
}
