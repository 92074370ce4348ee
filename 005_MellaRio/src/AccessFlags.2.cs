/// <summary>
/// Bit values; All is 63, combining Flag1 through Flag32 but not Flag64.
/// </summary>
internal enum AccessFlags
{
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    All = 63,
    Flag64 = 64
}
