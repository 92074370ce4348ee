/// <summary>
/// Two int-backed members: Value0 set to 0 and Value1 following as 1.
/// </summary>
internal enum OptionState
{
    Value0 = 0,
    Value1
}
