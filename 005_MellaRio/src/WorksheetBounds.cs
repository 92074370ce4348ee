/*
 * Static helpers that look up cell records in a worksheet's cell table and widen the worksheet's
 * first and last row and column bounds to include a given cell.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal sealed class WorksheetBounds
{
	public static bool HasCell(MellaRio.Core.IInternalWorksheet worksheet, int row, int column)
	{
		return worksheet.CellRecords.Table.eow(row, column);
	}

	public static CellFormat2 GetCellRecord(MellaRio.Core.IInternalWorksheet worksheet, int index, bool create)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = worksheet.CellRecords;
		if (cellRecords != null || create)
		{
			MellaRio.ExcelVersion version = worksheet.Workbook.Version;
			int defaultFormatIndex = (worksheet as MellaRio.Core.Spreadsheet.XlsObject).AppImplementation.alpz();
			return cellRecords.Table.__n5feceb66ffc86f38d952786c(index, defaultFormatIndex, create, version);
		}
		return null;
	}

	[System.CLSCompliant(false)]
	public static CellRecordBase GetCellRecordAt(MellaRio.Core.IInternalWorksheet worksheet, int index)
	{
		// Passes index - 1 with create false, so this index is one greater than GetCellRecord's
		// and no record is created.
		CellFormat2 record = GetCellRecord(worksheet, index - 1, false);
		return record;
	}

	public static void ClampColumns(MellaRio.Core.IInternalWorksheet worksheet, int column)
	{
		int firstColumn = worksheet.FirstColumn;
		int lastColumn = worksheet.LastColumn;
		// Widens the bounds to include column, where int.MaxValue marks an unset bound. For
		// example, bounds 5..9 with column 12 keep 5 and set the last column to 12.
		if (firstColumn > column || firstColumn == int.MaxValue)
		{
			worksheet.FirstColumn = (ushort)column;
		}
		if (lastColumn < column || lastColumn == int.MaxValue)
		{
			worksheet.LastColumn = (ushort)column;
		}
	}

	public static void ClampRows(MellaRio.Core.IInternalWorksheet worksheet, int row)
	{
		int firstRow = worksheet.FirstRow;
		int lastRow = worksheet.LastRow;
		// Same widening as for columns, except that a negative value marks an unset row bound.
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
