/// <summary>
/// None is -1, then Value0 through Value2 hold 0, 1 and 2.
/// </summary>
internal enum Visibility
{
    None = -1,
    Value0 = 0,
    Value1,
    Value2
}
