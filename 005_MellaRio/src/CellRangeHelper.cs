/*
 * Helpers that read a worksheet's cell record table and keep its used-range bounds current.
 * GetRowByIndex takes a one-based index, converts it to zero-based and passes it to GetRowRecords,
 * which asks the table for a row with creation turned off. The two range setters only ever widen
 * the stored first and last bounds so that they include one new index.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed partial class CellRangeHelper
{
    public static bool HasRecordAt(IInternalWorksheet A_0, int A_1, int A_2)
    {
        XlsCellRecordCollection cellRecords = A_0.CellRecords;
        // True when the worksheet's cell record table has an entry under this pair of indexes.
        return cellRecords.Table.Contains(A_1, A_2);
    }

    public static RowStorage GetRowRecords(IInternalWorksheet A_0, int A_1, bool A_2)
    {
        XlsCellRecordCollection cellRecords = A_0.CellRecords;
        // With no cell record collection and creation not requested, the caller gets null instead
        // of a new row.
        if (cellRecords == null && !A_2)
        {
            return null;
        }
        ExcelVersion version = A_0.Workbook.Version;
        int value = (A_0 as XlsObject).AppImplementation.GetBlockSize();
        // The block size from the application and the workbook's file version are both passed to
        // the table with the index and the create flag.
        return cellRecords.Table.GetOrCreateRow(A_1, value, A_2, version);
    }

    [CLSCompliant(false)]
    public static IBlockWriter GetRowByIndex(IInternalWorksheet A_0, int A_1)
    {
        // Subtracting one turns the one-based index into the zero-based row index, and false asks
        // for no new row to be created.
        RowStorage @object = GetRowRecords(A_0, A_1 - 1, false);
        return @object;
    }

    public static void SetColumnRange(IInternalWorksheet A_0, int A_1)
    {
        int firstColumn = A_0.FirstColumn;
        int lastColumn = A_0.LastColumn;
        // A first column of int.MaxValue counts as unset, so the first index seen becomes the
        // first column. For example, first 3 and last 7 with A_1 = 10 leaves first at 3 and moves
        // last to 10.
        if (firstColumn > A_1 || firstColumn == int.MaxValue)
        {
            A_0.FirstColumn = (ushort)A_1;
        }
        if (lastColumn < A_1 || lastColumn == int.MaxValue)
        {
            A_0.LastColumn = (ushort)A_1;
        }
    }

    public static void SetRowRange(IInternalWorksheet A_0, int A_1)
    {
        int firstRow = A_0.FirstRow;
        int lastRow = A_0.LastRow;
        // A negative first or last row counts as unset, so the first row seen fills both bounds.
        if (firstRow > A_1 || firstRow < 0)
        {
            A_0.FirstRow = A_1;
        }
        if (lastRow < A_1 || lastRow < 0)
        {
            A_0.LastRow = A_1;
        }
    }
}
