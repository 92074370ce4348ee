/// <summary>
/// Three members stored as sbyte, numbered 0, 1 and 2 in order.
/// </summary>
internal enum PatternKind : sbyte
{
    Value0,
    Value1,
    Value2
}
