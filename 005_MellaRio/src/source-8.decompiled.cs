/*
 * Builds a fixed 20-byte record of type 4117 tied to a CellFormat5. The constructor fills in
 * default bytes. FillStatus overwrites them with four 32-bit values taken from a Canvas and
 * adjusts byte 16 and the bit flags in byte 18. ResetFlags and SetMode change byte 16 afterwards.
 */
using System;

internal class StatusPacket : PacketBase
{
    internal StatusPacket(CellFormat5 format)
    {
        foq(4117);
        foh = format;
        fom(20);
        foi = new byte[20];
        foi[16] = 3;
        foi[17] = 1;
        foi[18] = 31;
        foi[0] = 103;
        foi[1] = 13;
        foi[4] = 251;
        foi[5] = 5;
        foi[8] = 24;
        foi[9] = 2;
        foi[12] = 94;
        foi[13] = 2;
    }

    internal void ResetFlags()
    {
        foi[16] = 7;
    }

    internal void FillStatus(Canvas canvas)
    {
        Array.Copy(BitConverter.GetBytes(canvas.__n4a44dc15364204a80fe80e90()), 0, foi, 0, 4);
        Array.Copy(BitConverter.GetBytes(canvas.qoq()), 0, foi, 4, 4);
        int value = 0;
        // A nonzero qpj value is used as is; a zero falls back to 532 only when qoy is true, and
        // otherwise stays 0.
        if (canvas.qpj() != 0)
        {
            value = canvas.qpj();
        }
        else if (canvas.qoy())
        {
            value = 532;
        }
        Array.Copy(BitConverter.GetBytes(value), 0, foi, 8, 4);
        value = 0;
        if (canvas.qpg() != 0)
        {
            value = canvas.qpg();
        }
        else if (canvas.qoy())
        {
            value = 323;
        }
        Array.Copy(BitConverter.GetBytes(value), 0, foi, 12, 4);
        if (!canvas.qot())
        {
            // Byte 18 is reset to 2, which drops the constructor's bits, before bits 4 and 8 are
            // added.
            foi[18] = 2;
            foi[16] = 7;
            if (canvas.qou())
            {
                foi[18] |= 4;
            }
            if (canvas.qow())
            {
                foi[18] |= 8;
            }
        }
        if (canvas.ztc())
        {
            foi[18] |= 16;
        }
    }

    internal void SetMode(byte mode)
    {
        foi[16] = mode;
        if (mode == 0 || mode == 2)
        {
            // Masking with 239 clears only bit 16, the bit that FillStatus sets when ztc is true.
            foi[18] &= 239;
        }
    }
}
