internal partial class sprᰰ {
	/// <summary>
	/// Reads the operand whose tag byte is at offset + 1 and advances offset past it. Tag 25 is a
	/// 14-byte area handed to sprⰧ.ᜀ. Tag 29 is a 6-byte item whose Int32 index at offset + 2 is
	/// resolved through whichever source jyg.jua() returns. Any other tag moves offset by one and
	/// yields the b("", 0) text.
	/// </summary>
	private string ᜀ(byte[] data, ref int offset, int baseRow, int baseColumn) {
		byte token = data[offset + 1];
		if (token == 25) {
			string area = sprⰧ.ᜀ(jyg, ᜄ, data, offset, baseRow, baseColumn);
			offset += 14;
			return area;
		}
		if (token != 29) {
			offset += 1;
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		int index = System.BitConverter.ToInt32(data, offset + 2);
		offset += 6;
		// Only sprṅ and sprᨵ sources can resolve the index. A null or other source falls back to
		// the b("", 0) text, but offset has already moved past the 6 bytes.
		if (jyg.jua() == null) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		if (jyg.jua() is sprṅ) {
			sprṅ nameSource = (sprṅ)jyg.jua();
			string name = nameSource.ᜀ(index, jyd);
			return name;
		}
		if (!(jyg.jua() is sprᨵ)) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
		}
		sprᨵ source = (sprᨵ)jyg.jua();
		string text = source.ᜁ(index);
		return text;
	}

