/// <summary>
/// Two values numbered from 1, so a zero default names neither member.
/// </summary>
internal enum AccessLevel
{
    Value0 = 1,
    Value1
}
