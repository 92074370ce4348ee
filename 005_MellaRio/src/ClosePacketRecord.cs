/*
 * Builds a fixed-layout record body; each setter replaces the whole buffer with the same two
 * leading bytes, so only the last call's values remain.
 */
using System;

internal class ClosePacketRecord : RecordBase
{
    internal ClosePacketRecord()
    {
        fxp((short)2131);
    }

    internal void SetRectangle(int x, int y, int width, int height)
    {
        fxl(12);
        buffer = new byte[fxk()];
        buffer[0] = 83;
        buffer[1] = 8;
        // Each value is cast to ushort and stored in two bytes at offsets 4 to 10.
        Array.Copy(BitConverter.GetBytes((ushort)x), 0, buffer, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)y), 0, buffer, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)width), 0, buffer, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)height), 0, buffer, 10, 2);
    }

    internal void SetFlag(int value)
    {
        fxl(12);
        buffer = new byte[fxk()];
        buffer[0] = 83;
        buffer[1] = 8;
        // Keeps only the low byte; 258 becomes 2.
        buffer[4] = (byte)value;
    }

    internal void SetMode(int mode)
    {
        fxl(12);
        buffer = new byte[fxk()];
        buffer[0] = 83;
        buffer[1] = 8;
        buffer[4] = (byte)mode;
    }
}
