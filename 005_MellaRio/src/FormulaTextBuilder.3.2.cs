/*
 * Renders binary formula data as text, appending to the shared formulaText builder and advancing
 * the shared readOffset cursor as values are consumed. The positions list holds formulaText
 * offsets where earlier pieces begin. SkipToRecordEnd and the Apply methods later insert brackets,
 * commas or a name prefix at those offsets and drop the entries they merge. The reference readers
 * decode row, column and relative-flag bytes into reference text, wrapping shifted values around
 * the sheet limits.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaTextBuilder
{
	/// <summary>
	/// Emits an array literal with commas between columns and semicolons between rows, reading from
	/// readOffset. Each entry begins with a type byte. Types 0, 1, 4 and 16 always take 9 bytes.
	/// </summary>
	private void ParseRecordBlock(byte[] data, ArrayList positions)
	{
		// Records where '{' starts, so later code can insert text in front of this array.
		positions.Add(formulaText.Length);
		formulaText.Append('{');
		// Both sizes are stored minus one: a column byte of 2 and a row word of 1 give 3 columns
		// by 2 rows, such as {1,2,3;4,5,6}.
		int columnCount = data[readOffset] + 1;
		readOffset++;
		int rowCount = BitConverter.ToUInt16(data, readOffset) + 1;
		readOffset += 2;
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				bool isLast = column == columnCount - 1;
				byte valueType = data[readOffset];
				switch (valueType)
				{
				case 0:
					// An empty entry writes nothing but still gets its separating comma.
					readOffset += 9;
					if (!isLast)
					{
						formulaText.Append(',');
					}
					break;
				case 1:
					readOffset++;
					// Invariant culture keeps '.' as the decimal mark, so a comma can only be a
					// separator.
					formulaText.Append(BitConverter.ToDouble(data, readOffset).ToString(System.Globalization.CultureInfo.InvariantCulture));
					readOffset += 8;
					if (!isLast)
					{
						formulaText.Append(',');
					}
					break;
				case 2:
					readOffset++;
					// Layout after the type byte: a 16-bit character count, a flag byte, then the
					// characters; this skips 3 header bytes even when the count is zero.
					int length = BitConverter.ToUInt16(data, readOffset);
					formulaText.Append("$");
					if (length == 0)
					{
						readOffset += 3;
					}
					else
					{
						string text;
						// A nonzero flag means two bytes per character (count 4 takes 8 bytes);
						// otherwise ISO-8859-1, one byte each.
						if (data[readOffset + 2] != 0)
						{
							text = Encoding.Unicode.GetString(data, readOffset + 3, length * 2);
							readOffset += 3 + length * 2;
						}
						else
						{
							text = Encoding.GetEncoding(28591).GetString(data, readOffset + 3, length);
							readOffset += 3 + length;
						}
						if (!string.IsNullOrEmpty(text))
						{
							text = text.Replace("", "");
						}
						formulaText.Append(text);
					}
					formulaText.Append("");
					if (!isLast)
					{
						formulaText.Append(',');
					}
					break;
				case 3:
					break;
				case 4:
					StringBuilder stringBuilder = formulaText;
					string boolText;
					if (data[readOffset + 1] == 1)
					{
						boolText = "";
					}
					else
					{
						boolText = "";
					}
					stringBuilder.Append(boolText);
					if (!isLast)
					{
						formulaText.Append(',');
					}
					readOffset += 9;
					break;
				default:
					if (valueType == 16)
					{
						// The byte after the type is turned into text by
						// RecordCodeLookup.ByteToRecordName.
						formulaText.Append(RecordCodeLookup.ByteToRecordName(data[readOffset + 1]));
						if (!isLast)
						{
							formulaText.Append(',');
						}
						readOffset += 9;
					}
					break;
				}
			}
			if (row != rowCount - 1)
			{
				formulaText.Append(';');
			}
		}
		formulaText.Append('}');
	}

	/// <summary>
	/// Returns the offset after the record at offset. Only type 16 changes formulaText, wrapping
	/// everything from the last recorded position in square brackets.
	/// </summary>
	private int SkipToRecordEnd(byte[] data, int offset, ArrayList positions)
	{
		byte recordType = data[offset];
		if (recordType == 4)
		{
			// For type 4 the length is read 3 bytes in and added to that spot: offset 10 with
			// length 5 returns 18.
			offset += 3;
			int length = BitConverter.ToUInt16(data, offset);
			offset += length;
			return offset;
		}
		if (recordType == 16)
		{
			int position = (int)positions[positions.Count - 1];
			formulaText.Insert(position, "[");
			formulaText.Append("]");
			offset += 3;
			return offset;
		}
		offset += 3;
		return offset;
	}

	/// <summary>
	/// Reads an 8-byte range: first row, last row, first column and its flag byte, last column and
	/// its flag byte. Flag 0x80 marks the row relative and 0x40 the column; only relative parts
	/// take the shift, and only when applyShift is set.
	/// </summary>
	private string ReadCellReference(byte[] data, int offset, int rowShift, int columnShift, bool applyShift)
	{
		ushort firstRow = BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		int shiftedRow;
		// Shifts past the limit wrap around: row 65530 plus 10 gives 4, column 250 plus 10 gives
		// 4.
		if (firstRow + rowShift <= 65535)
		{
			shiftedRow = firstRow + rowShift;
		}
		else
		{
			shiftedRow = firstRow + rowShift - 65535 - 1;
		}
		int shiftedColumn;
		if (firstColumn + columnShift <= 255)
		{
			shiftedColumn = firstColumn + columnShift;
		}
		else
		{
			shiftedColumn = firstColumn + columnShift - 255 - 1;
		}
		StringBuilder stringBuilder = new StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		if ((data[offset + 5] & 0x80) != 0)
		{
			firstRowAbsolute = false;
			if (applyShift)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 0x40) != 0)
		{
			firstColumnAbsolute = false;
			if (applyShift)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		ushort lastRow = BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		if (lastRow + rowShift <= 65535)
		{
			shiftedRow = lastRow + rowShift;
		}
		else
		{
			shiftedRow = lastRow + rowShift - 65535 - 1;
		}
		if (lastColumn + columnShift <= 255)
		{
			shiftedColumn = lastColumn + columnShift;
		}
		else
		{
			shiftedColumn = lastColumn + columnShift - 255 - 1;
		}
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((data[offset + 7] & 0x80) != 0)
		{
			lastRowAbsolute = false;
			if (applyShift)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 0x40) != 0)
		{
			lastColumnAbsolute = false;
			if (applyShift)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}
		// Rows 0 through 65535 span every row, so only the columns are written.
		if (firstRow == 0 && lastRow == 65535)
		{
			if (firstColumnAbsolute)
			{
				stringBuilder.Append("$");
			}
			stringBuilder.Append(DateConverter.avfu(firstColumn));
			stringBuilder.Append(':');
			if (lastColumnAbsolute)
			{
				stringBuilder.Append("$");
			}
			stringBuilder.Append(DateConverter.avfu(lastColumn));
			return stringBuilder.ToString();
		}
		// Columns 0 through 255 span every column, so only the one-based rows are written.
		if (firstColumn == 0 && lastColumn == 255)
		{
			if (firstRowAbsolute)
			{
				stringBuilder.Append("$");
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(':');
			if (lastRowAbsolute)
			{
				stringBuilder.Append("$");
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		if (firstColumnAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(DateConverter.avfu(firstColumn));
		if (firstRowAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(firstRow + 1);
		stringBuilder.Append(':');
		if (lastColumnAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(DateConverter.avfu(lastColumn));
		if (lastRowAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads a 4-byte cell: row word, column byte, flag byte. Relative parts always use the shifted
	/// value and get no '$'; absolute parts keep the stored value behind '$'.
	/// </summary>
	private string ReadAreaReference(byte[] data, int offset, int rowShift, int columnShift)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow;
		if (row + rowShift <= 65535)
		{
			shiftedRow = row + rowShift;
		}
		else
		{
			shiftedRow = row + rowShift - 65535 - 1;
		}
		int shiftedColumn;
		if (column + columnShift <= 255)
		{
			shiftedColumn = column + columnShift;
		}
		else
		{
			shiftedColumn = column + columnShift - 255 - 1;
		}
		byte flags = data[offset + 3];
		StringBuilder stringBuilder = new StringBuilder();
		if ((flags & 0x40) != 0)
		{
			stringBuilder.Append(DateConverter.avfu(shiftedColumn));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(DateConverter.avfu(column));
		}
		if ((flags & 0x80) != 0)
		{
			stringBuilder.Append(DateConverter.avft(shiftedRow));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(DateConverter.avft(row));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Decodes the same 4-byte layout without any shift and passes the absolute flags to
	/// NameValidator2.bbjf.
	/// </summary>
	private string ReadFlaggedReference(byte[] data, int offset)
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
		return NameValidator2.bbjf(row, column, rowAbsolute, columnAbsolute);
	}

	/// <summary>
	/// With n in the count byte, this puts commas before the last n-2 recorded pieces, '[' before
	/// the piece n-1 from the end, and ']' at the end. It keeps only the first recorded positions.
	/// Working from the latest position back leaves earlier offsets valid: positions [5,12,20] with
	/// n=3 get ',' at 20 and '[' at 12, leaving [5].
	/// </summary>
	private void ApplyRowRanges(byte[] data, int offset, ArrayList positions)
	{
		int count = data[offset] - 1;
		for (int i = 1; i < count; i++)
		{
			int position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}
		int index = positions.Count - count;
		int insertAt;
		if (index >= positions.Count)
		{
			insertAt = formulaText.Length;
		}
		else
		{
			insertAt = (int)positions[index];
		}
		formulaText.Insert(insertAt, "[");
		if (data[offset] - 1 > 0)
		{
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaText.Append("]");
	}

	/// <summary>
	/// Works like ApplyRowRanges but puts name plus '[' in front of the merged pieces and adds no
	/// closing bracket. Positions [4,9] with count 2 insert ',' at 9 and the name at 4, leaving
	/// [4], which now marks where the name starts.
	/// </summary>
	private void ApplyStringRanges(string name, int count, ArrayList positions)
	{
		for (int i = 1; i < count; i++)
		{
			int position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}
		int index = positions.Count - count;
		int insertAt;
		if (index >= positions.Count)
		{
			insertAt = formulaText.Length;
			positions.Add(insertAt);
		}
		else
		{
			insertAt = (int)positions[index];
		}
		formulaText.Insert(insertAt, name + "[");
		if (count - 1 > 0)
		{
			positions.RemoveRange(positions.Count - count + 1, count - 1);
		}
	}
}
