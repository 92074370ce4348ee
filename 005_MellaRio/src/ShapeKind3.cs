/// <summary>
/// Implicit values 0 to 2; default(ShapeKind3) is Value0.
/// </summary>
internal enum ShapeKind3
{
    Value0,
    Value1,
    Value2
}
