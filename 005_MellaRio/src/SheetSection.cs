/*
 * Holds the text of one section owned by a Cell4, along with its formatting. The text is the name
 * string; it is styled by a base CellInfo3 table and a list of AreaRecord runs, each keyed by a
 * start and a length. FindOrAddEntry creates or reuses runs, and MergeOverlappingEntries resolves
 * runs that overlap. BuildSegments sorts the runs and fills the gaps with runs that use the base
 * table, so the result covers the whole name. Most setters call NotifyChanged before they store
 * the new value, which passes UpdateFlags.Text to the owner; AssignSize does not. Setting Name
 * discards the runs, while RenameSheet keeps them.
 */
using System.Collections;

internal class SheetSection
{
	private string name;

	/// <summary>
	/// Base table, created on first use by PrepareTable. While it exists, Size reads from it and
	/// new runs take a copy of it.
	/// </summary>
	private CellInfo3 table;

	/// <summary>
	/// Stays null until FindOrAddEntry first runs, and the Name setter resets it to null.
	/// </summary>
	private ArrayList entries;

	private int index;

	private FillKind2 horizontalAlignment = FillKind2.Left;

	private FillKind2 verticalAlignment = FillKind2.Top;

	private bool modified;

	private TextDirection2 style = TextDirection2.Horizontal;

	private TextBlock header;

	private TextBlock footer = TextBlock.Auto;

	private Cell4 owner;

	internal bool enabled = true;

	internal PropertyMap cache;

	private int size;

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public TextBlock Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal TextBlock Footer
	{
		get
		{
			return footer;
		}
		set
		{
			footer = value;
		}
	}

	private SheetContext3 Context
	{
		get
		{
			return owner.ftf();
		}
	}

	/// <summary>
	/// Creates the map once and returns the same instance on every later call.
	/// </summary>
	internal PropertyMap GetCache()
	{
		if (cache == null)
		{
			cache = new PropertyMap();
		}
		return cache;
	}

