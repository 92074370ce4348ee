/*
 * Keeps one FormatEntry per cell of a single-row or single-column CellBounds span, each holding a
 * reference to one row or column slice of a source range. Populate parses the reference and checks
 * its shape and length. It then creates the entries, gives each its slice text in FillEntries, and
 * assigns cell positions in UpdateRanges. Load re-parses a reference into the existing entries
 * without changing their count.
 */
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeCollection : CollectionBase
{
	private CellFormat2 owner;
	internal RangeCollection(CellFormat2 owner, string reference, bool byColumns, CellBounds bounds)
	{
		this.owner = owner;
		Populate(reference, byColumns, bounds);
	}

	internal RangeCollection(CellFormat2 owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// The entry count must equal the span's cell count. Example: nxq=2, ᜁ=4, ᜂ=ᜃ=7 gives three
	/// entries set to (2,7), (3,7) and (4,7). When ᜂ differs from ᜃ, nxq is held and ᜂ+i varies.
	/// </summary>
	internal void UpdateRanges(CellBounds bounds)
	{
		int count = GetCellCount(bounds);
		if (count != InnerList.Count)
		{
			throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 9));
		}
		if (bounds.ᜂ == bounds.ᜃ)
		{
			for (int i = 0; i < count; i++)
			{
				FormatEntry entry = (FormatEntry)InnerList[i];
				entry.ᜀ(bounds.nxq + i);
				entry.ᜁ(bounds.ᜂ);
			}
		}
		else if (bounds.nxq == bounds.ᜁ)
		{
			for (int i = 0; i < count; i++)
			{
				FormatEntry entry = (FormatEntry)InnerList[i];
				entry.ᜀ(bounds.nxq);
				entry.ᜁ(bounds.ᜂ + i);
			}
		}
		else
		{
			throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 9));
		}
	}

	internal void Populate(string reference, bool byColumns, CellBounds bounds)
	{
		ArrayBounds arrayBounds = new ArrayBounds(Book());
		arrayBounds.ᜀ(reference);
		arrayBounds.ᜀ();
		if (byColumns)
		{
			// Each per-column reference reuses ᜉ for both of its cells, so the start and end
			// column flags (ᜉ, ᜊ) must agree. Row mode likewise needs ᜇ to equal ᜈ.
			if (arrayBounds.ᜉ != arrayBounds.ᜊ)
			{
				throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 5));
			}
		}
		else if (arrayBounds.ᜇ != arrayBounds.ᜈ)
		{
			throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 5));
		}
		int count = GetLength(arrayBounds, byColumns);
		if (count != GetCellCount(bounds))
		{
			throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 5));
		}
		// Entries are created empty here; FillEntries and UpdateRanges must both run to complete
		// them.
		InnerList.Clear();
		for (int i = 0; i < count; i++)
		{
			FormatEntry entry = new FormatEntry(this);
			InnerList.Add(entry);
		}
		FillEntries(arrayBounds, byColumns);
		UpdateRanges(bounds);
	}

	internal CellFormat2 Owner()
	{
		return owner;
	}

	public FormatEntry this[int index]
	{
		get
		{
			return (FormatEntry)InnerList[index];
		}
	}

	internal void Add(FormatEntry entry)
	{
		InnerList.Add(entry);
	}

	internal void Remove(object entry)
	{
		InnerList.Remove(entry);
	}

	internal Workbook4 Book()
	{
		return owner.ᜀ().ᜃ();
	}

	internal ReadContext Formats()
	{
		return owner.ᜀ().ᜃ().ᜧ().omn();
	}

	/// <summary>
	/// Counts columns (ᜄ..ᜆ) when byColumns is set, otherwise rows (ᜃ..ᜅ). Example: columns 1..3
	/// give 3.
	/// </summary>
	private int GetLength(ArrayBounds bounds, bool byColumns)
	{
		int result;
		if (byColumns)
		{
			result = bounds.ᜆ - bounds.ᜄ + 1;
		}
		else
		{
			result = bounds.ᜅ - bounds.ᜃ + 1;
		}
		return result;
	}

	/// <summary>
	/// The ᜂ==ᜃ test comes first, so a single cell counts as 1. A block spanning several of both
	/// dimensions throws.
	/// </summary>
	private int GetCellCount(CellBounds bounds)
	{
		int result;
		if (bounds.ᜂ == bounds.ᜃ)
		{
			result = bounds.ᜁ - bounds.nxq + 1;
		}
		else
		{
			if (bounds.nxq == bounds.ᜁ)
			{
				result = bounds.ᜃ - bounds.ᜂ + 1;
			}
			else
			{
				throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 0));
			}
		}
		return result;
	}

	internal void Load(string reference, bool byColumns)
	{
		ArrayBounds arrayBounds = new ArrayBounds(Book());
		arrayBounds.ᜀ(reference);
		arrayBounds.ᜀ();
		FillEntries(arrayBounds, byColumns);
	}

	/// <summary>
	/// Each entry's text is the quoted sheet name, a separator, the slice's first cell, a separator
	/// and its last cell. In column mode the slice runs from row ᜃ to row ᜅ in one column. In row
	/// mode it runs from column ᜄ to column ᜆ in one row.
	/// </summary>
	private void FillEntries(ArrayBounds bounds, bool byColumns)
	{
		int count = GetLength(bounds, byColumns);
		if (count != InnerList.Count)
		{
			throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 5));
		}
		if (byColumns)
		{
			for (int column = 0; column < count; column++)
			{
				string text = FormatReference(bounds.ᜃ, bounds.ᜇ, column + bounds.ᜄ, bounds.ᜉ);
				string arg = FormatReference(bounds.ᜅ, bounds.ᜈ, column + bounds.ᜄ, bounds.ᜉ);
				FormatEntry entry = (FormatEntry)InnerList[column];
				string[] parts = new string[5];
				parts[0] = QuoteSheetName(bounds.iqg);
				parts[1] = RecordTableEnumerator.b("", 5);
				parts[2] = text;
				parts[3] = RecordTableEnumerator.b("", 5);
				parts[4] = arg;
				entry.ᜀ(string.Concat(parts));
			}
			return;
		}
		for (int row = 0; row < count; row++)
		{
			string text = FormatReference(row + bounds.ᜃ, bounds.ᜇ, bounds.ᜄ, bounds.ᜉ);
			string arg = FormatReference(row + bounds.ᜃ, bounds.ᜇ, bounds.ᜆ, bounds.ᜊ);
			FormatEntry entry = (FormatEntry)InnerList[row];
			string[] parts = new string[5];
			parts[0] = QuoteSheetName(bounds.iqg);
			parts[1] = RecordTableEnumerator.b("", 5);
			parts[2] = text;
			parts[3] = RecordTableEnumerator.b("", 5);
			parts[4] = arg;
			entry.ᜀ(string.Concat(parts));
		}
	}

	/// <summary>
	/// Sheet names are wrapped in the same delimiter on both sides only when TextHelper.ᜆ returns
	/// true.
	/// </summary>
	private string QuoteSheetName(string sheetName)
	{
		string result;
		if (TextHelper.ᜆ(sheetName))
		{
			result = RecordTableEnumerator.b("", 14) + sheetName + RecordTableEnumerator.b("", 14);
		}
		else
		{
			result = sheetName;
		}
		return result;
	}

	private string FormatReference(int row, bool rowAbsolute, int column, bool columnAbsolute)
	{
		TextHelper.ᜂ(row, column);
		// Row indexes are zero-based here and written one-based. Row 0 prints as 1.
		row++;
		StringBuilder stringBuilder = new StringBuilder();
		// Column and row each get the absolute marker only when their own flag is set.
		if (columnAbsolute)
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 4));
		}
		stringBuilder.Append(DateConverter.ᜁ(column));
		if (rowAbsolute)
		{
			stringBuilder.Append(RecordTableEnumerator.b("", 4));
		}
		stringBuilder.Append(row.ToString());
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Despite the name, this removes every entry for which entry.ᜁ matches and returns the
	/// remaining count. The index advances only when nothing was removed, because removal shifts
	/// later entries down.
	/// </summary>
	internal int FindIndex(Workbook2 workbook, int start, int length, bool isRow)
	{
		int num = 0;
		while (num < InnerList.Count)
		{
			FormatEntry entry = (FormatEntry)InnerList[num];
			if (entry.ᜁ(workbook, start, length, isRow))
			{
				Remove(entry);
			}
			else
			{
				num++;
			}
		}
		return Count;
	}

	/// <summary>
	/// Same removal loop as FindIndex, but uses entry.ᜀ as the test.
	/// </summary>
	internal int RemoveMatchingCells(Workbook2 workbook, int start, int length, bool isRow)
	{
		int num = 0;
		while (num < InnerList.Count)
		{
			FormatEntry entry = (FormatEntry)InnerList[num];
			if (entry.ᜀ(workbook, start, length, isRow))
			{
				Remove(entry);
			}
			else
			{
				num++;
			}
		}
		return Count;
	}
}
