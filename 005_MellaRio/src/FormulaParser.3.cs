/*
 * Rebuilds formula text from encoded token bytes by appending to the shared FormulaText builder
 * and advancing either ReadOffset or a position that is passed in and returned. The spaces list
 * holds offsets into FormulaText where earlier operands begin. ReadArrayConstant pushes an offset,
 * SkipRecordBlock reads the latest one, and the union and argument methods insert commas at
 * recorded offsets and then pop them. The cell and range readers shift relative rows and columns
 * by the given deltas, wrapping around, and mark absolute parts.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
	private void ReadArrayConstant(byte[] buffer, ArrayList spaces)
	{
		int key = 15;
		// Records where the array starts, so that SkipRecordBlock with token 16 can insert text in
		// front of it later.
		spaces.Add(this.FormulaText.Length);
		this.FormulaText.Append('{');
		// Stored counts are one less than the real ones: a column byte of 2 and a row word of 1
		// give 3 columns by 2 rows.
		int num = (int)(buffer[this.ReadOffset] + 1);
		this.ReadOffset++;
		int num2 = (int)(BitConverter.ToUInt16(buffer, this.ReadOffset) + 1);
		this.ReadOffset += 2;
		for (int i = 0; i < num2; i++)
		{
			for (int j = 0; j < num; j++)
			{
				// Commas separate values within a row and semicolons separate rows, so a 2x2 array
				// reads {a,b;c,d}; isLast suppresses the trailing comma.
				bool isLast = j == num - 1;
				byte b = buffer[this.ReadOffset];
				switch (b)
				{
				// Emits no value but skips the type byte plus 8 data bytes, leaving an empty slot
				// between commas.
				case 0:
					this.ReadOffset += 9;
					if (!isLast)
					{
						this.FormulaText.Append(',');
					}
					break;
				case 1:
					this.ReadOffset++;
					// Invariant culture keeps '.' as the decimal separator whatever the machine
					// locale.
					this.FormulaText.Append(BitConverter.ToDouble(buffer, this.ReadOffset).ToString(System.Globalization.CultureInfo.InvariantCulture));
					this.ReadOffset += 8;
					if (!isLast)
					{
						this.FormulaText.Append(',');
					}
					break;
				case 2:
				{
					this.ReadOffset++;
					// The length counts characters, and the flag byte after it chooses 2 bytes per
					// character (UTF-16) or 1 (code page 28591); length 3 with flag 0 consumes 3+3
					// = 6 bytes.
					int stringLength = (int)BitConverter.ToUInt16(buffer, this.ReadOffset);
					this.FormulaText.Append(RecordTableEnumerator.b("\u8960", key));
					if (stringLength == 0)
					{
						// An empty string still skips the 2 length bytes and the flag byte.
						this.ReadOffset += 3;
					}
					else
					{
						string value = null;
						if (buffer[this.ReadOffset + 2] != 0)
						{
							value = Encoding.Unicode.GetString(buffer, this.ReadOffset + 3, stringLength * 2);
							this.ReadOffset += 3 + stringLength * 2;
						}
						else
						{
							value = Encoding.GetEncoding(28591).GetString(buffer, this.ReadOffset + 3, stringLength);
							this.ReadOffset += 3 + stringLength;
						}
						if (value != null && value != "")
						{
							value = value.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
						}
						this.FormulaText.Append(value);
					}
					this.FormulaText.Append(RecordTableEnumerator.b("", key));
					if (!isLast)
					{
						this.FormulaText.Append(',');
					}
					break;
				}
				case 3:
					break;
				case 4:
				{
					StringBuilder stringBuilder = this.FormulaText;
					// The byte after the type chooses between two literals; the value 1 selects
					// the first.
					string value = (buffer[this.ReadOffset + 1] == 1) ? RecordTableEnumerator.b("\u8960墜㑞", key) : RecordTableEnumerator.b("", key);
					stringBuilder.Append(value);
					if (!isLast)
					{
						this.FormulaText.Append(',');
					}
					// Like types 0 and 16, this entry takes 9 bytes: the type byte plus 8.
					this.ReadOffset += 9;
					break;
				}
				default:
					if (b == 16)
					{
						this.FormulaText.Append(ValueConverter.xmd(buffer[this.ReadOffset + 1]));
						if (!isLast)
						{
							this.FormulaText.Append(',');
						}
						this.ReadOffset += 9;
					}
					break;
				}
			}
			if (i != num2 - 1)
			{
				this.FormulaText.Append(';');
			}
		}
		this.FormulaText.Append('}');
	}

	/// <summary>
	/// Returns the position after the token's block: type 4 moves 3 bytes and then by the 16-bit
	/// value found there, and every other type moves 3.
	/// </summary>
	private int SkipRecordBlock(byte[] buffer, int position, ArrayList spaces)
	{
		int num = 15;
		byte tokenType = buffer[position];
		if (tokenType == 4)
		{
			position += 3;
			int num2 = (int)BitConverter.ToUInt16(buffer, position);
			position += num2;
		}
		else if (tokenType != 16)
		{
			position += 3;
		}
		else
		{
			// Reads the latest recorded offset without removing it, so spaces must not be empty
			// here.
			int num3 = (int)spaces[spaces.Count - 1];
			this.FormulaText.Insert(num3, RecordTableEnumerator.b("\u8967墙㠢", num));
			this.FormulaText.Append(RecordTableEnumerator.b("\u8960", num));
			position += 3;
		}
		return position;
	}

	/// <summary>
	/// Range layout: first row at +0, last row at +2, first column at +4 with its flags at +5, last
	/// column at +6 with its flags at +7; flag bit 128 marks the row as relative and bit 64 the
	/// column.
	/// </summary>
	private string ReadCellRangeText(byte[] buffer, int position, int rowDelta, int columnDelta, bool isRel)
	{
		int num = 16;
		ushort firstRow = BitConverter.ToUInt16(buffer, position);
		byte firstColumn = buffer[position + 4];
		// Rows wrap modulo 65536 and columns modulo 256: row 65530 plus delta 10 gives 4, and
		// column 250 plus 10 gives 4.
		int shiftedRow = (firstRow + rowDelta <= 65535) ? (firstRow + rowDelta) : (firstRow + rowDelta - 65535 - 1);
		int shiftedColumn = (firstColumn + columnDelta <= 255) ? (firstColumn + columnDelta) : (firstColumn + columnDelta - 255 - 1);
		StringBuilder stringBuilder = new StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		if ((buffer[position + 5] & 128) != 0)
		{
			firstRowAbsolute = false;
			// The shifted value replaces the stored one only when isRel is set and this part is
			// relative.
			if (isRel)
			{
				firstRow = (ushort)shiftedRow;
			}
		}
		if ((buffer[position + 5] & 64) != 0)
		{
			firstColumnAbsolute = false;
			if (isRel)
			{
				firstColumn = (byte)shiftedColumn;
			}
		}
		ushort lastRow = BitConverter.ToUInt16(buffer, position + 2);
		byte lastColumn = buffer[position + 6];
		shiftedRow = (lastRow + rowDelta <= 65535) ? (lastRow + rowDelta) : (lastRow + rowDelta - 65535 - 1);
		shiftedColumn = (lastColumn + columnDelta <= 255) ? (lastColumn + columnDelta) : (lastColumn + columnDelta - 255 - 1);
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((buffer[position + 7] & 128) != 0)
		{
			lastRowAbsolute = false;
			if (isRel)
			{
				lastRow = (ushort)shiftedRow;
			}
		}
		if ((buffer[position + 7] & 64) != 0)
		{
			lastColumnAbsolute = false;
			if (isRel)
			{
				lastColumn = (byte)shiftedColumn;
			}
		}
		// Rows 0 to 65535 cover whole columns, so only the columns are written.
		if (firstRow == 0 && lastRow == 65535)
		{
			if (firstColumnAbsolute)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", num));
			}
			stringBuilder.Append(DateConverter3.atxu((int)firstColumn));
			stringBuilder.Append(':');
			if (lastColumnAbsolute)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", num));
			}
			stringBuilder.Append(DateConverter3.atxu((int)lastColumn));
			return stringBuilder.ToString();
		}
		// Columns 0 to 255 cover whole rows, written 1-based: stored rows 4 and 6 give 5:7.
		if (firstColumn == 0 && lastColumn == 255)
		{
			if (firstRowAbsolute)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", num));
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(':');
			if (lastRowAbsolute)
			{
				stringBuilder.Append(RecordTableEnumerator.b("", num));
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		// General form is column, row, ':', column, row, with '$' before each absolute part and
		// rows shown 1-based.
		if (firstColumnAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(DateConverter3.atxu((int)firstColumn));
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
		stringBuilder.Append(DateConverter3.atxu((int)lastColumn));
		if (lastRowAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Row word at +0, column byte at +2 and flags at +3; a relative part (bit 64 for the column,
	/// 128 for the row) uses the shifted value, and an absolute part gets '$' and the stored value.
	/// </summary>
	private string ReadCellAddressText(byte[] buffer, int position, int rowDelta, int columnDelta)
	{
		ushort num2 = BitConverter.ToUInt16(buffer, position);
		byte b = buffer[position + 2];
		int num3;
		// Uses the same wraparound as the range reader.
		if (num2 + rowDelta > 65535)
		{
			num3 = num2 + rowDelta - 65535 - 1;
		}
		else
		{
			num3 = num2 + rowDelta;
		}
		int num4;
		if ((int)b + columnDelta > 255)
		{
			num4 = (int)b + columnDelta - 255 - 1;
		}
		else
		{
			num4 = (int)b + columnDelta;
		}
		byte flags = buffer[position + 3];
		StringBuilder stringBuilder = new StringBuilder();
		if ((flags & 64) != 0)
		{
			stringBuilder.Append(DateConverter3.atxu(num4));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(DateConverter3.atxu((int)b));
		}
		if ((flags & 128) != 0)
		{
			stringBuilder.Append(DateConverter3.atxt(num3));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(DateConverter3.atxt((int)num2));
		}
		return stringBuilder.ToString();
	}

	private string ReadAreaText(byte[] buffer, int position)
	{
		ushort num = BitConverter.ToUInt16(buffer, position);
		byte b = buffer[position + 2];
		bool flag2 = true;
		bool flag3 = true;
		// Same layout as a single cell but with no shifting: bit 64 clears column-absolute and bit
		// 128 clears row-absolute.
		byte b2 = buffer[position + 3];
		if ((b2 & 64) != 0)
		{
			flag3 = false;
		}
		if ((b2 & 128) != 0)
		{
			flag2 = false;
		}
		return SpreadsheetMetrics.BuildAbsoluteAddress((int)num, (int)b, flag2, flag3);
	}

	private void ReadUnionOperands(byte[] buffer, int position, ArrayList spaces)
	{
		int key = 0;
		// The byte holds the operand count plus one; a byte of 4 joins the last 3 operands.
		int count = (int)buffer[position] - 1;
		int num3;
		// Works from the newest offset backwards, so each insertion only moves text after offsets
		// still to be used.
		for (int i = 1; i < count; i++)
		{
			num3 = (int)spaces[spaces.Count - i];
			this.FormulaText.Insert(num3, ',');
		}
		int num = spaces.Count - count;
		if (num >= spaces.Count)
		{
			num3 = this.FormulaText.Length;
		}
		else
		{
			num3 = (int)spaces[num];
		}
		// The opening text goes before the first joined operand, or at the end of the text when
		// the count is 0.
		this.FormulaText.Insert(num3, RecordTableEnumerator.b("\u8960", key));
		if ((int)buffer[position] - 1 > 0)
		{
			// All joined entries are popped, e.g. 3 for a byte of 4.
			spaces.RemoveRange(spaces.Count - (int)buffer[position] + 1, (int)buffer[position] - 1);
		}
		this.FormulaText.Append(RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Joins the last numRefs operands with commas and puts value plus opening text before the
	/// first; with offsets [0,5,9] and numRefs 3, commas go in at 9 then 5, value goes in at 0, and
	/// the list ends as [0].
	/// </summary>
	private void InsertArgumentSeparators(string value, int numRefs, ArrayList spaces)
	{
		int num = 16;
		int num3 = 0;
		for (int num4 = 1; num4 < numRefs; num4++)
		{
			num3 = (int)spaces[spaces.Count - num4];
			this.FormulaText.Insert(num3, ',');
		}
		int num5 = spaces.Count - numRefs;
		if (num5 >= spaces.Count)
		{
			num3 = this.FormulaText.Length;
			// With no operands, the end of the text is recorded as the new operand's start.
			spaces.Add(num3);
		}
		else
		{
			num3 = (int)spaces[num5];
		}
		this.FormulaText.Insert(num3, value + RecordTableEnumerator.b("\u8960", num));
		if (numRefs - 1 > 0)
		{
			// Keeps the first offset, so the whole call then counts as one operand for later
			// steps.
			spaces.RemoveRange(spaces.Count - numRefs + 1, numRefs - 1);
		}
	}
}
