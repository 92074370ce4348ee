/// <summary>
/// Three members stored as sbyte, with values 0, 1 and 2.
/// </summary>
internal enum HeadKind : sbyte
{
    Value0,
    Value1,
    Value2
}
