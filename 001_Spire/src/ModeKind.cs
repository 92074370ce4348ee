/// <summary>
/// Two int-backed members: Value0 is explicitly 0, Value1 follows as 1.
/// </summary>
internal enum ModeKind
{
    Value0 = 0,
    Value1
}
