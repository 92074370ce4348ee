using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal partial class Worksheet2 : IWorksheet
{
	internal ArrayList RemoveRowOrColumn(int A_0, int A_1)
	{
		ArrayList result = null;
		if (A_0 >= 0)
		{
			this.rows.DeleteRowAt(A_0);
			result = this.cells.ShiftForDelete(A_0, -1);
			this.hyperlinks.ShiftRowsUp(A_0, -1);
			this.commentCollection.ShiftRowsUp(A_0, -1);
			this.pictures.ShiftRowsUp(A_0, -1);
			this.comments.ShiftRowsUp(A_0, -1);
			this.controls.ShiftRowsUp(A_0, -1);
			this.mergedCells.ShiftRowsUp(A_0, -1);
			this.columnRangeBinding.ShiftForDelete(A_0, -1);
		}
		if (A_1 >= 0)
		{
			this.columns.ShiftColumnsLeft(A_1);
			result = this.cells.ShiftForDelete(-1, A_1);
			this.hyperlinks.ShiftRowsUp(-1, A_1);
			this.commentCollection.ShiftRowsUp(-1, A_1);
			this.pictures.ShiftRowsUp(-1, A_1);
			this.comments.ShiftRowsUp(-1, A_1);
			this.controls.ShiftRowsUp(-1, A_1);
			this.mergedCells.ShiftRowsUp(-1, A_1);
			this.columnRangeBinding.ShiftForDelete(-1, A_1);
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
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	int IWorksheet.DefaultRowHeight
	{
		get
		{
			return this.columnWidth;
		}
		set
		{
			this.columnWidth = value;
			this.GetSpreadsheet().MarkRecalcPending();
			this.GetSpreadsheet().Invalidate();
		}
	}

	CellRange IWorksheet.this[int A_0, int A_1, int A_2, int A_3]
	{
		get
		{
			return new CellRange(this, A_0, A_1, A_2, A_3);
		}
	}

	CellRange IWorksheet.this[string A_0, string A_1]
	{
		get
		{
			return new CellRange(this, string.Format("{0}:{1}", A_0, A_1));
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
			if (this.columnCount == value)
			{
				return;
			}
			if (value < 0)
			{
				return;
			}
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
				this.columnRangeBinding.ClipToBounds(-1, value - 1);
			}
			this.columnCount = value;
			this.columnSizes.TrimTo(value);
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

	internal SheetCell CellAt(int A_0, int A_1)
	{
		return this.cells.GetExistingCell(A_0, A_1);
	}

	internal SheetCell CellAtReference(string A_0)
	{
		int row;
		int column;
		try
		{
			CellReferenceConverter.ParseCellReference(A_0, out row, out column);
		}
		catch (Exception)
		{
			return null;
		}
		return this.CellAt(row, column);
	}

	internal object GetCellValue(int A_0, int A_1)
	{
		SheetCell cell = this.CellAt(A_0, A_1);
		if (cell == null)
		{
			return null;
		}
		return cell.GetValue();
	}

	internal SpreadColumn ColumnAt(int A_0)
	{
		return this.columns.GetCachedColumn(A_0);
	}

	internal WorksheetRow RowAt(int A_0)
	{
		return this.rows.TryGetRow(A_0);
	}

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

	public CellAdressInfo GetCell(Point A_0)
	{
		return this.GetCellAtPoint(A_0);
	}

	internal CellAdressInfo GetCellAtPoint(Point A_0)
	{
		Point pt = Point.Empty;
		return this.spreadsheet.HitTest(A_0.X, A_0.Y, ref pt);
	}

	internal SheetCell GetActiveCell2()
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

	internal void MoveActiveCell(int A_0, int A_1)
	{
		this.MoveActiveCell(new CellAdressInfo(A_0, A_1));
	}

	internal void ApplyActiveCellAt(int A_0, int A_1)
	{
		this.ApplyActiveCell(new CellAdressInfo(A_0, A_1));
	}

	public void SetActiveCell(int A_0, int A_1)
	{
		this.SetActiveCell(new CellAdressInfo(A_0, A_1));
	}

	internal void RemoveCellAt(int A_0, int A_1)
	{
		this.GetHyperlinks().RemoveAt(A_0, A_1);
		this.GetCommentCollection().RemoveComment(A_0, A_1, true);
		this.GetPictures().RemoveAt(A_0, A_1);
		this.comments.RemoveAt(A_0, A_1);
	}

	public void ClearCell(int A_0, int A_1)
	{
		this.GetCells().ClearCell(A_0, A_1);
		this.RemoveCellAt(A_0, A_1);
	}

	public void ClearCell(ISpreadCell A_0)
	{
		if (A_0 != null)
		{
			this.ClearCell(A_0.Row, A_0.Column);
		}
	}

	void IWorksheet.ClearCell(string A_0)
	{
		int row;
		int column;
		try
		{
			CellReferenceConverter.ParseCellReference(A_0, out row, out column);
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

	internal void AddSelectedRange2(CellRangeInfo A_0)
	{
		this.cellRanges.AddRange(A_0);
	}

	internal void ReplaceLastSelectedRange(CellRangeInfo A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		int lastIndex = this.cellRanges.Count - 1;
		if (lastIndex < 0)
		{
			this.cellRanges.AddRange(A_0);
			return;
		}
		if (this.cellRanges.GetRange(lastIndex).IsSameAs(A_0))
		{
			return;
		}
		this.cellRanges.RemoveAt(lastIndex);
		this.cellRanges.AddRange(A_0);
	}

	public CellRangeInfo GetSelectedRange()
	{
		int lastIndex = this.cellRanges.Count - 1;
		if (lastIndex >= 0)
		{
			return this.cellRanges.GetRange(lastIndex);
		}
		return null;
	}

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

	public bool CheckInSelection(CellAdressInfo A_0)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsCell(A_0))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckInSelectionsByColumn(int A_0)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsColumn(A_0))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckInSelectionByRow(int A_0)
	{
		foreach (CellRangeInfo cellRangeInfo in this.cellRanges)
		{
			if (cellRangeInfo.ContainsRow(A_0))
			{
				return true;
			}
		}
		return false;
	}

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

	public CellRangeInfo FromRange(int A_0, int A_1, int A_2, int A_3)
	{
		CellRangeInfo cellRangeInfo = new CellRangeInfo(A_0, A_1, A_2, A_3);
		cellRangeInfo.SetWorksheet(this);
		return cellRangeInfo;
	}

	public CellRangeInfo FromRange(string A_0, string A_1)
	{
		CellRangeInfo cellRangeInfo = new CellRangeInfo(A_0, A_1);
		cellRangeInfo.SetWorksheet(this);
		return cellRangeInfo;
	}
}
