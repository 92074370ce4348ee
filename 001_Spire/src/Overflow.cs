/// <summary>
/// Four members stored as sbyte, with consecutive values 0 through 3.
/// </summary>
internal enum Overflow : sbyte
{
    Value0,
    Value1,
    Value2,
    Value3
}
