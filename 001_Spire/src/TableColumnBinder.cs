/*
 * Binds one table column to its backing records: width and height pass through to the CellInfo,
 * while ApplyStyle, AddRow and SetText rebuild a Row in the group's notes list. Each rebuild sets
 * two model bytes and drops any Row and Column2 entry keyed by model.dlb(). It then takes a new id
 * one past formats.pgi(), stores it on the format list and the row, ensures a Column2 entry, and
 * fills the row with positioned CellValue items. ParseIndex, ReadIndexValue and BuildKey read rows
 * back by model.dlb(), returning -1 or null when the model's kind bytes or the row shape do not
 * match.
 */
using System;

internal sealed class TableColumnBinder {
	private TableModel model;

	private CellInfo cellInfo;

	private GroupRecord group;

	internal TableModel GetModel()
	{
		return model;
	}

	internal TableColumnBinder(TableModel model, CellInfo cellInfo, GroupRecord group)
	{
		this.model = model;
		this.cellInfo = cellInfo;
		this.group = group;
	}

	/// <summary>
	/// Returns 0 when no CellInfo is held; the uint from amtg() is cast unchecked, so values above
	/// int.MaxValue come back negative.
	/// </summary>
	public int GetWidth()
	{
		if (cellInfo != null)
		{
			return (int)cellInfo.amtg();
		}
		return 0;
	}

	/// <summary>
	/// Does nothing without a CellInfo; a negative value is reinterpreted as a large uint, so -1
	/// becomes 4294967295.
	/// </summary>
	public void SetWidth(int value)
	{
		if (cellInfo != null)
		{
			cellInfo.amtg((uint)value);
		}
	}

	public int GetHeight()
	{
		if (cellInfo != null)
		{
			return (int)cellInfo.amth();
		}
		return 0;
	}

	public void SetHeight(int value)
	{
		if (cellInfo != null)
		{
			cellInfo.__n5feceb66ffc86f38d952786c((uint)value);
		}
	}

	public NodeKind4 GetBody()
	{
		return (NodeKind4)model.dld();
	}

	public StyleKind GetFooter()
	{
		return (StyleKind)model.dlc();
	}

	/// <summary>
	/// Runs only when model.dlb() is nonzero; it removes the first Row whose index holder's aybn()
	/// matches, then the matching Column2 entry, and creates no replacement.
	/// </summary>
	internal void Refresh()
	{
		NotesList notes = group.agqx();
		if (model.dlb() <= 0u)
		{
			return;
		}
		for (int i = 0; i < notes.dki.Count; i++)
		{
			Row row = notes.dki[i] as Row;
			if (row != null && row.avtd() != null && row.avtd().aybn() == model.dlb())
			{
				notes.dki.RemoveAt(i);
				break;
			}
		}
		RemoveColumnEntry();
	}

