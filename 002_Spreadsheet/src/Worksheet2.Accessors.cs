using System.Collections.Generic;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

/// <summary>
/// The names under which the other files reach the worksheet's state: each reads or sets a field
/// of Worksheet2, or hands on to the method that does the work under another name.
/// </summary>
internal partial class Worksheet2
{
	internal Spreadsheet GetSpreadsheet() { return spreadsheet; }
	internal Spreadsheet GetControl() { return spreadsheet; }
	internal Spreadsheet RefreshFormulaCalculationSync() { return spreadsheet; }

	internal int GetRowCount() { return rowCount; }
	internal int GetColumnCount() { return columnCount; }
	internal int RowCount() { return rowCount; }
	internal int ColumnCount() { return columnCount; }
	internal int GetMaxRow() { return rowCount; }
	internal int GetMaxColumn() { return columnCount; }
	internal int MaxRowCount() { return rowCount; }
	internal int MaxColumnCount() { return columnCount; }
	internal int ActMaxRow() { return rowCount; }
	internal int ActMaxColumn() { return columnCount; }
	internal int MaximumRowIndex { get { return rowCount; } }
	internal int MaximumColumnIndex { get { return columnCount; } }
	internal void SetColumnCount(int value) { columnCount = value; }

	internal int GetFrozenRowCount() { return frozenRows; }
	internal int GetFrozenColumnCount() { return frozenColumns; }
	internal int FrozenRowCount() { return frozenRows; }
	internal int FrozenColumnCount() { return frozenColumns; }
	internal int GetSplitRow() { return frozenRows; }
	internal int GetSplitColumn() { return frozenColumns; }
	internal int FirstScrollableRow() { return frozenRows; }
	internal int FirstScrollableColumn() { return frozenColumns; }
	internal int GetMinRow() { return frozenRows; }

	internal int GetFirstRow() { return firstVisibleRow; }
	internal int GetFirstColumn() { return firstVisibleColumn; }
	internal int GetTopRowIndex() { return firstVisibleRow; }
	internal int GetLeftColumnIndex() { return firstVisibleColumn; }
	internal int GetScrollStartRow() { return firstVisibleRow; }
	internal int GetScrollStartColumn() { return firstVisibleColumn; }
	internal void SetTopRow(int value) { SetFirstVisibleRow(value); }

	internal CellRange GetCells() { return cells; }
	internal CellRange GetCellDictionary() { return cells; }
	internal CellRange GetCellEntries() { return cells; }
	internal CellRange GetCellValues() { return cells; }
	internal ColumnCollection GetColumns() { return columns; }
	internal RowCollection GetRows() { return rows; }
	internal OleControlCollection GetEmbeddedControls() { return controls; }
	internal OleControlCollection GetCellControls() { return controls; }
	internal OleControlCollection GetControls() { return controls; }
	internal PictureCollection GetPictures() { return pictures; }
	internal HyperlinkCollection GetHyperlinks() { return hyperlinks; }
	internal HyperlinkCollection GetHyperlinkObjects() { return hyperlinks; }
	internal CommentCollection GetComments() { return commentCollection; }
	internal CellCollection Images { get { return comments; } }
	internal CommentCollection GetCommentCollection() { return commentCollection; }
	internal CellRangeCollection MergedCells { get { return columnRangeBinding; } }
	internal OleControlCollection GetValidations() { return controls; }
	internal ConditionalFormattingCollection GetConditionalFormats() { return conditionalFormattings; }
	internal SpanList GetRowLayout() { return rowIndex; }
	internal SpanList GetColumnLayout() { return columnSizes; }
	internal int DefaultColumnWidth() { return defaultColumnWidth; }
	internal int GetDefaultColumnWidth() { return defaultColumnWidth; }
	internal int DefaultRowHeight() { return defaultRowHeight; }
	internal int GetDefaultRowHeight() { return defaultRowHeight; }

	internal bool ShowGridlines() { return gridLinesVisible; }
	internal bool IsGridlineVisible() { return gridLinesVisible; }
	internal bool IsProtected() { return bypassSheetLookup; }
	internal void SetProtected(bool value) { bypassSheetLookup = value; }
	internal string GetName() { return sheetName; }

	internal CellAdressInfo GetSelectedCellAdress() { return activeCell; }
	internal CellAdressInfo GetCurrentCell() { return activeCell; }
	internal int GetVisibleIndex(SelectionType selectionType, int index) { return GetAdjacentIndex(selectionType, index); }
	internal int GetNextColumn(SelectionType selectionType, int index) { return GetAdjacentIndex(selectionType, index); }
	internal int GetNextRow(SelectionType selectionType, int index) { return GetAdjacentIndex(selectionType, index); }
	internal List<CellRangeInfo> GetSelectedRecords() { return GetAllSelectedRanges(); }

