/// <summary>
/// Three int-backed members, Value0 to Value2, numbered 0 to 2.
/// </summary>
internal enum StrikeKind
{
    Value0,
    Value1,
    Value2
}
