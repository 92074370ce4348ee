/// <summary>
/// Three ordered values numbered from one, so zero matches no member.
/// </summary>
internal enum AxisInfo
{
    First = 1,
    Second,
    Third,
}
