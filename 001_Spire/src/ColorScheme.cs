/// <summary>
/// Fourteen int members: 0, 1 and 2, then sparse explicit values from 7 up to 91.
/// </summary>
internal enum ColorScheme
{
    Value0,
    Value1,
    Value2,
    Value7 = 7,
    Value33 = 33,
    Value34 = 34,
    Value39 = 39,
    Value44 = 44,
    Value49 = 49,
    Value61 = 61,
    Value81 = 81,
    Value82 = 82,
    Value86 = 86,
    Value91 = 91
}
