/*
 * Builds an 18-byte command with byte 0 set to 4 and bytes 10..13 preset to 0xff.
 * TryWriteEntryList then fills in a value and a count from a record collection.
 */
using System;

internal class EntryListCommand : PacketBase
{
    internal EntryListCommand()
    {
        base.fye((short)217 * 2);
        base.fya(0x12);
        this.fxw = new byte[0x12];
        this.fxw[0] = 4;
        for (int i = 10; i < 14; i++)
        {
            this.fxw[i] = 0xff;
        }
    }

    internal bool TryWriteEntryList(CollectionRecord records)
    {
        int count = 0;
        // Counts each record whose kdx() is false and that holds at least one CellRange4; the
        // break counts a record once. Of three records, one skipped, one with two CellRange4s and
        // one with none, the count is 1.
        for (int i = 0; i < records.Count; i++)
        {
            CellRange6 range = records.bbda(i);
            if (range.kdx())
            {
                continue;
            }
            for (int j = 0; j < range.ker().Count; j++)
            {
                if (range.ker()[j] is CellRange4)
                {
                    count++;
                    break;
                }
            }
        }
        // This is written before the count check, so bytes 10..13 change even when false is
        // returned.
        Array.Copy(BitConverter.GetBytes(records.bbda()), 0, this.fxw, 10, 4);
        if (count == 0)
        {
            return false;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, this.fxw, 14, 4);
        return true;
    }
}
