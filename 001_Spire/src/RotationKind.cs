/// <summary>
/// Three int-backed members: Value0 explicitly 0, then 1 and 2.
/// </summary>
internal enum RotationKind
{
    Value0 = 0,
    Value1,
    Value2
}
