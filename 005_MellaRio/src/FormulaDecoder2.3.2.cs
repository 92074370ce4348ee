/*
 * Turns binary formula tokens into formula text, appending to the shared formulaText builder.
 * ParseArrayConstant reads from the field cursor length, while the other methods read at an index
 * passed to them. The tokens list holds offsets into formulaText where earlier operands begin, so
 * that later tokens can insert separators or wrapping text in front of them. Reference formatters
 * build A1-style addresses and put '$' on the parts whose flag bit (0x40 column, 0x80 row) is
 * clear, applying row and column shifts only to parts whose bit is set.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2
{
	private StringBuilder formulaText;
	private SheetContext3 externSheets;
	private int length;

	/// <summary>
	/// Reads a column count byte and a row count UInt16, each stored one less than the real count,
	/// so a column byte of 2 gives 3 columns. Values are separated by ',' and rows by ';' inside
	/// braces. Each cell starts with a type byte.
	/// </summary>
	private void ParseArrayConstant(byte[] data, ArrayList tokens)
	{
		int key = 18;
		// Records where the constant begins so that a later function or wrapper token can insert
		// text in front of it.
		tokens.Add(formulaText.Length);
		formulaText.Append('{');
		int columns = data[length] + 1;
		length++;
		int rows = BitConverter.ToUInt16(data, length) + 1;
		length += 2;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				bool isLast = column == columns - 1;
				byte type = data[length];
				switch (type)
				{
					case 0x00:
						// An empty cell uses 9 bytes: the type byte plus an 8-byte payload. No
						// text is written for it.
						length += 9;
						if (!isLast)
							formulaText.Append(',');
						break;
					case 0x01:
						length++;
						// The invariant culture keeps '.' as the decimal mark, so the ',' cell
						// separator stays unambiguous.
						formulaText.Append(BitConverter.ToDouble(data, length).ToString(System.Globalization.CultureInfo.InvariantCulture));
						length += 8;
						if (!isLast)
							formulaText.Append(',');
						break;
					case 0x02:
					{
						length++;
						// The UInt16 character count is followed by a flag byte. The text itself
						// starts 3 bytes after the type byte.
						int textLength = BitConverter.ToUInt16(data, length);
						formulaText.Append(RecordTableEnumerator.b("", key));
						if (textLength == 0)
						{
							length += 3;
						}
						else
						{
							string text;
							// A nonzero flag means UTF-16 at 2 bytes per character; otherwise code
							// page 28591 is used at 1 byte per character. For example, 4
							// characters with a zero flag advance the cursor by 3 + 4 = 7.
							if (data[length + 2] != 0)
							{
								text = Encoding.Unicode.GetString(data, length + 3, textLength * 2);
								length += 3 + textLength * 2;
							}
							else
							{
								text = Encoding.GetEncoding(28591).GetString(data, length + 3, textLength);
								length += 3 + textLength;
							}
							if (text != "")
								text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
							formulaText.Append(text);
						}
						formulaText.Append(RecordTableEnumerator.b("", key));
						if (!isLast)
							formulaText.Append(',');
						break;
					}
					case 0x03:
						break;
					case 0x04:
					{
						string value;
						// The byte after the type selects which of the two strings is written. The
						// cell takes 9 bytes in total.
						if (data[length + 1] == 1)
							value = RecordTableEnumerator.b("", key);
						else
							value = RecordTableEnumerator.b("", key);
						formulaText.Append(value);
						if (!isLast)
							formulaText.Append(',');
						length += 9;
						break;
					}
					case 0x10:
						// The byte after the type is passed to TextHelper.yhe, and the value from
						// that call is written for the cell.
						formulaText.Append(TextHelper.yhe(data[length + 1]));
						if (!isLast)
							formulaText.Append(',');
						length += 9;
						break;
					default:
						break;
				}
			}
			if (row != rows - 1)
				formulaText.Append(';');
		}
		formulaText.Append('}');
	}

	private void SkipOperandGroup(byte[] data, ref int index, ArrayList tokens)
	{
		int key = 10;
		// Type 0x04 advances the index by 3 and then by the UInt16 stored at that point. Type 0x10
		// wraps the most recent operand, using its recorded offset. Any other type just advances
		// by 3.
		byte type = data[index];
		if (type == 0x04)
		{
			index += 3;
			int skip = BitConverter.ToUInt16(data, index);
			index += skip;
			return;
		}
		if (type == 0x10)
		{
			int position = (int)tokens[tokens.Count - 1];
			formulaText.Insert(position, RecordTableEnumerator.b("", key));
			formulaText.Append(RecordTableEnumerator.b("", key));
			index += 3;
			return;
		}
		index += 3;
	}

	private void AppendColumnName(byte value, StringBuilder builder)
	{
		// Builds at most two letters in base 26. For example, 27 gives one = 1 and two = 1, which
		// is "AB", and 3 gives "D".
		byte one = (byte)(value / 26);
		byte two = (byte)(value % 26);
		if (one > 0)
		{
			char c = (char)(one + 64);
			char c2 = (char)(two + 65);
			builder.Append(c);
			builder.Append(c2);
		}
		else
		{
			builder.Append((char)(two + 65));
		}
	}

	private string ResolveExternalReference(byte[] data, int index, out bool isError)
	{
		isError = false;
		// The range check uses the mapped value from externSheets.tci().mds, but the raw sheet
		// index is what gets passed to SharedFormulaResolver.axsv.
		int sheetIndex = BitConverter.ToUInt16(data, index);
		int resolved = externSheets.tci().mds(sheetIndex);
		if (resolved >= 0 && resolved < externSheets.Count)
		{
			return SharedFormulaResolver.axsv(sheetIndex, externSheets, 0, (Hashtable)null);
		}
		isError = true;
		return RecordTableEnumerator.b("", 17);
	}

	private string FormatAreaReference(byte[] data, int index, int rowShift, int columnShift, bool isShared)
	{
		int key = 2;
		ushort firstRow = BitConverter.ToUInt16(data, index);
		byte firstColumn = data[index + 4];
		// The shifted row wraps modulo 65536: 0xFFF0 + 0x20 = 0x10010 becomes 0x10. Columns wrap
		// modulo 256 in the same way, so 250 + 10 becomes 4.
		int shiftedRow = firstRow + rowShift > 0xFFFF ? firstRow + rowShift - 0xFFFF - 1 : firstRow + rowShift;
		int shiftedColumn = firstColumn + columnShift > 0xFF ? firstColumn + columnShift - 0xFF - 1 : firstColumn + columnShift;
		StringBuilder builder = new StringBuilder();
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		if ((data[index + 5] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (isShared)
				firstRow = (ushort)shiftedRow;
		}
		if ((data[index + 5] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (isShared)
				firstColumn = (byte)shiftedColumn;
		}

		// A range from row 0 to row 0xFFFF covers whole columns, so only the column letters are
		// written.
		if (firstRow == 0 && BitConverter.ToUInt16(data, index + 2) == 0xFFFF)
		{
			if (columnAbsolute)
				builder.Append(RecordTableEnumerator.b("", key));
			AppendColumnName(firstColumn, builder);
			builder.Append(':');
			builder.Append('.');
			if ((data[index + 7] & 0x40) == 0)
				builder.Append(RecordTableEnumerator.b("", key));
			AppendColumnName(data[index + 6], builder);
			return builder.ToString();
		}

		// A range from column 0 to column 0xFF covers whole rows, so only 1-based row numbers are
		// written.
		if (firstColumn == 0 && data[index + 6] == 0xFF)
		{
			if (rowAbsolute)
				builder.Append(RecordTableEnumerator.b("", key));
			builder.Append(firstRow + 1);
			builder.Append(':');
			builder.Append('.');
			if ((data[index + 7] & 0x80) == 0)
				builder.Append(RecordTableEnumerator.b("", key));
			builder.Append(BitConverter.ToUInt16(data, index + 2) + 1);
			return builder.ToString();
		}

		builder.Append(AddressParser.avfc((int)firstRow, (int)firstColumn));
		if (columnAbsolute)
		{
			// Once '$' is at position 0 and the address has at least one letter, the digit search
			// starts at 2.
			builder.Insert(0, '$');
			if (rowAbsolute)
			{
				for (int position = 2; position < builder.Length; position++)
				{
					if (char.IsDigit(builder[position]))
					{
						builder.Insert(position, '$');
						break;
					}
				}
			}
		}
		else if (rowAbsolute)
		{
			for (int position = 1; position < builder.Length; position++)
			{
				if (char.IsDigit(builder[position]))
				{
					builder.Insert(position, '$');
					break;
				}
			}
		}

		builder.Append(':');
		builder.Append('.');
		// Marks where the second address begins, so '$' insertions and digit searches touch only
		// the part after ":.".
		int start = builder.Length;
		ushort lastRow = BitConverter.ToUInt16(data, index + 2);
		byte lastColumn = data[index + 6];
		shiftedRow = lastRow + rowShift > 0xFFFF ? lastRow + rowShift - 0xFFFF - 1 : lastRow + rowShift;
		shiftedColumn = lastColumn + columnShift > 0xFF ? lastColumn + columnShift - 0xFF - 1 : lastColumn + columnShift;
		rowAbsolute = true;
		columnAbsolute = true;
		if ((data[index + 7] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (isShared)
				lastRow = (ushort)shiftedRow;
		}
		if ((data[index + 7] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (isShared)
				lastColumn = (byte)shiftedColumn;
		}

		builder.Append(AddressParser.avfc((int)lastRow, (int)lastColumn));
		if (columnAbsolute)
		{
			builder.Insert(start, '$');
			if (rowAbsolute)
			{
				for (int position = start + 1; position < builder.Length; position++)
				{
					if (char.IsDigit(builder[position]))
					{
						builder.Insert(position, '$');
						break;
					}
				}
			}
		}
		else if (rowAbsolute)
		{
			for (int position = start + 1; position < builder.Length; position++)
			{
				if (char.IsDigit(builder[position]))
				{
					builder.Insert(position, '$');
					break;
				}
			}
		}
		return builder.ToString();
	}

	private string FormatCellReference(byte[] data, int index, int rowShift, int columnShift)
	{
		ushort row = BitConverter.ToUInt16(data, index);
		byte column = data[index + 2];
		int shiftedRow = (row + rowShift) > 0xffff ? (row + rowShift - 0xffff - 1) : (row + rowShift);
		int shiftedColumn = (column + columnShift) > 0xff ? (column + columnShift - 0xff - 1) : (column + columnShift);
		byte flags = data[index + 3];
		StringBuilder builder = new StringBuilder();
		if ((flags & 0x40) != 0)
		{
			// When bit 0x40 is set the column is relative and the shifted value is used. When it
			// is clear, '$' is written with the unshifted column. Bit 0x80 does the same for the
			// row.
			builder.Append(AddressParser.avfd((int)(byte)shiftedColumn));
		}
		else
		{
			builder.Append('$');
			builder.Append(AddressParser.avfd((int)column));
		}
		if ((flags & 0x80) != 0)
		{
			builder.Append(AddressParser.avfc(shiftedRow));
		}
		else
		{
			builder.Append('$');
			builder.Append(AddressParser.avfc((int)row));
		}
		return builder.ToString();
	}

	private string FormatAbsoluteCell(byte[] data, int index)
	{
		ushort row = BitConverter.ToUInt16(data, index);
		byte column = data[index + 2];
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[index + 3];
		if ((flags & 0x40) != 0)
			columnAbsolute = false;
		if ((flags & 0x80) != 0)
			rowAbsolute = false;

		string text = AddressParser.avfc((int)row, (int)column);
		if (!rowAbsolute && !columnAbsolute)
			return text;

		StringBuilder builder = new StringBuilder(text);
		if (columnAbsolute)
			builder.Insert(0, '$');
		if (!rowAbsolute)
			return builder.ToString();

		for (int position = 1; position < builder.Length; position++)
		{
			if (char.IsDigit(builder[position]))
			{
				builder.Insert(position, '$');
				return builder.ToString();
			}
		}
		return null;
	}

	private void EmitArgumentList(byte[] data, int index, ArrayList tokens)
	{
		int key = 1;
		int position;
		// The byte at index is the argument count, and separators is one less. Commas are inserted
		// starting from the newest recorded offset, because inserting at the highest offsets first
		// leaves the lower stored offsets valid.
		int separators = data[index] - 1;
		for (int i = 1; i < separators; i++)
		{
			position = (int)tokens[tokens.Count - i];
			formulaText.Insert(position, ',');
		}
		int first = tokens.Count - separators;
		// With a count of 1, separators is 0 and first equals tokens.Count. The current end of the
		// text is then recorded as a new offset and the opening string is inserted there.
		if (first >= tokens.Count)
		{
			position = formulaText.Length;
			tokens.Add(position);
		}
		else
		{
			position = (int)tokens[first];
		}
		formulaText.Insert(position, RecordTableEnumerator.b("", key));
		if (data[index] - 1 > 0)
		{
			// Drops the offsets of all but the first argument, so the whole call is seen as one
			// operand starting at the offset that remains.
			tokens.RemoveRange(tokens.Count - data[index] + 1, data[index] - 1);
		}
		formulaText.Append(RecordTableEnumerator.b("", key));
	}
}
