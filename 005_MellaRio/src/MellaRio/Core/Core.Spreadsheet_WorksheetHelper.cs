/*
 * Static helpers over an IInternalWorksheet: two query its cell record table, and two widen the
 * sheet's stored row or column range to take in one index.
 */
#pragma warning disable 1591
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
namespace MellaRio.Core
{
	internal sealed class WorksheetHelper
	{
		public static bool IsCellPresent(IInternalWorksheet A_0, int A_1, int A_2)
		{
			XlsCellRecordCollection cellRecords = A_0.CellRecords;
			return cellRecords.Table.azvf(A_1, A_2);
		}

		public static BiffRecordTable FindCellRecord(IInternalWorksheet A_0, int A_1, bool A_2)
		{
			XlsCellRecordCollection cellRecords = A_0.CellRecords;
			// With no cell records and A_2 false, returns null before any lookup.
			if (cellRecords == null && !A_2)
			{
				return null;
			}
			ExcelVersion version = A_0.Workbook.Version;
			int num = (A_0 as XlsObject).AppImplementation.vbq();
			return cellRecords.Table.__n5feceb66ffc86f38d952786c(A_1, num, A_2, version);
		}

		[CLSCompliant(false)]
		public static CellBase GetCellAbove(IInternalWorksheet A_0, int A_1)
		{
			return FindCellRecord(A_0, A_1 - 1, false);
		}

		public static void SetColumnBounds(IInternalWorksheet A_0, int A_1)
		{
			int firstColumn = A_0.FirstColumn;
			int lastColumn = A_0.LastColumn;
			// int.MaxValue marks an unset bound, so the first index sets both ends; with columns 3
			// to 7, index 10 leaves first at 3 and moves last to 10.
			if (firstColumn > A_1 || firstColumn == int.MaxValue)
			{
				A_0.FirstColumn = (ushort)A_1;
			}
			if (lastColumn < A_1 || lastColumn == int.MaxValue)
			{
				A_0.LastColumn = (ushort)A_1;
			}
		}

		public static void SetRowBounds(IInternalWorksheet A_0, int A_1)
		{
			int firstRow = A_0.FirstRow;
			int lastRow = A_0.LastRow;
			// Here a negative bound counts as unset, in place of int.MaxValue.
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
}
#pragma warning restore 1591
