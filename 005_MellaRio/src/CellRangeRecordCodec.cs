/*
 * Reads and writes the byte records that describe cell references. Each record starts with an
 * opcode byte, and the opcode decides how many bytes follow and where the sheet index, rows,
 * columns and flag bytes sit. Callers pass either an offset into a larger buffer, or -1 to mean
 * the buffer starts with a two-byte length and the record begins at offset 2. EncodeCellRange and
 * EncodeReferenceText produce that second form. The readers turn a record into an int array, a
 * CellBounds, a CellFormatRecord or text. ReadCellStyleRecord follows name records through
 * workbook.tcs() recursively, and BuildFormulaStrings walks a whole buffer, calling
 * ReadReferenceText for each reference it meets.
 */
#pragma warning disable CA1416, CA5394, CA1861, CS8981, CA1822, CS1591, CA1825, CS0114
using System;
internal class CellRangeRecordCodec
{
	/// <summary>
	/// Checks only the declared length against the opcode at offset: 58, 90 and 122 need 7, 59, 91
	/// and 123 need 11, and any other opcode fails. With offset -1 the length is the two-byte
	/// prefix. Otherwise it is the whole array's length, so a record inside a bigger buffer passes
	/// only if the buffer is exactly that long. Example: {7, 0, 58, ...} with offset -1 reads
	/// length 7 and opcode 58, so it returns true.
	/// </summary>
	internal static bool HasValidRecordLength(byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = System.BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		switch (data[offset])
		{
			case 58:
			case 90:
			case 122:
				return length == 7;
			case 59:
			case 91:
			case 123:
				return length == 11;
			default:
				return false;
		}
	}

