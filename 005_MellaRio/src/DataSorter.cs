/// <summary>
/// Reorders the cells of a rectangular worksheet block by an ordered list of sort keys, moving
/// whole rows or, when SortByColumns is set, whole columns. Sort drops keys with a negative column,
/// then SortRowIndexes or SortColumnIndexes orders indexes by bucketing cells into numbers, text,
/// booleans and blanks and recursing into ties with the next key. Rows are lifted into a scratch
/// RowCollection and written back in the new order, carrying single-row merges with them and
/// re-offsetting formulas; columns are moved along permutation cycles. A range parent supplies
/// records and, at each Sort, the bounds.
/// </summary>
internal class DataSorter
{
	/// <summary>
	/// Set by the Parent setter, either directly from a workbook parent or from the worksheet of a
	/// range parent.
	/// </summary>
	internal WorkbookImpl workbook;

	private object parent;

	/// <summary>
	/// Cell store that every sort step reads and edits; set from a range parent, or swapped in for
	/// one call by Sort(CellRecordCollection, RangeBounds). A workbook parent leaves it unchanged.
	/// </summary>
	private CellRecordCollection records;

	/// <summary>
	/// Inclusive row and column limits of the block to sort; with a range parent they are replaced
	/// from the range at each Sort call.
	/// </summary>
	private RangeBounds bounds;

	/// <summary>
	/// Ordered SortKey list: position 0 is the primary key, and each later key breaks the ties left
	/// by the keys before it.
	/// </summary>
	private System.Collections.ArrayList sortKeys;

	internal string name;

	/// <summary>
	/// When true the first row, or the first column in column mode, stays in place and is left out
	/// of the sort.
	/// </summary>
	private bool hasHeader;

	/// <summary>
	/// False moves rows, true moves columns; in column mode each key's column number is read as a
	/// row number.
	/// </summary>
	private bool sortByColumns;

	/// <summary>
	/// When true, text is upper-cased before grouping, so values differing only in case fall into
	/// one group and keep their input order.
	/// </summary>
	private bool ignoreCase;

	internal DataSorter(object A_0)
	{
		sortKeys = new System.Collections.ArrayList();
		// Assigned through the property so that workbook and, for a range, records are filled in
		// as well.
		Parent = A_0;
	}

	internal System.Collections.ArrayList SortKeys
	{
		get
		{
			return sortKeys;
		}
	}

	internal RangeBounds Bounds
	{
		get
		{
			// A range parent takes precedence over the stored value, so assigning Bounds has no
			// visible effect on the getter in that case.
			if (parent is RangeImpl)
			{
				return ((RangeImpl)parent).GetBounds();
			}
			return bounds;
		}
		set
		{
			bounds = value;
			// Every assignment drops all keys, so keys must be added after Bounds is set.
			sortKeys.Clear();
		}
	}

