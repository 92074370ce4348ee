/*
 * Sorts a rectangular cell range on a worksheet by several levels, either reordering rows or, when
 * byColumns is set, reordering columns. Each level is a BlockEntry holding a key column (or key
 * row), an order and optional colour or custom-list criteria. SortRows drops levels whose key is
 * negative, builds a list of row indexes, and permutes it with the recursive
 * SortLevel/AppendGroups bucketing. It then copies each row's in-range cells into a temporary
 * RowCollection and writes them back in the new order through WriteSortedRow. SortColumns computes
 * a column permutation with SortLevelColumns and applies it cycle by cycle through MoveColumn. A
 * worksheet must be set before sorting, either by an AutoFilter2 source or for one call by
 * ApplyToSheet.
 */
using System;
using System.Collections;

internal class SortOperation
{
	internal Workbook2 grid;

	/// <summary>
	/// Either a Workbook2 or an AutoFilter2; any other type is stored but sets neither grid nor
	/// worksheet.
	/// </summary>
	private object source;

	/// <summary>
	/// Sheet read and written during a sort; ApplyToSheet sets it only for the length of its call.
	/// </summary>
	private Worksheet3 worksheet;

	/// <summary>
	/// Area to sort; replaced by the filter's area whenever the source is an AutoFilter2.
	/// </summary>
	private CellArea2 range;

	/// <summary>
	/// BlockEntry levels, index 0 being the primary key; the First/Second/Third accessors read
	/// positions 0, 1 and 2.
	/// </summary>
	private ArrayList levels;

	internal string title;

	/// <summary>
	/// When true the first row of the range (or its first column when sorting by columns) stays
	/// where it is.
	/// </summary>
	private bool hasHeader;

	private bool byColumns;

	/// <summary>
	/// When true text keys are uppercased before grouping, so "abc" and "ABC" land in one group.
	/// </summary>
	private bool ignoreCase;

	internal SortOperation(object sortSource)
	{
		levels = new ArrayList();
		SetSource(sortSource);
	}

	internal ArrayList Levels()
	{
		return levels;
	}

	/// <summary>
	/// An AutoFilter2 source takes precedence over the stored range.
	/// </summary>
	internal CellArea2 GetRange()
	{
		if (source is AutoFilter2)
		{
			return ((AutoFilter2)source).method_2();
		}
		return range;
	}

	/// <summary>
	/// Clears every level, so levels have to be added after the range is set, not before.
	/// </summary>
	internal void SetRange(CellArea2 area)
	{
		range = area;
		levels.Clear();
	}

	internal object Source()
	{
		return source;
	}

	/// <summary>
	/// With an AutoFilter2 both the worksheet and grid come from the filter; with a Workbook2 only
	/// grid is set.
	/// </summary>
	internal void SetSource(object value)
	{
		source = value;
		if (value is Workbook2)
		{
			grid = (Workbook2)value;
		}
		else if (value is AutoFilter2)
		{
			AutoFilter2 filter = (AutoFilter2)value;
			worksheet = filter.method_0().method_10();
			grid = filter.method_0().method_8();
		}
	}

	/// <summary>
	/// Clears the case and header flags and replaces the level list; byColumns and the range are
	/// kept.
	/// </summary>
	public void Reset()
	{
		ignoreCase = false;
		hasHeader = false;
		levels = new ArrayList();
	}

	public bool HasHeader()
	{
		return hasHeader;
	}

	public void SetHasHeader(bool value)
	{
		hasHeader = value;
	}

	public void AddLevel(int column, BlockEntryKind order)
	{
		BlockEntry entry = new BlockEntry(this);
		entry.method_6(column);
		entry.method_4(order);
		levels.Add(entry);
	}

	internal void AppendLevel(BlockEntry entry)
	{
		levels.Add(entry);
	}

	/// <summary>
	/// Returns -1 when no level exists, which is the same marker SortRows uses to drop a level.
	/// </summary>
	public int FirstColumn()
	{
		if (levels.Count > 0)
		{
			return ((BlockEntry)levels[0]).method_5();
		}
		return -1;
	}

