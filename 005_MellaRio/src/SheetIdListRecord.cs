/*
 * Builds record type 180 from an XtiCollection by writing each entry's ColumnId as two bytes in
 * collection order, so the data is twice the entry count.
 */
using System;
using System.Text;

internal class SheetIdListRecord : RecordBase2
{
    internal SheetIdListRecord()
    {
        RecordType = 180;
    }

    internal void WriteSheetIds(XtiCollection items)
    {
        DataSize = (short)(items.Count * 2);
        RecordData = new byte[DataSize];
        int index = 0;
        foreach (XtiEntry col in items.Items)
        {
            Array.Copy(BitConverter.GetBytes((short)col.ColumnId), 0, RecordData, index, 2);
            index += 2;
        }
    }
}
