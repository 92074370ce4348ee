/*
 * Keeps one rectangular worksheet region with named columns, an optional header row (outlineState
 * == 1) and an optional totals row (bit 64 of flags, which ShowTotals reads), and works out a
 * format for each cell from a style. The inclusive bounds top, left, bottom and right are shared
 * state: the header and totals toggles move top or bottom by one, and HandleShift sends sheet
 * shifts to ResizeRows and ResizeColumns, which move the bounds and the column list together.
 * GetCell fills cellGrid lazily, row by row, through BuildCell, which layers style elements and
 * settles borders between neighbouring cells. ApplyCellProperties then writes those formats onto
 * the sheet cells. SetNumberFormat and SetNumberFormatText drop cellGrid so that it is rebuilt.
 */
using System;
using System.Collections;

/// <summary>
/// Represents a ListObject.
/// </summary>
internal class ListObject2
{
	/// <summary>
	/// Returned by Index; UpdateIndex also raises the workbook's int_11 to this value when it is
	/// larger.
	/// </summary>
	private int index;

	/// <summary>
	/// top, bottom, left and right are inclusive sheet bounds of the whole region, with the header
	/// row at top and the totals row at bottom when present. ApplyCellProperties and GetCellGrid
	/// walk top..bottom and left..right inclusive.
	/// </summary>
	private int top;

	private int bottom;

	private int left;

	private int right;

	/// <summary>
	/// GetName falls back to displayName when this is null, and GetDisplayName falls back the other
	/// way.
	/// </summary>
	private string name;

	/// <summary>
	/// One AttributeItem per column; item i belongs to sheet column left + i, as written by
	/// Initialize and InsertHeaderRow.
	/// </summary>
	private AttributeList columns;

	/// <summary>
	/// Source of both the sheet (method_14().method_10()) and the workbook (method_14().method_7())
	/// used throughout.
	/// </summary>
	private ElementList owner;

	internal SortOperation StyleInfo;

	internal Hashtable Attributes;

	internal byte[] RawData;

	private PrintQuality sourceKind;

	/// <summary>
	/// Bit field read and written by the Is/Set pairs below; bit 64 is also what ShowTotals
	/// reports.
	/// </summary>
	private uint flags;

	private int columnId;

	private string styleName;

	private string comment;

	private int layoutIndex;

	private int displayOrder;

	private int groupLevel;

	private int outlineLevel;

	/// <summary>
	/// -1 until assigned; CopyFrom carries it over as is.
	/// </summary>
	private int cacheIndex = -1;

	private byte[] dataBytes;

	/// <summary>
	/// Second bit field. The starting value 4 sets the bit IsCollapsed reads, so BuildCell applies
	/// row stripes by default.
	/// </summary>
	private byte stateFlags = 4;

	/// <summary>
	/// 1 means a header row is present (HasHeaderRow); BuildCell treats any value above 0 as a
	/// header row at top.
	/// </summary>
	private int outlineState = 1;

	private AutoFilter2 autoFilter;

	private string displayName;

	private string caption;

	/// <summary>
	/// Jagged array indexed [row - top][column - left]. GetCellGrid allocates it and fills rows
	/// lazily; the number-format setters reset it to null.
	/// </summary>
	private CellFormat5[][] cellGrid;

	/// <summary>
	/// Border weights of the row built just before, one Hashtable per column, compared against the
	/// next row's weights in GetCellGrid.
	/// </summary>
	private Hashtable[] previousBorders;

	/// <summary>
	/// Holds null, a NumberFormat4 value or a string style name; GetDefaultStyle, GetNumberFormat
	/// and GetNumberFormatText branch on which one it is.
	/// </summary>
	private object tableStyle;

	/// <summary>
	/// Each of these formats is created on first request by its Get*Cell method, with method_34(0)
	/// applied once.
	/// </summary>
	internal CellFormat5 bodyCell;

	internal CellFormatList2 bodyCellSet;

	internal CellFormat5 headerCell;

	internal CellFormatList2 headerCellSet;

	internal CellFormat5 totalsCell;

	internal CellFormatList2 totalsCellSet;

	internal CellFormat5 firstColumnCell;

	internal CellFormatList2 firstColumnCellSet;

	internal CellFormat5 lastColumnCell;

	internal CellFormatList2 lastColumnCellSet;

	internal CellFormat5 rowStripeCell;

	internal CellFormatList2 rowStripeCellSet;

	/// <summary>
	/// Six entries, where -1 means unset; CopyFrom remaps set entries when copying between
	/// workbooks.
	/// </summary>
	internal int[] neighborIndexes;

	private int pendingState;

	internal int Index()
	{
		return index;
	}

	/// <summary>
	/// Sets name and displayName to the same text. tableStyle defaults to NumberFormat4.const_30
	/// only when the workbook's method_167 returns null. columns stays null here until Initialize
	/// or SetColumns supplies it.
	/// </summary>
	internal ListObject2(ElementList ownerList, string tableName, int tableIndex)
	{
		owner = ownerList;
		name = tableName;
		displayName = tableName;
		index = tableIndex;
		autoFilter = new AutoFilter2(GetOwner().method_14(), this);
		if (GetOwner().method_14().method_7().method_167() == null)
		{
			tableStyle = NumberFormat4.const_30;
		}
	}

	/// <summary>
	/// Leaves name, displayName and index unset and starts with an empty column list.
	/// </summary>
	internal ListObject2(ElementList ownerList)
	{
		owner = ownerList;
		autoFilter = new AutoFilter2(GetOwner().method_14(), this);
		columns = new AttributeList(this);
	}

	internal void CopyFrom(ListObject2 source)
	{
		// RawData gets its own array, while Attributes and dataBytes below end up pointing at the
		// source's objects.
		if (source.RawData != null)
		{
			RawData = new byte[source.RawData.Length];
			Array.Copy(source.RawData, RawData, RawData.Length);
		}
		Attributes = source.Attributes;
		top = source.top;
		bottom = source.bottom;
		left = source.left;
		right = source.right;
		// The filter is rebuilt against this object's owner and then filled from the source's
		// filter through method_4.
		if (source.autoFilter != null)
		{
			autoFilter = new AutoFilter2(GetOwner().method_14(), this);
			autoFilter.method_4(source.autoFilter);
		}
		displayOrder = source.displayOrder;
		groupLevel = source.groupLevel;
		caption = source.caption;
		cacheIndex = source.cacheIndex;
		styleName = source.styleName;
		sourceKind = source.sourceKind;
		comment = source.comment;
		dataBytes = source.dataBytes;
		outlineState = source.outlineState;
		outlineLevel = source.outlineLevel;
		flags = source.flags;
		layoutIndex = source.layoutIndex;
		stateFlags = source.stateFlags;
		tableStyle = source.tableStyle;
		// A style kept by name must exist in this workbook. When copying across workbooks and the
		// name is missing here, an entry is added through method_5/method_8 and filled from the
		// source workbook's style of that name, if it has one.
		bool flag = GetOwner().method_14().method_7() != source.GetOwner().method_14().method_7() && source.tableStyle != null && source.tableStyle is string;
		if (flag)
		{
			string text = (string)source.tableStyle;
			GroupCollection styles = GetOwner().method_14().method_7().method_168();
			PivotTableStyle style = styles.method_9(text);
			bool flag2 = style == null;
			if (flag2)
			{
				int num = styles.method_5(text);
				style = styles.method_8(num);
				PivotTableStyle sourceStyle = source.GetOwner().method_14().method_7().method_168().method_9(text);
				bool flag3 = sourceStyle != null;
				if (flag3)
				{
					style.method_1(sourceStyle);
				}
			}
		}
		pendingState = source.pendingState;
		columns = new AttributeList(this);
		columns.method_1(source.GetColumns());
		// Writes into this object's array, which is created with six entries on first access. Any
		// entry that is not -1 is looked up in the source workbook's method_108 list through
		// method_3 and re-indexed in this workbook's list through method_1.
		for (int i = 0; i < source.GetNeighborIndexes().Length; i++)
		{
			GetNeighborIndexes()[i] = source.GetNeighborIndexes()[i];
			bool flag4 = source.GetNeighborIndexes()[i] != -1 && GetWorkbook() != source.GetWorkbook();
			if (flag4)
			{
				GetNeighborIndexes()[i] = GetWorkbook().method_108().method_1(source.GetWorkbook().method_108().method_3(source.GetNeighborIndexes()[i]));
			}
		}
	}

