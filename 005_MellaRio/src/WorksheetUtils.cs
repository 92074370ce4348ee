using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

sealed class WorksheetUtils
{
    #region Cell Api

    /// <summary>
    /// Determines whether the specified sheet holds a record for the specified cell.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="column">The column.</param>
    /// <returns>
    ///     <c>true</c> if the cell has a record; otherwise, <c>false</c>.
    /// </returns>
    public static bool ContainsCell(IInternalWorksheet sheet, int row, int column)
    {
        XlsCellRecordCollection records = sheet.CellRecords;
        return records.Table.ContainsRow(row, column);
    }

    /// <summary>
    /// Gets the cell record of the specified row.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="row">The row.</param>
    /// <param name="useDefaultStyle">if set to <c>true</c> [use default style].</param>
    /// <returns>The cell record, or null when the sheet has no records.</returns>
    public static CellRecord2 GetCellRecord(IInternalWorksheet sheet, int row, bool useDefaultStyle)
    {
        XlsCellRecordCollection records = sheet.CellRecords;
        if (records == null && !useDefaultStyle)
            return null;

        ExcelVersion version = sheet.Workbook.Version;
        int ixfe = (sheet as XlsObject).AppImplementation.StandardStyleIndex;
        CellRecord2 value = records.Table.GetOrCreate(row, ixfe, useDefaultStyle, version);

        return value;
    }

    /// <summary>
    /// Gets the cell record of the row above the specified row.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="row">The row.</param>
    /// <returns>The cell record of the previous row.</returns>
    [CLSCompliant(false)]
    public static CellRecordInfo GetPreviousCellRecord(IInternalWorksheet sheet, int row)
    {
        CellRecord2 value = GetCellRecord(sheet, row - 1, false);
        return value;
    }
    #endregion Cell Api

    #region ColumnsCount Api

    /// <summary>
    /// Widens the column bounds of the sheet to include the new value.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="newValue">The new value.</param>
    public static void SetColumnBounds(IInternalWorksheet sheet, int newValue)
    {
        int firstColumn = sheet.FirstColumn;
        int lastColumn = sheet.LastColumn;

        if (firstColumn > newValue || firstColumn == Int32.MaxValue)
            sheet.FirstColumn = (ushort)newValue;

        if (lastColumn < newValue || lastColumn == Int32.MaxValue)
            sheet.LastColumn = (ushort)newValue;
    }
    #endregion ColumnsCount Api

    #region RowsCount Api

    /// <summary>
    /// Widens the row bounds of the sheet to include the new value.
    /// </summary>
    /// <param name="sheet">The sheet.</param>
    /// <param name="newValue">The new value.</param>
    public static void SetRowBounds(IInternalWorksheet sheet, int newValue)
    {
        int firstRow = sheet.FirstRow;
        int lastRow = sheet.LastRow;

        if (firstRow > newValue || firstRow < 0)
            sheet.FirstRow = newValue;

        if (lastRow < newValue || lastRow < 0)
            sheet.LastRow = newValue;
    }
    #endregion RowsCount Api
}
