/*
 * Adds custom entries to the collection it derives from, each at one level above the highest level
 * present. AddReference looks the reference up through the row collection and stores the formatted
 * cell text as the entry's value. It then adds a second, cached entry that holds the raw reference
 * string and has the group bit set over the first entry's flags, so the first entry's ResolveName
 * returns that reference.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTable2 : RecordCollection
{
	private RowCollection rows;

	internal RecordTable2(RowCollection rows)
	{
		this.rows = rows;
	}

	internal RecordEntry AddObject(string name, object value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 0));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddString(string name, string value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 1));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddInt(string name, int value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 15));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddDateTime(string name, DateTime value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 18));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddBool(string name, bool value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 16));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddDouble(string name, double value)
	{
		Validator.alcx(name, RecordTableEnumerator.b("", 6));
		return Add(RecordKind5.Custom, GetNextLevel(), name, value, false);
	}

	public RecordEntry AddReference(string name, string reference)
	{
		int num = 10;
		Validator.alcx(name, RecordTableEnumerator.b("", num));
		AreaReference area = rows.src().qfk(reference);
		// If the reference yields no cell, the text stays empty and the entry is still added.
		string text = "";
		if (area != null && area.ziz())
		{
			CellRange5 range = area.zja();
			if (range != null)
			{
				Cell3 cell = range.lmk().lfm().afoi(range.lmp(), range.lmq());
				if (cell != null)
				{
					text = cell.FormatValue();
				}
			}
		}
		RecordEntry result = Add(RecordKind5.Custom, GetNextLevel(), name, text, false);
		// Example: result flags 4 give 0x1000004, whose GetLevel of 4 matches result.GetFlags() in
		// ResolveName.
		int groupFlags = result.GetFlags() | 0x1000000;
		object[] parts = new object[4]
		{
			RecordTableEnumerator.b("", num),
			result.GetFlags(),
			RecordTableEnumerator.b("", num),
			groupFlags
		};
		// The companion's name joins two looked-up strings with both flag values written in
		// decimal.
		name = string.Concat(parts);
		Add(RecordKind5.Custom, groupFlags, name, reference, true);
		// Returns the visible entry, not the cached companion.
		return result;
	}

	/// <summary>
	/// Starts at 1, so an empty collection yields 2, and levels 1 and 3 yield 4. GetLevel ignores
	/// the group bit, so a companion with flags 0x1000004 counts as level 4.
	/// </summary>
	private int GetNextLevel()
	{
		int level = 1;
		foreach (RecordEntry entry in this)
		{
			level = Math.Max(level, entry.GetLevel());
		}
		return level + 1;
	}
}
