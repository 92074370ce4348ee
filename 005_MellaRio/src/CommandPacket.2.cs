/*
 * Builds a packet with a 40-byte payload for extended tab colours or a 20-byte one otherwise. The
 * size is stored at byte 12 and the colour index at 16. Extended colours also write the index at
 * byte 20 and the colour spec from byte 24.
 */
using System;

internal class CommandPacket : PacketBase
{
    public CommandPacket(int colorIndex, ColorSpec tabColor)
    {
        this.fwl((short)2146);
        if (tabColor.Kind() == BorderSide2.Extended)
        {
            this.fwh(40);
            this.fwd = new byte[40];
            this.fwd[12] = 40;
            this.fwd[20] = (byte)colorIndex;
        }
        else
        {
            this.fwh(20);
            this.fwd = new byte[20];
            this.fwd[12] = 20;
        }

        this.fwd[0] = 98;
        this.fwd[1] = 8;
        Array.Copy(BitConverter.GetBytes(colorIndex), 0, this.fwd, 16, 4);
        if (tabColor.Kind() == BorderSide2.Extended)
        {
            PacketWriter.baar(tabColor, this.fwd, 24);
        }
    }
}