	internal bool IsCellMerged(CellAdressInfo address) { return IsMergedCell(address); }
	internal bool ContainsMergedCell(CellAdressInfo address) { return IsMergedCell(address); }
	internal CellRangeInfo GetMergeRange(CellAdressInfo address) { return GetMergeAt(address); }
	internal CellRangeInfo GetMergedRange(CellAdressInfo address) { return GetMergeAt(address); }
	internal CellRangeInfo GetRangeAt(CellAdressInfo address) { return GetMergeAt(address); }
	internal CellRangeInfo GetCellRange(CellAdressInfo address) { return GetMergeAt(address); }
	internal int GetMergeCount() { return columnRangeBinding.Count; }

	/// <summary>
	/// Makes the range the only selected one.
	/// </summary>
	internal void SelectRange(CellRangeInfo range)
	{
		cellRanges.Clear();
		cellRanges.AddRange(range);
	}

	internal void SetSelectedRange(CellRangeInfo range) { SelectRange(range); }
	internal void SetSelection(CellRangeInfo range) { SelectRange(range); }
	/// <summary>
	/// Makes the cell the active one and the only selected range.
	/// </summary>
	internal void SelectCell(CellAdressInfo address)
	{
		SetActiveCell(address);
		SelectRange(new CellRangeInfo(address.Row, address.Column, address.Row, address.Column));
	}
	internal bool IsShown() { return isSelectable; }
	internal int SheetIndex { get { return spreadsheet.Worksheets.IndexOf(this); } }
	internal void SetUsedRangeMaxRowIndex(int value) { rowCount = value; }
	internal void SetUsedRangeMaxColumnIndex(int value) { columnCount = value; }
	internal void FreezeRowColumn(int rows, bool recordUndo) { SetFrozenRows(rows, recordUndo); }
	internal void FreezeColumnCore(int columns, bool recordUndo) { SetFrozenColumns(columns, recordUndo); }
	internal void UnfreezeRow(int rows) { SetFrozenRows(rows, true); }
	internal void UnfreezeColumn(int columns) { SetFrozenColumns(columns, true); }
	internal Spreadsheet Parent { get { return spreadsheet; } }
	internal Spreadsheet Spreadsheet { get { return spreadsheet; } }
	internal CommentCollection GetCommentStore() { return commentCollection; }
	internal PictureCollection GetPictureObjects() { return pictures; }
	internal bool __n4e07408562bedb8b60ce05c1(CellAdressInfo address) { return IsMergedCell(address); }
	internal void ApplyRowIndex(int rows, bool recordUndo) { SetFrozenRows(rows, recordUndo); }
	internal void ApplyColumnIndex(int columns, bool recordUndo) { SetFrozenColumns(columns, recordUndo); }
	internal void ShiftRange(int start, int count, bool collapsed, bool recordUndo) { GroupRowsRecorded(start, count, collapsed, recordUndo); }
	internal void DeleteRange(int start, int count, bool recordUndo) { UngroupRowsRecorded(start, count, recordUndo); }

	internal void EnsureRowCount(int count)
	{
		if (rowCount < count)
		{
			rowCount = count;
		}
	}

	/// <summary>
	/// A cell inside a merged area other than its top-left cell is covered by the merge.
	/// </summary>
	internal bool IsHiddenByMerge(CellAdressInfo address)
	{
		CellRangeInfo merge = GetMergeAt(address);
		return merge != null && (merge.Top != address.Row || merge.Left != address.Column);
	}

	internal void MoveLeft() { SetActiveCell(activeCell.Row, GetAdjacentIndex(SelectionType.Left, activeCell.Column)); }
	internal void MoveActiveCellRight() { SetActiveCell(activeCell.Row, GetAdjacentIndex(SelectionType.Right, activeCell.Column)); }
	internal void MoveUp() { SetActiveCell(GetAdjacentIndex(SelectionType.Up, activeCell.Row), activeCell.Column); }
	internal void MoveDown() { SetActiveCell(GetAdjacentIndex(SelectionType.Down, activeCell.Row), activeCell.Column); }

	/// <summary>
	/// Find and replace as the dialog asks for them, its options in its own order.
	/// </summary>
	internal bool Find(CellAdressInfo start, string text, bool matchCase, bool wholeCell, bool useRegex, bool inFormulas, bool backward, ref SheetCell found)
	{
		return IsMatched(start, text, matchCase, wholeCell, backward, useRegex, inFormulas, ref found);
	}

	internal bool Find(CellAdressInfo start, string text, string newText, bool matchCase, bool wholeCell, bool useRegex, bool inFormulas, bool backward, ref SheetCell found)
	{
		return Replace(start, text, newText, matchCase, wholeCell, backward, useRegex, inFormulas, ref found);
	}

	internal bool Find(CellAdressInfo start, string text, string newText, bool matchCase, bool wholeCell, bool useRegex, bool inFormulas, System.Collections.ArrayList replacedCells)
	{
		return Replace(start, text, newText, matchCase, wholeCell, useRegex, inFormulas, replacedCells);
	}


	/// <summary>
	/// The room the row and column outline bars take left of and above the headers.
	/// </summary>
	internal int OffsetX { get { return firstVisibleRow2; } }
	internal int OffsetY { get { return HeaderWidth; } }
}