	public void ApplyStyle(StyleKind kind)
	{
		int num2 = 15;
		model.dla((byte)3);
		model.__n5feceb66ffc86f38d952786c((byte)kind);
		NotesList notes = group.agqx();
		FormatList formats = notes.bazu();
		// The previous row and column entry for the current id are removed first, so the old row
		// is replaced rather than kept alongside the new one.
		if (model.dlb() > 0u)
		{
			for (int i = 0; i < notes.dki.Count; i++)
			{
				Row existing = notes.dki[i] as Row;
				if (existing != null && existing.avtd() != null && existing.avtd().aybn() == model.dlb())
				{
					notes.dki.RemoveAt(i);
					break;
				}
			}
			RemoveColumnEntry();
		}
		Row row = new Row();
		RowIndexHolder index = row.avtd();
		// The new id is one past formats.pgi(), so a pgi() of 4 gives id 5, which is written to
		// the format list and the row's index holder before model.dlc receives formats.pgi().
		uint id = formats.pgi() + 1u;
		formats.__n5feceb66ffc86f38d952786c(id);
		index.__n5feceb66ffc86f38d952786c(id);
		model.dlc(formats.pgi());
		GetOrCreateColumnEntry();
		model.dlc((byte)1);
		// Kinds 1 through 6 each add two CellValue entries at positions 0 and 3; any other kind
		// matches no case, so the row is appended with no entries.
		switch (kind)
		{
		case (StyleKind)1:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		case (StyleKind)2:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		case (StyleKind)3:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		case (StyleKind)4:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		case (StyleKind)5:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		case (StyleKind)6:
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 0));
			row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2), 3));
			break;
		}
		notes.dki.Add(row);
	}

	public int ParseIndex()
	{
		// Only a model whose dld() is 4 and dli() is 7 carries a parsable index; anything else
		// yields -1.
		if (model.dld() != 4)
		{
			return -1;
		}
		if (model.dli() != 7)
		{
			return -1;
		}
		Row row = FindRow(model.dlb());
		if (row == null || row.dki.Count <= 2)
		{
			return -1;
		}
		// The third entry (index 2) holds the text, and only the digits before its first comma are
		// parsed, so "12,x" gives 12.
		CellValue value = row.dki[2] as CellValue;
		if (value == null)
		{
			return -1;
		}
		try
		{
			return int.Parse(value.aybq().Substring(0, value.aybq().IndexOf(',')));
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
			return -1;
		}
	}

	/// <summary>
	/// Looks up the parsed index through group.dic as a CellLocator and returns fio() of the
	/// result; a -1 from ParseIndex or any exception yields -1.
	/// </summary>
	public int ReadIndexValue()
	{
		int result = -1;
		try
		{
			int num = ParseIndex();
			if (num != -1)
			{
				result = ((CellLocator)group.dic).adaf((uint)num).fio();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
		return result;
	}

	public string BuildKey()
	{
		// Returns null unless dld() is 4 and dli() is 8, 9 or 10, and also when the row is missing
		// or has at most two entries.
		if (model.dld() != 4)
		{
			return null;
		}
		if (model.dli() != 8 && model.dli() != 9 && model.dli() != 10)
		{
			return null;
		}
		Row row = FindRow(model.dlb());
		if (row == null || row.dki.Count <= 2)
		{
			return null;
		}
		// Past those checks the result is never null: an empty string when the third entry is not
		// a CellValue, that entry's text alone when no fourth CellValue exists, otherwise both
		// texts joined by a separator string.
		string text = "";
		CellValue first = row.dki[2] as CellValue;
		if (first == null)
		{
			return text;
		}
		text = first.aybq();
		if (row.dki.Count <= 3)
		{
			return text;
		}
		CellValue second = row.dki[3] as CellValue;
		if (second == null)
		{
			return text;
		}
		text = text + Spire.Presentation.Collections.TextLineFormatCollection.b("", 17) + second.aybq();
		return text;
	}

	/// <summary>
	/// Returns the first Row in the notes list whose index holder's aybn() equals id, or null when
	/// the list is null or nothing matches.
	/// </summary>
	private Row FindRow(uint id)
	{
		NotesList notes = group.agqx();
		if (notes == null)
		{
			return null;
		}
		for (int i = 0; i < notes.dki.Count; i++)
		{
			Row row = notes.dki[i] as Row;
			if (row != null && row.avtd() != null && row.avtd().aybn() == id)
			{
				return row;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes at most one Column2 whose pgu() equals model.dlb() from the anchor node; an
	/// exception during the lookup is logged and leaves everything unchanged.
	/// </summary>
	private void RemoveColumnEntry()
	{
		if (model.dlb() == 0u)
		{
			return;
		}
		AnchorNode anchor = null;
		try
		{
			anchor = group.agqy().amuh().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17)).dkp();
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
		if (anchor == null)
		{
			return;
		}
		for (int i = 0; i < anchor.dki.Count; i++)
		{
			Column2 column = anchor.dki[i] as Column2;
			if (column != null && column.pgu() == model.dlb())
			{
				anchor.dki.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Returns the existing Column2 for model.dlb(), or appends a new one built from that id, null
	/// and 1u; returns null when the id is 0 or the anchor lookup fails.
	/// </summary>
	private Column2 GetOrCreateColumnEntry()
	{
		if (model.dlb() == 0u)
		{
			return null;
		}
		AnchorNode anchor = null;
		try
		{
			anchor = group.agqy().amuh().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13)).dkp();
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
		if (anchor == null)
		{
			return null;
		}
		for (int i = 0; i < anchor.dki.Count; i++)
		{
			Column2 column = anchor.dki[i] as Column2;
			if (column != null && column.pgu() == model.dlb())
			{
				return column;
			}
		}
		Column2 result = new Column2(model.dlb(), null, 1u);
		anchor.dki.Add(result);
		return result;
	}

	public void AddRow(uint value)
	{
		int num2 = 0;
		// Values below 256 or with the top bit set are rejected before any model or list state
		// changes.
		if (value < 256u)
		{
			throw new BadStructureException(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2));
		}
		if ((value & 0x80000000u) != 0u)
		{
			throw new BadStructureException(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2));
		}
		model.dla((byte)4);
		model.__n5feceb66ffc86f38d952786c((byte)0);
		NotesList notes = group.agqx();
		FormatList formats = notes.bazu();
		if (model.dlb() > 0u)
		{
			for (int i = 0; i < notes.dki.Count; i++)
			{
				Row existing = notes.dki[i] as Row;
				if (existing != null && existing.avtd() != null && existing.avtd().aybn() == model.dlb())
				{
					notes.dki.RemoveAt(i);
					break;
				}
			}
			RemoveColumnEntry();
		}
		Row row = new Row();
		RowIndexHolder index = row.avtd();
		uint id = formats.pgi() + 1u;
		formats.__n5feceb66ffc86f38d952786c(id);
		index.__n5feceb66ffc86f38d952786c(id);
		model.dlc(formats.pgi());
		GetOrCreateColumnEntry();
		model.dlc((byte)7);
		// The number counts from 256 starting at 1: a value of 256 gives 1 and a value of 260
		// gives 260 - 256 + 1 = 5.
		uint number = value - 256u + 1u;
		row.dki.Add(new CellValue(Spire.Presentation.Collections.TextLineFormatCollection.b("", num2) + number.ToString(), 0));
		// Entry 3 concatenates the raw value, a separator string, the number, another separator
		// and the number again, so for 260 the parts are "260", separator, "5", separator, "5".
		string[] array = new string[5]
		{
			value.ToString(),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num2),
			number.ToString(),
			Spire.Presentation.Collections.TextLineFormatCollection.b("", num2),
			number.ToString()
		};
		row.dki.Add(new CellValue(string.Concat(array), 3));
		notes.dki.Add(row);
	}

	public void ApplyStyleSource(GridNode source)
	{
		// Delegates to AddRow, so the source value must pass the same range checks.
		AddRow(source.__n6b86b273ff34fce19d6b804e());
	}

	public void SetText(string text)
	{
		model.dla((byte)4);
		model.__n5feceb66ffc86f38d952786c((byte)0);
		NotesList notes = group.agqx();
		FormatList formats = notes.bazu();
		if (model.dlb() > 0u)
		{
			for (int i = 0; i < notes.dki.Count; i++)
			{
				Row existing = notes.dki[i] as Row;
				if (existing != null && existing.avtd() != null && existing.avtd().aybn() == model.dlb())
				{
					notes.dki.RemoveAt(i);
					break;
				}
			}
			RemoveColumnEntry();
		}
		Row row = new Row();
		RowIndexHolder index = row.avtd();
		uint id = formats.pgi() + 1u;
		formats.__n5feceb66ffc86f38d952786c(id);
		index.__n5feceb66ffc86f38d952786c(id);
		model.dlc(formats.pgi());
		GetOrCreateColumnEntry();
		model.dlc((byte)8);
		row.dki.Add(new CellValue(text, 0));
		// Without '#', positions 0 and 1 both get the full text; with '#', position 1 gets the
		// part before the first '#' and position 3 the part after it, so "a#b" yields "a#b", "a"
		// and "b".
		if (text.IndexOf('#') < 0)
		{
			row.dki.Add(new CellValue(text, 1));
		}
		else
		{
			row.dki.Add(new CellValue(text.Substring(0, text.IndexOf('#')), 1));
			row.dki.Add(new CellValue(text.Substring(text.IndexOf('#') + 1), 3));
		}
		notes.dki.Add(row);
	}
}
