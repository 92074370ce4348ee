/*
 * Starts a four-byte payload as 00 00 FF 00; WriteFlagsAndId then sets byte 0 and overwrites bytes
 * 2–3.
 */
using System;

internal class PaneRecord2 : PacketBase
{
    internal PaneRecord2()
    {
        fye(0x225);
        fya(4);
        fxw = new byte[4] { 0, 0, 0xff, 0 };
    }

    internal void WriteFlagsAndId(byte flags, ushort id)
    {
        fxw[0] = flags;
        Array.Copy(BitConverter.GetBytes(id), 0, fxw, 2, 2);
    }
}