	private Workbook3 GetWorkbook()
	{
		return GetOwner().method_14().method_7();
	}

	public int GetTop()
	{
		return top;
	}

	internal void SetTop(int value)
	{
		top = value;
	}

	public int GetLeft()
	{
		return left;
	}

	internal void SetLeft(int value)
	{
		left = value;
	}

	public int GetBottom()
	{
		return bottom;
	}

	internal void SetBottom(int value)
	{
		bottom = value;
	}

	public int GetRight()
	{
		return right;
	}

	internal void SetRight(int value)
	{
		right = value;
	}

	public AttributeList GetColumns()
	{
		return columns;
	}

	internal void SetColumns(AttributeList value)
	{
		columns = value;
	}

	/// <summary>
	/// Without headers, bottom is one past lastRow. For example, rows 2..10 give bottom 10 with
	/// headers and 11 without. Either way the top row holds the column names.
	/// </summary>
	public void Initialize(int firstRow, int firstColumn, int lastRow, int lastColumn, bool hasHeaders)
	{
		top = firstRow;
		left = firstColumn;
		bottom = lastRow + (hasHeaders ? 0 : 1);
		right = lastColumn;
		GetAutoFilter().method_5(firstRow, firstColumn, lastColumn);
		columns = new AttributeList(this);
		Worksheet3 sheet = owner.method_14().method_10();
		// i runs from 1 to the width, and column i sits at sheet column left + i - 1. For example,
		// left 3 and right 5 give three columns at sheet columns 3, 4 and 5, which are named
		// Column1..Column3 when they get generated names.
		for (int i = 1; i <= right - left + 1; i++)
		{
			string text = null;
			bool flag2 = hasHeaders;
			if (flag2)
			{
				Cell cell = sheet.FetchCellOrNull(top, i + left - 1, false);
				// A cell with empty display text counts as having no header. A non-empty cell is
				// rewritten with its own display text so the cell and the column name match.
				bool flag3 = cell != null && cell.GetDisplayText() != "";
				if (flag3)
				{
					text = cell.GetDisplayText();
					cell.vmethod_1(text);
				}
				else
				{
					// Generated names use the 1-based position; the cell is created through the
					// row list when FetchCellOrNull finds none.
					text = "Column" + i.ToString();
					(cell ?? sheet.Rows().method_8(top, false, true).method_12(i + left - 1)).vmethod_1(text);
				}
			}
			else
			{
				Cell columnCell = sheet.FetchCellOrNull(top, i + left - 1, false);
				text = "Column" + i.ToString();
				(columnCell ?? sheet.Rows().method_8(top, false, true).method_12(i + left - 1)).vmethod_1(text);
			}
			// The item gets the zero-based position i - 1.
			AttributeItem item = new AttributeItem(columns, text, i - 1);
			columns.method_6(item);
		}
	}

	public bool HasHeaderRow()
	{
		return GetOutlineState() == 1;
	}

	/// <summary>
	/// Does nothing when the requested state already holds. Turning the header on moves top up one
	/// row, writes the names, and applies method_64().method_11(true) to the first header cell. The
	/// other header cells have their calc index set again from their raw value. Only a state of 0
	/// is changed to 1, and turning the header off always leaves 0.
	/// </summary>
	public void SetHasHeaderRow(bool value)
	{
		bool flag = GetOutlineState() == 1 == value;
		if (!flag)
		{
			bool flag2 = value;
			if (flag2)
			{
				InsertHeaderRow();
				Worksheet3 sheet = GetOwner().method_14().method_10();
				Cell cell = sheet.FetchCellOrNull(GetTop(), GetLeft(), false);
				CellFormat5 format = cell.CreateStyleContext();
				format.method_64().method_11(true);
				cell.SetStyleContext(format);
				for (int i = 1; i < GetColumns().Count; i++)
				{
					Cell nextCell = sheet.FetchCellOrNull(GetTop(), GetLeft() + i, false);
					nextCell.SetCalcIndex(nextCell.GetCalcIndexRaw());
				}
				bool flag3 = GetOutlineState() == 0;
				if (flag3)
				{
					SetOutlineState(1);
				}
			}
			else
			{
				// The row is removed only when the state was exactly 1; any other value just
				// becomes 0.
				bool flag4 = GetOutlineState() == 1;
				if (flag4)
				{
					RemoveHeaderRow();
				}
				SetOutlineState(0);
			}
		}
	}

	/// <summary>
	/// The header takes the row above the current top, so top drops by one first. For example, top
	/// 5 becomes 4, and row 4 gets each column's method_3 text at left + i.
	/// </summary>
	internal void InsertHeaderRow()
	{
		Worksheet3 sheet = GetOwner().method_14().method_10();
		top--;
		Row2 row = sheet.Rows().method_8(top, false, true);
		for (int i = 0; i < GetColumns().Count; i++)
		{
			row.method_12(left + i).vmethod_1(GetColumns().method_2(i).method_3());
		}
		// The filter range ends one row above bottom when columns.method_5() is true. The two
		// references are joined with a colon.
		int num = GetBottom();
		bool flag = GetColumns().method_5();
		if (flag)
		{
			num--;
		}
		GetAutoFilter().method_8(DateConverter.smethod_6(GetTop(), GetLeft()) + ":" + DateConverter.smethod_6(num, GetRight()));
	}

	internal void RemoveHeaderRow()
	{
		// Deletes the header row at top through the sheet's row list, then moves top down by one
		// and clears the auto-filter range.
		GetOwner().method_14().method_10().Rows().method_21(top);
		top++;
		GetAutoFilter().method_8(null);
	}

	/// <summary>
	/// Reads bit 64 of flags, the same bit as IsSorted.
	/// </summary>
	public bool ShowTotals()
	{
		return IsSorted();
	}

