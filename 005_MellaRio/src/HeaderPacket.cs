/*
 * Builds a buffer sized by fyu() that starts with bytes 140 and 8, holds the index in bytes 2-3,
 * and sets byte 12 to 1 only when not enabled.
 */
using System;
internal class HeaderPacket : PacketBase
{
    internal HeaderPacket(ushort index, bool enabled)
    {
        this.fyz(2188);
        this.fyv(16);
        this.fyr = new byte[(int)this.fyu()];
        this.fyr[0] = 140;
        this.fyr[1] = 8;
        Array.Copy(BitConverter.GetBytes(index), 0, this.fyr, 2, 2);
        if (!enabled)
        {
            this.fyr[12] = 1;
        }
    }
}
