/*
 * Static helpers that look up a worksheet's cell records and widen its recorded first and last row
 * and column so they include a given index.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HybridDictionary;
using MellaRio.Core.Spreadsheet.XF;

internal sealed class WorksheetRangeUtil
{
	public static bool CellExists(IInternalWorksheet worksheet, int row, int column)
	{
		XlsCellRecordCollection cellRecords = worksheet.CellRecords;
		return cellRecords.Table.azts(row, column);
	}

	public static CellRecordList GetCellRecords(IInternalWorksheet worksheet, int rowIndex, bool create)
	{
		XlsCellRecordCollection cellRecords = worksheet.CellRecords;
		// Returns null when the collection is missing and create is false.
		if (cellRecords == null && !create)
		{
			return null;
		}
		ExcelVersion version = worksheet.Workbook.Version;
		int a_ = (worksheet as XlsObject).AppImplementation.vae();
		return cellRecords.Table.__n5feceb66ffc86f38d952786c(rowIndex, a_, create, version);
	}

	[CLSCompliant(false)]
	public static RowCellRecords GetRowCellRecords(IInternalWorksheet worksheet, int row)
	{
		// Passes row minus one and never creates records, so a missing row yields null.
		return (RowCellRecords)GetCellRecords(worksheet, row - 1, false);
	}

	public static void SetColumnRange(IInternalWorksheet worksheet, int column)
	{
		int firstColumn = worksheet.FirstColumn;
		int lastColumn = worksheet.LastColumn;
		// int.MaxValue counts as unset, so on an empty sheet column 5 sets both bounds to 5, and a
		// later column 2 only lowers the first column.
		if (firstColumn > column || firstColumn == int.MaxValue)
		{
			worksheet.FirstColumn = (ushort)column;
		}
		if (lastColumn < column || lastColumn == int.MaxValue)
		{
			worksheet.LastColumn = (ushort)column;
		}
	}

	public static void SetRowRange(IInternalWorksheet worksheet, int row)
	{
		int firstRow = worksheet.FirstRow;
		int lastRow = worksheet.LastRow;
		// A negative bound counts as unset, so on an empty sheet row 10 sets both bounds to 10.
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
