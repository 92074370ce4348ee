/*
 * Holds one worksheet's state for its owning Spreadsheet: row and column counts, frozen panes, the
 * active cell, per-row and per-column objects, and the sheet's collections of cells, hyperlinks,
 * pictures, comments, controls and merged cells. Structural edits run through the Insert/Remove
 * core methods. These adjust the counts, shift or delete entries in the per-sheet collections and
 * the two SpanList indexes, optionally push an undo command, and then ask the owner to mark
 * recalculation pending and repaint. Style, font, height and width lookups fall back from a cell
 * to its column or row object and then to the sheet's or owner's defaults.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms.Utility;

internal partial class Worksheet2 : IWorksheet
{
	/// <summary>
	/// Template values copied into each new sheet's defaultColumnWidth and defaultRowHeight by the
	/// constructor, so changing them later affects only sheets created afterwards.
	/// </summary>
	internal static int InitialColumnWidth;
	internal static int InitialRowHeight;
	private string sheetName;
	private Color gridColor;
	/// <summary>
	/// Backs IWorksheet.IsProtected; while true, assignments to SheetName return without changing
	/// anything.
	/// </summary>
	private bool bypassSheetLookup;
	private Spreadsheet spreadsheet;
	private int firstVisibleRow;
	private int firstVisibleColumn;
	private int rowCount;
	private int columnCount;
	internal int firstVisibleRow2;
	internal int HeaderWidth;
	private int defaultColumnWidth;
	private int defaultRowHeight;
	private ColumnCollection columns;
	private RowCollection rows;
	private CellRangeCollection cellRanges;
	internal CellRangeInfo PreviousSelection;
	private CellRangeCollection columnRangeBinding;
	private CellRange cells;
	private CellAdressInfo activeCell;
	private int frozenRows;
	private int frozenColumns;
	private HyperlinkCollection hyperlinks;
	private PictureCollection pictures;
	internal CellCollection comments;
	private CommentCollection commentCollection;
	private OleControlCollection controls;
	private SheetCellCollection mergedCells;
	private DataView dataView;
	private object dataSource;
	private string caption;
	private bool hasChanges;
	/// <summary>
	/// Span indexes for rows and columns; GetRowHeight and GetColumnWidth return 0 for any index
	/// these do not cover, and inserts and removals shift or delete their entries.
	/// </summary>
	private SpanList rowIndex;
	private SpanList columnSizes;
	private AutoFitter autoFitter;
	private CellSet cellFormatter;
	private LookupComparer rowFilter;
	private ConditionalFormattingCollection conditionalFormattings;
	private bool isSelectable;
	private WorksheetCustomPropertyCollection customProperties;
	private bool gridLinesVisible;
	public static int DefaultRowCount;
	public static int DefaultColumnCount;

	/// <summary>
	/// Builds every per-sheet collection bound to this sheet before the counts are checked.
	/// </summary>
	internal Worksheet2(Spreadsheet owner, string name, int initialRows, int initialColumns)
	{
		sheetName = "";
		gridColor = Color.FromArgb(192, 192, 192);
		rowCount = DefaultRowCount;
		columnCount = DefaultColumnCount;
		defaultColumnWidth = InitialColumnWidth;
		defaultRowHeight = InitialRowHeight;
		caption = "";
		isSelectable = true;
		gridLinesVisible = true;
		spreadsheet = owner;
		rowCount = initialRows;
		columnCount = initialColumns;
		SetSheetName(name);
		hyperlinks = new HyperlinkCollection(this);
		pictures = new PictureCollection(this);
		comments = new CellCollection(this);
		commentCollection = new CommentCollection(this);
		controls = new OleControlCollection(this);
		mergedCells = new SheetCellCollection(this);
		rowIndex = new SpanList(this);
		columnSizes = new SpanList(this);
		rows = new RowCollection(this);
		columns = new ColumnCollection(this);
		cellRanges = new CellRangeCollection(this, true);
		columnRangeBinding = new CellRangeCollection(this, false);
		cells = new CellRange(this);
		cellFormatter = new CellSet();
		rowFilter = new LookupComparer(this);
		// Throws only when both counts are negative; a single negative count passes and leads to
		// the (-1, -1) active cell below.
		if (initialRows < 0 && initialColumns < 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		// A 0 x 5 sheet has no cell to activate, so the active cell is set to (-1, -1) instead of
		// (0, 0).
		if (initialRows > 0 && initialColumns > 0)
		{
			activeCell = new CellAdressInfo(0, 0);
		}
		else
		{
			activeCell = new CellAdressInfo(-1, -1);
		}
		// Built from the owning Spreadsheet rather than from this sheet, unlike the collections
		// above.
		conditionalFormattings = new ConditionalFormattingCollection(owner);
	}

	Spreadsheet IWorksheet.Spreadsheet
	{
		get
		{
			return spreadsheet;
		}
	}

	ConditionalFormattingCollection IWorksheet.ConditionalFormattings
	{
		get
		{
			return conditionalFormattings;
		}
		set
		{
			conditionalFormattings = value;
		}
	}

	bool IWorksheet.IsProtected
	{
		get
		{
			return bypassSheetLookup;
		}
		set
		{
			bypassSheetLookup = value;
		}
	}

	internal Color GetGridColor()
	{
		return gridColor;
	}

	bool IWorksheet.GridLinesVisible
	{
		get
		{
			return gridLinesVisible;
		}
		set
		{
			gridLinesVisible = value;
		}
	}

	string IWorksheet.SheetName
	{
		get
		{
			return sheetName;
		}
		set
		{
			if (bypassSheetLookup)
			{
				return;
			}
			// A different sheet already using the name causes ArgumentException, while assigning
			// the current name to the same sheet passes.
			Worksheet2 existing = spreadsheet.Worksheets[value] as Worksheet2;
			if (existing != null && existing != this)
			{
				throw new ArgumentException("", "");
			}
			sheetName = value;
			// Repaints the sheet tabs so the new name shows.
			spreadsheet.SheetTabs.Invalidate();
		}
	}

	int IWorksheet.FrozenRows
	{
		get
		{
			return frozenRows;
		}
		set
		{
			SetFrozenRows(value, true);
		}
	}

	int IWorksheet.FrozenColumns
	{
		get
		{
			return frozenColumns;
		}
		set
		{
			SetFrozenColumns(value, true);
		}
	}

	CellAdressInfo IWorksheet.ActiveCellAdressInfo
	{
		get
		{
			return activeCell;
		}
	}

	HyperlinkCollection IWorksheet.Hyperlinks
	{
		get
		{
			return hyperlinks;
		}
	}

	PictureCollection IWorksheet.Pictures
	{
		get
		{
			return pictures;
		}
	}

	CommentCollection IWorksheet.Comments
	{
		get
		{
			return commentCollection;
		}
	}

	OleControlCollection IWorksheet.Controls
	{
		get
		{
			return controls;
		}
	}

	internal SheetCellCollection GetMergedCells()
	{
		return mergedCells;
	}

	internal LookupComparer GetRowFilter()
	{
		return rowFilter;
	}

	internal SpanList GetRowIndex()
	{
		return rowIndex;
	}

	internal SpanList GetColumnIndex()
	{
		return columnSizes;
	}

	/// <summary>
	/// Create a filter for specified column in worksheet's autofilter.
	/// </summary>
	/// <param name="columnIndex">The column index to filter.</param>
	/// <param name="filterType">The filter type to filter.</param>
	/// <param name="criteriaText">The text criteria for filtering.</param>
	public void CreateRowFilter(int columnIndex, int filterType, string criteriaText)
	{
		// Filter settings are stored before ApplySelection runs, overwriting values from any
		// earlier call.
		rowFilter.First = columnIndex;
		rowFilter.Last = filterType;
		rowFilter.Expression = criteriaText;
		rowFilter.ApplySelection();
	}

	/// <summary>
	/// Create a filter for specified column in worksheet's autofilter.
	/// </summary>
	/// <param name="columnIndex">The column index to filter.</param>
	/// <param name="filterType">The filter type to filter.</param>
	public void CreateRowFilter(int columnIndex, int filterType, int level, string criteriaText)
	{
		rowFilter.First = columnIndex;
		rowFilter.Last = filterType;
		// Same as the three-argument overload plus Level; the three-argument overload leaves any
		// earlier Level in place.
		rowFilter.Level = level;
		rowFilter.Expression = criteriaText;
		rowFilter.ApplySelection();
	}

	public void EnableRowFilter()
	{
		// Only sets the filter's Descending flag; nothing is reapplied here.
		rowFilter.Descending = true;
	}

	public void DisableRowFilter()
	{
		rowFilter.Descending = false;
	}

	public void RemoveRowFilter()
	{
		rowFilter.Reset();
	}

	public void AppendColumn(int count)
	{
		// Grows past the current end, so no content is shifted and no undo is recorded.
		columnCount += count;
		GetSpreadsheet().MarkRecalcPending();
		GetSpreadsheet().Invalidate();
	}

	public void InsertColumn(int beforeCol)
	{
		// Undo is requested only when the owner's UndoManager reports CanRecord.
		InsertColumnCore(beforeCol, spreadsheet.UndoManager.CanRecord);
	}

	internal void InsertColumnCore(int index, bool recordUndo)
	{
		// Only existing indices are accepted: with 10 columns, index 10 returns unchanged, so
		// adding at the end goes through AppendColumn.
		if (index < 0 || index >= columnCount)
		{
			return;
		}
		columnCount++;
		// Passing -1 as the row makes ShiftContentForInsert move only column-keyed content.
		ShiftContentForInsert(-1, index);
		// Undo is recorded only when both the caller's flag and the owner's EnableUndo are true.
		if (recordUndo && spreadsheet.EnableUndo)
		{
			RowFlagCommand value = RowFlagCommand.Create(this, index);
			spreadsheet.UndoManager.Push(value);
		}
		columnSizes.ShiftStart(index);
		// Inserting left of the frozen boundary widens it: with 2 frozen columns, inserting at 1
		// gives 3, while inserting at 2 keeps 2.
		if (index < frozenColumns)
		{
			frozenColumns++;
		}
		GetSpreadsheet().MarkRecalcPending();
		// Formula status is reset only under auto-calculation, but recalculation is marked pending
		// either way.
		if (GetSpreadsheet().EnableAutoCalculate)
		{
			GetSpreadsheet().ResetFormulaStatus(this, -1, index);
		}
		GetSpreadsheet().Invalidate();
		GetSpreadsheet().OnColumnsInserted(index);
	}

	public void AppendRows(int count)
	{
		rowCount += count;
		GetSpreadsheet().MarkRecalcPending();
		// Scrolls to the last row and activates its first column: with 100 rows and count 5, the
		// active cell becomes (104, 0).
		spreadsheet.ScrollToRow(rowCount - 1);
		SetActiveCell(rowCount - 1, 0);
		GetSpreadsheet().Invalidate();
	}

	public void InsertRow(int beforeRow)
	{
		InsertRowCore(beforeRow, spreadsheet.UndoManager.CanRecord);
	}

	internal void InsertRowCore(int index, bool recordUndo)
	{
		// As with columns, index equal to rowCount is ignored, so appending uses AppendRows.
		if (index < 0 || index >= rowCount)
		{
			return;
		}
		rowCount++;
		ShiftContentForInsert(index, -1);
		if (recordUndo && spreadsheet.EnableUndo)
		{
			RowCommand value = RowCommand.Create(this, index);
			spreadsheet.UndoManager.Push(value);
		}
		rowIndex.ShiftStart(index);
		// With 3 frozen rows, inserting at 0 gives 4, while inserting at 3 keeps 3.
		if (index < frozenRows)
		{
			frozenRows++;
		}
		GetSpreadsheet().MarkRecalcPending();
		if (GetSpreadsheet().EnableAutoCalculate)
		{
			GetSpreadsheet().ResetFormulaStatus(this, index, -1);
		}
		GetSpreadsheet().Invalidate();
		GetSpreadsheet().OnRowsInserted(index);
	}

	public void RemoveColumn(int col)
	{
		RemoveColumnCore(col, spreadsheet.UndoManager.CanRecord);
	}

	internal void RemoveColumnCore(int index, bool recordUndo)
	{
		if (index >= columnCount || index < 0)
		{
			return;
		}
		// The column's cells are captured before removal so the undo command and the array-formula
		// step still have them afterwards.
		ArrayList arrayList = cells.GetCellsInColumn(index);
		RowDeleteCommand command = null;
		if (recordUndo && spreadsheet.EnableUndo)
		{
			SpreadColumn spreadColumn = columns.GetCachedColumn(index);
			command = RowDeleteCommand.Create(this, index, arrayList, spreadColumn);
			spreadsheet.UndoManager.Push(command);
		}
		columnCount--;
		// Each per-sheet collection drops the column at index, in the same order RemoveRowCore
		// uses for rows.
		columns.RemoveColumnAt(index);
		cells.RemoveColumn(index);
		hyperlinks.RemoveColumn(index);
		commentCollection.RemoveColumn(index);
		pictures.RemoveColumn(index);
		comments.RemoveColumn(index);
		controls.RemoveColumn(index);
		mergedCells.RemoveColumn(index);
		ArrayList removedItems = RemoveRowOrColumn(-1, index);
		// The command is already on the undo stack; its removed-items list is attached now because
		// it only exists once RemoveRowOrColumn has run.
		if (command != null)
		{
			command.RemovedItems = removedItems;
		}
		columnSizes.DeleteAt(index);
		// Removing left of the frozen boundary narrows it: 3 frozen, removing at 0 gives 2,
		// removing at 3 keeps 3.
		if (index < frozenColumns)
		{
			frozenColumns--;
		}
		if (GetSpreadsheet().EnableAutoCalculate)
		{
			GetSpreadsheet().CollectArrayFormulas(this, -1, index, arrayList);
		}
		GetSpreadsheet().MarkRecalcPending();
		GetSpreadsheet().Invalidate();
	}

	public void RemoveRow(int row)
	{
		RemoveRowCore(row, spreadsheet.UndoManager.CanRecord);
	}

	internal void RemoveRowCore(int index, bool recordUndo)
	{
		if (index >= rowCount || index < 0)
		{
			return;
		}
		// Row cells are captured first for the same reason as in RemoveColumnCore.
		ArrayList arrayList = cells.GetCellsInRow(index);
		BatchRowCommand command = null;
		if (recordUndo && spreadsheet.EnableUndo)
		{
			WorksheetRow worksheetRow = rows.TryGetRow(index);
			command = BatchRowCommand.Create(this, index, arrayList, worksheetRow);
			spreadsheet.UndoManager.Push(command);
		}
		rowCount--;
		rows.RemoveRow(index);
		cells.RemoveRow(index);
		hyperlinks.RemoveRow(index);
		commentCollection.RemoveRow(index);
		pictures.RemoveRow(index);
		comments.RemoveRow(index);
		controls.RemoveRow(index);
		mergedCells.RemoveRow(index);
		ArrayList removedItems = RemoveRowOrColumn(index, -1);
		if (command != null)
		{
			command.RemovedItems = removedItems;
		}
		rowIndex.DeleteAt(index);
		// Frozen rows shrink only when the removed row lies inside the frozen area.
		if (index < frozenRows)
		{
			frozenRows--;
		}
		if (GetSpreadsheet().EnableAutoCalculate)
		{
			GetSpreadsheet().CollectArrayFormulas(this, index, -1, arrayList);
		}
		GetSpreadsheet().MarkRecalcPending();
		GetSpreadsheet().Invalidate();
	}

	internal int GetRowHeight(int row)
	{
		// Order of checks: an index outside the span index gives 0, no row object gives the sheet
		// default, a hidden row gives 0, otherwise the row's own height.
		if (!rowIndex.Covers(row))
		{
			return 0;
		}
		WorksheetRow worksheetRow = rows.TryGetRow(row);
		if (worksheetRow == null)
		{
			return GetDefaultRowHeight();
		}
		if (worksheetRow.IsHidden())
		{
			return 0;
		}
		return worksheetRow.GetHeight();
	}

	internal int GetColumnWidth(int column)
	{
		// Same order as GetRowHeight, using the column span index and the cached column object.
		if (!columnSizes.Covers(column))
		{
			return 0;
		}
		SpreadColumn spreadColumn = columns.GetCachedColumn(column);
		if (spreadColumn == null)
		{
			return GetDefaultColumnWidth();
		}
		if (spreadColumn.IsHidden())
		{
			return 0;
		}
		return spreadColumn.GetWidth();
	}

	internal CellStyle GetCellStyle(int row, int column)
	{
		// Precedence: the cell's resolved style, then a column with nonzero style index, then a
		// row with nonzero style index, then the owner's DefaultCellStyle; index 0 means no style
		// is set.
		SheetCell cell = CellAt(row, column);
		if (cell != null)
		{
			return cell.ResolveStyle();
		}
		CellStyle result = spreadsheet.DefaultCellStyle;
		SpreadColumn spreadColumn = columns.GetCachedColumn(column);
		if (spreadColumn != null && spreadColumn.GetStyleIndex() != 0)
		{
			return spreadsheet.RangeSelectionState.GetStyle(spreadColumn.GetStyleIndex());
		}
		WorksheetRow worksheetRow = rows.TryGetRow(row);
		if (worksheetRow != null && worksheetRow.GetStyleIndex() != 0)
		{
			result = spreadsheet.RangeSelectionState.GetStyle(worksheetRow.GetStyleIndex());
		}
		return result;
	}

	internal TextStyle GetCellFormat(int row, int column)
	{
		SheetCell cell = CellAt(row, column);
		if (cell != null)
		{
			return cell.ResolveFormat();
		}
		TextStyle result = new TextStyle(GetSpreadsheet().DefaultFont, GetSpreadsheet().DefaultForeColor);
		// Unlike GetCellStyle, any cached column ends the lookup here, so a column with font index
		// 0 returns the default text style even when its row has a font.
		SpreadColumn spreadColumn = columns.GetCachedColumn(column);
		if (spreadColumn != null)
		{
			if (spreadColumn.GetFontIndex() != 0)
			{
				result = spreadsheet.CellSelectionState.GetTextStyle(spreadColumn.GetFontIndex());
			}
			return result;
		}
		WorksheetRow worksheetRow = rows.TryGetRow(row);
		if (worksheetRow != null && worksheetRow.GetFontIndex() != 0)
		{
			result = spreadsheet.CellSelectionState.GetTextStyle(worksheetRow.GetFontIndex());
		}
		return result;
	}

	internal ArrayList ShiftContentForInsert(int row, int column)
	{
		ArrayList result = null;
		// Callers pass -1 for the axis not being shifted; if both are non-negative, both passes
		// run and the column pass's result is returned.
		if (row >= 0)
		{
			rows.InsertRowAt(row);
			result = cells.ShiftForInsert(row, -1);
			hyperlinks.ShiftRowsDown(row, -1);
			commentCollection.ShiftRowsDown(row, -1);
			pictures.ShiftRowsDown(row, -1);
			comments.ShiftRowsDown(row, -1);
			controls.ShiftRowsDown(row, -1);
			mergedCells.ShiftRowsDown(row, -1);
			columnRangeBinding.ShiftForInsert(row, -1);
		}
		if (column >= 0)
		{
			columns.ShiftColumnsRight(column);
			result = cells.ShiftForInsert(-1, column);
			hyperlinks.ShiftRowsDown(-1, column);
			commentCollection.ShiftRowsDown(-1, column);
			pictures.ShiftRowsDown(-1, column);
			comments.ShiftRowsDown(-1, column);
			controls.ShiftRowsDown(-1, column);
			mergedCells.ShiftRowsDown(-1, column);
			columnRangeBinding.ShiftForInsert(-1, column);
		}
		return result;
	}
}
