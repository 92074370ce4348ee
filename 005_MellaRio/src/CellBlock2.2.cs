/*
 * Keeps a block's row records in an ArrayList sorted by each record's qrd, and runs lookups,
 * inserts and bulk edits through binary searches that depend on that order. A cursor made of three
 * fields caches the last cell position reached. currentRow is a flat cell index across all
 * records, currentIndex is the record's list position and currentOffset is the cell's position
 * inside that record. GetCellAtOffset and SeekToIndex step from the cursor instead of scanning
 * from the start. Single inserts before the cursor shift it, while the row and column shifts,
 * copies, merges and trims call ResetCursor first and correct cellTotal when they drop records.
 */
using System;
using System.Collections;

internal partial class CellBlock2 : CollectionBase
{
	/// <summary>
	/// Every record created here gets this workbook's owk() and ᜢ() results, and the range edits
	/// read or clear this workbook's lists.
	/// </summary>
	internal Workbook2 workbook;
	/// <summary>
	/// Running cell count across all records, kept in step by adding or subtracting each record's
	/// ᜂ(). FindCell, SeekToIndex and GetCellAtOffset accept flat indexes 0 to cellTotal - 1.
	/// </summary>
	internal int cellTotal;
	/// <summary>
	/// Flat cell index of the cursor across all records, not a row number; -1 means there is no
	/// cursor.
	/// </summary>
	internal int currentRow = -1;
	/// <summary>
	/// List position of the record that holds the cursor cell.
	/// </summary>
	internal int currentIndex = -1;
	/// <summary>
	/// Position of the cursor cell inside the record at currentIndex.
	/// </summary>
	internal int currentOffset = -1;

	/// <summary>
	/// Starts with no records, cellTotal 0 and the cursor off; capacity only presizes the base
	/// list.
	/// </summary>
	internal CellBlock2(Workbook2 workbook, double height, int capacity) : base(capacity)
	{
		this.workbook = workbook;
	}

	/// <summary>
	/// Passes the same two values to each record in list order. The cast to ushort truncates
	/// height, so 15.75 arrives as 15.
	/// </summary>
	internal void SetRecordAttributes(double height, bool flag)
	{
		for (int index = 0; index < this.InnerList.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			record.ᜀ((ushort)height);
			record.ᜂ(flag);
		}
	}

	/// <summary>
	/// Positional access with no search; ArrayList throws ArgumentOutOfRangeException for an index
	/// outside 0..Count-1.
	/// </summary>
	public sprᴟ GetRecord(int index)
	{
		return (sprᴟ)this.InnerList[index];
	}

	/// <summary>
	/// Reading this indexer can grow the list: a missing row gets a new record inserted at the
	/// sorted position that TryFindRecord reports.
	/// </summary>
	public sprᴟ this[int row]
	{
		get
		{
			if (row < 0)
			{
				throw new ArgumentException();
			}
			int position;
			if (this.TryFindRecord(row, out position))
			{
				return (sprᴟ)this.InnerList[position];
			}
			sprᴟ record = new sprᴟ(row, this, (double)this.workbook.owk(), this.workbook.ᜢ());
			this.InnerList.Insert(position, record);
			// A record inserted at or before the cursor's record pushes that record one slot
			// right, so currentIndex follows it; currentRow is left unchanged.
			if (this.HasMoreCells && this.currentIndex >= position)
			{
				this.currentIndex++;
			}
			return record;
		}
	}

	/// <summary>
	/// Appends without searching, so callers must add rows in ascending order to keep the sort
	/// every search here relies on. cellTotal is not touched.
	/// </summary>
	internal sprᴟ AddRecord(int row, int capacity)
	{
		sprᴟ record = new sprᴟ(row, this, (double)this.workbook.owk(), capacity);
		this.InnerList.Add(record);
		return record;
	}

	/// <summary>
	/// Same ordering rule as AddRecord, for a record built elsewhere.
	/// </summary>
	internal sprᴟ AppendRecord(sprᴟ record)
	{
		this.InnerList.Add(record);
		return record;
	}

	/// <summary>
	/// With findOnly true, FindOrInsertRecord never inserts, so a missing row yields null.
	/// </summary>
	internal sprᴟ GetOrCreateRecord(int row)
	{
		return this.FindOrInsertRecord(row, true, false);
	}

	internal sprᴟ PeekRecord(int index)
	{
		return this.GetRecord(index);
	}

