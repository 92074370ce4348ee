/*
 * ReportCell holds the settings of one report cell or block: text and visibility flags, four
 * boundary BorderLine conditions, a row range with row and column steps, a selection with its
 * layout, and links to a sheet and workbook. Most members are plain accessors. A few predicates
 * combine the dirty, selected and locked flags with sheet readiness. The width helpers add up
 * per-column widths from a worksheet or RecordTable3, starting at the lastRow value and covering
 * columnStep columns, with Direction choosing whether CountAvailableCells scans forward or
 * backward.
 */
using System.Collections;

internal class ReportCell
{
	private string text;

	private float zoomFactor;

	private bool isVisible = true;

	private bool isHidden;

	private bool isLocked;

	private CellStyle2 formula;

	internal string Description = "";

	internal Hashtable Attributes;

	private BorderLine beginCondition;

	private BorderLine finishCondition;

	private BorderLine lowerCondition;

	private BorderLine upperCondition;

	public BorderLine Begin;

	public BorderLine End;

	private TextRun3 columnInfo;

	private int rowIndex;

	private bool isDirty;

	private LineStyle3 state;

	private LineStyle3 previousState;

	private Cell4 sheet;

	private CellKind6 workbook;

	private string name;

	private int firstRow;

	private int lastRow;

	private int rowStep;

	private int columnOffset;

	private int columnStep;

	private ShapeNode selection;

	private bool isSelected;

	private CellRange2 layout;

	private CellAddress2 style;

	private string label;

	private ArrayList items;

	private int level;

	/// <summary>
	/// Read only by CountAvailableCells: a positive value scans forward from lastRow, a negative
	/// one backward, and zero takes the backward loop without shifting the start, so it sums only
	/// the lastRow column.
	/// </summary>
	internal int Direction = 1;

	public bool GetIsVisible()
	{
		return isVisible;
	}

	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	public float GetZoomFactor()
	{
		return zoomFactor;
	}

	public void SetZoomFactor(float value)
	{
		zoomFactor = value;
	}

