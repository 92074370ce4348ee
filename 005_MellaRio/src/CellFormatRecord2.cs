/*
 * Builds an 18-byte record of kind 60 for a column range. BuildCellRecord must run after
 * construction to fill the payload. It writes the first and last column at bytes 0 and 4. It
 * writes a width derived from the level and the system character width at byte 8, a style index
 * looked up in styleList at byte 12, and a 16-bit flag word at byte 16.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class CellFormatRecord2 : SerializableRecord
{
    internal CellFormatRecord2()
    {
        base.Kind = 60;
    }

    internal void BuildCellRecord(CellRecord5 colInfo, int lastColumn, int sysCharWidth, Hashtable styleList)
    {
        ushort num2;
        base.Payload = new byte[0x12];
        Array.Copy(BitConverter.GetBytes(colInfo.GetIndex()), 0, base.Payload, 0, 4);
        Array.Copy(BitConverter.GetBytes(lastColumn), 0, base.Payload, 4, 4);
        int num = 0;
        if (colInfo.GetLevel() >= 1.0)
        {
            // For example, level 2.0 and width 10 give 2*256+10+0.5 = 522.5, stored as 522.
            num = (int) (((colInfo.GetLevel() * 256.0) + sysCharWidth) + 0.5);
        }
        else
        {
            // For example, level 0.5 and width 10 give 0.5*266+0.5 = 133.5, stored as 133.
            num = (int) ((colInfo.GetLevel() * (256.0 + sysCharWidth)) + 0.5);
        }
        Array.Copy(BitConverter.GetBytes(num), 0, base.Payload, 8, 4);
        // A handle of -1 falls back to style key 15.
        int styleKey = (colInfo.GetHandle() == -1) ? 15 : colInfo.GetHandle();
        // If the key is missing, Hashtable returns null and the unboxing cast throws.
        int index = (int) styleList[styleKey];
        Array.Copy(BitConverter.GetBytes(index), 0, base.Payload, 12, 4);
        num2 = 0;
        if (colInfo.IsMarked())
        {
            num2 = (ushort) (num2 | 1);
        }
        if (colInfo.IsPinned())
        {
            num2 = (ushort) (num2 | 0x1000);
        }
        if (colInfo.GetLowBits() > 0)
        {
            // GetLowBits is shifted into bits 8 and up.
            num2 = (ushort) (num2 | (colInfo.GetLowBits() << 8));
        }
        // Bit 1 (0x2) is set in every record.
        num2 = (ushort) (num2 | 2);
        Array.Copy(BitConverter.GetBytes(num2), 0, base.Payload, 0x10, 2);
    }
}
