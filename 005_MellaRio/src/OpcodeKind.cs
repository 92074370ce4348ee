/// <summary>
/// Explicit codes declared out of order, for example Value7 is 5 and Value11 is 255.
/// </summary>
internal enum OpcodeKind
{
    Value0,
    Value1,
    Value2 = 6,
    Value3 = 11,
    Value4 = 12,
    Value5 = 13,
    Value6 = 14,
    Value7 = 5,
    Value8 = 15,
    Value9 = 16,
    Value10 = 17,
    Value11 = 255
}
