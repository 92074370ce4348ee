/*
 * Builds the 4-byte packet 0x1043: the low 16 bits of value go in bytes 0 and 1, and byte 2 is 1
 * when enabled, else 2.
 */
using System;
using System.Text;

class SessionFlagPacket : PacketBase
{
    internal SessionFlagPacket(bool enabled, int value)
    {
        fye((short)0x1043);
        fya(4);
        fxw = new byte[4];
        if (enabled)
        {
            fxw[2] |= 1;
        }
        else
        {
            fxw[2] |= 2;
        }
        Array.Copy(BitConverter.GetBytes((UInt16)value), 0, fxw, 0, 2);
    }
}
