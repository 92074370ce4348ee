/*
 * Wraps border lookups and cell-record access for worksheets. The borders view returns each border
 * by line type, wrapped in a new CellBorder. The static helpers ask the sheet's cell record table
 * whether a cell exists, fetch or create a row's record block, and widen the sheet's first and
 * last row and column bounds so they include a given index.
 */
using System;

internal class BordersCollectionView : MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection
{
    internal BordersCollectionView(AppHost application, object parent, MellaRio.Core.Interfaces.IInternalAddtionalFormat format)
        : base((AppContext)application, parent, format)
    {
    }

    public new MellaRio.CellBorder this[MellaRio.BordersLineType lineType]
    {
        get
        {
            // Each get builds a new wrapper, so two reads of the same line type give separate
            // objects around the same base entry.
            return new MellaRio.CellBorder(base[lineType]);
        }
    }
}

internal sealed class WorksheetCellHelper
{
    public static bool CellExists(MellaRio.Core.IInternalWorksheet sheet, int row, int column)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection records = sheet.CellRecords;
        return records.Table.aylz(row, column);
    }

    public static BiffRecordBlock GetCellRecord(MellaRio.Core.IInternalWorksheet sheet, int row, bool create)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection records = sheet.CellRecords;
        // If the sheet has no cell records and creating is not allowed, this returns null before
        // the table is used.
        if (records == null && !create)
        {
            return null;
        }
        MellaRio.ExcelVersion version = sheet.Workbook.Version;
        int maxColumns = ((object)sheet as MellaRio.Core.Spreadsheet.XlsObject).AppImplementation.uqe();
        return records.Table.__n5feceb66ffc86f38d952786c(row, maxColumns, create, version);
    }

    [CLSCompliant(false)]
    public static CellRecordHandle GetCellRecordByIndex(MellaRio.Core.IInternalWorksheet sheet, int rowIndex)
    {
        // The row index here is one-based, so 1 maps to row 0, and this lookup never creates a
        // block.
        BiffRecordBlock block = GetCellRecord(sheet, rowIndex - 1, false);
        return block;
    }

    public static void ClampColumns(MellaRio.Core.IInternalWorksheet sheet, int column)
    {
        int firstColumn = sheet.FirstColumn;
        int lastColumn = sheet.LastColumn;
        // A bound equal to int.MaxValue is always replaced, so the first column seen sets both
        // bounds. With bounds 3..7 and column 9, FirstColumn stays 3 and LastColumn becomes 9.
        if (firstColumn > column || firstColumn == int.MaxValue)
        {
            sheet.FirstColumn = (ushort)column;
        }
        if (lastColumn < column || lastColumn == int.MaxValue)
        {
            sheet.LastColumn = (ushort)column;
        }
    }

    public static void ClampRows(MellaRio.Core.IInternalWorksheet sheet, int row)
    {
        int firstRow = sheet.FirstRow;
        int lastRow = sheet.LastRow;
        // A negative row bound is always replaced, as int.MaxValue is for columns.
        if (firstRow > row || firstRow < 0)
        {
            sheet.FirstRow = row;
        }
        if (lastRow < row || lastRow < 0)
        {
            sheet.LastRow = row;
        }
    }
}
