/*
 * Keeps a sheet's sprᴞ row objects in InnerList, ordered by ascending qpl, and finds, creates,
 * removes, shifts, trims and copies them along with the EvaluationContext items they hold. Lookups
 * by qpl use binary search. Access by a flat index, counted across all rows in list order, goes
 * through a cached position held in CursorRow, CursorBlock and CursorOffset: ᜉ and ᜅ walk forward
 * or backward from it, and ᜊ rebuilds it from the start. CellCount is a running total that the
 * insert, remove and splice paths adjust by hand. Bulk row and column edits usually reset the
 * cache with ᜈ first, then change qpl values and let each item adjust itself.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class RowCollection : CollectionBase
{
	/// <summary>
	/// Owning sheet. Its our() and ᜢ() results are passed to each new sprᴞ, and bulk edits reach
	/// shared sheet structures through it.
	/// </summary>
	internal CellRange2 Sheet;

	/// <summary>
	/// Upper bound for the flat indexes used by ᜊ, ᜉ, ᜅ and ᜄ. Any index at or above it is
	/// rejected, so each path that adds or drops items or rows must keep it in step.
	/// </summary>
	internal int CellCount;

	/// <summary>
	/// Flat index last resolved by ᜊ, ᜉ or ᜅ, or -1 when nothing is cached. Inserting or removing
	/// an item before this spot changes the flat index of the cached item, so it must shift with
	/// it.
	/// </summary>
	internal int CursorRow = -1;

	/// <summary>
	/// List position of the row that holds the cached item. When a row is inserted at or before it,
	/// it must be incremented so it keeps naming the same row object.
	/// </summary>
	internal int CursorBlock = -1;

	/// <summary>
	/// Position of the cached item within the row at CursorBlock, as passed to that row's ᜉ.
	/// </summary>
	internal int CursorOffset = -1;

	/// <summary>
	/// The collection starts empty with no cached position. The capacity only presizes the base
	/// list.
	/// </summary>
	internal RowCollection(CellRange2 sheet, double height, int capacity)
		: base(capacity)
	{
		Sheet = sheet;
	}

	/// <summary>
	/// Gives every row the same two settings. The height is cast to ushort, so any fraction is
	/// dropped.
	/// </summary>
	internal void ᜀ(double height, bool flag)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			sprᴞ row = ᜆ(i);
			row.ᜀ((ushort)height);
			row.ᜂ(flag);
		}
	}

	/// <summary>
	/// Positional access. An index outside 0..Count-1 throws from the ArrayList indexer.
	/// </summary>
	public sprᴞ ᜆ(int index)
	{
		return (sprᴞ)InnerList[index];
	}

	/// <summary>
	/// Returns the row whose qpl equals rowIndex, or creates one at the insertion point reported by
	/// ᜀ(int, out int), so the order is kept. A negative rowIndex throws ArgumentException. After
	/// an insert at or before CursorBlock, the block index is bumped so the cache still points at
	/// the same row.
	/// </summary>
	public sprᴞ ᜇ(int rowIndex)
	{
		sprᴞ row = null;
		if (rowIndex < 0)
		{
			throw new ArgumentException();
		}
		int position = -1;
		if (ᜀ(rowIndex, out position))
		{
			return (sprᴞ)InnerList[position];
		}
		row = new sprᴞ(rowIndex, this, Sheet.our(), Sheet.ᜢ());
		InnerList.Insert(position, row);
		if (ᜂ() && CursorBlock >= position)
		{
			CursorBlock++;
		}
		return row;
	}

	/// <summary>
	/// Appends without searching, so callers must add rows in ascending qpl order, or every binary
	/// search here breaks. The capacity presizes the new row.
	/// </summary>
	internal sprᴞ ᜂ(int rowIndex, int capacity)
	{
		sprᴞ row = new sprᴞ(rowIndex, this, Sheet.our(), capacity);
		InnerList.Add(row);
		return row;
	}

	/// <summary>
	/// Appends an existing row object. The same ascending-order rule applies.
	/// </summary>
	internal sprᴞ ᜀ(sprᴞ row)
	{
		InnerList.Add(row);
		return row;
	}

	/// <summary>
	/// Find-only lookup: returns null when no row has this qpl and never creates one.
	/// </summary>
	internal sprᴞ ᜂ(int rowIndex)
	{
		return ᜀ(rowIndex, true, false);
	}

	internal sprᴞ ᜁ(int index)
	{
		return ᜆ(index);
	}

	/// <summary>
	/// Binary search on qpl that returns a match or, when findOnly is false, creates a row at the
	/// sorted spot. The last row is tested first, so adding past the end costs one comparison and
	/// an Add. CursorBlock is shifted after an interior insert only when adjustCursor is true. An
	/// empty list with findOnly false simply gets the new row.
	/// </summary>
	internal sprᴞ ᜀ(int rowIndex, bool findOnly, bool adjustCursor)
	{
		sprᴞ row = null;
		if (Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			row = new sprᴞ(rowIndex, this, Sheet.our(), Sheet.ᜢ());
			InnerList.Add(row);
			return row;
		}
		int low = 0;
		int high = Count - 1;
		int middle = 0;
		sprᴞ current = (sprᴞ)InnerList[high];
		if (current.qpl == rowIndex)
		{
			return current;
		}
		if (current.qpl < rowIndex)
		{
			if (findOnly)
			{
				return null;
			}
			row = new sprᴞ(rowIndex, this, Sheet.our(), Sheet.ᜢ());
			InnerList.Add(row);
			return row;
		}
		while (low <= high)
		{
			middle = (low + high) / 2;
			current = (sprᴞ)InnerList[middle];
			if (current.qpl == rowIndex)
			{
				return current;
			}
			if (current.qpl >= rowIndex)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		// After the loop, current is the last row probed. If its qpl is below rowIndex, the new
		// row goes just after it. Example: qpl values 2, 5, 9 and rowIndex 6. The search probes 5
		// and then 9, ends with middle 2, and since 9 is not below 6 the row is inserted at 2,
		// giving 2, 5, 6, 9.
		row = new sprᴞ(rowIndex, this, Sheet.our(), Sheet.ᜢ());
		if (current.qpl < rowIndex)
		{
			middle++;
		}
		InnerList.Insert(middle, row);
		if (adjustCursor && ᜂ() && CursorBlock >= middle)
		{
			CursorBlock++;
		}
		return row;
	}

	/// <summary>
	/// Returns the list position of the row with this qpl, or -1. Unlike ᜀ(int, out int), it
	/// reports no insertion point.
	/// </summary>
	internal int ᜃ(int rowIndex)
	{
		if (Count == 0)
		{
			return -1;
		}
		return ᜀ(rowIndex, 0, Count - 1);
	}

	/// <summary>
	/// Searches only positions low..high and returns the matching position or -1. Both ends are
	/// compared first, so a qpl outside the window's range returns at once. low and high must be
	/// valid positions.
	/// </summary>
	internal int ᜀ(int rowIndex, int low, int high)
	{
		if (Count == 0)
		{
			return -1;
		}
		sprᴞ row = (sprᴞ)InnerList[low];
		if (row.qpl == rowIndex)
		{
			return low;
		}
		if (row.qpl > rowIndex)
		{
			return -1;
		}
		row = (sprᴞ)InnerList[high];
		if (row.qpl == rowIndex)
		{
			return high;
		}
		if (row.qpl < rowIndex)
		{
			return -1;
		}
		while (low <= high)
		{
			int middle = (low + high) / 2;
			row = (sprᴞ)InnerList[middle];
			if (row.qpl == rowIndex)
			{
				return middle;
			}
			if (row.qpl >= rowIndex)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the matching position, or a negative value r whose insertion point is -r-1. It
	/// relies on qpl values being distinct, non-negative and ascending, so the row at position p
	/// has qpl of at least p. That is why low &gt; rowIndex means every candidate is too large, and
	/// why high can be capped at rowIndex. Example: qpl 0, 3, 7, 10, rowIndex 5, window 0..3. The
	/// ends are ruled out, the loop narrows to 1..2, and the result is -3, meaning insert at
	/// position 2.
	/// </summary>
	internal int ᜁ(int rowIndex, int low, int high)
	{
		if (low > rowIndex || Count == 0)
		{
			return -low - 1;
		}
		int value = ((sprᴞ)InnerList[low]).qpl;
		if (value == rowIndex)
		{
			return low;
		}
		if (value > rowIndex)
		{
			return -low - 1;
		}
		if (high > rowIndex)
		{
			high = rowIndex;
		}
		if (low == high)
		{
			return -high - 2;
		}
		value = ((sprᴞ)InnerList[high]).qpl;
		if (value == rowIndex)
		{
			return high;
		}
		if (value < rowIndex)
		{
			return -high - 2;
		}
		low++;
		high--;
		if (high < low)
		{
			return -low - 1;
		}
		int middle = -1;
		while (low <= high)
		{
			middle = (low + high) / 2;
			value = ((sprᴞ)InnerList[middle]).qpl;
			if (value == rowIndex)
			{
				return middle;
			}
			if (value <= rowIndex)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (middle < low)
		{
			middle++;
		}
		return -middle - 1;
	}

	/// <summary>
	/// Discards the cached position. Run it before any change that moves items without updating the
	/// cursor fields.
	/// </summary>
	internal void ᜈ()
	{
		if (CursorRow != -1)
		{
			CursorRow = (CursorBlock = (CursorOffset = -1));
		}
	}

	/// <summary>
	/// Resolves a flat index from scratch. It walks rows from the start, skips rows whose ᜂ() is 0,
	/// and subtracts each row's ᜂ() until the index falls inside one. Example: rows with ᜂ() of 2,
	/// 0 and 3, index 3. The first row leaves 1, the second is skipped, and the third gives
	/// CursorBlock 2 and CursorOffset 1. Returns null when CellCount is 0 or the index is too
	/// large.
	/// </summary>
	internal EvaluationContext ᜊ(int index)
	{
		if (CellCount == 0 || index >= CellCount)
		{
			return null;
		}
		CursorRow = index;
		// The last flat index is found by scanning back from the tail to the last row with a
		// nonzero ᜂ(), instead of walking the whole list.
		if (index == CellCount - 1)
		{
			for (CursorBlock = InnerList.Count - 1; CursorBlock >= 0; CursorBlock--)
			{
				sprᴞ last = (sprᴞ)InnerList[CursorBlock];
				int lastCount = last.ᜂ();
				if (lastCount != 0)
				{
					CursorOffset = lastCount - 1;
					return last.ᜉ(CursorOffset);
				}
			}
		}
		for (int i = 0; i < InnerList.Count; i++)
		{
			sprᴞ row = (sprᴞ)InnerList[i];
			int cellsInRow = row.ᜂ();
			if (cellsInRow == 0)
			{
				continue;
			}
			if (index >= cellsInRow)
			{
				index -= cellsInRow;
				continue;
			}
			CursorBlock = i;
			CursorOffset = index;
			return row.ᜉ(CursorOffset);
		}
		return null;
	}

	/// <summary>
	/// True only when a position is cached and it is still below CellCount. Callers check this
	/// before trusting CursorBlock and CursorOffset.
	/// </summary>
	internal bool ᜂ()
	{
		if (CursorRow != -1)
		{
			return CursorRow < CellCount;
		}
		return false;
	}

	/// <summary>
	/// For each row with qpl in firstRow..lastRow, finds the run of items whose ᜧ() lies in
	/// firstColumn..lastColumn and passes that run to row.ᜁ. The scan breaks once ᜧ() passes
	/// lastColumn, so it relies on each row's items being ordered by ᜧ(). Afterwards it drops the
	/// gvv() entries whose four bounds lie wholly inside the rectangle.
	/// </summary>
	internal void ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Sheet.ous().ᜧ().ᜥ();
		for (int i = 0; i < InnerList.Count; i++)
		{
			sprᴞ row = (sprᴞ)InnerList[i];
			if (row.qpl > lastRow)
			{
				break;
			}
			if (row.qpl < firstRow)
			{
				continue;
			}
			// A change in a row at or before the cached block can move the cached item, so the
			// cache is dropped.
			if (CursorBlock >= i)
			{
				ᜈ();
			}
			int start = -1;
			int end = -1;
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.ᜧ() > lastColumn)
				{
					break;
				}
				if (cell.ᜧ() < firstColumn)
				{
					continue;
				}
				if (start == -1)
				{
					start = j;
				}
				end = j;
			}
			if (start != -1)
			{
				row.ᜁ(start, end - start + 1);
			}
		}
		CellStyle regions = Sheet.ous().gvv();
		for (int i = 0; i < regions.Count; i++)
		{
			sprẇ region = regions.ᜀ(i);
			if (region.iua() >= firstRow && region.iub() <= lastRow && region.ᜭ() >= firstColumn && region.ᜇ() <= lastColumn)
			{
				// i-- keeps the loop on the entry that slides into slot i after RemoveAt.
				regions.RemoveAt(i--);
			}
		}
	}

	/// <summary>
	/// Clears the list, CellCount and the cached position together, so the three stay consistent
	/// for an empty collection.
	/// </summary>
	public void ᜇ()
	{
		Sheet.ᜬ().ᝅ().ᜥ();
		InnerList.Clear();
		CellCount = 0;
		CursorRow = (CursorBlock = (CursorOffset = -1));
	}

	/// <summary>
	/// Sets up a new item from its context. When the row's qqa() is true, the item takes the row's
	/// ᜐ(). Otherwise it looks up the Sheet.ᜰ() entry for its column and takes that entry's ᜋ()
	/// when the entry's ᜇ() is true. With no entry, kcd is filled from columns.ᜂ instead. The row
	/// is checked before the column, so the row's setting wins.
	/// </summary>
	internal void ᜀ(EvaluationContext cell, sprᴞ row)
	{
		if (row.qqa())
		{
			cell.ᜀ(row.ᜐ());
			return;
		}
		CellCursor columns = Sheet.ᜰ();
		int column = cell.ᜧ();
		int index = columns.ᜁ(column);
		if (index == -1)
		{
			cell.kcd = columns.ᜂ(cell.ᜧ());
			return;
		}
		CellSpan span = columns.ᜆ(index);
		if (span.ᜇ())
		{
			cell.ᜀ(span.ᜋ());
		}
	}

	/// <summary>
	/// Finds or creates the item at rowIndex, columnIndex. If the row exists, that row's ᜀ does the
	/// work and receives this collection, the flags and the row position, and CellCount is not
	/// changed on this path. If the row is missing and findOnly is false, a row is inserted at the
	/// sorted spot, given one item, and CellCount grows by one.
	/// </summary>
	internal EvaluationContext ᜀ(int rowIndex, int columnIndex, bool findOnly, bool applyStyle, bool adjustCursor)
	{
		CellRange2 sheet = Sheet;
		EvaluationContext cell = null;
		// With CellCount 0 no cached position can be valid, so the row is created without cursor
		// adjustment and CellCount becomes 1.
		if (CellCount == 0)
		{
			if (findOnly)
			{
				return null;
			}
			sprᴞ firstRow = ᜀ(rowIndex, false, false);
			cell = firstRow.ᜇ(columnIndex);
			if (applyStyle)
			{
				ᜀ(cell, firstRow);
			}
			CellCount = 1;
			return cell;
		}
		int position = -1;
		sprᴞ row = null;
		if (ᜀ(rowIndex, out position))
		{
			row = (sprᴞ)InnerList[position];
			bool trackCursor = adjustCursor && CursorRow >= 0;
			cell = row.ᜀ(this, columnIndex, findOnly, applyStyle, trackCursor, position);
			return cell;
		}
		if (findOnly)
		{
			return null;
		}
		row = new sprᴞ(rowIndex, this, Sheet.our(), sheet.ᜢ());
		InnerList.Insert(position, row);
		cell = row.ᜇ(columnIndex);
		CellCount++;
		if (applyStyle)
		{
			ᜀ(cell, row);
		}
		// A new row at or before the cached row raises the flat index of the cached item by one,
		// so CursorRow and CursorBlock both move.
		if (adjustCursor && ᜂ() && position <= CursorBlock)
		{
			CursorRow++;
			CursorBlock++;
		}
		return cell;
	}

	/// <summary>
	/// Locates an item by row and column, passes its position to row.ᜅ, and then repairs the cached
	/// position. An earlier row leaves the cache alone. A later cached row only lowers CursorRow.
	/// An item after the removed one in the same row lowers both CursorOffset and CursorRow.
	/// </summary>
	internal void ᜅ(int rowIndex, int columnIndex)
	{
		int position = -1;
		if (!ᜀ(rowIndex, out position))
		{
			return;
		}
		sprᴞ row = ᜆ(position);
		int cellIndex = row.ᜃ(columnIndex);
		if (cellIndex == -1)
		{
			return;
		}
		row.ᜅ(cellIndex);
		if (!ᜂ())
		{
			ᜈ();
			return;
		}
		if (CursorBlock > position)
		{
			CursorRow--;
			return;
		}
		if (CursorBlock != position)
		{
			return;
		}
		if (CursorOffset > cellIndex)
		{
			CursorOffset--;
			CursorRow--;
			return;
		}
		// The remaining case is a cached item that sat at the removed position and is now past the
		// end of its row. Example: a row of 3 items with the cursor at offset 2, removing offset
		// 2, leaves ᜂ() at 2. The cursor then steps back to offset 1, or moves to the next
		// nonempty row if this row is now empty.
		if (CursorOffset != cellIndex || row.ᜂ() != cellIndex)
		{
			return;
		}
		if (row.ᜂ() != 0)
		{
			CursorOffset--;
			CursorRow--;
			return;
		}
		for (position++; position < Count; position++)
		{
			row = ᜆ(position);
			if (row.ᜂ() != 0)
			{
				CursorBlock = position;
				CursorOffset = 0;
				return;
			}
		}
		ᜈ();
	}

	/// <summary>
	/// Removes the item at a flat index. ᜉ positions the cursor on it, the item is taken out of
	/// row.qpq() at CursorOffset, and CellCount drops by one. The cursor is then left on whatever
	/// now has the same flat index. When the removed item was the last one overall, the cursor
	/// moves to the new last item, one index lower.
	/// </summary>
	internal void ᜄ(int index)
	{
		EvaluationContext cell = ᜉ(index);
		if (cell == null)
		{
			return;
		}
		cell.kci();
		cell.ᜧ();
		sprᴞ row = (sprᴞ)InnerList[CursorBlock];
		row.qpq().RemoveAt(CursorOffset);
		CellCount--;
		if (CellCount == 0)
		{
			CursorOffset = -1;
			CursorBlock = -1;
			CursorRow = -1;
			return;
		}
		// The following item slid into this slot, so the cursor is already right.
		if (CursorOffset < row.ᜂ())
		{
			return;
		}
		if (CursorRow == CellCount)
		{
			CursorRow--;
			for (; CursorBlock >= 0; CursorBlock--)
			{
				row = (sprᴞ)InnerList[CursorBlock];
				if (row.qpq().Count != 0)
				{
					CursorOffset = row.qpq().Count - 1;
					return;
				}
			}
			return;
		}
		for (CursorBlock++; CursorBlock < Count; CursorBlock++)
		{
			row = (sprᴞ)InnerList[CursorBlock];
			if (row.ᜂ() != 0)
			{
				CursorOffset = 0;
				return;
			}
		}
	}

	/// <summary>
	/// Removes a whole row by position, drops the cache, and lowers CellCount by that row's ᜂ().
	/// The row is read before RemoveAt so it can be measured afterwards.
	/// </summary>
	public void ᜈ(int index)
	{
		sprᴞ row = (sprᴞ)InnerList[index];
		InnerList.RemoveAt(index);
		ᜈ();
		CellCount -= row.ᜂ();
	}

	/// <summary>
	/// Moves the cached position to a flat index by the same walk as ᜉ(int), without fetching the
	/// item. Returns false only when the index is outside 0..CellCount-1.
	/// </summary>
	internal bool ᜅ(int index)
	{
		if (index < 0 || index >= CellCount)
		{
			return false;
		}
		if (!ᜂ() || index == 0)
		{
			ᜊ(index);
			return true;
		}
		int delta = index - CursorRow;
		if (delta == 0)
		{
			return true;
		}
		sprᴞ row;
		if (delta >= 0)
		{
			CursorRow = index;
			row = (sprᴞ)InnerList[CursorBlock];
			int remaining = row.ᜂ() - CursorOffset - 1;
			if (remaining >= delta)
			{
				CursorOffset += delta;
				return true;
			}
			delta -= remaining;
			for (CursorBlock++; CursorBlock < InnerList.Count; CursorBlock++)
			{
				row = (sprᴞ)InnerList[CursorBlock];
				if (row.ᜂ() == 0)
				{
					continue;
				}
				if (delta > row.ᜂ())
				{
					delta -= row.ᜂ();
					continue;
				}
				CursorOffset = delta - 1;
				return true;
			}
			return true;
		}
		CursorRow = index;
		row = (sprᴞ)InnerList[CursorBlock];
		if (CursorOffset + delta >= 0)
		{
			CursorOffset += delta;
			return true;
		}
		delta += CursorOffset + 1;
		for (CursorBlock--; CursorBlock >= 0; CursorBlock--)
		{
			row = (sprᴞ)InnerList[CursorBlock];
			delta += row.ᜂ();
			if (delta <= 0)
			{
				continue;
			}
			CursorOffset = delta - 1;
			return true;
		}
		return true;
	}

	/// <summary>
	/// Returns the item at a flat index by moving from the cached position, not from the start.
	/// Index 0 or an invalid cache falls back to ᜊ. Example forward: CursorRow 4 and CursorOffset 1
	/// in a row with ᜂ() 5, asking for index 9. Delta is 5 and 3 items remain, so delta becomes 2
	/// and the next nonempty row gives CursorOffset 1.
	/// </summary>
	internal EvaluationContext ᜉ(int index)
	{
		if (index < 0 || index >= CellCount)
		{
			return null;
		}
		if (!ᜂ() || index == 0)
		{
			return ᜊ(index);
		}
		int delta = index - CursorRow;
		if (delta == 0)
		{
			return ((sprᴞ)InnerList[CursorBlock]).ᜉ(CursorOffset);
		}
		sprᴞ row;
		if (delta >= 0)
		{
			CursorRow = index;
			row = (sprᴞ)InnerList[CursorBlock];
			int remaining = row.ᜂ() - CursorOffset - 1;
			if (remaining >= delta)
			{
				CursorOffset += delta;
				return row.ᜉ(CursorOffset);
			}
			delta -= remaining;
			for (CursorBlock++; CursorBlock < InnerList.Count; CursorBlock++)
			{
				row = (sprᴞ)InnerList[CursorBlock];
				if (row.ᜂ() == 0)
				{
					continue;
				}
				if (delta > row.ᜂ())
				{
					delta -= row.ᜂ();
					continue;
				}
				CursorOffset = delta - 1;
				return row.ᜉ(CursorOffset);
			}
			return null;
		}
		CursorRow = index;
		row = (sprᴞ)InnerList[CursorBlock];
		if (CursorOffset + delta >= 0)
		{
			CursorOffset += delta;
			return row.ᜉ(CursorOffset);
		}
		// Going backward, delta first absorbs the items before the cursor in its own row. Each
		// earlier row then adds its ᜂ() until delta turns positive. Example: CursorOffset 1 and
		// delta -4 give -2, and a previous row of 3 items makes it 1, so CursorOffset becomes 0.
		delta += CursorOffset + 1;
		for (CursorBlock--; CursorBlock >= 0; CursorBlock--)
		{
			row = (sprᴞ)InnerList[CursorBlock];
			delta += row.ᜂ();
			if (delta <= 0)
			{
				continue;
			}
			CursorOffset = delta - 1;
			return row.ᜉ(CursorOffset);
		}
		return null;
	}

	/// <summary>
	/// When the row is missing, cellPosition stays -1 while rowPosition holds the insertion point
	/// from ᜀ(int, out int), not -1.
	/// </summary>
	internal bool ᜀ(int rowIndex, int columnIndex, out int rowPosition, out int cellPosition)
	{
		rowPosition = cellPosition = -1;
		if (!ᜀ(rowIndex, out rowPosition))
		{
			return false;
		}
		int position = rowPosition;
		cellPosition = ((sprᴞ)InnerList[position]).ᜃ(columnIndex);
		return cellPosition != -1;
	}

	/// <summary>
	/// Highest qpl, taken from the last row. An empty list returns 0, which looks the same as a
	/// single row with qpl 0.
	/// </summary>
	internal int ᜁ()
	{
		if (Count == 0)
		{
			return 0;
		}
		return ((sprᴞ)InnerList[InnerList.Count - 1]).qpl;
	}

	/// <summary>
	/// Linear scan for the first row whose qpl lies in firstRow..lastRow. It stops as soon as qpl
	/// passes lastRow and returns -1 when no row matches.
	/// </summary>
	internal int ᜃ(int firstRow, int lastRow)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			sprᴞ row = (sprᴞ)InnerList[i];
			if (row.qpl >= firstRow && row.qpl <= lastRow)
			{
				return i;
			}
			if (row.qpl > lastRow)
			{
				break;
			}
		}
		return -1;
	}

	/// <summary>
	/// Core lookup. Returns true with the row's position, or false with the position where a row
	/// with this qpl would go to keep the order. The tail is tested first, and a valid cache
	/// narrows the window before the binary search. Example: qpl 1, 4, 8, rowIndex 5, no cache. The
	/// search probes 4 and then 8, ends with middle 2, and since 5 &lt;= 8 the position is 2.
	/// </summary>
	internal bool ᜀ(int rowIndex, out int position)
	{
		if (InnerList.Count == 0)
		{
			position = 0;
			return false;
		}
		int middle = 0;
		int low = 0;
		int high = InnerList.Count - 1;
		sprᴞ row = (sprᴞ)InnerList[high];
		if (row.qpl == rowIndex)
		{
			position = high;
			return true;
		}
		if (row.qpl < rowIndex)
		{
			position = high + 1;
			return false;
		}
		if (ᜂ())
		{
			row = (sprᴞ)InnerList[CursorBlock];
			if (row.qpl == rowIndex)
			{
				position = CursorBlock;
				return true;
			}
			// The cached row bounds the window at CursorBlock itself. The loop still narrows past
			// it because that row has already been compared and does not match.
			if (row.qpl <= rowIndex)
			{
				low = CursorBlock;
			}
			else
			{
				high = CursorBlock;
			}
		}
		while (low <= high)
		{
			middle = (low + high) / 2;
			int difference = rowIndex - ((sprᴞ)InnerList[middle]).qpl;
			if (difference == 0)
			{
				position = middle;
				return true;
			}
			if (difference >= 0)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		position = (rowIndex <= ((sprᴞ)InnerList[middle]).qpl) ? middle : (middle + 1);
		return false;
	}

	/// <summary>
	/// Splices in another collection's rows. It either replaces positions startIndex..endIndex or,
	/// when startIndex is -1, inserts at the sorted position of the first incoming row's qpl.
	/// CellCount drops by removedCells and then grows by each incoming row's ᜂ(). The incoming rows
	/// must be ascending and fit between their neighbours. With startIndex -1, an empty rows
	/// collection throws from ᜆ(0).
	/// </summary>
	internal void ᜀ(int startIndex, int endIndex, int removedCells, RowCollection rows)
	{
		if (startIndex != -1)
		{
			InnerList.RemoveRange(startIndex, endIndex - startIndex + 1);
			InnerList.InsertRange(startIndex, rows.InnerList);
		}
		else
		{
			int rowIndex = rows.ᜆ(0).qpl;
			ᜀ(rowIndex, out startIndex);
			InnerList.InsertRange(startIndex, rows.InnerList);
		}
		CellCount -= removedCells;
		for (int i = 0; i < rows.Count; i++)
		{
			CellCount += rows.ᜆ(i).ᜂ();
		}
	}

	/// <summary>
	/// Shifts rows at or after rowIndex by count. The first pass calls ᝈ on items whose ᜬ() is true
	/// and checks each kdb() anchor range once, throwing when rowIndex falls after that range's
	/// first row and at or before its ᜁ bound. It also throws when a row pushed past 1048575 holds
	/// an item whose kind is not CellKind4.ᜇ, and removes such rows otherwise. The second pass
	/// renumbers rows and lets each item adjust itself.
	/// </summary>
	internal void ᜀ(int rowIndex, int count, sprᬼ options)
	{
		ᜈ();
		Hashtable checkedArrays = new Hashtable();
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.ᜬ())
				{
					cell.ᝈ();
				}
				else if (cell.kdb())
				{
					Sheet.ᜬ().juv().ᜀ(cell.ᜇ(), out int arrayRow, out int arrayColumn);
					// Packs the anchor's column and row into one key. For example, column 3 and
					// row 10 give 12884901898.
					long key = ((long)arrayColumn << 32) | arrayRow;
					if (checkedArrays[key] == null)
					{
						EvaluationContext anchor = Sheet.ᜌ(arrayRow, arrayColumn);
						CellRange arrayRange = anchor.ᜠ().ᜂ();
						if (rowIndex > arrayRange.nwb && rowIndex <= arrayRange.ᜁ)
						{
							throw new FormulaException(ErrorCode.ᜇ, RecordTableEnumerator.b("", 15));
						}
						checkedArrays.Add(key, true);
					}
				}
				if (cell.kcl() != CellKind4.ᜇ && row.qpl + count > 1048575)
				{
					throw new FormulaException(ErrorCode.ᜇ, RecordTableEnumerator.b("", 15));
				}
			}
			if (row.qpl + count > 1048575)
			{
				// ᜈ removes the row, and i-- keeps the loop on the row that slides into slot i.
				ᜈ(i--);
			}
		}
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			// All rows from rowIndex on move by the same count, so renumbering qpl in place keeps
			// the list sorted.
			if (row.qpl >= rowIndex)
			{
				row.ᜀ(row.qpl + count);
			}
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				cell.ᜁ(rowIndex, count, Sheet.ous(), true);
			}
		}
		// With options.ᜀ set, each new row in the gap is created and given the row above through
		// ᜁ(previous).
		if (options.ᜀ && Count != 0 && rowIndex > 0)
		{
			sprᴞ previous = ᜀ(rowIndex - 1, true, false);
			if (previous != null)
			{
				for (int i = 0; i < count; i++)
				{
					sprᴞ inserted = ᜀ(rowIndex + i, false, false);
					inserted.ᜁ(previous);
				}
			}
		}
		if (options.ᜁ)
		{
			CopyPreviousRowStyles(rowIndex, count);
		}
	}

	/// <summary>
	/// Same two passes as the sprᬼ overload, but ᝈ runs only when spec.ᜁ is set, and there is no
	/// anchor-range check. The new rows get previous.ᜋ() only when spec.ᜄ is set and the value
	/// spec.ᜃ * 72 / ᜏ() differs from gvp().our(). Example: spec.ᜃ of 20 and ᜏ() of 96 give 15.
	/// </summary>
	internal void ᜀ(int rowIndex, int count, RowSpec spec)
	{
		ᜈ();
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (spec.ᜁ && cell.ᜬ())
				{
					cell.ᝈ();
				}
				if (cell.kcl() != CellKind4.ᜇ && row.qpl + count > 1048575)
				{
					throw new FormulaException(ErrorCode.ᜇ, RecordTableEnumerator.b("", 13));
				}
			}
			if (row.qpl + count > 1048575)
			{
				ᜈ(i--);
			}
		}
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			if (row.qpl >= rowIndex)
			{
				row.ᜀ(row.qpl + count);
			}
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				cell.ᜁ(rowIndex, count, Sheet.ous(), true);
			}
		}
		if (Count != 0)
		{
			double height = spec.ᜃ * 72d / Sheet.ous().ᜯ().ᜏ();
			if (rowIndex > 0 && spec.ᜄ && height != Sheet.ous().gvp().our())
			{
				sprᴞ previous = ᜀ(rowIndex - 1, true, false);
				if (previous != null)
				{
					for (int i = 0; i < count; i++)
					{
						sprᴞ inserted = ᜀ(rowIndex + i, false, false);
						inserted.ᜀ(previous.ᜋ());
					}
				}
			}
		}
		if (spec.ᜀ)
		{
			CopyPreviousRowStyles(rowIndex, count);
		}
	}

	/// <summary>
	/// Records each item's ᜢ() in the row above, keyed by ᜧ(). It then creates rows
	/// rowIndex..rowIndex+count-1 and applies each recorded value to the item in the same column.
	/// Nothing happens at rowIndex 0, or when the row above is missing or empty. Two items in that
	/// row with the same ᜧ() would make Hashtable.Add throw.
	/// </summary>
	private void CopyPreviousRowStyles(int rowIndex, int count)
	{
		if (rowIndex <= 0)
		{
			return;
		}
		Hashtable styles = new Hashtable();
		sprᴞ previous = ᜀ(rowIndex - 1, true, false);
		if (previous != null)
		{
			for (int i = 0; i < previous.ᜂ(); i++)
			{
				EvaluationContext cell = previous.ᜉ(i);
				styles.Add(cell.ᜧ(), cell.ᜢ());
			}
		}
		if (styles.Count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			sprᴞ row = ᜀ(rowIndex + i, false, false);
			foreach (int column in styles.Keys)
			{
				row.ᜂ(column).ᜀ((int)styles[column]);
			}
		}
	}

	/// <summary>
	/// Handles columns firstColumn..firstColumn+count-1. Example: firstColumn 2 and count 3 cover
	/// columns 2 to 4. Items in that span are passed to row.ᜅ, and j-- rereads slot j afterwards.
	/// Every other item is shifted by -count through its ᜀ. ᜅ() runs first, so ᝈ has already been
	/// applied to items with ᜬ().
	/// </summary>
	internal void ᜁ(int firstColumn, int count)
	{
		ᜈ();
		ᜅ();
		int lastColumn = firstColumn + count - 1;
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.ᜧ() >= firstColumn && cell.ᜧ() <= lastColumn)
				{
					row.ᜅ(j--);
				}
				else
				{
					cell.ᜀ(firstColumn, -count, Sheet.ous(), true);
				}
			}
		}
	}

	/// <summary>
	/// Deletes rows rowIndex..rowIndex+count-1. Items of kind CellKind4.ᜄ first get ᝈ. A single
	/// pass then records the contiguous run of positions to drop and their total ᜂ(), lowers qpl by
	/// count for later rows, and adjusts each surviving item by -count. Example: rowIndex 5 and
	/// count 2 drop qpl 5 and 6 and turn 9 into 7. The run is removed only after the loop, so
	/// positions stay stable during it.
	/// </summary>
	internal void ᜆ(int rowIndex, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.kcl() == CellKind4.ᜄ)
				{
					cell.ᝈ();
				}
			}
		}
		int first = -1;
		int last = -1;
		int removedCells = 0;
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			if (row.qpl >= rowIndex)
			{
				if (row.qpl < rowIndex + count)
				{
					if (first == -1)
					{
						first = i;
					}
					last = i;
					removedCells += ᜆ(i).ᜂ();
					// Rows being deleted skip the item adjustment below.
					continue;
				}
				row.ᜀ(row.qpl - count);
			}
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				cell.ᜁ(rowIndex, -count, Sheet.ous(), true);
			}
		}
		if (first != -1)
		{
			ᜈ();
			CellCount -= removedCells;
			InnerList.RemoveRange(first, last - first + 1);
		}
	}

	/// <summary>
	/// Calls ᝈ on each item whose ᜬ() is true.
	/// </summary>
	internal void ᜅ()
	{
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.ᜬ())
				{
					cell.ᝈ();
				}
			}
		}
	}

	/// <summary>
	/// Fills this collection as a copy of source. Each source row is appended in order, given its
	/// settings through to.ᜀ(from, options), and filled with copies of its items. The target should
	/// start empty: appends are not searched, and CellCount is overwritten with source's value.
	/// </summary>
	internal void ᜀ(RowCollection source, sprᶍ options)
	{
		for (int i = 0; i < source.Count; i++)
		{
			sprᴞ from = source.ᜆ(i);
			sprᴞ to = ᜂ(from.qpl, from.qpq().Count);
			to.ᜀ(from, options);
			for (int j = 0; j < from.ᜂ(); j++)
			{
				EvaluationContext cell = from.ᜉ(j);
				EvaluationContext copy = to.ᜇ(cell.ᜧ());
				copy.ᜀ(cell, options);
			}
		}
		CellCount = source.CellCount;
	}

	/// <summary>
	/// Copies rows sourceRow..sourceRow+count-1 of source to targetRow onward. When source is
	/// another collection, its sheet's ᜰ() entries with ᜇ() true that differ from this sheet's
	/// entry get sourceSheet.ᜄ for each copied row first. A source row that is absent makes the
	/// matching target row, if any, get ᜃ(false) and ᜊ(). Positions are looked up again on every
	/// iteration because creating a target row can shift them.
	/// </summary>
	internal void ᜁ(RowCollection source, int sourceRow, int targetRow, int count)
	{
		ᜈ();
		CellRange2 sourceSheet = source.Sheet;
		if (source != this)
		{
			for (int i = 0; i < sourceSheet.ᜰ().Count; i++)
			{
				CellSpan span = sourceSheet.ᜰ().ᜆ(i);
				if (!span.ᜇ())
				{
					continue;
				}
				CellSpan target = Sheet.ᜰ().ᜄ(span.ᜆ());
				if (span.ᜀ(target))
				{
					continue;
				}
				for (int j = 0; j < count; j++)
				{
					sourceSheet.ᜄ(sourceRow + j, span.ᜆ(), false);
				}
			}
		}
		// An overlapping copy to a later block within one collection runs from the end, so each
		// source row is read before it is overwritten. Example: sourceRow 3, count 4, targetRow 5
		// copies row 6 to 8 first and row 3 to 5 last.
		bool backwards = source == this && sourceRow < targetRow && sourceRow + count > targetRow;
		if (backwards)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				int index = source.ᜃ(sourceRow + i);
				if (index == -1)
				{
					index = ᜃ(targetRow + i);
					if (index != -1)
					{
						sprᴞ stale = ᜆ(index);
						stale.ᜃ(false);
						stale.ᜊ();
					}
					continue;
				}
				sprᴞ from = source.ᜆ(index);
				sprᴞ to = ᜀ(i + targetRow, false, true);
				to.ᜁ(from);
				for (int j = 0; j < from.ᜂ(); j++)
				{
					EvaluationContext cell = from.ᜉ(j);
					EvaluationContext copy = to.ᜀ(cell.ᜧ(), false, true);
					copy.ᜂ(cell);
				}
			}
			return;
		}
		for (int i = 0; i < count; i++)
		{
			int index = source.ᜃ(sourceRow + i);
			if (index == -1)
			{
				index = ᜃ(targetRow + i);
				if (index != -1)
				{
					sprᴞ stale = ᜆ(index);
					stale.ᜃ(false);
					stale.ᜊ();
				}
				continue;
			}
			sprᴞ from = source.ᜆ(index);
			sprᴞ to = ᜀ(i + targetRow, false, true);
			to.ᜁ(from);
			for (int j = 0; j < from.ᜂ(); j++)
			{
				EvaluationContext cell = from.ᜉ(j);
				EvaluationContext copy = to.ᜀ(cell.ᜧ(), false, true);
				copy.ᜂ(cell);
			}
		}
	}

	/// <summary>
	/// Copies columns. It first removes the items in targetColumn..targetColumn+count-1 from every
	/// row here. Then, for each source row, it recreates the items in the source columns at the
	/// same offset and fills them with copy.ᜈ. A source row with qqa() true is handled column by
	/// column. Where such a row has no item, the target still gets one, taking qpz() when the two
	/// sheets' ᜬ() objects differ and ᜐ() otherwise.
	/// </summary>
	internal void ᜀ(RowCollection source, int sourceColumn, int targetColumn, int count)
	{
		sprᴞ row = null;
		ᜈ();
		for (int i = 0; i < Count; i++)
		{
			row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = (EvaluationContext)row.qpq()[j];
				if (cell.ᜧ() < targetColumn)
				{
					continue;
				}
				if (cell.ᜧ() >= targetColumn + count)
				{
					break;
				}
				row.ᜅ(j--);
			}
		}
		for (int i = 0; i < source.Count; i++)
		{
			row = source.ᜆ(i);
			if (row.qqa())
			{
				for (int j = 0; j < count; j++)
				{
					EvaluationContext cell = row.ᜄ(sourceColumn + j);
					if (cell != null)
					{
						EvaluationContext copy = ᜀ(cell.kci(), targetColumn + j, false, false, true);
						copy.ᜈ(cell);
					}
					else if (row.qqa())
					{
						EvaluationContext copy = ᜀ(row.qpl, targetColumn + j, false, false, true);
						if (!ReferenceEquals(Sheet.ᜬ(), source.Sheet.ᜬ()))
						{
							copy.ᜀ(row.qpz());
						}
						else
						{
							copy.ᜀ(row.ᜐ());
						}
					}
				}
				continue;
			}
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = (EvaluationContext)row.qpq()[j];
				if (cell.ᜧ() < sourceColumn)
				{
					continue;
				}
				if (cell.ᜧ() >= sourceColumn + count)
				{
					break;
				}
				EvaluationContext copy = ᜀ(cell.kci(), targetColumn + cell.ᜧ() - sourceColumn, false, false, true);
				copy.ᜈ(cell);
			}
		}
	}

	/// <summary>
	/// The first pass calls ᝈ on items with kcj() and checks whether each item's ᜧ() plus count
	/// passes 16383. Such an item throws when its kind is not CellKind4.ᜇ and is dropped otherwise.
	/// Example: with count 2, column 16381 is kept and 16382 is not. The second pass shifts every
	/// remaining item through its ᜀ.
	/// </summary>
	internal void ᜄ(int columnIndex, int count)
	{
		ᜈ();
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.kcj())
				{
					cell.ᝈ();
				}
				if (cell.ᜧ() + count <= 16383)
				{
					continue;
				}
				if (cell.kcl() != CellKind4.ᜇ)
				{
					throw new FormulaException(ErrorCode.ᜇ, RecordTableEnumerator.b("", 12));
				}
				row.ᜅ(j--);
			}
		}
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				cell.ᜀ(columnIndex, count, Sheet.ous(), true);
			}
		}
	}

	/// <summary>
	/// For EditKind.Left2, moves the items of range by offset in the row direction. For
	/// EditKind.Up, reconciles the column entries and array ranges for a shift of offset. Any other
	/// kind throws.
	/// </summary>
	internal void ᜀ(CellRange range, int offset, EditKind kind, ArrayCursor cursor, bool flag)
	{
		ᜅ();
		int index = -1;
		ᜈ();
		CellCursor columns = Sheet.ᜰ();
		EditKind editKind = kind;
		if (editKind == EditKind.Left2)
		{
			// Row numbers are visited from ᜁ() down to 0, so higher rows move first and no target
			// is overwritten before it is read. The cost follows the highest qpl, not Count.
			for (int rowIndex = ᜁ(); rowIndex >= 0; rowIndex--)
			{
				sprᴞ source = ᜀ(rowIndex, true, false);
				if (rowIndex < range.nwb)
				{
					if (source == null)
					{
						continue;
					}
					for (int i = 0; i < source.ᜂ(); i++)
					{
						EvaluationContext cell = source.ᜉ(i);
						cell.ᜂ(range, offset, cursor, true);
					}
					continue;
				}
				// Creating the target may insert a row, but this loop looks rows up by qpl, not by
				// position, so the shift does not disturb it.
				sprᴞ target = ᜀ(rowIndex + offset, false, true);
				if (source == null)
				{
					if (target == null || !target.qqa())
					{
						continue;
					}
					for (int column = range.ᜂ; column < range.ᜃ; column++)
					{
						EvaluationContext cell = target.ᜀ(column, false, true);
						cell.ᜀ(15);
						cell.ᜫ();
					}
					continue;
				}
				// When source.ᜀ(target) holds, the range's items are copied into the target and
				// their run is passed to source.ᜁ. Items outside the range are only adjusted with
				// ᜂ.
				if (source.ᜀ(target))
				{
					int first = -1;
					int last = -1;
					for (int i = 0; i < source.ᜂ(); i++)
					{
						EvaluationContext cell = source.ᜉ(i);
						if (cell.ᜧ() < range.ᜂ || cell.ᜧ() > range.ᜃ)
						{
							cell.ᜂ(range, offset, cursor, true);
							continue;
						}
						if (first == -1)
						{
							first = i;
						}
						last = i;
						cell.ᜂ(range, offset, cursor, true);
						EvaluationContext moved = target.ᜂ(cell.ᜧ());
						moved.ᜄ(cell);
					}
					if (first != -1)
					{
						source.ᜁ(first, last - first + 1);
					}
					continue;
				}
				for (int column = range.ᜂ; column <= range.ᜃ; column++)
				{
					EvaluationContext cell = source.ᜄ(column);
					EvaluationContext moved = target.ᜂ(column);
					if (cell != null)
					{
						cell.ᜂ(range, offset, cursor, true);
						moved.ᜄ(cell);
					}
					else
					{
						moved.ᜀ(source.qqa() ? source.ᜐ() : 15);
					}
				}
				source.ᜀ(range.ᜂ, range.ᜃ);
				for (int i = 0; i < source.ᜂ(); i++)
				{
					EvaluationContext cell = source.ᜉ(i);
					cell.ᜂ(range, offset, cursor, true);
				}
			}
			return;
		}
		if (editKind != EditKind.Up)
		{
			throw new FormulaException(ErrorCode.ᜆ, RecordTableEnumerator.b("", 9));
		}
		for (int i = 0; i < columns.Count; i++)
		{
			CellSpan span = columns.ᜆ(i);
			if (span.ᜆ() < range.ᜂ)
			{
				continue;
			}
			// Column entries are compared with the entry offset columns away. Where they differ,
			// ApplyColumnStyle fills the range's rows in that column. Target columns above 255 are
			// skipped.
			if (span.ᜇ() && range.ᜂ + offset <= span.ᜆ())
			{
				int sourceColumn = span.ᜆ() - offset;
				index = columns.ᜀ(sourceColumn, (i - offset < 0) ? 0 : (i - offset), i - 1);
				if (index == -1)
				{
					ApplyColumnStyle(range, null, sourceColumn);
				}
			}
			if (span.ᜆ() + offset > 255)
			{
				continue;
			}
			index = columns.ᜀ(span.ᜆ() + offset, i + 1, (i + offset >= columns.Count) ? (columns.Count - 1) : (i + offset));
			CellSpan next = null;
			if (index != -1)
			{
				next = columns.ᜆ(index);
			}
			if (!span.ᜀ(next))
			{
				ApplyColumnStyle(range, span, span.ᜆ());
			}
		}
		for (index = 0; index < Count; index++)
		{
			sprᴞ row = ᜆ(index);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (!cell.ᜡ())
				{
					continue;
				}
				CellRange arrayRange = cell.ᜠ().ᜂ();
				// Array ranges that lie within range's rows and start at or after its first column
				// have both column bounds moved by offset.
				if (range.nwb <= arrayRange.nwb && range.ᜁ >= arrayRange.ᜁ && range.ᜂ <= arrayRange.ᜂ)
				{
					arrayRange.ᜂ += offset;
					arrayRange.ᜃ += offset;
					cell.ᜠ().ᜀ(arrayRange);
				}
			}
		}
		for (index = 0; index < Count; index++)
		{
			sprᴞ row = ᜆ(index);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				cell.ᜃ(range, offset, cursor, true);
			}
		}
	}

	/// <summary>
	/// Prepares an insert of the rectangle and returns the shift used. EditKind.ᜂ is handed to
	/// Sheet.ᜅ and returns 0, as does any other kind not listed. EditKind.ᜁ returns the width and
	/// EditKind.ᜄ the height. Example: columns 3..5 give a shift of 3. Items of kind CellKind4.ᜄ
	/// get ᝈ first.
	/// </summary>
	internal int ᜀ(int firstRow, int firstColumn, int lastRow, int lastColumn, EditKind kind, ArrayCursor cursor, bool flag)
	{
		ᜈ();
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (cell.kcl() == CellKind4.ᜄ)
				{
					cell.ᝈ();
				}
			}
		}
		int shift = 0;
		CellRange range = default(CellRange);
		range.nwb = firstRow;
		range.ᜂ = firstColumn;
		range.ᜁ = lastRow;
		range.ᜃ = lastColumn;
		switch (kind)
		{
		case EditKind.ᜂ:
			Sheet.ᜅ(firstRow, firstColumn, lastRow, lastColumn);
			return shift;
		case EditKind.ᜁ:
		{
			shift = lastColumn - firstColumn + 1;
			CellCursor columns = Sheet.ᜰ();
			if (columns.Count > 0)
			{
				// Column entries are walked from last to first, stopping below firstColumn. An
				// entry past lastColumn that differs from the entry shift columns earlier is
				// applied to the range. A target column that lacks an entry with ᜇ() gets the
				// default. Target columns above 16383 are skipped.
				for (int i = columns.Count - 1; i >= 0; i--)
				{
					CellSpan span = columns.ᜆ(i);
					if (span.ᜆ() < firstColumn)
					{
						break;
					}
					if (!span.ᜇ())
					{
						continue;
					}
					if (span.ᜆ() > lastColumn)
					{
						int sourceIndex = columns.ᜀ(span.ᜆ() - shift, 0, i);
						if (sourceIndex == -1 || !span.ᜀ(columns.ᜆ(sourceIndex)))
						{
							ApplyColumnStyle(range, span, span.ᜆ());
						}
					}
					int upper = (i + shift < columns.Count) ? (i + shift) : (columns.Count - 1);
					int targetColumn = span.ᜆ() + shift;
					if (targetColumn > 16383)
					{
						continue;
					}
					int targetIndex = columns.ᜀ(targetColumn, i, upper);
					if (targetIndex == -1 || !columns.ᜆ(targetIndex).ᜇ())
					{
						ApplyColumnStyle(range, null, targetColumn);
					}
				}
			}
			for (int i = 0; i < Count; i++)
			{
				sprᴞ row = ᜆ(i);
				int first = -1;
				int last = -1;
				for (int j = 0; j < row.ᜂ(); j++)
				{
					EvaluationContext cell = row.ᜉ(j);
					if (!cell.ᜀ(range, shift, Sheet.ous(), true))
					{
						continue;
					}
					if (first == -1)
					{
						first = j;
					}
					last = j;
				}
				if (first != -1)
				{
					row.ᜁ(first, last - first + 1);
				}
			}
			return shift;
		}
		case EditKind.ᜄ:
		{
			shift = lastRow - firstRow + 1;
			// Rows with qqa() true are walked from last to first, stopping at qpl <= firstRow. The
			// row at qpl + shift is at most shift positions later, because qpl values are distinct
			// integers, so the window i..i+shift is enough. Rows created here sit after i, which
			// the backward loop has already passed.
			for (int i = Count - 1; i >= 0; i--)
			{
				sprᴞ row = ᜆ(i);
				if (row.qpl <= firstRow)
				{
					break;
				}
				if (!row.qqa())
				{
					continue;
				}
				if (row.qpl > lastRow)
				{
					int sourceIndex = ᜀ(row.qpl - shift, 0, i);
					if (sourceIndex == -1 || !row.ᜀ(ᜆ(sourceIndex)))
					{
						ApplyRowStyle(range, row, row.qpl);
					}
				}
				int upper = (i + shift < Count) ? (i + shift) : (Count - 1);
				int targetRow = row.qpl + shift;
				int targetIndex = ᜀ(targetRow, i, upper);
				if (targetIndex == -1 || !ᜆ(targetIndex).qqa())
				{
					ApplyRowStyle(range, null, targetRow);
				}
			}
			for (int i = 0; i < Count; i++)
			{
				sprᴞ row = ᜆ(i);
				int countBefore = Count;
				sprᴞ target = null;
				int first = -1;
				int last = -1;
				for (int j = 0; j < row.ᜂ(); j++)
				{
					EvaluationContext cell = row.ᜉ(j);
					// An item result of 1 copies ᜟ() and kce into the row shift rows up. Results 1
					// and 2 both join the run passed to row.ᜁ.
					int result = cell.ᜁ(range, shift, Sheet.ous(), true);
					if (result == 1)
					{
						if (first == -1)
						{
							first = j;
						}
						last = j;
						if (target == null)
						{
							target = ᜀ(row.qpl - shift, false, true);
							// Creating the row at qpl - shift inserts it before position i.
							// Incrementing i keeps the loop on the same row object.
							if (countBefore != Count)
							{
								i++;
							}
						}
						EvaluationContext moved = target.ᜀ(cell.ᜧ(), false, true);
						moved.ᜀ(cell.ᜟ());
						moved.kce = cell.kce;
					}
					else if (result == 2)
					{
						if (first == -1)
						{
							first = j;
						}
						last = j;
					}
				}
				if (first != -1)
				{
					row.ᜁ(first, last - first + 1);
				}
			}
			return shift;
		}
		default:
			return shift;
		}
	}

	/// <summary>
	/// Creates an item at rowIndex in each column of range with applyStyle set. Items whose ᜟ() is
	/// not -1 are left alone. The others get 15 when there is no source row, or the source row's
	/// ᜐ() when its qqa() is true.
	/// </summary>
	private void ApplyRowStyle(CellRange range, sprᴞ source, int rowIndex)
	{
		for (int column = range.ᜂ; column <= range.ᜃ; column++)
		{
			EvaluationContext cell = ᜀ(rowIndex, column, false, true, true);
			if (cell.ᜟ() != -1)
			{
				continue;
			}
			if (source == null)
			{
				cell.ᜀ(15);
			}
			else if (source.qqa())
			{
				cell.ᜀ(source.ᜐ());
			}
		}
	}

	/// <summary>
	/// Column form of ApplyRowStyle: it covers rows range.nwb..range.ᜁ in one column and takes ᜋ()
	/// from a source entry whose ᜇ() is true.
	/// </summary>
	private void ApplyColumnStyle(CellRange range, CellSpan source, int columnIndex)
	{
		for (int rowIndex = range.nwb; rowIndex <= range.ᜁ; rowIndex++)
		{
			EvaluationContext cell = ᜀ(rowIndex, columnIndex, false, true, true);
			if (cell.ᜟ() != -1)
			{
				continue;
			}
			if (source == null)
			{
				cell.ᜀ(15);
			}
			else if (source.ᜇ())
			{
				cell.ᜀ(source.ᜋ());
			}
		}
	}

	/// <summary>
	/// Tests each kcj() item's formula bytes, or its reader's bytes when ᜠ() is set, with
	/// FormulaEvaluator2.ᜁ, and on a hit applies ᜃ(kde()). With reader.ᜃ() true, every existing
	/// item in the reader's range is updated. Otherwise only members whose formula passes
	/// juv().ᜀ(1, …) and resolves to this item's kci() and ᜧ() are updated.
	/// </summary>
	internal void ᜀ(ArrayList names)
	{
		FormulaContext context = Sheet.ᜬ();
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			for (int j = 0; j < row.ᜂ(); j++)
			{
				EvaluationContext cell = row.ᜉ(j);
				if (!cell.kcj())
				{
					continue;
				}
				if (cell.ᜠ() == null)
				{
					byte[] formula = cell.ᜇ();
					if (FormulaEvaluator2.ᜁ(formula, -1, -1, context))
					{
						cell.ᜃ(cell.kde());
					}
					continue;
				}
				RecordReader reader = cell.ᜠ();
				byte[] data = reader.ᜁ();
				if (!FormulaEvaluator2.ᜁ(data, -1, -1, context))
				{
					continue;
				}
				CellRange range = reader.ᜂ();
				if (reader.ᜃ())
				{
					for (int r = range.nwb; r <= range.ᜁ; r++)
					{
						for (int c = range.ᜂ; c <= range.ᜃ; c++)
						{
							EvaluationContext member = ᜀ(r, c, true, false, false);
							if (member != null)
							{
								member.ᜃ(member.kde());
							}
						}
					}
					continue;
				}
				int anchorRow = cell.kci();
				int anchorColumn = cell.ᜧ();
				for (int r = range.nwb; r <= range.ᜁ; r++)
				{
					sprᴞ target = ᜀ(r, true, false);
					if (target == null)
					{
						continue;
					}
					for (int c = range.ᜂ; c <= range.ᜃ; c++)
					{
						EvaluationContext member = target.ᜄ(c);
						if (member == null || !member.kcj())
						{
							continue;
						}
						byte[] memberFormula = member.ᜇ();
						if (!context.juv().ᜀ((byte)1, memberFormula))
						{
							continue;
						}
						context.juv().ᜀ(memberFormula, out int ownerRow, out int ownerColumn);
						if (ownerRow == anchorRow && ownerColumn == anchorColumn)
						{
							member.ᜃ(member.kde());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks rows from the end. Rows with qpl above 65535 are emptied with ᜊ() and their ᜂ() is
	/// added to removed. At the first row within that bound, the trailing rows are cut from the
	/// list and CellCount is lowered by the total so far. In the rows that remain, items past ᜧ()
	/// 255 at each row's end go to row.ᜁ, and a row with no item within 255 is emptied. If no row
	/// is within the bound, ᜇ() clears everything.
	/// </summary>
	internal void ᜆ()
	{
		sprᴞ row = null;
		EvaluationContext cell = null;
		bool trimmed = false;
		bool hasCell = false;
		ᜈ();
		int removed = 0;
		for (int i = Count - 1; i >= 0; i--)
		{
			row = ᜆ(i);
			if (row.qpl > 65535)
			{
				removed += row.ᜂ();
				row.ᜊ();
				continue;
			}
			if (!trimmed)
			{
				if (i != Count - 1)
				{
					CellCount -= removed;
					InnerList.RemoveRange(i + 1, Count - i - 1);
				}
				trimmed = true;
			}
			hasCell = false;
			for (int j = row.ᜂ() - 1; j >= 0; j--)
			{
				cell = row.ᜉ(j);
				if (cell.ᜧ() > 255)
				{
					continue;
				}
				hasCell = true;
				if (j != row.ᜂ() - 1)
				{
					removed += row.ᜂ() - j - 1;
					row.ᜁ(j + 1, row.ᜂ() - j - 1);
				}
				break;
			}
			if (!hasCell)
			{
				removed += row.ᜂ();
				row.ᜊ();
			}
		}
		if (!trimmed)
		{
			ᜇ();
		}
	}

	/// <summary>
	/// qpl of the last row holding an item whose kind is not CellKind4.ᜇ, or -1 when there is none.
	/// </summary>
	internal int ᜉ()
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			sprᴞ row = ᜆ(i);
			ArrayList cells = row.qpq();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				EvaluationContext cell = (EvaluationContext)cells[j];
				if (cell.kcl() != CellKind4.ᜇ)
				{
					return row.qpl;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// qpl of the first row holding an item whose kind is not CellKind4.ᜇ, or -1 when there is
	/// none.
	/// </summary>
	internal int ᜄ()
	{
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			ArrayList cells = row.qpq();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				EvaluationContext cell = (EvaluationContext)cells[j];
				if (cell.kcl() != CellKind4.ᜇ)
				{
					return row.qpl;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// qpl of the last row whose ᜌ() is true, or defaultValue when there is none.
	/// </summary>
	internal int ᜀ(int defaultValue)
	{
		for (int i = Count - 1; i >= 0; i--)
		{
			sprᴞ row = ᜆ(i);
			if (row.ᜌ())
			{
				return row.qpl;
			}
		}
		return defaultValue;
	}

	/// <summary>
	/// Largest ᜧ() among items whose kind is not CellKind4.ᜇ. Each row is scanned from its end, and
	/// the scan stops once ᜧ() drops below the best found so far, since items further left are
	/// smaller. Returns -1 when none qualifies.
	/// </summary>
	internal int ᜃ()
	{
		int maxColumn = -1;
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			ArrayList cells = row.qpq();
			for (int j = cells.Count - 1; j >= 0; j--)
			{
				EvaluationContext cell = (EvaluationContext)cells[j];
				if (cell.ᜧ() < maxColumn)
				{
					break;
				}
				if (cell.kcl() == CellKind4.ᜇ)
				{
					continue;
				}
				maxColumn = cell.ᜧ();
				break;
			}
		}
		return maxColumn;
	}

	/// <summary>
	/// Smallest ᜧ() among items whose kind is not CellKind4.ᜇ. Each row is scanned from the front,
	/// and the scan stops at its first qualifying item or once it passes the current minimum.
	/// Returns -1 rather than int.MaxValue when none qualifies.
	/// </summary>
	internal int ᜀ()
	{
		int minColumn = int.MaxValue;
		for (int i = 0; i < Count; i++)
		{
			sprᴞ row = ᜆ(i);
			ArrayList cells = row.qpq();
			for (int j = 0; j < cells.Count; j++)
			{
				EvaluationContext cell = (EvaluationContext)cells[j];
				if (cell.kcl() == CellKind4.ᜇ)
				{
					if (cell.ᜧ() > minColumn)
					{
						break;
					}
					continue;
				}
				if (cell.ᜧ() < minColumn)
				{
					minColumn = cell.ᜧ();
				}
				break;
			}
		}
		if (minColumn == int.MaxValue)
		{
			return -1;
		}
		return minColumn;
	}
}