	/// <summary>
	/// Writes an inline array from data at the shared cursor ᜆ into jyf and leaves ᜆ just past its
	/// last cell. The start of the array in jyf is pushed onto positions so later steps can treat
	/// it as one operand. Cells go left to right with commas between them and rows are separated by
	/// ';'. For example, 2 columns and 2 rows of doubles 1, 2, 3, 4 give {1,2;3,4}.
	/// </summary>
	private void ᜀ(byte[] data, System.Collections.ArrayList positions) {
		positions.Add(jyf.Length);
		jyf.Append('{');
		// The column count comes before the row count, four bytes each.
		int columnCount = System.BitConverter.ToInt32(data, ᜆ);
		ᜆ += 4;
		int rowCount = System.BitConverter.ToInt32(data, ᜆ);
		ᜆ += 4;
		int row = 0;
		while (row < rowCount) {
			int column = 0;
			while (column < columnCount) {
				bool isLast = column == columnCount - 1;
				byte type = data[ᜆ];
				switch (type) {
				// Each cell starts with a type byte. Type 0 is followed by an 8-byte double, so
				// the cell takes 9 bytes.
				case 0:
					ᜆ++;
					jyf.Append(System.BitConverter.ToDouble(data, ᜆ));
					ᜆ += 8;
					if (!isLast) {
						jyf.Append(',');
					}
					break;
				case 1:
					{
						ᜆ++;
						// The UInt16 counts UTF-16 characters, so the text takes length * 2 bytes
						// after the two length bytes. An empty string moves the cursor past the
						// length only.
						int length = System.BitConverter.ToUInt16(data, ᜆ);
						jyf.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
						if (length == 0) {
							ᜆ += 2;
						}
						else {
							string text = System.Text.Encoding.Unicode.GetString(data, ᜆ + 2, length * 2);
							ᜆ += 2 + length * 2;
							if (!string.IsNullOrEmpty(text)) {
								text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
							}
							jyf.Append(text);
						}
						jyf.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
						if (!isLast) {
							jyf.Append(',');
						}
						break;
					}
				// Type 2 takes two bytes: the tag and a byte where 1 picks the first of the two
				// texts.
				case 2:
					jyf.Append(data[ᜆ + 1] == 1 ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					if (!isLast) {
						jyf.Append(',');
					}
					ᜆ += 2;
					break;
				// Type 4 takes five bytes, but only the byte after the tag is passed to ahm.ᜁ.
				case 4:
					jyf.Append(ahm.ᜁ(data[ᜆ + 1]));
					if (!isLast) {
						jyf.Append(',');
					}
					ᜆ += 5;
					break;
				}
				column++;
			}
			if (row != rowCount - 1) {
				jyf.Append(';');
			}
			row++;
		}
		jyf.Append('}');
	}

	/// <summary>
	/// Returns the offset after the control token at offset. Type 4 skips 3 bytes plus the UInt16
	/// stored at the new position, so a stored 6 moves 9 bytes. Type 16 puts the b("", 11) text
	/// around the newest operand in jyf. Every other type moves 3 bytes.
	/// </summary>
	private int ᜃ(byte[] data, int offset, System.Collections.ArrayList positions) {
		byte value = data[offset];
		if (value == 4) {
			offset += 3;
			int skip = System.BitConverter.ToUInt16(data, offset);
			offset += skip;
		}
		else if (value == 16) {
			// The newest operand starts at the last recorded position and runs to the end of jyf,
			// so one insert and one append enclose it.
			int position = (int)positions[positions.Count - 1];
			jyf.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			jyf.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			offset += 3;
		}
		else {
			offset += 3;
		}
		return offset;
	}

	/// <summary>
	/// Formats an area from its stored row and column values with no base cell. Rows are Int32 at
	/// offset and offset + 4. Columns are the two-byte fields at offset + 8 and offset + 10. Their
	/// second bytes, at + 9 and + 11, hold the flags, and a clear 0x40 or 0x80 bit adds the b("",
	/// 2) marker before the column or row. Rows are printed one-based.
	/// </summary>
	private string ᜁ(byte[] data, int offset) {
		int firstRow = System.BitConverter.ToInt32(data, offset);
		int lastRow = System.BitConverter.ToInt32(data, offset + 4);
		int firstColumn = bev.ᜁ(data, offset + 8);
		int lastColumn = bev.ᜁ(data, offset + 10);
		byte flags = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Rows 0 through 1048575 span every row, so only the two columns are written.
		if (firstRow == 0 && lastRow == 1048575) {
			flags = data[offset + 9];
			if ((flags & 0x40) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(bpo.ᜁ(firstColumn));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			flags = data[offset + 11];
			if ((flags & 0x40) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(bpo.ᜁ(lastColumn));
			return stringBuilder.ToString();
		}
		// Columns 0 through 16383 span every column, so only the two one-based row numbers are
		// written.
		if (firstColumn == 0 && lastColumn == 16383) {
			flags = data[offset + 9];
			if ((flags & 0x80) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			flags = data[offset + 11];
			if ((flags & 0x80) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 0x40) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(bpo.ᜁ(firstColumn));
		if ((flags & 0x80) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(firstRow + 1);
		stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		flags = data[offset + 11];
		if ((flags & 0x40) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(bpo.ᜁ(lastColumn));
		if ((flags & 0x80) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same output as the two-argument overload, but bev resolves each corner against baseRow and
	/// baseColumn using that corner's flag byte. The full-row and full-column tests therefore apply
	/// to the resolved values.
	/// </summary>
	private string ᜁ(byte[] data, int offset, int baseRow, int baseColumn) {
		byte firstFlags = data[offset + 9];
		byte lastFlags = data[offset + 11];
		int firstRow = bev.ᜁ(data, offset, baseRow, firstFlags);
		int lastRow = bev.ᜁ(data, offset + 4, baseRow, lastFlags);
		int firstColumn = bev.ᜀ(data, offset + 8, baseColumn, firstFlags);
		int lastColumn = bev.ᜀ(data, offset + 10, baseColumn, lastFlags);
		byte flags = 0;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (firstRow == 0 && lastRow == 1048575) {
			flags = data[offset + 9];
			if ((flags & 0x40) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(bpo.ᜁ(firstColumn));
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			flags = data[offset + 11];
			if ((flags & 0x40) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(bpo.ᜁ(lastColumn));
			return stringBuilder.ToString();
		}
		if (firstColumn == 0 && lastColumn == 16383) {
			flags = data[offset + 9];
			if ((flags & 0x80) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			flags = data[offset + 11];
			if ((flags & 0x80) == 0) {
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 0x40) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(bpo.ᜁ(firstColumn));
		if ((flags & 0x80) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(firstRow + 1);
		stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		flags = data[offset + 11];
		if ((flags & 0x40) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(bpo.ᜁ(lastColumn));
		if ((flags & 0x80) == 0) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Formats one cell resolved against baseRow and baseColumn. The row is at offset, the column
	/// at offset + 4, and the flags at offset + 5. A clear 0x40 bit puts '$' before the column and
	/// a clear 0x80 bit puts it before the row. For example, a resolved row 4, column c and flags 0
	/// give "$" + bpo.ᜁ(c) + "$5".
	/// </summary>
	private string ᜀ(byte[] data, int offset, int baseRow, int baseColumn) {
		byte flags = data[offset + 5];
		int row = bev.ᜁ(data, offset, baseRow, flags);
		int column = bev.ᜀ(data, offset + 4, baseColumn, flags);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if ((flags & 0x40) == 0) {
			stringBuilder.Append('$');
		}
		stringBuilder.Append(bpo.ᜁ(column));
		if ((flags & 0x80) == 0) {
			stringBuilder.Append('$');
		}
		stringBuilder.Append(row + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same layout as the cell overload above, but the stored row and column are used directly and
	/// the absolute marker is the b("", 18) text.
	/// </summary>
	private string ᜀ(byte[] data, int offset) {
		int row = System.BitConverter.ToInt32(data, offset);
		int column = bev.ᜁ(data, offset + 4);
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		byte flags = data[offset + 5];
		if ((flags & 0x40) != 0) {
			columnAbsolute = false;
		}
		if ((flags & 0x80) != 0) {
			rowAbsolute = false;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (columnAbsolute) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		stringBuilder.Append(bpo.ᜁ(column));
		if (rowAbsolute) {
			stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		stringBuilder.Append(row + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Joins the newest operands in jyf, taking their count as data[offset] - 1, and puts the b("",
	/// 4) text before the first and at the end. Commas are inserted at the later starts from the
	/// last one backward, so the earlier positions stay valid. For example, 4 gives 3 operands at
	/// [10, 15, 20]: commas go at 20 and 15, and positions is left ending in 10.
	/// </summary>
	private void ᜂ(byte[] data, int offset, System.Collections.ArrayList positions) {
		int argumentCount = data[offset] - 1;
		for (int i = 1; i < argumentCount; i++) {
			jyf.Insert((int)positions[positions.Count - i], ',');
		}
		int start = positions.Count - argumentCount;
		// With no operands the opening goes at the current end of jyf.
		int position = start >= positions.Count ? jyf.Length : (int)positions[start];
		jyf.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		if (data[offset] - 1 > 0) {
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		jyf.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
	}

	/// <summary>
	/// Turns the newest argumentCount operands into a call by putting commas between them and
	/// functionName plus the b("", 10) text before the first. The first operand's position then
	/// stands for the whole call. For example, 2 arguments at [3, 8] get a comma at 8 and the name
	/// at 3, leaving [3].
	/// </summary>
	private void ᜀ(string functionName, int argumentCount, System.Collections.ArrayList positions) {
		int position = 0;
		for (int i = 1; i < argumentCount; i++) {
			position = (int)positions[positions.Count - i];
			jyf.Insert(position, ',');
		}
		int start = positions.Count - argumentCount;
		// A call with no arguments starts at the current end of jyf, and that position is pushed
		// so the call counts as one operand.
		if (start >= positions.Count) {
			position = jyf.Length;
			positions.Add(position);
		}
		else {
			position = (int)positions[start];
		}
		jyf.Insert(position, functionName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		if (argumentCount - 1 > 0) {
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
	}
}