	/// <summary>
	/// Sets the bit before changing anything else. Turning totals on moves bottom down one, writes
	/// "Total" into the first cell with method_64().method_11(true), and writes each other column's
	/// method_25 text when it has one. Turning totals off removes the row only when
	/// columns.method_5() is true. pendingState goes from 0 to 1 on enable and to 0 on disable.
	/// </summary>
	public void SetShowTotals(bool value)
	{
		bool flag = IsSorted() == value;
		if (!flag)
		{
			SetSorted(value);
			bool flag2 = value;
			if (flag2)
			{
				InsertTotalsRow();
				Worksheet3 sheet = GetOwner().method_14().method_10();
				Cell cell = sheet.FetchCellOrNull(GetBottom(), GetLeft(), false);
				cell.vmethod_1("Total");
				CellFormat5 format = cell.CreateStyleContext();
				format.method_64().method_11(true);
				cell.SetStyleContext(format);
				for (int i = 1; i < GetColumns().Count; i++)
				{
					cell = sheet.FetchCellOrNull(GetBottom(), GetLeft() + i, false);
					cell.SetCalcIndex(cell.GetCalcIndexRaw());
					bool flag3 = GetColumns().method_2(i).method_25() != null;
					if (flag3)
					{
						cell.vmethod_1(GetColumns().method_2(i).method_25());
					}
				}
				// When the last column has no method_25 text and method_10() is 0, it gets
				// ImageFormat2.Option0 through method_11.
				AttributeItem lastColumn = GetColumns().method_2(GetColumns().Count - 1);
				bool flag4 = lastColumn.method_25() == null && lastColumn.method_10() == 0;
				if (flag4)
				{
					GetColumns().method_2(GetColumns().Count - 1).method_11(ImageFormat2.Option0);
				}
				bool flag5 = GetPendingState() == 0;
				if (flag5)
				{
					SetPendingState(1);
				}
			}
			else
			{
				bool flag6 = GetColumns().method_5();
				if (flag6)
				{
					RemoveTotalsRow();
				}
				SetPendingState(0);
			}
		}
	}

	/// <summary>
	/// Only bottom moves; no sheet rows are inserted here.
	/// </summary>
	internal void InsertTotalsRow()
	{
		GetOwner().method_14().method_10();
		bottom++;
	}

	/// <summary>
	/// Only bottom moves; no sheet rows are deleted here.
	/// </summary>
	internal void RemoveTotalsRow()
	{
		GetOwner().method_14().method_10();
		bottom--;
	}

	/// <summary>
	/// Leaves out the header and totals rows and uses the column count as the width. For example,
	/// top 4 and bottom 10 with both rows give start 5 and 10 - 4 - 1 = 5 rows (5..9). Without a
	/// header, start is 4 and the count is 7, minus 1 for totals.
	/// </summary>
	public CellRange2 GetDataRange()
	{
		int num = GetBottom() - GetTop();
		int num2 = GetTop() + 1;
		bool flag = !HasHeaderRow();
		if (flag)
		{
			num++;
			num2 = GetTop();
		}
		bool flag2 = ShowTotals();
		if (flag2)
		{
			num--;
		}
		// The start row is cast to ushort and the start column to byte, so they pass through
		// unchanged only within 0..65535 and 0..255.
		return new CellRange2((ushort)num2, (byte)GetLeft(), num, (short)GetColumns().Count, GetOwner().method_14().method_10());
	}

