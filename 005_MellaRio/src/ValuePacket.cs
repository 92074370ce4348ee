/*
 * Builds a two-byte packet holding the value truncated to a short; for example, 70000 becomes
 * 4464.
 */
using System;
internal partial class ValuePacket : PacketBase
{
    internal ValuePacket(int value)
    {
        this.fyz(4134);
        this.fyv(2);
        this.fyr = new byte[2];
        Array.Copy(BitConverter.GetBytes((short)value), this.fyr, 2);
    }
}
