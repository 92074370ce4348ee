/*
 * Builds an 8-byte record of type 222 from an arrow theme. Byte 0 is set to 12, bytes 2–3 hold the
 * width, bytes 4–5 the length, and bytes 6 and 7 the head and tail types; byte 1 stays zero.
 */
using System;

internal class WindowInfoRecord : RecordBase2
{
    public WindowInfoRecord(ArrowTheme theme)
    {
        this.RecordType(222);
        this.DataSize(8);
        this.RecordData = new byte[8];
        this.RecordData[0] = 12;
        Array.Copy(BitConverter.GetBytes(theme.Width), 0, this.RecordData, 2, 2);
        Array.Copy(BitConverter.GetBytes(theme.Length), 0, this.RecordData, 4, 2);
        this.RecordData[6] = (byte)theme.HeadType;
        this.RecordData[7] = (byte)theme.TailType;
    }
}
