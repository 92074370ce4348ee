/// <summary>
/// Three plain values, numbered 0 to 2 in declaration order.
/// </summary>
internal enum RetryPolicy3
{
    Value0,
    Value1,
    Value2
}
