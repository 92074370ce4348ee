using System;
internal class StringTableWriter : TaggedPayload
{
    internal StringTableWriter()
    {
        typeCode = 637;
    }

    internal void WriteStringTable(CellValueSource source, EvaluationContext context)
    {
        int count;
        int position;
        int firstColumn;
        int entryIndex;
        int sheetIndex;
        GridCell cell;
        int rowIndex;
        int cellIndex;
        int cellSheetIndex;
        count = 0;
        if (source.vxr() == null)
        {
            count = 1;
        }
        else
        {
            count = source.vxr().Count;
        }
        if (source.vxl() != null)
        {
            payload = new byte[5 + source.vxl().Length * 2 + 4 + count * 4];
        }
        else
        {
            payload = new byte[5 + 4 + count * 4];
        }
        payload[0] = 1;
        position = 1;
        PacketSerializer.WriteString(payload, ref position, source.vxl());
        System.Array.Copy(System.BitConverter.GetBytes(count), 0, payload, position, 4);
        position += 4;
        if (count == 1)
        {
            firstColumn = 0;
            entryIndex = source.vxp();
            System.Array.Copy(System.BitConverter.GetBytes(firstColumn), 0, payload, position, 2);
            position += 2;
            sheetIndex = FindEntryIndex(entryIndex, context.Sheets());
            System.Array.Copy(System.BitConverter.GetBytes(sheetIndex), 0, payload, position, 2);
            position += 2;
        }
        else
        {
            int index = 0;
            while (index < count)
            {
                cell = (GridCell)source.vxr()[index];
                rowIndex = cell.GetRowIndex();
                cellIndex = cell.GetEntry().GetIndex();
                cellSheetIndex = FindEntryIndex(cellIndex, context.Sheets());
                System.Array.Copy(System.BitConverter.GetBytes(rowIndex), 0, payload, position, 2);
                position += 2;
                System.Array.Copy(System.BitConverter.GetBytes(cellSheetIndex), 0, payload, position, 2);
                position += 2;
                index++;
            }
        }
    }

    private int FindEntryIndex(int entryIndex, SheetContext3 sheets)
    {
        CellData3 entry;
        int index = 0;
        while (true)
        {
            if (index >= sheets.tbm().Count)
            {
                return -1;
            }
            entry = (CellData3)sheets.tbm()[index];
            if (entryIndex == entry.GetIndex())
            {
                break;
            }
            index++;
        }
        return index;
    }
}
