/*
 * Builds a 16-byte command holding two fixed bytes, a 16-bit id at offset 2 and an optional byte
 * at offset 12.
 */
using System;

internal class HeaderCommand : PacketBase
{
    internal HeaderCommand(ushort id, bool flag)
    {
        base.fye((short)1094 * 2);
        base.fya(0x10);
        // fxz() is read only after fya(0x10) has run.
        this.fxw = new byte[this.fxz()];
        this.fxw[0] = 140;
        this.fxw[1] = 8;
        Array.Copy(BitConverter.GetBytes(id), 0, this.fxw, 2, 2);
        if (!flag)
        {
            // Byte 12 is 1 when flag is false; otherwise it stays zero.
            this.fxw[12] = 1;
        }
    }
}
