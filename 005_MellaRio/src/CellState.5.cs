/*
 * Forwards commit, delete, replace, rebuild and append work to a new Editor over this state, and
 * moves the stored row and column bounds when rows or columns are inserted or removed. Most
 * accessors read or write fields, either directly or as bits of the packed flag word
 * Dependents.akxn. Source references live on Container and its akzl fields. LoadEntries copies
 * Container before changing it if any other drawing on any worksheet uses the same one. SyncItems
 * refreshes each field from its source, reloads when needed, rebuilds rows and then drops format
 * rules that qualify.
 */
using System;
using System.Collections;

internal partial class CellState
{
	/// <summary>
	/// Commit, Delete, Replace, Rebuild and Append each build a new Editor per call, so no editor
	/// object is kept between calls.
	/// </summary>
	public void Commit()
	{
		Editor editor = new Editor(this);
		editor.asjk();
	}

	public void Delete(CellFormat7 format)
	{
		Editor editor = new Editor(this);
		editor.asje(format);
	}

	public void Replace(int row, int column, CellFormat7 format)
	{
		Editor editor = new Editor(this);
		editor.asjf(row, column, format);
	}

	/// <summary>
	/// Returns true when a deletion (negative count) starting at or before BaseRow reaches EndRow.
	/// For example, BaseRow 5, EndRow 8, position 3, count -6 gives 3+6-1 = 8 &gt;= 8, so true.
	/// Otherwise a position at or before BaseRow moves all four row fields by count and returns
	/// false. A position after EndRow changes nothing, and a position inside the range throws.
	/// </summary>
	internal bool TryShiftRows(int position, int count)
	{
		if (count < 0 && position <= BaseRow && position - count - 1 >= EndRow)
		{
			return true;
		}
		if (position <= BaseRow)
		{
			BaseRow += count;
			FrozenRows += count;
			ColumnIndex += count;
			EndRow += count;
			return false;
		}
		if (position > EndRow)
		{
			return false;
		}
		throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Same rule as TryShiftRows, with FirstColumn and ColumnWidth as the bounds; ColumnCount moves
	/// along with them.
	/// </summary>
	internal bool TryShiftColumns(int position, int count)
	{
		if (count < 0 && position <= FirstColumn && position - count - 1 >= ColumnWidth)
		{
			return true;
		}
		if (position <= FirstColumn)
		{
			FirstColumn += count;
			ColumnCount += count;
			ColumnWidth += count;
			return false;
		}
		if (position > ColumnWidth)
		{
			return false;
		}
		throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
	}

	public void SetAddress(string address)
	{
		CellStore.name = address;
	}

	public string GetTitle()
	{
		return Title2;
	}

	public void SetTitle(string title)
	{
		Title2 = title;
	}

	/// <summary>
	/// A stored 127 means level 0; any other stored value is the level minus one, so a stored 0
	/// reads as level 1.
	/// </summary>
	public int GetLevel()
	{
		if (CurrentIndex == 127)
		{
			return 0;
		}
		return CurrentIndex + 1;
	}

	public void SetLevel(int level)
	{
		// Inverse of GetLevel: level 0 stores 127, and level 3 stores 2.
		if (level == 0)
		{
			CurrentIndex = 127;
		}
		else
		{
			CurrentIndex = level - 1;
		}
	}

	public string GetDescription()
	{
		return Author;
	}

	public void SetDescription(string description)
	{
		Author = description;
	}

	public bool GetIsExpanded()
	{
		return Enabled;
	}

	public void SetIsExpanded(bool value)
	{
		Enabled = value;
	}

	public bool GetIsSelected()
	{
		return Active;
	}

	public void SetIsSelected(bool value)
	{
		Active = value;
	}

	private string GetKey()
	{
		return Dependents.akxp;
	}

	private void SetKey(string key)
	{
		Dependents.akxp = key;
	}

	private string GetCode()
	{
		return Dependents.akxq;
	}

	private void SetCode(string code)
	{
		Dependents.akxq = code;
	}

	private string GetHint()
	{
		return Dependents.akxr;
	}

	private void SetHint(string hint)
	{
		Dependents.akxr = hint;
	}

	public CellSorter GetGroup()
	{
		// Created on first call and reused on later calls.
		if (Group == null)
		{
			Group = new CellSorter(this, Book.szl);
		}
		return Group;
	}

	public AlignmentMode GetVisibility()
	{
		// Bit 0 of akxn is the hidden flag.
		if ((Dependents.akxn & 1) == 1)
		{
			return AlignmentMode.Hidden;
		}
		return AlignmentMode.Visible;
	}

	public void SetVisibility(AlignmentMode mode)
	{
		switch (mode)
		{
		case AlignmentMode.Visible:
			// 65534 clears only bit 0, so the outline-level bits survive. Modes other than Visible
			// and Hidden leave the flags unchanged.
			Dependents.akxn &= 65534;
			break;
		case AlignmentMode.Hidden:
			Dependents.akxn |= 1;
			break;
		}
	}

	public int GetOutlineLevel()
	{
		// The level sits in bits 1 to 4 (mask 0x1E), giving 0 to 15. For example, akxn 0x0B gives
		// 0x0A >> 1 = 5.
		return (Dependents.akxn & 0x1E) >> 1;
	}

	public void SetOutlineLevel(int level)
	{
		// Mask 30 is 0x1E, the same bits GetOutlineLevel reads. Clearing them first stops old
		// level bits from merging with the new level, and bit 0 is left as it was.
		ushort mask = 30;
		Dependents.akxn = (ushort)(Dependents.akxn & ~mask);
		Dependents.akxn = (ushort)(Dependents.akxn | (uint)(level << 1));
	}

	public string GetAlias()
	{
		return Dependents.akxl;
	}

	public void SetAlias(string alias)
	{
		Dependents.akxl = alias;
	}

	public bool GetHidden()
	{
		return Container.alar(1);
	}

	public void SetHidden(bool value)
	{
		Container.alar(value, 1);
	}

	public bool HasItems()
	{
		// Without a Container this reports false instead of calling into it.
		if (Container != null)
		{
			return Container.alav();
		}
		return false;
	}

	public void PropagateHidden(bool value)
	{
		// Without a Container this is a no-op.
		if (Container != null)
		{
			Container.alar(value);
		}
	}

	public bool GetLocked()
	{
		return IsFrozen;
	}

	public void SetLocked(bool value)
	{
		IsFrozen = value;
	}

	public string[] GetNames()
	{
		return CollectChildren();
	}

	public void SetNames(string[] names)
	{
		LoadEntries(names);
	}

	private void ParseReference(CacheField2 field, string reference)
	{
		// A null field is ignored, so entries with no matching cache field do nothing.
		if (field == null)
		{
			return;
		}
		if (reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) != -1 && reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) == -1)
		{
			if (field.ajel != null)
			{
				field.ajel = Book.szl.GetDocumentFormat().aemy().src().qfk(reference.Substring(1)).zjc();
			}
			field.ajen = reference.Substring(1);
			field.ajem = field.ajel;
			field.ajek = field.ajel.lmk();
			return;
		}
		// sheetName stays empty when the separator is absent. When both markers are found, the
		// name starts after the first character.
		string sheetName = "";
		int separatorIndex = reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		int quoteIndex = reference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		if (separatorIndex != -1)
		{
			if (quoteIndex != -1)
			{
				sheetName = reference.Substring(1, separatorIndex - 1);
			}
			else
			{
				sheetName = reference.Substring(0, separatorIndex);
			}
		}
		WorksheetRecord sheet = Book.szl.GetDocumentFormat().aemy().sro(sheetName);
		// If no sheet matches, the field keeps its previous ranges.
		if (sheet != null)
		{
			CellRange5 range = sheet.GetCellTable().afpb(reference);
			// The current range and the previous range (ajem) both point at the new range, so
			// SyncItems sees no change until the source moves.
			field.ajel = range;
			field.ajem = range;
			field.ajek = range.lmk();
		}
	}

	public void LoadEntries(string[] entries)
	{
		bool shared = false;
		// Null entries are skipped; entry i is matched to cache field i.
		for (int index = 0; index < entries.Length; index++)
		{
			string entry = entries[index];
			if (entry == null)
			{
				continue;
			}
			RowCollection sheets = Book.szl.GetDocumentFormat().aemy();
			for (int sheetIndex = 0; sheetIndex < sheets.Count; sheetIndex++)
			{
				WorksheetRecord sheet = sheets.sru(sheetIndex);
				for (int i = 0; i < sheet.GetDrawings().Count; i++)
				{
					CellState other = sheet.GetDrawings().szm(i);
					if (other != this && other.Container == Container)
					{
						shared = true;
						break;
					}
				}
			}
			// The copy gets the next number from the akzj counter and is registered with akzj.
			// This state then switches to the copy, so the other drawing keeps the original
			// container.
			if (shared)
			{
				Container.akzj.ackl++;
				Workbook4 copy = new Workbook4(Container.akzj, Container.akzj.ackl, Book.szl);
				copy.alar(Container);
				Container = copy;
				Container.akzj.acko(copy);
			}
			if (Container.akzl != null)
			{
				// Entries beyond the number of cache fields are ignored.
				if (index < Container.akzl.Length)
				{
					CacheField2 field = Container.akzl[index];
					ParseReference(field, entry);
				}
			}
			else if (entry.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) != -1 && entry.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)) == -1)
			{
				Container.alak = entry.Substring(1);
			}
		}
	}

	public string[] CollectChildren()
	{
		// Returns null unless a Container exists, its source type is Worksheet or Consolidation,
		// and it has cache fields.
		if (Container != null)
		{
			if (Container.akzk != CacheSourceType.Worksheet && Container.akzk != CacheSourceType.Consolidation)
			{
				return null;
			}
			if (Container.akzl != null)
			{
				return Container.alar();
			}
			return null;
		}
		return null;
	}

	public void SyncItems()
	{
		if (Container == null)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		// With no cache fields the method returns early and skips RebuildRows and rule pruning.
		if (Container.akzl == null)
		{
			return;
		}
		for (int i = 0; i < Container.akzl.Length; i++)
		{
			// The range is captured before the refresh so that it can be compared after it.
			CellRange5 previous = Container.akzl[i].ajem;
			Container.alar(Container.akzl[i].ajeq());
			ArrayList items = new ArrayList();
			if (Container.akzw != null)
			{
				Container.alar(items);
			}
			// Reloads when the source range's lmj value changed, or when the value count differs
			// from akzp plus the extra items.
			if (previous != null && !Container.akzl[i].ajel.lmj().Equals(previous.lmj()))
			{
				LoadFromSource(Container.akzl[i].ajel.lmj());
			}
			else if (Values().aplo() != Container.akzp + items.Count)
			{
				LoadFromSource(Container.akzl[i].ajel.lmj());
			}
		}
		RebuildRows();
		int count = FormatRules.Count;
		// Rules are gathered first and removed after the loop, so removal cannot shift the indices
		// j still walks.
		ArrayList toRemove = new ArrayList();
		for (int j = 0; j < count; j++)
		{
			FieldItem item = FormatRules.aepd(j);
			if (item.aepa.anhw.Count <= 0)
			{
				continue;
			}
			for (int k = 0; k < item.aepa.anhw.Count; k++)
			{
				CacheFieldItem fieldItem = (CacheFieldItem)item.aepa.anhw[k];
				if (fieldItem == null)
				{
					continue;
				}
				ushort valueIndex = fieldItem.jmr();
				// Items whose value index is 65534 are skipped.
				if (valueIndex == 65534)
				{
					continue;
				}
				if (item.aepa.anhw.Count <= 0)
				{
					continue;
				}
				if (fieldItem.jma.Count <= 0)
				{
					continue;
				}
				if (Values().aplp(valueIndex).qbz == null)
				{
					continue;
				}
				if (Values().aplp(valueIndex).qbz.apge.Count <= 1)
				{
					continue;
				}
				// One qualifying item is enough; break moves on to the next rule, so no rule is
				// added twice.
				toRemove.Add(FormatRules.aepd(j));
				break;
			}
		}
		foreach (FieldItem item in toRemove)
		{
			FormatRules.aepd(item);
		}
	}

	public void Rebuild()
	{
		Editor editor = new Editor(this);
		editor.asjj();
	}

	internal void Append(SheetRenderer2 renderer, string text)
	{
		Editor editor = new Editor(this);
		editor.asjf(renderer, text);
	}
}
