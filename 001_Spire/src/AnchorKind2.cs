/// <summary>
/// Four int-backed members, Value0 through Value3, numbered 0 to 3.
/// </summary>
internal enum AnchorKind2
{
    Value0,
    Value1,
    Value2,
    Value3
}
