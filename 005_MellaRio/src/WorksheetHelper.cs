/// <summary>
/// Static helpers that read and update worksheet state through its cell record table and its
/// recorded bounds. Row lookups pass the workbook version and a column count taken from the
/// application implementation. SetRowBounds and SetColumnBounds only widen the recorded first and
/// last row or column, and they treat a placeholder value as "not set yet".
/// </summary>
internal sealed class WorksheetHelper
{
    public static bool ContainsCell(MellaRio.Core.IInternalWorksheet worksheet, int row, int column)
    {
        return worksheet.CellRecords.Table.\u1708(row, column);
    }

    public static sprỢ FindRowData(MellaRio.Core.IInternalWorksheet worksheet, int row, bool create)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = worksheet.CellRecords;

        if (cellRecords == null && !create)
        {
            return null;
        }

        if (create)
        {
            MellaRio.ExcelVersion version = worksheet.Workbook.Version;
            int maxColumnCount = (worksheet as MellaRio.Core.Spreadsheet.XlsObject).AppImplementation.\u1705();
            // This branch and the one below make the same lookup and differ only in the create
            // flag passed to the table.
            return cellRecords.Table.\u1700(row, maxColumnCount, true, version);
        }
        else
        {
            MellaRio.ExcelVersion version = worksheet.Workbook.Version;
            int maxColumnCount = (worksheet as MellaRio.Core.Spreadsheet.XlsObject).AppImplementation.\u1705();
            return cellRecords.Table.\u1700(row, maxColumnCount, false, version);
        }
    }

    [System.CLSCompliant(false)]
    public static RowInfo GetPreviousRow(MellaRio.Core.IInternalWorksheet worksheet, int row)
    {
        // Looks up the row directly above without asking for it to be created.
        return WorksheetHelper.FindRowData(worksheet, row - 1, false);
    }

    public static void SetColumnBounds(MellaRio.Core.IInternalWorksheet worksheet, int column)
    {
        int firstColumn = worksheet.FirstColumn;
        int lastColumn = worksheet.LastColumn;
        // int.MaxValue counts as not set. With bounds 3 to 7, column 10 moves only LastColumn to
        // 10, and column 1 moves only FirstColumn to 1.
        if (firstColumn > column || firstColumn == int.MaxValue)
        {
            worksheet.FirstColumn = (ushort)column;
        }

        if (lastColumn < column || lastColumn == int.MaxValue)
        {
            worksheet.LastColumn = (ushort)column;
        }
    }

    public static void SetRowBounds(MellaRio.Core.IInternalWorksheet worksheet, int row)
    {
        int firstRow = worksheet.FirstRow;
        int lastRow = worksheet.LastRow;
        // A negative value counts as not set, so if both bounds are -1, a call with row 5 sets
        // both of them to 5.
        if (firstRow > row || firstRow < 0)
        {
            worksheet.FirstRow = row;
        }

        if (lastRow < row || lastRow < 0)
        {
            worksheet.LastRow = row;
        }
    }
}
