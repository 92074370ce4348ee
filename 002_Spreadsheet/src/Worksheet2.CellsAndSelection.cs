/*
 * Implements the IWorksheet members for sheet size, cell lookup, clearing and selection on the
 * worksheet. Deleting a row or column, or shrinking the row or column count, sends the same index
 * change to each per-sheet collection (cells, hyperlinks, comment collections, pictures, controls,
 * merged cells and the column range binding) so they stay aligned with each other. Setters that
 * change layout flag the owning spreadsheet for recalculation and then invalidate it. The
 * selection lives in cellRanges, and its last entry counts as the current selection.
 * ClearSelection copies that range into PreviousSelection before emptying the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal partial class Worksheet2 : IWorksheet
{
	/// <summary>
	/// A negative argument skips that axis, and the other axis is passed as -1 so each collection
	/// shifts along one axis only. Column deletions reuse the same ShiftRowsUp methods with -1 in
	/// the row slot. If both arguments are non-negative, the returned list is the one from the
	/// column shift, which replaces the row result.
	/// </summary>
	internal ArrayList RemoveRowOrColumn(int row, int column)
	{
		ArrayList result = null;
		if (row >= 0)
		{
			this.rows.DeleteRowAt(row);
			result = this.cells.ShiftForDelete(row, -1);
			this.hyperlinks.ShiftRowsUp(row, -1);
			this.commentCollection.ShiftRowsUp(row, -1);
			this.pictures.ShiftRowsUp(row, -1);
			this.comments.ShiftRowsUp(row, -1);
			this.controls.ShiftRowsUp(row, -1);
			this.mergedCells.ShiftRowsUp(row, -1);
			this.columnRangeBinding.ShiftForDelete(row, -1);
		}
		if (column >= 0)
		{
			this.columns.ShiftColumnsLeft(column);
			result = this.cells.ShiftForDelete(-1, column);
			this.hyperlinks.ShiftRowsUp(-1, column);
			this.commentCollection.ShiftRowsUp(-1, column);
			this.pictures.ShiftRowsUp(-1, column);
			this.comments.ShiftRowsUp(-1, column);
			this.controls.ShiftRowsUp(-1, column);
			this.mergedCells.ShiftRowsUp(-1, column);
			this.columnRangeBinding.ShiftForDelete(-1, column);
		}
		return result;
	}

	int IWorksheet.DefaultColumnWidth
	{
		get
		{
			return this.defaultColumnWidth;
		}
		set
		{
			this.defaultColumnWidth = value;
			// Layout depends on this width, so the spreadsheet is flagged for recalculation before
			// it is repainted.
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	int IWorksheet.DefaultRowHeight
	{
		get
		{
			return this.defaultRowHeight;
		}
		set
		{
			this.defaultRowHeight = value;
			// Same recalculation and repaint as the default column width setter, applied to row
			// height.
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	CellRange IWorksheet.this[int row, int column, int lastRow, int lastColumn]
	{
		get
		{
			return new CellRange(this, row, column, lastRow, lastColumn);
		}
	}

	CellRange IWorksheet.this[string startName, string endName]
	{
		get
		{
			// Joins the two names into one range reference, so "A1" and "C3" become "A1:C3".
			return new CellRange(this, string.Format("{0}:{1}", startName, endName));
		}
	}

	int IWorksheet.ColumnCount
	{
		get
		{
			return this.columnCount;
		}
		set
		{
			// Setting the same value or a negative value returns without doing anything, so there
			// is no recalculation and no repaint.
			if (this.columnCount == value)
			{
				return;
			}
			if (value < 0)
			{
				return;
			}
			// Shrinking removes columns from the last one downward, one index at a time. For
			// example, going from 10 to 8 removes index 9 and then index 8 from every collection.
			if (this.columnCount > value)
			{
				int column = this.columnCount;
				while (column > value)
				{
					int index = column - 1;
					this.columns.RemoveColumnAt(index);
					this.cells.RemoveColumn(index);
					this.hyperlinks.RemoveColumn(index);
					this.commentCollection.RemoveColumn(index);
					this.pictures.RemoveColumn(index);
					this.comments.RemoveColumn(index);
					this.controls.RemoveColumn(index);
					this.mergedCells.RemoveColumn(index);
					column--;
				}
				// After the loop, the binding is clipped to the new last column index (value - 1),
				// and -1 leaves its rows untouched. Growing the count skips all of this and only
				// updates the count and sizes.
				this.columnRangeBinding.ClipToBounds(-1, value - 1);
			}
			this.columnCount = value;
			this.columnSizes.TrimTo(value);
			// Frozen columns cannot exceed the column count, so they are clamped down to it.
			if (this.columnCount < this.frozenColumns)
			{
				this.frozenColumns = this.columnCount;
			}
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	int IWorksheet.FirstVisibleColumn
	{
		get
		{
			return this.ComputeColumnAtOffset();
		}
		set
		{
			this.SetFirstVisibleColumn(value);
		}
	}

	int IWorksheet.FirstVisibleRow
	{
		get
		{
			return this.ComputeRowAtOffset();
		}
		set
		{
			this.SetFirstVisibleRow(value);
		}
	}

	ColumnCollection IWorksheet.Columns
	{
		get
		{
			return this.columns;
		}
	}

	RowCollection IWorksheet.Rows
	{
		get
		{
			return this.rows;
		}
	}

	int IWorksheet.RowCount
	{
		get
		{
			return this.rowCount;
		}
		set
		{
			if (this.rowCount == value)
			{
				return;
			}
			if (value < 0)
			{
				return;
			}
			// Mirrors the column shrink: rows are removed from rowCount - 1 down to the new count,
			// then the binding is clipped to row value - 1.
			if (this.rowCount > value)
			{
				int row = this.rowCount;
				while (row > value)
				{
					int index = row - 1;
					this.rows.RemoveRow(index);
					this.cells.RemoveRow(index);
					this.hyperlinks.RemoveRow(index);
					this.commentCollection.RemoveRow(index);
					this.pictures.RemoveRow(index);
					this.comments.RemoveRow(index);
					this.controls.RemoveRow(index);
					this.mergedCells.RemoveRow(index);
					row--;
				}
				this.columnRangeBinding.ClipToBounds(value - 1, -1);
			}
			this.rowCount = value;
			this.rowIndex.TrimTo(value);
			// Keeps the frozen row count within the new row count.
			if (this.rowCount < this.frozenRows)
			{
				this.frozenRows = this.rowCount;
			}
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	CellRange IWorksheet.Cells
	{
		get
		{
			return this.cells;
		}
	}

	/// <summary>
	/// Counts the frozen columns that are not hidden, where a zero width means hidden. For example,
	/// 3 frozen columns with one at width 0 gives 2.
	/// </summary>
	internal int PreviousVisibleColumnCount()
	{
		int result = this.frozenColumns;
		for (int column = 0; column < this.frozenColumns; column++)
		{
			if (this.GetColumnWidth(column) == 0)
			{
				result--;
			}
		}
		return result;
	}

	/// <summary>
	/// Counts the columns from the left column index to the end of the sheet, skipping any column
	/// whose width is zero.
	/// </summary>
	internal int VisibleColumnCount()
	{
		int result = this.columnCount - this.GetLeftColumnIndex();
		for (int column = this.GetLeftColumnIndex(); column < this.columnCount; column++)
		{
			if (this.GetColumnWidth(column) == 0)
			{
				result--;
			}
		}
		return result;
	}

	internal int PreviousVisibleRowCount()
	{
		int result = this.frozenRows;
		for (int row = 0; row < this.frozenRows; row++)
		{
			if (this.GetRowHeight(row) == 0)
			{
				result--;
			}
		}
		return result;
	}

	/// <summary>
	/// Row counterpart of VisibleColumnCount: it starts at the top row index and skips rows with
	/// zero height.
	/// </summary>
	internal int VisibleRowCount()
	{
		int result = this.rowCount - this.GetTopRowIndex();
		for (int row = this.GetTopRowIndex(); row < this.rowCount; row++)
		{
			if (this.GetRowHeight(row) == 0)
			{
				result--;
			}
		}
		return result;
	}

	internal SheetCell CellAt(int row, int column)
	{
		return this.cells.GetExistingCell(row, column);
	}

	/// <summary>
	/// A reference that cannot be parsed gives null instead of an exception.
	/// </summary>
	internal SheetCell CellAtReference(string reference)
	{
		int row;
		int column;
		try
		{
			CellReferenceConverter.ParseCellReference(reference, out row, out column);
		}
		catch (Exception)
		{
			return null;
		}
		return this.CellAt(row, column);
	}

	/// <summary>
	/// Returns null when CellAt finds no cell, otherwise the cell's own value.
	/// </summary>
	internal object GetCellValue(int row, int column)
	{
		SheetCell cell = this.CellAt(row, column);
		if (cell == null)
		{
			return null;
		}
		return cell.GetValue();
	}

	internal SpreadColumn ColumnAt(int column)
	{
		return this.columns.GetCachedColumn(column);
	}

	internal WorksheetRow RowAt(int row)
	{
		return this.rows.TryGetRow(row);
	}

	/// <summary>
	/// The active cell counts only if both coordinates fall within 0 to count - 1 of the current
	/// sheet size.
	/// </summary>
	public bool HasActiveCell()
	{
		int column = this.activeCell.Column;
		int row = this.activeCell.Row;
		if (column <= -1)
		{
			return false;
		}
		if (row <= -1)
		{
			return false;
		}
		if (column >= this.columnCount)
		{
			return false;
		}
		return row < this.rowCount;
	}

	public CellAdressInfo GetCell(Point pt)
	{
		return this.GetCellAtPoint(pt);
	}

	internal CellAdressInfo GetCellAtPoint(Point point)
	{
		Point pt = Point.Empty;
		// The point filled in by HitTest is discarded; only the returned address is used.
		return this.spreadsheet.HitTest(point.X, point.Y, ref pt);
	}

	/// <summary>
	/// Returns null when the active address lies outside the sheet, for example after the row or
	/// column count has shrunk.
	/// </summary>
	internal SheetCell GetActiveSheetCell()
	{
		if (this.HasActiveCell())
		{
			return this.CellAt(this.activeCell.Row, this.activeCell.Column);
		}
		return null;
	}

	internal CellAdressInfo GetActiveCellAddress()
	{
		return this.activeCell;
	}

	internal void MoveActiveCell(int row, int column)
	{
		this.MoveActiveCell(new CellAdressInfo(row, column));
	}

	internal void ApplyActiveCellAt(int row, int column)
	{
		this.ApplyActiveCell(new CellAdressInfo(row, column));
	}

	public void SetActiveCell(int row, int column)
	{
		this.SetActiveCell(new CellAdressInfo(row, column));
	}

	/// <summary>
	/// Removes only what is attached to the cell (hyperlink, comment, picture). The cell's content
	/// is left in place.
	/// </summary>
	internal void RemoveCellAt(int row, int column)
	{
		this.GetHyperlinks().RemoveAt(row, column);
		this.GetCommentCollection().RemoveComment(row, column, true);
		this.GetPictures().RemoveAt(row, column);
		this.comments.RemoveAt(row, column);
	}

	/// <summary>
	/// Clears the cell's content first, then removes its attachments.
	/// </summary>
	public void ClearCell(int row, int col)
	{
		this.GetCells().ClearCell(row, col);
		this.RemoveCellAt(row, col);
	}

	public void ClearCell(ISpreadCell cell)
	{
		if (cell != null)
		{
			this.ClearCell(cell.Row, cell.Column);
		}
	}

	/// <summary>
	/// A reference that cannot be parsed is silently ignored.
	/// </summary>
	void IWorksheet.ClearCell(string cellRange)
	{
		int row;
		int column;
		try
		{
			CellReferenceConverter.ParseCellReference(cellRange, out row, out column);
		}
		catch (Exception)
		{
			return;
		}
		this.ClearCell(row, column);
	}

	internal CellRangeCollection GetSelectionList()
	{
		return this.cellRanges;
	}

	internal void AddSelectedRangeCore(CellRangeInfo range)
	{
		this.cellRanges.AddRange(range);
	}

	/// <summary>
	/// A null range is ignored, and an empty list simply gains the range. If the last range is
	/// already the same as the new one, nothing changes; otherwise the last range is replaced.
	/// </summary>
	internal void ReplaceLastSelectedRange(CellRangeInfo range)
	{
		if (range == null)
		{
			return;
		}
		int lastIndex = this.cellRanges.Count - 1;
		if (lastIndex < 0)
		{
			this.cellRanges.AddRange(range);
			return;
		}
		if (this.cellRanges.GetRange(lastIndex).IsSameAs(range))
		{
			return;
		}
		this.cellRanges.RemoveAt(lastIndex);
		this.cellRanges.AddRange(range);
	}

	/// <summary>
	/// The most recently added range is treated as the current selection, and null means nothing is
	/// selected.
	/// </summary>
	public CellRangeInfo GetSelectedRange()
	{
		int lastIndex = this.cellRanges.Count - 1;
		if (lastIndex >= 0)
		{
			return this.cellRanges.GetRange(lastIndex);
		}
		return null;
	}

	/// <summary>
	/// Returns a new list, so adding to or removing from it does not change the worksheet's
	/// selection.
	/// </summary>
	public List<CellRangeInfo> GetAllSelectedRanges()
	{
		if (this.cellRanges == null)
		{
			return null;
		}
		List<CellRangeInfo> result = new List<CellRangeInfo>();
		foreach (CellRangeInfo item in this.cellRanges)
		{
			result.Add(item);
		}
		return result;
	}

	/// <summary>
	/// Returns true as soon as any selected range contains the address.
	/// </summary>
	public bool CheckInSelection(CellAdressInfo cellAdressInfo)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsCell(cellAdressInfo))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckInSelectionsByColumn(int index)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsColumn(index))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckInSelectionByRow(int index)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsRow(index))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// PreviousSelection receives a copy of the current range, or a one-cell range at the active
	/// cell when nothing is selected. The list is then emptied and the spreadsheet's selectionRange
	/// is reset to null.
	/// </summary>
	public void ClearSelection()
	{
		CellRangeInfo cellRangeInfo = this.GetSelectedRange();
		if (cellRangeInfo == null)
		{
			CellAdressInfo cellAdressInfo = this.GetActiveCellAddress();
			this.PreviousSelection = new CellRangeInfo(cellAdressInfo.Row, cellAdressInfo.Column, cellAdressInfo.Row, cellAdressInfo.Column);
		}
		else
		{
			this.PreviousSelection = new CellRangeInfo(cellRangeInfo);
		}
		if (this.cellRanges.Count > 0)
		{
			this.cellRanges.Clear();
		}
		this.GetSpreadsheet().selectionRange = null;
	}

	/// <summary>
	/// Binds the new range to this worksheet before returning it.
	/// </summary>
	public CellRangeInfo FromRange(int startRow, int startColumn, int endRow, int endColumn)
	{
		CellRangeInfo cellRangeInfo = new CellRangeInfo(startRow, startColumn, endRow, endColumn);
		cellRangeInfo.SetWorksheet(this);
		return cellRangeInfo;
	}

	public CellRangeInfo FromRange(string startCellRange, string endCellRange)
	{
		CellRangeInfo cellRangeInfo = new CellRangeInfo(startCellRange, endCellRange);
		cellRangeInfo.SetWorksheet(this);
		return cellRangeInfo;
	}
}
