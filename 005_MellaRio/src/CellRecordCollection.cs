/*
 * Keeps a list of CellRecord2 records, each pairing a list of CellBounds ranges with a list of
 * conditions that carry formula bytes, and rewrites those ranges when cells are copied, moved,
 * inserted or removed. Ranges are structs, so every change is made on a local copy and written
 * back into the list. When a record's relative references could resolve differently per range, the
 * record is first split with CloneRegions or SplitNode so each range has its own record, and the
 * formula bytes are then rewritten by ArrayLocator against the old and new top-left anchor.
 * Context.ConditionCounter is shared state: copies take the source's value, and every condition
 * created by a split takes the next number from it.
 */
using System.Collections;

internal class CellRecordCollection : CollectionBase
{
	/// <summary>
	/// Workbook whose ConditionCounter numbers the conditions created here; SplitByRows also reads
	/// format settings through its parent.
	/// </summary>
	internal Workbook4 Context;

	internal CellRecordCollection(Workbook4 context)
	{
		Context = context;
	}

	/// <summary>
	/// Drops every record whose IsWithin test is true for the given rectangle.
	/// </summary>
	public void TrimRegions(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.IsWithin(firstRow, firstColumn, lastRow, lastColumn))
			{
				// Stepping i back makes the loop re-read the record that slid into this slot after
				// the removal.
				InnerList.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Appends deep copies of the source records without clearing the existing ones; the condition
	/// counter is taken over first so later splits keep numbering after the source's.
	/// </summary>
	public void CopyFrom(CellRecordCollection source)
	{
		Context.ConditionCounter = source.Context.ConditionCounter;
		for (int i = 0; i < source.Count; i++)
		{
			CellRecord2 record = new CellRecord2(this);
			record.CopyFrom(source[i], null);
			InnerList.Add(record);
		}
	}

	internal void CopyFromWithOptions(CellRecordCollection source, CellSource options)
	{
		Context.ConditionCounter = source.Context.ConditionCounter;
		for (int i = 0; i < source.Count; i++)
		{
			CellRecord2 record = new CellRecord2(this);
			record.CopyFrom(source[i], options);
			InnerList.Add(record);
		}
	}

	/// <summary>
	/// Copies the part of each source range that overlaps sourceArea to the same relative spot
	/// under targetArea. Example: sourceArea starting at row 2, column 1, targetArea at row 10,
	/// column 4, overlap rows 3..4 at column 2 gives rows 11..12 at column 5. Ranges with no
	/// overlap are skipped; skip=true does nothing.
	/// </summary>
	internal void OffsetRegions(CellRecordCollection source, CellBounds sourceArea, CellBounds targetArea, CellSource options, bool skip)
	{
		if (skip)
		{
			return;
		}
		for (int i = 0; i < source.Count; i++)
		{
			CellRecord2 record = source[i];
			// The range count is taken before the loop, so the pass covers only the ranges the
			// record had when it started.
			int count = record.Ranges.Count;
			for (int j = 0; j < count; j++)
			{
				CellBounds range = (CellBounds)record.Ranges[j];
				object overlap = RangeHelper.IntersectBounds(range, sourceArea);
				if (overlap == null)
				{
					continue;
				}
				range = (CellBounds)overlap;
				CellBounds moved = default(CellBounds);
				moved.FirstRow = range.FirstRow - sourceArea.FirstRow + targetArea.FirstRow;
				moved.FirstColumn = range.FirstColumn - sourceArea.FirstColumn + targetArea.FirstColumn;
				moved.LastRow = range.LastRow - range.FirstRow + moved.FirstRow;
				moved.LastColumn = range.LastColumn - range.FirstColumn + moved.FirstColumn;
				// When copying within one collection the moved range is merged into the same
				// record; otherwise each piece becomes a new record appended here.
				if (source == this)
				{
					RangeHelper.InsertRange(record.Ranges, moved);
					continue;
				}
				CellRecord2 copy = new CellRecord2(this);
				copy.CopyWithBounds(record, moved);
				InnerList.Add(copy);
			}
		}
	}

	public CellRecord2 this[int index]
	{
		get
		{
			return (CellRecord2)InnerList[index];
		}
	}

	/// <summary>
	/// Adds an empty record and returns its index, which callers use with the indexer to fill it.
	/// </summary>
	public int AddNode()
	{
		InnerList.Add(new CellRecord2(this));
		return Count - 1;
	}

	internal int AddNode(CellRecord2 record)
	{
		InnerList.Add(record);
		return Count - 1;
	}

	/// <summary>
	/// Finds the first record having a range that contains (row, column) and adds the cell
	/// (targetRow, targetColumn) to that record, then stops; records after it are not touched. If
	/// no range contains the cell, nothing changes.
	/// </summary>
	internal void SubtractRect(int row, int column, int targetRow, int targetColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			// Every change to the list is followed straight away by a return, so the foreach
			// enumerator is never advanced after the list is modified.
			foreach (CellBounds area in record.Ranges)
			{
				if (row < area.FirstRow || row > area.LastRow || column < area.FirstColumn || column > area.LastColumn)
				{
					continue;
				}
				for (int j = record.GetRangeCount() - 1; j >= 0; j--)
				{
					CellBounds range = (CellBounds)record.Ranges[j];
					// A target already inside a range needs nothing. A single-row range grows by
					// one column when the target sits just left or right of it, e.g. row 4 columns
					// 2..5 with target (4,6) becomes columns 2..6.
					if (targetRow >= range.FirstRow && targetRow <= range.LastRow)
					{
						if (targetColumn >= range.FirstColumn && targetColumn <= range.LastColumn)
						{
							return;
						}
						if (range.FirstRow == range.LastRow)
						{
							if (targetColumn == range.FirstColumn - 1)
							{
								range.FirstColumn--;
								record.Ranges[j] = range;
								return;
							}
							if (targetColumn == range.LastColumn + 1)
							{
								range.LastColumn++;
								record.Ranges[j] = range;
								return;
							}
						}
					}
					// A single-column range in the target's column grows by one row when the
					// target is directly above or below it.
					if (range.FirstColumn == range.LastColumn && targetColumn == range.FirstColumn)
					{
						if (targetRow == range.FirstRow - 1)
						{
							range.FirstRow--;
							record.Ranges[j] = range;
							return;
						}
						if (targetRow == range.LastRow + 1)
						{
							range.LastRow++;
							record.Ranges[j] = range;
							return;
						}
					}
				}
				// No range could absorb the target, so it is added as a one-cell range at the
				// front of the list.
				CellBounds cell = default(CellBounds);
				cell.FirstRow = targetRow;
				cell.FirstColumn = targetColumn;
				cell.LastRow = targetRow;
				cell.LastColumn = targetColumn;
				record.Ranges.Insert(0, cell);
				return;
			}
		}
	}