	/// <summary>
	/// The last record is checked first, so a row past the end is appended after one comparison.
	/// adjustCursor decides whether a mid-list insert at or before the cursor's record shifts
	/// currentIndex. The empty-list and append paths need no shift because no record sits after the
	/// new one.
	/// </summary>
	internal sprᴟ FindOrInsertRecord(int row, bool findOnly, bool adjustCursor)
	{
		sprᴟ record;
		if (this.Count == 0)
		{
			if (findOnly)
			{
				return null;
			}
			record = new sprᴟ(row, this, (double)this.workbook.owk(), this.workbook.ᜢ());
			this.InnerList.Add(record);
			return record;
		}
		int low = 0;
		int high = this.Count - 1;
		int middle = 0;
		sprᴟ current = (sprᴟ)this.InnerList[high];
		if (current.qrd == row)
		{
			return current;
		}
		if (current.qrd < row)
		{
			if (findOnly)
			{
				return null;
			}
			record = new sprᴟ(row, this, (double)this.workbook.owk(), this.workbook.ᜢ());
			this.InnerList.Add(record);
			return record;
		}
		// Plain bisection; on exit, middle holds the last probed position, which is next to the
		// insertion point.
		while (low <= high)
		{
			middle = (low + high) / 2;
			current = (sprᴟ)this.InnerList[middle];
			if (current.qrd == row)
			{
				return current;
			}
			if (current.qrd < row)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		if (findOnly)
		{
			return null;
		}
		record = new sprᴟ(row, this, (double)this.workbook.owk(), this.workbook.ᜢ());
		// A smaller last probe means the new row belongs one slot right. Example: rows 2,5,9 and
		// row 3 probe 5, then 2, ending at middle 0; since 2 < 3, the insert goes to position 1.
		if (current.qrd < row)
		{
			middle++;
		}
		this.InnerList.Insert(middle, record);
		if (adjustCursor && this.HasMoreCells && this.currentIndex >= middle)
		{
			this.currentIndex++;
		}
		return record;
	}

	/// <summary>
	/// Exact match only: returns -1 for an empty list or an absent row, and never reports an
	/// insertion point.
	/// </summary>
	internal int FindRecordIndex(int row)
	{
		if (this.Count == 0)
		{
			return -1;
		}
		return this.FindExactRowIndex(row, 0, this.Count - 1);
	}

	/// <summary>
	/// Searches only positions low..high, so callers must pass valid positions. Both ends are
	/// checked before bisecting. Example: rows 1,4,7 and row 5 give 1 &lt; 5 and 7 &gt; 5, then the
	/// probe at 1 (4) moves low to 2 and the probe at 2 (7) ends the search with -1.
	/// </summary>
	internal int FindExactRowIndex(int row, int low, int high)
	{
		if (this.Count == 0)
		{
			return -1;
		}
		sprᴟ record = (sprᴟ)this.InnerList[low];
		if (record.qrd == row)
		{
			return low;
		}
		if (record.qrd > row)
		{
			return -1;
		}
		record = (sprᴟ)this.InnerList[high];
		if (record.qrd == row)
		{
			return high;
		}
		if (record.qrd < row)
		{
			return -1;
		}
		while (low <= high)
		{
			int middle = (low + high) / 2;
			record = (sprᴟ)this.InnerList[middle];
			if (record.qrd == row)
			{
				return middle;
			}
			if (record.qrd < row)
			{
				low = middle + 1;
			}
			else
			{
				high = middle - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// A hit returns the position. A miss returns a negative value: insertion point p is encoded as
	/// -p - 1, so -high - 2 means just after high. Callers tell the two apart by sign.
	/// </summary>
	internal int FindInsertionIndex(int row, int low, int high)
	{
		if (low > row || this.Count == 0)
		{
			return -low - 1;
		}
		int value = ((sprᴟ)this.InnerList[low]).qrd;
		if (value == row)
		{
			return low;
		}
		if (value > row)
		{
			return -low - 1;
		}
		if (high > row)
		{
			high = row;
		}
		if (low == high)
		{
			return -high - 2;
		}
		value = ((sprᴟ)this.InnerList[high]).qrd;
		if (value == row)
		{
			return high;
		}
		if (value < row)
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
			value = ((sprᴟ)this.InnerList[middle]).qrd;
			if (value == row)
			{
				return middle;
			}
			if (value > row)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		// When the search ended above the last probe, middle moves past it so the encoded value
		// names the slot where the row would go.
		if (middle < low)
		{
			middle++;
		}
		return -middle - 1;
	}

	/// <summary>
	/// Clears all three cursor fields together; the early return relies on currentRow being -1
	/// whenever the cursor is off.
	/// </summary>
	internal void ResetCursor()
	{
		if (this.currentRow == -1)
		{
			return;
		}
		this.currentRow = (this.currentIndex = (this.currentOffset = -1));
	}

	/// <summary>
	/// Places the cursor at flat cell index by walking records from the start and subtracting each
	/// record's ᜂ() until the index falls inside one. currentRow keeps the original index because
	/// it is set before index is reduced. Example: ᜂ() values 3, 0, 2 and index 4 leave 1 after the
	/// first record, skip the empty one, and land on the third record at offset 1.
	/// </summary>
	internal EvaluationContext FindCell(int index)
	{
		if (this.cellTotal == 0 || index >= this.cellTotal)
		{
			return null;
		}
		this.currentRow = index;
		// The final flat index is found from the back, passing trailing records whose ᜂ() is 0,
		// instead of walking every record.
		if (index == this.cellTotal - 1)
		{
			for (this.currentIndex = this.InnerList.Count - 1; this.currentIndex >= 0; this.currentIndex--)
			{
				sprᴟ last = (sprᴟ)this.InnerList[this.currentIndex];
				int lastCount = last.ᜂ();
				if (lastCount != 0)
				{
					this.currentOffset = lastCount - 1;
					return last.ᜉ(this.currentOffset);
				}
			}
		}
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			sprᴟ record = (sprᴟ)this.InnerList[i];
			int count = record.ᜂ();
			if (count == 0)
			{
				continue;
			}
			if (index < count)
			{
				this.currentIndex = i;
				this.currentOffset = index;
				return record.ᜉ(this.currentOffset);
			}
			index -= count;
		}
		return null;
	}

	/// <summary>
	/// Also false once currentRow reaches cellTotal, so the stepping methods treat a cursor past
	/// the last cell as absent.
	/// </summary>
	internal bool HasMoreCells
	{
		get
		{
			return this.currentRow != -1 && this.currentRow < this.cellTotal;
		}
	}

	/// <summary>
	/// For each record whose qrd lies in firstRow..lastRow, finds the contiguous run of cells whose
	/// ᜧ() lies within the column bounds and passes its start and length to record.ᜁ. The outer
	/// break relies on row order, and the inner break assumes cells are ordered by ᜧ().
	/// </summary>
	internal void ReadCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.workbook.owl().ᜧ().ᜥ();
		for (int index = 0; index < this.InnerList.Count; index++)
		{
			sprᴟ record = (sprᴟ)this.InnerList[index];
			if (record.qrd > lastRow)
			{
				break;
			}
			if (record.qrd < firstRow)
			{
				continue;
			}
			// The cursor is dropped when it points at or after this record, because this record's
			// cells may change.
			if (this.currentIndex >= index)
			{
				this.ResetCursor();
			}
			int first = -1;
			int last = -1;
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.ᜧ() > lastColumn)
				{
					break;
				}
				if (cell.ᜧ() < firstColumn)
				{
					continue;
				}
				if (first == -1)
				{
					first = i;
				}
				last = i;
			}
			if (first != -1)
			{
				// Example: ᜧ() values 1,3,5,8 with columns 2..6 give first 1 and last 2, so ᜁ(1,
				// 2).
				record.ᜁ(first, last - first + 1);
			}
		}
		// Then drops entries of the workbook's gxl() list whose bounds lie wholly inside the
		// rectangle.
		ValueList values = this.workbook.owl().gxl();
		if (values.Count == 0)
		{
			return;
		}
		for (int i = 0; i < values.Count; i++)
		{
			sprẆ item = values.ᜀ(i);
			if (item.ivq() >= firstRow && item.ivr() <= lastRow && item.ᜭ() >= firstColumn && item.ᜇ() <= lastColumn)
			{
				values.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Clears a workbook-level list, then empties the records, zeroes cellTotal and turns the
	/// cursor off.
	/// </summary>
	public void ClearAll()
	{
		this.workbook.ᜬ().ᝅ().ᜥ();
		this.InnerList.Clear();
		this.cellTotal = 0;
		this.currentRow = (this.currentIndex = (this.currentOffset = -1));
	}

	/// <summary>
	/// When the record's qrs() holds, the cell gets the record's ᜐ(). Otherwise the value comes
	/// from the workbook's Track list entry for the cell's ᜧ(), if that entry is found and usable.
	/// When the lookup returns -1, kdt is set from the list instead.
	/// </summary>
	internal void FillCell(EvaluationContext cell, sprᴟ record)
	{
		if (record.qrs())
		{
			cell.ᜀ(record.ᜐ());
			return;
		}
		RowList tracks = this.workbook.ᜰ();
		int column = cell.ᜧ();
		int index = tracks.ᜁ(column);
		if (index == -1)
		{
			cell.kdt = tracks.ᜂ(cell.ᜧ());
			return;
		}
		Track track = tracks.ᜆ(index);
		if (track.IsUsable())
		{
			cell.ᜀ(track.Code());
		}
	}

	/// <summary>
	/// findOnly turns this into a pure lookup; fill runs FillCell on a newly made cell;
	/// adjustCursor lets inserts before the cursor move it.
	/// </summary>
	internal EvaluationContext LocateCell(int row, int column, bool findOnly, bool fill, bool adjustCursor)
	{
		EvaluationContext cell;
		if (this.cellTotal == 0)
		{
			if (findOnly)
			{
				return null;
			}
			sprᴟ first = this.FindOrInsertRecord(row, false, false);
			cell = first.ᜇ(column);
			if (fill)
			{
				this.FillCell(cell, first);
			}
			// Assigned rather than incremented, because this branch runs only while cellTotal is
			// 0.
			this.cellTotal = 1;
			return cell;
		}
		int position = -1;
		sprᴟ record;
		if (this.TryFindRecord(row, out position))
		{
			record = (sprᴟ)this.InnerList[position];
			// Cursor tracking is only requested from the record when a cursor exists.
			bool trackCursor = adjustCursor && this.currentRow >= 0;
			return record.ᜀ(this, column, findOnly, fill, trackCursor, position);
		}
		if (findOnly)
		{
			return null;
		}
		record = new sprᴟ(row, this, (double)this.workbook.owk(), this.workbook.ᜢ());
		this.InnerList.Insert(position, record);
		cell = record.ᜇ(column);
		this.cellTotal++;
		if (fill)
		{
			this.FillCell(cell, record);
		}
		// The new record and its one cell sit before the cursor cell when position is at or before
		// currentIndex, so the flat index and the record position each move up by one.
		if (adjustCursor && this.HasMoreCells && position <= this.currentIndex)
		{
			this.currentRow++;
			this.currentIndex++;
		}
		return cell;
	}

	/// <summary>
	/// Calls record.ᜅ with the offset of the cell at row and column, then lowers the cursor's flat
	/// index when that offset lay before the cursor. Nothing happens if the row or column is
	/// absent; cellTotal is not changed here.
	/// </summary>
	internal void MoveCursor(int row, int column)
	{
		int position = -1;
		if (!this.TryFindRecord(row, out position))
		{
			return;
		}
		sprᴟ record = this.GetRecord(position);
		int offset = record.ᜃ(column);
		if (offset == -1)
		{
			return;
		}
		record.ᜅ(offset);
		if (!this.HasMoreCells)
		{
			this.ResetCursor();
			return;
		}
		// A cell in an earlier record only lowers currentRow; currentIndex and currentOffset still
		// name the same cell.
		if (this.currentIndex > position)
		{
			this.currentRow--;
			return;
		}
		if (this.currentIndex != position)
		{
			return;
		}
		// In the cursor's own record but before its offset, the offset and the flat index both
		// drop by one.
		if (this.currentOffset > offset)
		{
			this.currentOffset--;
			this.currentRow--;
			return;
		}
		if (this.currentOffset != offset || record.ᜂ() != offset)
		{
			return;
		}
		if (record.ᜂ() != 0)
		{
			this.currentOffset--;
			this.currentRow--;
			return;
		}
		// Moves the cursor to offset 0 of the next record whose ᜂ() is nonzero, or turns it off
		// when none remains.
		for (position++; position < this.Count; position++)
		{
			record = this.GetRecord(position);
			if (record.ᜂ() != 0)
			{
				this.currentIndex = position;
				this.currentOffset = 0;
				return;
			}
		}
		this.ResetCursor();
	}

	/// <summary>
	/// GetCellAtOffset leaves the cursor on the target cell, so currentIndex and currentOffset name
	/// the qri() entry to remove. Afterwards the cursor is kept on the following cell, or on the
	/// new last cell when the removed cell was last.
	/// </summary>
	internal void RemoveCells(int index)
	{
		EvaluationContext cell = this.GetCellAtOffset(index);
		if (cell == null)
		{
			return;
		}
		cell.kdy();
		cell.ᜧ();
		sprᴟ record = (sprᴟ)this.InnerList[this.currentIndex];
		record.qri().RemoveAt(this.currentOffset);
		this.cellTotal--;
		// Removing the only cell turns the cursor off.
		if (this.cellTotal == 0)
		{
			this.currentRow = (this.currentIndex = (this.currentOffset = -1));
			return;
		}
		// With cells left after the offset, the cursor already names the next cell under the same
		// flat index.
		if (this.currentOffset < record.ᜂ())
		{
			return;
		}
		// currentRow equal to the new cellTotal means the removed cell was last, so the cursor
		// moves to the last cell of the nearest earlier record that has any.
		if (this.currentRow == this.cellTotal)
		{
			this.currentRow--;
			for (; this.currentIndex >= 0; this.currentIndex--)
			{
				record = (sprᴟ)this.InnerList[this.currentIndex];
				if (record.qri().Count != 0)
				{
					this.currentOffset = record.qri().Count - 1;
					return;
				}
			}
			return;
		}
		// Otherwise the next cell is at offset 0 of the following record whose ᜂ() is nonzero.
		for (this.currentIndex++; this.currentIndex < this.Count; this.currentIndex++)
		{
			record = (sprᴟ)this.InnerList[this.currentIndex];
			if (record.ᜂ() != 0)
			{
				this.currentOffset = 0;
				return;
			}
		}
	}

	/// <summary>
	/// Positions after index shift down, so the cursor is reset; cellTotal loses the record's ᜂ().
	/// </summary>
	public void RemoveRecordAt(int index)
	{
		sprᴟ record = (sprᴟ)this.InnerList[index];
		this.InnerList.RemoveAt(index);
		this.ResetCursor();
		this.cellTotal -= record.ᜂ();
	}

	/// <summary>
	/// Moves the cursor exactly as GetCellAtOffset does but returns whether the index was in range
	/// instead of a cell.
	/// </summary>
	internal bool SeekToIndex(int index)
	{
		if (index < 0 || index >= this.cellTotal)
		{
			return false;
		}
		// Without a valid cursor, or for index 0, a full FindCell scan places it.
		if (!this.HasMoreCells || index == 0)
		{
			this.FindCell(index);
			return true;
		}
		int steps = index - this.currentRow;
		if (steps == 0)
		{
			return true;
		}
		sprᴟ record;
		if (steps < 0)
		{
			this.currentRow = index;
			if (this.currentOffset + steps >= 0)
			{
				this.currentOffset += steps;
				return true;
			}
			steps += this.currentOffset + 1;
			for (this.currentIndex--; this.currentIndex >= 0; this.currentIndex--)
			{
				record = (sprᴟ)this.InnerList[this.currentIndex];
				steps += record.ᜂ();
				if (steps > 0)
				{
					this.currentOffset = steps - 1;
					return true;
				}
			}
			return true;
		}
		this.currentRow = index;
		record = (sprᴟ)this.InnerList[this.currentIndex];
		int remaining = record.ᜂ() - this.currentOffset - 1;
		if (remaining >= steps)
		{
			this.currentOffset += steps;
			return true;
		}
		steps -= remaining;
		for (this.currentIndex++; this.currentIndex < this.InnerList.Count; this.currentIndex++)
		{
			record = (sprᴟ)this.InnerList[this.currentIndex];
			int count = record.ᜂ();
			if (count == 0)
			{
				continue;
			}
			if (steps <= count)
			{
				this.currentOffset = steps - 1;
				return true;
			}
			steps -= count;
		}
		return true;
	}

	/// <summary>
	/// Returns the cell at a flat index and leaves the cursor there. It steps forward or back from
	/// the cursor rather than rescanning, so sequential reads touch few records. Returns null
	/// outside 0..cellTotal-1.
	/// </summary>
	internal EvaluationContext GetCellAtOffset(int index)
	{
		if (index < 0 || index >= this.cellTotal)
		{
			return null;
		}
		if (!this.HasMoreCells || index == 0)
		{
			return this.FindCell(index);
		}
		int steps = index - this.currentRow;
		if (steps == 0)
		{
			// Same index: the cursor cell is returned and nothing moves.
			return ((sprᴟ)this.InnerList[this.currentIndex]).ᜉ(this.currentOffset);
		}
		sprᴟ record;
		if (steps < 0)
		{
			this.currentRow = index;
			record = (sprᴟ)this.InnerList[this.currentIndex];
			if (this.currentOffset + steps >= 0)
			{
				this.currentOffset += steps;
				return record.ᜉ(this.currentOffset);
			}
			// steps becomes a negative count still to go back once the current record's earlier
			// cells are used up. Each previous record adds its ᜂ() until the count is positive,
			// and steps - 1 is then the offset. Example: offset 1 and steps -4 give -2, and a
			// previous record with ᜂ() 5 gives 3, so offset 2.
			steps += this.currentOffset + 1;
			for (this.currentIndex--; this.currentIndex >= 0; this.currentIndex--)
			{
				record = (sprᴟ)this.InnerList[this.currentIndex];
				steps += record.ᜂ();
				if (steps > 0)
				{
					this.currentOffset = steps - 1;
					return record.ᜉ(this.currentOffset);
				}
			}
			return null;
		}
		this.currentRow = index;
		record = (sprᴟ)this.InnerList[this.currentIndex];
		// remaining counts the cells after the cursor in its record. Example: with ᜂ() 5 and
		// offset 1, remaining is 3, so steps up to 3 only advance the offset.
		int remaining = record.ᜂ() - this.currentOffset - 1;
		if (remaining >= steps)
		{
			this.currentOffset += steps;
			return record.ᜉ(this.currentOffset);
		}
		// Leftover steps count into the following records, skipping those whose ᜂ() is 0. Example:
		// steps 5 with remaining 3 leaves 2, and a next record with ᜂ() 4 gives offset 1.
		steps -= remaining;
		for (this.currentIndex++; this.currentIndex < this.InnerList.Count; this.currentIndex++)
		{
			record = (sprᴟ)this.InnerList[this.currentIndex];
			int count = record.ᜂ();
			if (count == 0)
			{
				continue;
			}
			if (steps <= count)
			{
				this.currentOffset = steps - 1;
				return record.ᜉ(this.currentOffset);
			}
			steps -= count;
		}
		return null;
	}

	/// <summary>
	/// Succeeds only when the record and a cell for the column both exist. A missing record leaves
	/// position at TryFindRecord's insertion point rather than -1.
	/// </summary>
	internal bool TryFindRange(int row, int column, out int position, out int offset)
	{
		position = (offset = -1);
		if (!this.TryFindRecord(row, out position))
		{
			return false;
		}
		int idxRow = position;
		offset = ((sprᴟ)this.InnerList[idxRow]).ᜃ(column);
		return offset != -1;
	}

	/// <summary>
	/// Gives the last record's qrd, not a list position, and 0 for an empty block. WriteRecordCells
	/// starts its downward row loop from this value.
	/// </summary>
	internal int LastRecordIndex
	{
		get
		{
			if (this.Count == 0)
			{
				return 0;
			}
			return ((sprᴟ)this.InnerList[this.InnerList.Count - 1]).qrd;
		}
	}

	/// <summary>
	/// Because the list is sorted, the scan stops with -1 at the first record past lastRow.
	/// </summary>
	internal int FindFirstIndexInRange(int firstRow, int lastRow)
	{
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			sprᴟ record = (sprᴟ)this.InnerList[i];
			if (record.qrd > lastRow)
			{
				return -1;
			}
			if (record.qrd >= firstRow)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns true with the record's position, or false with the position that keeps the order if
	/// a record for row were inserted (Count when it belongs after all). The last record is tried
	/// first so appends are cheap.
	/// </summary>
	internal bool TryFindRecord(int row, out int position)
	{
		if (this.InnerList.Count == 0)
		{
			position = 0;
			return false;
		}
		int middle = 0;
		int low = 0;
		int high = this.InnerList.Count - 1;
		sprᴟ record = (sprᴟ)this.InnerList[high];
		if (record.qrd == row)
		{
			position = high;
			return true;
		}
		if (record.qrd < row)
		{
			position = high + 1;
			return false;
		}
		// A valid cursor's record is compared next and bounds the bisection to the side where row
		// must lie, which speeds repeated access near the cursor.
		if (this.HasMoreCells)
		{
			record = (sprᴟ)this.InnerList[this.currentIndex];
			if (record.qrd == row)
			{
				position = this.currentIndex;
				return true;
			}
			if (record.qrd > row)
			{
				high = this.currentIndex;
			}
			else
			{
				low = this.currentIndex;
			}
		}
		while (low <= high)
		{
			middle = (low + high) / 2;
			int difference = row - ((sprᴟ)this.InnerList[middle]).qrd;
			if (difference == 0)
			{
				position = middle;
				return true;
			}
			if (difference < 0)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}
		// After a miss, middle is the last probe and sits next to the insertion point. A row above
		// it goes one slot right. Example: rows 2,5,9 and row 3 end at middle 0, and 3 > 2 gives
		// position 1.
		if (row <= ((sprᴟ)this.InnerList[middle]).qrd)
		{
			position = middle;
		}
		else
		{
			position = middle + 1;
		}
		return false;
	}

	/// <summary>
	/// Replaces positions idxRow..lastIndex with all of source's records, or, when idxRow is -1,
	/// inserts them at the sorted position of source's first row, so source must then be non-empty.
	/// removedCells must be the ᜂ() total of the replaced records. The same record objects end up
	/// in both lists.
	/// </summary>
	internal void SpliceRecords(int idxRow, int lastIndex, int removedCells, CellBlock2 source)
	{
		if (idxRow != -1)
		{
			this.InnerList.RemoveRange(idxRow, lastIndex - idxRow + 1);
			this.InnerList.InsertRange(idxRow, source.InnerList);
		}
		else
		{
			int firstRow = source.GetRecord(0).qrd;
			this.TryFindRecord(firstRow, out idxRow);
			this.InnerList.InsertRange(idxRow, source.InnerList);
		}
		this.cellTotal -= removedCells;
		for (int i = 0; i < source.Count; i++)
		{
			this.cellTotal += source.GetRecord(i).ᜂ();
		}
	}

	/// <summary>
	/// Shifts rows at or after row down by count in three passes. The first pass checks cells and
	/// trims records that would pass 1048575. The second renumbers records and passes the shift to
	/// each cell. The third optionally seeds the new rows from row - 1.
	/// </summary>
	internal void LoadRows(int row, int count, sprᬺ options)
	{
		this.ResetCursor();
		// Keys already checked are skipped, so each formula owner's bounds are tested once.
		Hashtable checkedFormulas = new Hashtable();
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.ᜬ())
				{
					cell.ᝈ();
				}
				else if (cell.ker())
				{
					int formulaRow;
					int formulaColumn;
					this.workbook.ᜬ().jwl().ᜀ(cell.ᜇ(), out formulaRow, out formulaColumn);
					// Column goes into the upper 32 bits and row into the lower; column 2 and row
					// 5 give 8589934597.
					long key = (long)formulaColumn << 32 | formulaRow;
					if (checkedFormulas[key] == null)
					{
						EvaluationContext owner = this.workbook.ᜌ(formulaRow, formulaColumn);
						CellBounds bounds = owner.ᜠ().ᜂ();
						if (row > bounds.nxq && row <= bounds.ᜁ)
						{
							throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
						}
						checkedFormulas.Add(key, true);
					}
				}
				// A cell whose keb() is not ᜇ cannot be pushed past 1048575; the others are
				// dropped along with their record below.
				if (cell.keb() != BorderKind.ᜇ && record.qrd + count > 1048575)
				{
					throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
				}
			}
			if (record.qrd + count > 1048575)
			{
				// index-- makes the loop revisit the slot that the next record moved into.
				this.RemoveRecordAt(index--);
			}
		}
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.qrd >= row)
			{
				// Only records at or after row get a new qrd, but every cell in every record
				// receives row and count.
				record.ᜀ(record.qrd + count);
			}
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				cell.ᜁ(row, count, this.workbook.owl(), true);
			}
		}
		if (options.ᜀ && this.Count != 0 && row > 0)
		{
			// The new rows are filled only when row - 1 has a record; each of the count rows is
			// created and given ᜁ(previous).
			sprᴟ previous = this.FindOrInsertRecord(row - 1, true, false);
			if (previous != null)
			{
				for (int i = 0; i < count; i++)
				{
					sprᴟ inserted = this.FindOrInsertRecord(row + i, false, false);
					inserted.ᜁ(previous);
				}
			}
		}
		if (options.ᜁ)
		{
			this.CopyRowFormats(row, count);
		}
	}

	/// <summary>
	/// Same validate, trim and renumber passes as LoadRows, with options taken from a RangeStyle.
	/// </summary>
	internal void ApplyStyle(int row, int count, RangeStyle style)
	{
		this.ResetCursor();
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (style.ᜁ && cell.ᜬ())
				{
					cell.ᝈ();
				}
				if (cell.keb() != BorderKind.ᜇ && record.qrd + count > 1048575)
				{
					throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
				}
			}
			if (record.qrd + count > 1048575)
			{
				this.RemoveRecordAt(index--);
			}
		}
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.qrd >= row)
			{
				record.ᜀ(record.qrd + count);
			}
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				cell.ᜁ(row, count, this.workbook.owl(), true);
			}
		}
		if (this.Count != 0)
		{
			// Example: style.ᜃ 20 with ᜏ() 96 gives 15. New rows copy the previous row's ᜋ() only
			// when this value differs from gxf().owk().
			double height = style.ᜃ * 72d / this.workbook.owl().ᜯ().ᜏ();
			if (row > 0 && style.ᜄ && height != this.workbook.owl().gxf().owk())
			{
				sprᴟ previous = this.FindOrInsertRecord(row - 1, true, false);
				if (previous != null)
				{
					for (int i = 0; i < count; i++)
					{
						sprᴟ inserted = this.FindOrInsertRecord(row + i, false, false);
						inserted.ᜀ(previous.ᜋ());
					}
				}
			}
		}
		if (style.ᜀ)
		{
			this.CopyRowFormats(row, count);
		}
	}

	/// <summary>
	/// Collects each cell's ᜢ() from row - 1, keyed by ᜧ(), and applies them to the same keys in
	/// rows row..row+count-1, creating those records. Nothing happens for row 0 or when row - 1 has
	/// no cells. Hashtable.Add throws if two cells share a ᜧ().
	/// </summary>
	private void CopyRowFormats(int row, int count)
	{
		if (row <= 0)
		{
			return;
		}
		Hashtable formats = new Hashtable();
		sprᴟ record = this.FindOrInsertRecord(row - 1, true, false);
		if (record != null)
		{
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				formats.Add(cell.ᜧ(), cell.ᜢ());
			}
		}
		if (formats.Count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			record = this.FindOrInsertRecord(row + i, false, false);
			foreach (int column in formats.Keys)
			{
				record.ᜂ(column).ᜀ((int)formats[column]);
			}
		}
	}

	/// <summary>
	/// Cells whose ᜧ() lies in column..column+count-1 go through record.ᜅ; the rest receive a shift
	/// of -count. The i-- revisits slot i, matching a list that shrank by one.
	/// </summary>
	internal void RemoveGap(int column, int count)
	{
		this.ResetCursor();
		this.CommitCursor();
		int lastColumn = column + count - 1;
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.ᜧ() < column || cell.ᜧ() > lastColumn)
				{
					cell.ᜀ(column, -count, this.workbook.owl(), true);
				}
				else
				{
					record.ᜅ(i--);
				}
			}
		}
	}

	/// <summary>
	/// Records in row..row+count-1 form one contiguous run in sorted order and are removed together
	/// after the loop. Later records drop by count and all remaining cells receive -count. Example:
	/// row 4 with count 2 removes rows 4 and 5 and renumbers row 7 to 5.
	/// </summary>
	internal void ShrinkRange(int row, int count)
	{
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.keb() == BorderKind.ᜄ)
				{
					cell.ᝈ();
				}
			}
		}
		int first = -1;
		int last = -1;
		int removedCells = 0;
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.qrd >= row && record.qrd < row + count)
			{
				if (first == -1)
				{
					first = index;
				}
				last = index;
				removedCells += this.GetRecord(index).ᜂ();
				continue;
			}
			if (record.qrd >= row + count)
			{
				record.ᜀ(record.qrd - count);
			}
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				cell.ᜁ(row, -count, this.workbook.owl(), true);
			}
		}
		if (first == -1)
		{
			return;
		}
		// The cursor and cellTotal are touched only when the band held records.
		this.ResetCursor();
		this.cellTotal -= removedCells;
		this.InnerList.RemoveRange(first, last - first + 1);
	}

	/// <summary>
	/// Leaves the cursor fields alone; it calls ᝈ() on every cell whose ᜬ() holds.
	/// </summary>
	internal void CommitCursor()
	{
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.ᜬ())
				{
					cell.ᝈ();
				}
			}
		}
	}

	/// <summary>
	/// Appends copies of source's records and cells in source order through AddRecord, so this
	/// block must be empty or hold only lower rows. cellTotal is then set to source's count.
	/// </summary>
	internal void CopyFrom(CellBlock2 source, CellSource cellSource)
	{
		for (int i = 0; i < source.Count; i++)
		{
			sprᴟ sourceRecord = source.GetRecord(i);
			sprᴟ record = this.AddRecord(sourceRecord.qrd, sourceRecord.qri().Count);
			record.ᜀ(sourceRecord, cellSource);
			for (int j = 0; j < sourceRecord.ᜂ(); j++)
			{
				EvaluationContext sourceCell = sourceRecord.ᜉ(j);
				EvaluationContext cell = record.ᜇ(sourceCell.ᜧ());
				cell.ᜀ(sourceCell, cellSource);
			}
		}
		this.cellTotal = source.cellTotal;
	}

	/// <summary>
	/// Copies rowCount rows of source starting at sourceRow onto rows starting at targetRow. A
	/// source row without a record makes any target record get ᜃ(false) and ᜊ(). For another block,
	/// source rows first get sourceBook.ᜄ for each usable Track whose slot has no same-slot Track
	/// here.
	/// </summary>
	internal void MergeRecordRange(CellBlock2 source, int sourceRow, int targetRow, int rowCount)
	{
		this.ResetCursor();
		Workbook2 sourceBook = source.workbook;
		if (source != this)
		{
			for (int i = 0; i < sourceBook.ᜰ().Count; i++)
			{
				Track track = sourceBook.ᜰ().ᜆ(i);
				if (!track.IsUsable())
				{
					continue;
				}
				Track existing = this.workbook.ᜰ().ᜄ(track.Slot());
				if (track.IsSameSlot(existing))
				{
					continue;
				}
				for (int j = 0; j < rowCount; j++)
				{
					sourceBook.ᜄ(sourceRow + j, track.Slot(), false);
				}
			}
		}
		// When the target range lies below an overlapping source in the same block, rows go last
		// to first so each source row is read before it is overwritten. Example: sourceRow 2,
		// targetRow 4 and rowCount 3 copy 4→6, then 3→5, then 2→4.
		bool overlapping = source == this && sourceRow < targetRow && sourceRow + rowCount > targetRow;
		if (overlapping)
		{
			for (int i = rowCount - 1; i >= 0; i--)
			{
				int index = source.FindRecordIndex(sourceRow + i);
				if (index == -1)
				{
					index = this.FindRecordIndex(targetRow + i);
					if (index != -1)
					{
						sprᴟ stale = this.GetRecord(index);
						stale.ᜃ(false);
						stale.ᜊ();
					}
					continue;
				}
				sprᴟ sourceRecord = source.GetRecord(index);
				sprᴟ targetRecord = this.FindOrInsertRecord(i + targetRow, false, true);
				targetRecord.ᜁ(sourceRecord);
				for (int j = 0; j < sourceRecord.ᜂ(); j++)
				{
					EvaluationContext sourceCell = sourceRecord.ᜉ(j);
					EvaluationContext targetCell = targetRecord.ᜀ(sourceCell.ᜧ(), false, true);
					targetCell.ᜂ(sourceCell);
				}
			}
			return;
		}
		for (int i = 0; i < rowCount; i++)
		{
			int index = source.FindRecordIndex(sourceRow + i);
			if (index == -1)
			{
				index = this.FindRecordIndex(targetRow + i);
				if (index != -1)
				{
					sprᴟ stale = this.GetRecord(index);
					stale.ᜃ(false);
					stale.ᜊ();
				}
				continue;
			}
			sprᴟ sourceRecord = source.GetRecord(index);
			sprᴟ targetRecord = this.FindOrInsertRecord(i + targetRow, false, true);
			targetRecord.ᜁ(sourceRecord);
			for (int j = 0; j < sourceRecord.ᜂ(); j++)
			{
				EvaluationContext sourceCell = sourceRecord.ᜉ(j);
				EvaluationContext targetCell = targetRecord.ᜀ(sourceCell.ᜧ(), false, true);
				targetCell.ᜂ(sourceCell);
			}
		}
	}

	/// <summary>
	/// First removes this block's cells whose ᜧ() lies in targetColumn..targetColumn+columnCount-1,
	/// then copies source cells from the band at sourceColumn into it. For records whose qrs()
	/// holds, every column of the band is filled: existing cells are copied, and empty ones get
	/// qrr() when the two workbooks' ᜬ() objects differ, or ᜐ() otherwise.
	/// </summary>
	internal void CopyColumnRange(CellBlock2 source, int sourceColumn, int targetColumn, int columnCount)
	{
		sprᴟ record;
		this.ResetCursor();
		for (int index = 0; index < this.Count; index++)
		{
			record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = (EvaluationContext)record.qri()[i];
				if (cell.ᜧ() < targetColumn)
				{
					continue;
				}
				if (cell.ᜧ() >= targetColumn + columnCount)
				{
					break;
				}
				record.ᜅ(i--);
			}
		}
		for (int index = 0; index < source.Count; index++)
		{
			record = source.GetRecord(index);
			if (record.qrs())
			{
				for (int i = 0; i < columnCount; i++)
				{
					EvaluationContext sourceCell = record.ᜄ(sourceColumn + i);
					if (sourceCell != null)
					{
						EvaluationContext copy = this.LocateCell(sourceCell.kdy(), targetColumn + i, false, false, true);
						copy.ᜈ(sourceCell);
					}
					else if (record.qrs())
					{
						EvaluationContext filler = this.LocateCell(record.qrd, targetColumn + i, false, false, true);
						if (!object.ReferenceEquals(this.workbook.ᜬ(), source.workbook.ᜬ()))
						{
							filler.ᜀ(record.qrr());
						}
						else
						{
							filler.ᜀ(record.ᜐ());
						}
					}
				}
				continue;
			}
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext sourceCell = (EvaluationContext)record.qri()[i];
				if (sourceCell.ᜧ() < sourceColumn)
				{
					continue;
				}
				if (sourceCell.ᜧ() >= sourceColumn + columnCount)
				{
					break;
				}
				// Each cell keeps its distance from sourceColumn; with sourceColumn 3 and
				// targetColumn 10, a cell at 5 lands at 12.
				EvaluationContext copy = this.LocateCell(sourceCell.kdy(), targetColumn + sourceCell.ᜧ() - sourceColumn, false, false, true);
				copy.ᜈ(sourceCell);
			}
		}
	}

	/// <summary>
	/// First pass calls ᝈ() where kdz() holds and handles cells whose ᜧ() + count would pass 16383:
	/// those with keb() other than ᜇ throw, the rest are removed. The second pass gives every
	/// surviving cell the column and count.
	/// </summary>
	internal void ExpandRecords(int column, int count)
	{
		this.ResetCursor();
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.kdz())
				{
					cell.ᝈ();
				}
				if (cell.ᜧ() + count <= 16383)
				{
					continue;
				}
				if (cell.keb() != BorderKind.ᜇ)
				{
					throw new FormulaException(ErrorCode2.ᜇ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				}
				record.ᜅ(i--);
			}
		}
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				cell.ᜀ(column, count, this.workbook.owl(), true);
			}
		}
	}

	/// <summary>
	/// CommitCursor runs before any cell moves, and the cursor is reset because records are
	/// inserted and trimmed. Columns2 moves the area's column band down by count rows. Rows2 fills
	/// default cells, moves bounds right and passes the area to every cell. Any other mode throws.
	/// </summary>
	internal void WriteRecordCells(CellBounds area, int count, CellMode mode, Workbook4 book, bool updateAll)
	{
		this.CommitCursor();
		int index = -1;
		this.ResetCursor();
		RowList tracks = this.workbook.ᜰ();
		if (mode == CellMode.Columns2)
		{
			// Walks every row number from the highest down, so row + count has already been
			// handled and moving cells there never overwrites cells still waiting to move.
			for (int row = this.LastRecordIndex; row >= 0; row--)
			{
				sprᴟ source = this.FindOrInsertRecord(row, true, false);
				if (row < area.nxq)
				{
					if (source != null)
					{
						for (int i = 0; i < source.ᜂ(); i++)
						{
							EvaluationContext cell = source.ᜉ(i);
							cell.ᜂ(area, count, book, true);
						}
					}
					continue;
				}
				sprᴟ target = this.FindOrInsertRecord(row + count, false, true);
				if (source == null)
				{
					if (target != null && target.qrs())
					{
						for (int column = area.ᜂ; column < area.ᜃ; column++)
						{
							EvaluationContext cell = target.ᜀ(column, false, true);
							cell.ᜀ(15);
							cell.ᜫ();
						}
					}
					continue;
				}
				// When source.ᜀ(target) holds, only cells in the band move and their run is cut
				// from source. Otherwise every band column of target is written from the source
				// cell, or from source.ᜐ() or 15 when the cell is missing, and source.ᜀ gets the
				// band.
				if (source.ᜀ(target))
				{
					int first = -1;
					int last = -1;
					for (int i = 0; i < source.ᜂ(); i++)
					{
						EvaluationContext cell = source.ᜉ(i);
						if (cell.ᜧ() < area.ᜂ || cell.ᜧ() > area.ᜃ)
						{
							cell.ᜂ(area, count, book, true);
							continue;
						}
						if (first == -1)
						{
							first = i;
						}
						last = i;
						cell.ᜂ(area, count, book, true);
						EvaluationContext moved = target.ᜂ(cell.ᜧ());
						moved.ᜄ(cell);
					}
					if (first != -1)
					{
						source.ᜁ(first, last - first + 1);
					}
				}
				else
				{
					for (int column = area.ᜂ; column <= area.ᜃ; column++)
					{
						EvaluationContext cell = source.ᜄ(column);
						EvaluationContext moved = target.ᜂ(column);
						if (cell != null)
						{
							cell.ᜂ(area, count, book, true);
							moved.ᜄ(cell);
						}
						else
						{
							moved.ᜀ(source.qrs() ? source.ᜐ() : 15);
						}
					}
					source.ᜀ(area.ᜂ, area.ᜃ);
					for (int i = 0; i < source.ᜂ(); i++)
					{
						EvaluationContext cell = source.ᜉ(i);
						cell.ᜂ(area, count, book, true);
					}
				}
			}
			return;
		}
		if (mode != CellMode.Rows2)
		{
			throw new FormulaException(ErrorCode2.ᜆ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
		}
		// For each Track at or past area.ᜂ, defaults may be filled in area's rows at two columns.
		// One is the column count slots to its left, when the lookup among the preceding count
		// entries returns -1. The other is the Track's own slot, when the entry count slots to its
		// right differs by IsSameSlot. Shifts past 255 are skipped.
		for (int i = 0; i < tracks.Count; i++)
		{
			Track track = tracks.ᜆ(i);
			if (track.Slot() < area.ᜂ)
			{
				continue;
			}
			if (track.IsUsable() && area.ᜂ + count <= track.Slot())
			{
				int column = track.Slot() - count;
				index = tracks.ᜀ(column, i - count < 0 ? 0 : i - count, i - 1);
				if (index == -1)
				{
					this.FillColumnDefaults(area, null, column);
				}
			}
			if (track.Slot() + count > 255)
			{
				continue;
			}
			index = tracks.ᜀ(track.Slot() + count, i + 1, i + count >= tracks.Count ? tracks.Count - 1 : i + count);
			Track next = null;
			if (index != -1)
			{
				next = tracks.ᜆ(index);
			}
			if (!track.IsSameSlot(next))
			{
				this.FillColumnDefaults(area, track, track.Slot());
			}
		}
		for (index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (!cell.ᜡ())
				{
					continue;
				}
				CellBounds bounds = cell.ᜠ().ᜂ();
				// Only bounds whose rows lie within area's rows and that start at or right of
				// area.ᜂ are moved right by count.
				if (area.nxq > bounds.nxq || area.ᜁ < bounds.ᜁ || area.ᜂ > bounds.ᜂ)
				{
					continue;
				}
				bounds.ᜂ += count;
				bounds.ᜃ += count;
				cell.ᜠ().ᜀ(bounds);
			}
		}
		for (index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				cell.ᜃ(area, count, book, true);
			}
		}
	}

	/// <summary>
	/// Returns the shift used: 0 for mode ᜂ, which only calls workbook.ᜅ, and for unhandled modes;
	/// the band width for ᜁ; the band height for ᜄ. Example: columns 3..5 give 3.
	/// </summary>
	internal int ApplyCellRange(int firstRow, int firstColumn, int lastRow, int lastColumn, CellMode mode, Workbook4 book, bool updateAll)
	{
		this.ResetCursor();
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.keb() == BorderKind.ᜄ)
				{
					cell.ᝈ();
				}
			}
		}
		int shift = 0;
		CellBounds area = default(CellBounds);
		area.nxq = firstRow;
		area.ᜂ = firstColumn;
		area.ᜁ = lastRow;
		area.ᜃ = lastColumn;
		if (mode == CellMode.ᜂ)
		{
			this.workbook.ᜅ(firstRow, firstColumn, lastRow, lastColumn);
			return shift;
		}
		if (mode == CellMode.ᜁ)
		{
			shift = lastColumn - firstColumn + 1;
			RowList tracks = this.workbook.ᜰ();
			if (tracks.Count > 0)
			{
				// Tracks are walked from the highest slot down to firstColumn. Usable ones past
				// lastColumn get defaults when the Track shift slots to the left is missing or
				// differs. A missing or unusable Track at slot + shift also gets defaults; slots
				// past 16383 are skipped.
				for (int i = tracks.Count - 1; i >= 0; i--)
				{
					Track track = tracks.ᜆ(i);
					if (track.Slot() < firstColumn)
					{
						break;
					}
					if (!track.IsUsable())
					{
						continue;
					}
					if (track.Slot() > lastColumn)
					{
						int sourceIndex = tracks.ᜀ(track.Slot() - shift, 0, i);
						if (sourceIndex == -1 || !track.IsSameSlot(tracks.ᜆ(sourceIndex)))
						{
							this.FillColumnDefaults(area, track, track.Slot());
						}
					}
					int lastIndex = i + shift < tracks.Count ? i + shift : tracks.Count - 1;
					int column = track.Slot() + shift;
					if (column > 16383)
					{
						continue;
					}
					int targetIndex = tracks.ᜀ(column, i, lastIndex);
					if (targetIndex == -1 || !tracks.ᜆ(targetIndex).IsUsable())
					{
						this.FillColumnDefaults(area, null, column);
					}
				}
			}
			for (int index = 0; index < this.Count; index++)
			{
				sprᴟ record = this.GetRecord(index);
				int first = -1;
				int last = -1;
				for (int i = 0; i < record.ᜂ(); i++)
				{
					EvaluationContext cell = record.ᜉ(i);
					// Cells for which ᜀ returns true form a run whose start and length go to
					// record.ᜁ.
					if (!cell.ᜀ(area, shift, this.workbook.owl(), true))
					{
						continue;
					}
					if (first == -1)
					{
						first = i;
					}
					last = i;
				}
				if (first != -1)
				{
					record.ᜁ(first, last - first + 1);
				}
			}
			return shift;
		}
		if (mode != CellMode.ᜄ)
		{
			return shift;
		}
		// The row mode mirrors the column pass using FindExactRowIndex over records whose qrs()
		// holds, walking down to just past firstRow.
		shift = lastRow - firstRow + 1;
		for (int index = this.Count - 1; index >= 0; index--)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.qrd <= firstRow)
			{
				break;
			}
			if (!record.qrs())
			{
				continue;
			}
			if (record.qrd > lastRow)
			{
				int sourceIndex = this.FindExactRowIndex(record.qrd - shift, 0, index);
				if (sourceIndex == -1 || !record.ᜀ(this.GetRecord(sourceIndex)))
				{
					this.FillRowDefaults(area, record, record.qrd);
				}
			}
			int lastIndex = index + shift < this.Count ? index + shift : this.Count - 1;
			int targetRow = record.qrd + shift;
			int targetIndex = this.FindExactRowIndex(targetRow, index, lastIndex);
			if (targetIndex == -1 || !this.GetRecord(targetIndex).qrs())
			{
				this.FillRowDefaults(area, null, targetRow);
			}
		}
		// Cells returning 1 are copied to a record shift rows higher (qrd - shift) and included in
		// the run cut by ᜁ; cells returning 2 are only included in the run.
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			int recordCount = this.Count;
			sprᴟ target = null;
			int first = -1;
			int last = -1;
			for (int i = 0; i < record.ᜂ(); i++)
			{
				EvaluationContext cell = record.ᜉ(i);
				int result = cell.ᜁ(area, shift, this.workbook.owl(), true);
				if (result == 1)
				{
					if (first == -1)
					{
						first = i;
					}
					last = i;
					if (target == null)
					{
						target = this.FindOrInsertRecord(record.qrd - shift, false, true);
						// An insert at qrd - shift lands before the current record and pushes it
						// right, so index is bumped to keep naming it.
						if (recordCount != this.Count)
						{
							index++;
						}
					}
					EvaluationContext moved = target.ᜀ(cell.ᜧ(), false, true);
					moved.ᜀ(cell.ᜟ());
					moved.kdu = cell.kdu;
				}
				else if (result == 2)
				{
					if (first == -1)
					{
						first = i;
					}
					last = i;
				}
			}
			if (first != -1)
			{
				record.ᜁ(first, last - first + 1);
			}
		}
		return shift;
	}

	/// <summary>
	/// Creates cells across area's columns in row with fill and cursor tracking. Cells whose ᜟ() is
	/// -1 get 15 without a record, or ᜐ() when the record's qrs() holds.
	/// </summary>
	private void FillRowDefaults(CellBounds area, sprᴟ record, int row)
	{
		for (int column = area.ᜂ; column <= area.ᜃ; column++)
		{
			EvaluationContext cell = this.LocateCell(row, column, false, true, true);
			if (cell.ᜟ() != -1)
			{
				continue;
			}
			if (record == null)
			{
				cell.ᜀ(15);
			}
			else if (record.qrs())
			{
				cell.ᜀ(record.ᜐ());
			}
		}
	}

	/// <summary>
	/// Column twin of FillRowDefaults: walks area's rows at one column and takes the value from a
	/// usable Track, or 15 when track is null.
	/// </summary>
	private void FillColumnDefaults(CellBounds area, Track track, int column)
	{
		for (int row = area.nxq; row <= area.ᜁ; row++)
		{
			EvaluationContext cell = this.LocateCell(row, column, false, true, true);
			if (cell.ᜟ() != -1)
			{
				continue;
			}
			if (track == null)
			{
				cell.ᜀ(15);
			}
			else if (track.IsUsable())
			{
				cell.ᜀ(track.Code());
			}
		}
	}

	/// <summary>
	/// For each cell whose kdz() holds and whose tokens pass ArrayLocator.ᜁ, calls ᜃ(keu()) on that
	/// cell. When it has a ᜠ(), the call goes instead to the cells within its bounds: all existing
	/// ones if formula.ᜃ() holds, otherwise only those whose tokens resolve back to this owner.
	/// </summary>
	internal void RefreshArrayFormulas(ArrayList rows)
	{
		FormulaBookContext context = this.workbook.ᜬ();
		EvaluationContext cell = null;
		for (int index = 0; index < this.Count; index++)
		{
			sprᴟ record = this.GetRecord(index);
			for (int i = 0; i < record.ᜂ(); i++)
			{
				cell = record.ᜉ(i);
				if (!cell.kdz())
				{
					continue;
				}
				if (cell.ᜠ() == null)
				{
					byte[] tokens = cell.ᜇ();
					if (ArrayLocator.ᜁ(tokens, -1, -1, context))
					{
						cell.ᜃ(cell.keu());
					}
					continue;
				}
				RecordSet formula = cell.ᜠ();
				byte[] data = formula.ᜁ();
				if (!ArrayLocator.ᜁ(data, -1, -1, context))
				{
					continue;
				}
				CellBounds bounds = formula.ᜂ();
				if (formula.ᜃ())
				{
					for (int row = bounds.nxq; row <= bounds.ᜁ; row++)
					{
						for (int column = bounds.ᜂ; column <= bounds.ᜃ; column++)
						{
							cell = this.LocateCell(row, column, true, false, false);
							if (cell != null)
							{
								cell.ᜃ(cell.keu());
							}
						}
					}
					continue;
				}
				// Read before the inner loops because they reuse the cell variable.
				int ownerRow = cell.kdy();
				int ownerColumn = cell.ᜧ();
				for (int row = bounds.nxq; row <= bounds.ᜁ; row++)
				{
					sprᴟ target = this.FindOrInsertRecord(row, true, false);
					if (target == null)
					{
						continue;
					}
					for (int column = bounds.ᜂ; column <= bounds.ᜃ; column++)
					{
						cell = target.ᜄ(column);
						if (cell == null || !cell.kdz())
						{
							continue;
						}
						byte[] tokens = cell.ᜇ();
						if (!context.jwl().ᜀ((byte)1, tokens))
						{
							continue;
						}
						int formulaRow;
						int formulaColumn;
						context.jwl().ᜀ(tokens, out formulaRow, out formulaColumn);
						if (formulaRow == ownerRow && formulaColumn == ownerColumn)
						{
							cell.ᜃ(cell.keu());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks from the end and keeps only records with qrd at most 65535 and cells with ᜧ() at most
	/// 255. The out-of-range tail is emptied and removed in one RemoveRange when the first in-range
	/// record is met. If no record is in range, the block is cleared.
	/// </summary>
	internal void NormalizeRecords()
	{
		bool kept = false;
		this.ResetCursor();
		int removed = 0;
		for (int index = this.Count - 1; index >= 0; index--)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.qrd > 65535)
			{
				removed += record.ᜂ();
				record.ᜊ();
				continue;
			}
			if (!kept)
			{
				if (index != this.Count - 1)
				{
					this.cellTotal -= removed;
					this.InnerList.RemoveRange(index + 1, this.Count - index - 1);
				}
				kept = true;
			}
			bool found = false;
			for (int i = record.ᜂ() - 1; i >= 0; i--)
			{
				EvaluationContext cell = record.ᜉ(i);
				if (cell.ᜧ() > 255)
				{
					continue;
				}
				found = true;
				// Example: ᜂ() 6 with the last kept cell at i = 3 leaves 2 trailing cells, so ᜁ(4,
				// 2).
				if (i != record.ᜂ() - 1)
				{
					removed += record.ᜂ() - i - 1;
					record.ᜁ(i + 1, record.ᜂ() - i - 1);
				}
				break;
			}
			if (!found)
			{
				removed += record.ᜂ();
				record.ᜊ();
			}
		}
		if (!kept)
		{
			this.ClearAll();
		}
	}

	/// <summary>
	/// Returns a row value: the qrd of the last record holding a cell whose keb() is not ᜇ, or -1.
	/// </summary>
	internal int LastCellIndex
	{
		get
		{
			for (int index = this.Count - 1; index >= 0; index--)
			{
				sprᴟ record = this.GetRecord(index);
				ArrayList cells = record.qri();
				for (int i = cells.Count - 1; i >= 0; i--)
				{
					EvaluationContext cell = (EvaluationContext)cells[i];
					if (cell.keb() != BorderKind.ᜇ)
					{
						return record.qrd;
					}
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// qrd of the first record holding a cell whose keb() is not ᜇ, or -1.
	/// </summary>
	internal int FirstCellIndex
	{
		get
		{
			for (int index = 0; index < this.Count; index++)
			{
				sprᴟ record = this.GetRecord(index);
				ArrayList cells = record.qri();
				for (int i = cells.Count - 1; i >= 0; i--)
				{
					EvaluationContext cell = (EvaluationContext)cells[i];
					if (cell.keb() != BorderKind.ᜇ)
					{
						return record.qrd;
					}
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// qrd of the last record whose ᜌ() holds; otherwise defaultRow.
	/// </summary>
	internal int FindLastRowAtOrBefore(int defaultRow)
	{
		for (int index = this.Count - 1; index >= 0; index--)
		{
			sprᴟ record = this.GetRecord(index);
			if (record.ᜌ())
			{
				return record.qrd;
			}
		}
		return defaultRow;
	}

	/// <summary>
	/// Largest ᜧ() among cells whose keb() is not ᜇ, or -1. Each record is read from its end and
	/// left once ᜧ() falls below the best so far, which assumes cells ordered by ᜧ().
	/// </summary>
	internal int MaxCellIndex
	{
		get
		{
			int maximum = -1;
			for (int index = 0; index < this.Count; index++)
			{
				sprᴟ record = this.GetRecord(index);
				ArrayList cells = record.qri();
				for (int i = cells.Count - 1; i >= 0; i--)
				{
					EvaluationContext cell = (EvaluationContext)cells[i];
					if (cell.ᜧ() < maximum)
					{
						break;
					}
					if (cell.keb() != BorderKind.ᜇ)
					{
						maximum = cell.ᜧ();
						break;
					}
				}
			}
			return maximum;
		}
	}

	/// <summary>
	/// Smallest ᜧ() among cells whose keb() is not ᜇ, or -1. Each record stops at its first such
	/// cell, or once a ᜇ cell passes the current minimum.
	/// </summary>
	internal int MinCellIndex
	{
		get
		{
			int minimum = int.MaxValue;
			for (int index = 0; index < this.Count; index++)
			{
				sprᴟ record = this.GetRecord(index);
				ArrayList cells = record.qri();
				for (int i = 0; i < cells.Count; i++)
				{
					EvaluationContext cell = (EvaluationContext)cells[i];
					if (cell.keb() == BorderKind.ᜇ)
					{
						if (cell.ᜧ() > minimum)
						{
							break;
						}
						continue;
					}
					if (cell.ᜧ() < minimum)
					{
						minimum = cell.ᜧ();
					}
					break;
				}
			}
			if (minimum != int.MaxValue)
			{
				return minimum;
			}
			return -1;
		}
	}
}
