/*
 * Builds an 18-byte buffer with byte 0 set to 4 and bytes 10-13 preset to 255. TryWriteValues then
 * writes a collection-wide value into bytes 10-13 and, if any qualify, a record count into bytes
 * 14-17.
 */
using System;
internal class FillPacket : PacketBase
{
    internal FillPacket()
    {
        this.fyz(434);
        this.fyv(18);
        this.fyr = new byte[18];
        this.fyr[0] = 4;
        int i = 10;
        while (true)
        {
            if (i >= 14)
            {
                break;
            }
            this.fyr[i] = 255;
            i++;
        }
    }
    internal bool TryWriteValues(RecordCollection5 records)
    {
        // Counts records whose kes() is false and that hold at least one CellBounds entry; the
        // break keeps each record to one count.
        int count = 0;
        for (int i = 0; i < records.Count; i++)
        {
            BoolValue item = records.bbdv(i);
            if (item.kes())
            {
                continue;
            }
            for (int j = 0; j < item.kfn().Count; j++)
            {
                object entry = item.kfn()[j];
                if (entry is CellBounds)
                {
                    count++;
                    break;
                }
            }
        }
        // Written before the zero check, so bytes 10-13 change even when the method returns false.
        Array.Copy(BitConverter.GetBytes(records.bbdv()), 0, this.fyr, 10, 4);
        if (count == 0)
        {
            return false;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, this.fyr, 14, 4);
        return true;
    }
}
