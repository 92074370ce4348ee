/// <summary>
/// Six int-backed members, Value0 to Value5, valued 0 through 5.
/// </summary>
internal enum BorderStyle2
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4,
    Value5
}
