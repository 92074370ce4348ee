/*
 * Builds a ten-byte record body, allocated by the constructor and filled by WriteHeaderFields from
 * a ColorRecord.
 */
using System;
internal class HeaderRecord : RecordBase
{
    internal void WriteHeaderFields(ColorRecord color)
    {
        // Each value takes two bytes, in platform byte order, at offsets 0, 2, 4, 6 and 8.
        Array.Copy(BitConverter.GetBytes(color.aecq), 0, this.fxh, 0, 2);
        Array.Copy(BitConverter.GetBytes(color.aecr), 0, this.fxh, 2, 2);
        Array.Copy(BitConverter.GetBytes(color.aecu), 0, this.fxh, 4, 2);
        Array.Copy(BitConverter.GetBytes(color.aecs), 0, this.fxh, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)color.aect), 0, this.fxh, 8, 2);
    }
    internal HeaderRecord()
    {
        this.fxp(4192);
        this.fxl(10);
        this.fxh = new byte[10];
    }
}
