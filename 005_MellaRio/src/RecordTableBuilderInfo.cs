/*
 * Keeps a table of row values, one object[] per row with one slot per field, together with
 * per-field flags taken from the Anchor, and writes those rows out as records. BuildTable sizes
 * the rows and sets the flags. SerializeRows then swaps one field's values for indexes into a list
 * of distinct values stored on the field. WriteBiffRecords writes, for each row, a header of
 * indexes for the flagged fields followed by typed tokens for the remaining fields.
 * CellReferenceList keeps row and column-span entries, merges appends that start inside an
 * existing span, and moves rows when rows are inserted or deleted.
 */
using System;
using System.Collections;

/// <summary>
/// Row values of the data fields and their serialization.
/// </summary>
internal partial class CellTable
{
	#region Fields

	/// <summary>
	/// Each element is an object[] with one slot per field; once SerializeRows has run, a flagged
	/// field's slot holds an int index instead of its value.
	/// </summary>
	internal ArrayList Rows;
	/// <summary>
	/// A true entry means SerializeRows skips that field and WriteBiffRecords writes its slot into
	/// the record header instead of as a token.
	/// </summary>
	internal bool[] RowFlags;
	internal bool[] RowMarks;
	internal Anchor Sheet;

	#endregion

	#region Internal methods

	internal CellTable(Anchor drp)
	{
		Sheet = drp;
	}

	/// <summary>
	/// Allocates iCount empty rows but leaves RowMarks null, unlike BuildTable.
	/// </summary>
	internal CellTable(Anchor drp, int iCount, int fieldsCount)
	{
		Sheet = drp;
		Rows = new ArrayList(iCount);
		RowFlags = new bool[fieldsCount];

		for (int i = 0; i < iCount; i++)
			Rows.Add(new object[fieldsCount]);
	}

	internal void BuildTable()
	{
		int count = Math.Min(Sheet.MaxRowNum, Sheet.MaxFieldNum);
		Rows = new ArrayList(count);

		for (int i = 0; i < count; i++)
			Rows.Add(new object[Sheet.FieldCount]);

		RowFlags = new bool[Sheet.FieldCount];
		RowMarks = new bool[Sheet.FieldCount];

		for (int fi = 0; fi < Sheet.Fields.Count; fi++)
		{
			DefinedName3 field = (DefinedName3)Sheet.Fields[fi];

			// Linked names keep a false flag, and fields past FieldCount are skipped so that
			// RowFlags stays in range.
			if (field.IsLinkedName() || fi >= RowFlags.Length)
				continue;

			RowFlags[fi] = field.IsGlobal();
			RowMarks[fi] = field.IsHiddenName();
		}
	}

	/// <summary>
	/// Replaces the values of the field by indexes into its list of distinct values.
	/// </summary>
	internal void SerializeRows(DefinedName3 field)
	{
		// Sized by MaxRowNum, so rows at or past that count keep their raw values in the loop at
		// the end.
		int[] indexes = new int[Sheet.MaxRowNum];
		int fi = field.CountSelfReferences();

		// A field already flagged is left alone, so its indexes are never indexed a second time.
		if (RowFlags[fi])
			return;

		ArrayList items = new ArrayList();
		Hashtable tab = new Hashtable();
		// All nulls share one item, created at the first null. Example: values "a", null, "a", "b"
		// give items [a, null, b] and indexes 0, 1, 0, 2.
		int nullIndex = -1;
		int count = 0;
		bool ignoreCase = false;

		for (int row = 0; row < Rows.Count; row++)
		{
			object value = ((object[])Rows[row])[fi];

			if (value != null)
				value = Anchor.ConvertFieldValue(value, field, out ignoreCase);

			if (value == null)
			{
				if (nullIndex == -1)
				{
					nullIndex = count++;
					CellItem nullItem = new CellItem();
					nullItem.Value = null;
					items.Add(nullItem);
				}

				if (row < indexes.Length)
					indexes[row] = nullIndex;
				continue;
			}

			// Case-insensitive lookups use the upper-cased string as the key, while the stored
			// item keeps the first value as it was seen; ignoreCase comes from the most recent
			// ConvertFieldValue call.
			object index = ignoreCase ? tab[((string)value).ToUpper()] : tab[value];

			if (index != null)
			{
				if (row < indexes.Length)
					indexes[row] = (int)index;
				continue;
			}

			if (row < indexes.Length)
				indexes[row] = count;

			if (ignoreCase)
				tab.Add(((string)value).ToUpper(), count++);
			else
				tab.Add(value, count++);

			CellItem item = new CellItem();
			item.Value = value;
			items.Add(item);
		}

		// With 32767 or more distinct values the field is not indexed: it is marked cached, its
		// list is cleared and its row values stay raw.
		if (items.Count >= 32767)
		{
			field.SetCached(true);
			field.ArrValues = null;
			return;
		}

		field.ArrValues = items;
		field.SetScopeFlag(true);

		// With MaxRowNum of zero, ArrValues is set but the field stays unflagged.
		if (indexes.Length <= 0)
			return;

		RowFlags[fi] = true;

		for (int row = 0; row < Rows.Count; row++)
		{
			if (row < indexes.Length)
				((object[])Rows[row])[fi] = indexes[row];
		}
	}