	internal object Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
			// A workbook parent sets only workbook; records keeps its previous value, which is
			// null on a fresh object.
			if (value is WorkbookImpl)
			{
				workbook = (WorkbookImpl)value;
				return;
			}
			if (value is RangeImpl)
			{
				RangeImpl range = (RangeImpl)value;
				records = range.GetWorksheet().GetCellRecords();
				workbook = range.GetWorksheet().GetWorkbook();
			}
		}
	}

	/// <summary>
	/// Resets case handling, the header flag and the keys, while SortByColumns and bounds keep
	/// their values. A new list replaces the old one, so a list obtained earlier from SortKeys no
	/// longer tracks this object.
	/// </summary>
	public void Clear()
	{
		ignoreCase = false;
		hasHeader = false;
		sortKeys = new System.Collections.ArrayList();
	}

	public bool HasHeader
	{
		get
		{
			return hasHeader;
		}
		set
		{
			hasHeader = value;
		}
	}

	/// <summary>
	/// Appends after any existing keys, so the first call on an empty list defines the primary key.
	/// </summary>
	public void AddSortColumn(int column, SortDirection order)
	{
		SortKey key = new SortKey(this);
		key.SetColumn(column);
		key.SetOrder(order);
		sortKeys.Add(key);
	}

	internal void AddSortColumn(SortKey key)
	{
		sortKeys.Add(key);
	}

	/// <summary>
	/// Reads -1 when no key exists. Setting it on an empty list appends a key with only its column
	/// set, so its order is whatever SortKey starts with.
	/// </summary>
	public int Key1
	{
		get
		{
			if (sortKeys.Count > 0)
			{
				return ((SortKey)sortKeys[0]).GetColumn();
			}
			return -1;
		}
		set
		{
			if (sortKeys.Count > 0)
			{
				SortKey key = (SortKey)sortKeys[0];
				key.SetColumn(value);
				return;
			}
			SortKey newKey = new SortKey(this);
			newKey.SetColumn(value);
			sortKeys.Add(newKey);
		}
	}

	/// <summary>
	/// Reads Ascending when no key exists. Setting it on an empty list creates a key with only its
	/// order set; its column comes from SortKey, and Sort discards the key if that column is
	/// negative.
	/// </summary>
	public SortDirection Order1
	{
		get
		{
			if (sortKeys.Count > 0)
			{
				return ((SortKey)sortKeys[0]).GetOrder();
			}
			return SortDirection.Ascending;
		}
		set
		{
			if (sortKeys.Count > 0)
			{
				SortKey key = (SortKey)sortKeys[0];
				key.SetOrder(value);
				return;
			}
			SortKey newKey = new SortKey(this);
			newKey.SetOrder(value);
			sortKeys.Add(newKey);
		}
	}

	public int Key2
	{
		get
		{
			if (sortKeys.Count > 1)
			{
				return ((SortKey)sortKeys[1]).GetColumn();
			}
			return -1;
		}
		set
		{
			if (sortKeys.Count > 1)
			{
				SortKey key = (SortKey)sortKeys[1];
				key.SetColumn(value);
				return;
			}
			// With fewer than two keys the new key is appended, so on an empty list it lands at
			// position 0 and Key1 then reads this value.
			SortKey newKey = new SortKey(this);
			newKey.SetColumn(value);
			sortKeys.Add(newKey);
		}
	}

	public SortDirection Order2
	{
		get
		{
			if (sortKeys.Count > 1)
			{
				return ((SortKey)sortKeys[1]).GetOrder();
			}
			return SortDirection.Ascending;
		}
		set
		{
			if (sortKeys.Count > 1)
			{
				SortKey key = (SortKey)sortKeys[1];
				key.SetOrder(value);
				return;
			}
			SortKey newKey = new SortKey(this);
			newKey.SetOrder(value);
			sortKeys.Add(newKey);
		}
	}

	public int Key3
	{
		get
		{
			if (sortKeys.Count > 2)
			{
				return ((SortKey)sortKeys[2]).GetColumn();
			}
			return -1;
		}
		set
		{
			if (sortKeys.Count > 2)
			{
				SortKey key = (SortKey)sortKeys[2];
				key.SetColumn(value);
				return;
			}
			// With fewer than three keys the new key goes to the next free position, for example
			// index 1 when only one key exists.
			SortKey newKey = new SortKey(this);
			newKey.SetColumn(value);
			sortKeys.Add(newKey);
		}
	}

	public SortDirection Order3
	{
		get
		{
			if (sortKeys.Count > 2)
			{
				return ((SortKey)sortKeys[2]).GetOrder();
			}
			return SortDirection.Ascending;
		}
		set
		{
			if (sortKeys.Count > 2)
			{
				SortKey key = (SortKey)sortKeys[2];
				key.SetOrder(value);
				return;
			}
			SortKey newKey = new SortKey(this);
			newKey.SetOrder(value);
			sortKeys.Add(newKey);
		}
	}

	public bool SortByColumns
	{
		get
		{
			return sortByColumns;
		}
		set
		{
			sortByColumns = value;
		}
	}

	public bool IgnoreCase
	{
		get
		{
			return ignoreCase;
		}
		set
		{
			ignoreCase = value;
		}
	}

	/// <summary>
	/// Packs the four inclusive limits into a RangeBounds and sorts that block of the given
	/// collection.
	/// </summary>
	public void Sort(CellRecordCollection cellRecords, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		RangeBounds range = default(RangeBounds);
		range.FirstRow = firstRow;
		range.FirstColumn = firstColumn;
		range.LastRow = lastRow;
		range.LastColumn = lastColumn;
		Sort(cellRecords, range);
	}

	/// <summary>
	/// Swaps cellRecords in for one Sort call and restores the previous collection afterwards,
	/// while bounds keeps the new value. With a range parent, Sort() overwrites this range with the
	/// parent's bounds.
	/// </summary>
	public void Sort(CellRecordCollection cellRecords, RangeBounds range)
	{
		CellRecordCollection previousRecords = records;
		records = cellRecords;
		bounds = range;
		Sort();
		records = previousRecords;
	}

	public void Sort()
	{
		if (parent is RangeImpl)
		{
			RangeImpl range = (RangeImpl)parent;
			bounds = range.GetBounds();
		}
		// Cleared before any cell moves. records must be non-null here, which a range parent or
		// the collection overloads of Sort provide.
		records.GetWorkbook().GetFormulaCache().Clear();
		// Keys with a negative column are dropped; the index steps back after RemoveAt so the
		// element that shifts into this slot is still checked.
		for (int keyIndex = 0; keyIndex < sortKeys.Count; keyIndex++)
		{
			SortKey key = (SortKey)sortKeys[keyIndex];
			if (key.GetColumn() < 0)
			{
				sortKeys.RemoveAt(keyIndex--);
			}
		}
		// With no usable key the block is left untouched.
		if (sortKeys.Count == 0)
		{
			return;
		}
		if (sortByColumns)
		{
			SortColumnsInRange();
			return;
		}
		// rowIndexes collects the rows to reorder. An outlined group starting at the first or
		// second data row is detected; its detail rows stay out of the list and travel with the
		// summary row just below them. Example: data rows 2..10 with rows 3..5 outlined and row 6
		// not give groupStart 3, groupEnd 5, summaryRow 6 and the list [2,6,7,8,9,10].
		System.Collections.ArrayList rowIndexes = new System.Collections.ArrayList();
		int firstDataRow = hasHeader ? bounds.FirstRow + 1 : bounds.FirstRow;
		int summaryRow = -1;
		int groupStart = -1;
		int groupEnd = -1;
		int rowIndex = firstDataRow;
		while (rowIndex <= bounds.LastRow)
		{
			RowStorage row = records.GetRows().GetRow(rowIndex, true, false);
			if (row != null && row.GetOutlineLevel() != 0 && (row.Index == firstDataRow || row.Index == firstDataRow + 1))
			{
				groupStart = groupEnd = row.Index;
				rowIndex++;
				while (rowIndex <= bounds.LastRow)
				{
					row = records.GetRows().GetRow(rowIndex, true, false);
					if (row != null && row.GetOutlineLevel() != 0)
					{
						groupEnd = rowIndex;
						rowIndex++;
						continue;
					}
					summaryRow = rowIndex;
					break;
				}
				// If the outlined rows run to the end of the block, there is no summary row, so
				// the group is dropped and its rows are listed as ordinary rows: this loop adds
				// groupStart..LastRow-1 and the line after it adds LastRow.
				if (groupEnd == bounds.LastRow)
				{
					rowIndex = groupStart;
					groupStart = groupEnd = -1;
					while (rowIndex < bounds.LastRow)
					{
						rowIndexes.Add(rowIndex);
						rowIndex++;
					}
				}
			}
			rowIndexes.Add(rowIndex);
			rowIndex++;
		}
		// Reorders rowIndexes in place, starting with the primary key.
		SortRowIndexes(0, Key1, Order1, rowIndexes);
		int targetRow = firstDataRow;
		RowCollection rows = records.GetRows();
		rows.Normalize();
		// Merge bounds are copied into an array that CopyRow edits; the live list is written back
		// only at the end, so each CopyRow call still matches merges against their original rows.
		MergedRegionList merges = records.GetWorksheet().GetMergedCells();
		RangeBounds[] mergeBounds = new RangeBounds[merges.Count];
		for (int i = 0; i < mergeBounds.Length; i++)
		{
			mergeBounds[i] = merges.GetItem(i).GetBounds();
		}
		// Scratch store, indexed by original row number, that holds each data row's cells while
		// the sheet rows are emptied.
		RowCollection buffer = new RowCollection(records, records.GetApplication(), bounds.LastRow - bounds.FirstRow + 1);
		RowStorage bufferRow = null;
		for (int sourceIndex = firstDataRow; sourceIndex <= bounds.LastRow; sourceIndex++)
		{
			// First pass: each existing data row is copied into the buffer, and its cells inside
			// the column limits are moved out of the sheet row; cells outside the limits stay
			// where they are.
			RowStorage sourceRow = records.GetRows().GetRow(sourceIndex, true, false);
			if (sourceRow == null)
			{
				continue;
			}
			bufferRow = buffer.CreateRow(sourceIndex, bounds.LastColumn - bounds.FirstColumn + 1);
			bufferRow.CopyFrom(sourceRow);
			// Detail rows of the group lose their outline level here; CopyRow restores it at their
			// new positions.
			if (sourceRow.Index >= groupStart && sourceRow.Index <= groupEnd)
			{
				sourceRow.SetOutlineLevel(0);
			}
			int firstCell = -1;
			int lastCell = -1;
			// The break on the first cell past LastColumn assumes cells are stored in ascending
			// column order, so the in-range cells form one contiguous run that is removed below.
			for (int cellIndex = 0; cellIndex < sourceRow.GetCellCount(); cellIndex++)
			{
				CellRecord cell = sourceRow.GetCellAt(cellIndex);
				if (cell.GetColumn() < bounds.FirstColumn)
				{
					continue;
				}
				if (cell.GetColumn() > bounds.LastColumn)
				{
					break;
				}
				if (firstCell == -1)
				{
					firstCell = cellIndex;
				}
				lastCell = cellIndex;
				bufferRow.AddCell(cell);
			}
			if (firstCell != -1)
			{
				sourceRow.RemoveCells(firstCell, lastCell - firstCell + 1);
			}
		}
		// Second pass: rows go to consecutive targets from firstDataRow in sorted order, and
		// reaching the summary row first writes the group's detail rows, with their outline
		// levels, just above it. Example: sorted [7,6,...] with group 3..5 writes row 7 to row 2,
		// rows 3,4,5 to rows 3..5, then row 6 to row 6.
		for (int position = 0; position < rowIndexes.Count; position++)
		{
			int sourceIndex = (int)rowIndexes[position];
			if (sourceIndex == summaryRow)
			{
				for (int detailRow = groupStart; detailRow <= groupEnd; detailRow++)
				{
					bufferRow = buffer.GetRow(detailRow, true, false);
					CopyRow(bufferRow, targetRow, bounds.FirstColumn, bounds.LastColumn, true, mergeBounds);
					targetRow++;
				}
			}
			bufferRow = buffer.GetRow(sourceIndex, true, false);
			CopyRow(bufferRow, targetRow, bounds.FirstColumn, bounds.LastColumn, false, mergeBounds);
			targetRow++;
		}
		// Merges that CopyRow retargeted take their new rows, and the rest get back their saved
		// bounds.
		for (int i = 0; i < mergeBounds.Length; i++)
		{
			merges.GetItem(i).SetBounds(mergeBounds[i]);
		}
	}

	private void CopyRow(RowStorage source, int targetIndex, int firstColumn, int lastColumn, bool copyOutline, RangeBounds[] mergeBounds)
	{
		// A row missing from the buffer had no sheet row, so nothing is written and the target
		// stays empty within the column limits.
		if (source == null)
		{
			return;
		}
		MergedRegionList merges = records.GetWorksheet().GetMergedCells();
		for (int i = 0; i < merges.Count; i++)
		{
			MergedRegion region = merges.GetItem(i);
			RangeBounds merge = region.GetBounds();
			// Only a merge lying within one row, on the source's original row and inside the
			// column limits, follows the row; its new bounds go into mergeBounds, not into the
			// live list.
			if (merge.LastRow != merge.FirstRow || merge.FirstRow != source.GetIndex() || merge.FirstColumn < firstColumn || merge.LastColumn > lastColumn)
			{
				continue;
			}
			merge.LastRow = merge.FirstRow = targetIndex;
			mergeBounds[i] = merge;
		}
		RowStorage target = null;
		// The outline level is copied only for group detail rows, and before the empty-row check,
		// so even an empty detail row keeps its level.
		if (copyOutline)
		{
			target = records.GetRows().GetRow(targetIndex, false, true);
			target.SetOutlineLevel(source.GetOutlineLevel());
		}
		// An unformatted row with no cells needs no target row.
		if (!source.IsFormatted() && source.GetCellCount() == 0)
		{
			return;
		}
		if (target == null)
		{
			target = records.GetRows().GetRow(targetIndex, false, true);
		}
		// A formatted row fills every column of the block: existing cells are copied and gaps get
		// the row's format index. Otherwise only existing cells are copied and gaps stay absent.
		if (source.IsFormatted())
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				CellRecord targetCell = target.GetOrCreateCell(column);
				CellRecord sourceCell = source.GetCell(column);
				if (sourceCell != null)
				{
					CopyCellToRow(sourceCell, targetCell);
				}
				else
				{
					targetCell.SetFormatIndex(source.GetFormatIndex());
				}
			}
			return;
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			CellRecord sourceCell = source.GetCell(column);
			if (sourceCell != null)
			{
				CellRecord targetCell = target.GetOrCreateCell(column);
				CopyCellToRow(sourceCell, targetCell);
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first position holding column, or -1. SortColumnsInRange uses
	/// -1 both for finished positions and for no match, and a no-match result ends a cycle.
	/// </summary>
	private int IndexOfColumn(System.Collections.ArrayList columns, int column)
	{
		for (int i = 0; i < columns.Count; i++)
		{
			if ((int)columns[i] == column)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Copies the format and then either the value or the formula. For a formula the string value
	/// is cleared, and when the row changed the copied tokens are passed to
	/// FormulaOffset.OffsetRows with the row distance; a move from row 8 to row 3 passes -5.
	/// </summary>
	private void CopyCellToRow(CellRecord source, CellRecord target)
	{
		target.SetFormatIndex(source.GetFormatIndex());
		if (!source.HasFormula())
		{
			target.SetValue(source.GetValue());
			return;
		}
		target.SetStringValue((string)null);
		target.SetFormulaTokens(source.GetFormulaTokens());
		if (source.GetRow() == target.GetRow())
		{
			return;
		}
		byte[] tokens = target.GetFormulaTokens();
		FormulaOffset.OffsetRows(records.GetWorksheet(), true, 0, target.GetRow() - source.GetRow(), 0, 0, -1, -1, tokens);
	}

	/// <summary>
	/// Index of the final key, -1 when the list is empty; the recursive sorts stop advancing keys
	/// once keyIndex reaches it.
	/// </summary>
	private int LastKeyIndex
	{
		get
		{
			return sortKeys.Count - 1;
		}
	}

	/// <summary>
	/// Buckets each row index by its cell in column: missing or blank cells go to blankItems,
	/// booleans to trueItems or falseItems, numbers to numberGroups keyed by value, and all other
	/// types to textGroups keyed by their text. Rows with equal values share one list in input
	/// order, so ties keep their relative order.
	/// </summary>
	internal void GroupRows(int column, SortDirection order, System.Collections.ArrayList items, System.Collections.SortedList textGroups, System.Collections.SortedList numberGroups, System.Collections.ArrayList blankItems, System.Collections.ArrayList trueItems, System.Collections.ArrayList falseItems)
	{
		CellRecord cell = null;
		System.Collections.ArrayList group = null;
		double number;
		string text;
		foreach (int index in items)
		{
			cell = records.GetCell(index, column);
			if (cell == null)
			{
				blankItems.Add(index);
				continue;
			}
			switch (cell.GetValueType())
			{
			case CellValueType.Boolean:
				if (cell.GetBoolean())
				{
					trueItems.Add(index);
				}
				else
				{
					falseItems.Add(index);
				}
				break;
			case CellValueType.Number:
			case CellValueType.DateTime:
				// Dates are grouped together with numbers by their numeric value.
				number = cell.GetNumber();
				if (numberGroups[number] != null)
				{
					group = (System.Collections.ArrayList)numberGroups[number];
					group.Add(index);
				}
				else
				{
					group = new System.Collections.ArrayList();
					group.Add(index);
					numberGroups[number] = group;
				}
				break;
			case CellValueType.Blank:
				blankItems.Add(index);
				break;
			default:
				text = cell.GetText();
				if (IgnoreCase)
				{
					text = text.ToUpper();
				}
				if (textGroups[text] != null)
				{
					group = (System.Collections.ArrayList)textGroups[text];
					group.Add(index);
				}
				else
				{
					group = new System.Collections.ArrayList();
					group.Add(index);
					textGroups[text] = group;
				}
				break;
			}
		}
	}

	internal int GetKeyColumn(int keyIndex)
	{
		return ((SortKey)sortKeys[keyIndex]).GetColumn();
	}

	internal SortDirection GetKeyOrder(int keyIndex)
	{
		return ((SortKey)sortKeys[keyIndex]).GetOrder();
	}

	/// <summary>
	/// Rebuilds items in place. Ascending gives numbers, text, FALSE, then TRUE; descending gives
	/// TRUE, FALSE, text, then numbers; blanks always come last. Groups inside the number and text
	/// lists follow their SortedList comparer. Example: rows 2 empty, 3 TRUE, 4 "x", 5 holding 5
	/// give [5,4,3,2] ascending and [3,4,5,2] descending.
	/// </summary>
	internal void SortRowIndexes(int keyIndex, int keyColumn, SortDirection order, System.Collections.ArrayList items)
	{
		System.Collections.SortedList textGroups = new System.Collections.SortedList(new SortValueComparer(order == SortDirection.Ascending, false));
		System.Collections.SortedList numberGroups = new System.Collections.SortedList(new SortValueComparer(order == SortDirection.Ascending, true));
		System.Collections.ArrayList trueItems = new System.Collections.ArrayList();
		System.Collections.ArrayList falseItems = new System.Collections.ArrayList();
		System.Collections.ArrayList blankItems = new System.Collections.ArrayList();
		GroupRows(keyColumn, order, items, textGroups, numberGroups, blankItems, trueItems, falseItems);
		bool hasNextKey = false;
		SortDirection nextOrder = SortDirection.Ascending;
		// On the last key, keyColumn becomes -1 so the Append calls only concatenate groups.
		// Otherwise keyIndex, keyColumn and the order move to the next key, and every tie list
		// below is sorted by it.
		if (keyIndex >= LastKeyIndex)
		{
			keyColumn = -1;
		}
		else
		{
			keyIndex++;
			keyColumn = GetKeyColumn(keyIndex);
			nextOrder = GetKeyOrder(keyIndex);
			hasNextKey = true;
		}
		// items is the caller's list, either rowIndexes or a tie group, so clearing and refilling
		// it is how the result gets back.
		items.Clear();
		if (order == SortDirection.Ascending)
		{
			AppendRowGroups(numberGroups, keyIndex, keyColumn, nextOrder, items);
			AppendRowGroups(textGroups, keyIndex, keyColumn, nextOrder, items);
			if (hasNextKey)
			{
				SortRowIndexes(keyIndex, keyColumn, nextOrder, falseItems);
				SortRowIndexes(keyIndex, keyColumn, nextOrder, trueItems);
			}
			items.AddRange(falseItems);
			items.AddRange(trueItems);
		}
		else
		{
			if (hasNextKey)
			{
				SortRowIndexes(keyIndex, keyColumn, nextOrder, falseItems);
				SortRowIndexes(keyIndex, keyColumn, nextOrder, trueItems);
			}
			items.AddRange(trueItems);
			items.AddRange(falseItems);
			AppendRowGroups(textGroups, keyIndex, keyColumn, nextOrder, items);
			AppendRowGroups(numberGroups, keyIndex, keyColumn, nextOrder, items);
		}
		if (hasNextKey)
		{
			SortRowIndexes(keyIndex, keyColumn, nextOrder, blankItems);
		}
		items.AddRange(blankItems);
	}

	/// <summary>
	/// Appends groups in the sorted list's order; with a next key, each group of two or more rows
	/// is first reordered by that key, while a single row needs no tie-break.
	/// </summary>
	private void AppendRowGroups(System.Collections.SortedList groups, int keyIndex, int keyColumn, SortDirection order, System.Collections.ArrayList items)
	{
		if (keyColumn == -1)
		{
			foreach (System.Collections.ArrayList group in groups.Values)
			{
				items.AddRange(group);
			}
			return;
		}
		foreach (System.Collections.ArrayList group in groups.Values)
		{
			if (group.Count == 1)
			{
				items.Add(group[0]);
			}
			else
			{
				SortRowIndexes(keyIndex, keyColumn, order, group);
				items.AddRange(group);
			}
		}
	}

	private void SortColumnsInRange()
	{
		records.GetRows().Normalize();
		System.Collections.ArrayList columns = new System.Collections.ArrayList();
		int firstDataColumn = hasHeader ? bounds.FirstColumn + 1 : bounds.FirstColumn;
		for (int column = firstDataColumn; column <= bounds.LastColumn; column++)
		{
			columns.Add(column);
		}
		// Keys are read as row numbers here, and the sorted list holds source columns in their new
		// order: position i names the column whose cells belong in firstDataColumn+i.
		SortColumnIndexes(0, Key1, Order1, columns);
		// Each move follows one permutation cycle: the source column's cells are lifted out and
		// written into the target, and the cells displaced there are carried to the position that
		// wants them. Example: A..C sorted to [C,A,B] moves C into A, A into B, then B into the
		// emptied C.
		for (int i = 0; i < columns.Count; i++)
		{
			int sourceColumn = (int)columns[i];
			// -1 marks a position already filled in an earlier cycle, and a column already in its
			// place needs no move.
			if (sourceColumn == -1 || sourceColumn == firstDataColumn + i)
			{
				columns[i] = -1;
				continue;
			}
			System.Collections.ArrayList cells = new System.Collections.ArrayList();
			int targetColumn = firstDataColumn + i;
			int position = i;
			// Every row of the block moves, including the first; hasHeader only keeps the first
			// column out.
			for (int row = bounds.FirstRow; row <= bounds.LastRow; row++)
			{
				CellRecord cell = records.GetCell(row, sourceColumn);
				if (cell != null)
				{
					cells.Add(cell);
					records.GetRows().RemoveCell(row, sourceColumn);
				}
			}
			// The loop ends when no remaining position names targetColumn as its source, and the
			// column emptied above is the cycle's last target.
			while (position != -1)
			{
				cells = MoveColumnCells(targetColumn, cells, bounds.FirstRow, bounds.LastRow);
				columns[position] = -1;
				position = IndexOfColumn(columns, targetColumn);
				targetColumn = firstDataColumn + position;
			}
		}
	}

	/// <summary>
	/// Mirrors SortRowIndexes over column indexes, reading each key's column number as the row to
	/// compare, and gives the same order of numbers, text, booleans and blanks.
	/// </summary>
	internal void SortColumnIndexes(int keyIndex, int keyRow, SortDirection order, System.Collections.ArrayList items)
	{
		System.Collections.SortedList textGroups = new System.Collections.SortedList(new SortValueComparer(order == SortDirection.Ascending, false));
		System.Collections.SortedList numberGroups = new System.Collections.SortedList(new SortValueComparer(order == SortDirection.Ascending, true));
		System.Collections.ArrayList trueItems = new System.Collections.ArrayList();
		System.Collections.ArrayList falseItems = new System.Collections.ArrayList();
		System.Collections.ArrayList blankItems = new System.Collections.ArrayList();
		GroupColumns(keyRow, order, items, textGroups, numberGroups, blankItems, trueItems, falseItems);
		bool hasNextKey = false;
		SortDirection nextOrder = SortDirection.Ascending;
		if (keyIndex >= LastKeyIndex)
		{
			keyRow = -1;
		}
		else
		{
			keyIndex++;
			keyRow = GetKeyColumn(keyIndex);
			nextOrder = GetKeyOrder(keyIndex);
			hasNextKey = true;
		}
		items.Clear();
		if (order == SortDirection.Ascending)
		{
			AppendColumnGroups(numberGroups, keyIndex, keyRow, nextOrder, items);
			AppendColumnGroups(textGroups, keyIndex, keyRow, nextOrder, items);
			if (hasNextKey)
			{
				SortColumnIndexes(keyIndex, keyRow, nextOrder, falseItems);
				SortColumnIndexes(keyIndex, keyRow, nextOrder, trueItems);
			}
			items.AddRange(falseItems);
			items.AddRange(trueItems);
		}
		else
		{
			if (hasNextKey)
			{
				SortColumnIndexes(keyIndex, keyRow, nextOrder, falseItems);
				SortColumnIndexes(keyIndex, keyRow, nextOrder, trueItems);
			}
			items.AddRange(trueItems);
			items.AddRange(falseItems);
			AppendColumnGroups(textGroups, keyIndex, keyRow, nextOrder, items);
			AppendColumnGroups(numberGroups, keyIndex, keyRow, nextOrder, items);
		}
		if (hasNextKey)
		{
			SortColumnIndexes(keyIndex, keyRow, nextOrder, blankItems);
		}
		items.AddRange(blankItems);
	}

	/// <summary>
	/// Same as AppendRowGroups, recursing through SortColumnIndexes.
	/// </summary>
	private void AppendColumnGroups(System.Collections.SortedList groups, int keyIndex, int keyRow, SortDirection order, System.Collections.ArrayList items)
	{
		if (keyRow == -1)
		{
			foreach (System.Collections.ArrayList group in groups.Values)
			{
				items.AddRange(group);
			}
			return;
		}
		foreach (System.Collections.ArrayList group in groups.Values)
		{
			if (group.Count == 1)
			{
				items.Add(group[0]);
			}
			else
			{
				SortColumnIndexes(keyIndex, keyRow, order, group);
				items.AddRange(group);
			}
		}
	}

	/// <summary>
	/// Same bucketing as GroupRows, reading the cell at the key row in each listed column.
	/// </summary>
	internal void GroupColumns(int row, SortDirection order, System.Collections.ArrayList items, System.Collections.SortedList textGroups, System.Collections.SortedList numberGroups, System.Collections.ArrayList blankItems, System.Collections.ArrayList trueItems, System.Collections.ArrayList falseItems)
	{
		CellRecord cell = null;
		System.Collections.ArrayList group = null;
		double number;
		string text;
		foreach (int index in items)
		{
			cell = records.GetCell(row, index);
			if (cell == null)
			{
				blankItems.Add(index);
				continue;
			}
			switch (cell.GetValueType())
			{
			case CellValueType.Boolean:
				if (cell.GetBoolean())
				{
					trueItems.Add(index);
				}
				else
				{
					falseItems.Add(index);
				}
				break;
			case CellValueType.Number:
			case CellValueType.DateTime:
				number = cell.GetNumber();
				if (numberGroups[number] != null)
				{
					group = (System.Collections.ArrayList)numberGroups[number];
					group.Add(index);
				}
				else
				{
					group = new System.Collections.ArrayList();
					group.Add(index);
					numberGroups[number] = group;
				}
				break;
			case CellValueType.Blank:
				blankItems.Add(index);
				break;
			default:
				text = cell.GetText();
				if (IgnoreCase)
				{
					text = text.ToUpper();
				}
				if (textGroups[text] != null)
				{
					group = (System.Collections.ArrayList)textGroups[text];
					group.Add(index);
				}
				else
				{
					group = new System.Collections.ArrayList();
					group.Add(index);
					textGroups[text] = group;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Empties column over the row range, writes the carried cells into it, and returns the cells
	/// it removed so the caller can carry them on. Rows with no carried cell are left empty.
	/// </summary>
	private System.Collections.ArrayList MoveColumnCells(int column, System.Collections.ArrayList cells, int firstRow, int lastRow)
	{
		System.Collections.ArrayList removed = new System.Collections.ArrayList();
		for (int row = firstRow; row <= lastRow; row++)
		{
			CellRecord cell = records.GetCell(row, column);
			if (cell != null)
			{
				removed.Add(cell);
				records.GetRows().RemoveCell(row, column);
			}
		}
		foreach (CellRecord cell in cells)
		{
			// Each carried cell is written at its own row in the new column.
			CopyCellToColumn(cell, records.GetCell(cell.GetRow(), column, false));
		}
		return removed;
	}

	/// <summary>
	/// Column counterpart of CopyCellToRow: a formula's tokens go to FormulaOffset.OffsetColumns
	/// with the column distance, so a move from column 6 to column 2 passes -4.
	/// </summary>
	private void CopyCellToColumn(CellRecord source, CellRecord target)
	{
		target.SetFormatIndex(source.GetFormatIndex());
		if (!source.HasFormula())
		{
			target.SetValue(source.GetValue());
			return;
		}
		target.SetStringValue((string)null);
		target.SetFormulaTokens(source.GetFormulaTokens());
		if (source.GetColumn() == target.GetColumn())
		{
			return;
		}
		byte[] tokens = target.GetFormulaTokens();
		FormulaOffset.OffsetColumns(records.GetWorksheet(), true, 0, target.GetColumn() - source.GetColumn(), 0, 0, -1, -1, tokens);
	}
}