	/// <summary>
	/// Within one collection a one-row copy extends ranges cell by cell and larger copies move
	/// whole blocks; from another collection the shifted ranges become new records.
	/// </summary>
	internal void ApplyRectangle(CellRecordCollection source, int start, int destination, int count)
	{
		if (source == this)
		{
			if (count == 1)
			{
				for (int i = 0; i < Count; i++)
				{
					ExtendRanges(this[i].Ranges, start, destination);
				}
				return;
			}
			for (int i = 0; i < Count; i++)
			{
				MoveRanges(this[i].Ranges, start, destination, count);
			}
			return;
		}
		for (int i = 0; i < source.Count; i++)
		{
			CopyShiftedRanges(source[i], start, destination, count);
		}
	}

	/// <summary>
	/// Copies the rows of each range picked out by SplitRangeByColumn to start at destination,
	/// keeping their offset from start and the range's columns. Example: start 5, destination 20,
	/// piece rows 7..9 give rows 22..24. Nothing is added when no range yields a piece.
	/// </summary>
	private void CopyShiftedRanges(CellRecord2 record, int start, int destination, int count)
	{
		ArrayList ranges = record.Ranges;
		ArrayList moved = new ArrayList();
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellBounds range = (CellBounds)ranges[i];
			object part = RangeHelper.SplitRangeByColumn(range, start, count);
			if (part == null)
			{
				continue;
			}
			CellBounds piece = (CellBounds)part;
			// A range that begins above start is clamped to offset 0, so its copy begins exactly
			// at destination.
			int offset = range.FirstRow - start;
			if (offset < 0)
			{
				offset = 0;
			}
			int firstRow = destination + offset;
			int height = piece.LastRow - piece.FirstRow + 1;
			CellBounds target = default(CellBounds);
			target.FirstRow = firstRow;
			target.LastRow = firstRow + height - 1;
			target.FirstColumn = range.FirstColumn;
			target.LastColumn = range.LastColumn;
			moved.Add(target);
		}
		if (moved.Count == 0)
		{
			return;
		}
		CellRecord2 copy = new CellRecord2(this);
		copy.CopyWithRanges(record, moved);
		InnerList.Add(copy);
	}

	/// <summary>
	/// Handles only the last range, in list order, that yields a piece from SplitRangeByColumn;
	/// every branch returns after it.
	/// </summary>
	private void MoveRanges(ArrayList ranges, int start, int destination, int count)
	{
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellBounds range = (CellBounds)ranges[i];
			object part = RangeHelper.SplitRangeByColumn(range, start, count);
			if (part == null)
			{
				continue;
			}
			CellBounds piece = (CellBounds)part;
			int lastRow = piece.LastRow;
			int offset = range.FirstRow - start;
			if (offset < 0)
			{
				offset = 0;
			}
			int target = destination + offset;
			// A destination just past the piece means the copy continues the range downward.
			// Example: start 5, piece rows 5..7, destination 8 gives target 8+7-5 = 10, so the
			// range becomes rows 5..10.
			if (target == lastRow + 1)
			{
				target = target + lastRow - start;
				if (target > range.LastRow)
				{
					range.LastRow = target;
					ranges[i] = range;
				}
				return;
			}
			// When start lies outside target+1..target+count the copy is separate and is appended
			// as its own range with the piece's height; otherwise the range only grows upward to
			// the target.
			if (start < target + 1 || start > target + count)
			{
				int height = lastRow - piece.FirstRow + 1;
				CellBounds added = default(CellBounds);
				added.FirstRow = target;
				added.LastRow = target + height - 1;
				added.FirstColumn = range.FirstColumn;
				added.LastColumn = range.LastColumn;
				ranges.Add(added);
				return;
			}
			if (target < range.FirstRow)
			{
				range.FirstRow = target;
				ranges[i] = range;
			}
			return;
		}
	}

	/// <summary>
	/// Copies one row: takes the last range containing sourceRow and makes targetRow part of the
	/// record. Example: rows 3..5 with target 6 become rows 3..6.
	/// </summary>
	private void ExtendRanges(ArrayList ranges, int sourceRow, int targetRow)
	{
		for (int i = ranges.Count - 1; i >= 0; i--)
		{
			CellBounds range = (CellBounds)ranges[i];
			if (range.FirstRow > sourceRow || range.LastRow < sourceRow)
			{
				continue;
			}
			if (range.FirstRow <= targetRow && range.LastRow >= targetRow)
			{
				return;
			}
			if (range.FirstRow == targetRow + 1)
			{
				range.FirstRow--;
				ranges[i] = range;
				return;
			}
			if (range.LastRow == targetRow - 1)
			{
				range.LastRow++;
				ranges[i] = range;
				return;
			}
			// If the range holding the source row cannot grow to reach the target, any other range
			// that already holds or borders targetRow is used instead.
			for (int j = ranges.Count - 1; j >= 0; j--)
			{
				if (j == i)
				{
					continue;
				}
				CellBounds other = (CellBounds)ranges[j];
				if (other.FirstRow <= targetRow && other.LastRow >= targetRow)
				{
					return;
				}
				if (other.FirstRow == targetRow + 1)
				{
					other.FirstRow--;
					ranges[j] = other;
					return;
				}
				if (other.LastRow == targetRow - 1)
				{
					other.LastRow++;
					ranges[j] = other;
					return;
				}
			}
			// Otherwise targetRow is added as a new one-row range with the columns of the range
			// holding the source row.
			CellBounds added = default(CellBounds);
			added.FirstRow = targetRow;
			added.LastRow = targetRow;
			added.FirstColumn = range.FirstColumn;
			added.LastColumn = range.LastColumn;
			ranges.Add(added);
			return;
		}
	}

	/// <summary>
	/// Gives each of ranges[1..] its own new record with the same format and copies of every
	/// condition, and leaves the original holding only ranges[0].
	/// </summary>
	internal void SplitNode(CellRecord2 record, ArrayList ranges)
	{
		for (int i = ranges.Count - 1; i > 0; i--)
		{
			int index = AddNode();
			CellRecord2 copy = this[index];
			copy.Format = record.Format;
			copy.Ranges.Add(ranges[i]);
			for (int j = 0; j < record.GetConditionCount(); j++)
			{
				CellCondition condition = new CellCondition(copy);
				condition.CopyFrom(record.GetCondition(j), null);
				// Each copied condition takes the next counter value, so no two conditions share
				// an index.
				condition.SetIndex(Context.ConditionCounter++);
				copy.AddCondition(condition);
			}
		}
		record.Ranges.Clear();
		record.Ranges.Add(ranges[0]);
	}

	/// <summary>
	/// Same split as SplitNode, using the record's own ranges and removing each one from it as it
	/// is copied, so the original ends with only its first range.
	/// </summary>
	internal void CloneRegions(CellRecord2 record)
	{
		ArrayList ranges = record.Ranges;
		for (int i = ranges.Count - 1; i > 0; i--)
		{
			int index = AddNode();
			CellRecord2 copy = this[index];
			copy.Format = record.Format;
			CellBounds range = (CellBounds)ranges[i];
			CellBounds bounds = default(CellBounds);
			bounds.FirstRow = range.FirstRow;
			bounds.FirstColumn = range.FirstColumn;
			bounds.LastColumn = range.LastColumn;
			bounds.LastRow = range.LastRow;
			copy.Ranges.Add(bounds);
			for (int j = 0; j < record.GetConditionCount(); j++)
			{
				CellCondition condition = new CellCondition(copy);
				condition.CopyFrom(record.GetCondition(j), null);
				condition.SetIndex(Context.ConditionCounter++);
				copy.AddCondition(condition);
			}
			ranges.RemoveAt(i);
		}
		// Conditions of the original now apply to a smaller area, so their cached data is dropped;
		// the copies were built without caches.
		for (int j = 0; j < record.GetConditionCount(); j++)
		{
			record.GetCondition(j).FirstCache = null;
			record.GetCondition(j).SecondCache = null;
		}
	}

	/// <summary>
	/// Dispatches on mode; any mode other than Columns2 or Rows2 leaves the collection unchanged.
	/// </summary>
	internal void SplitAlongAxis(CellBounds bounds, int count, CellMode mode, Workbook4 workbook, bool option)
	{
		if (mode == CellMode.Columns2)
		{
			SplitByColumns(bounds, count, workbook, option);
			return;
		}
		if (mode == CellMode.Rows2)
		{
			SplitByRows(bounds, count, workbook, option);
		}
	}

	/// <summary>
	/// Rewrites each condition's formula bytes in place through ArrayLocator with the old and new
	/// anchor, then stores them back. The second formula is handled only for CellValue and Formula
	/// kinds.
	/// </summary>
	private void UpdateFormulas(CellRecord2 record, CellBounds bounds, int count, CellMode mode, Workbook4 workbook, bool option, int oldRow, int oldColumn, int newRow, int newColumn)
	{
		for (int i = 0; i < record.GetConditionCount(); i++)
		{
			CellCondition condition = record.GetCondition(i);
			if (condition.GetFirstFormula() != null)
			{
				byte[] formula = condition.GetFirstFormula();
				ArrayLocator.UpdateFormula(bounds, count, mode, workbook, option, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
				condition.SetFirstFormula(formula);
			}
			if ((condition.GetKind() == BlockKind.CellValue || condition.GetKind() == BlockKind.Formula) && condition.GetSecondFormula() != null)
			{
				byte[] formula = condition.GetSecondFormula();
				ArrayLocator.UpdateFormula(bounds, count, mode, workbook, option, formula, -1, formula.Length, oldRow, oldColumn, newRow, newColumn);
				condition.SetSecondFormula(formula);
			}
		}
	}

	/// <summary>
	/// For each record, ShiftRangesOther sorts its ranges into a before list and an after list for
	/// the shifted area.
	/// </summary>
	private void SplitByRows(CellBounds bounds, int count, Workbook4 workbook, bool option)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.Ranges == null || record.Ranges.Count == 0)
			{
				continue;
			}
			record.SortRanges();
			bool relative = record.HasRelativeReferences();
			ArrayList before = new ArrayList();
			ArrayList after = new ArrayList();
			RangeHelper.ShiftRangesOther(record.Ranges, Context.GetParent().GetSettings().IsNewFormat(), bounds, count, before, after);
			int[] topLeft = record.GetTopLeft();
			int row = topLeft[0];
			int column = topLeft[1];
			// Without relative references the anchor does not matter, so the record simply takes
			// both lists and its formulas are updated with an unchanged anchor.
			if (!relative)
			{
				record.Ranges.Clear();
				record.Ranges.AddRange(before);
				record.Ranges.AddRange(after);
				UpdateFormulas(record, bounds, count, CellMode.Rows2, workbook, option, row, column, row, column);
				continue;
			}
			record.Ranges.Clear();
			// A record whose ranges all vanished stays in the collection with an empty range list.
			if (before.Count == 0)
			{
				if (after.Count == 0)
				{
					continue;
				}
				record.Ranges.AddRange(after);
				topLeft = record.GetTopLeft();
				row = topLeft[0];
				column = topLeft[1];
				// Only shifted ranges are left, so the formulas are rebased from an anchor count
				// columns earlier.
				UpdateFormulas(record, bounds, count, CellMode.Rows2, workbook, option, row, column - count, row, column);
				continue;
			}
			record.Ranges.AddRange(before);
			UpdateFormulas(record, bounds, count, CellMode.Rows2, workbook, option, row, column, row, column);
			if (after.Count == 0)
			{
				continue;
			}
			// Ranges on both sides: a copy takes the shifted part and is inserted before the
			// original; the extra i++ skips the original that moved to i+1.
			CellRecord2 copy = new CellRecord2(this);
			copy.CopyFrom(record);
			record = copy;
			InnerList.Insert(i, record);
			record.Ranges.AddRange(after);
			topLeft = record.GetTopLeft();
			row = topLeft[0];
			column = topLeft[1];
			UpdateFormulas(record, bounds, count, CellMode.Rows2, workbook, option, row, column - count, row, column);
			i++;
		}
	}

	/// <summary>
	/// Ranges cut by the change are replaced by their pieces; records with relative references are
	/// split first so each keeps a single anchor.
	/// </summary>
	private void SplitByColumns(CellBounds bounds, int count, Workbook4 workbook, bool option)
	{
		// Count is read on every pass, so records appended by CloneRegions or SplitNode are
		// processed later in the same loop.
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.Ranges == null || record.Ranges.Count == 0)
			{
				continue;
			}
			int rangeCount = record.Ranges.Count;
			bool changed = false;
			record.SortRanges();
			if (record.IsAbsolute() || !record.HasRelativeReferences())
			{
				for (int j = 0; j < rangeCount; j++)
				{
					CellBounds range = (CellBounds)record.Ranges[j];
					ArrayList parts = RangeHelper.CutRange(workbook.GetParent().GetSettings().IsNewFormat(), bounds, count, range, out changed);
					if (!changed)
					{
						continue;
					}
					if (parts.Count == 1)
					{
						record.Ranges[j] = parts[0];
					}
					else
					{
						// Pieces are appended past rangeCount and j steps back, so the new pieces
						// are not cut again.
						record.Ranges.RemoveAt(j--);
						rangeCount--;
						record.Ranges.AddRange(parts);
					}
				}
				continue;
			}
			if (rangeCount > 1)
			{
				CloneRegions(record);
			}
			// After the splits the record holds one range; DiffRangeRight may break it further,
			// and its extra pieces become records of their own.
			CellBounds first = (CellBounds)record.Ranges[0];
			ArrayList pieces = RangeHelper.DiffRangeRight(bounds, first, out changed);
			if (changed && pieces != null && pieces.Count > 1)
			{
				SplitNode(record, pieces);
			}
			first = (CellBounds)record.Ranges[0];
			int oldRow = first.FirstRow;
			int oldColumn = first.FirstColumn;
			int newRow = oldRow;
			int newColumn = oldColumn;
			pieces = RangeHelper.CutRange(workbook.GetParent().GetSettings().IsNewFormat(), bounds, count, first, out changed);
			if (changed)
			{
				record.Ranges = pieces;
				int[] topLeft = record.GetTopLeft();
				newRow = topLeft[0];
				newColumn = topLeft[1];
			}
			// The formulas are moved from the anchor before the cut to the top-left after it.
			UpdateFormulas(record, bounds, count, CellMode.Columns2, workbook, option, oldRow, oldColumn, newRow, newColumn);
		}
	}

	/// <summary>
	/// Grows or shifts each range for count rows inserted or removed at start, dropping ranges that
	/// vanish and records left with none, then adjusts the formulas by the move of the top row.
	/// </summary>
	internal void StretchRight(int start, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.Ranges == null || record.Ranges.Count == 0)
			{
				continue;
			}
			record.SortRanges();
			if (record.Ranges.Count > 1 && record.HasRelativeReferences())
			{
				CloneRegions(record);
			}
			CellBounds first = (CellBounds)record.Ranges[0];
			int oldRow = first.FirstRow;
			// Walking backward keeps RemoveAt from skipping the next range.
			for (int j = record.GetRangeCount() - 1; j >= 0; j--)
			{
				CellBounds range = (CellBounds)record.Ranges[j];
				bool removed = false;
				// Rows inserted right below a range join it. Example: rows 2..4 with start 5 and
				// count 3 become rows 2..7.
				if (count > 0 && start == range.LastRow + 1)
				{
					range.LastRow = start + count - 1;
				}
				else
				{
					range = RangeHelper.MoveRangeStart(range, start, count, ref removed);
				}
				if (removed)
				{
					record.Ranges.RemoveAt(j);
				}
				else
				{
					record.Ranges[j] = range;
				}
			}
			if (record.GetRangeCount() == 0)
			{
				RemoveAt(i);
				i--;
				continue;
			}
			int[] topLeft = record.GetTopLeft();
			int newRow = topLeft[0];
			// The second formula is processed only when a first formula exists.
			foreach (CellCondition condition in record.GetConditions())
			{
				byte[] formula = condition.GetFirstFormula();
				if (formula == null)
				{
					continue;
				}
				ArrayLocator.StretchFormulaRight(Context, true, start, count, oldRow, newRow, -1, formula.Length - 1, formula);
				condition.SetFirstFormula(formula);
				if (condition.GetSecondFormula() != null)
				{
					formula = condition.GetSecondFormula();
					ArrayLocator.StretchFormulaRight(Context, true, start, count, oldRow, newRow, -1, formula.Length - 1, formula);
					condition.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Column version of StretchRight; here the second formula is processed even when the first is
	/// null.
	/// </summary>
	internal void StretchDown(int start, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.Ranges == null || record.Ranges.Count == 0)
			{
				continue;
			}
			record.SortRanges();
			if (record.Ranges.Count > 1 && record.HasRelativeReferences())
			{
				CloneRegions(record);
			}
			CellBounds first = (CellBounds)record.Ranges[0];
			int oldColumn = first.FirstColumn;
			for (int j = record.GetRangeCount() - 1; j >= 0; j--)
			{
				CellBounds range = (CellBounds)record.Ranges[j];
				bool removed = false;
				if (count > 0 && start == range.LastColumn + 1)
				{
					range.LastColumn = start + count - 1;
				}
				else
				{
					range = RangeHelper.MoveRangeEnd(range, start, count, ref removed);
				}
				if (removed)
				{
					record.Ranges.RemoveAt(j);
				}
				else
				{
					record.Ranges[j] = range;
				}
			}
			if (record.GetRangeCount() == 0)
			{
				RemoveAt(i);
				i--;
				continue;
			}
			int[] topLeft = record.GetTopLeft();
			int newColumn = topLeft[1];
			foreach (CellCondition condition in record.GetConditions())
			{
				byte[] formula = condition.GetFirstFormula();
				if (formula != null)
				{
					ArrayLocator.StretchFormulaDown(Context, true, start, count, oldColumn, newColumn, -1, formula.Length - 1, formula);
					condition.SetFirstFormula(formula);
				}
				if (condition.GetSecondFormula() != null)
				{
					formula = condition.GetSecondFormula();
					ArrayLocator.StretchFormulaDown(Context, true, start, count, oldColumn, newColumn, -1, formula.Length - 1, formula);
					condition.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Removes records without ranges, null conditions and conditions whose parsed formulas are
	/// missing, then removes records left with no conditions.
	/// </summary>
	internal bool CollapseEmptyNodes()
	{
		for (int i = 0; i < Count; i++)
		{
			CellRecord2 record = this[i];
			if (record.GetRangeCount() == 0)
			{
				RemoveAt(i--);
				continue;
			}
			for (int j = 0; j < record.GetConditionCount(); j++)
			{
				CellCondition condition = record.GetCondition(j);
				if (condition == null)
				{
					record.RemoveCondition(j--);
					continue;
				}
				switch (condition.GetState())
				{
				case ConditionState.Unparsed:
				case ConditionState.Changed:
					// After parsing, a condition goes when its first formula is null, or when it
					// has operator 0, kind CellValue or Formula and no second formula.
					condition.Parse();
					if (condition.GetFirstFormula() == null)
					{
						record.RemoveCondition(j--);
					}
					else if (condition.Operator == 0 && (condition.Kind == BlockKind.CellValue || condition.Kind == BlockKind.Formula) && condition.GetSecondFormula() == null)
					{
						record.RemoveCondition(j--);
					}
					break;
				case ConditionState.Parsed:
				case ConditionState.Cached:
				case ConditionState.Failed:
					break;
				// Any other state restores the condition from its stored snapshot.
				default:
					condition.Restore(condition.GetSnapshot());
					break;
				}
			}
			if (record.GetConditionCount() == 0)
			{
				RemoveAt(i--);
			}
		}
		// The result is true on every path.
		return true;
	}

	/// <summary>
	/// True when neither axis is reversed; a single cell passes.
	/// </summary>
	private static bool IsValidBounds(CellBounds bounds)
	{
		return bounds.FirstRow <= bounds.LastRow && bounds.FirstColumn <= bounds.LastColumn;
	}

	internal void ResetNodes()
	{
		if (Count <= 0)
		{
			return;
		}
		for (int i = 0; i < Count; i++)
		{
			this[i].Reset();
		}
	}

	/// <summary>
	/// Each of these checks stops at the first matching record and gives false on an empty
	/// collection.
	/// </summary>
	internal bool HasDirtyNode()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			if (this[i].IsDirty())
			{
				return true;
			}
		}
		return false;
	}

	internal bool HasEmptyNode()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			if (this[i].IsEmpty())
			{
				return true;
			}
		}
		return false;
	}

	internal bool HasLockedNode()
	{
		if (Count <= 0)
		{
			return false;
		}
		for (int i = 0; i < Count; i++)
		{
			if (this[i].IsLocked())
			{
				return true;
			}
		}
		return false;
	}
}
