/// <summary>
/// Two int-backed members, Value0 and Value1, holding 0 and 1.
/// </summary>
internal enum SizeMode2
{
    Value0,
    Value1
}