	/// <summary>
	/// Runs only when a header row exists and its row is found. Each column name is read from the
	/// header cell at the item's method_9() column, and "\r" is stripped.
	/// </summary>
	public void RefreshColumnNames()
	{
		bool flag = !HasHeaderRow();
		if (!flag)
		{
			Row2 row = GetOwner().method_14().method_10().GetOrCreateRow(top);
			bool flag2 = row == null;
			if (!flag2)
			{
				for (int i = 0; i < columns.Count; i++)
				{
					AttributeItem item = columns.method_2(i);
					Cell cell = row.method_16(item.method_9());
					CellValueType valueType = cell.GetValueType();
					// const_3 cells leave the name unchanged. const_5 cells give their display
					// text directly. Any other cell is first rewritten with its display text and
					// then read.
					bool flag3 = valueType == CellValueType.const_3;
					if (!flag3)
					{
						bool flag4 = valueType == CellValueType.const_5;
						if (flag4)
						{
							item.method_5(cell.GetDisplayText().Replace("\r", ""));
						}
						else
						{
							cell.vmethod_1(cell.GetDisplayText());
							item.method_5(cell.GetDisplayText().Replace("\r", ""));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false without changes when count is 0, and true without touching bounds or columns
	/// when RangeShifter flags the shift. Otherwise the column list is trimmed or grown to match,
	/// the bounds are taken from the shifted area, the filter is told, and the result is false.
	/// </summary>
	internal bool ResizeColumns(int column, int count)
	{
		bool flag = count == 0;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			CellArea2 area = default(CellArea2);
			area.StartColumn = left;
			area.EndColumn = right;
			area.StartRow = top;
			area.EndRow = bottom;
			bool flag2 = false;
			area = RangeShifter.smethod_2(area, column, count, ref flag2);
			bool flag3 = flag2;
			if (flag3)
			{
				result = true;
			}
			else
			{
				bool flag4 = count < 0;
				if (flag4)
				{
					// Negative count removes -count columns starting at column, so num is the last
					// removed one. For example, column 4 and count -2 remove 4..5, giving num = 5.
					// Removals entirely left of left (num < left) leave the list alone.
					int num = column - count - 1;
					bool flag5 = num >= left;
					if (flag5)
					{
						bool flag6 = column < left;
						if (flag6)
						{
							// Overlap from the left removes num - left + 1 items from the front
							// and moves the rest back by that many. For example, left 5 with
							// columns 4..6 removed drops 2 items.
							int num2 = num - left + 1;
							for (int i = 0; i < num2; i++)
							{
								columns.RemoveAt(0);
							}
							for (int j = 0; j < columns.Count; j++)
							{
								AttributeItem item = columns.method_2(j);
								item.method_8(item.method_7() - num2);
							}
						}
						else
						{
							bool flag7 = column <= right;
							if (flag7)
							{
								// num3 is the offset of the first removed column inside the
								// region.
								int num3 = column - left;
								bool flag8 = num < right;
								if (flag8)
								{
									for (int k = 0; k < -count; k++)
									{
										columns.RemoveAt(num3);
									}
									for (int l = num3; l < columns.Count; l++)
									{
										AttributeItem item = columns.method_2(l);
										item.method_8(item.method_7() + count);
									}
								}
								else
								{
									// Removal that reaches past right drops every item from num3
									// through right, so no later items remain to renumber.
									int num4 = right - column + 1;
									for (int m = 0; m < num4; m++)
									{
										columns.RemoveAt(num3);
									}
								}
							}
						}
					}
				}
				else
				{
					// Insertion changes the list only strictly after the first column and no
					// further than right.
					bool flag9 = column > left && column <= right;
					if (flag9)
					{
						int num5 = column - left;
						int count2 = GetColumns().Count;
						for (int n = 0; n < count; n++)
						{
							AttributeItem item = new AttributeItem(GetColumns());
							item.method_8(n + num5);
							AttributeItem newColumn = item;
							string text = "Column";
							// New names continue from the old count: 3 columns plus 2 inserted
							// give Column4 and Column5, and int_5 holds the same number.
							int num6 = n + count2 + 1;
							newColumn.method_4(text + num6.ToString());
							item.int_5 = n + count2 + 1;
							columns.method_0(num5 + n, item);
						}
						// Items after the inserted block move forward by count.
						num5 += count;
						while (num5 < columns.Count)
						{
							AttributeItem newColumn = columns.method_2(num5);
							newColumn.method_8(newColumn.method_7() + count);
							num5++;
						}
					}
				}
				top = area.StartRow;
				left = area.StartColumn;
				bottom = area.EndRow;
				right = area.EndColumn;
				bool flag10 = autoFilter != null;
				if (flag10)
				{
					autoFilter.method_38(column, count);
				}
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// True when the columns miss the region. Otherwise it is true when the rows end before top,
	/// start after top, or end at or after bottom. For example, with top 4 and bottom 10, rows 2..6
	/// give false and rows 5..6 give true.
	/// </summary>
	internal bool IsRangeFree(int row, int column, int rowCount, int columnCount)
	{
		bool flag = column > right || column + columnCount - 1 < left;
		bool result;
		if (flag)
		{
			result = true;
		}
		else
		{
			int num = row + rowCount - 1;
			result = (num < top || row > top || num >= bottom);
		}
		return result;
	}

	/// <summary>
	/// Returns true without changes when RangeShifter flags the shift. Otherwise the bounds take
	/// the shifted area, every column gets method_13(row, count), and the result is false.
	/// </summary>
	internal bool ResizeRows(int row, int count)
	{
		CellArea2 area = default(CellArea2);
		area.StartColumn = left;
		area.EndColumn = right;
		area.StartRow = top;
		area.EndRow = bottom;
		bool flag = false;
		area = RangeShifter.smethod_1(area, row, count, ref flag);
		bool flag2 = flag;
		bool result;
		if (flag2)
		{
			result = true;
		}
		else
		{
			// A removal that shrinks the area to one row keeps two rows. For example, top = bottom
			// = 5 becomes bottom 6.
			bool flag3 = count < 0 && area.StartRow == area.EndRow;
			if (flag3)
			{
				area.EndRow++;
			}
			top = area.StartRow;
			left = area.StartColumn;
			bottom = area.EndRow;
			right = area.EndColumn;
			for (int i = 0; i < columns.Count; i++)
			{
				columns.method_2(i).method_13(row, count);
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Row shifts (const_0, const_4) apply only when the range spans every column of the region,
	/// and column shifts (const_1, const_3) only when it spans every row. const_1 and const_4 pass
	/// count negated. Every other direction, or a partial span, returns false with no change.
	/// </summary>
	internal bool HandleShift(CellArea2 range, int count, ShiftDirection direction)
	{
		bool result;
		switch (direction)
		{
		case ShiftDirection.const_0:
			bool flag = range.StartColumn <= GetLeft() && range.EndColumn >= GetRight();
			if (flag)
			{
				result = ResizeRows(range.StartRow, count);
				return result;
			}
			break;
		case ShiftDirection.const_1:
			bool flag2 = range.StartRow <= GetTop() && range.EndRow >= GetBottom();
			if (flag2)
			{
				result = ResizeColumns(range.StartColumn, -count);
				return result;
			}
			break;
		case ShiftDirection.const_3:
			bool flag3 = range.StartRow <= GetTop() && range.EndRow >= GetBottom();
			if (flag3)
			{
				result = ResizeColumns(range.StartColumn, count);
				return result;
			}
			break;
		case ShiftDirection.const_4:
			bool flag4 = range.StartColumn <= GetLeft() && range.EndColumn >= GetRight();
			if (flag4)
			{
				result = ResizeRows(range.StartRow, -count);
				return result;
			}
			break;
		}
		result = false;
		return result;
	}

	internal string GetName()
	{
		bool flag = name == null && displayName != null;
		string result;
		if (flag)
		{
			result = displayName;
		}
		else
		{
			result = name;
		}
		return result;
	}

	internal ElementList GetOwner()
	{
		return owner;
	}

	internal PrintQuality GetSourceKind()
	{
		return sourceKind;
	}

	internal void SetSourceKind(PrintQuality value)
	{
		sourceKind = value;
	}

	internal uint GetFlags()
	{
		return flags;
	}

	internal void SetFlags(uint value)
	{
		flags = value;
	}

	internal int GetColumnId()
	{
		return columnId;
	}

	internal void SetColumnId(int value)
	{
		columnId = value;
	}

	/// <summary>
	/// Each Is/Set pair tests or sets one bit of flags. The clear uses the bit's complement, for
	/// example 4294967279 is ~16u.
	/// </summary>
	internal bool IsExpanded()
	{
		return (flags & 16u) != 0u;
	}

	internal void SetExpanded(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 16u;
		}
		else
		{
			flags &= 4294967279u;
		}
	}

	internal bool IsSorted()
	{
		return (flags & 64u) != 0u;
	}

	internal void SetSorted(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 64u;
		}
		else
		{
			flags &= 4294967231u;
		}
	}

	internal bool IsDirty()
	{
		return (flags & 512u) != 0u;
	}

	internal void SetDirty(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 512u;
		}
		else
		{
			flags &= 4294966783u;
		}
	}

	internal bool IsLinked()
	{
		return (flags & 16384u) != 0u;
	}

	internal void SetLinked(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 16384u;
		}
		else
		{
			flags &= 4294950911u;
		}
	}

	internal bool IsFiltered()
	{
		return (flags & 1048576u) != 0u;
	}

	internal void SetFiltered(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 1048576u;
		}
		else
		{
			flags &= 4293918719u;
		}
	}

	internal bool IsCalculated()
	{
		return (flags & 16777216u) != 0u;
	}

	internal void SetCalculated(bool value)
	{
		bool flag = value;
		if (flag)
		{
			flags |= 16777216u;
		}
		else
		{
			flags &= 4278190079u;
		}
	}

	internal string GetStyleName()
	{
		return styleName;
	}

	internal void SetStyleName(string value)
	{
		styleName = value;
	}

	internal string GetComment()
	{
		return comment;
	}

	internal void SetComment(string value)
	{
		comment = value;
	}

	internal int GetLayoutIndex()
	{
		return layoutIndex;
	}

	internal void SetLayoutIndex(int value)
	{
		layoutIndex = value;
	}

	internal int GetDisplayOrder()
	{
		return displayOrder;
	}

	internal void SetDisplayOrder(int value)
	{
		displayOrder = value;
	}

	internal int GetGroupLevel()
	{
		return groupLevel;
	}

	internal void SetGroupLevel(int value)
	{
		groupLevel = value;
	}

	internal int GetOutlineLevel()
	{
		return outlineLevel;
	}

	internal void SetOutlineLevel(int value)
	{
		outlineLevel = value;
	}

	internal int GetCacheIndex()
	{
		return cacheIndex;
	}

	internal void SetCacheIndex(int value)
	{
		cacheIndex = value;
	}

	internal byte[] GetDataBytes()
	{
		return dataBytes;
	}

	internal void SetDataBytes(byte[] value)
	{
		dataBytes = value;
	}

	internal AutoFilter2 GetCachedAutoFilter()
	{
		return autoFilter;
	}

	/// <summary>
	/// Creates the filter on first use when it is null; GetCachedAutoFilter returns the field
	/// without creating it.
	/// </summary>
	public AutoFilter2 GetAutoFilter()
	{
		bool flag = autoFilter == null;
		if (flag)
		{
			autoFilter = new AutoFilter2(owner.method_14(), this);
		}
		return autoFilter;
	}

	public string GetDisplayName()
	{
		bool flag = displayName == null;
		string result;
		if (flag)
		{
			result = name;
		}
		else
		{
			result = displayName;
		}
		return result;
	}

	public void SetDisplayName(string value)
	{
		displayName = value;
	}

	internal string GetCaption()
	{
		return caption;
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	internal byte GetStateFlags()
	{
		return stateFlags;
	}

	internal void SetStateFlags(byte value)
	{
		stateFlags = value;
	}

	/// <summary>
	/// These pairs use bits 1, 2, 4 and 8 of stateFlags and clear them with the byte complement
	/// (254 = ~1). In BuildCell, bit 1 adds the first-column element, 2 the last-column element, 4
	/// row stripes and 8 column stripes.
	/// </summary>
	public bool IsReadOnly()
	{
		return ((uint)stateFlags & 1u) > 0u;
	}

	public void SetReadOnly(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 1;
		}
		else
		{
			stateFlags &= 254;
		}
	}

	public bool IsHighlighted()
	{
		return ((uint)stateFlags & 2u) > 0u;
	}

	public void SetHighlighted(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 2;
		}
		else
		{
			stateFlags &= 253;
		}
	}

	public bool IsCollapsed()
	{
		return ((uint)stateFlags & 4u) > 0u;
	}

	public void SetCollapsed(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 4;
		}
		else
		{
			stateFlags &= 251;
		}
	}

	public bool IsProtected()
	{
		return ((uint)stateFlags & 8u) > 0u;
	}

	public void SetProtected(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 8;
		}
		else
		{
			stateFlags &= 247;
		}
	}

	/// <summary>
	/// For every cell in the bounds, the format from GetCell is merged into the cell's own format
	/// by CopyFormatWithConflictCheck against the workbook format method_127, and the result is
	/// written back through vmethod_3.
	/// </summary>
	public void ApplyCellProperties()
	{
		CellFormat5 defaultFormat = GetWorkbook().method_127();
		for (int i = GetTop(); i <= GetBottom(); i++)
		{
			Row2 row = GetOwner().method_14().method_10().Rows().method_2(i);
			for (int j = GetLeft(); j <= GetRight(); j++)
			{
				CellFormat5 styleFormat = GetCell(i, j);
				Cell cell = row.method_14(j, false, true);
				CellFormat5 cellFormat = cell.vmethod_2();
				ConditionalFormatHelper.CopyFormatWithConflictCheck(cellFormat, styleFormat, defaultFormat);
				cell.vmethod_3(cellFormat);
			}
		}
	}

	/// <summary>
	/// Pushes formats onto the cells first, then passes this object to the owner's method_18.
	/// </summary>
	public void Commit()
	{
		ApplyCellProperties();
		GetOwner().method_18(this);
	}

	/// <summary>
	/// Bits 16, 32 and 64 of stateFlags follow the same pattern, clearing with 239, 223 and 191.
	/// </summary>
	internal bool IsMerged()
	{
		return ((uint)stateFlags & 16u) > 0u;
	}

	internal void SetMerged(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 16;
		}
		else
		{
			stateFlags &= 239;
		}
	}

	internal bool IsSelected()
	{
		return ((uint)stateFlags & 32u) > 0u;
	}

	internal void SetSelected(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 32;
		}
		else
		{
			stateFlags &= 223;
		}
	}

	internal bool IsGrouped()
	{
		return ((uint)stateFlags & 64u) > 0u;
	}

	internal void SetGrouped(bool value)
	{
		bool flag = value;
		if (flag)
		{
			stateFlags |= 64;
		}
		else
		{
			stateFlags &= 191;
		}
	}

	/// <summary>
	/// GetCellGrid makes sure the requested row is built before indexing relative to top and left.
	/// </summary>
	internal CellFormat5 GetCell(int row, int column)
	{
		CellFormat5[][] array = GetCellGrid(row, column);
		int num = row - top;
		int num2 = column - left;
		return array[num][num2];
	}

	/// <summary>
	/// The first call allocates one slot per region row but builds only rows top..min(bottom,
	/// DefaultColumnWidth() + 1), never below top. A later request for an unbuilt row builds from
	/// the first unbuilt row through the row after it, or to the end when it is bottom. For
	/// example, top 0, bottom 100 and a returned value of 8 build rows 0..9 first. GetCell(50, c)
	/// then builds 10..51.
	/// </summary>
	internal CellFormat5[][] GetCellGrid(int row, int column)
	{
		int num = bottom - top + 1;
		int num2 = right - left + 1;
		int num3 = 0;
		bool flag = cellGrid == null;
		if (flag)
		{
			cellGrid = new CellFormat5[num][];
			previousBorders = new Hashtable[num2];
			int num4 = bottom;
			int num5 = GetOwner().method_14().method_10().DefaultColumnWidth() + 1;
			bool flag2 = bottom > num5;
			if (flag2)
			{
				num4 = num5;
			}
			bool flag3 = num4 < top;
			if (flag3)
			{
				num4 = top;
			}
			num = num4 - top + 1;
		}
		else
		{
			int num6 = row - top;
			bool flag4 = cellGrid[num6] == null;
			if (flag4)
			{
				while (num3 < num)
				{
					bool flag5 = cellGrid[num3] == null;
					if (flag5)
					{
						break;
					}
					num3++;
				}
				bool flag6 = row != bottom;
				if (flag6)
				{
					num = num6 + 2;
				}
			}
			else
			{
				// Here cellGrid[num6] is already set, so this check fails and the existing grid is
				// returned without building.
				bool flag7 = num6 + 1 < num && cellGrid[num6] == null;
				if (!flag7)
				{
					return cellGrid;
				}
				num3 = num6 + 1;
				num = num6 + 2;
			}
		}
		CellFormat5[][] array = cellGrid;
		PivotTableStyle style = GetDefaultStyle();
		for (int i = num3; i < num; i++)
		{
			Hashtable[] array2 = new Hashtable[num2];
			array[i] = new CellFormat5[num2];
			for (int j = 0; j < num2; j++)
			{
				Hashtable hashtable;
				array[i][j] = BuildCell(style, i + top, j + left, out hashtable);
				array2[j] = hashtable;
				bool flag8 = i > 0;
				if (flag8)
				{
					// Between a cell and the one above it, the border with the higher weight wins.
					// When this cell has const_4 and its Code4 weight beats the Code8 weight
					// recorded for the cell above, that cell's Code8 border is copied from this
					// cell and marked const_5. The next check copies the other way.
					bool flag9 = array[i][j].method_55(MergeState.const_4) && (int)array2[j][PermissionFlags2.Code4] > (int)previousBorders[j][PermissionFlags2.Code8];
					if (flag9)
					{
						array[i - 1][j].method_13().method_5(PermissionFlags2.Code8).method_9(array[i][j].method_13().method_5(PermissionFlags2.Code4));
						array[i - 1][j].method_56(MergeState.const_5);
					}
					bool flag10 = array[i - 1][j].method_55(MergeState.const_5) && (int)previousBorders[j][PermissionFlags2.Code8] > (int)array2[j][PermissionFlags2.Code4];
					if (flag10)
					{
						array[i][j].method_13().method_5(PermissionFlags2.Code4).method_9(array[i - 1][j].method_13().method_5(PermissionFlags2.Code8));
						array[i][j].method_56(MergeState.const_4);
					}
				}
				bool flag11 = j > 0;
				if (flag11)
				{
					// The same contest along a row: this cell's Code1 side against the left
					// neighbour's Code2 side, marked with const_2 and const_3.
					bool flag12 = array[i][j].method_55(MergeState.const_2) && (int)array2[j][PermissionFlags2.Code1] > (int)array2[j - 1][PermissionFlags2.Code2];
					if (flag12)
					{
						array[i][j - 1].method_13().method_5(PermissionFlags2.Code2).method_9(array[i][j].method_13().method_5(PermissionFlags2.Code1));
						array[i][j - 1].method_56(MergeState.const_3);
					}
					bool flag13 = array[i][j - 1].method_55(MergeState.const_3) && (int)array2[j - 1][PermissionFlags2.Code2] > (int)array2[j][PermissionFlags2.Code1];
					if (flag13)
					{
						array[i][j].method_13().method_5(PermissionFlags2.Code1).method_9(array[i][j - 1].method_13().method_5(PermissionFlags2.Code2));
						array[i][j].method_56(MergeState.const_2);
					}
				}
			}
			// Keeps this row's weights for comparison with the next row built.
			previousBorders = array2;
		}
		return cellGrid;
	}

	/// <summary>
	/// Returns null outside the bounds, and a fresh format when no style resolves. Every weight
	/// starts at -1 so that any weight recorded for an element compares higher. Elements are
	/// applied to the same format in order: whole region, column stripes, row stripes, last and
	/// first column, header and totals rows, then the four corners.
	/// </summary>
	internal CellFormat5 BuildCell(PivotTableStyle style, int row, int column, out Hashtable borderWeights)
	{
		borderWeights = new Hashtable();
		borderWeights.Add(PermissionFlags2.Code4, -1);
		borderWeights.Add(PermissionFlags2.Code8, -1);
		borderWeights.Add(PermissionFlags2.Code1, -1);
		borderWeights.Add(PermissionFlags2.Code2, -1);
		bool flag = row < top || row > bottom || column < left || column > right;
		CellFormat5 result;
		if (flag)
		{
			result = null;
		}
		else
		{
			CellFormat5 format = new CellFormat5(GetWorkbook());
			bool flag2 = style == null;
			if (flag2)
			{
				result = format;
			}
			else
			{
				// flag3 marks body rows, which leave out the header at top and the totals at
				// bottom when present. num is the first body row. For example, with a header at 4
				// and no totals, rows 5..bottom are body and num is 5.
				bool flag3 = false;
				int num = top;
				bool flag4 = GetOutlineState() > 0 && ShowTotals();
				if (flag4)
				{
					flag3 = (row > top && row < bottom);
					num++;
				}
				else
				{
					bool flag5 = GetOutlineState() == 0 && ShowTotals();
					if (flag5)
					{
						flag3 = (row >= top && row < bottom);
					}
					else
					{
						bool flag6 = GetOutlineState() > 0 && !ShowTotals();
						if (flag6)
						{
							flag3 = (row > top && row <= bottom);
							num++;
						}
						else
						{
							flag3 = (row >= top && row <= bottom);
						}
					}
				}
				format = ApplyStyleElement(format, style, ColorIndex.Option29, row, column, -1, -1, borderWeights);
				bool flag7 = IsProtected();
				if (flag7)
				{
					TableStyleElement firstStripe = style.method_3().method_2(ColorIndex.Option2);
					TableStyleElement secondStripe = style.method_3().method_2(ColorIndex.Option18);
					int num2 = 1;
					bool flag8 = firstStripe != null;
					if (flag8)
					{
						num2 = firstStripe.method_2();
					}
					int num3 = 1;
					bool flag9 = secondStripe != null;
					if (flag9)
					{
						num3 = secondStripe.method_2();
					}
					// The stripe period is the two stripe sizes added, each 1 when its element is
					// missing. For example, sizes 1 and 1 and a column offset of 3 give 3 % 2 = 1,
					// so the second stripe applies with index 0.
					int num4 = num2 + num3;
					int num5 = (column - left) % num4;
					bool flag10 = flag3 && num5 >= 0 && num5 < num2;
					if (flag10)
					{
						format = ApplyStyleElement(format, style, ColorIndex.Option2, row, column, num5, num2, borderWeights);
					}
					int num6 = num5 - num2;
					bool flag11 = flag3 && num6 >= 0 && num6 < num3;
					if (flag11)
					{
						format = ApplyStyleElement(format, style, ColorIndex.Option18, row, column, num6, num3, borderWeights);
					}
				}
				bool flag12 = IsCollapsed();
				if (flag12)
				{
					TableStyleElement firstRowStripe = style.method_3().method_2(ColorIndex.Option5);
					TableStyleElement secondRowStripe = style.method_3().method_2(ColorIndex.Option20);
					int num7 = 1;
					bool flag13 = firstRowStripe != null;
					if (flag13)
					{
						num7 = firstRowStripe.method_2();
					}
					int num8 = 1;
					bool flag14 = secondRowStripe != null;
					if (flag14)
					{
						num8 = secondRowStripe.method_2();
					}
					int num9 = num7 + num8;
					// Row stripes count from the first body row. For example, num 5, row 7 and
					// sizes 2 and 1 give (7 - 5) % 3 = 2, so the second stripe applies with index
					// 0.
					int num10 = (row - num) % num9;
					bool flag15 = flag3 && num10 >= 0 && num10 < num7;
					if (flag15)
					{
						format = ApplyStyleElement(format, style, ColorIndex.Option5, row, column, num10, num7, borderWeights);
					}
					int num11 = num10 - num7;
					bool flag16 = flag3 && num11 >= 0 && num11 < num8;
					if (flag16)
					{
						format = ApplyStyleElement(format, style, ColorIndex.Option20, row, column, num11, num8, borderWeights);
					}
				}
				bool flag17 = IsHighlighted() && column == right;
				if (flag17)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option13, row, column, -1, -1, borderWeights);
				}
				bool flag18 = IsReadOnly() && column == left;
				if (flag18)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option1, row, column, -1, -1, borderWeights);
				}
				bool flag19 = GetOutlineState() > 0 && row == top;
				if (flag19)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option12, row, column, -1, -1, borderWeights);
				}
				bool flag20 = ShowTotals() && row == bottom;
				if (flag20)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option28, row, column, -1, -1, borderWeights);
				}
				bool flag21 = GetOutlineState() > 0 && row == top && column == left;
				if (flag21)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option4, row, column, -1, -1, borderWeights);
				}
				bool flag22 = GetOutlineState() > 0 && row == top && column == right;
				if (flag22)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option14, row, column, -1, -1, borderWeights);
				}
				bool flag23 = ShowTotals() && row == bottom && column == left;
				if (flag23)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option11, row, column, -1, -1, borderWeights);
				}
				bool flag24 = ShowTotals() && row == bottom && column == right;
				if (flag24)
				{
					format = ApplyStyleElement(format, style, ColorIndex.Option15, row, column, -1, -1, borderWeights);
				}
				result = format;
			}
		}
		return result;
	}

	/// <summary>
	/// Always returns the same format object. It changes only when the style has this element and
	/// the element's method_7 format is set; the copy is guided by a BorderSpec built for this
	/// cell's position.
	/// </summary>
	private CellFormat5 ApplyStyleElement(CellFormat5 format, PivotTableStyle style, ColorIndex element, int row, int column, int stripeIndex, int stripeSize, Hashtable borderWeights)
	{
		TableStyleElement line = style.method_3().method_2(element);
		BorderSpec spec = CreateBorderSpec(element, row, column, stripeIndex, stripeSize);
		bool flag = line != null && line.method_7() != null;
		if (flag)
		{
			ConditionalFormatHelper.CopyFormatTracked(format, line.method_7(), spec, element, borderWeights);
		}
		return format;
	}

	/// <summary>
	/// bool_0 and bool_1 mark the first and last row of the span the element covers, and bool_4 and
	/// bool_5 mark a further row of that span before or after. bool_2, bool_3, bool_6 and bool_7 do
	/// the same for columns. For example, in the whole region with rows 4..6, row 5 gets bool_4 and
	/// bool_5, and row 4 gets bool_0 and bool_5.
	/// </summary>
	private BorderSpec CreateBorderSpec(ColorIndex element, int row, int column, int stripeIndex, int stripeSize)
	{
		BorderSpec spec = new BorderSpec();
		int num = row - 1;
		int num2 = row + 1;
		int num3 = column - 1;
		int num4 = column + 1;
		int num5 = stripeIndex - 1;
		int num6 = stripeIndex + 1;
		switch (element)
		{
		// First and last column elements treat their single column as a whole span, so both column
		// ends are set, and the rows span the region.
		case ColorIndex.Option1:
		case ColorIndex.Option13:
			spec.bool_2 = true;
			spec.bool_3 = true;
			bool flag36 = row == top;
			if (flag36)
			{
				spec.bool_0 = true;
				bool flag37 = row == bottom;
				if (flag37)
				{
					spec.bool_1 = true;
				}
				else
				{
					bool flag38 = num2 <= bottom;
					if (flag38)
					{
						spec.bool_5 = true;
					}
				}
			}
			else
			{
				bool flag39 = row == bottom;
				if (flag39)
				{
					spec.bool_1 = true;
					bool flag40 = row == top;
					if (flag40)
					{
						spec.bool_0 = true;
					}
					else
					{
						bool flag41 = num >= top;
						if (flag41)
						{
							spec.bool_4 = true;
						}
					}
				}
				else
				{
					bool flag42 = row > top && row < bottom;
					if (flag42)
					{
						spec.bool_4 = true;
						spec.bool_5 = true;
					}
				}
			}
			break;
		// Column stripes use the stripe index within stripeSize in place of the column, while the
		// rows span the region.
		case ColorIndex.Option2:
		case ColorIndex.Option18:
			bool flag = stripeIndex == 0;
			if (flag)
			{
				spec.bool_2 = true;
				bool flag2 = stripeIndex == stripeSize - 1;
				if (flag2)
				{
					spec.bool_3 = true;
				}
				else
				{
					bool flag3 = num6 <= stripeSize - 1;
					if (flag3)
					{
						spec.bool_7 = true;
					}
				}
			}
			else
			{
				bool flag4 = stripeIndex == stripeSize - 1;
				if (flag4)
				{
					spec.bool_3 = true;
					bool flag5 = stripeIndex == 0;
					if (flag5)
					{
						spec.bool_2 = true;
					}
					else
					{
						bool flag6 = num5 >= 0;
						if (flag6)
						{
							spec.bool_6 = true;
						}
					}
				}
				else
				{
					bool flag7 = stripeIndex > 0 && stripeIndex < stripeSize - 1;
					if (flag7)
					{
						spec.bool_6 = true;
						spec.bool_7 = true;
					}
				}
			}
			bool flag8 = row == top;
			if (flag8)
			{
				spec.bool_0 = true;
				bool flag9 = row == bottom;
				if (flag9)
				{
					spec.bool_1 = true;
				}
				else
				{
					bool flag10 = num2 <= bottom;
					if (flag10)
					{
						spec.bool_5 = true;
					}
				}
			}
			else
			{
				bool flag11 = row == bottom;
				if (flag11)
				{
					spec.bool_1 = true;
					bool flag12 = row == top;
					if (flag12)
					{
						spec.bool_0 = true;
					}
					else
					{
						bool flag13 = num >= top;
						if (flag13)
						{
							spec.bool_4 = true;
						}
					}
				}
				else
				{
					bool flag14 = row > top && row < bottom;
					if (flag14)
					{
						spec.bool_4 = true;
						spec.bool_5 = true;
					}
				}
			}
			break;
		// Corner elements cover one cell, so all four outer edges are set.
		case ColorIndex.Option4:
		case ColorIndex.Option14:
		case ColorIndex.Option11:
		case ColorIndex.Option15:
			spec.bool_3 = true;
			spec.bool_2 = true;
			spec.bool_1 = true;
			spec.bool_0 = true;
			break;
		// Row stripes use the stripe index in place of the row, while the columns span the region.
		case ColorIndex.Option5:
		case ColorIndex.Option20:
			bool flag15 = stripeIndex == 0;
			if (flag15)
			{
				spec.bool_0 = true;
				bool flag16 = stripeIndex == stripeSize - 1;
				if (flag16)
				{
					spec.bool_1 = true;
				}
				else
				{
					bool flag17 = num6 <= stripeSize - 1;
					if (flag17)
					{
						spec.bool_5 = true;
					}
				}
			}
			else
			{
				bool flag18 = stripeIndex == stripeSize - 1;
				if (flag18)
				{
					spec.bool_1 = true;
					bool flag19 = stripeIndex == 0;
					if (flag19)
					{
						spec.bool_0 = true;
					}
					else
					{
						bool flag20 = num5 >= 0;
						if (flag20)
						{
							spec.bool_4 = true;
						}
					}
				}
				else
				{
					bool flag21 = stripeIndex > 0 && stripeIndex < stripeSize - 1;
					if (flag21)
					{
						spec.bool_4 = true;
						spec.bool_5 = true;
					}
				}
			}
			bool flag22 = column == left;
			if (flag22)
			{
				spec.bool_2 = true;
				bool flag23 = column == right;
				if (flag23)
				{
					spec.bool_3 = true;
				}
				else
				{
					bool flag24 = num4 <= right;
					if (flag24)
					{
						spec.bool_7 = true;
					}
				}
			}
			else
			{
				bool flag25 = column == right;
				if (flag25)
				{
					spec.bool_3 = true;
					bool flag26 = column == left;
					if (flag26)
					{
						spec.bool_2 = true;
					}
					else
					{
						bool flag27 = num3 >= left;
						if (flag27)
						{
							spec.bool_6 = true;
						}
					}
				}
				else
				{
					bool flag28 = column > left && column < right;
					if (flag28)
					{
						spec.bool_6 = true;
						spec.bool_7 = true;
					}
				}
			}
			break;
		// Header and totals rows are one row high, so both row ends are set, and the columns span
		// the region.
		case ColorIndex.Option12:
		case ColorIndex.Option28:
			spec.bool_1 = true;
			spec.bool_0 = true;
			bool flag29 = column == left;
			if (flag29)
			{
				spec.bool_2 = true;
				bool flag30 = column == right;
				if (flag30)
				{
					spec.bool_3 = true;
				}
				else
				{
					bool flag31 = num4 <= right;
					if (flag31)
					{
						spec.bool_7 = true;
					}
				}
			}
			else
			{
				bool flag32 = column == right;
				if (flag32)
				{
					spec.bool_3 = true;
					bool flag33 = column == left;
					if (flag33)
					{
						spec.bool_2 = true;
					}
					else
					{
						bool flag34 = num3 >= left;
						if (flag34)
						{
							spec.bool_6 = true;
						}
					}
				}
				else
				{
					bool flag35 = column > left && column < right;
					if (flag35)
					{
						spec.bool_6 = true;
						spec.bool_7 = true;
					}
				}
			}
			break;
		default:
			bool flag43 = row == top;
			if (flag43)
			{
				spec.bool_0 = true;
				bool flag44 = row == bottom;
				if (flag44)
				{
					spec.bool_1 = true;
				}
				else
				{
					bool flag45 = num2 <= bottom;
					if (flag45)
					{
						spec.bool_5 = true;
					}
				}
			}
			else
			{
				bool flag46 = row == bottom;
				if (flag46)
				{
					spec.bool_1 = true;
					bool flag47 = row == top;
					if (flag47)
					{
						spec.bool_0 = true;
					}
					else
					{
						bool flag48 = num >= top;
						if (flag48)
						{
							spec.bool_4 = true;
						}
					}
				}
				else
				{
					bool flag49 = row > top && row < bottom;
					if (flag49)
					{
						spec.bool_4 = true;
						spec.bool_5 = true;
					}
				}
			}
			bool flag50 = column == left;
			if (flag50)
			{
				spec.bool_2 = true;
				bool flag51 = column == right;
				if (flag51)
				{
					spec.bool_3 = true;
				}
				else
				{
					bool flag52 = num4 <= right;
					if (flag52)
					{
						spec.bool_7 = true;
					}
				}
			}
			else
			{
				bool flag53 = column == right;
				if (flag53)
				{
					spec.bool_3 = true;
					bool flag54 = column == left;
					if (flag54)
					{
						spec.bool_2 = true;
					}
					else
					{
						bool flag55 = num3 >= left;
						if (flag55)
						{
							spec.bool_6 = true;
						}
					}
				}
				else
				{
					bool flag56 = column > left && column < right;
					if (flag56)
					{
						spec.bool_6 = true;
						spec.bool_7 = true;
					}
				}
			}
			break;
		}
		return spec;
	}

	/// <summary>
	/// A string is looked up by name and may give null, which leaves BuildCell formats unstyled. A
	/// NumberFormat4 is looked up through method_10, and null falls back to const_30.
	/// </summary>
	internal PivotTableStyle GetDefaultStyle()
	{
		object obj = tableStyle;
		bool flag = obj is string;
		PivotTableStyle result;
		if (flag)
		{
			result = owner.method_14().method_7().method_168().method_9((string)tableStyle);
		}
		else
		{
			bool flag2 = obj is NumberFormat4;
			if (flag2)
			{
				result = owner.method_14().method_7().method_168().method_10((NumberFormat4)tableStyle);
			}
			else
			{
				result = owner.method_14().method_7().method_168().method_10(NumberFormat4.const_30);
			}
		}
		return result;
	}

	/// <summary>
	/// null maps to const_0 and a name maps to const_61, matching SetNumberFormatText, which keeps
	/// the text when parsing gives const_61.
	/// </summary>
	public NumberFormat4 GetNumberFormat()
	{
		object obj = tableStyle;
		bool flag = obj == null;
		NumberFormat4 result;
		if (flag)
		{
			result = NumberFormat4.const_0;
		}
		else
		{
			bool flag2 = obj is string;
			if (flag2)
			{
				result = NumberFormat4.const_61;
			}
			else
			{
				result = (NumberFormat4)tableStyle;
			}
		}
		return result;
	}

	public void SetNumberFormat(NumberFormat4 value)
	{
		tableStyle = value;
		cellGrid = null;
	}

	public string GetNumberFormatText()
	{
		object obj = tableStyle;
		bool flag = obj == null;
		string result;
		if (flag)
		{
			result = null;
		}
		else
		{
			bool flag2 = obj is string;
			if (flag2)
			{
				result = (string)tableStyle;
			}
			else
			{
				result = NumberFormatCodes.smethod_0((NumberFormat4)tableStyle);
			}
		}
		return result;
	}

	/// <summary>
	/// Text that smethod_1 recognises is stored as the enum value. Otherwise the text itself is
	/// kept as a style name.
	/// </summary>
	public void SetNumberFormatText(string value)
	{
		NumberFormat4 format = NumberFormatCodes.smethod_1(value);
		bool flag = format != NumberFormat4.const_61;
		if (flag)
		{
			tableStyle = format;
		}
		else
		{
			tableStyle = value;
		}
		cellGrid = null;
	}

	internal CellFormat5 GetBodyCell()
	{
		bool flag = bodyCell == null;
		if (flag)
		{
			bodyCell = new CellFormat5(GetWorkbook());
			bodyCell.method_34(0);
		}
		return bodyCell;
	}

	/// <summary>
	/// Returns null for a null format, or when the list is still empty after method_6 adds the
	/// format.
	/// </summary>
	internal CellFormatList2 CreateCellSet(CellFormat5 format)
	{
		bool flag = format != null;
		CellFormatList2 result;
		if (flag)
		{
			CellFormatList2 set = new CellFormatList2();
			set.method_6(format);
			bool flag2 = set.Count < 1;
			if (flag2)
			{
				set = null;
			}
			result = set;
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal CellFormat5 GetHeaderCell()
	{
		bool flag = headerCell == null;
		if (flag)
		{
			headerCell = new CellFormat5(GetWorkbook());
			headerCell.method_34(0);
		}
		return headerCell;
	}

	internal CellFormat5 GetTotalsCell()
	{
		bool flag = totalsCell == null;
		if (flag)
		{
			totalsCell = new CellFormat5(GetWorkbook());
			totalsCell.method_34(0);
		}
		return totalsCell;
	}

	internal CellFormat5 GetFirstColumnCell()
	{
		bool flag = firstColumnCell == null;
		if (flag)
		{
			firstColumnCell = new CellFormat5(GetWorkbook());
			firstColumnCell.method_34(0);
		}
		return firstColumnCell;
	}

	internal CellFormat5 GetLastColumnCell()
	{
		bool flag = lastColumnCell == null;
		if (flag)
		{
			lastColumnCell = new CellFormat5(GetWorkbook());
			lastColumnCell.method_34(0);
		}
		return lastColumnCell;
	}

	internal CellFormat5 GetRowStripeCell()
	{
		bool flag = rowStripeCell == null;
		if (flag)
		{
			rowStripeCell = new CellFormat5(GetWorkbook());
			rowStripeCell.method_34(0);
		}
		return rowStripeCell;
	}

	/// <summary>
	/// Keeps the workbook's int_11 at least as large as any index assigned here.
	/// </summary>
	internal void UpdateIndex(int value)
	{
		index = value;
		bool flag = value > GetOwner().method_14().method_7().int_11;
		if (flag)
		{
			GetOwner().method_14().method_7().int_11 = value;
		}
	}

	internal void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// Created on first access with six -1 entries, meaning unset.
	/// </summary>
	internal int[] GetNeighborIndexes()
	{
		bool flag = neighborIndexes == null;
		if (flag)
		{
			neighborIndexes = new int[]
			{
				-1,
				-1,
				-1,
				-1,
				-1,
				-1
			};
		}
		return neighborIndexes;
	}

	internal void SetNeighborIndexes(int[] value)
	{
		neighborIndexes = value;
	}

	internal int GetOutlineState()
	{
		return outlineState;
	}

	internal void SetOutlineState(int value)
	{
		outlineState = value;
	}

	/// <summary>
	/// A one-row region reports two rows. For example, top = bottom = 3 gives rows 3..4 in the
	/// address.
	/// </summary>
	internal string GetAddress()
	{
		CellArea2 area = default(CellArea2);
		area.StartRow = GetTop();
		area.StartColumn = GetLeft();
		area.EndRow = GetBottom();
		bool flag = GetBottom() - GetTop() == 0;
		if (flag)
		{
			area.EndRow++;
		}
		area.EndColumn = GetRight();
		return TextUtil.smethod_18(area);
	}

	internal int GetPendingState()
	{
		return pendingState;
	}

	internal void SetPendingState(int value)
	{
		pendingState = value;
	}

	/// <summary>
	/// True only when a filter object exists and its method_7 value is set.
	/// </summary>
	internal bool HasAutoFilter()
	{
		return autoFilter != null && autoFilter.method_7() != null;
	}

	/// <summary>
	/// Runs only when bit 64 is set. A column's method_25 text is written into its totals-row cell
	/// only when method_10() is 0 and the cell is empty, so existing totals content stays.
	/// </summary>
	internal void ApplyTotalsLabels()
	{
		bool flag = !IsSorted();
		if (!flag)
		{
			Worksheet3 sheet = GetOwner().method_14().method_10();
			for (int i = 0; i < GetColumns().Count; i++)
			{
				AttributeItem item = GetColumns().method_2(i);
				bool flag2 = item.method_25() == null || item.method_10() != 0;
				if (!flag2)
				{
					Cell cell = sheet.FetchCellOrNull(bottom, left + i, false);
					bool flag3 = cell.IsEmpty();
					if (flag3)
					{
						cell.vmethod_1(item.method_25());
					}
				}
			}
		}
	}
}
