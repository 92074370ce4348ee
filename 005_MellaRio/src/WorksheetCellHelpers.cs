/*
 * Static helpers that find a worksheet's cell entry for a row through its cell record table. They
 * also widen the sheet's stored first and last row and column so they include a given index.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal sealed class WorksheetCellHelpers
{
    public static bool CellExists(MellaRio.Core.IInternalWorksheet sheet, int row, int column)
    {
        return sheet.CellRecords.Table.awyo(row, column);
    }
    public static CellEntry FindCellRecord(MellaRio.Core.IInternalWorksheet sheet, int row, bool create) {
        XlsCellRecordCollection records = sheet.CellRecords;
        if (records == null)
        {
            if (!create)
            {
                return null;
            }
        }

        // The lookup receives the workbook version and the value from tez, along with the create
        // flag.
        ExcelVersion version = sheet.Workbook.Version;
        int xfCount = ( sheet as XlsObject).AppImplementation.tez();
        return records.Table.__n5feceb66ffc86f38d952786c(row, xfCount, create, version);
    }
	[System.CLSCompliant(false)]
    public static CellEntryBase FindPreviousCellRecord(MellaRio.Core.IInternalWorksheet sheet, int row)
    {
        // Looks up the row above without creating it; for row 0 it asks for row -1.
        return FindCellRecord(sheet, row - 1, false);
        
    }
    public static void SetColumnBounds(MellaRio.Core.IInternalWorksheet sheet, int column)
    {
        int fc = sheet.FirstColumn;
        int lc = sheet.LastColumn;
        // A FirstColumn or LastColumn of int.MaxValue counts as unset, so the first column given
        // replaces it. Otherwise the bound only widens: FirstColumn 5 with column 3 becomes 3.
        if (fc > column || fc == int.MaxValue) sheet.FirstColumn = (ushort)column;
        if (lc < column || lc == int.MaxValue) sheet.LastColumn = (ushort)column;
    }
    public static void SetRowBounds(MellaRio.Core.IInternalWorksheet sheet, int row)
    {
        int fr = sheet.FirstRow;
        int lr = sheet.LastRow;
        // A negative FirstRow or LastRow counts as unset and is replaced by the row given.
        // Otherwise the bounds only grow outward.
        if (fr > row || fr < 0) sheet.FirstRow = row;
        if (lr < row || lr < 0) sheet.LastRow = row;
    }
}
