/*
 * Turns byte-encoded formula pieces into text. Array constants and argument lists are written
 * straight into the shared output builder, while cell, area and external references are returned
 * as strings. The bufferLength field is the read cursor for array constants. The positions list
 * holds offsets in output where earlier operands begin, so later tokens can insert text in front
 * of them. Rows are read as little-endian 16-bit values and columns as single bytes, and relative
 * references can be shifted by offsets that wrap at 65536 rows and 256 columns.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaStringDecoder
{
	private StringBuilder output;

	private SheetContext3 context;

	/// <summary>
	/// Read cursor into the data array for ParseArrayConstant; it must point at the column-count
	/// byte on entry and is left just past the last element.
	/// </summary>
	private int bufferLength;

	/// <summary>
	/// Pushes the current output offset onto positions so later tokens can wrap the whole constant,
	/// then writes one tagged element per cell in row-major order, with commas between columns and
	/// semicolons between rows.
	/// </summary>
	private void ParseArrayConstant(byte[] data, ArrayList positions)
	{
		positions.Add((object)output.Length);
		output.Append('{');
		// Both sizes are stored minus one, so a column byte of 2 gives 3 columns; the header takes
		// 3 bytes before the first element.
		int columns = data[bufferLength] + 1;
		bufferLength++;
		int rows = BitConverter.ToUInt16(data, bufferLength) + 1;
		bufferLength += 2;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				bool isLast = column == columns - 1;
				switch (data[bufferLength])
				{
				// Tag 0 writes no text but still consumes its 9-byte slot (tag plus 8 payload
				// bytes), leaving an empty entry between commas.
				case 0:
					bufferLength += 9;
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				// Tag 1 holds an 8-byte double formatted with the invariant culture, so the
				// decimal separator does not follow the machine locale.
				case 1:
					bufferLength++;
					output.Append(BitConverter.ToDouble(data, bufferLength).ToString(System.Globalization.CultureInfo.InvariantCulture));
					bufferLength += 8;
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				case 2:
				{
					// After the tag come a 16-bit character count, one flag byte, then the
					// characters; a nonzero flag means two bytes per character.
					bufferLength++;
					int length = BitConverter.ToUInt16(data, bufferLength);
					output.Append(RecordTableEnumerator.b("", 6));
					if (length == 0)
					{
						// An empty string still skips the count and the flag byte.
						bufferLength += 3;
					}
					else
					{
						string text;
						if (data[bufferLength + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, bufferLength + 3, length * 2);
							bufferLength += 3 + length * 2;
						}
						else
						{
							// Code page 28591 is ISO-8859-1, one byte per character, so the cursor
							// moves by length rather than length * 2.
							text = Encoding.GetEncoding(28591).GetString(data, bufferLength + 3, length);
							bufferLength += 3 + length;
						}
						if (text != null && text != "")
						{
							text = text.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
						}
						output.Append(text);
					}
					output.Append(RecordTableEnumerator.b("", 6));
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				}
				case 3:
					break;
				case 4:
				{
					// Tag 4 picks between two texts on whether the byte after the tag equals 1;
					// like tags 0, 1 and 16, it occupies a 9-byte slot.
					string text2 = ((data[bufferLength + 1] == 1) ? RecordTableEnumerator.b("", 6) : RecordTableEnumerator.b("", 6));
					output.Append(text2);
					if (!isLast)
					{
						output.Append(',');
					}
					bufferLength += 9;
					break;
				}
				case 16:
					output.Append(RecordCodeLookup.ByteToRecordName(data[bufferLength + 1]));
					if (!isLast)
					{
						output.Append(',');
					}
					bufferLength += 9;
					break;
				}
			}
			// Semicolons separate rows, with none after the last; two rows of two numbers read as
			// {1,2;3,4}.
			if (row != rows - 1)
			{
				output.Append(';');
			}
		}
		output.Append('}');
	}

	/// <summary>
	/// For kind 4 the cursor moves 3 bytes to a 16-bit length and then forward by that length from
	/// the length field itself; every other kind moves 3 bytes. Kind 16 needs at least one entry in
	/// positions.
	/// </summary>
	private void SkipRecordToken(byte[] data, ref int position, ArrayList positions)
	{
		byte kind = data[position];
		if (kind == 4)
		{
			position += 3;
			int length = BitConverter.ToUInt16(data, position);
			position += length;
			return;
		}
		if (kind == 16)
		{
			int start = (int)positions[positions.Count - 1];
			// Wraps the most recent operand by inserting text at its recorded start and appending
			// text at the end.
			output.Insert(start, RecordTableEnumerator.b("", 6));
			output.Append(RecordTableEnumerator.b("", 6));
		}
		position += 3;
	}

	/// <summary>
	/// Column 0 gives A and 25 gives Z. Column 26 gives AA (high 1, low 0), and 255 gives IV (high
	/// 9, low 21).
	/// </summary>
	private void AppendColumnName(byte column, StringBuilder builder)
	{
		byte high = (byte)(column / 26);
		byte low = (byte)(column % 26);
		if (high > 0)
		{
			char value = (char)(high + 64);
			char value2 = (char)(low + 65);
			builder.Append(value);
			builder.Append(value2);
			return;
		}
		builder.Append((char)(low + 65));
	}

	/// <summary>
	/// When the index mapped through context.tcx().meh falls outside 0 to context.Count - 1,
	/// isInvalid is set and a fallback string is returned. Otherwise the original index goes to
	/// ReferenceFormatter.axtn.
	/// </summary>
	private string ReadExternalReference(byte[] data, int offset, out bool isInvalid)
	{
		isInvalid = false;
		int index = BitConverter.ToUInt16(data, offset);
		int sheetIndex = context.tcx().meh(index);
		if (sheetIndex < 0 || sheetIndex >= context.Count)
		{
			isInvalid = true;
			return RecordTableEnumerator.b("", 5);
		}
		return ReferenceFormatter.axtn(index, context, 0, (Hashtable)null);
	}

	/// <summary>
	/// The layout from offset is first row (2 bytes), last row (2), first column (1), first flags
	/// (1), last column (1), last flags (1). In each flags byte, 0x80 marks a relative row and 0x40
	/// a relative column.
	/// </summary>
	private string ParseAreaReference(byte[] data, int offset, int rowOffset, int columnOffset, bool relative)
	{
		ushort firstRow = BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		// The shift wraps, so row 65535 with offset 1 gives 0, and column 255 with offset 2 gives
		// 1.
		int shiftedRow = ((firstRow + rowOffset <= 65535) ? (firstRow + rowOffset) : (firstRow + rowOffset - 65535 - 1));
		int shiftedColumn = ((firstColumn + columnOffset <= 255) ? (firstColumn + columnOffset) : (firstColumn + columnOffset - 255 - 1));
		StringBuilder builder = new StringBuilder();
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		if ((data[offset + 5] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (relative)
			{
				// Shifted values replace stored ones only when relative is set; otherwise relative
				// parts keep their stored values.
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (relative)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		// First row 0 with last row 65535 spans every row, so only the two column labels are
		// written, each preceded by marker text when absolute.
		if (firstRow == 0 && BitConverter.ToUInt16(data, offset + 2) == 65535)
		{
			if (columnAbsolute)
			{
				builder.Append(RecordTableEnumerator.b("", 3));
			}
			AppendColumnName(firstColumn, builder);
			builder.Append(':');
			builder.Append('.');
			columnAbsolute = (data[offset + 7] & 0x40) == 0;
			if (columnAbsolute)
			{
				builder.Append(RecordTableEnumerator.b("", 3));
			}
			AppendColumnName(data[offset + 6], builder);
			return builder.ToString();
		}
		// First column 0 with last column 255 spans every column, so only 1-based row numbers are
		// written.
		if (firstColumn == 0 && data[offset + 6] == 255)
		{
			if (rowAbsolute)
			{
				builder.Append(RecordTableEnumerator.b("", 3));
			}
			builder.Append(firstRow + 1);
			builder.Append(':');
			builder.Append('.');
			rowAbsolute = (data[offset + 7] & 0x80) == 0;
			if (rowAbsolute)
			{
				builder.Append(RecordTableEnumerator.b("", 3));
			}
			builder.Append(BitConverter.ToUInt16(data, offset + 2) + 1);
			return builder.ToString();
		}
		builder.Append(DateConverter.avft((int)firstRow, (int)firstColumn));
		if (columnAbsolute)
		{
			builder.Insert(0, '$');
			if (rowAbsolute)
			{
				// The digit scan starts at 2 to pass the inserted '$' and at least one column
				// character before placing the row '$'.
				for (int i = 2; i < builder.Length; i++)
				{
					if (char.IsDigit(builder[i]))
					{
						builder.Insert(i, '$');
						break;
					}
				}
			}
		}
		else if (rowAbsolute)
		{
			for (int i = 1; i < builder.Length; i++)
			{
				if (char.IsDigit(builder[i]))
				{
					builder.Insert(i, '$');
					break;
				}
			}
		}
		builder.Append(':');
		builder.Append('.');
		// Marks where the second corner starts, so its '$' insertions stay inside that corner's
		// text.
		int start = builder.Length;
		ushort lastRow = BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		shiftedRow = ((lastRow + rowOffset <= 65535) ? (lastRow + rowOffset) : (lastRow + rowOffset - 65535 - 1));
		shiftedColumn = ((lastColumn + columnOffset <= 255) ? (lastColumn + columnOffset) : (lastColumn + columnOffset - 255 - 1));
		rowAbsolute = true;
		columnAbsolute = true;
		if ((data[offset + 7] & 0x80) != 0)
		{
			rowAbsolute = false;
			if (relative)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 0x40) != 0)
		{
			columnAbsolute = false;
			if (relative)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}
		builder.Append(DateConverter.avft((int)lastRow, (int)lastColumn));
		if (columnAbsolute)
		{
			builder.Insert(start, '$');
		}
		if (rowAbsolute)
		{
			for (int i = start + 1; i < builder.Length; i++)
			{
				if (char.IsDigit(builder[i]))
				{
					builder.Insert(i, '$');
					break;
				}
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Row and column are written separately. Each relative part uses its shifted value, and each
	/// absolute part uses '$' plus its stored value. With no relative switch here, relative parts
	/// are always shifted.
	/// </summary>
	private string ParseCellReference(byte[] data, int offset, int rowOffset, int columnOffset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow = ((row + rowOffset <= 65535) ? (row + rowOffset) : (row + rowOffset - 65535 - 1));
		int shiftedColumn = ((column + columnOffset <= 255) ? (column + columnOffset) : (column + columnOffset - 255 - 1));
		byte flags = data[offset + 3];
		StringBuilder builder = new StringBuilder();
		if ((flags & 0x40) != 0)
		{
			builder.Append(DateConverter.avfu((int)(byte)shiftedColumn));
		}
		else
		{
			builder.Append('$');
			builder.Append(DateConverter.avfu((int)column));
		}
		if ((flags & 0x80) != 0)
		{
			builder.Append(DateConverter.avft(shiftedRow));
		}
		else
		{
			builder.Append('$');
			builder.Append(DateConverter.avft((int)row));
		}
		return builder.ToString();
	}

	/// <summary>
	/// Uses the same 4-byte layout as ParseCellReference but applies no shift. It returns the avft
	/// text unchanged when both parts are relative, and otherwise inserts '$' before the column and
	/// before the first digit.
	/// </summary>
	private string ParseSingleReference(byte[] data, int offset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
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
		string reference = DateConverter.avft((int)row, (int)column);
		if (!rowAbsolute && !columnAbsolute)
		{
			return reference;
		}
		StringBuilder builder = new StringBuilder(reference);
		if (columnAbsolute)
		{
			builder.Insert(0, '$');
		}
		if (!rowAbsolute)
		{
			return builder.ToString();
		}
		for (int i = 1; i < builder.Length; i++)
		{
			if (char.IsDigit(builder[i]))
			{
				builder.Insert(i, '$');
				return builder.ToString();
			}
		}
		return null;
	}

	private void ApplyPendingOperators(byte[] data, int offset, ArrayList positions)
	{
		// The byte holds the argument count plus one. Commas go before the last n - 1 operand
		// starts, latest first, so each insertion lands after the offsets still to be used. For
		// example, "ABC" at offsets 0, 1, 2 becomes "A,B,C".
		int count = data[offset] - 1;
		int position;
		for (int i = 1; i < count; i++)
		{
			position = (int)positions[positions.Count - i];
			output.Insert(position, ',');
		}
		int first = positions.Count - count;
		// With zero arguments there is no operand start, so the current end of output is used and
		// recorded.
		if (first >= positions.Count)
		{
			position = output.Length;
			positions.Add((object)position);
		}
		else
		{
			position = (int)positions[first];
		}
		output.Insert(position, RecordTableEnumerator.b("", 10));
		if (data[offset] - 1 > 0)
		{
			// Drops the entries of all but the first argument, leaving its start as the start of
			// the whole wrapped expression.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		output.Append(RecordTableEnumerator.b("", 10));
	}
}
