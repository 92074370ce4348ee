/// <summary>
/// Single-bit byte flags that combine by bitwise OR, e.g. First|Third = 0x5.
/// </summary>
[System.Flags]
internal enum OptionFlags : byte
{
    None = 0x0,
    First = 0x1,
    Second = 0x2,
    Third = 0x4,
    Fourth = 0x8,
    Fifth = 0x10,
}
