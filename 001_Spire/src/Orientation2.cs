/// <summary>
/// Two members stored as sbyte, with the values 0 and 1.
/// </summary>
internal enum Orientation2 : sbyte
{
    Value0,
    Value1
}