	/// <summary>
	/// Updates level 0 when it exists, otherwise appends a new level that carries only the column.
	/// </summary>
	public void SetFirstColumn(int column)
	{
		if (levels.Count > 0)
		{
			((BlockEntry)levels[0]).method_6(column);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_6(column);
		levels.Add(entry);
	}

	public BlockEntryKind FirstOrder()
	{
		if (levels.Count > 0)
		{
			return ((BlockEntry)levels[0]).method_3();
		}
		return BlockEntryKind.const_0;
	}

	public void SetFirstOrder(BlockEntryKind order)
	{
		if (levels.Count > 0)
		{
			((BlockEntry)levels[0]).method_4(order);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_4(order);
		levels.Add(entry);
	}

	public int SecondColumn()
	{
		if (levels.Count > 1)
		{
			return ((BlockEntry)levels[1]).method_5();
		}
		return -1;
	}

	/// <summary>
	/// When fewer than two levels exist the new entry is appended at the end, so its position
	/// equals the current level count.
	/// </summary>
	public void SetSecondColumn(int column)
	{
		if (levels.Count > 1)
		{
			((BlockEntry)levels[1]).method_6(column);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_6(column);
		levels.Add(entry);
	}

	public BlockEntryKind SecondOrder()
	{
		if (levels.Count > 1)
		{
			return ((BlockEntry)levels[1]).method_3();
		}
		return BlockEntryKind.const_0;
	}

	public void SetSecondOrder(BlockEntryKind order)
	{
		if (levels.Count > 1)
		{
			((BlockEntry)levels[1]).method_4(order);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_4(order);
		levels.Add(entry);
	}

	public int ThirdColumn()
	{
		if (levels.Count > 2)
		{
			return ((BlockEntry)levels[2]).method_5();
		}
		return -1;
	}

	public void SetThirdColumn(int column)
	{
		if (levels.Count > 2)
		{
			((BlockEntry)levels[2]).method_6(column);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_6(column);
		levels.Add(entry);
	}

	public BlockEntryKind ThirdOrder()
	{
		if (levels.Count > 2)
		{
			return ((BlockEntry)levels[2]).method_3();
		}
		return BlockEntryKind.const_0;
	}

	public void SetThirdOrder(BlockEntryKind order)
	{
		if (levels.Count > 2)
		{
			((BlockEntry)levels[2]).method_4(order);
			return;
		}
		BlockEntry entry = new BlockEntry(this);
		entry.method_4(order);
		levels.Add(entry);
	}

	public bool ByColumns()
	{
		return byColumns;
	}

	public void SetByColumns(bool value)
	{
		byColumns = value;
	}

	public bool IgnoreCase()
	{
		return ignoreCase;
	}

	public void SetIgnoreCase(bool value)
	{
		ignoreCase = value;
	}

	/// <summary>
	/// Packs the four bounds into a CellArea2, e.g. (2, 0, 9, 3) covers rows 2 to 9 and columns 0
	/// to 3.
	/// </summary>
	public void ApplyRange(Worksheet3 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CellArea2 area = default(CellArea2);
		area.StartRow = firstRow;
		area.StartColumn = firstColumn;
		area.EndRow = lastRow;
		area.EndColumn = lastColumn;
		ApplyToSheet(sheet, area);
	}

	/// <summary>
	/// The worksheet is reset to null afterwards, so a later direct SortRows call needs a worksheet
	/// set by an AutoFilter2 source.
	/// </summary>
	public void ApplyToSheet(Worksheet3 sheet, CellArea2 area)
	{
		worksheet = sheet;
		range = area;
		SortRows();
		worksheet = null;
	}

	public void SortRows()
	{
		if (source is AutoFilter2)
		{
			AutoFilter2 filter = (AutoFilter2)source;
			range = filter.method_2();
		}
		worksheet.Workbook().method_34().method_13();
		// Drops levels with a negative key; i-- keeps the index on the entry that shifts into the
		// removed slot.
		for (int i = 0; i < levels.Count; i++)
		{
			if (((BlockEntry)levels[i]).method_5() < 0)
			{
				levels.RemoveAt(i--);
			}
		}
		if (levels.Count == 0)
		{
			return;
		}
		if (byColumns)
		{
			SortColumns();
			return;
		}
		// Row indexes to be permuted in place by SortLevel; its final order is the order rows are
		// written back.
		ArrayList order = new ArrayList();
		int firstRow = (hasHeader ? (range.StartRow + 1) : range.StartRow);
		// Row that directly follows a run of rows with nonzero method_46; that run is written as a
		// block just before this row.
		int anchorRow = -1;
		int groupStart = -1;
		int groupEnd = -1;
		// A run counts only if it starts at the first or second data row; the rows of a run are
		// kept out of order and travel with anchorRow instead.
		for (int j = firstRow; j <= range.EndRow; j++)
		{
			Row2 row = worksheet.Rows().FindOrInsertRow(j, true, false);
			if (row != null && row.method_46() != 0 && (row.int_1 == firstRow || row.int_1 == firstRow + 1))
			{
				groupStart = (groupEnd = row.int_1);
				for (j++; j <= range.EndRow; j++)
				{
					row = worksheet.Rows().FindOrInsertRow(j, true, false);
					if (row == null || row.method_46() == 0)
					{
						anchorRow = j;
						break;
					}
					groupEnd = j;
				}
				// A run reaching EndRow has no anchor, so the block is dropped and order is
				// rebuilt from firstRow to EndRow - 1; j is EndRow here, so the check below may
				// still add that row.
				if (groupEnd == range.EndRow)
				{
					groupEnd = -1;
					groupStart = -1;
					order.Clear();
					for (j = firstRow; j < range.EndRow; j++)
					{
						order.Add(j);
					}
				}
			}
			// Missing rows and rows whose method_36 is false are sorted; the other rows are left
			// out of order.
			if (row == null || !row.method_36())
			{
				order.Add(j);
			}
		}
		// Permutes order in place, starting at level 0.
		SortLevel(0, FirstColumn(), FirstOrder(), order);
		int targetRow = firstRow;
		worksheet.Rows().ResetCursor();
		// Snapshot of conditional-format areas; WriteSortedRow compares against the live,
		// unchanged areas and writes new positions only into this array, so moving one row cannot
		// make another row match the same area.
		ConditionalFormatCollection formats = worksheet.GetEntry().method_64();
		CellArea2[] formatAreas = new CellArea2[formats.Count];
		for (int k = 0; k < formatAreas.Length; k++)
		{
			formatAreas[k] = formats.method_7(k).method_10();
		}
		// Scratch rows sized to the full range height; it holds each source row's in-range cells
		// while the sheet rows are overwritten.
		RowCollection buffer = new RowCollection(worksheet, worksheet.GetDefaultRowHeightTwips(), range.EndRow - range.StartRow + 1);
		Row2 bufferRow = null;
		// First pass: non-array cells with shared references get their own formula from their
		// formula text before any cell is copied.
		for (int l = firstRow; l <= range.EndRow; l++)
		{
			Row2 row = worksheet.Rows().FindOrInsertRow(l, true, false);
			if (row == null)
			{
				continue;
			}
			for (int m = 0; m < row.method_0(); m++)
			{
				Cell cell = row.method_8(m);
				if (cell.GetColumn() < range.StartColumn)
				{
					continue;
				}
				if (cell.GetColumn() > range.EndColumn)
				{
					break;
				}
				if (cell.HasSharedReferences() && !cell.IsArrayFormula())
				{
					cell.SetFormulaSource(cell.GetFormulaString());
				}
			}
		}
		// Second pass: each row is copied into the buffer, and then its in-range cells are passed
		// to row.method_4 by start index and count, e.g. cell positions 2 to 4 give (2, 3).
		for (int n = firstRow; n <= range.EndRow; n++)
		{
			Row2 row = worksheet.Rows().FindOrInsertRow(n, true, false);
			if (row == null)
			{
				continue;
			}
			bufferRow = buffer.AddRow(n, range.EndColumn - range.StartColumn + 1);
			bufferRow.method_55(row);
			// With no run found both bounds are -1, so no real row matches here.
			if (row.int_1 >= groupStart && row.int_1 <= groupEnd)
			{
				row.method_47(0);
			}
			int firstIndex = -1;
			int lastIndex = -1;
			for (int m = 0; m < row.method_0(); m++)
			{
				Cell cell = row.method_8(m);
				if (cell.GetColumn() < range.StartColumn)
				{
					continue;
				}
				if (cell.GetColumn() > range.EndColumn)
				{
					break;
				}
				if (cell.HasSharedReferences() && cell.IsArrayFormula())
				{
					cell.SetFormulaSource(cell.GetFormulaString());
				}
				if (firstIndex == -1)
				{
					firstIndex = m;
				}
				lastIndex = m;
				bufferRow.method_10(cell);
			}
			if (firstIndex != -1)
			{
				row.method_4(firstIndex, lastIndex - firstIndex + 1);
			}
		}
		// Writes rows back from firstRow downward; reaching anchorRow first emits the whole run,
		// so the run stays directly above its anchor wherever sorting moved it.
		for (int i = 0; i < order.Count; i++)
		{
			int rowIndex = (int)order[i];
			if (rowIndex == anchorRow)
			{
				for (int g = groupStart; g <= groupEnd; g++)
				{
					bufferRow = buffer.FindOrInsertRow(g, true, false);
					WriteSortedRow(bufferRow, targetRow, range.StartColumn, range.EndColumn, true, formatAreas);
					targetRow++;
				}
			}
			bufferRow = buffer.FindOrInsertRow(rowIndex, true, false);
			WriteSortedRow(bufferRow, targetRow, range.StartColumn, range.EndColumn, false, formatAreas);
			targetRow++;
		}
		// Applies the moved areas only after every row has been written.
		for (int i = 0; i < formatAreas.Length; i++)
		{
			formats.method_7(i).method_11(formatAreas[i]);
		}
	}

	/// <summary>
	/// Copies one buffered row onto targetRow, limited to columns firstColumn to lastColumn;
	/// copyGroup also carries the row's method_46 value to the target.
	/// </summary>
	private void WriteSortedRow(Row2 sourceRow, int targetRow, int firstColumn, int lastColumn, bool copyGroup, CellArea2[] formatAreas)
	{
		if (sourceRow == null)
		{
			return;
		}
		ConditionalFormatCollection formats = worksheet.GetEntry().method_64();
		for (int i = 0; i < formats.Count; i++)
		{
			CellArea2 area = formats.method_7(i).method_10();
			// Only single-row areas lying inside the column span of the source row follow the row,
			// e.g. an area on row 7, columns 1 to 2, moves to row 3 when row 7 is written to row
			// 3.
			if (area.EndRow == area.StartRow && area.StartRow == sourceRow.method_44() && area.StartColumn >= firstColumn && area.EndColumn <= lastColumn)
			{
				area.StartRow = (area.EndRow = targetRow);
				formatAreas[i] = area;
			}
		}
		Row2 target = null;
		if (copyGroup)
		{
			target = worksheet.Rows().FindOrInsertRow(targetRow, false, true);
			target.method_47(sourceRow.method_46());
		}
		// A row with no cells and method_54 false creates nothing on the sheet unless copyGroup
		// already created the target.
		if (!sourceRow.method_54() && sourceRow.method_0() == 0)
		{
			return;
		}
		if (target == null)
		{
			target = worksheet.Rows().FindOrInsertRow(targetRow, false, true);
		}
		// With method_54 set every column in the span is written, and columns without a source
		// cell take the row's method_25 value.
		if (sourceRow.method_54())
		{
			for (int j = firstColumn; j <= lastColumn; j++)
			{
				Cell targetCell = target.method_16(j);
				Cell sourceCell = sourceRow.method_18(j);
				if (sourceCell == null)
				{
					targetCell.SetCalcIndex(sourceRow.method_25());
				}
				else
				{
					CopyCellToRow(sourceCell, targetCell);
				}
			}
		}
		else
		{
			for (int k = firstColumn; k <= lastColumn; k++)
			{
				Cell sourceCell = sourceRow.method_18(k);
				if (sourceCell != null)
				{
					Cell targetCell = target.method_16(k);
					CopyCellToRow(sourceCell, targetCell);
				}
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first position holding value, or -1 when there is none.
	/// </summary>
	private int IndexOfValue(ArrayList values, int value)
	{
		for (int i = 0; i < values.Count; i++)
		{
			if ((int)values[i] == value)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Formulas are copied as bytes and shifted by the row distance, e.g. moving from row 10 to row
	/// 4 passes -6 to smethod_14; other cells take the evaluated value.
	/// </summary>
	private void CopyCellToRow(Cell sourceCell, Cell targetCell)
	{
		targetCell.SetCalcIndex(sourceCell.GetCalcIndexRaw());
		if (sourceCell.HasFormula())
		{
			targetCell.vmethod_1(null);
			targetCell.SetFormulaBytes(sourceCell.GetFormulaBytes());
			if (sourceCell.GetRow() != targetCell.GetRow())
			{
				byte[] bytes = targetCell.GetFormulaBytes();
				CellUtil.smethod_14(worksheet.GetEntry(), true, 0, targetCell.GetRow() - sourceCell.GetRow(), 0, 0, -1, -1, bytes);
			}
		}
		else
		{
			targetCell.SetObjectValue(sourceCell.GetEvaluatedValue());
		}
	}

	private int LastLevelIndex()
	{
		return levels.Count - 1;
	}

	/// <summary>
	/// The SortedList indexer returns null for a missing key, so the first index for a key creates
	/// its list; keys stay in comparer order.
	/// </summary>
	private void AddToGroup(object key, int index, SortedList groups)
	{
		ArrayList group = null;
		if (groups[key] == null)
		{
			group = new ArrayList();
			group.Add(index);
			groups[key] = group;
		}
		else
		{
			group = (ArrayList)groups[key];
			group.Add(index);
		}
	}

	/// <summary>
	/// Splits indexes into buckets by the cell in the key column: null cells and const_3 values go
	/// to blanks, text goes into textGroups, const_1 and const_4 values go into numberGroups keyed
	/// by their double, and booleans go to matches (true) or others (false).
	/// </summary>
	internal void Classify(int column, BlockEntryKind order, ArrayList indexes, SortedList textGroups, SortedList numberGroups, ArrayList blanks, ArrayList matches, ArrayList others, BlockEntry entry)
	{
		Cell cell = null;
		foreach (int rowIndex in indexes)
		{
			cell = worksheet.GetOrCreateCell(rowIndex, column);
			if (cell == null)
			{
				blanks.Add(rowIndex);
			}
			else if (entry.method_7() == SortComparison.const_1)
			{
				// Colour levels compare only the R, G and B components, so alpha is ignored; the
				// method_2 checks on both sides also count as a match.
				System.Drawing.Color cellColor = cell.vmethod_2().method_18();
				System.Drawing.Color keyColor = entry.method_20().method_16();
				if (entry.method_20().class2360_0.method_2() && cell.vmethod_2().class2360_1.method_2())
				{
					matches.Add(rowIndex);
				}
				else if (cellColor.R == keyColor.R && cellColor.G == keyColor.G && cellColor.B == keyColor.B)
				{
					matches.Add(rowIndex);
				}
				else
				{
					others.Add(rowIndex);
				}
			}
			else if (entry.method_7() == SortComparison.const_2)
			{
				System.Drawing.Color cellColor = cell.vmethod_2().method_64().method_49();
				System.Drawing.Color keyColor = entry.method_22().method_64().method_49();
				if (entry.method_22().method_64().class2360_0.method_2() && cell.vmethod_2().method_64().class2360_0.method_2())
				{
					matches.Add(rowIndex);
				}
				else if (cellColor.R == keyColor.R && cellColor.G == keyColor.G && cellColor.B == keyColor.B)
				{
					matches.Add(rowIndex);
				}
				else
				{
					others.Add(rowIndex);
				}
			}
			else
			{
				switch (cell.GetValueType())
				{
				case CellValueType.const_0:
					if (cell.GetBoolValue())
					{
						matches.Add(rowIndex);
					}
					else
					{
						others.Add(rowIndex);
					}
					break;
				default:
				{
					string text = cell.GetDisplayText();
					if (IgnoreCase())
					{
						text = text.ToUpper();
					}
					AddToGroup(text, rowIndex, textGroups);
					break;
				}
				case CellValueType.const_3:
					blanks.Add(rowIndex);
					break;
				case CellValueType.const_1:
				case CellValueType.const_4:
					AddToGroup(cell.GetDoubleValue(), rowIndex, numberGroups);
					break;
				}
			}
		}
	}

	internal int GetColumn(int level)
	{
		return ((BlockEntry)levels[level]).method_5();
	}

	internal BlockEntryKind GetOrder(int level)
	{
		return ((BlockEntry)levels[level]).method_3();
	}

	/// <summary>
	/// Sorts indexes in place for one level and then recurses into ties with the next level; order
	/// is passed to both comparers as a flag that is true for const_0.
	/// </summary>
	internal void SortLevel(int level, int column, BlockEntryKind order, ArrayList indexes)
	{
		SortedList textGroups = new SortedList(new SortComparer(order == BlockEntryKind.const_0, false));
		SortedList numberGroups = new SortedList(new SortComparer(order == BlockEntryKind.const_0, true));
		ArrayList matches = new ArrayList();
		ArrayList others = new ArrayList();
		ArrayList blanks = new ArrayList();
		BlockEntry entry = (BlockEntry)levels[level];
		Classify(column, order, indexes, textGroups, numberGroups, blanks, matches, others, entry);
		// With a custom list, rows come first in list order, matched on case-insensitive display
		// text; unmatched rows follow, and deeper levels are not applied.
		if (entry.method_14() != null && entry.method_14().Length != 0)
		{
			ArrayList all = new ArrayList();
			foreach (ArrayList group in numberGroups.Values)
			{
				all.AddRange(group);
			}
			foreach (ArrayList group in textGroups.Values)
			{
				all.AddRange(group);
			}
			all.AddRange(others);
			all.AddRange(matches);
			indexes.Clear();
			string[] customOrder = entry.method_14();
			foreach (string text in customOrder)
			{
				foreach (int index in all)
				{
					string value = worksheet.GetOrCreateCell(index, column).GetDisplayText();
					if (text != null && value != null && text.ToLower() == value.ToLower() && !indexes.Contains(index))
					{
						indexes.Add(index);
					}
				}
			}
			foreach (int index in all)
			{
				if (!indexes.Contains(index))
				{
					indexes.Add(index);
				}
			}
			return;
		}
		bool hasNext = false;
		BlockEntryKind nextOrder = BlockEntryKind.const_0;
		// Moves on to the next level's key; column -1 tells AppendGroups that no deeper level
		// exists.
		if (level < LastLevelIndex())
		{
			level++;
			column = GetColumn(level);
			nextOrder = GetOrder(level);
			hasNext = true;
		}
		else
		{
			column = -1;
		}
		indexes.Clear();
		// For const_0 the result is numbers, text, others, matches and then blanks, e.g. 3, "b",
		// 1, true and an empty cell give 1, 3, "b", true, empty; the other order reverses the
		// first four buckets.
		if (order == BlockEntryKind.const_0)
		{
			AppendGroups(numberGroups, level, column, nextOrder, indexes);
			AppendGroups(textGroups, level, column, nextOrder, indexes);
			if (hasNext)
			{
				SortLevel(level, column, nextOrder, others);
				SortLevel(level, column, nextOrder, matches);
			}
			indexes.AddRange(others);
			indexes.AddRange(matches);
		}
		else
		{
			if (hasNext)
			{
				SortLevel(level, column, nextOrder, others);
				SortLevel(level, column, nextOrder, matches);
			}
			indexes.AddRange(matches);
			indexes.AddRange(others);
			AppendGroups(textGroups, level, column, nextOrder, indexes);
			AppendGroups(numberGroups, level, column, nextOrder, indexes);
		}
		if (hasNext)
		{
			SortLevel(level, column, nextOrder, blanks);
		}
		indexes.AddRange(blanks);
	}

	/// <summary>
	/// Single-member groups are appended as they are; larger groups are tie-broken by the next
	/// level before they are appended.
	/// </summary>
	private void AppendGroups(SortedList groups, int level, int column, BlockEntryKind order, ArrayList indexes)
	{
		if (column == -1)
		{
			foreach (ArrayList group in groups.Values)
			{
				indexes.AddRange(group);
			}
			return;
		}
		foreach (ArrayList group in groups.Values)
		{
			if (group.Count == 1)
			{
				indexes.Add(group[0]);
				continue;
			}
			SortLevel(level, column, order, group);
			indexes.AddRange(group);
		}
	}

	/// <summary>
	/// Lists the data columns, permutes them, and then moves cells cycle by cycle so each column is
	/// lifted only once.
	/// </summary>
	private void SortColumns()
	{
		worksheet.Rows().ResetCursor();
		ArrayList order = new ArrayList();
		int firstColumn = (hasHeader ? (range.StartColumn + 1) : range.StartColumn);
		for (int i = firstColumn; i <= range.EndColumn; i++)
		{
			order.Add(i);
		}
		SortLevelColumns(0, FirstColumn(), FirstOrder(), order);
		int position = 0;
		int targetColumn = 0;
		for (int j = 0; j < order.Count; j++)
		{
			int sourceColumn = (int)order[j];
			// Entries that are already in place or already moved are marked -1 and skipped.
			if (sourceColumn == -1 || sourceColumn == firstColumn + j)
			{
				order[j] = -1;
				continue;
			}
			int column = firstColumn + j;
			ArrayList cells = new ArrayList();
			targetColumn = column;
			position = j;
			// The whole range height is lifted, header row included, and the source column is
			// emptied so that the end of the cycle writes into a cleared column.
			for (int k = range.StartRow; k <= range.EndRow; k++)
			{
				Cell cell = worksheet.GetOrCreateCell(k, sourceColumn);
				if (cell != null)
				{
					cells.Add(cell);
					worksheet.Rows().RemoveCell(k, sourceColumn);
				}
			}
			// Follows the cycle, e.g. firstColumn 2 with order [4, 2, 3]: column 4 goes to 2, the
			// old column 2 goes to 3, the old column 3 goes to 4, and then no entry asks for 4, so
			// position becomes -1.
			while (position != -1)
			{
				cells = MoveColumn(targetColumn, cells, range.StartRow, range.EndRow);
				order[position] = -1;
				position = IndexOfValue(order, targetColumn);
				targetColumn = firstColumn + position;
			}
		}
	}

	/// <summary>
	/// Mirrors SortLevel with rows and columns swapped: row is the key row taken from the level
	/// entry, and indexes holds column numbers.
	/// </summary>
	internal void SortLevelColumns(int level, int row, BlockEntryKind order, ArrayList indexes)
	{
		SortedList textGroups = new SortedList(new SortComparer(order == BlockEntryKind.const_0, false));
		SortedList numberGroups = new SortedList(new SortComparer(order == BlockEntryKind.const_0, true));
		ArrayList matches = new ArrayList();
		ArrayList others = new ArrayList();
		ArrayList blanks = new ArrayList();
		BlockEntry entry = (BlockEntry)levels[level];
		ClassifyColumn(row, order, indexes, textGroups, numberGroups, blanks, matches, others, entry);
		if (entry.method_14() != null && entry.method_14().Length != 0)
		{
			ArrayList all = new ArrayList();
			foreach (ArrayList group in numberGroups.Values)
			{
				all.AddRange(group);
			}
			foreach (ArrayList group in textGroups.Values)
			{
				all.AddRange(group);
			}
			all.AddRange(others);
			all.AddRange(matches);
			indexes.Clear();
			string[] customOrder = entry.method_14();
			foreach (string text in customOrder)
			{
				foreach (int index in all)
				{
					string value = worksheet.GetOrCreateCell(row, index).GetDisplayText();
					if (text != null && value != null && text.ToLower() == value.ToLower() && !indexes.Contains(index))
					{
						indexes.Add(index);
					}
				}
			}
			foreach (int index in all)
			{
				if (!indexes.Contains(index))
				{
					indexes.Add(index);
				}
			}
			return;
		}
		bool hasNext = false;
		BlockEntryKind nextOrder = BlockEntryKind.const_0;
		if (level < LastLevelIndex())
		{
			level++;
			row = GetColumn(level);
			nextOrder = GetOrder(level);
			hasNext = true;
		}
		else
		{
			row = -1;
		}
		indexes.Clear();
		if (order == BlockEntryKind.const_0)
		{
			AppendColumnGroups(numberGroups, level, row, nextOrder, indexes);
			AppendColumnGroups(textGroups, level, row, nextOrder, indexes);
			if (hasNext)
			{
				SortLevelColumns(level, row, nextOrder, others);
				SortLevelColumns(level, row, nextOrder, matches);
			}
			indexes.AddRange(others);
			indexes.AddRange(matches);
		}
		else
		{
			if (hasNext)
			{
				SortLevelColumns(level, row, nextOrder, others);
				SortLevelColumns(level, row, nextOrder, matches);
			}
			indexes.AddRange(matches);
			indexes.AddRange(others);
			AppendColumnGroups(textGroups, level, row, nextOrder, indexes);
			AppendColumnGroups(numberGroups, level, row, nextOrder, indexes);
		}
		if (hasNext)
		{
			SortLevelColumns(level, row, nextOrder, blanks);
		}
		indexes.AddRange(blanks);
	}

	private void AppendColumnGroups(SortedList groups, int level, int row, BlockEntryKind order, ArrayList indexes)
	{
		if (row == -1)
		{
			foreach (ArrayList group in groups.Values)
			{
				indexes.AddRange(group);
			}
			return;
		}
		foreach (ArrayList group in groups.Values)
		{
			if (group.Count == 1)
			{
				indexes.Add(group[0]);
				continue;
			}
			SortLevelColumns(level, row, order, group);
			indexes.AddRange(group);
		}
	}

	/// <summary>
	/// Same buckets as Classify but reads the cell in the key row; colour levels here compare only
	/// RGB, without the method_2 checks.
	/// </summary>
	internal void ClassifyColumn(int row, BlockEntryKind order, ArrayList indexes, SortedList textGroups, SortedList numberGroups, ArrayList blanks, ArrayList matches, ArrayList others, BlockEntry entry)
	{
		Cell cell = null;
		ArrayList group = null;
		foreach (int columnIndex in indexes)
		{
			cell = worksheet.GetOrCreateCell(row, columnIndex);
			if (cell == null)
			{
				blanks.Add(columnIndex);
			}
			else if (entry.method_7() == SortComparison.const_1)
			{
				System.Drawing.Color cellColor = cell.vmethod_2().method_18();
				System.Drawing.Color keyColor = entry.method_20().method_16();
				if (cellColor.R == keyColor.R && cellColor.G == keyColor.G && cellColor.B == keyColor.B)
				{
					matches.Add(columnIndex);
				}
				else
				{
					others.Add(columnIndex);
				}
			}
			else if (entry.method_7() == SortComparison.const_2)
			{
				System.Drawing.Color cellColor = cell.vmethod_2().method_64().method_49();
				System.Drawing.Color keyColor = entry.method_22().method_64().method_49();
				if (cellColor.R == keyColor.R && cellColor.G == keyColor.G && cellColor.B == keyColor.B)
				{
					matches.Add(columnIndex);
				}
				else
				{
					others.Add(columnIndex);
				}
			}
			else
			{
				switch (cell.GetValueType())
				{
				case CellValueType.const_0:
					if (cell.GetBoolValue())
					{
						matches.Add(columnIndex);
					}
					else
					{
						others.Add(columnIndex);
					}
					break;
				default:
				{
					string text = cell.GetDisplayText();
					if (IgnoreCase())
					{
						text = text.ToUpper();
					}
					if (textGroups[text] == null)
					{
						group = new ArrayList();
						group.Add(columnIndex);
						textGroups[text] = group;
					}
					else
					{
						group = (ArrayList)textGroups[text];
						group.Add(columnIndex);
					}
					break;
				}
				case CellValueType.const_3:
					blanks.Add(columnIndex);
					break;
				case CellValueType.const_1:
				case CellValueType.const_4:
				{
					object key = cell.GetDoubleValue();
					if (numberGroups[key] == null)
					{
						group = new ArrayList();
						group.Add(columnIndex);
						numberGroups[key] = group;
					}
					else
					{
						group = (ArrayList)numberGroups[key];
						group.Add(columnIndex);
					}
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Lifts the cells currently in column, writes the incoming cells into it on their own rows,
	/// and returns the lifted cells for the next step of the cycle.
	/// </summary>
	private ArrayList MoveColumn(int column, ArrayList cells, int firstRow, int lastRow)
	{
		ArrayList displaced = new ArrayList();
		for (int i = firstRow; i <= lastRow; i++)
		{
			Cell cell = worksheet.GetOrCreateCell(i, column);
			if (cell != null)
			{
				displaced.Add(cell);
				worksheet.Rows().RemoveCell(i, column);
			}
		}
		foreach (Cell cell in cells)
		{
			CopyCellToColumn(cell, worksheet.FetchCellOrNull(cell.GetRow(), column, false));
		}
		return displaced;
	}

	/// <summary>
	/// Same as CopyCellToRow, except that the formula is shifted by the column distance through
	/// smethod_15.
	/// </summary>
	private void CopyCellToColumn(Cell sourceCell, Cell targetCell)
	{
		targetCell.SetCalcIndex(sourceCell.GetCalcIndexRaw());
		if (sourceCell.HasFormula())
		{
			targetCell.vmethod_1(null);
			targetCell.SetFormulaBytes(sourceCell.GetFormulaBytes());
			if (sourceCell.GetColumn() != targetCell.GetColumn())
			{
				byte[] bytes = targetCell.GetFormulaBytes();
				CellUtil.smethod_15(worksheet.GetEntry(), true, 0, targetCell.GetColumn() - sourceCell.GetColumn(), 0, 0, -1, -1, bytes);
			}
		}
		else
		{
			targetCell.SetObjectValue(sourceCell.GetEvaluatedValue());
		}
	}
}
