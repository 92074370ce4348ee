/// <summary>
/// Sets length 12 and type code 2137 and puts 89, 8 and 1 in bytes 0, 1 and 4; SetFlag(false)
/// zeroes byte 4, while SetFlag(true) keeps it.
/// </summary>
class StatusPacket : PacketBase
{
    internal StatusPacket()
    {
        fye((short)2137);
        fya(12);
        fxw = new byte[(int)fxz()];
        fxw[0] = 89;
        fxw[1] = 8;
        fxw[4] = 1;
    }

    internal void SetFlag(bool A_0)
    {
        if (!A_0)
        {
            fxw[4] = 0;
        }
    }
}