	internal SheetSection(Cell4 owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// The table reference is shared with the source rather than rebuilt. Runs are matched into
	/// this section's own list by start and length, so a matching run is updated instead of
	/// duplicated. Runs already here that the source lacks are kept.
	/// </summary>
	internal void CopyFrom(SheetSection source)
	{
		header = source.header;
		footer = source.footer;
		name = source.name;
		table = source.table;
		horizontalAlignment = source.horizontalAlignment;
		verticalAlignment = source.verticalAlignment;
		modified = source.modified;
		style = source.style;
		size = source.size;
		index = source.index;
		if (source.entries == null || source.entries.Count == 0)
		{
			return;
		}
		foreach (AreaRecord item in source.entries)
		{
			AreaRecord entry = FindOrAddEntry(item.amkh(), item.amki());
			entry.amkh(item);
		}
	}

	internal TextDirection2 Style
	{
		get
		{
			return style;
		}
		set
		{
			NotifyChanged();
			style = value;
		}
	}

	internal FillKind2 HorizontalAlignment
	{
		get
		{
			return horizontalAlignment;
		}
		set
		{
			NotifyChanged();
			// Values other than these five are ignored, though NotifyChanged has already fired.
			switch (value)
			{
			case FillKind2.Center:
			case FillKind2.Justify:
			case FillKind2.Distributed:
			case FillKind2.Left:
			case FillKind2.Right:
				horizontalAlignment = value;
				break;
			}
		}
	}

	internal FillKind2 VerticalAlignment
	{
		get
		{
			return verticalAlignment;
		}
		set
		{
			NotifyChanged();
			// Left and Right are not accepted here, so they leave the current vertical value
			// unchanged.
			switch (value)
			{
			case FillKind2.Bottom:
			case FillKind2.Center:
			case FillKind2.Justify:
			case FillKind2.Distributed:
			case FillKind2.Top:
				verticalAlignment = value;
				break;
			}
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			NotifyChanged();
			name = value;
			// Runs index characters of the name, as BuildSegments shows, so they are dropped along
			// with the old text.
			entries = null;
		}
	}

	internal string Caption
	{
		// Always empty; assignments are discarded.
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	internal void RenameSheet(string value)
	{
		NotifyChanged();
		name = value;
	}

	internal CellInfo3 PrepareTable()
	{
		// Later calls return the same table. Comment and CheckBox owners get extra setup on
		// creation, and Comment owners also get xpi(true).
		if (table == null)
		{
			table = new CellInfo3(Context, null, true);
			if (owner != null && (owner.ftx() == ObjectKind.Comment || owner.ftx() == ObjectKind.CheckBox))
			{
				table.xpf("", default(TableOption));
				table.xpo(8);
				if (owner.ftx() == ObjectKind.Comment)
				{
					table.xpi(true);
				}
			}
		}
		return table;
	}

	internal CellInfo3 Table
	{
		set
		{
			NotifyChanged();
			table = value;
		}
	}

	internal CellInfo3 GetTable()
	{
		return table;
	}

	internal bool Modified
	{
		get
		{
			return modified;
		}
		set
		{
			NotifyChanged();
			modified = value;
		}
	}

	internal int Size
	{
		get
		{
			// A value stored through the setter is only visible while no table exists.
			if (table != null)
			{
				return table.xpc();
			}
			return size;
		}
		set
		{
			NotifyChanged();
			size = value;
		}
	}

	/// <summary>
	/// Stores the size without notifying the owner.
	/// </summary>
	internal void AssignSize(int value)
	{
		size = value;
	}

	internal AreaRecord FindOrAddEntry(int start, int length)
	{
		AreaRecord entry;
		if (entries == null)
		{
			entries = new ArrayList();
		}
		else
		{
			// The match needs both start and length to be equal, so a run that only overlaps an
			// existing one is added as a new entry.
			for (int i = 0; i < entries.Count; i++)
			{
				entry = (AreaRecord)entries[i];
				if (entry.amki() == length && entry.amkh() == start)
				{
					return entry;
				}
			}
		}
		entry = new AreaRecord(start, length, Context, true);
		if (table != null)
		{
			entry.amkj().xpo(table);
			entry.amkj().xqf();
		}
		entries.Add(entry);
		return entry;
	}

	/// <summary>
	/// Needs a non-null run list. Each run is compared with every later run. Overlapping runs whose
	/// tables match are folded into one, and runs whose tables differ are split so the shared span
	/// gets a combined table.
	/// </summary>
	internal void MergeOverlappingEntries()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			AreaRecord current = (AreaRecord)entries[i];
			bool removed = false;
			for (int j = i + 1; j < entries.Count; j++)
			{
				AreaRecord other = (AreaRecord)entries[j];
				// Here the later run starts before the current one.
				if (current.amkh() > other.amkh())
				{
					// The later run ends before the current one starts, so they do not overlap.
					if (other.amkh() + other.amki() <= current.amkh())
					{
						continue;
					}
					int currentEnd = current.amkh() + current.amki();
					int otherEnd = other.amkh() + other.amki();
					other.amkh(other.amkh() - current.amkh());
					CellInfo3 tailTable = current.amkj();
					CellInfo3 merged = new CellInfo3(current.amkd, null, true);
					merged.xpo(current.amkj());
					merged.xpa(other.amkj());
					current.amkh(merged);
					if (currentEnd > otherEnd)
					{
						int swap = otherEnd;
						otherEnd = currentEnd;
						currentEnd = swap;
						tailTable = other.amkj();
					}
					current.amkh(currentEnd - current.amkh());
					if (currentEnd != otherEnd)
					{
						AreaRecord tail = new AreaRecord(currentEnd, otherEnd - currentEnd, current.amkd, true);
						tail.amkh(tailTable);
						entries.Insert(j + 1, tail);
						j++;
					}
					continue;
				}
				// The current run ends before the other starts, so they do not overlap.
				if (current.amkh() + current.amki() <= other.amkh())
				{
					continue;
				}
				if (current.amkj().xpc(other.amkj()))
				{
					if (current.amkh() + current.amki() < other.amkh() + other.amki())
					{
						current.amkh(other.amkh() + other.amki() - current.amki());
					}
					// Decrementing j keeps the run that shifts into slot j from being skipped.
					entries.RemoveAt(j--);
					continue;
				}
				// Example: current at 2 with length 3 and other at 4 with length 4 give start 5
				// and end 8. Current's amkh gets 2, other's gets 1 with the combined table, and a
				// new run at 5 with length 3 keeps other's table.
				int start = current.amkh() + current.amki();
				int end = other.amkh() + other.amki();
				if (other.amkh() != current.amkh())
				{
					current.amkh(other.amkh() - current.amkh());
				}
				else if (!removed)
				{
					// When the starts are equal, the current run is removed only once per outer
					// pass. i and j are shifted back so the indexes still point at the same runs.
					entries.RemoveAt(i);
					i--;
					j--;
					removed = true;
				}
				CellInfo3 combined = new CellInfo3(current.amkd, null, true);
				combined.xpo(current.amkj());
				combined.xpa(other.amkj());
				CellInfo3 restTable = other.amkj();
				if (start > end)
				{
					int swap = start;
					start = end;
					end = swap;
					restTable = current.amkj();
				}
				other.amkh(start - other.amkh());
				other.amkh(combined);
				if (end != start)
				{
					AreaRecord rest = new AreaRecord(start, end - start, current.amkd, true);
					rest.amkh(restTable);
					entries.Insert(j + 1, rest);
					// Skips the inserted piece; it is compared again in later outer passes.
					j++;
				}
			}
		}
	}

