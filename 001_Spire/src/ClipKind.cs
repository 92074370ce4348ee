/// <summary>
/// Two members stored as sbyte: Value0 is 0, Value1 is 1.
/// </summary>
internal enum ClipKind : sbyte
{
    Value0,
    Value1
}
