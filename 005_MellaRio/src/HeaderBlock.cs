/*
 * Serializes a cell format into a fixed 14-byte record of type 4156: a one-byte font kind code,
 * then the style index, flags and scale copied at fixed offsets.
 */
using System;

internal class HeaderBlock : PacketBase
{
    internal HeaderBlock(CellFormat9 format)
    {
        base.SetRecordType(4156);
        base.SetDataLength(14);
        base.Data = new byte[base.GetDataLength()];
        // Kinds other than the three listed leave byte 0 at zero.
        switch (format.Font())
        {
            case ColorKind2.Stack:
                base.Data[0] = 2;
                break;
            case ColorKind2.Stretch:
                base.Data[0] = 1;
                break;
            case ColorKind2.StackScale:
                base.Data[0] = 3;
                break;
        }
        Array.Copy(BitConverter.GetBytes(format.styleIndex), 0, base.Data, 2, 2);
        Array.Copy(BitConverter.GetBytes(format.Flags()), 0, base.Data, 4, 2);
        Array.Copy(BitConverter.GetBytes(format.Scale()), 0, base.Data, 6, 8);
    }
}
