/// <summary>
/// Two members: Zero is 0 and the default, and One is 1.
/// </summary>
internal enum ToggleMode
{
    Zero,
    One
}
