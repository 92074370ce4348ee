/// <summary>
/// Reads and writes the byte-encoded reference records used in formulas and defined names. A record
/// either starts with a two-byte length prefix (signalled by offset -1, which starts the token at
/// byte 2) or is read at a given offset with the whole array length. Token codes 58/90/122 carry a
/// reference index, one row and one column in 7 bytes. Codes 59/91/123 carry a reference index, two
/// rows, two columns and two flag bytes in 11 bytes. Reference indexes resolve to book and sheet
/// names through ResolveSheetReference. The encode methods build length-prefixed records in the
/// layout that the readers parse.
/// </summary>
internal class ReferenceRecords
{
	/// <summary>
	/// Reports whether the token at offset is a single-cell or area reference of the expected size.
	/// The length check uses the prefix value when offset is -1 and the array length otherwise, so
	/// a reference embedded in a longer formula with an explicit offset never matches.
	/// </summary>
	internal static bool IsReferenceRecord(byte[] tokens, int offset)
	{
		if (tokens == null)
		{
			return false;
		}
		int length = tokens.Length;
		if (offset == -1)
		{
			length = System.BitConverter.ToUInt16(tokens, 0);
			offset = 2;
		}
		switch (tokens[offset])
		{
		case 58:
		case 90:
		case 122:
			return length == 7;
		case 59:
		case 91:
		case 123:
			return length == 11;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns {referenceIndex, firstRow, firstColumn, lastRow, lastColumn}, or null for an
	/// unrecognised token or a wrong length. Rows are 16-bit values and columns are single bytes.
	/// </summary>
	internal static int[] ParseReferenceRecord(Workbook3 workbook, byte[] tokens, int offset, bool relative, int baseRow, int baseColumn)
	{
		if (tokens != null && tokens.Length > 2)
		{
			int length = tokens.Length;
			if (offset == -1)
			{
				length = System.BitConverter.ToUInt16(tokens, 0);
				offset = 2;
			}
			switch (tokens[offset])
			{
			case 58:
			case 90:
			case 122:
				if (length == 7)
				{
					int[] result = new int[5];
					result[0] = System.BitConverter.ToUInt16(tokens, offset + 1);
					if (relative)
					{
						// In relative mode each index is decoded against the base row or column
						// using the flag byte that follows the column byte.
						result[1] = ReferenceFormatter.DecodeIndex(tokens, offset + 3, baseRow, tokens[offset + 6]);
						result[2] = ReferenceFormatter.DecodeByteIndex(tokens, offset + 5, baseColumn, tokens[offset + 6]);
					}
					else
					{
						result[1] = System.BitConverter.ToUInt16(tokens, offset + 3);
						result[2] = tokens[offset + 5];
					}
					// A single-cell record is returned as a one-cell area, so callers can treat
					// both shapes alike.
					result[3] = result[1];
					result[4] = result[2];
					return result;
				}
				break;
			case 59:
			case 91:
			case 123:
				if (length == 11)
				{
					int[] result = new int[5];
					result[0] = System.BitConverter.ToUInt16(tokens, offset + 1);
					if (relative)
					{
						result[1] = ReferenceFormatter.DecodeIndex(tokens, offset + 3, baseRow, tokens[offset + 8]);
						result[2] = ReferenceFormatter.DecodeByteIndex(tokens, offset + 7, baseColumn, tokens[offset + 8]);
						result[3] = ReferenceFormatter.DecodeIndex(tokens, offset + 5, baseRow, tokens[offset + 10]);
						result[4] = ReferenceFormatter.DecodeByteIndex(tokens, offset + 9, baseColumn, tokens[offset + 10]);
					}
					else
					{
						result[1] = System.BitConverter.ToUInt16(tokens, offset + 3);
						result[3] = System.BitConverter.ToUInt16(tokens, offset + 5);
						result[2] = tokens[offset + 7];
						result[4] = tokens[offset + 9];
					}
					return result;
				}
				break;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Returns {bookName, sheetName}. The book name stays null for the local book. A sheet index
	/// outside the local sheet list or the external book's sheet names yields "#REF!", and callers
	/// use that to reject the reference.
	/// </summary>
	internal static string[] ResolveSheetReference(Workbook3 workbook, int referenceIndex, out int bookIndex)
	{
		bookIndex = workbook.GetExternSheets().GetBookIndex(referenceIndex);
		int sheetIndex = workbook.GetExternSheets().GetSheetIndex(referenceIndex);
		string[] names = new string[2];
		if (bookIndex == workbook.GetLocalBookIndex())
		{
			if (sheetIndex >= 0 && sheetIndex < workbook.Count)
			{
				names[1] = workbook.GetSheet(sheetIndex).GetName();
			}
			else
			{
				names[1] = "#REF!";
			}
		}
		else
		{
			Cell3 book = workbook.GetExternalBooks().GetBook(bookIndex);
			names[0] = book.GetBookName(workbook.GetWorkbook());
			if (book.GetSheetNames() != null && sheetIndex >= 0 && sheetIndex < book.GetSheetNames().Length)
			{
				names[1] = book.GetSheetNames()[sheetIndex];
			}
			else
			{
				names[1] = "#REF!";
			}
		}
		return names;
	}

	/// <summary>
	/// Fills range from a reference or from a name that resolves to one, and returns true only for
	/// a usable sheet reference. Flag bits 0x80 and 0x40 clear mean the row and column are
	/// absolute.
	/// </summary>
	internal static bool TryReadReferenceRecord(Workbook3 workbook, ConditionalFormatRange range, byte[] tokens, int offset)
	{
		if (tokens != null && tokens.Length > 2)
		{
			int length = tokens.Length;
			if (offset == -1)
			{
				length = System.BitConverter.ToUInt16(tokens, 0);
				offset = 2;
			}
			int referenceIndex = 0;
			string[] names = null;
			int bookIndex;
			switch (tokens[offset])
			{
			case 35:
			case 67:
			case 99:
				if (length == 5)
				{
					// Name indexes are stored 1-based, hence the -1. The name's own formula is
					// parsed from its length prefix by passing offset -1.
					CellFormula2 nameFormula = workbook.GetDefinedNames().GetNameFormula(System.BitConverter.ToUInt16(tokens, offset + 1) - 1);
					return TryReadReferenceRecord(workbook, range, nameFormula.GetFormulaBytes(), -1);
				}
				break;
			case 57:
			case 89:
			case 121:
				if (length == 7)
				{
					referenceIndex = System.BitConverter.ToUInt16(tokens, offset + 1);
					names = ResolveSheetReference(workbook, referenceIndex, out bookIndex);
					range.BookName = names[0];
					range.SheetName = names[1];
					if (names[1] == "#REF!")
					{
						return false;
					}
					int nameIndex = System.BitConverter.ToUInt16(tokens, offset + 3) - 1;
					// Only names in the local book can be followed. An external name fails even
					// though its book and sheet names were already written to range.
					if (bookIndex != workbook.GetLocalBookIndex())
					{
						return false;
					}
					CellFormula2 externFormula = workbook.GetDefinedNames().GetNameFormula(nameIndex);
					return TryReadReferenceRecord(workbook, range, externFormula.GetFormulaBytes(), -1);
				}
				break;
			case 58:
			case 90:
			case 122:
				if (length == 7)
				{
					referenceIndex = System.BitConverter.ToUInt16(tokens, offset + 1);
					names = ResolveSheetReference(workbook, referenceIndex, out bookIndex);
					range.BookName = names[0];
					range.SheetName = names[1];
					range.FirstRow = System.BitConverter.ToUInt16(tokens, offset + 3);
					range.FirstColumn = tokens[offset + 5];
					range.LastRow = range.FirstRow;
					range.LastColumn = range.FirstColumn;
					// The single flag byte applies to both ends. For example, 0x40 set and 0x80
					// clear makes both rows absolute and both columns relative.
					range.IsLastRowAbsolute = (range.IsFirstRowAbsolute = (tokens[offset + 6] & 0x80) == 0);
					range.IsLastColumnAbsolute = (range.IsFirstColumnAbsolute = (tokens[offset + 6] & 0x40) == 0);
					return names[1] != "#REF!";
				}
				break;
			case 59:
			case 91:
			case 123:
				if (length == 11)
				{
					referenceIndex = System.BitConverter.ToUInt16(tokens, offset + 1);
					names = ResolveSheetReference(workbook, referenceIndex, out bookIndex);
					range.BookName = names[0];
					range.SheetName = names[1];
					range.FirstRow = System.BitConverter.ToUInt16(tokens, offset + 3);
					range.LastRow = System.BitConverter.ToUInt16(tokens, offset + 5);
					range.FirstColumn = tokens[offset + 7];
					range.LastColumn = tokens[offset + 9];
					range.IsFirstRowAbsolute = (tokens[offset + 8] & 0x80) == 0;
					range.IsFirstColumnAbsolute = (tokens[offset + 8] & 0x40) == 0;
					range.IsLastRowAbsolute = (tokens[offset + 10] & 0x80) == 0;
					range.IsLastColumnAbsolute = (tokens[offset + 10] & 0x40) == 0;
					return names[1] != "#REF!";
				}
				break;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Reads rows and columns without resolving a sheet. Codes 36/68/100 and 37/69/101 have no
	/// reference index, so their fields start at offset+1. baseRow and baseColumn do not affect the
	/// result, and an unknown token returns a default area with success false.
	/// </summary>
	internal static CellArea2 ReadAreaRange(Workbook3 workbook, byte[] tokens, int offset, int baseRow, int baseColumn, out bool success)
	{
		CellArea2 result = default(CellArea2);
		switch (tokens[offset])
		{
		case 36:
		case 68:
		case 100:
			result.StartRow = (result.EndRow = System.BitConverter.ToUInt16(tokens, offset + 1));
			result.StartColumn = (result.EndColumn = tokens[offset + 3]);
			success = true;
			break;
		case 58:
		case 90:
		case 122:
			result.StartRow = (result.EndRow = System.BitConverter.ToUInt16(tokens, offset + 3));
			result.StartColumn = (result.EndColumn = tokens[offset + 5]);
			success = true;
			break;
		case 59:
		case 91:
		case 123:
			result.StartRow = System.BitConverter.ToUInt16(tokens, offset + 3);
			result.StartColumn = tokens[offset + 7];
			result.EndRow = System.BitConverter.ToUInt16(tokens, offset + 5);
			result.EndColumn = tokens[offset + 9];
			success = true;
			break;
		case 37:
		case 69:
		case 101:
			result.StartRow = System.BitConverter.ToUInt16(tokens, offset + 1);
			result.EndRow = System.BitConverter.ToUInt16(tokens, offset + 3);
			result.StartColumn = tokens[offset + 5];
			result.EndColumn = tokens[offset + 7];
			success = true;
			break;
		default:
			success = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Formats the reference at position as A1-style text and advances position past the token. An
	/// unrecognised token returns null and leaves position unchanged.
	/// </summary>
	internal static string ReadReferenceText(byte[] tokens, ref int position, out bool isRowRange, out bool isColumnRange)
	{
		string result = null;
		isRowRange = false;
		isColumnRange = false;
		switch (tokens[position])
		{
		case 58:
		case 90:
		case 122:
		{
			ushort row = System.BitConverter.ToUInt16(tokens, position + 3);
			byte column = tokens[position + 5];
			result = DateConverter.FormatCellAddress(row, column);
			position += 7;
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			ushort row = System.BitConverter.ToUInt16(tokens, position + 3);
			ushort lastRow = System.BitConverter.ToUInt16(tokens, position + 5);
			byte column = tokens[position + 7];
			byte lastColumn = tokens[position + 9];
			// Column bytes 0 to 255 mark a whole-row range, written 1-based. For example, rows 4
			// to 9 give "$5:$10". Rows 0 to 65535 likewise mark whole columns.
			if (column == 0 && lastColumn == byte.MaxValue)
			{
				result = "$" + (row + 1) + ":$" + (lastRow + 1);
				isRowRange = true;
			}
			else if (row == 0 && lastRow == ushort.MaxValue)
			{
				result = "$" + DateConverter.GetColumnName(column) + ":$" + DateConverter.GetColumnName(lastColumn);
				isColumnRange = true;
			}
			else
			{
				string first = DateConverter.FormatCellAddress(row, column);
				string last = DateConverter.FormatCellAddress(lastRow, lastColumn);
				result = first + ":" + last;
			}
			position += 11;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Scans the formula tokens after the two-byte length prefix and collects reference text. Codes
	/// 16 and 41 and the 60- and 61-series are stepped over by fixed sizes. Results are
	/// comma-joined, and each output is null when nothing was collected.
	/// </summary>
	internal static void ExtractFormulaReferences(CellFormula2 formula, bool includeAll, out string references, out string columnReferences)
	{
		references = null;
		columnReferences = null;
		byte[] tokens = formula.GetFormulaBytes();
		if (tokens == null)
		{
			return;
		}
		System.Text.StringBuilder referenceBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder columnBuilder = new System.Text.StringBuilder();
		int i = 2;
		bool isRowRange = false;
		bool isColumnRange = false;
		while (i < tokens.Length)
		{
			switch (tokens[i])
			{
			case 16:
				i++;
				break;
			case 41:
				i += 3;
				break;
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
			{
				string text = ReadReferenceText(tokens, ref i, out isRowRange, out isColumnRange);
				System.Text.StringBuilder target = referenceBuilder;
				bool append = true;
				// When includeAll is false, whole-column ranges go to columnReferences, whole-row
				// ranges go to references, and plain cell or area references are dropped.
				if (!includeAll)
				{
					if (isColumnRange)
					{
						target = columnBuilder;
					}
					else if (!isRowRange)
					{
						append = false;
					}
				}
				if (append)
				{
					if (target.Length > 0)
					{
						target.Append(',');
					}
					target.Append(text);
				}
				break;
			}
			case 60:
			case 92:
			case 124:
				i += 7;
				break;
			case 61:
			case 93:
			case 125:
				i += 11;
				break;
			default:
				i++;
				break;
			}
		}
		references = ((referenceBuilder.Length == 0) ? null : referenceBuilder.ToString());
		columnReferences = ((columnBuilder.Length == 0) ? null : columnBuilder.ToString());
	}

	/// <summary>
	/// Builds a length-prefixed record for a local sheet: bytes 0-1 hold the length, byte 2 the
	/// token, and bytes 3-4 the reference index. A one-cell area gives a 9-byte record with code
	/// 58, and anything larger gives 13 bytes with code 59. Flag bytes stay zero, which
	/// TryReadReferenceRecord reads as absolute.
	/// </summary>
	internal static byte[] EncodeAreaRecord(Workbook3 workbook, int sheetIndex, CellArea2 area)
	{
		byte[] record = null;
		int referenceIndex = workbook.GetExternSheets().GetReferenceIndex(workbook.GetLocalBookIndex(), sheetIndex);
		if (area.StartRow == area.EndRow && area.StartColumn == area.EndColumn)
		{
			record = new byte[9];
			record[0] = 7;
			record[2] = 58;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)area.StartRow), 0, record, 5, 2);
			record[7] = (byte)area.StartColumn;
		}
		else
		{
			record = new byte[13];
			record[0] = 11;
			record[2] = 59;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)area.StartRow), 0, record, 5, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)area.EndRow), 0, record, 7, 2);
			record[9] = (byte)area.StartColumn;
			record[11] = (byte)area.EndColumn;
		}
		// The reference index is written last into bytes 3-4, after the shape-specific fields.
		System.Array.Copy(System.BitConverter.GetBytes((ushort)referenceIndex), 0, record, 3, 2);
		return record;
	}

	/// <summary>
	/// Parses reference text into tokens, using the list parser when the text contains a comma.
	/// Invalid text returns null. Valid tokens get a two-byte length prefix so that readers can use
	/// offset -1.
	/// </summary>
	internal static byte[] EncodeReferenceString(Workbook3 workbook, int sheetIndex, string reference)
	{
		byte[] tokens = null;
		bool valid;
		if (reference.IndexOf(',') != -1)
		{
			tokens = CellRefValidator.ParseReferenceList(workbook, sheetIndex, reference, false, true, out valid);
		}
		else
		{
			tokens = CellRefValidator.ParseReference(workbook, sheetIndex, reference, true, true, true, out valid);
		}
		if (!valid)
		{
			return null;
		}
		if (tokens != null)
		{
			byte[] record = new byte[tokens.Length + 2];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)tokens.Length), 0, record, 0, 2);
			System.Array.Copy(tokens, 0, record, 2, tokens.Length);
			return record;
		}
		return tokens;
	}
}
