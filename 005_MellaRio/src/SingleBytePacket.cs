internal partial class SingleBytePacket : PacketBase
{
    internal SingleBytePacket(byte value)
    {
        this.fyz(4125);
        this.fyv(18);
        this.fyr = new byte[18];
        // Only byte 0 holds the value; bytes 1-17 stay zero.
        this.fyr[0] = value;
    }
}
