/*
 * Keeps an ordered list of Row2 entries, each pairing cell ranges with condition entries, and
 * rewrites those ranges when cells are copied, inserted or removed. Structural edits sort an
 * entry's ranges and, when the entry says it requires a split, break it into entries holding one
 * range each, then move its formulas to the new anchor through ArrayCalculationEngine. Every
 * condition cloned during a split gets a fresh id from Owner.ConditionIdCounter, so that counter
 * is shared state across all entries of the sheet. RemoveInvalid prunes entries left without
 * ranges or usable conditions.
 */
using System.Collections;

internal class Row2Collection : CollectionBase
{
    /// <summary>
    /// Sheet this collection belongs to; its ConditionIdCounter hands out ids for conditions cloned
    /// by SplitByRanges and SplitItem, and CopyFrom overwrites it with the source sheet's counter.
    /// </summary>
    internal SheetContext3 Owner;

    internal Row2Collection(SheetContext3 owner)
	{
		Owner = owner;
	}

	public Row2 this[int index]
	{
		get
		{
			return (Row2)InnerList[index];
		}
	}

	/// <summary>
	/// Entries whose own RemoveRange returns true are dropped; the post-decrement makes the loop
	/// re-examine the slot that the following entry slides into.
	/// </summary>
	public void RemoveRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.RemoveRange(firstRow, firstColumn, lastRow, lastColumn))
			{
				InnerList.RemoveAt(index--);
			}
		}
	}

	/// <summary>
	/// Appends copies after any existing entries, without clearing first; the id counter is taken
	/// from the source before copying so later splits continue past the source's ids.
	/// </summary>
	public void CopyFrom(Row2Collection source)
	{
		Owner.ConditionIdCounter = source.Owner.ConditionIdCounter;
		for (int index = 0; index < source.Count; index++)
		{
			Row2 item = new Row2(this);
			item.CopyFrom(source[index], (CopyContext)null);
			InnerList.Add(item);
		}
	}

	internal void CopyFrom(Row2Collection source, CopyContext context)
	{
		Owner.ConditionIdCounter = source.Owner.ConditionIdCounter;
		for (int index = 0; index < source.Count; index++)
		{
			Row2 item = new Row2(this);
			item.CopyFrom(source[index], context);
			InnerList.Add(item);
		}
	}

	/// <summary>
	/// When skip is true nothing is copied. Each range is clipped to sourceRange and moved by the
	/// offset between the two range origins. Example: range rows 2..5, cols 1..3, sourceRange
	/// starting at (3,0), destination at (20,10): the clip is rows 3..5, cols 1..3 and the target
	/// becomes rows 20..22, cols 11..13.
	/// </summary>
	internal void CopyRange(Row2Collection source, CellRange sourceRange, CellRange destinationRange, CopyContext context, bool skip)
	{
		if (skip)
		{
			return;
		}
		for (int index = 0; index < source.Count; index++)
		{
			Row2 item = source[index];
			// Read once, so the pass covers only the ranges present when it starts, even when
			// merging writes back into this same list.
			int rangeCount = item.Ranges.Count;
			for (int i = 0; i < rangeCount; i++)
			{
				CellRange range = (CellRange)item.Ranges[i];
				object intersection = RangeHelper.IntersectOrNull(range, sourceRange);
				if (intersection == null)
				{
					continue;
				}
				range = (CellRange)intersection;
				CellRange target = new CellRange();
				target.FirstRow = range.FirstRow - sourceRange.FirstRow + destinationRange.FirstRow;
				target.FirstColumn = range.FirstColumn - sourceRange.FirstColumn + destinationRange.FirstColumn;
				target.LastRow = range.LastRow - range.FirstRow + target.FirstRow;
				target.LastColumn = range.LastColumn - range.FirstColumn + target.FirstColumn;
				// From another collection, each clipped piece becomes a new entry here; within the
				// same collection the target is merged into the item's own range list instead.
				if (source != this)
				{
					Row2 copy = new Row2(this);
					copy.CopyFrom(item, target);
					InnerList.Add(copy);
				}
				else
				{
					RangeHelper.MergeIntoList(item.Ranges, target);
				}
			}
		}
	}

	/// <summary>
	/// Returns the new entry's index, which the split methods use as this[AddNew()].
	/// </summary>
	public int AddNew()
	{
		InnerList.Add(new Row2(this));
		return Count - 1;
	}

	internal int Add(Row2 item)
	{
		InnerList.Add(item);
		return Count - 1;
	}

	/// <summary>
	/// Finds the first entry with a range containing (sourceRow, sourceColumn) and makes that entry
	/// cover (row, column). A single-row range grows by one column, and a single-column range grows
	/// by one row, when the cell touches its end. If the cell is already covered, nothing changes.
	/// Otherwise a one-cell range is put at the front. Example: a range on row 4, cols 2..5, and
	/// cell (4,6) gives cols 2..6.
	/// </summary>
	internal void ExtendToCell(int sourceRow, int sourceColumn, int row, int column)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			foreach (CellRange range in item.Ranges)
			{
				if (sourceRow < range.FirstRow || sourceRow > range.LastRow || sourceColumn < range.FirstColumn || sourceColumn > range.LastColumn)
				{
					continue;
				}
				// Every change below is followed by return, so the enclosing foreach never resumes
				// after its list has been modified.
				for (int i = item.RangeCount() - 1; i >= 0; i--)
				{
					CellRange target = (CellRange)item.Ranges[i];
					if (row >= target.FirstRow && row <= target.LastRow)
					{
						if (column >= target.FirstColumn && column <= target.LastColumn)
						{
							return;
						}
						if (target.FirstRow == target.LastRow)
						{
							if (column == target.FirstColumn - 1)
							{
								target.FirstColumn = target.FirstColumn - 1;
								item.Ranges[i] = target;
								return;
							}
							if (column == target.LastColumn + 1)
							{
								target.LastColumn = target.LastColumn + 1;
								item.Ranges[i] = target;
								return;
							}
						}
					}
					// This test does not require row to lie inside the range; it only looks for a
					// single-column range in the same column whose top or bottom is directly next
					// to row.
					if (target.FirstColumn == target.LastColumn && column == target.FirstColumn)
					{
						if (row == target.FirstRow - 1)
						{
							target.FirstRow = target.FirstRow - 1;
							item.Ranges[i] = target;
							return;
						}
						if (row == target.LastRow + 1)
						{
							target.LastRow = target.LastRow + 1;
							item.Ranges[i] = target;
							return;
						}
					}
				}
				CellRange cell = new CellRange();
				cell.FirstRow = row;
				cell.FirstColumn = column;
				cell.LastRow = row;
				cell.LastColumn = column;
				item.Ranges.Insert(0, cell);
				return;
			}
		}
	}

	/// <summary>
	/// Three paths. From another collection, each source entry may yield one new entry. Within this
	/// collection, multi-row copies go to CopyRowsInPlace and single-row copies go to
	/// CopyRowInPlace.
	/// </summary>
	internal void CopyRows(Row2Collection source, int sourceRow, int destinationRow, int rowCount)
	{
		if (source != this)
		{
			for (int index = 0; index < source.Count; index++)
			{
				CopyRows(source[index], sourceRow, destinationRow, rowCount);
			}
			return;
		}
		if (rowCount != 1)
		{
			for (int index = 0; index < Count; index++)
			{
				CopyRowsInPlace(this[index].Ranges, sourceRow, destinationRow, rowCount);
			}
			return;
		}
		for (int index = 0; index < Count; index++)
		{
			CopyRowInPlace(this[index].Ranges, sourceRow, destinationRow);
		}
	}

	/// <summary>
	/// Builds one new entry holding a copy of every range that CutRows does not reject. Each copy
	/// keeps its columns, starts at destinationRow plus the range's offset below sourceRow (clamped
	/// at 0), and keeps the cut's height. Example: range rows 5..9 with sourceRow 3 gives offset 2;
	/// with destinationRow 20 and a cut of rows 5..9, the copy covers rows 22..26.
	/// </summary>
	private void CopyRows(Row2 item, int sourceRow, int destinationRow, int rowCount)
	{
		ArrayList ranges = item.Ranges;
		ArrayList copied = new ArrayList();
		for (int index = ranges.Count - 1; index >= 0; index--)
		{
			CellRange range = (CellRange)ranges[index];
			object cut = RangeHelper.CutRows(range, sourceRow, rowCount);
			if (cut == null)
			{
				continue;
			}
			CellRange cutRange = (CellRange)cut;
			int offset = range.FirstRow - sourceRow;
			if (offset < 0)
			{
				offset = 0;
			}
			int firstRow = destinationRow + offset;
			int height = cutRange.LastRow - cutRange.FirstRow + 1;
			CellRange target = new CellRange();
			target.FirstRow = firstRow;
			target.LastRow = firstRow + height - 1;
			target.FirstColumn = range.FirstColumn;
			target.LastColumn = range.LastColumn;
			copied.Add(target);
		}
		// No entry is added when no range overlapped the copied rows.
		if (copied.Count != 0)
		{
			Row2 copy = new Row2(this);
			copy.CopyFrom(item, copied);
			InnerList.Add(copy);
		}
	}

	/// <summary>
	/// Only the last range (scanning backwards) with a non-null cut is handled, then the method
	/// returns. If the destination starts right after the cut, that range is stretched down.
	/// Example: sourceRow 5, a cut ending at row 7 and destinationRow 8 give row = 8 + 7 − 5 = 10,
	/// so LastRow becomes 10.
	/// </summary>
	private void CopyRowsInPlace(ArrayList ranges, int sourceRow, int destinationRow, int rowCount)
	{
		for (int index = ranges.Count - 1; index >= 0; index--)
		{
			CellRange range = (CellRange)ranges[index];
			object cut = RangeHelper.CutRows(range, sourceRow, rowCount);
			if (cut == null)
			{
				continue;
			}
			CellRange cutRange = (CellRange)cut;
			int cutLastRow = cutRange.LastRow;
			int offset = range.FirstRow - sourceRow;
			if (offset < 0)
			{
				offset = 0;
			}
			int row = destinationRow + offset;
			if (row == cutLastRow + 1)
			{
				row = row + cutLastRow - sourceRow;
				if (row > range.LastRow)
				{
					range.LastRow = row;
					ranges[index] = range;
				}
				return;
			}
			// When sourceRow is outside rows row+1..row+rowCount, the copy becomes a separate
			// range of the cut's height; otherwise the existing range is only stretched up to row.
			if (sourceRow < row + 1 || sourceRow > row + rowCount)
			{
				int height = cutLastRow - cutRange.FirstRow + 1;
				CellRange target = new CellRange();
				target.FirstRow = row;
				target.LastRow = row + height - 1;
				target.FirstColumn = range.FirstColumn;
				target.LastColumn = range.LastColumn;
				ranges.Add(target);
				return;
			}
			if (row < range.FirstRow)
			{
				range.FirstRow = row;
				ranges[index] = range;
			}
			return;
		}
	}

	/// <summary>
	/// Handles the last range containing sourceRow. Nothing happens if that range already covers
	/// destinationRow, and it grows by one row if destinationRow touches its top or bottom.
	/// Otherwise the other ranges are checked the same way, looking at rows only. If none
	/// qualifies, a one-row range with the source range's columns is appended.
	/// </summary>
	private void CopyRowInPlace(ArrayList ranges, int sourceRow, int destinationRow)
	{
		for (int index = ranges.Count - 1; index >= 0; index--)
		{
			CellRange range = (CellRange)ranges[index];
			if (range.FirstRow > sourceRow || range.LastRow < sourceRow)
			{
				continue;
			}
			if (range.FirstRow <= destinationRow && range.LastRow >= destinationRow)
			{
				return;
			}
			if (range.FirstRow == destinationRow + 1)
			{
				range.FirstRow = range.FirstRow - 1;
				ranges[index] = range;
				return;
			}
			if (range.LastRow == destinationRow - 1)
			{
				range.LastRow = range.LastRow + 1;
				ranges[index] = range;
				return;
			}
			for (int other = ranges.Count - 1; other >= 0; other--)
			{
				if (other == index)
				{
					continue;
				}
				CellRange neighbour = (CellRange)ranges[other];
				if (neighbour.FirstRow <= destinationRow && neighbour.LastRow >= destinationRow)
				{
					return;
				}
				if (neighbour.FirstRow == destinationRow + 1)
				{
					neighbour.FirstRow = neighbour.FirstRow - 1;
					ranges[other] = neighbour;
					return;
				}
				if (neighbour.LastRow == destinationRow - 1)
				{
					neighbour.LastRow = neighbour.LastRow + 1;
					ranges[other] = neighbour;
					return;
				}
			}
			CellRange target = new CellRange();
			target.FirstRow = destinationRow;
			target.LastRow = destinationRow;
			target.FirstColumn = range.FirstColumn;
			target.LastColumn = range.LastColumn;
			ranges.Add(target);
			return;
		}
	}

	/// <summary>
	/// Moves every range after the first into its own new entry, created with AddNew and given the
	/// same Settings and clones of all conditions with fresh ids. The original entry keeps only
	/// ranges[0], so the list must hold at least one range.
	/// </summary>
	internal void SplitByRanges(Row2 item, ArrayList ranges)
	{
		for (int index = ranges.Count - 1; index > 0; index--)
		{
			Row2 copy = this[AddNew()];
			copy.Settings = item.Settings;
			copy.Ranges.Add(ranges[index]);
			for (int i = 0; i < item.ConditionCount(); i++)
			{
				ConditionEntry condition = new ConditionEntry(copy);
				condition.CopyFrom(item.GetCondition(i), (CopyContext)null);
				condition.SetId(Owner.ConditionIdCounter++);
				copy.AddCondition(condition);
			}
		}
		item.Ranges.Clear();
		item.Ranges.Add(ranges[0]);
	}

	/// <summary>
	/// Same split as SplitByRanges, but it takes the item's own ranges, copies each range field by
	/// field and removes it from the item as it goes. It then clears both formula caches on the
	/// conditions the item keeps.
	/// </summary>
	internal void SplitItem(Row2 item)
	{
		ArrayList ranges = item.Ranges;
		for (int index = ranges.Count - 1; index > 0; index--)
		{
			Row2 copy = this[AddNew()];
			copy.Settings = item.Settings;
			CellRange range = (CellRange)ranges[index];
			CellRange single = new CellRange();
			single.FirstRow = range.FirstRow;
			single.FirstColumn = range.FirstColumn;
			single.LastColumn = range.LastColumn;
			single.LastRow = range.LastRow;
			copy.Ranges.Add(single);
			for (int i = 0; i < item.ConditionCount(); i++)
			{
				ConditionEntry condition = new ConditionEntry(copy);
				condition.CopyFrom(item.GetCondition(i), (CopyContext)null);
				condition.SetId(Owner.ConditionIdCounter++);
				copy.AddCondition(condition);
			}
			ranges.RemoveAt(index);
		}
		for (int i = 0; i < item.ConditionCount(); i++)
		{
			item.GetCondition(i).FirstFormulaCache = null;
			item.GetCondition(i).SecondFormulaCache = null;
		}
	}

	/// <summary>
	/// Only Up and Left are handled; any other direction leaves the entries unchanged.
	/// </summary>
	internal void RemoveCells(CellRange range, int count, Direction direction, SheetContext3 sheet, bool option)
	{
		if (direction == Direction.Up)
		{
			RemoveCellsShiftUp(range, count, sheet, option);
			return;
		}
		if (direction == Direction.Left)
		{
			RemoveCellsShiftLeft(range, count, sheet, option);
		}
	}

	/// <summary>
	/// Edits each formula byte array in place through ShiftFormula and stores it back. The second
	/// formula is visited only for Between and NotBetween operators. The four trailing ints are
	/// passed through unchanged as anchor coordinates.
	/// </summary>
	private void ShiftConditionFormulas(Row2 item, CellRange range, int count, Direction direction, SheetContext3 sheet, bool option, int row1, int column1, int row2, int column2)
	{
		for (int index = 0; index < item.ConditionCount(); index++)
		{
			ConditionEntry condition = item.GetCondition(index);
			byte[] formula = condition.GetFirstFormula();
			if (formula != null)
			{
				ArrayCalculationEngine.ShiftFormula(range, count, direction, sheet, option, formula, -1, formula.Length, row1, column1, row2, column2);
				condition.SetFirstFormula(formula);
			}
			if (condition.GetOperator() == CellKind.Between || condition.GetOperator() == CellKind.NotBetween)
			{
				formula = condition.GetSecondFormula();
				if (formula != null)
				{
					ArrayCalculationEngine.ShiftFormula(range, count, direction, sheet, option, formula, -1, formula.Length, row1, column1, row2, column2);
					condition.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Splits each entry's ranges into kept and moved lists for a left shift. If no split is
	/// required, the entry keeps both lists and shifts formulas about its previous top-left.
	/// Otherwise the kept ranges stay on the entry, and moved ranges go to the entry itself when
	/// nothing is kept, or else to a copy.
	/// </summary>
	private void RemoveCellsShiftLeft(CellRange range, int count, SheetContext3 sheet, bool option)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.Ranges == null || item.Ranges.Count == 0)
			{
				continue;
			}
			item.SortRanges();
			bool requiresSplit = item.RequiresSplit();
			ArrayList kept = new ArrayList();
			ArrayList moved = new ArrayList();
			RangeHelper.SplitEachRangeUpper(item.Ranges, Owner.GetWorkbook().GetSettings().IsLargeGrid(), range, count, kept, moved);
			// Read before the ranges are replaced, so this is the anchor the entry had before the
			// removal.
			int[] topLeft = item.GetTopLeft();
			int row = topLeft[0];
			int column = topLeft[1];
			if (!requiresSplit)
			{
				item.Ranges.Clear();
				item.Ranges.AddRange(kept);
				item.Ranges.AddRange(moved);
				ShiftConditionFormulas(item, range, count, Direction.Left, sheet, option, row, column, row, column);
				continue;
			}
			item.Ranges.Clear();
			if (kept.Count == 0)
			{
				if (moved.Count != 0)
				{
					item.Ranges.AddRange(moved);
					topLeft = item.GetTopLeft();
					row = topLeft[0];
					column = topLeft[1];
					ShiftConditionFormulas(item, range, count, Direction.Left, sheet, option, row, column - count, row, column);
				}
				continue;
			}
			item.Ranges.AddRange(kept);
			ShiftConditionFormulas(item, range, count, Direction.Left, sheet, option, row, column, row, column);
			if (moved.Count != 0)
			{
				Row2 copy = new Row2(this);
				copy.CopyFrom(item);
				item = copy;
				// The copy is inserted before the original, pushing it one slot on; index++
				// together with the loop step skips both of them.
				InnerList.Insert(index, item);
				item.Ranges.AddRange(moved);
				topLeft = item.GetTopLeft();
				row = topLeft[0];
				column = topLeft[1];
				ShiftConditionFormulas(item, range, count, Direction.Left, sheet, option, row, column - count, row, column);
				index++;
			}
		}
	}

	/// <summary>
	/// Entries that are formula-free or do not require a split just have each range replaced by
	/// ExcludeRange's pieces, with formulas left alone. All other entries are split down to one
	/// range, split again by columns when the removed area cuts through it, and then shifted. Their
	/// formulas move from the old top-left to the new one.
	/// </summary>
	private void RemoveCellsShiftUp(CellRange range, int count, SheetContext3 sheet, bool option)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.Ranges == null || item.Ranges.Count == 0)
			{
				continue;
			}
			int rangeCount = item.Ranges.Count;
			bool changed = false;
			item.SortRanges();
			if (item.IsFormulaFree() || !item.RequiresSplit())
			{
				for (int i = 0; i < rangeCount; i++)
				{
					CellRange current = (CellRange)item.Ranges[i];
					ArrayList remaining = RangeHelper.ExcludeRange(sheet.GetWorkbook().GetSettings().IsLargeGrid(), range, count, current, out changed);
					if (!changed)
					{
						continue;
					}
					// Zero or several pieces replace the range: it is removed and the pieces are
					// appended, and rangeCount is reduced so the appended pieces are not processed
					// again.
					if (remaining.Count != 1)
					{
						item.Ranges.RemoveAt(i--);
						rangeCount--;
						item.Ranges.AddRange(remaining);
					}
					else
					{
						item.Ranges[i] = remaining[0];
					}
				}
				continue;
			}
			if (rangeCount > 1)
			{
				// Entries created by splitting are appended to this collection, and because Count
				// is re-read each pass they get their own turn later in the same loop.
				SplitItem(item);
			}
			CellRange first = (CellRange)item.Ranges[0];
			ArrayList parts = RangeHelper.SubtractRangeByColumns(range, first, out changed);
			if (changed && parts != null && parts.Count > 1)
			{
				SplitByRanges(item, parts);
			}
			first = (CellRange)item.Ranges[0];
			int row = first.FirstRow;
			int column = first.FirstColumn;
			int newRow = row;
			int newColumn = column;
			parts = RangeHelper.ExcludeRange(sheet.GetWorkbook().GetSettings().IsLargeGrid(), range, count, first, out changed);
			if (changed)
			{
				item.Ranges = parts;
				int[] topLeft = item.GetTopLeft();
				newRow = topLeft[0];
				newColumn = topLeft[1];
			}
			for (int i = 0; i < item.ConditionCount(); i++)
			{
				ConditionEntry condition = item.GetCondition(i);
				byte[] formula = condition.GetFirstFormula();
				if (formula != null)
				{
					ArrayCalculationEngine.ShiftFormula(range, count, Direction.Up, sheet, option, formula, -1, formula.Length, row, column, newRow, newColumn);
					condition.SetFirstFormula(formula);
				}
				if (condition.GetOperator() == CellKind.Between || condition.GetOperator() == CellKind.NotBetween)
				{
					formula = condition.GetSecondFormula();
					if (formula != null)
					{
						ArrayCalculationEngine.ShiftFormula(range, count, Direction.Up, sheet, option, formula, -1, formula.Length, row, column, newRow, newColumn);
						condition.SetSecondFormula(formula);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each entry, ranges are sorted and split if required. A range ending directly above the
	/// insertion row grows to cover the inserted rows. Example: rows 2..4 with row 5 and count 3
	/// become rows 2..7. Other ranges go through ResizeRows, which may flag them for removal.
	/// Formulas are then moved from the old first row to the new top row.
	/// </summary>
	internal void InsertRows(int row, int count)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.Ranges == null || item.Ranges.Count == 0)
			{
				continue;
			}
			item.SortRanges();
			if (item.Ranges.Count > 1 && item.RequiresSplit())
			{
				SplitItem(item);
			}
			CellRange first = (CellRange)item.Ranges[0];
			// Captured before any resize, so it holds the anchor row the formulas were written
			// against.
			int firstRow = first.FirstRow;
			// Walked backwards so RemoveAt does not shift ranges that have not been visited yet.
			for (int i = item.RangeCount() - 1; i >= 0; i--)
			{
				CellRange range = (CellRange)item.Ranges[i];
				bool removed = false;
				// With zero or negative count, the growth case is skipped and ResizeRows handles
				// the range.
				if (count > 0 && row == range.LastRow + 1)
				{
					range.LastRow = row + count - 1;
				}
				else
				{
					range = RangeHelper.ResizeRows(range, row, count, ref removed);
				}
				if (removed)
				{
					item.Ranges.RemoveAt(i);
				}
				else
				{
					item.Ranges[i] = range;
				}
			}
			// An entry whose ranges were all removed is dropped, and index is stepped back to
			// revisit the slot.
			if (item.RangeCount() == 0)
			{
				RemoveAt(index);
				index--;
				continue;
			}
			int[] topLeft = item.GetTopLeft();
			int topRow = topLeft[0];
			foreach (ConditionEntry condition in item.GetConditions())
			{
				byte[] formula = condition.GetFirstFormula();
				if (formula == null)
				{
					continue;
				}
				ArrayCalculationEngine.InsertRowsInFormula(Owner, true, row, count, firstRow, topRow, -1, formula.Length - 1, formula);
				condition.SetFirstFormula(formula);
				// Here the second formula is visited only when a first formula exists.
				if (condition.GetSecondFormula() != null)
				{
					formula = condition.GetSecondFormula();
					ArrayCalculationEngine.InsertRowsInFormula(Owner, true, row, count, firstRow, topRow, -1, formula.Length - 1, formula);
					condition.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Column counterpart of InsertRows. Example: a range ending at column 4, with column 5 and
	/// count 2, grows to column 6. Unlike InsertRows, the second formula is shifted even when the
	/// first is null.
	/// </summary>
	internal void InsertColumns(int column, int count)
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.Ranges == null || item.Ranges.Count == 0)
			{
				continue;
			}
			item.SortRanges();
			if (item.Ranges.Count > 1 && item.RequiresSplit())
			{
				SplitItem(item);
			}
			CellRange first = (CellRange)item.Ranges[0];
			int firstColumn = first.FirstColumn;
			for (int i = item.RangeCount() - 1; i >= 0; i--)
			{
				CellRange range = (CellRange)item.Ranges[i];
				bool removed = false;
				if (count > 0 && column == range.LastColumn + 1)
				{
					range.LastColumn = column + count - 1;
				}
				else
				{
					range = RangeHelper.ResizeColumns(range, column, count, ref removed);
				}
				if (removed)
				{
					item.Ranges.RemoveAt(i);
				}
				else
				{
					item.Ranges[i] = range;
				}
			}
			if (item.RangeCount() == 0)
			{
				RemoveAt(index);
				index--;
				continue;
			}
			int[] topLeft = item.GetTopLeft();
			int leftColumn = topLeft[1];
			foreach (ConditionEntry condition in item.GetConditions())
			{
				byte[] formula = condition.GetFirstFormula();
				if (formula != null)
				{
					ArrayCalculationEngine.InsertColumnsInFormula(Owner, true, column, count, firstColumn, leftColumn, -1, formula.Length - 1, formula);
					condition.SetFirstFormula(formula);
				}
				if (condition.GetSecondFormula() != null)
				{
					formula = condition.GetSecondFormula();
					ArrayCalculationEngine.InsertColumnsInFormula(Owner, true, column, count, firstColumn, leftColumn, -1, formula.Length - 1, formula);
					condition.SetSecondFormula(formula);
				}
			}
		}
	}

	/// <summary>
	/// Drops entries with no ranges, removes null conditions, and for CellValue and Expression
	/// rules prepares each condition and removes it if the first formula is missing. It also
	/// removes a condition whose type is 0 with a Between or NotBetween operator and no second
	/// formula. Color scale, data bar and icon set conditions are left untouched, and other rule
	/// types have their rule re-applied. Entries left with no conditions are removed. The method
	/// returns true in every case.
	/// </summary>
	internal bool RemoveInvalid()
	{
		for (int index = 0; index < Count; index++)
		{
			Row2 item = this[index];
			if (item.RangeCount() == 0)
			{
				RemoveAt(index--);
				continue;
			}
			for (int i = 0; i < item.ConditionCount(); i++)
			{
				ConditionEntry condition = item.GetCondition(i);
				if (condition == null)
				{
					item.RemoveConditionAt(i--);
					continue;
				}
				switch (condition.GetRuleType())
				{
				case CellKind3.CellValue:
				case CellKind3.Expression:
					condition.Prepare();
					if (condition.GetFirstFormula() == null)
					{
						item.RemoveConditionAt(i--);
					}
					else if (condition.ConditionType == 0 && (condition.OperatorType == CellKind.Between || condition.OperatorType == CellKind.NotBetween) && condition.GetSecondFormula() == null)
					{
						item.RemoveConditionAt(i--);
					}
					break;
				case CellKind3.ColorScale:
				case CellKind3.DataBar:
				case CellKind3.IconSet:
					break;
				default:
					condition.SetRule(condition.GetRule());
					break;
				}
			}
			if (item.ConditionCount() == 0)
			{
				RemoveAt(index--);
			}
		}
		return true;
	}

	/// <summary>
	/// True when the first row and column do not exceed the last ones, so a single cell counts as
	/// valid.
	/// </summary>
	private static bool IsValidRange(CellRange range)
	{
		return range.FirstRow <= range.LastRow && range.FirstColumn <= range.LastColumn;
	}

	internal void UpdateAll()
	{
		for (int index = 0; index < Count; index++)
		{
			this[index].Update();
		}
	}

	/// <summary>
	/// Stops at the first entry that reports true; an empty collection gives false. The two methods
	/// below follow the same pattern.
	/// </summary>
	internal bool AnyUsesExtendedFeatures()
	{
		for (int index = 0; index < Count; index++)
		{
			if (this[index].UsesExtendedFeatures())
			{
				return true;
			}
		}
		return false;
	}

	internal bool AnyUsesExtendedStyles()
	{
		for (int index = 0; index < Count; index++)
		{
			if (this[index].UsesExtendedStyles())
			{
				return true;
			}
		}
		return false;
	}

	internal bool AnyUsesExtendedRules()
	{
		for (int index = 0; index < Count; index++)
		{
			if (this[index].UsesExtendedRules())
			{
				return true;
			}
		}
		return false;
	}
}
