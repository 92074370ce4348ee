/// <summary>
/// Six members, Zero through Five, carry the implicit values 0 to 5.
/// </summary>
internal enum EnvironmentKind
{
    Zero,
    One,
    Two,
    Three,
    Four,
    Five
}
