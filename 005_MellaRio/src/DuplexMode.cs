/// <summary>
/// Two values, 1 and 2, so the default 0 matches no member.
/// </summary>
internal enum DuplexMode
{
    Option0 = 1,

    Option1 = 2
}
