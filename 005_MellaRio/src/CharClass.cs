/// <summary>
/// Values 0 to 2 come first, then explicit codes from 7 up to 91.
/// </summary>
internal enum CharClass
{
    Value0,
    Value1,
    Value2,
    Value3 = 7,
    Value4 = 33,
    Value5 = 34,
    Value6 = 39,
    Value7 = 44,
    Value8 = 49,
    Value9 = 61,
    Value10 = 81,
    Value11 = 82,
    Value12 = 86,
    Value13 = 91
}
