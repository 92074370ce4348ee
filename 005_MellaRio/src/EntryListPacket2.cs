/*
 * Builds a record of type 0xE5 whose payload is a 2-byte entry count followed by 8 bytes per range
 * taken from a CellRangeList, either every range or only those in [start, end).
 */
using System;

internal class EntryListPacket2 : PacketBase
{
    internal EntryListPacket2(CellRangeList ranges)
    {
        fye((short)0xe5);
        fya((short)((ranges.Count * 8) + 2));
        fxw = new byte[fxz()];
        Array.Copy(System.BitConverter.GetBytes((short)ranges.Count), fxw, 2);
        for (int index = 0; index < ranges.Count; index++)
        {
            CellRange4 range = ranges.lwd(index);
            // Each 8-byte entry stores aedv at +0 and aedw at +2 as ushorts, aedx as one byte at
            // +4 and aedy as one byte at +6; bytes +5 and +7 stay zero. For example, index 1
            // starts at offset 10.
            Array.Copy(System.BitConverter.GetBytes((ushort)range.aedv), 0, fxw, 2 + (index * 8), 2);
            Array.Copy(System.BitConverter.GetBytes((ushort)range.aedw), 0, fxw, 4 + (index * 8), 2);
            fxw[6 + (index * 8)] = (byte) range.aedx;
            fxw[8 + (index * 8)] = (byte) range.aedy;
        }
    }

    internal EntryListPacket2(CellRangeList ranges, int start, int end)
    {
        fye((short)0xe5);
        // Example: start 3 and end 5 give 2 entries and an 18-byte payload, and the entries are
        // written from offset 2 whatever start is.
        fya((short)(((end - start) * 8) + 2));
        fxw = new byte[fxz()];
        Array.Copy(System.BitConverter.GetBytes((short)(end - start)), fxw, 2);
        for (int index = start; index < end; index++)
        {
            CellRange4 range = ranges.lwd(index);
            Array.Copy(System.BitConverter.GetBytes((ushort)range.aedv), 0, fxw, 2 + ((index - start) * 8), 2);
            Array.Copy(System.BitConverter.GetBytes((ushort)range.aedw), 0, fxw, 4 + ((index - start) * 8), 2);
            fxw[6 + ((index - start) * 8)] = (byte) range.aedx;
            fxw[8 + ((index - start) * 8)] = (byte) range.aedy;
        }
    }
}
