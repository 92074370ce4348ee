internal partial class ByteValuePacket : PacketBase
{
    internal ByteValuePacket(byte A_0)
    {
        fye((short)4124);
        fya(2);
        fxw = new byte[2];
        // The value goes in byte 0 only; byte 1 of the two-byte payload stays zero.
        fxw[0] = A_0;
    }
}
