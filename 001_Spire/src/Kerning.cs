/// <summary>
/// Five int-backed members with consecutive values from 0 to 4.
/// </summary>
internal enum Kerning
{
    Value0,
    Value1,
    Value2,
    Value3,
    Value4
}
