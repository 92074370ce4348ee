/// <summary>
/// Two members: Zero is 0 and the default, and One is 1.
/// </summary>
internal enum Orientation
{
    Zero,
    One
}
