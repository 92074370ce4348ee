/*
 * Turns binary formula token data into formula text in R1C1 notation. Array constants are read at
 * the shared cursor amim, which they advance, and are appended straight to output. The reference
 * formatters take an explicit offset and return a string for the caller to place. A positions list
 * records where pieces of output begin: AppendArrayRecord pushes onto it, while SkipExtendedRecord
 * and InsertRepeatedRuns read its last entries to wrap or join earlier text. Column fields hold
 * flag bits in the byte after their low byte: a clear 0x80 bit marks an absolute row and a clear
 * 0x40 bit an absolute column.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTokenWriter
{
	private void AppendArrayRecord(byte[] data, ArrayList positions)
	{
		int quoteKey = 17;
		// Records where this array starts in output, so later wrapping code can find it through
		// positions.
		positions.Add(output.Length);
		output.Append('{');
		// The column count comes before the row count; both are 4-byte ints read at amim, which
		// then points at the first cell's type byte.
		int columns = BitConverter.ToInt32(data, amim);
		amim += 4;
		int rows = BitConverter.ToInt32(data, amim);
		amim += 4;
		// Cells are separated by ',' within a row and rows by ';'; a 2x2 array with values 1, 2,
		// 3, 4 becomes {1,2;3,4}.
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				bool isLast = column == columns - 1;
				switch (data[amim])
				{
				case 0:
					amim++;
					// Type 0 is an 8-byte double that follows the type byte;
					// StringBuilder.Append(double) formats it with the current culture.
					output.Append(BitConverter.ToDouble(data, amim));
					amim += 8;
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				case 1:
					amim++;
					// Type 1 stores a 2-byte character count followed by that many UTF-16
					// characters, so 3 characters take 2 + 6 bytes after the type byte. A zero
					// count appends nothing, but the column separator still follows.
					int length = BitConverter.ToUInt16(data, amim);
					if (length == 0)
					{
						amim += 2;
					}
					else
					{
						output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
						string text = Encoding.Unicode.GetString(data, amim + 2, length * 2);
						amim += 2 + length * 2;
						output.Append(text);
						output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
					}
					if (!isLast)
					{
						output.Append(',');
					}
					break;
				case 2:
					// Type 2 uses one value byte, and only the value 1 is written as True; the
					// cell takes 2 bytes in all.
					output.Append(data[amim + 1] == 1);
					if (!isLast)
					{
						output.Append(',');
					}
					amim += 2;
					break;
				case 4:
					output.Append(RecordCodeLookup.ByteToRecordName(data[amim + 1]));
					if (!isLast)
					{
						output.Append(',');
					}
					// Type 4 takes 5 bytes, of which only the first byte after the type byte is
					// used, for the name lookup.
					amim += 5;
					break;
				}
			}
			if (row != rows - 1)
			{
				output.Append(';');
			}
		}
		output.Append('}');
	}

	private void SkipExtendedRecord(byte[] data, ref int offset, ArrayList positions)
	{
		int quoteKey = 4;
		byte kind = data[offset];
		// Kind 4 skips 3 bytes, then reads a 2-byte length at the new offset and advances by that
		// length from there.
		if (kind == 4)
		{
			offset = offset + 3;
			int length = BitConverter.ToUInt16(data, offset);
			offset = offset + length;
			return;
		}
		// Kind 16 wraps everything from the most recent recorded position to the end of output, so
		// positions must not be empty here.
		if (kind == 16)
		{
			int start = (int)positions[positions.Count - 1];
			output.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
			output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
			offset = offset + 3;
			return;
		}
		// Every kind other than 4 takes 3 bytes.
		offset = offset + 3;
	}

	private void AppendColumnName(byte column, StringBuilder builder)
	{
		// Gives one or two letters: column 0 is "A", 25 is "Z", 26 is "AA" and 27 is "AB". Values
		// from 702 up would need a third letter, which this method never writes.
		byte high = (byte)(column / 26);
		byte low = (byte)(column % 26);
		if (high > 0)
		{
			char first = (char)(high + 64);
			char second = (char)(low + 65);
			builder.Append(first);
			builder.Append(second);
			return;
		}
		builder.Append((char)(low + 65));
	}

	private string ReadSharedStringRef(byte[] data, int offset)
	{
		int index = BitConverter.ToUInt16(data, offset);
		// The 2-byte value at offset is the index handed to the formatter, together with amik.
		return ExternalReferenceFormatter.BuildReferenceText(index, amik, 0, null);
	}

	/// <summary>
	/// Formats a range as R1C1 text. When plainOffsets is true, relative parts are printed as
	/// stored rather than minus the base cell, so a stored row 7 with baseRow 5 gives R[7] instead
	/// of R[2]. A relative offset of zero prints only the letter.
	/// </summary>
	private string FormatReference(byte[] data, int offset, int baseRow, int baseColumn, bool plainOffsets)
	{
		int firstRow = BitConverter.ToInt32(data, offset);
		int lastRow = BitConverter.ToInt32(data, offset + 4);
		int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 8);
		int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 10);
		StringBuilder builder = new StringBuilder();
		bool firstRowAbsolute = (data[offset + 9] & 0x80) == 0;
		bool firstColumnAbsolute = (data[offset + 9] & 0x40) == 0;
		bool lastRowAbsolute = (data[offset + 11] & 0x80) == 0;
		bool lastColumnAbsolute = (data[offset + 11] & 0x40) == 0;

		// A range from row 0 through 1048575 is written as a column-only range C..:C..; this test
		// comes first, so it wins when the columns span 0 through 16383 too.
		if (firstRow == 0 && lastRow == 1048575)
		{
			builder.Append('C');
			if (firstColumnAbsolute)
			{
				builder.Append(firstColumn + 1);
			}
			else if (plainOffsets)
			{
				if (firstColumn != 0)
				{
					builder.Append('[').Append(firstColumn).Append(']');
				}
			}
			else if (firstColumn - baseColumn != 0)
			{
				builder.Append('[').Append(firstColumn - baseColumn).Append(']');
			}
			builder.Append(':').Append('C');
			if (lastColumnAbsolute)
			{
				builder.Append(lastColumn + 1);
			}
			else if (plainOffsets)
			{
				if (lastColumn != 0)
				{
					builder.Append('[').Append(lastColumn).Append(']');
				}
			}
			else if (lastColumn - baseColumn != 0)
			{
				builder.Append('[').Append(lastColumn - baseColumn).Append(']');
			}
			return builder.ToString();
		}

		// A range over columns 0 through 16383 is written as a row-only range R..:R...
		if (firstColumn == 0 && lastColumn == 16383)
		{
			builder.Append('R');
			if (firstRowAbsolute)
			{
				builder.Append(firstRow + 1);
			}
			else if (plainOffsets)
			{
				if (firstRow != 0)
				{
					builder.Append('[').Append(firstRow).Append(']');
				}
			}
			else if (firstRow - baseRow != 0)
			{
				builder.Append('[').Append(firstRow - baseRow).Append(']');
			}
			builder.Append(':').Append('R');
			if (lastRowAbsolute)
			{
				builder.Append(lastRow + 1);
			}
			else if (plainOffsets)
			{
				if (lastRow != 0)
				{
					builder.Append('[').Append(lastRow).Append(']');
				}
			}
			else if (lastRow - baseRow != 0)
			{
				builder.Append('[').Append(lastRow - baseRow).Append(']');
			}
			return builder.ToString();
		}

		// Any other range is written with both row and column parts at each end, for example
		// R2C[1]:R[3]C5.
		builder.Append('R');
		if (firstRowAbsolute)
		{
			builder.Append(firstRow + 1);
		}
		else
		{
			if (!plainOffsets)
			{
				firstRow -= baseRow;
			}
			if (firstRow != 0)
			{
				builder.Append('[').Append(firstRow).Append(']');
			}
		}
		builder.Append('C');
		if (firstColumnAbsolute)
		{
			builder.Append(firstColumn + 1);
		}
		else
		{
			if (!plainOffsets)
			{
				firstColumn -= baseColumn;
			}
			if (firstColumn != 0)
			{
				builder.Append('[').Append(firstColumn).Append(']');
			}
		}
		builder.Append(':').Append('R');
		if (lastRowAbsolute)
		{
			builder.Append(lastRow + 1);
		}
		else
		{
			if (!plainOffsets)
			{
				lastRow -= baseRow;
			}
			if (lastRow != 0)
			{
				builder.Append('[').Append(lastRow).Append(']');
			}
		}
		builder.Append('C');
		if (lastColumnAbsolute)
		{
			builder.Append(lastColumn + 1);
		}
		else
		{
			if (!plainOffsets)
			{
				lastColumn -= baseColumn;
			}
			if (lastColumn != 0)
			{
				builder.Append('[').Append(lastColumn).Append(']');
			}
		}
		return builder.ToString();
	}

	/// <summary>
	/// Formats one end of an area. When the row field plus baseRow is past 1048575, the printed
	/// offset wraps negative: row 1048575 with baseRow 5 prints R[-1].
	/// </summary>
	private string FormatRelativeArea(byte[] data, int rowOffset, int columnOffset, int baseRow, int baseColumn)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append('R');
		if ((data[columnOffset + 1] & 0x80) != 0)
		{
			builder.Append('[');
			int row = BitConverter.ToInt32(data, rowOffset);
			if (row + baseRow <= 1048575)
			{
				builder.Append(row);
			}
			else
			{
				builder.Append(row - 1048575 - 1);
			}
			builder.Append(']');
		}
		else
		{
			builder.Append(BitConverter.ToInt32(data, rowOffset) + 1);
		}
		builder.Append('C');
		if ((data[columnOffset + 1] & 0x40) != 0)
		{
			int column = ExternalReferenceFormatter.ReadUInt14(data, columnOffset);
			// Columns wrap the same way past 16383: column 16383 with baseColumn 3 prints C[-1].
			if (column + baseColumn > 16383)
			{
				column = column - 16383 - 1;
			}
			builder.Append('[');
			builder.Append(column);
			builder.Append(']');
			return builder.ToString();
		}
		builder.Append(ExternalReferenceFormatter.ReadUInt14(data, columnOffset) + 1);
		return builder.ToString();
	}

	/// <summary>
	/// Relative parts here print the stored offsets, wrapped as in FormatRelativeArea, rather than
	/// subtracting the base cell as FormatReference does.
	/// </summary>
	private string FormatAreaPair(byte[] data, int offset, int baseRow, int baseColumn)
	{
		int firstRow = BitConverter.ToInt32(data, offset);
		int lastRow = BitConverter.ToInt32(data, offset + 4);
		int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 8);
		int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 10);
		StringBuilder builder = new StringBuilder();
		bool firstRowAbsolute = (data[offset + 9] & 0x80) == 0;
		bool firstColumnAbsolute = (data[offset + 9] & 0x40) == 0;
		bool lastRowAbsolute = (data[offset + 11] & 0x80) == 0;
		bool lastColumnAbsolute = (data[offset + 11] & 0x40) == 0;

		if (firstColumn == 0 && lastColumn == 16383)
		{
			builder.Append('R');
			if (firstRowAbsolute)
			{
				builder.Append(firstRow + 1);
			}
			else
			{
				builder.Append('[');
				// For a relative row, the offset printed is the signed 16-bit value of the field's
				// first two bytes, not the full 4-byte field.
				builder.Append(BitConverter.ToInt16(data, offset));
				builder.Append(']');
			}
			builder.Append(':').Append('R');
			if (lastRowAbsolute)
			{
				builder.Append(lastRow + 1);
			}
			else
			{
				builder.Append('[');
				builder.Append(BitConverter.ToInt16(data, offset + 4));
				builder.Append(']');
			}
			return builder.ToString();
		}

		if (firstRow == 0 && lastRow == 1048575)
		{
			builder.Append('C');
			if (firstColumnAbsolute)
			{
				builder.Append(firstColumn + 1);
			}
			else
			{
				int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 8);
				if (column + baseColumn > 16383)
				{
					column = column - 16383 - 1;
				}
				builder.Append('[');
				builder.Append(column);
				builder.Append(']');
			}
			// A whole-column range whose two ends match, absolute flag included, prints as one
			// column, such as C3 instead of C3:C3.
			if (lastColumnAbsolute == firstColumnAbsolute && firstColumn == lastColumn)
			{
				return builder.ToString();
			}
			builder.Append(':').Append('C');
			if (lastColumnAbsolute)
			{
				builder.Append(lastColumn + 1);
			}
			else
			{
				int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 10);
				if (column + baseColumn > 16383)
				{
					column = column - 16383 - 1;
				}
				builder.Append('[');
				builder.Append(column);
				builder.Append(']');
			}
			return builder.ToString();
		}

		// The general case formats each end separately: the first row at offset pairs with the
		// column at offset+8, and the second row at offset+4 with the column at offset+10.
		builder.Append(FormatRelativeArea(data, offset, offset + 8, baseRow, baseColumn));
		builder.Append(':');
		builder.Append(FormatRelativeArea(data, offset + 4, offset + 10, baseRow, baseColumn));
		return builder.ToString();
	}

	private string FormatCellRef(byte[] data, int offset, int baseRow, int baseColumn)
	{
		// The row is 4 bytes and the column field 2 bytes, whose second byte also carries the
		// absolute flags. Relative parts subtract the base cell, and a zero offset is left out, so
		// the base cell itself prints as RC.
		int row = BitConverter.ToInt32(data, offset);
		int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 4);
		byte flags = data[offset + 5];
		bool columnAbsolute = (flags & 0x40) == 0;
		bool rowAbsolute = (flags & 0x80) == 0;
		StringBuilder builder = new StringBuilder();
		builder.Append('R');
		if (rowAbsolute)
		{
			builder.Append(row + 1);
		}
		else if (row - baseRow != 0)
		{
			builder.Append('[');
			builder.Append(row - baseRow);
			builder.Append(']');
		}
		builder.Append('C');
		if (columnAbsolute)
		{
			builder.Append(column + 1);
		}
		else if (column - baseColumn != 0)
		{
			builder.Append('[');
			builder.Append(column - baseColumn);
			builder.Append(']');
		}
		return builder.ToString();
	}

	private void InsertRepeatedRuns(byte[] data, int offset, ArrayList positions)
	{
		int quoteKey = 15;
		// The byte at offset is one more than the number of recorded entries to join; for 3, the
		// last two entries are joined.
		int count = data[offset] - 1;
		// Puts a comma at each of those entries except the earliest, working from the newest back
		// so each earlier insertion lands before text already handled.
		for (int index = 1; index < count; index++)
		{
			int separator = (int)positions[positions.Count - index];
			output.Insert(separator, ',');
		}
		int first = positions.Count - count;
		int start;
		// With nothing to join, the wrapper starts at the end of output, and that position is
		// recorded.
		if (first >= positions.Count)
		{
			start = output.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[first];
		}
		output.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
		if (data[offset] - 1 > 0)
		{
			// Drops the joined entries, so the combined text is no longer listed by its parts; the
			// new start entry remains only when nothing was joined.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", quoteKey));
	}
}
