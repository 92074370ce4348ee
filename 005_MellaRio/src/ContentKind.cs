/// <summary>
/// Three plain values, numbered 0 to 2 in declaration order.
/// </summary>
internal enum ContentKind
{
    Value0,
    Value1,
    Value2
}
