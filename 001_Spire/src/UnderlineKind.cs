/// <summary>
/// Three members stored as sbyte, with consecutive values 0 to 2.
/// </summary>
internal enum UnderlineKind : sbyte
{
    Value0,
    Value1,
    Value2
}
