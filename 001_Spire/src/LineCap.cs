/// <summary>
/// Three members stored as sbyte, holding the values 0, 1 and 2.
/// </summary>
internal enum LineCap : sbyte
{
    Value0,
    Value1,
    Value2
}
