/// <summary>
/// Two members: Zero is 0 and also the default; One is 1.
/// </summary>
internal enum BraceStyle
{
    Zero,
    One
}
