/// <summary>
/// Four members stored as sbyte, with values 0 through 3.
/// </summary>
internal enum CornerKind : sbyte
{
    Value0,
    Value1,
    Value2,
    Value3
}
