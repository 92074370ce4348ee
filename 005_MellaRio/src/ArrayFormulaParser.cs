/// <summary>
/// Converts structured table references in formulas between a 14-byte binary token and formula
/// text. BuildReferenceToken parses text made of an optional sheet qualifier, an optional table
/// name and bracketed column or item parts. It finds the table by name or by the cell position,
/// then writes an extern index, option bits, the table id and two table-relative column indexes.
/// FormatReference turns that layout back into text, and GetReferenceBounds turns it into absolute
/// sheet row and column bounds. All three use the field offsets 2, 4, 6, 10 and 12 from the token
/// start, and treat bits 48 in byte 5 as a token whose table or column could not be resolved.
/// </summary>
internal class ArrayFormulaParser
{
	/// <summary>
	/// Every successful branch writes the table name, except the last one. That branch leaves the
	/// name out only when cell is on the referenced sheet and row and column fall inside the
	/// table's rows qqy..qqz and columns qra..qrc, so a null cell always gets the name.
	/// </summary>
	internal static string FormatReference(SheetContext3 context, Cell5 cell, byte[] data, int offset, int row, int column)
	{
		int externIndex = System.BitConverter.ToUInt16(data, offset + 2);
		ushort options = System.BitConverter.ToUInt16(data, offset + 4);
		int tableId = System.BitConverter.ToInt32(data, offset + 6);
		// The extern index maps to a workbook and a sheet, and only references into the current
		// workbook (tcm) are formatted.
		int bookIndex = context.tci().mdq(externIndex);
		int sheetIndex = context.tci().mds(externIndex);
		if (bookIndex != context.tcm())
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		if (sheetIndex < 0 || sheetIndex > context.Count)
		{
			return "#SHEET REF!";
		}
		CellEntry2 table = context.tbz(sheetIndex).lnz().tkp(tableId);
		if (table == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		// Byte 5 is the high byte of the options word, and BuildReferenceToken sets it to 48 when
		// resolution failed. Such tokens produce the same fixed text as the other failure paths.
		if ((data[offset + 5] & 48) != 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		int firstColumn = System.BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = System.BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.qre().Count)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		// An out-of-range last column falls back to a single-column reference, while an
		// out-of-range first column is rejected above.
		if (lastColumn >= table.qre().Count)
		{
			lastColumn = firstColumn;
		}
		// The low two bits give the column mode: 0 for the whole table, 1 for one column, 2 for a
		// column range. Bits 2 to 6 hold the special-item code. Example: options 2081 gives mode 1
		// and item 8.
		int columnMode = options & 3;
		int itemFlags = options >> 2 & 31;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Item codes 8 and 16 are handled before the column mode and emit a double-bracketed form.
		// Any other code falls through to the column-mode output.
		if (itemFlags == 8)
		{
			stringBuilder.Append(table.qsm());
			stringBuilder.Append('[');
			stringBuilder.Append('[');
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(firstColumn).aaiq()));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			if (lastColumn != firstColumn)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(lastColumn).aaiq()));
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			return stringBuilder.ToString();
		}
		if (itemFlags == 16)
		{
			stringBuilder.Append(table.qsm());
			stringBuilder.Append('[');
			stringBuilder.Append('[');
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(firstColumn).aaiq()));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			if (lastColumn != firstColumn)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(lastColumn).aaiq()));
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			return stringBuilder.ToString();
		}
		// Mode 0, such as an empty bracket pair produces, renders the table name plus a fixed
		// suffix.
		if (columnMode == 0)
		{
			stringBuilder.Append(table.qsm());
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			return stringBuilder.ToString();
		}
		bool isSameSheet = cell != null && cell.Owner().agoz().lpi() == sheetIndex;
		if (!isSameSheet || row < table.qqy() || row > table.qqz() || column < table.qra() || column > table.qrc())
		{
			stringBuilder.Append(table.qsm());
		}
		stringBuilder.Append('[');
		// A range is written as a nested bracket pair with a separator between the two names, and
		// a single column as the bare name. The closing bracket is added on return.
		if (firstColumn != lastColumn)
		{
			stringBuilder.Append('[');
			stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(firstColumn).aaiq()));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(lastColumn).aaiq()));
			stringBuilder.Append(']');
		}
		else
		{
			stringBuilder.Append(FormulaHelper.NormalizeSheetSeparators(table.qre().atsz(firstColumn).aaiq()));
		}
		return stringBuilder.Append(']').ToString();
	}

	/// <summary>
	/// Returns { externIndex, firstRow, firstColumn, lastRow, lastColumn } in sheet coordinates. It
	/// returns null when the workbook, sheet, table, error bits or first column fail the same
	/// checks FormatReference makes.
	/// </summary>
	internal static int[] GetReferenceBounds(SheetContext3 context, byte[] data, int offset, int row, int column)
	{
		int externIndex = System.BitConverter.ToUInt16(data, offset + 2);
		int options = System.BitConverter.ToUInt16(data, offset + 4);
		int tableId = System.BitConverter.ToInt32(data, offset + 6);
		int bookIndex = context.tci().mdq(externIndex);
		int sheetIndex = context.tci().mds(externIndex);
		if (bookIndex != context.tcm())
		{
			return null;
		}
		if (sheetIndex < 0 || sheetIndex > context.Count)
		{
			return null;
		}
		CellEntry2 table = context.tbz(sheetIndex).lnz().tkp(tableId);
		if (table == null)
		{
			return null;
		}
		if ((data[offset + 5] & 48) != 0)
		{
			return null;
		}
		int firstColumn = System.BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = System.BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.qre().Count)
		{
			return null;
		}
		// Stored columns are relative to the table, and adding its first column qra makes them
		// absolute. Example: a table starting at column 3 with stored columns 1 and 2 yields
		// columns 4 and 5.
		firstColumn = table.qra() + firstColumn;
		lastColumn = table.qra() + lastColumn;
		int firstRow = table.qqy();
		int lastRow = table.qqz();
		int columnMode = options & 3;
		int itemFlags = options >> 2 & 31;
		if (itemFlags == 8)
		{
			// Item 8 selects only the table's last row, and only when qrw is true; otherwise there
			// are no bounds.
			if (!table.qrw())
			{
				return null;
			}
			firstRow = lastRow = table.qqz();
		}
		else if (itemFlags == 16)
		{
			// Item 16 selects just the row passed in and keeps the column range.
			firstRow = lastRow = row;
		}
		else
		{
			// For other items the row range loses its top row when qrf is true and its bottom row
			// when qrj is true. Example: rows 10..20 with both flags give rows 11..19.
			if (table.qrf())
			{
				firstRow++;
			}
			if (table.qrj())
			{
				lastRow--;
			}
			// Mode 0 widens the columns to the full table width.
			if (columnMode == 0)
			{
				firstColumn = table.qra();
				lastColumn = table.qrc();
			}
		}
		int[] array = new int[5];
		array[0] = externIndex;
		array[1] = firstRow;
		array[2] = firstColumn;
		array[3] = lastRow;
		array[4] = lastColumn;
		return array;
	}

	/// <summary>
	/// Bytes 0 and 1 are fixed. On a failure the token comes back with byte 5 set to 48 and the
	/// table id bytes set to 255. isError is set true only when no table is found, so an unmatched
	/// column name leaves it false.
	/// </summary>
	internal static byte[] BuildReferenceToken(SheetContext3 context, int sheetIndex, int row, int column, string text, ReferenceKind kind, out bool isError)
	{
		byte[] array = new byte[14];
		array[0] = 24;
		array[1] = 25;
		// The last '!' splits off an optional sheet qualifier. With one, the extern index and
		// sheet index come from FormulaHelper.ResolveReference; otherwise the given sheet of the
		// current workbook is used.
		int index = text.LastIndexOf('!');
		int externIndex = 0;
		bool hasSheetName = false;
		if (index != -1)
		{
			hasSheetName = true;
			string sheetName = text.Substring(0, index);
			text = text.Substring(index + 1).Trim();
			sheetName = FormulaHelper.StripEnclosingQuotes(sheetName);
			int[] reference = FormulaHelper.ResolveReference(context, sheetName);
			externIndex = reference[0];
			sheetIndex = reference[2];
		}
		else
		{
			externIndex = context.tci().mdq(context.tcm(), sheetIndex);
		}
		System.Array.Copy(System.BitConverter.GetBytes((ushort)externIndex), 0, array, 2, 2);
		string tableName = null;
		// Text not starting with '[' begins with a table name that runs up to the first '['. '$'
		// markers are removed from the bracketed rest.
		if (text[0] != '[')
		{
			index = text.IndexOf('[');
			tableName = text.Substring(0, index);
			text = text.Substring(index).Trim();
			text = text.Replace("$", "");
		}
		CellEntry2 table = null;
		int tableId = -1;
		if (tableName != null)
		{
			// Every sheet is searched in order for a table name matching without regard to case,
			// and the first match wins. Without a sheet qualifier, the extern index is rewritten
			// to the sheet where the table was found.
			for (int i = 0; i < context.Count; i++)
			{
				CellRow tables = context.tbz(i).lnz();
				bool found = false;
				for (int j = 0; j < tables.Count; j++)
				{
					CellEntry2 candidate = tables.tkr(j);
					if (string.Compare(candidate.qsm(), tableName, true) == 0)
					{
						table = candidate;
						tableId = table.qqw();
						if (!hasSheetName && sheetIndex != i)
						{
							externIndex = context.tci().mdq(context.tcm(), i);
							System.Array.Copy(System.BitConverter.GetBytes((ushort)externIndex), 0, array, 2, 2);
						}
						found = true;
						break;
					}
				}
				if (found)
				{
					break;
				}
			}
		}
		else
		{
			// Without a name, the table is the first one on the given sheet whose area contains
			// row and column.
			CellRow tables = context.tbz(sheetIndex).lnz();
			for (int i = 0; i < tables.Count; i++)
			{
				CellEntry2 candidate = tables.tkr(i);
				if (candidate.qqy() <= row && candidate.qra() <= column && candidate.qqz() >= row && candidate.qrc() >= column)
				{
					table = candidate;
					tableId = table.qqw();
					break;
				}
			}
		}
		ushort options = 0;
		// Bit 2048 marks a value reference and 1024 any other kind. Both land in byte 5 next to
		// the bits tested as an error marker.
		if (kind == ReferenceKind.Value)
		{
			options |= 2048;
		}
		else
		{
			options |= 1024;
		}
		isError = false;
		if (table == null)
		{
			array[5] = 48;
			array[6] = 255;
			array[7] = 255;
			array[8] = 255;
			array[9] = 255;
			isError = true;
			return array;
		}
		System.Array.Copy(System.BitConverter.GetBytes((uint)tableId), 0, array, 6, 4);
		int firstColumn = -1;
		int lastColumn = -1;
		// Text without the separator string is a plain bracket list. The outer brackets are
		// removed and the content is upper-cased, so column names match without regard to case.
		if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) == -1)
		{
			text = text.Substring(1, text.Length - 2).Trim().ToUpper();
			if (text == "")
			{
				// An empty bracket pair leaves mode 0, meaning the whole table.
				firstColumn = lastColumn = 0;
			}
			else
			{
				index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
				if (index == -1)
				{
					options |= 1;
					for (int i = 0; i < table.qre().Count; i++)
					{
						if (table.qre().atsz(i).aaiq().ToUpper() == text)
						{
							firstColumn = lastColumn = i;
							break;
						}
					}
				}
				else
				{
					// Mode 2 expects a ':' split into first and last column names, and brackets
					// around either part are stripped before matching.
					options |= 2;
					string[] names = text.Split(new char[]
					{
						':'
					});
					for (int i = 0; i < names.Length; i++)
					{
						if (names[i][0] == '[')
						{
							names[i] = names[i].Substring(1, names[i].Length - 2);
						}
					}
					for (int i = 0; i < table.qre().Count; i++)
					{
						if (table.qre().atsz(i).aaiq().ToUpper() == names[0])
						{
							firstColumn = i;
							break;
						}
					}
					for (int i = 0; i < table.qre().Count; i++)
					{
						if (table.qre().atsz(i).aaiq().ToUpper() == names[1])
						{
							lastColumn = i;
							break;
						}
					}
				}
			}
			if (firstColumn == -1 || lastColumn == -1)
			{
				// The table id already written at bytes 6..9 is overwritten here, so an unmatched
				// column name gives the same layout as a missing table.
				array[5] = 48;
				array[6] = 255;
				array[7] = 255;
				array[8] = 255;
				array[9] = 255;
				return array;
			}
			System.Array.Copy(System.BitConverter.GetBytes(options), 0, array, 4, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)firstColumn), 0, array, 10, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)lastColumn), 0, array, 12, 2);
			return array;
		}
		index = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		// Otherwise the text holds a special item and a column part. The item name runs from
		// character 3 to the separator, and the column part from two characters after the
		// separator to just before the final character.
		string itemName = text.Substring(3, index - 3).ToUpper();
		string columnPart = text.Substring(index + 2, text.Length - (index + 3)).ToUpper();
		options |= 1;
		int itemFlags = 0;
		// The item-name table is built on first use and kept in LookupTables.bdbf for later calls.
		// Its values select a case in the switch below.
		if (LookupTables.bdbf == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
			dictionary.Add("FIRST", 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 1);
			dictionary.Add("BOTTOM", 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 6);
			dictionary.Add("DATA", 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), 8);
			LookupTables.bdbf = dictionary;
		}
		int item;
		// Item indexes map to the codes stored in option bits 2 to 6, with indexes 7 and 8 sharing
		// code 16. A name not in the table leaves code 0.
		if (LookupTables.bdbf.TryGetValue(itemName, out item))
		{
			switch (item)
			{
			case 0:
				itemFlags = 0;
				break;
			case 1:
				itemFlags = 1;
				break;
			case 2:
				itemFlags = 2;
				break;
			case 3:
				itemFlags = 4;
				break;
			case 4:
				itemFlags = 6;
				break;
			case 5:
				itemFlags = 8;
				break;
			case 6:
				itemFlags = 12;
				break;
			case 7:
			case 8:
				itemFlags = 16;
				break;
			}
		}
		index = columnPart.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		// A column part without the separator names one column between a leading and a trailing
		// character. Otherwise the first and last names are cut out around the separator and
		// matched in one pass over the columns.
		if (index == -1)
		{
			columnPart = columnPart.Substring(1, columnPart.Length - 2);
			columnPart = columnPart.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			for (int i = 0; i < table.qre().Count; i++)
			{
				if (table.qre().atsz(i).aaiq().ToUpper() == columnPart)
				{
					firstColumn = lastColumn = i;
					break;
				}
			}
		}
		else
		{
			string firstName = columnPart.Substring(1, index - 1);
			string lastName = columnPart.Substring(index + 3, columnPart.Length - (index + 4));
			for (int i = 0; i < table.qre().Count; i++)
			{
				CellValue6 columnValue = table.qre().atsz(i);
				if (columnValue.aaiq().ToUpper() == firstName)
				{
					firstColumn = i;
				}
				else if (columnValue.aaiq().ToUpper() == lastName)
				{
					lastColumn = i;
				}
			}
		}
		if (firstColumn == -1 || lastColumn == -1)
		{
			array[5] = 48;
			array[6] = 255;
			array[7] = 255;
			array[8] = 255;
			array[9] = 255;
			return array;
		}
		// Example: a Value reference in mode 1 with item code 8 gives 2048 | 1 | (8 << 2) = 2081,
		// which FormatReference decodes back to mode 1 and item 8.
		options |= (ushort)(itemFlags << 2);
		System.Array.Copy(System.BitConverter.GetBytes(options), 0, array, 4, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)firstColumn), 0, array, 10, 2);
		System.Array.Copy(System.BitConverter.GetBytes((ushort)lastColumn), 0, array, 12, 2);
		return array;
	}
}
