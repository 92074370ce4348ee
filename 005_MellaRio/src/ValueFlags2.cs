internal enum ValueFlags2
{
    /// <summary>
    /// Eight single-bit values, 1 through 128, covering the bits of one byte.
    /// </summary>
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32,
    Flag64 = 64,
    Flag128 = 128
}
