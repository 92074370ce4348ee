/*
 * Holds a text string (akej) with its formatting runs in one of two forms: a packed byte array of
 * four-byte records, each a UInt16 start position followed by a UInt16 font index, or a parsed
 * list of TextRun2 objects. ParseEntries and ExtractEntries turn the bytes into runs and drop the
 * bytes, while SetData and Replace store bytes and discard the runs. BuildRecords yields runs from
 * whichever form is present. CloneFrom uses it to copy formatting between cells, rebinding each
 * run to the target sheet's agrp().
 */
using System;
using System.Collections;

internal class Formula2 : CellReference3
{
	private byte[] data;
	private ArrayList entries;

	internal Formula2(string text, byte[] data)
	{
		akej = text;
		this.data = data;
	}

	internal Formula2(string text, byte[] data, int index)
	{
		akej = text;
		this.data = data;
		akek = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDirty()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsLoaded()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetData()
	{
		return data;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetData(byte[] value)
	{
		// Setting new bytes discards the parsed runs so the two forms never disagree.
		data = value;
		entries = null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList GetEntries()
	{
		return entries;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEntries(ArrayList value)
	{
		entries = value;
	}

	internal void Replace(byte[] value)
	{
		data = value;
		entries = null;
		// Unlike SetData, this also resets akek, which the three-argument constructor may have
		// set.
		akek = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasData()
	{
		return data != null;
	}

	internal void RebaseReferences(Cell4 cell, CellStyle2 style, NodeOptions options)
	{
		// Both forms are processed when both exist. Each run's amlu() and each record's font go
		// through NameValidator.bbka with the same style and options.
		if (entries != null && entries.Count > 0)
		{
			for (int index = 0; index < entries.Count; index++)
			{
				TextRun2 run = (TextRun2)entries[index];
				NameValidator.bbka(style, run.amlu(), options);
			}
		}
		if (data != null && data.Length > 0)
		{
			for (int offset = 0; offset < data.Length; offset += 4)
			{
				int start = BitConverter.ToUInt16(data, offset);
				// A record starting at or past the end of the text stops the pass, so any later
				// records are left unchanged.
				if (start >= akej.Length)
				{
					return;
				}
				int fontIndex = BitConverter.ToUInt16(data, offset + 2);
				FontInfo4 font = cell.OwnerSheet().agrp().tcz(fontIndex);
				NameValidator.bbka(style, font, options);
				// After bbka the font is re-indexed through tdc, and the new index is written over
				// the record's font slot. Only two bytes of the Int32 are copied, matching the
				// UInt16 read above.
				fontIndex = cell.OwnerSheet().agrp().tdc(font);
				Array.Copy(BitConverter.GetBytes(fontIndex), 0, data, offset + 2, 2);
			}
		}
	}

	internal void CopyFrom(Formula2 source, Cell4 cell)
	{
		// Only the source's bytes are used; this object's own text still sets the run lengths.
		ParseEntries(source.data, cell);
	}

	internal void ParseEntries(byte[] source, Cell4 cell)
	{
		// The byte form is dropped up front, and a null source yields an empty run list rather
		// than null.
		data = null;
		if (source == null)
		{
			entries = new ArrayList();
			return;
		}
		ArrayList list = new ArrayList();
		for (int offset = 0; offset < source.Length; offset += 4)
		{
			int start = BitConverter.ToUInt16(source, offset);
			if (start >= akej.Length)
			{
				SetEntries(list);
				return;
			}
			// A gap before the first record is filled with a run from 0 in the root's apdg() font,
			// e.g. a first record at 3 gives a leading run [0,3).
			if (offset == 0 && start != 0)
			{
				TextRun2 leading = new TextRun2(0, start, cell.OwnerSheet().agrp(), false);
				leading.amlu().xqy(cell.ResolveRoot().apdg());
				list.Add(leading);
			}
			int fontIndex = BitConverter.ToUInt16(source, offset + 2);
			int length;
			// Each run ends where the next record starts and the last ends at the text end: text
			// length 11 with records at 0 and 6 gives runs [0,6) and [6,11).
			if (offset + 4 < source.Length)
			{
				length = BitConverter.ToUInt16(source, offset + 4) - start;
			}
			else
			{
				length = akej.Length - start;
			}
			TextRun2 run = new TextRun2(start, length, cell.OwnerSheet().agrp(), false);
			run.amlu().xqy(cell.OwnerSheet().agrp().tcz(fontIndex));
			list.Add(run);
		}
		entries = list;
	}

	internal void ExtractEntries(Cell4 cell)
	{
		ParseEntries(data, cell);
		data = null;
	}

	internal void CloneFrom(Cell4 cell, Formula2 source, Cell4 target)
	{
		akej = source.akej;
		// Entries start empty, so a null result from BuildRecords leaves this object with no runs.
		entries = new ArrayList();
		data = null;
		ArrayList arrayList = source.BuildRecords(cell.OwnerSheet().agrp(), cell);
		for (int index = 0; arrayList != null && index < arrayList.Count; index++)
		{
			TextRun2 run = (TextRun2)arrayList[index];
			// Start and length are kept, but each copy is bound to the target sheet's agrp(), with
			// the source run's amlv() applied through xqy.
			TextRun2 value = new TextRun2(run.amls(), run.amlt(), target.OwnerSheet().agrp(), false);
			value.amlu().xqy(run.amlv());
			entries.Add(value);
		}
	}

	internal ArrayList BuildRecords(Workbook2 workbook, Cell4 cell)
	{
		if (entries != null && entries.Count != 0)
		{
			// The stored list is normalized against the cell's text length and returned itself,
			// not a copy, so callers that change it change this object.
			RecordTable7.algk(entries, cell.Text().Length, cell.__nc75cb66ae28d8ebc6eded002().apdg(), false);
			TextRun2 first = (TextRun2)entries[0];
			if (first.amls() != 0)
			{
				TextRun2 leading = new TextRun2(0, first.amls(), workbook, false);
				leading.amlu().xqy(cell.__nc75cb66ae28d8ebc6eded002().apdg());
				entries.Insert(0, leading);
			}
			return entries;
		}
		if (data == null)
		{
			return null;
		}
		byte[] runData = data;
		ArrayList arrayList = new ArrayList();
		// An empty byte array means one run covering the whole text in the root's default font.
		if (runData.Length == 0)
		{
			TextRun2 whole = new TextRun2(0, akej.Length, workbook, false);
			whole.amlu().xqy(cell.ResolveRoot().apdg());
			arrayList.Add(whole);
			return arrayList;
		}
		for (int offset = 0; offset < runData.Length; offset += 4)
		{
			int start = BitConverter.ToUInt16(runData, offset);
			if (start >= akej.Length)
			{
				// If even the first record is past the end, the text still gets one whole run;
				// otherwise the runs built so far are returned.
				if (offset == 0)
				{
					TextRun2 whole = new TextRun2(0, akej.Length, workbook, false);
					whole.amlu().xqy(cell.ResolveRoot().apdg());
					arrayList.Add(whole);
				}
				return arrayList;
			}
			if (offset == 0 && start != 0)
			{
				TextRun2 leading = new TextRun2(0, start, workbook, false);
				leading.amlu().xqy(cell.ResolveRoot().apdg());
				arrayList.Add(leading);
			}
			int fontIndex = BitConverter.ToUInt16(runData, offset + 2);
			int length;
			if (offset + 4 < runData.Length)
			{
				length = BitConverter.ToUInt16(runData, offset + 4) - start;
			}
			else
			{
				length = akej.Length - start;
			}
			// Lengths are clamped to the text end and empty or negative runs are skipped: text
			// length 10 with records at 2 and 20 gives [0,2), then a run at 2 whose length of 18
			// is clamped to 8.
			if (start + length > akej.Length)
			{
				length = akej.Length - start;
			}
			if (length <= 0)
			{
				continue;
			}
			// Indices above 4 are shifted down by one before the tch() lookup (6 reads entry 5, 4
			// stays 4). An index past the list falls back to entry 0.
			if (fontIndex > 4)
			{
				fontIndex--;
			}
			FontInfo4 font;
			if (fontIndex < workbook.tch().Count)
			{
				font = (FontInfo4)workbook.tch()[fontIndex];
			}
			else
			{
				font = (FontInfo4)workbook.tch()[0];
			}
			TextRun2 run = new TextRun2(start, length, workbook, false);
			// A null font entry leaves the run with no font applied.
			if (font != null)
			{
				run.amlu().xqy(font);
			}
			arrayList.Add(run);
		}
		return arrayList;
	}

	internal bool Matches(string text, byte[] other)
	{
		// Returns true only when the text matches by value and the stored bytes are non-null and
		// identical in length and content.
		if (akej == text && data != null)
		{
			byte[] current = data;
			if (current.Length == other.Length)
			{
				bool result = true;
				for (int index = 0; index < other.Length; index++)
				{
					if (current[index] != other[index])
					{
						result = false;
						break;
					}
				}
				return result;
			}
		}
		return false;
	}
}
