/// <summary>
/// Value0 is zero, and the other members are distinct negative codes down to -12.
/// </summary>
internal enum ReturnCode
{
    Value0,
    Value1 = -2,
    Value2 = -3,
    Value3 = -6,
    Value4 = -9,
    Value5 = -12
}