	/// <summary>
	/// Returns five ints: sheet index, first row, first column, last row and last column. It
	/// returns null when the array has two bytes or fewer, the length does not match the opcode, or
	/// the opcode is unknown.
	/// </summary>
	internal static int[] ParseCellReferenceRecord(Workbook2 workbook, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
	{
		if (data == null || data.Length <= 2)
		{
			return null;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = System.BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		int[] array;
		switch (data[offset])
		{
			case 58:
			case 90:
			case 122:
				if (length != 7)
				{
					return null;
				}
				array = new int[5];
				array[0] = (int)System.BitConverter.ToUInt16(data, offset + 1);
				// In relative mode ReferenceFormatter2 works out the row and column from the
				// stored bytes, the base position and the flag byte after the column. Otherwise
				// the row is the raw 16-bit value and the column is a single byte.
				if (relative)
				{
					array[1] = ReferenceFormatter2.axuj(data, offset + 3, baseRow, data[offset + 6]);
					array[2] = ReferenceFormatter2.axui(data, offset + 5, baseColumn, data[offset + 6]);
				}
				else
				{
					array[1] = System.BitConverter.ToUInt16(data, offset + 3);
					array[2] = data[offset + 5];
				}
				// A single-cell record has no far corner, so the last row and column copy the
				// first ones.
				array[3] = array[1];
				array[4] = array[2];
				return array;
			case 59:
			case 91:
			case 123:
				if (length != 11)
				{
					return null;
				}
				array = new int[5];
				// Range layout after the opcode: sheet index, first row and last row (two bytes
				// each), then first column, its flag byte, last column and its flag byte.
				array[0] = (int)System.BitConverter.ToUInt16(data, offset + 1);
				if (relative)
				{
					array[1] = ReferenceFormatter2.axuj(data, offset + 3, baseRow, data[offset + 8]);
					array[2] = ReferenceFormatter2.axui(data, offset + 7, baseColumn, data[offset + 8]);
					array[3] = ReferenceFormatter2.axuj(data, offset + 5, baseRow, data[offset + 10]);
					array[4] = ReferenceFormatter2.axui(data, offset + 9, baseColumn, data[offset + 10]);
				}
				else
				{
					array[1] = System.BitConverter.ToUInt16(data, offset + 3);
					array[3] = System.BitConverter.ToUInt16(data, offset + 5);
					array[2] = data[offset + 7];
					array[4] = data[offset + 9];
				}
				return array;
			default:
				return null;
		}
	}

	/// <summary>
	/// Looks up entry index in workbook.tds() to get a book index, returned through bookIndex, and
	/// a sheet index, and returns {path, sheet name}. A sheet index out of range gives an empty
	/// name instead of throwing.
	/// </summary>
	internal static string[] GetSheetAndCellNames(Workbook2 workbook, int index, out int bookIndex)
	{
		bookIndex = workbook.tds().mfa(index);
		int sheetIndex = workbook.tds().mfc(index);
		string[] array = new string[2];
		// When the book index equals workbook.tdw(), the name comes from the workbook's own sheets
		// and the first element stays null.
		if (bookIndex == workbook.tdw())
		{
			if (sheetIndex < 0 || sheetIndex >= workbook.Count)
			{
				array[1] = "";
			}
			else
			{
				array[1] = workbook.tdj(sheetIndex).loo();
			}
			return array;
		}
		// Any other book index is resolved through workbook.tel() to a FilePath. Its formatted
		// text becomes the first element, and its segments supply the sheet name.
		FilePath path = workbook.tel().ajyu(bookIndex);
		array[0] = path.FormatPath(workbook.tdi());
		if (path.Segments() == null || sheetIndex < 0 || sheetIndex >= path.Segments().Length)
		{
			array[1] = "";
		}
		else
		{
			array[1] = path.Segments()[sheetIndex];
		}
		return array;
	}

	/// <summary>
	/// Fills record from one reference record and returns false on a short array, a wrong length or
	/// an unknown opcode. Name records (opcodes 35, 67, 99 and 57, 89, 121) hold no coordinates
	/// themselves. They fetch a CellReference4 through workbook.tcs().qqj and recurse on its bytes
	/// with offset -1, so those bytes must carry the two-byte length prefix.
	/// </summary>
	internal static bool ReadCellStyleRecord(Workbook2 workbook, CellFormatRecord record, byte[] data, int offset)
	{
		if (data == null || data.Length <= 2)
		{
			return false;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = System.BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		int bookIndex;
		string[] array;
		switch (data[offset])
		{
			case 35:
			case 67:
			case 99:
			{
				if (length != 5)
				{
					return false;
				}
				// The stored name index is one-based, so a stored 1 selects entry 0.
				CellReference4 namedReference = workbook.tcs().qqj(System.BitConverter.ToUInt16(data, offset + 1) - 1);
				return CellRangeRecordCodec.ReadCellStyleRecord(workbook, record, namedReference.aaew(), -1);
			}
			case 57:
			case 89:
			case 121:
			{
				if (length != 7)
				{
					return false;
				}
				array = CellRangeRecordCodec.GetSheetAndCellNames(workbook, System.BitConverter.ToUInt16(data, offset + 1), out bookIndex);
				record.qgu = array[0];
				record.qgv = array[1];
				// Stops before resolving the name when the sheet lookup produced the marker
				// string, or when the book index is not workbook.tdw(). In both cases qgu and qgv
				// are already set.
				if (array[1] == "{INVALID FORMULA}")
				{
					return false;
				}
				int nameIndex = System.BitConverter.ToUInt16(data, offset + 3) - 1;
				if (bookIndex != workbook.tdw())
				{
					return false;
				}
				CellReference4 externalReference = workbook.tcs().qqj(nameIndex);
				return CellRangeRecordCodec.ReadCellStyleRecord(workbook, record, externalReference.aaew(), -1);
			}
			case 58:
			case 90:
			case 122:
			{
				if (length != 7)
				{
					return false;
				}
				array = CellRangeRecordCodec.GetSheetAndCellNames(workbook, System.BitConverter.ToUInt16(data, offset + 1), out bookIndex);
				record.qgu = array[0];
				record.qgv = array[1];
				record.qgw = (int)System.BitConverter.ToUInt16(data, offset + 3);
				record.qgx = (int)data[offset + 5];
				record.qgy = record.qgw;
				record.qgz = record.qgx;
				// A clear bit 128 in the flag byte marks the row as relative, and a clear bit 64
				// marks the column. A single cell sets the same flag for both ends.
				bool rowRelative = (data[offset + 6] & 128) == 0;
				record.qhb = rowRelative;
				record.qha = rowRelative;
				bool columnRelative = (data[offset + 6] & 64) == 0;
				record.qhd = columnRelative;
				record.qhc = columnRelative;
				return array[1] == "{INVALID FORMULA}";
			}
			case 59:
			case 91:
			case 123:
				if (length != 11)
				{
					return false;
				}
				array = CellRangeRecordCodec.GetSheetAndCellNames(workbook, System.BitConverter.ToUInt16(data, offset + 1), out bookIndex);
				record.qgu = array[0];
				record.qgv = array[1];
				record.qgw = (int)System.BitConverter.ToUInt16(data, offset + 3);
				record.qgy = (int)System.BitConverter.ToUInt16(data, offset + 5);
				record.qgx = (int)data[offset + 7];
				record.qgz = (int)data[offset + 9];
				// Each end of a range has its own flag byte: offset+8 for the first column and
				// offset+10 for the last.
				record.qha = ((data[offset + 8] & 128) == 0);
				record.qhc = ((data[offset + 8] & 64) == 0);
				record.qhb = ((data[offset + 10] & 128) == 0);
				record.qhd = ((data[offset + 10] & 64) == 0);
				return array[1] == "{INVALID FORMULA}";
			default:
				return false;
		}
	}

	/// <summary>
	/// Reads bounds without any length check, so the caller must make sure enough bytes follow
	/// offset. Left and aeer receive the first and last row, and aees and Bottom the first and last
	/// column. Opcodes 36, 68, 100 and 37, 69, 101 start the row right after the opcode, while 58,
	/// 90, 122 and 59, 91, 123 skip a two-byte sheet index first. Other opcodes return default
	/// bounds with success false.
	/// </summary>
	internal static CellBounds ReadCellRange(Workbook2 workbook, byte[] data, int offset, int baseRow, int baseColumn, out bool success)
	{
		CellBounds result = default(CellBounds);
		switch (data[offset])
		{
			case 36:
			case 68:
			case 100:
			{
				int row = (int)System.BitConverter.ToUInt16(data, offset + 1);
				result.aeer = row;
				result.Left = row;
				int column = (int)data[offset + 3];
				result.Bottom = column;
				result.aees = column;
				success = true;
				break;
			}
			case 37:
			case 69:
			case 101:
				result.Left = (int)System.BitConverter.ToUInt16(data, offset + 1);
				result.aeer = (int)System.BitConverter.ToUInt16(data, offset + 3);
				result.aees = (int)data[offset + 5];
				result.Bottom = (int)data[offset + 7];
				success = true;
				break;
			case 58:
			case 90:
			case 122:
			{
				int row = (int)System.BitConverter.ToUInt16(data, offset + 3);
				result.aeer = row;
				result.Left = row;
				int column = (int)data[offset + 5];
				result.Bottom = column;
				result.aees = column;
				success = true;
				break;
			}
			case 59:
			case 91:
			case 123:
				result.Left = (int)System.BitConverter.ToUInt16(data, offset + 3);
				result.aeer = (int)System.BitConverter.ToUInt16(data, offset + 5);
				result.aees = (int)data[offset + 7];
				result.Bottom = (int)data[offset + 9];
				success = true;
				break;
			default:
				success = false;
				break;
		}
		return result;
	}

	/// <summary>
	/// Turns the reference at offset into text and moves offset past it: 7 bytes for a cell, 11 for
	/// a range. For any other opcode it returns null and leaves offset unchanged.
	/// </summary>
	internal static string ReadReferenceText(byte[] data, ref int offset, out bool isFullRows, out bool isFullColumns)
	{
		string result = null;
		isFullRows = false;
		isFullColumns = false;
		switch (data[offset])
		{
			case 58:
			case 90:
			case 122:
			{
				int row = (int)System.BitConverter.ToUInt16(data, offset + 3);
				int column = (int)data[offset + 5];
				result = DateConverter.avgo(row, column);
				offset += 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int firstRow = (int)System.BitConverter.ToUInt16(data, offset + 3);
				int lastRow = (int)System.BitConverter.ToUInt16(data, offset + 5);
				int firstColumn = (int)data[offset + 7];
				int lastColumn = (int)data[offset + 9];
				if (firstColumn == 0 && lastColumn == 255)
				{
					// A range over columns 0 to 255 is written as whole rows: rows 0 to 4 give
					// "A1:IV5".
					result = "A" + (firstRow + 1).ToString() + ":" + "IV" + (lastRow + 1).ToString();
					isFullRows = true;
				}
				else if (firstRow == 0 && lastRow == 65535)
				{
					// Rows 0 through 65535 cover whole columns, so only the column parts from
					// DateConverter.avgp are joined.
					result = DateConverter.avgp(firstColumn) + ":" + DateConverter.avgp(lastColumn);
					isFullColumns = true;
				}
				else
				{
					result = DateConverter.avgo(firstRow, firstColumn) + ":" + DateConverter.avgo(lastRow, lastColumn);
				}
				offset += 11;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Scans the bytes from reference.aaew(), starting after the two-byte length prefix, and
	/// collects each cell or range reference as comma-joined text. With collectAll every reference
	/// goes to rangeText. Otherwise whole-column ranges go to columnText, whole-row ranges go to
	/// rangeText, and all others are dropped. An empty result comes back as null.
	/// </summary>
	internal static void BuildFormulaStrings(CellReference4 reference, bool collectAll, out string rangeText, out string columnText)
	{
		rangeText = null;
		columnText = null;
		byte[] array = reference.aaew();
		if (array == null)
		{
			return;
		}
		System.Text.StringBuilder ranges = new System.Text.StringBuilder();
		System.Text.StringBuilder columns = new System.Text.StringBuilder();
		int position = 2;
		while (position < array.Length)
		{
			switch (array[position])
			{
				case 58:
				case 59:
				case 90:
				case 91:
				case 122:
				case 123:
				{
					bool isFullRows;
					bool isFullColumns;
					string value = CellRangeRecordCodec.ReadReferenceText(array, ref position, out isFullRows, out isFullColumns);
					System.Text.StringBuilder target = ranges;
					if (!collectAll)
					{
						if (isFullColumns)
						{
							target = columns;
						}
						else if (!isFullRows)
						{
							// This break leaves only the switch. ReadReferenceText has already
							// advanced position, so the scan goes on.
							break;
						}
					}
					if (target.Length > 0)
					{
						target.Append(',');
					}
					target.Append(value);
					break;
				}
				// Opcodes 60, 92, 124 and 61, 93, 125 are skipped by fixed sizes of 7 and 11
				// bytes, opcode 41 by 3, and any other byte by one. Every step therefore moves
				// position forward, and the loop ends.
				case 60:
				case 92:
				case 124:
					position += 7;
					break;
				case 61:
				case 93:
				case 125:
					position += 11;
					break;
				case 41:
					position += 3;
					break;
				default:
					position++;
					break;
			}
		}
		rangeText = ((ranges.Length == 0) ? null : ranges.ToString());
		columnText = ((columns.Length == 0) ? null : columns.ToString());
	}

	/// <summary>
	/// Builds a length-prefixed record for bounds on sheetIndex, storing the index that
	/// workbook.tds().mfa gives for workbook.tdw() and that sheet at bytes 3 and 4. A single cell
	/// (Left equal to aeer, aees equal to Bottom) becomes 9 bytes: length 7, opcode 58 at 2, row at
	/// 5, column at 7. Anything else becomes 13 bytes with opcode 59, rows at 5 and 7 and columns
	/// at 9 and 11.
	/// </summary>
	internal static byte[] EncodeCellRange(Workbook2 workbook, int sheetIndex, CellBounds bounds)
	{
		byte[] array = null;
		int result = workbook.tds().mfa(workbook.tdw(), sheetIndex);
		if (bounds.Left == bounds.aeer && bounds.aees == bounds.Bottom)
		{
			// The flag bytes are left zero, which ReadCellStyleRecord reads as a relative row and
			// column.
			array = new byte[9];
			array[0] = 7;
			array[2] = 58;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)bounds.Left), 0, array, 5, 2);
			array[7] = (byte)bounds.aees;
		}
		else
		{
			array = new byte[13];
			array[0] = 11;
			array[2] = 59;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)bounds.Left), 0, array, 5, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)bounds.aeer), 0, array, 7, 2);
			array[9] = (byte)bounds.aees;
			array[11] = (byte)bounds.Bottom;
		}
		System.Array.Copy(System.BitConverter.GetBytes((ushort)result), 0, array, 3, 2);
		return array;
	}

	/// <summary>
	/// Encodes text as a reference record. Text with a comma goes to
	/// FormulaReferenceParser.EncodeReferenceList and anything else to EncodeReference. It returns
	/// null if either reports failure or yields no bytes.
	/// </summary>
	internal static byte[] EncodeReferenceText(Workbook2 workbook, int sheetIndex, string text)
	{
		byte[] array = null;
		bool succeeded = false;
		if (text.IndexOf(',') != -1)
		{
			array = FormulaReferenceParser.EncodeReferenceList(workbook, sheetIndex, text, false, true, out succeeded);
		}
		else
		{
			array = FormulaReferenceParser.EncodeReference(workbook, sheetIndex, text, true, true, true, out succeeded);
		}
		if (!succeeded || array == null)
		{
			return null;
		}
		// Prepends the body length in two bytes, the form the offset -1 readers expect. On a
		// little-endian machine a 7-byte body becomes 9 bytes starting 7, 0.
		byte[] array2 = new byte[array.Length + 2];
		System.Array.Copy(System.BitConverter.GetBytes(array.Length), 0, array2, 0, 2);
		System.Array.Copy(array, 0, array2, 2, array.Length);
		return array2;
	}
}
