/*
 * Sets worksheet defaults and sizes, and sorts whole columns of the sheet. Changing the row or
 * column count stores the new count, flags a recalculation and repaints. Changing the row count
 * also scrolls to the last row and makes its first cell active. Every sort overload ends in a
 * RangeSorter over the full sheet, from row and column 0 across all rows and columns, sorting
 * vertically by the chosen key columns.
 */
#pragma warning disable
using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal partial class Worksheet2 : Spire.Spreadsheet.Forms.IWorksheet
{
	/// <summary>
	/// Type-wide starting values: column width 80, row height 20, 256 rows and 16 columns.
	/// </summary>
	static Worksheet2()
	{
		InitialColumnWidth = 80;
		InitialRowHeight = 20;
		DefaultRowCount = 256;
		DefaultColumnCount = 16;
	}

	public void SetDefaultColumnStyle(int column, CellStyle style)
	{
		ColumnAt(column).ApplyStyle(style);
	}

	public void SetDefaultRowStyle(int row, CellStyle style)
	{
		RowAt(row).ApplyStyle(style);
	}

	public void SetRowHeightPixels(int row, double height)
	{
		// The height is truncated to a whole number, so 20.9 becomes 20.
		GetRows()[row].Height = (int)height;
	}

	public void Resize(int rows, int columns)
	{
		this.rowCount = rows;
		this.columnCount = columns;
		GetSpreadsheet().MarkRecalcPending();
		this.spreadsheet.ScrollToRow(this.rowCount - 1);
		SetActiveCell(this.rowCount - 1, 0);
		GetSpreadsheet().Invalidate();
	}

	public void SetRows(int rows)
	{
		this.rowCount = rows;
		GetSpreadsheet().MarkRecalcPending();
		this.spreadsheet.ScrollToRow(this.rowCount - 1);
		SetActiveCell(this.rowCount - 1, 0);
		GetSpreadsheet().Invalidate();
	}

	public void SetColumns(int columns)
	{
		this.columnCount = columns;
		GetSpreadsheet().MarkRecalcPending();
		GetSpreadsheet().Invalidate();
	}

	public void SortColumn(int column)
	{
		SortColumns(column, 1, Spire.Spreadsheet.Forms.SortOrder.Ascending, true);
	}

	public void SortColumns(int firstColumn, int count)
	{
		SortColumns(firstColumn, count, Spire.Spreadsheet.Forms.SortOrder.Ascending, true);
	}

	public void SortColumn(int column, Spire.Spreadsheet.Forms.SortOrder order, bool hasHeader)
	{
		SortColumns(column, 1, order, hasHeader);
	}

	public void SortColumns(int firstColumn, int count, Spire.Spreadsheet.Forms.SortOrder order, bool hasHeader)
	{
		RangeSorter sorter = new RangeSorter(this, 0, 0, this.rowCount, columnCount, SortOrientation.Vertical, hasHeader);
		int[] columns = new int[count];
		Spire.Spreadsheet.Forms.SortOrder[] orders = new Spire.Spreadsheet.Forms.SortOrder[count];
		int index = 0;
		while (index < count)
		{
			// A column past the last one stops the loop; with 16 columns, firstColumn 14 and count
			// 4 keep only columns 14 and 15.
			if (firstColumn + index > columnCount - 1)
			{
				break;
			}
			columns[index] = firstColumn + index;
			orders[index] = order;
			index++;
		}
		// Both arrays are trimmed to the columns actually kept, so the sorter gets keys and orders
		// of matching length.
		Array.Resize(ref columns, index);
		Array.Resize(ref orders, index);
		sorter.ApplySortOrders(columns, orders);
	}

	public void SortColumns(int[] columns, Spire.Spreadsheet.Forms.SortOrder[] orders, bool hasHeader)
	{
		RangeSorter sorter = new RangeSorter(this, 0, 0, this.rowCount, columnCount, SortOrientation.Vertical, hasHeader);
		sorter.ApplySortOrders(columns, orders);
	}
}