	/// <summary>
	/// Number of fields whose values are stored as indexes.
	/// </summary>
	internal int FlaggedCount
	{
		get
		{
			int count = 0;

			for (int i = 0; i < RowFlags.Length; i++)
			{
				if (RowFlags[i])
					count++;
			}
			return count;
		}
	}

	internal void WriteBiffRecords(ByteSink fout)
	{
		int flaggedCount = FlaggedCount;
		// Indexes go two bytes each once 256 or more fields are flagged, or once any field without
		// a pivotRange has 256 or more distinct values, since a single byte only holds 0 to 255.
		bool wide = flaggedCount >= 256;

		if (!wide)
		{
			for (int fi = 0; fi < Sheet.Fields.Count; fi++)
			{
				DefinedName3 field = (DefinedName3)Sheet.Fields[fi];

				if (field.ArrValues != null && field.ArrValues.Count >= 256 && field.pivotRange == null)
				{
					wide = true;
					break;
				}
			}
		}

		byte[] recArray;

		if (!wide)
		{
			// The header is 4 bytes plus the index bytes, and bytes 2 and 3 hold the length of the
			// index part.
			recArray = new byte[4 + flaggedCount];
			recArray[2] = (byte)flaggedCount;
		}
		else
		{
			recArray = new byte[4 + flaggedCount * 2];
			System.Array.Copy(BitConverter.GetBytes((ushort)(flaggedCount * 2)), 0, recArray, 2, 2);
		}

		recArray[0] = 200; //0xC8;

		byte[] recData = null;

		// recArray is one buffer written again for every row.
		for (int row = 0; row < Rows.Count; row++)
		{
			object[] lData = (object[])Rows[row];
			// The first pass sizes the tokens for unflagged fields: 4 for empty, 6 for bool, 12
			// for Int32, Double or DateTime, and 6 plus GetStringLength for strings; other types
			// add nothing.
			int dataSize = 0;
			int iData = 0;

			for (int fi = 0; fi < lData.Length; fi++)
			{
				if (RowFlags[fi])
				{
					if (lData[fi] == null)
						continue;

					if (!wide)
						recArray[4 + iData] = (byte)(int)lData[fi];
					else
						System.Array.Copy(BitConverter.GetBytes((ushort)(int)lData[fi]), 0, recArray, 4 + iData * 2, 2);

					++iData;
					continue;
				}

				if (lData[fi] == null)
				{
					dataSize += 4;
					continue;
				}

				switch (Type.GetTypeCode(lData[fi].GetType()))
				{
					case TypeCode.Boolean:
						dataSize += 6;
						break;
					case TypeCode.Int32:
					case TypeCode.Double:
					case TypeCode.DateTime:
						dataSize += 12;
						break;
					case TypeCode.String:
						dataSize += 6 + BoundsValidator.GetStringLength((string)lData[fi]);
						break;
				}
			}

			fout.Write(recArray);

			// The token buffer only grows and is reused, so only the first dataSize bytes are
			// written.
			if (recData == null || recData.Length < dataSize)
				recData = new byte[dataSize];

			iData = 0;

			for (int fi = 0; fi < lData.Length; fi++)
			{
				if (RowFlags[fi])
					continue;

				object value = lData[fi];

				if (value == null)
				{
					iData += DefinedName3.WriteEmptyToken(recData, iData);
					continue;
				}

				switch (Type.GetTypeCode(value.GetType()))
				{
					case TypeCode.Boolean:
						iData += DefinedName3.WriteBoolToken(recData, iData, (bool)value);
						break;
					case TypeCode.Int32:
						// Int32 values are written as double tokens.
						iData += DefinedName3.WriteDoubleToken(recData, iData, (double)(int)value);
						break;
					case TypeCode.Double:
						iData += DefinedName3.WriteDoubleToken(recData, iData, (double)value);
						break;
					case TypeCode.DateTime:
						iData += DefinedName3.WriteDateToken(recData, iData, (DateTime)value);
						break;
					case TypeCode.String:
						iData += DefinedName3.WriteStringToken(recData, iData, (string)value);
						break;
				}
			}

			fout.Write(recData, dataSize);
		}
	}

