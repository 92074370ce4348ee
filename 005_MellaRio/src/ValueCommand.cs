/*
 * Truncates the int to 16 bits (70000 becomes 4464) and stores it as a two-byte payload.
 */
using System;

internal class ValueCommand : PacketBase
{
    internal ValueCommand(int value)
    {
        base.fye((short)2067 * 2);
        base.fya(2);
        this.fxw = new byte[2];
        Array.Copy(BitConverter.GetBytes((ushort)value), this.fxw, 2);
    }
}
