/*
 * Builds a fixed header record from a byte template, holding either two 16-bit values or one.
 */
using System;

internal class HeaderRecord : PacketBase
{
    internal HeaderRecord()
    {
        fye(2138);
    }

    internal void WriteHeaderFields(int first, int second)
    {
        // When both arguments are set, uses the 16-byte form with first at offset 10 and second at
        // offset 14.
        if (first != -1 && second != -1)
        {
            fya(16);
            fxw = new byte[] { 90, 8, 0, 0, 9, 0, 2, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
            Array.Copy(BitConverter.GetBytes((ushort)first), 0, fxw, 10, 2);
            Array.Copy(BitConverter.GetBytes((ushort)second), 0, fxw, 14, 2);
            return;
        }

        // Whichever argument is not -1 is stored; for example, first=3 and second=-1 writes 03 00
        // at offset 10. If both are -1, the value written is 0xFFFF.
        int value = first == -1 ? second : first;
        fya(12);
        fxw = new byte[] { 90, 8, 0, 0, 9, 0, 1, 0, 1, 0, 5, 0 };
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, fxw, 10, 2);
    }
}