	#endregion
}

/// <summary>
/// An ordered list of CellEntry items, each holding a row and an inclusive column span.
/// </summary>
internal class CellReferenceList : CollectionBase
{
	internal CellReferenceList()
	{
	}

	public CellEntry GetEntryAt(int index)
	{
		return (CellEntry)InnerList[index];
	}

	/// <summary>
	/// Returns the first entry on the parsed row whose span contains the parsed column, or null.
	/// </summary>
	public CellEntry FindByReference(string index)
	{
		int row, col;

		CellReferenceParser2.SplitCellIndex(index, out row, out col);

		for (int pos = 0; pos < InnerList.Count; pos++)
		{
			CellEntry cell = GetEntryAt(pos);

			if (cell.Row == row && cell.FirstColumn <= col && cell.LastColumn >= col)
				return cell;
		}
		return null;
	}

	public int Append(int row, int firstCol, int lastCol)
	{
		// The 1024 limit is checked before merging, so a call that would only merge still throws
		// once the list is full.
		if (InnerList.Count >= 1024)
			throw new FormulaException(ErrorCode2.OutOfRange, "The column of({0}) was out of Excel boundaries");

		CellEntry cell = null;
		int length = 0;

		// An entry on the same row whose span contains firstCol gets the new span and keeps its
		// position. Example: row 3 with span 2–5, then Append(3, 4, 9), gives span 4–9.
		while (length < InnerList.Count)
		{
			cell = GetEntryAt(length);
			if (cell.Row == row && cell.FirstColumn <= firstCol && cell.LastColumn >= firstCol)
			{
				cell.FirstColumn = firstCol;
				cell.LastColumn = lastCol;
				return length;
			}
			++length;
		}

		cell = new CellEntry(row);
		cell.FirstColumn = firstCol;
		cell.LastColumn = lastCol;
		InnerList.Add(cell);

		return InnerList.Count - 1;
	}

	/// <summary>
	/// Adds directly, with neither the limit check nor merging, so entries on the same row can
	/// repeat.
	/// </summary>
	internal void AddEntry(int row, int firstCol, int lastCol)
	{
		CellEntry cell = new CellEntry(row);
		cell.FirstColumn = firstCol;
		cell.LastColumn = lastCol;
		InnerList.Add(cell);
	}

	public int AppendDefault(int row)
	{
		return Append(row, 0, 16383);
	}

	public int AppendAt(int row, int col)
	{
		return Append(row, 0, 16383);
	}

	public int AppendReference(string index)
	{
		int row = 0;
		int col = 0;

		CellReferenceParser2.SplitCellIndex(index, out row, out col);
		return Append(row, 0, 255);
	}

	internal void CopyFrom(CellReferenceList source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			CellEntry cell = source.GetEntryAt(i);
			// Going through Append applies both merging and the entry limit to the copied entries.
			Append(cell.Row, cell.FirstColumn, cell.LastColumn);
		}
	}

	public void RemoveEntryAt(int index)
	{
		RemoveAt(index);
	}

	/// <summary>
	/// Returns the position of the first entry on that row, or -1.
	/// </summary>
	internal int IndexOfValue(int row)
	{
		for (int pos = 0; pos < InnerList.Count; pos++)
		{
			CellEntry cell = (CellEntry)InnerList[pos];
			if (cell.Row == row)
				return pos;
		}
		return -1;
	}

	/// <summary>
	/// Update CellEntry.Row when adding or deleting rows
	/// </summary>
	/// <param name="iRowStart">first row affected</param>
	/// <param name="cntRows">number of rows adding or deleting,plus or minus</param>
	internal void ShiftEntries(int iRowStart, int cntRows)
	{
		CellEntry cell = null;
		int iRow;

		// Example with iRowStart 10 and cntRows -3: rows below 10 stay, rows 10 to 12 are removed,
		// row 13 becomes 10 and row 20 becomes 17. Any non-negative count moves every row at or
		// after 10.
		for (int pos = 0; pos < InnerList.Count; pos++)
		{
			cell = (CellEntry)InnerList[pos];
			if (cell.Row < iRowStart)
				continue;

			if (cntRows >= 0)
			{
				cell.Row = cell.Row + cntRows;
			}
			else if (iRowStart - cntRows <= cell.Row)
			{
				iRow = cell.Row + cntRows;
				if (iRow < iRowStart)
					iRow = iRowStart;
				cell.Row = iRow;
			}
			else
			{
				// Decrementing pos keeps the entry that slides into this slot from being skipped.
				InnerList.RemoveAt(pos--);
			}
		}
	}
}
