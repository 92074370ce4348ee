/*
 * Builds record type 182 from an XtiCollection, with six bytes per entry: the column id, the
 * entry's data-validation id, and a row number counted up from StartRow.
 */
using System;
using System.Text;

internal class ExternSheetListRecord : RecordBase2
{
    internal ExternSheetListRecord()
    {
        RecordType = 182;
    }

    internal void WriteXtiEntries(XtiCollection items)
    {
        DataSize = (short)(items.Count * 6);
        RecordData = new byte[DataSize];
        int index = 0;
        int rowId = items.StartRow;
        foreach(XtiEntry obj in items.Items)
        {
            Array.Copy(BitConverter.GetBytes((short)obj.ColumnId), 0, RecordData, index, 2);
            Array.Copy(BitConverter.GetBytes(obj.DataValidation.Id), 0, RecordData, index + 2, 2);
            // The row is written and then advanced, so entries starting at row 10 get 10, 11, 12.
            Array.Copy(BitConverter.GetBytes(rowId++), 0, RecordData, index + 4, 2);
            index += 6;
        }
    }
}
