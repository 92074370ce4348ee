/// <summary>
/// Eleven values that cover 0 to 10 once each, assigned out of declaration order.
/// </summary>
internal enum WeekDay
{
    Value0,
    Value1 = 7,
    Value2 = 10,
    Value3 = 2,
    Value4 = 9,
    Value5 = 1,
    Value6 = 8,
    Value7 = 3,
    Value8 = 6,
    Value9 = 4,
    Value10 = 5
}
