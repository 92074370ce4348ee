/*
 * Turns binary formula data into formula text in the shared formulaBuilder, with the ayny field as
 * a read cursor that ReadArrayConstant advances over array elements. The positions list holds
 * indices into formulaBuilder where recent operands begin. ReadArrayConstant adds one, and
 * SkipExpression and AppendArgumentSeparators insert text at those indices, so entries must be
 * pushed in the order operands are written. The reference readers return strings instead of
 * appending. They read row and column fields plus flag bits (0x80 marks a relative row, 0x40 a
 * relative column), shift relative parts by the given offsets with wraparound, and mark absolute
 * parts with '$'.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Reads from ayny a column-count byte and a 16-bit row count, each stored minus one, then the
	/// elements row by row, each led by a type byte. Columns are joined with ',' and rows with ';';
	/// for example, count bytes 2 and 1 give 3 columns and 2 rows.
	/// </summary>
	private void ReadArrayConstant(byte[] data, ArrayList positions)
	{
		int key = 19;
		// Records where the array text starts so later steps can insert text before it.
		positions.Add((object)formulaBuilder.Length);
		formulaBuilder.Append('{');
		int columnCount = data[ayny] + 1;
		ayny++;
		int rowCount = System.BitConverter.ToUInt16(data, ayny) + 1;
		ayny += 2;
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				bool isLastColumn = column == columnCount - 1;
				byte type = data[ayny];
				switch (type)
				{
				// Types 0, 4 and 16 each take nine bytes, the type byte plus eight data bytes;
				// type 0 appends no text, only the separator.
				case 0:
					ayny += 9;
					if (!isLastColumn)
					{
						formulaBuilder.Append(',');
					}
					break;
				case 1:
					ayny++;
					// Invariant culture keeps '.' as the decimal separator whatever the thread
					// locale, so no comma from the number mixes with the element separators.
					formulaBuilder.Append(System.BitConverter.ToDouble(data, ayny).ToString(System.Globalization.CultureInfo.InvariantCulture));
					ayny += 8;
					if (!isLastColumn)
					{
						formulaBuilder.Append(',');
					}
					break;
				case 2:
				{
					// After the type byte, a string holds a 16-bit character count, one flag byte,
					// then the characters.
					ayny++;
					int length = System.BitConverter.ToUInt16(data, ayny);
					formulaBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key));
					if (length == 0)
					{
						// With zero length only the count and flag bytes are skipped.
						ayny += 3;
					}
					else
					{
						string text;
						// A nonzero flag means two-byte UTF-16 characters; otherwise one byte per
						// character, decoded as ISO-8859-1 (code page 28591). A five-character
						// one-byte string moves ayny 3 + 5 = 8 bytes from the count field.
						if (data[ayny + 2] != 0)
						{
							text = System.Text.Encoding.Unicode.GetString(data, ayny + 3, length * 2);
							ayny += 3 + length * 2;
						}
						else
						{
							text = System.Text.Encoding.GetEncoding(28591).GetString(data, ayny + 3, length);
							ayny += 3 + length;
						}
						if (text != null && text != "")
						{
							text = text.Replace(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key));
						}
						formulaBuilder.Append(text);
					}
					formulaBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key));
					if (!isLastColumn)
					{
						formulaBuilder.Append(',');
					}
					break;
				}
				case 4:
				{
					string boolText;
					// Only a value byte of 1 selects the first text; any other value selects the
					// second.
					if (data[ayny + 1] == 1)
					{
						boolText = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key);
					}
					else
					{
						boolText = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key);
					}
					formulaBuilder.Append(boolText);
					if (!isLastColumn)
					{
						formulaBuilder.Append(',');
					}
					ayny += 9;
					break;
				}
				case 16:
					// The byte after the type is passed to RecordCodeMapper.ByteToName for the
					// element text.
					formulaBuilder.Append(RecordCodeMapper.ByteToName(data[ayny + 1]));
					if (!isLastColumn)
					{
						formulaBuilder.Append(',');
					}
					ayny += 9;
					break;
				default:
					break;
				}
			}
			// ';' goes between rows only, never after the last one.
			if (row != rowCount - 1)
			{
				formulaBuilder.Append(';');
			}
		}
		formulaBuilder.Append('}');
	}

	/// <summary>
	/// Advances offset past one token. For token 4 it moves 3 bytes, then by the 16-bit length read
	/// there. Token 16 wraps the most recently recorded operand, inserting text at its position and
	/// appending text at the end, then moves 3 bytes like any token other than 4.
	/// </summary>
	private void SkipExpression(byte[] data, ref int offset, System.Collections.ArrayList positions)
	{
		int key = 13;
		byte token = data[offset];
		if (token == 4)
		{
			offset += 3;
			int length = System.BitConverter.ToUInt16(data, offset);
			offset += length;
			return;
		}
		if (token == 16)
		{
			// Needs at least one recorded position; on an empty list the ArrayList indexer throws
			// ArgumentOutOfRangeException.
			int position = (int)positions[positions.Count - 1];
			formulaBuilder.Insert(position, MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("꒺჎ᆀ椂ˆ", key));
			formulaBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ྒჇႌ䖎ٓ", key));
		}
		offset += 3;
	}

	/// <summary>
	/// The quotient by 26 gives an optional first letter (1 is 'A') and the remainder the last
	/// letter (0 is 'A'). So 27 gives 1 and 1, "AB"; 3 gives "D"; 255 gives 9 and 21, "IV".
	/// </summary>
	private void AppendColumnLetters(byte column, System.Text.StringBuilder builder)
	{
		byte b = (byte)(column / 26);
		byte b2 = (byte)(column % 26);
		if (b > 0)
		{
			char value = (char)(b + 64);
			char value2 = (char)(b2 + 65);
			builder.Append(value);
			builder.Append(value2);
		}
		else
		{
			builder.Append((char)(b2 + 65));
		}
	}

	private string ResolveReference(byte[] data, int offset, out bool isInvalid)
	{
		int key = 4;
		isInvalid = false;
		// The mapped index is accepted only in [0, aynv.Count); otherwise isInvalid is set and a
		// fixed string comes back, so callers must test the flag, not the text.
		int referenceIndex = System.BitConverter.ToUInt16(data, offset);
		int sheetIndex = aynv.hss().ailv(referenceIndex);
		if (sheetIndex >= 0 && sheetIndex < aynv.Count)
		{
			return CryptoUtil.aiku(referenceIndex, aynv, 0, (System.Collections.Hashtable)null);
		}
		isInvalid = true;
		return MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("෍ሟು", key);
	}

	/// <summary>
	/// Reads an eight-byte area: first row at offset, last row at +2, first column at +4 with flags
	/// at +5, last column at +6 with flags at +7. Relative parts are shifted only when applyOffsets
	/// is true.
	/// </summary>
	private string ReadReference(byte[] data, int offset, int rowOffset, int columnOffset, bool applyOffsets)
	{
		int key = 8;
		ushort firstRow = System.BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		// The sum wraps modulo 65536 rows and 256 columns: row 65530 plus 10 gives 4, column 250
		// plus 10 gives 4.
		int shiftedRow = (firstRow + rowOffset <= 65535) ? (firstRow + rowOffset) : (firstRow + rowOffset - 65535 - 1);
		int shiftedColumn = (firstColumn + columnOffset <= 255) ? (firstColumn + columnOffset) : (firstColumn + columnOffset - 255 - 1);
		StringBuilder stringBuilder = new StringBuilder();
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		if ((data[offset + 5] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (applyOffsets)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (applyOffsets)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		// First row 0 with last row 65535 is written as columns only. firstRow may already be
		// shifted when this test runs.
		if (firstRow == 0 && System.BitConverter.ToUInt16(data, offset + 2) == 65535)
		{
			if (columnAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ࠎ༐ᘒ楔欖歘⚚", key));
			}
			AppendColumnLetters(firstColumn, stringBuilder);
			stringBuilder.Append(':');
			stringBuilder.Append('.');
			if ((data[offset + 7] & 0x40) == 0)
			{
				stringBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ࠎ༐ᘒ楔欖歘⚚", key));
			}
			AppendColumnLetters(data[offset + 6], stringBuilder);
			return stringBuilder.ToString();
		}
		// First column 0 with last column 255 is written as rows only, as 1-based numbers; stored
		// row 4 prints as 5.
		if (firstColumn == 0 && data[offset + 6] == 255)
		{
			if (rowAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ࠎ༐ᘒ楔欖歘⚚", key));
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(':');
			stringBuilder.Append('.');
			if ((data[offset + 7] & 0x80) == 0)
			{
				stringBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ࠎ༐ᘒ楔欖歘⚚", key));
			}
			ushort lastRowOfRange = System.BitConverter.ToUInt16(data, offset + 2);
			stringBuilder.Append(lastRowOfRange + 1);
			return stringBuilder.ToString();
		}
		// An absolute column gets '$' at index 0, and an absolute row gets '$' before the first
		// digit. The digit search starts past the first letter and any '$', so B3 with both
		// absolute becomes $B3, then $B$3.
		stringBuilder.Append(AddressParser.pwr((int)firstRow, (int)firstColumn));
		if (columnAbsolute)
		{
			stringBuilder.Insert(0, '$');
		}
		if (rowAbsolute)
		{
			for (int index = columnAbsolute ? 2 : 1; index < stringBuilder.Length; index++)
			{
				if (char.IsDigit(stringBuilder[index]))
				{
					stringBuilder.Insert(index, '$');
					break;
				}
			}
		}
		stringBuilder.Append(':');
		stringBuilder.Append('.');
		// secondStart marks where the second corner begins, so its '$' insertions leave the first
		// corner untouched.
		int secondStart = stringBuilder.Length;
		ushort lastRow = System.BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		shiftedRow = (lastRow + rowOffset <= 65535) ? (lastRow + rowOffset) : (lastRow + rowOffset - 65535 - 1);
		shiftedColumn = (lastColumn + columnOffset <= 255) ? (lastColumn + columnOffset) : (lastColumn + columnOffset - 255 - 1);
		// The flags are reset because the second corner has its own flag byte at +7.
		rowAbsolute = true;
		columnAbsolute = true;
		if ((data[offset + 7] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (applyOffsets)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (applyOffsets)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}
		stringBuilder.Append(AddressParser.pwr((int)lastRow, (int)lastColumn));
		if (columnAbsolute)
		{
			stringBuilder.Insert(secondStart, '$');
		}
		if (rowAbsolute)
		{
			for (int index = secondStart + 1; index < stringBuilder.Length; index++)
			{
				if (char.IsDigit(stringBuilder[index]))
				{
					stringBuilder.Insert(index, '$');
					break;
				}
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads four bytes: 16-bit row, column byte, flag byte. Relative parts use the shifted values
	/// with no '$'; absolute parts use the stored values after '$'. A relative column 2 with
	/// columnOffset 3 prints column 5.
	/// </summary>
	private string ReadAreaToken(byte[] data, int offset, int rowOffset, int columnOffset)
	{
		ushort row = System.BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow = (row + rowOffset <= 65535) ? (row + rowOffset) : (row + rowOffset - 65535 - 1);
		int shiftedColumn = (column + columnOffset <= 255) ? (column + columnOffset) : (column + columnOffset - 255 - 1);
		byte flags = data[offset + 3];
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if ((flags & 0x40) != 0)
		{
			stringBuilder.Append(AddressParser.pws((int)(byte)shiftedColumn));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(AddressParser.pws((int)column));
		}
		if ((flags & 0x80) != 0)
		{
			stringBuilder.Append(AddressParser.pwr(shiftedRow));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(AddressParser.pwr((int)row));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same layout as ReadAreaToken but with no offsets; when both parts are relative, the pwr text
	/// is returned unchanged.
	/// </summary>
	private string ReadNameToken(byte[] data, int offset)
	{
		ushort row = System.BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[offset + 3];
		if ((flags & 0x40) != 0)
		{
			columnAbsolute = false;
		}
		if ((flags & 0x80) != 0)
		{
			rowAbsolute = false;
		}
		string text = AddressParser.pwr((int)row, (int)column);
		if (!rowAbsolute && !columnAbsolute)
		{
			return text;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
		if (columnAbsolute)
		{
			stringBuilder.Insert(0, '$');
		}
		if (!rowAbsolute)
		{
			return stringBuilder.ToString();
		}
		// '$' goes before the first digit; if the text has no digit past index 1, null is
		// returned.
		for (int index = 1; index < stringBuilder.Length; index++)
		{
			if (char.IsDigit(stringBuilder[index]))
			{
				stringBuilder.Insert(index, '$');
				return stringBuilder.ToString();
			}
		}
		return null;
	}

	/// <summary>
	/// data[offset] is the argument count n, and the method uses the last n-1 recorded positions.
	/// Commas are inserted from the last operand backward, so each insertion lies after the
	/// positions still to be used and leaves them valid.
	/// </summary>
	private void AppendArgumentSeparators(byte[] data, int offset, System.Collections.ArrayList positions)
	{
		int key = 13;
		int separatorCount = data[offset] - 1;
		for (int index = 1; index < separatorCount; index++)
		{
			int position = (int)positions[positions.Count - index];
			formulaBuilder.Insert(position, ',');
		}
		// With n of 0 or 1 the index is at or past the end, so text goes at the current end and
		// that position is recorded. With n=3 and positions [.., 10, 14, 20], a comma goes at 20
		// and text at 14, then 14 and 20 are removed.
		int firstIndex = positions.Count - separatorCount;
		int start;
		if (firstIndex >= positions.Count)
		{
			start = formulaBuilder.Length;
			positions.Add((object)start);
		}
		else
		{
			start = (int)positions[firstIndex];
		}
		formulaBuilder.Insert(start, MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("ऻኹᚻ夽", key));
		if (data[offset] - 1 > 0)
		{
			// Removes the entries from firstIndex on, the n-1 consumed positions, and keeps the
			// earlier ones.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaBuilder.Append(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", key));
	}
}
