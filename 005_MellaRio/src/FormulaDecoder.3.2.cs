/*
 * Turns the binary tokens of a stored formula into formula text. Most output goes into the shared
 * `builder`, and the `positions` list acts as a stack of offsets in `builder` where each finished
 * operand's text begins. Function-call and grouping methods use those offsets to insert names and
 * commas ahead of operands that were already written, then pop the offsets they used. Array
 * constants are read from the `position` field, which they advance. The other readers take an
 * explicit offset, and reference readers build and return a separate string from row, column and
 * flag fields.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Reads the type byte that follows `offset` and moves `offset` past the token. Type 25 is
	/// handed to `ArrayConstantReader.baqa`. Type 29 looks up text by index. Any other type returns
	/// an empty string.
	/// </summary>
	private string ReadFormulaToken(byte[] data, ref int offset, int row, int column)
	{
		byte tokenType = data[offset + 1];
		if (tokenType == 25)
		{
			string arrayText = ArrayConstantReader.baqa(sheetContext, currentFormula, data, offset, row, column);
			// The advance is always 14 bytes, however much text `baqa` produced.
			offset += 14;
			return arrayText;
		}
		if (tokenType != 29)
		{
			// Unknown types consume one byte, so decoding continues at the type byte itself.
			offset += 1;
			return "";
		}
		// The 4-byte index follows the type byte, so the token spans 6 bytes from `offset`.
		int index = BitConverter.ToInt32(data, offset + 2);
		offset += 6;
		if (sheetContext.tbr() == null)
		{
			return "";
		}
		// The lookup depends on the runtime type of `tbr()`. A result of any other type yields an
		// empty string.
		if (sheetContext.tbr() is CacheField)
		{
			CacheField cacheField = (CacheField)sheetContext.tbr();
			return cacheField.akhp(index, sourceIndex);
		}
		if (sheetContext.tbr() is CellBlock2)
		{
			CellBlock2 cellBlock = (CellBlock2)sheetContext.tbr();
			return cellBlock.amel(index);
		}
		return "";
	}

	/// <summary>
	/// Writes an array constant in row-major order, with commas between columns, semicolons between
	/// rows and braces around it. For example, 2 columns and 1 row holding the doubles 1 and 2.5
	/// become "{1,2.5}", and `position` advances 8 + 9 + 9 = 26 bytes.
	/// </summary>
	private void BuildFormulaText(byte[] data, ArrayList positions)
	{
		// Records where the constant starts so that later grouping or function tokens treat the
		// whole constant as one operand.
		positions.Add(builder.Length);
		builder.Append('{');
		// Reads from the `position` field, not from a parameter. The column count comes before the
		// row count.
		int columnCount = BitConverter.ToInt32(data, position);
		position += 4;
		int rowCount = BitConverter.ToInt32(data, position);
		position += 4;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				bool isLastColumn = columnIndex == columnCount - 1;
				byte valueType = data[position];
				switch (valueType)
				{
					// A number is a type byte plus an 8-byte double. Invariant culture keeps '.'
					// as the decimal separator, so the output does not clash with the ','
					// separator.
					case 0:
						position++;
						builder.Append(BitConverter.ToDouble(data, position).ToString(System.Globalization.CultureInfo.InvariantCulture));
						position += 8;
						if (!isLastColumn)
						{
							builder.Append(',');
						}
						break;
					case 1:
					{
						position++;
						// The length counts UTF-16 code units, so this entry takes 3 + 2 × length
						// bytes.
						int length = BitConverter.ToUInt16(data, position);
						builder.Append("");
						if (length == 0)
						{
							position += 2;
						}
						else
						{
							string text = Encoding.Unicode.GetString(data, position + 2, length * 2);
							position += 2 + length * 2;
							if (text != null && text != "")
							{
								text = text.Replace("", "");
							}
							builder.Append(text);
						}
						builder.Append("");
						if (!isLastColumn)
						{
							builder.Append(',');
						}
						break;
					}
					case 2:
					{
						string booleanText;
						// The value byte is read at `position + 1` without first stepping past the
						// type byte. The entry spans 2 bytes.
						if (data[position + 1] == 1)
						{
							booleanText = "";
						}
						else
						{
							booleanText = "";
						}
						builder.Append(booleanText);
						if (!isLastColumn)
						{
							builder.Append(',');
						}
						position += 2;
						break;
					}
					case 4:
						// The entry's code byte is mapped to a name, and the entry spans 5 bytes.
						builder.Append(RecordCodeLookup.ByteToRecordName(data[position + 1]));
						if (!isLastColumn)
						{
							builder.Append(',');
						}
						position += 5;
						break;
				}
			}
			if (rowIndex != rowCount - 1)
			{
				builder.Append(';');
			}
		}
		builder.Append('}');
	}

	/// <summary>
	/// Returns the offset just past a token block. Type 4 skips a length-prefixed block, type 16
	/// wraps the most recent operand's text, and every other type skips 3 bytes.
	/// </summary>
	private int SkipTokenBlock(byte[] data, int offset, ArrayList positions)
	{
		byte tokenType = data[offset];
		if (tokenType == 4)
		{
			offset += 3;
			// The length is read after the 3-byte step, so the result is `offset` + 3 + length.
			int length = BitConverter.ToUInt16(data, offset);
			offset += length;
		}
		else if (tokenType == 16)
		{
			// Wraps only the newest operand and leaves `positions` unchanged.
			int start = (int)positions[positions.Count - 1];
			builder.Insert(start, "");
			builder.Append("");
			offset += 3;
		}
		else
		{
			offset += 3;
		}
		return offset;
	}

	/// <summary>
	/// Formats an absolute area. Rows are 4-byte values and columns are 14-bit values, and the high
	/// byte of each column field holds flags: 64 for a relative column and 128 for a relative row.
	/// </summary>
	private string ReadAreaReference(byte[] data, int offset)
	{
		int firstRow = BitConverter.ToInt32(data, offset);
		int lastRow = BitConverter.ToInt32(data, offset + 4);
		int firstColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 8);
		int lastColumn = ExternalReferenceFormatter.ReadUInt14(data, offset + 10);
		byte flags;
		StringBuilder stringBuilder = new StringBuilder();
		// Rows 0 to 1048575 cover every row, so only the column pair is written. This test runs
		// first, so an area that covers every row and every column is written as columns.
		if (firstRow == 0 && lastRow == 1048575)
		{
			flags = data[offset + 9];
			if ((flags & 64) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(DateConverter.avfu(firstColumn));
			stringBuilder.Append("");
			flags = data[offset + 11];
			if ((flags & 64) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(DateConverter.avfu(lastColumn));
			return stringBuilder.ToString();
		}
		// Columns 0 to 16383 cover every column, so only the 1-based row pair is written.
		if (firstColumn == 0 && lastColumn == 16383)
		{
			flags = data[offset + 9];
			if ((flags & 128) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append("");
			flags = data[offset + 11];
			if ((flags & 128) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 64) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(DateConverter.avfu(firstColumn));
		if ((flags & 128) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(firstRow + 1);
		stringBuilder.Append("");
		flags = data[offset + 11];
		if ((flags & 64) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(DateConverter.avfu(lastColumn));
		if ((flags & 128) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Same layout as `ReadAreaReference`, but each coordinate is resolved against `baseRow` and
	/// `baseColumn` according to its flags before the whole-row and whole-column tests are applied.
	/// </summary>
	private string ReadRelativeAreaReference(byte[] data, int offset, int baseRow, int baseColumn)
	{
		byte firstFlags = data[offset + 9];
		byte lastFlags = data[offset + 11];
		int firstRow = ExternalReferenceFormatter.ReadPackedInt20(data, offset, baseRow, firstFlags);
		int lastRow = ExternalReferenceFormatter.ReadPackedInt20(data, offset + 4, baseRow, lastFlags);
		int firstColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 8, baseColumn, firstFlags);
		int lastColumn = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 10, baseColumn, lastFlags);
		byte flags;
		StringBuilder stringBuilder = new StringBuilder();
		if (firstRow == 0 && lastRow == 1048575)
		{
			flags = data[offset + 9];
			if ((flags & 64) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(DateConverter.avfu(firstColumn));
			stringBuilder.Append("");
			flags = data[offset + 11];
			if ((flags & 64) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(DateConverter.avfu(lastColumn));
			return stringBuilder.ToString();
		}
		if (firstColumn == 0 && lastColumn == 16383)
		{
			flags = data[offset + 9];
			if ((flags & 128) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(firstRow + 1);
			stringBuilder.Append("");
			flags = data[offset + 11];
			if ((flags & 128) == 0)
			{
				stringBuilder.Append("");
			}
			stringBuilder.Append(lastRow + 1);
			return stringBuilder.ToString();
		}
		flags = data[offset + 9];
		if ((flags & 64) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(DateConverter.avfu(firstColumn));
		if ((flags & 128) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(firstRow + 1);
		stringBuilder.Append("");
		flags = data[offset + 11];
		if ((flags & 64) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(DateConverter.avfu(lastColumn));
		if ((flags & 128) == 0)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(lastRow + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Resolves one cell against the base cell and adds '$' where a flag bit is clear. For example,
	/// flags 0, column 2 and row 4 produce '$', the column text from `avfu(2)`, then "$5".
	/// </summary>
	private string ReadSingleReference(byte[] data, int offset, int baseRow, int baseColumn)
	{
		byte flags = data[offset + 5];
		int row = ExternalReferenceFormatter.ReadPackedInt20(data, offset, baseRow, flags);
		int column = ExternalReferenceFormatter.ReadPackedUInt14(data, offset + 4, baseColumn, flags);
		StringBuilder stringBuilder = new StringBuilder();
		if ((flags & 64) == 0)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(DateConverter.avfu(column));
		if ((flags & 128) == 0)
		{
			stringBuilder.Append('$');
		}
		stringBuilder.Append(row + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Reads an absolute cell without resolving it against a base cell. A set flag bit marks that
	/// part as relative.
	/// </summary>
	private string ReadValueText(byte[] data, int offset)
	{
		int row = BitConverter.ToInt32(data, offset);
		int column = ExternalReferenceFormatter.ReadUInt14(data, offset + 4);
		bool isRowAbsolute = true;
		bool isColumnAbsolute = true;
		byte flags = data[offset + 5];
		if ((flags & 64) != 0)
		{
			isColumnAbsolute = false;
		}
		if ((flags & 128) != 0)
		{
			isRowAbsolute = false;
		}
		StringBuilder stringBuilder = new StringBuilder();
		if (isColumnAbsolute)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(DateConverter.avfu(column));
		if (isRowAbsolute)
		{
			stringBuilder.Append("");
		}
		stringBuilder.Append(row + 1);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The byte at `offset` minus 1 gives the number of operands to join. For example, a byte of 4
	/// joins the top 3 operands: 2 commas are inserted, text goes in at the first operand's start,
	/// and all 3 offsets are popped.
	/// </summary>
	private void CollapseOperandGroup(byte[] data, int offset, ArrayList positions)
	{
		int separatorCount = data[offset] - 1;
		int start;
		// Inserting from the top of the stack downward keeps lower offsets valid, because an
		// insert only shifts text after it.
		for (int i = 1; i < separatorCount; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		int groupIndex = positions.Count - separatorCount;
		// A count byte of 1 or less leaves no operand to join, so the insert goes at the end of
		// the text.
		if (groupIndex >= positions.Count)
		{
			start = builder.Length;
		}
		else
		{
			start = (int)positions[groupIndex];
		}
		builder.Insert(start, "");
		if (data[offset] - 1 > 0)
		{
			// Pops every joined operand's offset, including the group's start, so the group pushes
			// no offset of its own.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		builder.Append("");
	}

	/// <summary>
	/// Turns the top `argumentCount` operands into a call. For example, with offsets [.., 10, 14,
	/// 20] and 3 arguments, commas go in at 20 and then 14, the name goes in at 10, and [.., 10]
	/// remains.
	/// </summary>
	private void InsertSeparators(string functionName, int argumentCount, ArrayList positions)
	{
		int start = 0;
		for (int i = 1; i < argumentCount; i++)
		{
			start = (int)positions[positions.Count - i];
			builder.Insert(start, ',');
		}
		int groupIndex = positions.Count - argumentCount;
		// With no arguments the name goes at the end of the text, and that spot is pushed as the
		// call's operand offset.
		if (groupIndex >= positions.Count)
		{
			start = builder.Length;
			positions.Add(start);
		}
		else
		{
			start = (int)positions[groupIndex];
		}
		builder.Insert(start, functionName + "");
		if (argumentCount - 1 > 0)
		{
			// Pops all but the first argument's offset, which then marks the start of the whole
			// call.
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
	}
}
