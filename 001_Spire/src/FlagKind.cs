/// <summary>
/// Two members stored as sbyte, holding the values 0 and 1.
/// </summary>
internal enum FlagKind : sbyte
{
    Value0,
    Value1
}
