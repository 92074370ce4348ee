/// <summary>
/// Static helpers that look up cells and row record buffers in a worksheet's cell record table and
/// widen the sheet's used row and column bounds so they include a given index.
/// </summary>
internal sealed class WorksheetCellAccess
{
  public static bool CellExists(MellaRio.Core.IInternalWorksheet sheet, int row, int column)
  {
    MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = sheet.CellRecords;
    return cellRecords.Table.aylr(row, column);
  }

  public static SheetRecordBuffer GetCellRecord(MellaRio.Core.IInternalWorksheet sheet, int row, bool create)
  {
    MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = sheet.CellRecords;
    if (cellRecords == null && !create)
      return (SheetRecordBuffer) null;
    MellaRio.ExcelVersion excelVersion = sheet.Workbook.Version;
    int maxCollectionIndex = (sheet as MellaRio.Core.Spreadsheet.XlsObject).AppImplementation.uqb();
    return cellRecords.Table.__n5feceb66ffc86f38d952786c(row, maxCollectionIndex, create, excelVersion);
  }

  [System.CLSCompliant(false)]
  public static IIndexedRecord GetCellReference(MellaRio.Core.IInternalWorksheet sheet, int index)
  {
    // The index is 1-based and maps to a 0-based row, so index 1 reads row 0; no record is ever
    // created here.
    SheetRecordBuffer record = WorksheetCellAccess.GetCellRecord(sheet, index - 1, false);
    return record;
  }

  public static void SetColumnLimit(MellaRio.Core.IInternalWorksheet sheet, int column)
  {
    int firstColumn = sheet.FirstColumn;
    int lastColumn = sheet.LastColumn;
    // int.MaxValue marks an unset bound: with first 5 and last 8, column 3 moves only the first
    // bound to 3.
    if (firstColumn > column || firstColumn == int.MaxValue)
      sheet.FirstColumn = (ushort) column;
    if (lastColumn < column || lastColumn == int.MaxValue)
      sheet.LastColumn = (ushort) column;
  }

  public static void SetRowLimit(MellaRio.Core.IInternalWorksheet sheet, int row)
  {
    int firstRow = sheet.FirstRow;
    int lastRow = sheet.LastRow;
    // A negative row bound counts as unset, so the first call sets both bounds to the row.
    if (firstRow > row || firstRow < 0)
      sheet.FirstRow = row;
    if (lastRow < row || lastRow < 0)
      sheet.LastRow = row;
  }
}