	/// <summary>
	/// Returns null while SetText has never been called, since text has no initializer.
	/// </summary>
	public string GetText()
	{
		if (text == "" && !isVisible)
		{
			return "";
		}
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	internal bool GetIsHidden()
	{
		return isHidden;
	}

	internal void SetIsHidden(bool value)
	{
		isHidden = value;
	}

	internal bool GetIsLocked()
	{
		return isLocked;
	}

	internal void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	public CellStyle2 GetFormula()
	{
		return formula;
	}

	public void SetFormula(CellStyle2 value)
	{
		formula = value;
	}

	public BorderLine GetBeginCondition()
	{
		return beginCondition;
	}

	public void SetBeginCondition(BorderLine value)
	{
		beginCondition = value;
	}

	public BorderLine GetFinishCondition()
	{
		return finishCondition;
	}

	public void SetFinishCondition(BorderLine value)
	{
		finishCondition = value;
	}

	public BorderLine GetLowerCondition()
	{
		return lowerCondition;
	}

	public void SetLowerCondition(BorderLine value)
	{
		lowerCondition = value;
	}

	public BorderLine GetUpperCondition()
	{
		return upperCondition;
	}

	public void SetUpperCondition(BorderLine value)
	{
		upperCondition = value;
	}

	internal TextRun3 GetColumnInfo()
	{
		return columnInfo;
	}

	internal void SetColumnInfo(TextRun3 value)
	{
		columnInfo = value;
	}

	/// <summary>
	/// Checks begin, finish, upper, then lower, and returns true at the first non-null condition
	/// whose bbce() is nonzero; if all four are null or zero, the result is false.
	/// </summary>
	internal bool ValidateConditions()
	{
		if (beginCondition != null && beginCondition.bbce() != 0)
		{
			return true;
		}
		if (finishCondition != null && finishCondition.bbce() != 0)
		{
			return true;
		}
		if (upperCondition != null && upperCondition.bbce() != 0)
		{
			return true;
		}
		if (lowerCondition != null)
		{
			return lowerCondition.bbce() != 0;
		}
		return false;
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	public void SetRowIndex(int value)
	{
		rowIndex = value;
	}

	public bool GetIsDirty()
	{
		return isDirty;
	}

	public void SetIsDirty(bool value)
	{
		isDirty = value;
	}

	public LineStyle3 GetState()
	{
		return state;
	}

	public void SetState(LineStyle3 value)
	{
		state = value;
	}

	public LineStyle3 GetPreviousState()
	{
		return previousState;
	}

	public void SetPreviousState(LineStyle3 value)
	{
		previousState = value;
	}

	public Cell4 GetSheet()
	{
		return sheet;
	}

	public void SetSheet(Cell4 value)
	{
		sheet = value;
	}

	public CellKind6 GetWorkbook()
	{
		return workbook;
	}

	public void SetWorkbook(CellKind6 value)
	{
		workbook = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// A null name and an empty name both count as having no name.
	/// </summary>
	internal bool HasName()
	{
		if (name != null)
		{
			return name != "";
		}
		return false;
	}

	public int GetFirstRow()
	{
		return firstRow;
	}

	public void SetFirstRow(int value)
	{
		firstRow = value;
	}

	public int GetLastRow()
	{
		return lastRow;
	}

	public void SetLastRow(int value)
	{
		lastRow = value;
	}

	public int GetRowStep()
	{
		return rowStep;
	}

	public void SetRowStep(int value)
	{
		rowStep = value;
	}

	internal int GetColumnOffset()
	{
		return columnOffset;
	}

	internal void SetColumnOffset(int value)
	{
		columnOffset = value;
	}

	public int GetColumnStep()
	{
		return columnStep;
	}

	public void SetColumnStep(int value)
	{
		columnStep = value;
	}

	public bool HasSelection()
	{
		return selection != null;
	}

	public ShapeNode GetSelection()
	{
		return selection;
	}

	public void SetSelection(ShapeNode value)
	{
		selection = value;
	}

	public bool GetIsSelected()
	{
		return isSelected;
	}

	public void SetIsSelected(bool value)
	{
		isSelected = value;
	}

	public CellRange2 GetLayout()
	{
		return layout;
	}

	public void SetLayout(CellRange2 value)
	{
		layout = value;
	}

	public CellAddress2 GetStyle()
	{
		return style;
	}

	public void SetStyle(CellAddress2 value)
	{
		style = value;
	}

	internal string GetLabel()
	{
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	/// <summary>
	/// Both constructors set both steps to 1, so the width helpers cover a single column by
	/// default, and rowIndex starts at -1 rather than 0.
	/// </summary>
	internal ReportCell(int firstRowValue, int lastRowValue)
	{
		firstRow = firstRowValue;
		lastRow = lastRowValue;
		rowStep = 1;
		columnStep = 1;
		rowIndex = -1;
	}

	internal ReportCell()
	{
		rowStep = 1;
		columnStep = 1;
		rowIndex = -1;
	}

	/// <summary>
	/// False when no sheet is attached; otherwise true unless the sheet's type tag is
	/// CellKind5.Unknown.
	/// </summary>
	internal bool IsSheetReady()
	{
		if (GetSheet() == null)
		{
			return false;
		}
		return GetSheet().GetTypeTag() != CellKind5.Unknown;
	}

	internal ArrayList GetItems()
	{
		return items;
	}

	internal void SetItems(ArrayList value)
	{
		items = value;
	}

	internal int GetLevel()
	{
		return level;
	}

	internal void SetLevel(int value)
	{
		level = value;
	}

	/// <summary>
	/// The cell's own formula is used first and fallback only when it is unset, so fallback must be
	/// non-null in that case. The result is true when apcu() holds or index exceeds level; for
	/// example, with level 2, index 3 gives true and index 2 gives false.
	/// </summary>
	internal bool CanReplaceFormula(int index, CellStyle2 fallback)
	{
		CellStyle2 cellStyle = null;
		cellStyle = ((formula == null) ? fallback : formula);
		if (cellStyle.apcu())
		{
			return true;
		}
		return index > level;
	}

	/// <summary>
	/// Each of the dirty flag, the selected flag and a ready sheet makes the result false. Only a
	/// cell that is none of these and whose state is not Invalid yields true.
	/// </summary>
	internal bool NeedsRecalculation()
	{
		if (isDirty)
		{
			return false;
		}
		if (GetIsSelected())
		{
			return false;
		}
		if (IsSheetReady())
		{
			return false;
		}
		return GetState() != LineStyle3.Invalid;
	}

	/// <summary>
	/// True only when this cell is unlocked, its sheet is not ready, and other is not dirty. other
	/// is dereferenced only after the first check passes, so it must be non-null then.
	/// </summary>
	internal bool IsFormulaConflict(ReportCell other, CellStyle2 cellStyle)
	{
		if (GetIsLocked() || IsSheetReady())
		{
			return false;
		}
		if (other.GetIsDirty())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A selected cell takes its last row from layout, so layout must be set before
	/// SetIsSelected(true).
	/// </summary>
	internal int GetVisibleLastRow()
	{
		if (GetIsSelected())
		{
			return layout.anor;
		}
		return lastRow;
	}

	/// <summary>
	/// Adds GetColumnWidth for indices start to start+count-1 and stops after limit; for example,
	/// start 5, count 4 and limit 6 add columns 5 and 6, then break at 7. bbjz is still called for
	/// the index that breaks, and a count of zero or less returns 0.
	/// </summary>
	internal double SumRangeSpan(Worksheet2 worksheet, int start, int limit, int count)
	{
		worksheet.loi().agqj();
		double total = 0.0;
		for (int i = start; i < start + count; i++)
		{
			NameValidator.bbjz(i);
			if (i > limit)
			{
				break;
			}
			total += worksheet.loi().GetColumnWidth(i);
		}
		return total;
	}

	/// <summary>
	/// Same walk as SumRangeSpan, summing integer pixel widths instead of double widths.
	/// </summary>
	internal int SumRangeLength(Worksheet2 worksheet, int start, int limit, int count)
	{
		worksheet.loi().agqj();
		int total = 0;
		for (int i = start; i < start + count; i++)
		{
			NameValidator.bbjz(i);
			if (i > limit)
			{
				break;
			}
			total += worksheet.loi().GetColumnPixelWidth(i);
		}
		return total;
	}

	/// <summary>
	/// The lastRow column is always counted, even at zero width. Later columns count toward
	/// columnStep only when nonzero, up to ResolveFormatIndex(0). For example, lastRow 4, step 3
	/// and a zero-width column 5 add columns 4, 6 and 7.
	/// </summary>
	internal double SumMeasuredPoints(RecordTable3 table)
	{
		double total = table.GetColumnWidthCharsRatio(GetLastRow()) * 72.0;
		int measured = 1;
		int column = GetLastRow() + 1;
		while (measured < GetColumnStep() && column <= table.ResolveFormatIndex(0))
		{
			if (table.GetColumnWidthCharsRatio(column) != 0.0)
			{
				total += table.GetColumnWidthCharsRatio(column) * 72.0;
				measured++;
			}
			column++;
		}
		return total;
	}

	internal int CountAvailableCells(RecordTable3 table)
	{
		int start = GetLastRow();
		if (Direction < 0)
		{
			// Backward scans end at lastRow, so the start moves back by step-1 and is clamped to
			// 0; with lastRow 1 and step 4, start is 0.
			start = GetLastRow() - (GetColumnStep() - 1);
			if (start < 0)
			{
				start = 0;
			}
		}
		int total = 0;
		if (Direction > 0)
		{
			int skipped = 0;
			// Each zero-width column moves the end one column further, so hidden columns do not
			// use up the step. For example, lastRow 10, step 2 and a zero-width column 11 sum
			// columns 10, 11 and 12, capped at index 16383.
			for (int column = start; column < GetLastRow() + GetColumnStep() + skipped && column <= 16383; column++)
			{
				if (table.GetColumnWidthChars(column) == 0)
				{
					skipped++;
				}
				total += table.GetColumnWidthChars(column);
			}
		}
		else
		{
			// The backward loop never extends past zero-width columns, so it can cover fewer
			// nonzero columns than the step.
			for (int column = start; column <= GetLastRow() && column <= 16383; column++)
			{
				total += table.GetColumnWidthChars(column);
			}
		}
		return total;
	}
}
