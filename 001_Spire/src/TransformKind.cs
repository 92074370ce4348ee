/// <summary>
/// None is -1; Value0, Value1 and Value2 follow implicitly as 0, 1, 2.
/// </summary>
internal enum TransformKind
{
    None = -1,
    Value0,
    Value1,
    Value2
}
