/// <summary>
/// Two int-backed members: Value0 explicitly 0, Value1 following as 1.
/// </summary>
internal enum SwitchKind
{
    Value0 = 0,
    Value1
}
