/// <summary>
/// Seven plain values, numbered 0 to 6 in declaration order.
/// </summary>
internal enum InputMethod
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5,
    Value6
}
