/*
 * Builds a packet tagged 51 with a two-byte body; levels 0, 1 and 2 set the first byte to 3, 2 and
 * 1, and any other level leaves it zero.
 */
using MellaRio;

internal class OptionPacket : PacketBase
{
    internal OptionPacket(Level level) : base()
    {
        foq((short)51);
        fom(2);
        foi = new byte[2];
        switch (level)
        {
            case (Level)0:
                foi[(0)] = 3;
                break;
            case (Level)1:
                foi[(0)] = 2;
                break;
            case (Level)2:
                foi[(0)] = 1;
                break;
        }
    }
}
