/// <summary>
/// Four int-backed members with consecutive values from 0 to 3.
/// </summary>
internal enum FillStyle2
{
    Value0,
    Value1,
    Value2,
    Value3
}