	internal ArrayList Entries
	{
		get
		{
			return entries;
		}
		set
		{
			NotifyChanged();
			entries = value;
		}
	}

	internal bool HasEntries
	{
		get
		{
			if (Entries == null)
			{
				return false;
			}
			if (Entries.Count <= 0x0)
			{
				return false;
			}
			return true;
		}
	}

	internal ArrayList BuildSegments()
	{
		if (!HasEntries)
		{
			return null;
		}
		// Bubble sort by start in place, so the stored list is reordered. It stops early on a pass
		// with no swaps.
		for (int pass = 0; pass < entries.Count; pass++)
		{
			bool swapped = false;
			for (int i = entries.Count - 2; i >= pass; i--)
			{
				AreaRecord next = (AreaRecord)entries[i + 1];
				AreaRecord previous = (AreaRecord)entries[i];
				if (next.amkh() < previous.amkh())
				{
					entries[i + 1] = previous;
					entries[i] = next;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		ArrayList segments = new ArrayList();
		int position = 0;
		CellInfo3 baseTable = PrepareTable();
		for (int i = 0; i < entries.Count; i++)
		{
			AreaRecord entry = (AreaRecord)entries[i];
			// Example: with a name of length 11 and runs at 0 (length 2) and 6 (length 5), a gap
			// run at 2 with length 4 is inserted. Position then ends at 11, so no trailing run is
			// added.
			if (entry.amkh() != position)
			{
				AreaRecord gap = new AreaRecord(position, entry.amkh() - position, Context, true);
				gap.amkj().xpo(baseTable);
				segments.Add(gap);
			}
			segments.Add(entry);
			position = entry.amkh() + entry.amki();
		}
		// Name must be non-null here. Any text after the last run becomes a run with the base
		// table.
		string text = Name;
		if (position < text.Length)
		{
			AreaRecord last = new AreaRecord(position, text.Length - position, Context, true);
			last.amkj().xpo(baseTable);
			segments.Add(last);
		}
		return segments;
	}

	internal void NotifyChanged()
	{
		if (owner != null)
		{
			owner.fru(UpdateFlags.Text);
		}
	}
}
