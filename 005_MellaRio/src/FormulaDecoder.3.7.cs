internal partial class FormulaDecoder
{
	/// <summary>
	/// Turns an inline array constant into text of the form {a,b;c,d}. First it pushes the current
	/// output length onto A_1 so later steps can insert text in front of the array. It then reads a
	/// column count byte and a row count ushort, each stored one less than the real count. Cells in
	/// a row are joined with ',' and rows with ';'. For example, the bytes 1, 01 00 give 2 columns
	/// and 2 rows.
	/// </summary>
	private void ReadArrayConstant(byte[] A_0, System.Collections.ArrayList A_1)
	{
		int num = 7;
		A_1.Add(this.output.Length);
		this.output.Append('{');
		int i = (int)(A_0[this.position] + 1);
		this.position++;
		int num2 = (int)(System.BitConverter.ToUInt16(A_0, this.position) + 1);
		this.position += 2;
		for (int j = 0; j < num2; j++)
		{
			for (int k = 0; k < i; k++)
			{
				// No comma follows the last cell of a row, so the ';' between rows lands directly
				// after it.
				bool last = k == i - 1;
				byte b = A_0[this.position];
				switch (b)
				{
				case 0:
					// This cell type writes no text and only steps over its type byte and eight
					// data bytes, so two such cells in a row leave ",," in the output.
					this.position += 9;
					if (!last)
					{
						this.output.Append(',');
					}
					break;
				case 1:
					this.position++;
					// The invariant culture keeps '.' as the decimal mark, so ',' and ';' stay
					// free to act as separators.
					this.output.Append(System.BitConverter.ToDouble(A_0, this.position).ToString(System.Globalization.CultureInfo.InvariantCulture));
					this.position += 8;
					if (!last)
					{
						this.output.Append(',');
					}
					break;
				case 2:
				{
					this.position++;
					// The two bytes are the character count. The byte after them is a flag that
					// picks the encoding of the characters that follow.
					int num3 = (int)System.BitConverter.ToUInt16(A_0, this.position);
					this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⨇", num));
					if (num3 == 0)
					{
						// An empty string still uses its two length bytes and its flag byte, so
						// three bytes are skipped.
						this.position += 3;
					}
					else
					{
						string text;
						if (A_0[this.position + 2] != 0)
						{
							// When the flag is nonzero, the text is UTF-16 at two bytes per
							// character, so a count of 3 uses 6 bytes.
							text = System.Text.Encoding.Unicode.GetString(A_0, this.position + 3, num3 * 2);
							this.position += 3 + num3 * 2;
						}
						else
						{
							// When the flag is zero, the text is single-byte code page 28591, so a
							// count of 3 uses 3 bytes.
							text = System.Text.Encoding.GetEncoding(28591).GetString(A_0, this.position + 3, num3);
							this.position += 3 + num3;
						}
						// Before the text is added, every occurrence of the string written on each
						// side of it is replaced by the second string.
						string value = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⨇", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⨇⠉", num));
						this.output.Append(value);
					}
					this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⨇", num));
					if (!last)
					{
						this.output.Append(',');
					}
					break;
				}
				case 4:
					// A value of 1 in the byte after the type selects the first of the two
					// strings. Any other value selects the second.
					if (A_0[this.position + 1] == 1)
					{
						this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("將堉夋䬍", num));
					}
					else
					{
						this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("万䬉䀋崍唏", num));
					}
					if (!last)
					{
						this.output.Append(',');
					}
					this.position += 9;
					break;
				case 16:
					// The error code is the byte after the type. Like the other fixed cells, this
					// cell takes nine bytes in total.
					this.output.Append(ByteToChar.xmt(A_0[this.position + 1]));
					if (!last)
					{
						this.output.Append(',');
					}
					this.position += 9;
					break;
				}
			}
			if (j != num2 - 1)
			{
				this.output.Append(';');
			}
		}
		this.output.Append('}');
	}

	private int ResolveSharedRefs(byte[] A_0, int A_1, System.Collections.ArrayList A_2)
	{
		// Reads the token type at offset A_1 and returns the offset after it. Type 4 skips three
		// bytes and then the ushort count read at that point. Type 16 also wraps text: it inserts
		// text at the most recently recorded start position in A_2 and appends text at the end.
		byte b = A_0[A_1];
		if (b == 4)
		{
			// The count read here is added to the offset that points at the count itself.
			A_1 += 3;
			int num = (int)System.BitConverter.ToUInt16(A_0, A_1);
			A_1 += num;
		}
		else if (b == 16)
		{
			int index = (int)A_2[A_2.Count - 1];
			this.output.Insert(index, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("嘄分䐈⌊", 4));
			this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ⰴ", 4));
			A_1 += 3;
		}
		else
		{
			A_1 += 3;
		}
		return A_1;
	}

	/// <summary>
	/// Formats an area from rows at A_1 and A_1+2, columns at A_1+4 and A_1+6, and flag bytes at
	/// A_1+5 and A_1+7. In each flag byte, bit 128 marks the row as relative and bit 64 marks the
	/// column as relative. When A_4 is true, the relative parts are shifted by A_2 rows and A_3
	/// columns.
	/// </summary>
	private string ReadCellReference(byte[] A_0, int A_1, int A_2, int A_3, bool A_4)
	{
		int num = 9;
		ushort firstRow = System.BitConverter.ToUInt16(A_0, A_1);
		byte firstColumn = A_0[A_1 + 4];
		// A sum above 65535 wraps by subtracting 65536, so row 65530 plus 10 becomes 4. Columns
		// wrap the same way above 255, so column 250 plus 10 becomes 4.
		int rowOffset = ((int)firstRow + A_2 <= 65535) ? ((int)firstRow + A_2) : ((int)firstRow + A_2 - 65535 - 1);
		int columnOffset = ((int)firstColumn + A_3 <= 255) ? ((int)firstColumn + A_3) : ((int)firstColumn + A_3 - 255 - 1);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		bool firstRowAbsolute = true;
		bool firstColumnAbsolute = true;
		if ((A_0[A_1 + 5] & 128) != 0)
		{
			firstRowAbsolute = false;
			if (A_4)
			{
				firstRow = (ushort)rowOffset;
			}
		}
		if ((A_0[A_1 + 5] & 64) != 0)
		{
			firstColumnAbsolute = false;
			if (A_4)
			{
				firstColumn = (byte)columnOffset;
			}
		}
		ushort lastRow = System.BitConverter.ToUInt16(A_0, A_1 + 2);
		byte lastColumn = A_0[A_1 + 6];
		rowOffset = ((int)lastRow + A_2 <= 65535) ? ((int)lastRow + A_2) : ((int)lastRow + A_2 - 65535 - 1);
		columnOffset = ((int)lastColumn + A_3 <= 255) ? ((int)lastColumn + A_3) : ((int)lastColumn + A_3 - 255 - 1);
		bool lastRowAbsolute = true;
		bool lastColumnAbsolute = true;
		if ((A_0[A_1 + 7] & 128) != 0)
		{
			lastRowAbsolute = false;
			if (A_4)
			{
				lastRow = (ushort)rowOffset;
			}
		}
		if ((A_0[A_1 + 7] & 64) != 0)
		{
			lastColumnAbsolute = false;
			if (A_4)
			{
				lastColumn = (byte)columnOffset;
			}
		}
		// Rows 0 through 65535 are written as a columns-only range. This test is made after any
		// shift.
		if (firstRow == 0 && lastRow == 65535)
		{
			if (firstColumnAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸉", num));
			}
			stringBuilder.Append(AddressFormatter.atyj((int)firstColumn));
			stringBuilder.Append(':');
			if (lastColumnAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸉", num));
			}
			stringBuilder.Append(AddressFormatter.atyj((int)lastColumn));
			return stringBuilder.ToString();
		}
		// Columns 0 through 255 are written as a rows-only range. Rows are shown 1-based, so
		// stored row 0 prints as 1.
		if (firstColumn == 0 && lastColumn == 255)
		{
			if (firstRowAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸉", num));
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(':');
			if (lastRowAbsolute)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸉", num));
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		if (firstColumnAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(AddressFormatter.atyj((int)firstColumn));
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
		stringBuilder.Append(AddressFormatter.atyj((int)lastColumn));
		if (lastRowAbsolute)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Formats one cell whose row is at A_1, column at A_1+2 and flags at A_1+3. Unlike
	/// ReadCellReference, any part whose relative bit is set is always shifted with the same wrap
	/// rules. A part whose bit is clear keeps its stored value and is prefixed with '$'.
	/// </summary>
	private string ReadRelativeRef(byte[] A_0, int A_1, int A_2, int A_3)
	{
		ushort num = System.BitConverter.ToUInt16(A_0, A_1);
		byte b = A_0[A_1 + 2];
		int num3;
		if ((int)num + A_2 <= 65535)
		{
			num3 = (int)num + A_2;
		}
		else
		{
			num3 = (int)num + A_2 - 65535 - 1;
		}
		int num4;
		if ((int)b + A_3 <= 255)
		{
			num4 = (int)b + A_3;
		}
		else
		{
			num4 = (int)b + A_3 - 255 - 1;
		}
		int num2 = (int)A_0[A_1 + 3];
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if ((num2 & 64) != 0)
		{
			stringBuilder.Append(AddressFormatter.atyj(num4));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(AddressFormatter.atyj((int)b));
		}
		if ((num2 & 128) != 0)
		{
			stringBuilder.Append(AddressFormatter.atyi(num3));
		}
		else
		{
			stringBuilder.Append('$');
			stringBuilder.Append(AddressFormatter.atyi((int)num));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads the same row, column and flag layout as ReadRelativeRef without any shift. Each flag
	/// passed on is true when its relative bit is clear: flag for the row (bit 128) and flag2 for
	/// the column (bit 64).
	/// </summary>
	private string ReadCellAddress(byte[] A_0, int A_1)
	{
		ushort num = System.BitConverter.ToUInt16(A_0, A_1);
		byte col = A_0[A_1 + 2];
		bool flag = true;
		bool flag2 = true;
		byte b = A_0[A_1 + 3];
		if ((b & 128) != 0)
		{
			flag = false;
		}
		if ((b & 64) != 0)
		{
			flag2 = false;
		}
		return NameValidator.azzu((int)num, (int)col, flag, flag2);
	}

	/// <summary>
	/// A_0[A_1] holds a count, and the last count minus one positions in A_2 are taken as operands.
	/// For a count of 4, commas go in at the last two positions, text goes in at the third-last,
	/// and all three entries are then removed. Inserting from the newest position backward keeps
	/// the older positions from being shifted.
	/// </summary>
	private void InsertRangeSeparators(byte[] A_0, int A_1, System.Collections.ArrayList A_2)
	{
		int num = 8;
		int num2 = A_0[A_1] - 1;
		for (int i = 1; i < num2; i++)
		{
			int index = (int)A_2[A_2.Count - i];
			this.output.Insert(index, ',');
		}
		int num3 = A_2.Count - num2;
		int index2;
		// This holds when the count is 0 or 1. The text then goes at the end of the output.
		if (num3 >= A_2.Count)
		{
			index2 = this.output.Length;
		}
		else
		{
			index2 = (int)A_2[num3];
		}
		this.output.Insert(index2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℈", num));
		if (A_0[A_1] - 1 > 0)
		{
			A_2.RemoveRange(A_2.Count - A_0[A_1] + 1, A_0[A_1] - 1);
		}
		this.output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u2008", num));
	}

	/// <summary>
	/// Joins the last A_1 recorded operands with commas and puts A_0 plus a suffix in front of the
	/// first one. Only the first operand's entry is kept, so it now marks the start of the whole
	/// result. For example, entries 5 and 9 with A_1 = 2 give a comma at 9, the text at 5, and 9
	/// removed.
	/// </summary>
	private void WriteSeparatedValues(string A_0, int A_1, System.Collections.ArrayList A_2)
	{
		int index;
		for (int i = 1; i < A_1; i++)
		{
			index = (int)A_2[A_2.Count - i];
			this.output.Insert(index, ',');
		}
		int count = A_2.Count - A_1;
		// When A_1 is 0 there are no operands. The text goes at the end of the output, and its
		// position is pushed so it can be wrapped later like any operand.
		if (count >= A_2.Count)
		{
			index = this.output.Length;
			A_2.Add(index);
		}
		else
		{
			index = (int)A_2[count];
		}
		this.output.Insert(index, A_0 + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸅", 5));
		if (A_1 - 1 > 0)
		{
			A_2.RemoveRange(A_2.Count - A_1 + 1, A_1 - 1);
		}
	}
}
