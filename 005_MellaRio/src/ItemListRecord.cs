/*
 * Serializes a RecordTable as a record tagged 182 with six bytes per entry: qfk, qeg.nxi, and a
 * counter that starts at table.Revision.
 */
using System;

internal class ItemListRecord : BaseRecord
{
    internal ItemListRecord()
    {
        this.fyn((short) 182);
    }

    internal void WriteItems(RecordTable table)
    {
        this.fyj((short)(6 * table.Count()));
        this.fyf = new byte[(int)this.fyi()];
        int index = 0;
        int revision = table.Revision;
        foreach (ItemEntry entry in table.apns)
        {
            Array.Copy(BitConverter.GetBytes((short)entry.qfk()), 0, this.fyf, index, 2);
            Array.Copy(BitConverter.GetBytes(entry.qeg.nxi), 0, this.fyf, index + 2, 2);
            // The counter is post-incremented: with Revision 10 and three entries, it writes 10,
            // 11 and 12. Only two of the int's four bytes are copied, and the table's Revision
            // itself is left unchanged.
            Array.Copy(BitConverter.GetBytes(revision++), 0, this.fyf, index + 4, 2);
            index += 6;
        }
    }
}
