/// <summary>
/// The byte base limits values to 0-255; the five flags together make 31.
/// </summary>
[System.Flags]
internal enum StyleFlags : byte
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16
}
