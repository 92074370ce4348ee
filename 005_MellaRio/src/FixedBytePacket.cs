/// <summary>
/// Packet whose two-byte buffer holds the given value followed by a zero byte.
/// </summary>
internal class FixedBytePacket : PacketBase
{
    internal FixedBytePacket(byte value)
    {
        this.fvs(4124);
        this.fvo(2);
        this.fvk = new byte[2];
        this.fvk[0] = value;
    }
}
