/*
 * Turns styled runs over a text into a table of (start, font index) boundaries. Gaps get the
 * default index, and the table ends with an entry at the text length. When the runs give a single
 * span, Lookup returns its index and writes nothing; otherwise it fills buffer and returns -1.
 */
using System;
using System.Collections;

#pragma warning disable 1591

internal class RangeLookup : BiffRecord3
{
	internal RangeLookup()
	{
		base.SetRecordCode((short)4176);
	}

	internal int Lookup(int textLength, int defaultIndex, ArrayList runs)
	{
		runs.Sort(new SegmentEntryComparer());
		ArrayList entries = new ArrayList();
		runs.Sort(new SegmentEntryComparer());
		int position = 0;
		RangeEntry entry;
		foreach (RichTextRun run in runs)
		{
			// A run that starts inside already covered text is skipped if it also ends there;
			// otherwise its part from position gets the default index.
			if (run.GetStart() < position)
			{
				if (run.GetStart() + run.GetLength() <= position)
				{
					continue;
				}
				entry = default(RangeEntry);
				entry.Start = position;
				entry.Index = defaultIndex;
				entries.Add(entry);
			}
			else
			{
				if (run.GetStart() > position)
				{
					entry = default(RangeEntry);
					entry.Start = position;
					entry.Index = defaultIndex;
					entries.Add(entry);
				}
				entry = default(RangeEntry);
				entry.Start = run.GetStart();
				if (run.GetStyle() != null)
				{
					entry.Index = run.GetFont().GetIndex();
				}
				else
				{
					entry.Index = defaultIndex;
				}
				entries.Add(entry);
			}
			position = run.GetStart() + run.GetLength();
		}
		if (position < textLength)
		{
			entry = default(RangeEntry);
			entry.Start = position;
			entry.Index = defaultIndex;
			entries.Add(entry);
		}
		entry = default(RangeEntry);
		entry.Start = textLength;
		entry.Index = defaultIndex;
		entries.Add(entry);
		int count = entries.Count;
		// For text length 10, default 0 and one run 3-7 with font 5, the entries are
		// (0,0),(3,5),(7,0),(10,0): four entries, length 18, result -1. One run over all ten
		// characters gives two entries and returns 5.
		if (count == 2)
		{
			return ((RangeEntry)entries[0]).Index;
		}
		base.SetLength((short)(2 + 4 * count));
		this.buffer = new byte[(int)base.GetLength()];
		BitConverter.GetBytes((short)count).CopyTo(this.buffer, 0);
		int offset = 2;
		foreach (RangeEntry item in entries)
		{
			BitConverter.GetBytes((short)item.Start).CopyTo(this.buffer, offset);
			BitConverter.GetBytes((short)item.Index).CopyTo(this.buffer, offset + 2);
			offset += 4;
		}
		return -1;
	}
}
