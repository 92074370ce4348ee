/*
 * Converts pieces of a binary formula token stream into formula text, all written to the shared
 * StringBuilder formulaText. The positions list holds the start index in formulaText of each
 * pending operand, so function writers can later insert commas and a name before those operands
 * and then drop their entries. ReadArrayConstant reads from the shared cursor extraCountB and
 * leaves it just past the constant. The reference readers turn row and column fields plus flag
 * bits into A1-style text. Relative fields are shifted and wrap past 65535 rows or 255 columns.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder2
{
	private void ReadArrayConstant(byte[] data, ArrayList positions)
	{
		// Records where the constant starts, so a later function writer can treat the whole
		// constant as one operand.
		positions.Add(formulaText.Length);
		formulaText.Append("{");
		// Both dimensions are stored minus one: one byte for columns, then a 16-bit row count, so
		// a 2x2 array reads as bytes 1 and 1,0 and renders as {1,2;3,4}.
		int columnCount = data[extraCountB] + 1;
		extraCountB++;
		int rowCount = BitConverter.ToUInt16(data, extraCountB) + 1;
		extraCountB += 2;
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < columnCount; j++)
			{
				string text = null;
				int length = 0;
				// Each element begins with a type byte, and the fixed-size kinds take 9 bytes
				// including that byte.
				switch (data[extraCountB])
				{
				case 0:
					extraCountB += 9;
					if (j != columnCount - 1)
					{
						formulaText.Append(",");
					}
					break;
				case 1:
					extraCountB++;
					formulaText.Append(BitConverter.ToDouble(data, extraCountB).ToString(System.Globalization.CultureInfo.InvariantCulture));
					extraCountB += 8;
					if (j != columnCount - 1)
					{
						formulaText.Append(",");
					}
					break;
				case 2:
					extraCountB++;
					// String layout after the type byte is a 16-bit character count, a flag byte
					// where 0 means one byte per character and anything else means UTF-16, then
					// the characters.
					length = BitConverter.ToUInt16(data, extraCountB);
					formulaText.Append("\"");
					if (length == 0)
					{
						// An empty string has no character bytes, so only the count and flag byte
						// are skipped, giving "".
						extraCountB += 3;
					}
					else
					{
						if (data[extraCountB + 2] == 0)
						{
							text = Encoding.GetEncoding(28591).GetString(data, extraCountB + 3, length);
							extraCountB += 3 + length;
						}
						else
						{
							text = Encoding.Unicode.GetString(data, extraCountB + 3, length * 2);
							extraCountB += 3 + length * 2;
						}
						if (text != null && text != "")
						{
							// Embedded quotes are doubled so the quoted text stays valid, turning
							// a"b into "a""b".
							text = text.Replace("\"", "\"\"");
						}
						formulaText.Append(text);
					}
					formulaText.Append("\"");
					if (j != columnCount - 1)
					{
						formulaText.Append(",");
					}
					break;
				case 4:
					if (data[extraCountB + 1] == 1)
					{
						formulaText.Append("TRUE");
					}
					else
					{
						formulaText.Append("FALSE");
					}
					if (j != columnCount - 1)
					{
						formulaText.Append(",");
					}
					extraCountB += 9;
					break;
				case 16:
					formulaText.Append(ByteTextFormatter.vxk(data[extraCountB + 1]));
					if (j != columnCount - 1)
					{
						formulaText.Append(",");
					}
					extraCountB += 9;
					break;
				}
			}
			if (i != rowCount - 1)
			{
				formulaText.Append(';');
			}
		}
		formulaText.Append('}');
	}

	/// <summary>
	/// Returns the offset just after the token at offset, changing the text only for kind 16.
	/// </summary>
	private int ReadAreaList(byte[] data, int offset, ArrayList positions)
	{
		byte kind = data[offset];
		if (kind == 4)
		{
			offset += 3;
			// For kind 4 a 16-bit value three bytes in decides how far the cursor moves.
			int length = BitConverter.ToUInt16(data, offset);
			offset += length;
			return offset;
		}
		if (kind == 16)
		{
			// Kind 16 wraps the most recent operand in SUM(...): the prefix goes at its recorded
			// start and the parenthesis at the end.
			int start = (int)positions[positions.Count - 1];
			formulaText.Insert(start, "SUM(");
			formulaText.Append(")");
			offset += 3;
			return offset;
		}
		offset += 3;
		return offset;
	}

	/// <summary>
	/// Reads an area as first row, last row, first column with flags, last column with flags. Row
	/// and column offsets apply only when relative is true and the field's relative bit is set.
	/// </summary>
	private string ReadReference(byte[] data, int offset, int rowOffset, int columnOffset, bool relative)
	{
		ushort firstRow = BitConverter.ToUInt16(data, offset);
		byte firstColumn = data[offset + 4];
		int shiftedRow;
		// Wraps around 65536 rows, so row 65530 with offset 10 gives 65540 - 65536 = 4.
		if (firstRow + rowOffset > 65535)
		{
			shiftedRow = firstRow + rowOffset - 65535 - 1;
		}
		else
		{
			shiftedRow = firstRow + rowOffset;
		}
		int shiftedColumn;
		// Wraps around 256 columns, so column 250 with offset 10 gives 4.
		if (firstColumn + columnOffset > 255)
		{
			shiftedColumn = firstColumn + columnOffset - 255 - 1;
		}
		else
		{
			shiftedColumn = firstColumn + columnOffset;
		}
		StringBuilder text = new StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		// Bit 128 of the flag byte marks the row relative, and bit 64 marks the column relative.
		if ((data[offset + 5] & 128) != 0)
		{
			firstRowAbsolute = false;
			if (relative)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 5] & 64) != 0)
		{
			firstColumnAbsolute = false;
			if (relative)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		ushort lastRow = BitConverter.ToUInt16(data, offset + 2);
		byte lastColumn = data[offset + 6];
		if (lastRow + rowOffset > 65535)
		{
			shiftedRow = lastRow + rowOffset - 65535 - 1;
		}
		else
		{
			shiftedRow = lastRow + rowOffset;
		}
		if (lastColumn + columnOffset > 255)
		{
			shiftedColumn = lastColumn + columnOffset - 255 - 1;
		}
		else
		{
			shiftedColumn = lastColumn + columnOffset;
		}
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((data[offset + 7] & 128) != 0)
		{
			lastRowAbsolute = false;
			if (relative)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((data[offset + 7] & 64) != 0)
		{
			lastColumnAbsolute = false;
			if (relative)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}
		// An area spanning rows 0 to 65535 is a whole-column range such as $A:C, with no row
		// numbers.
		if (firstRow == 0 && lastRow == 65535)
		{
			if (firstColumnAbsolute)
			{
				text.Append("$");
			}
			text.Append(AddressFormatter.ColumnIndexToLetters((int)firstColumn));
			text.Append(':');
			if (lastColumnAbsolute)
			{
				text.Append("$");
			}
			text.Append(AddressFormatter.ColumnIndexToLetters((int)lastColumn));
			return text.ToString();
		}
		// An area spanning columns 0 to 255 is a whole-row range such as 1:3.
		if (firstColumn == 0 && lastColumn == 255)
		{
			if (firstRowAbsolute)
			{
				text.Append("$");
			}
			text.Append(firstRow + 1);
			text.Append(':');
			if (lastRowAbsolute)
			{
				text.Append("$");
			}
			text.Append(lastRow + 1);
			return text.ToString();
		}
		if (firstColumnAbsolute)
		{
			text.Append('$');
		}
		text.Append(AddressFormatter.ColumnIndexToLetters((int)firstColumn));
		if (firstRowAbsolute)
		{
			text.Append('$');
		}
		text.Append(firstRow + 1);
		text.Append(':');
		if (lastColumnAbsolute)
		{
			text.Append('$');
		}
		text.Append(AddressFormatter.ColumnIndexToLetters((int)lastColumn));
		if (lastRowAbsolute)
		{
			text.Append('$');
		}
		text.Append(lastRow + 1);
		return text.ToString();
	}

	/// <summary>
	/// Despite the name, reads a single cell: 16-bit row, column byte, flag byte. Relative fields
	/// always use the shifted value and absolute fields keep the stored one.
	/// </summary>
	private string ReadAreaReference(byte[] data, int offset, int rowOffset, int columnOffset)
	{
		ushort row = BitConverter.ToUInt16(data, offset);
		byte column = data[offset + 2];
		int shiftedRow;
		if (row + rowOffset > 65535)
		{
			shiftedRow = row + rowOffset - 65535 - 1;
		}
		else
		{
			shiftedRow = row + rowOffset;
		}
		int shiftedColumn;
		if (column + columnOffset > 255)
		{
			shiftedColumn = column + columnOffset - 255 - 1;
		}
		else
		{
			shiftedColumn = column + columnOffset;
		}
		byte flags = data[offset + 3];
		StringBuilder text = new StringBuilder();
		if ((flags & 64) != 0)
		{
			text.Append(AddressFormatter.ColumnIndexToLetters(shiftedColumn));
		}
		else
		{
			text.Append('$');
			text.Append(AddressFormatter.ColumnIndexToLetters((int)column));
		}
		if ((flags & 128) != 0)
		{
			text.Append(AddressFormatter.ToOneBasedString(shiftedRow));
		}
		else
		{
			text.Append('$');
			text.Append(AddressFormatter.ToOneBasedString((int)row));
		}
		return text.ToString();
	}

	/// <summary>
	/// Same layout as ReadAreaReference but with no shifting; the two absolute flags pass to
	/// AreaFormatter.ayhd.
	/// </summary>
	private string ReadCellReference(byte[] data, int offset)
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
		return AreaFormatter.ayhd(row, column, rowAbsolute, columnAbsolute);
	}

	private void WriteTokenList(byte[] data, int offset, ArrayList positions)
	{
		// The count byte is one more than the number of operands used.
		int argumentCount = data[offset] - 1;
		int position = 0;
		// Commas go in front of each operand but the first, working back from the newest, so later
		// inserts never move starts that are still to be used.
		for (int i = 1; i < argumentCount; i++)
		{
			position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}
		int first = positions.Count - argumentCount;
		// With no operands the prefix goes at the current end of the text.
		if (first >= positions.Count)
		{
			position = formulaText.Length;
		}
		else
		{
			position = (int)positions[first];
		}
		formulaText.Insert(position, "EXP(");
		if (data[offset] - 1 > 0)
		{
			// Removes the entries for all the operands consumed by this call.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaText.Append("");
	}

	/// <summary>
	/// For operands "1","2","3" in text "123" with positions [0,1,2] and count 3, commas go at 2
	/// then 1 to give "1,2,3". The name is inserted at 0, and positions is trimmed to [0] so the
	/// call acts as one operand.
	/// </summary>
	private void WriteSeparatedList(string name, int count, ArrayList positions)
	{
		int position = 0;
		for (int i = 1; i < count; i++)
		{
			position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}
		int first = positions.Count - count;
		// With count 0 the name is placed at the end and its position is recorded, so the call
		// still counts as an operand.
		if (first >= positions.Count)
		{
			position = formulaText.Length;
			positions.Add(position);
		}
		else
		{
			position = (int)positions[first];
		}
		formulaText.Insert(position, name + "");
		if (count - 1 > 0)
		{
			positions.RemoveRange(positions.Count - count + 1, count - 1);
		}
	}
}
