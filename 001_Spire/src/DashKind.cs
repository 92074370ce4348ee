/// <summary>
/// Three int-backed members with consecutive values 0, 1 and 2.
/// </summary>
internal enum DashKind
{
    Value0,
    Value1,
    Value2
}
