/// <summary>
/// Sixteen-byte tagged union: a short Tag at byte 0 and a payload at byte 8 that every value field
/// shares, so writing one field overwrites the others.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 1, Size = 16)]
internal struct PackedValue
{
    /// <summary>
    /// Tag fills bytes 0 and 1, and bytes 2 to 7 belong to no field.
    /// </summary>
    [System.Runtime.InteropServices.FieldOffset(0)]
    public short Tag;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public System.IntPtr Pointer;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public byte ByteValue;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public int IntValue;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public bool Flag;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public System.Int64 LongValue;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public double DoubleValue;

    [System.Runtime.InteropServices.FieldOffset(8)]
    public short ShortValue;

    /// <summary>
    /// Starts four bytes into the payload, so it overlaps the upper half of LongValue and
    /// DoubleValue.
    /// </summary>
    [System.Runtime.InteropServices.FieldOffset(12)]
    public System.IntPtr OffsetValue;
}
