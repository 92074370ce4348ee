/// <summary>
/// Five plain values, numbered 0 to 4 in declaration order.
/// </summary>
internal enum StorageMode
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4
}
