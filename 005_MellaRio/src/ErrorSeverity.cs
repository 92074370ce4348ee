/// <summary>
/// Four plain values, numbered 0 to 3 in declaration order.
/// </summary>
internal enum ErrorSeverity
{
    Value0,
    Value1,
    Value2,
    Value3
}
