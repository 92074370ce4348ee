/*
 * EntryList3 holds FormulaContext entries and finds them by kind, by key, or by kind plus a
 * case-insensitive name, adding an entry when none matches. ResolveReference and ParseReference
 * each find or create an entry and then ask the workbook's suf() object for a code, passing the
 * entry index and 65534 twice. MatchOrAddRecord copies one entry from a source workbook, registers
 * the source's matching locations in the target, and records the mappings in locationMap.
 * ParseReference also finds or adds a sheet record inside the chosen entry.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class EntryList3 : CollectionBase
{
	/// <summary>
	/// There is no setter, so entries change only through this class's methods.
	/// </summary>
	public FormulaContext this[int index]
	{
		get
		{
			return (FormulaContext)InnerList[index];
		}
	}

	/// <summary>
	/// Reuses the first KindRtg entry, or appends one, so a call adds at most one entry; returns
	/// code, index, 65534, 65534.
	/// </summary>
	public int[] ResolveReference(WorkbookContext2 workbook)
	{
		int index = -1;
		for (int i = 0; i < Count; i++)
		{
			FormulaContext entry = this[i];
			if (entry.anfe() != ArgKind.KindRtg)
			{
				continue;
			}
			index = i;
			break;
		}
		if (index == -1)
		{
			FormulaContext value = new FormulaContext(ArgKind.KindRtg);
			InnerList.Add(value);
			index = InnerList.Count - 1;
		}
		int resultCode = workbook.suf().lyj((ushort)index, (ushort)65534, (ushort)65534);
		return new int[4] { resultCode, index, 65534, 65534 };
	}

	public int AppendEntry(FormulaContext entry)
	{
		InnerList.Add(entry);
		return Count - 1;
	}

	/// <summary>
	/// Uses ordinal string equality and returns the first match, or -1.
	/// </summary>
	internal int IndexOfKey(string key)
	{
		for (int i = 0; i < Count; i++)
		{
			FormulaContext entry = this[i];
			if (entry.anfo() == key)
			{
				return i;
			}
		}
		return -1;
	}

	internal int IndexOfEntry(FormulaContext other)
	{
		for (int i = 0; i < Count; i++)
		{
			FormulaContext entry = this[i];
			// Entries match when their kinds are equal and their anfj() names are both null or
			// equal after ToLower; "Book" matches "BOOK", but null does not match "".
			if (entry.anfe() == other.anfe() && ((entry.anfj() == null && other.anfj() == null) || (entry.anfj() != null && other.anfj() != null && !(entry.anfj().ToLower() != other.anfj().ToLower()))))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Always appends a new entry and never reuses one; the index returned is that entry's
	/// position.
	/// </summary>
	internal int MatchOrAddRecord(WorkbookContext2 target, WorkbookContext2 source, int sourceIndex, Hashtable locationMap)
	{
		FormulaContext sourceEntry = source.sty()[sourceIndex];
		string[] names = null;
		int index = -1;
		// Builds the entry from the source workbook's stw().aepq() text, or a built fallback when
		// that text is null or empty, plus every sheet name from stx(i).lhy().
		if (sourceEntry.anfl())
		{
			FormulaContext value = new FormulaContext();
			index = InnerList.Count;
			InnerList.Add(value);
			string text = source.stw().aepq();
			if (text == null || text == "")
			{
				string prefix = RecordTableEnumerator.b("", 12);
				string suffix;
				if (source.stw().aeqd())
				{
					suffix = RecordTableEnumerator.b("", 12);
				}
				else
				{
					suffix = RecordTableEnumerator.b("", 12);
				}
				text = prefix + suffix;
			}
			names = new string[source.Count];
			for (int i = 0; i < source.Count; i++)
			{
				names[i] = source.stx(i).lhy();
			}
			value.anff(text, names, NormalizeMode.None);
		}
		else
		{
			FormulaContext value = new FormulaContext();
			value.anfm(sourceEntry.anfj());
			value.anff(sourceEntry.anfe());
			index = InnerList.Count;
			InnerList.Add(value);
			if (sourceEntry.anfi() != null)
			{
				names = new string[sourceEntry.anfi().Length];
				// Copies into a new array so the two entries do not share it.
				Array.Copy(sourceEntry.anfi(), names, names.Length);
				value.anff(names);
			}
			value.anfg(sourceEntry.anfg());
		}
		// Only source locations whose jwt equals sourceIndex move; locationMap keeps the first
		// target location for each source position i.
		for (int i = 0; i < source.suf().Count; i++)
		{
			CellLocation location = source.suf().lyj(i);
			if (location.jwt != sourceIndex)
			{
				continue;
			}
			int locationIndex = target.suf().lyj((ushort)index, location.jwu, location.jwv);
			if (locationMap[i] == null)
			{
				locationMap.Add(i, locationIndex);
			}
		}
		return index;
	}

	internal static int[] ParseReference(WorkbookContext2 workbook, string reference)
	{
		// Text before the first '!' picks the entry and the text after it names the sheet, so at
		// least one '!' is needed.
		string[] parts = reference.Split('!');
		reference = parts[0];
		string sheetName = parts[1];
		// Strips the first and last characters, so 'My Sheet' becomes My Sheet.
		if (sheetName[0] == '\'')
		{
			sheetName = sheetName.Substring(1, sheetName.Length - 2);
		}
		int index = -1;
		EntryList3 entries = workbook.sty();
		int resultCode = -1;
		FormulaContext result = null;
		// For "[3]!Data", the bracketed text passes babt and entries[3] is used directly.
		if (reference != null && reference.Length > 2 && reference[0] == '[' && reference[reference.Length - 1] == ']' && RangeHelper.babt(reference.Substring(1, reference.Length - 2)))
		{
			reference = reference.Substring(1, reference.Length - 2);
			index = int.Parse(reference);
			result = entries[index];
			resultCode = workbook.suf().lyj(index, 65534, 65534);
		}
		else
		{
			// Otherwise the text must be "first|second", matched against the anfg pair of KindNt
			// or KindNts entries.
			string[] pathParts = reference.Split('|');
			for (int i = 0; i < entries.Count; i++)
			{
				FormulaContext entry = entries[i];
				if (entry.anfe() != ArgKind.KindNt && entry.anfe() != ArgKind.KindNts)
				{
					continue;
				}
				string first;
				string second;
				entry.anfg(out first, out second);
				if (first == pathParts[0] && second == pathParts[1])
				{
					index = i;
					break;
				}
			}
			if (index == -1)
			{
				result = new FormulaContext(ArgKind.KindNt);
				result.anff(pathParts[0], pathParts[1]);
				entries.AppendEntry(result);
				index = entries.Count - 1;
				// A newly added entry gets its code from lyi, not lyj.
				resultCode = workbook.suf().lyi((ushort)index, (ushort)65534, (ushort)65534);
			}
			else
			{
				result = entries[index];
				resultCode = workbook.suf().lyj(index, 65534, 65534);
			}
		}
		ArrayList records = result.anfg();
		int recordIndex = -1;
		for (int j = 0; j < records.Count; j++)
		{
			CellRecord record = (CellRecord)records[j];
			if (record.Reference != sheetName)
			{
				continue;
			}
			recordIndex = j;
			break;
		}
		if (recordIndex == -1)
		{
			// An empty list receives the sheet record followed by a second marker record.
			if (records.Count == 0)
			{
				recordIndex = 0;
				CellRecord value = new CellRecord(result);
				value.Reference = sheetName;
				records.Add(value);
				value = new CellRecord(result);
				value.Reference = RecordTableEnumerator.b("", 10);
				records.Add(value);
			}
			else
			{
				CellRecord newRecord = new CellRecord(result);
				newRecord.Reference = sheetName;
				// Inserts before a trailing marker so it stays last: [A, marker] plus B gives [A,
				// B, marker], with recordIndex 1.
				if (((CellRecord)records[records.Count - 1]).Reference == RecordTableEnumerator.b("", 10))
				{
					recordIndex = records.Count - 1;
					records.Insert(recordIndex, newRecord);
				}
				else
				{
					records.Add(newRecord);
					recordIndex = records.Count - 1;
				}
			}
		}
		// The record position is returned one-based, so recordIndex 1 returns 2.
		int[] array = new int[2]
		{
			resultCode,
			recordIndex + 1
		};
		return array;
	}
}
