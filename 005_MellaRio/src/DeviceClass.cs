/// <summary>
/// Six values, numbered 0 to 5, each stored in a single byte.
/// </summary>
internal enum DeviceClass : byte
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5
}
