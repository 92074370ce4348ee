/// <summary>
/// Builds an 18-byte buffer that is all zero except for the given value at byte 0.
/// </summary>
internal class BytePacket : BiffRecord3
{
    internal BytePacket(byte value)
        : base()
    {
        fwg(0x101D);
        fwc(0x12);
        buffer = new byte[0x12];
        buffer[0] = value;
    }
}
