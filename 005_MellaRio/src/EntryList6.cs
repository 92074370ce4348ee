/*
 * Holds a list of CellFormat8 entries for one Worksheet2 owner, where each entry exposes a
 * collection of CellEntry2 items through zuq(). Add first calls ApplyFilter with the new bounds,
 * which strips matching cells from existing entries and drops entries left empty, and then appends
 * the new entry. Other methods prune entries by cell tests or by zun/zur results, rewrite each qgt
 * table through BinaryCodec or RecordEncoder, and copy entries from another list.
 */
using System;
using System.Collections;

internal class EntryList6 : CollectionBase
{
	private Worksheet2 owner;

	internal EntryList6(Worksheet2 worksheet)
	{
		owner = worksheet;
	}

	internal Worksheet2 GetOwner()
	{
		return owner;
	}

	public CellFormat8 this[int index]
	{
		get
		{
			return (CellFormat8)base.InnerList[index];
		}
	}

	public int Add(TextDirection direction, string text, bool flag, CellBounds bounds)
	{
		// Existing entries lose every cell for which ajzm(bounds) is true before the new entry is
		// appended, and the returned value is the new entry's index.
		ApplyFilter(bounds);
		CellFormat8 value = new CellFormat8(this, direction, text, flag, bounds);
		base.InnerList.Add(value);
		return base.Count - 1;
	}

	internal int Add(CellFormat8 entry)
	{
		base.InnerList.Add(entry);
		return base.Count - 1;
	}

	internal void RemoveEmpty()
	{
		// Entries are gathered first and removed afterwards, because removing from InnerList while
		// enumerating this would invalidate the enumerator.
		ArrayList arrayList = new ArrayList();
		foreach (CellFormat8 entry in this)
		{
			RangeCollection3 ranges = entry.zuq();
			if (ranges.Count == 0)
			{
				arrayList.Add(entry);
			}
		}
		foreach (object item in arrayList)
		{
			base.InnerList.Remove(item);
		}
	}

	public void ApplyFilter(CellBounds bounds)
	{
		ArrayList arrayList = new ArrayList();
		foreach (CellFormat8 entry in this)
		{
			RangeCollection3 ranges = entry.zuq();
			// Matching cells are gathered and removed after the inner loop for the same enumerator
			// reason; an entry is dropped only once all its cells are gone.
			ArrayList matches = new ArrayList();
			foreach (CellEntry2 cell in ranges)
			{
				if (cell.ajzm(bounds))
				{
					matches.Add(cell);
				}
			}
			foreach (object match in matches)
			{
				ranges.RemoveItem(match);
			}
			if (ranges.Count == 0)
			{
				arrayList.Add(entry);
			}
		}
		foreach (object item in arrayList)
		{
			base.InnerList.Remove(item);
		}
	}

	public void RemoveFiltered(CellBounds bounds)
	{
		ArrayList arrayList = new ArrayList();
		foreach (CellFormat8 entry in this)
		{
			RangeCollection3 ranges = entry.zuq();
			// Unlike ApplyFilter, a single matching cell drops the whole entry, and break stops
			// the scan once the entry is queued.
			foreach (CellEntry2 cell in ranges)
			{
				if (cell.ajzm(bounds))
				{
					arrayList.Add(entry);
					break;
				}
			}
		}
		foreach (object item in arrayList)
		{
			base.InnerList.Remove(item);
		}
	}

	internal void DecrementCounts()
	{
		// Both the entry's own record and each cell's record are rewritten, and null records or
		// null qgt tables are skipped.
		for (int i = 0; i < base.Count; i++)
		{
			CellFormat8 entry = this[i];
			if (entry.zvm() != null)
			{
				CellFormatRecord record = entry.zvm();
				if (record.qgt != null)
				{
					record.qgt = BinaryCodec.SerializeTable(record.qgt, -1, 0, 0, false);
				}
			}
			foreach (CellEntry2 cell in entry.zuq())
			{
				CellFormatRecord cellRecord = cell.ajzk();
				if (cellRecord != null && cellRecord.qgt != null)
				{
					cellRecord.qgt = BinaryCodec.SerializeTable(cellRecord.qgt, -1, 0, 0, false);
				}
			}
		}
	}

	internal void ReleaseCounts()
	{
		for (int i = 0; i < base.Count; i++)
		{
			CellFormat8 entry = this[i];
			if (entry.zvm() != null)
			{
				CellFormatRecord record = entry.zvm();
				if (record.qgt != null)
				{
					record.qgt = RecordEncoder.Encode(record.qgt, -1);
				}
			}
			foreach (CellEntry2 cell in entry.zuq())
			{
				CellFormatRecord cellRecord = cell.ajzk();
				if (cellRecord != null && cellRecord.qgt != null)
				{
					cellRecord.qgt = RecordEncoder.Encode(cellRecord.qgt, -1);
				}
			}
		}
	}

	internal void RemoveMatching2(RecordTable3 table, int index, int count, bool isRow)
	{
		int i = 0;
		// i advances only when an entry is kept; after a removal the next entry shifts into slot
		// i. Example: for [A, B] where A returns 0, A is removed and B, now at 0, is tested next.
		while (i < base.InnerList.Count)
		{
			if (this[i].zun(table, index, count, isRow) != 0)
			{
				i++;
			}
			else
			{
				base.InnerList.Remove(this[i]);
			}
		}
	}

	internal void RemoveMatching(RecordTable3 table, int index, int count, bool isRow)
	{
		int i = 0;
		while (i < base.InnerList.Count)
		{
			if (this[i].zur(table, index, count, isRow) != 0)
			{
				i++;
			}
			else
			{
				base.InnerList.Remove(this[i]);
			}
		}
	}

	internal void NotifyChanged(RecordTable3 table, int index, int count)
	{
	}

	internal void NotifyDirty(RecordTable3 table, int index, int count)
	{
	}

	internal void NotifyRange(RecordTable3 table, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
	}

	internal void CopyFrom(EntryList6 source, RenderState state)
	{
		for (int i = 0; i < source.Count; i++)
		{
			CellFormat8 sourceEntry = source[i];
			// Each copy is built against this list and appended before zun fills it from the
			// source entry, so source order is preserved.
			CellFormat8 entry = new CellFormat8(this);
			Add(entry);
			entry.zun(sourceEntry, state);
		}
	}
}
