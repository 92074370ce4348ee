/// <summary>
/// Two plain values, numbered 0 and 1 in declaration order.
/// </summary>
internal enum ToggleState4
{
    Value0,
    Value1
}
