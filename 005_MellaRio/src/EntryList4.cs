/*
 * Keeps an ordered list of ColumnBreak entries, each matched by its amfa value and by whether a
 * row falls within its amey to amez range. AddEntry either updates a matching entry in place or
 * appends a new one, and refuses to grow past 1024 entries. ShiftFrom moves or drops the entries
 * whose amfa is at or past a given position.
 */
using System.Collections;

internal class EntryList4 : CollectionBase
{
	internal EntryList4()
	{
	}

	public ColumnBreak EntryAt(int index)
	{
		return (ColumnBreak)InnerList[index];
	}

	public ColumnBreak FindEntry(string columnReference)
	{
		int row;
		int col;
		DateConverter.avft(columnReference, out row, out col);
		for (int index = 0; index < InnerList.Count; index++)
		{
			ColumnBreak result = EntryAt(index);
			// The first entry that matches wins, and null is returned when none match.
			if (result.amfa() == col && result.amey() <= row && result.amez() >= row)
			{
				return result;
			}
		}
		return null;
	}

	public int AddEntry(int row, int col, int xfIndex)
	{
		// Once 1024 entries are held, every further AddEntry call throws, even one that would only
		// have updated an existing entry.
		if (InnerList.Count >= 1024)
		{
			throw new RecordException(ErrorCode.vg, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u00cb\u0002à\uffff\uffe8\u0002ã", 12));
		}
		for (int index = 0; index < InnerList.Count; index++)
		{
			ColumnBreak existing = EntryAt(index);
			// A match is updated and its index returned, so no second entry is added.
			if (existing.amfa() == xfIndex && existing.amey() <= row && existing.amez() >= row)
			{
				existing.amez(row);
				existing.amfa(col);
				return index;
			}
		}
		ColumnBreak columnBreak = new ColumnBreak(xfIndex);
		columnBreak.amez(row);
		columnBreak.amfa(col);
		InnerList.Add(columnBreak);
		return InnerList.Count - 1;
	}

	internal void AppendEntry(int row, int col, int xfIndex)
	{
		// Unlike AddEntry, this neither checks the cap nor merges with a matching entry.
		ColumnBreak columnBreak = new ColumnBreak(xfIndex);
		columnBreak.amez(row);
		columnBreak.amfa(col);
		InnerList.Add(columnBreak);
	}

	public int AddFullSpan(int xfIndex)
	{
		return AddEntry(0, 1048575, xfIndex);
	}

	public int AddFromStart(int col, int xfIndex)
	{
		return AddEntry(0, 1048575, xfIndex);
	}

	public int AddByReference(string columnRef)
	{
		int row = 0;
		int col = 0;
		DateConverter.avft(columnRef, out row, out col);
		return AddEntry(0, 65535, col);
	}

	internal void CopyFrom(EntryList4 col)
	{
		for (int num = 0; num < col.InnerList.Count; num++)
		{
			ColumnBreak columnBreak = col.EntryAt(num);
			// Entries are appended in source order, so any already present stay and may be
			// duplicated.
			AppendEntry(columnBreak.amey(), columnBreak.amez(), columnBreak.amfa());
		}
	}

	public void RemoveEntryAt(int index)
	{
		ColumnBreak columnBreak = (ColumnBreak)InnerList[index];
		RemoveAt(index);
	}

	internal void ShiftFrom(int atRow, int count)
	{
		for (int index = 0; index < InnerList.Count; index++)
		{
			ColumnBreak columnBreak = (ColumnBreak)InnerList[index];
			if (columnBreak.amfa() < atRow)
			{
				continue;
			}
			// Example: with atRow 10 and count -3, amfa 15 (at least 13) gives amey 12, while amfa
			// 11 (below 13) is removed.
			if (count >= 0)
			{
				columnBreak.amey(columnBreak.amfa() + count);
			}
			else if (atRow - count <= columnBreak.amfa())
			{
				int num = columnBreak.amfa() + count;
				if (num < atRow)
				{
					num = atRow;
				}
				columnBreak.amey(num);
			}
			else
			{
				// Decrementing index makes the loop revisit this position, which now holds the
				// next entry.
				InnerList.RemoveAt(index--);
			}
		}
	}
}
