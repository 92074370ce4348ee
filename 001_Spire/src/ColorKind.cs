/// <summary>
/// Four int-backed members with consecutive values 0 through 3.
/// </summary>
internal enum ColorKind
{
    Value0,
    Value1,
    Value2,
    Value3
}
