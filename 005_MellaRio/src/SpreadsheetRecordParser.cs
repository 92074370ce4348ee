/*
 * Reads and writes the byte form of cell and area references found in spreadsheet formula and name
 * records. Each token begins with a code byte that picks its layout. When a caller passes offset
 * -1, the array starts with a two-byte length that replaces the array length in the size checks,
 * and the token starts at index 2. ParseCellRecord follows name tokens recursively through the
 * workbook's name table until it reaches a cell or area token. BuildAreaRecord and
 * BuildStringRecord produce length-prefixed arrays in the same offset -1 layout that the readers
 * accept.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetRecordParser
{
	/// <summary>
	/// Reports whether the token at offset is one of the two reference layouts and has that
	/// layout's exact size. The single-cell codes need 7 bytes: code, 2-byte index, 2-byte row,
	/// 1-byte column, flag byte. The area codes need 11 bytes: code, index, two rows, then column
	/// and flag bytes twice.
	/// </summary>
	internal static bool IsRecordHeader(byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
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
	/// Returns five values: the 2-byte index, first row, first column, last row and last column, or
	/// null when the code or size does not match. For a single cell the last row and column repeat
	/// the first ones.
	/// </summary>
	internal static int[] ReadRecordValues(Workbook2 book, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
	{
		if (data == null)
		{
			return null;
		}
		if (data.Length <= 2)
		{
			return null;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		switch (data[offset])
		{
			case 58:
			case 90:
			case 122:
			{
				if (length != 7)
				{
					return null;
				}
				int[] values = new int[5];
				values[0] = BitConverter.ToUInt16(data, offset + 1);
				if (relative)
				{
					// In relative mode, each coordinate is computed by the resolver from its
					// bytes, the base row or column, and the flag byte that follows the column.
					values[1] = ExternalNameResolver.awkw(data, offset + 3, baseRow, data[offset + 6]);
					values[2] = ExternalNameResolver.awkv(data, offset + 5, baseColumn, data[offset + 6]);
				}
				else
				{
					values[1] = BitConverter.ToUInt16(data, offset + 3);
					values[2] = data[offset + 5];
				}
				values[3] = values[1];
				values[4] = values[2];
				return values;
			}

			case 59:
			case 91:
			case 123:
			{
				if (length != 11)
				{
					return null;
				}
				int[] values = new int[5];
				values[0] = BitConverter.ToUInt16(data, offset + 1);
				if (relative)
				{
					values[1] = ExternalNameResolver.awkw(data, offset + 3, baseRow, data[offset + 8]);
					values[2] = ExternalNameResolver.awkv(data, offset + 7, baseColumn, data[offset + 8]);
					// The last row at offset+5 is paired with the second flag byte at offset+10,
					// not with the first one.
					values[3] = ExternalNameResolver.awkw(data, offset + 5, baseRow, data[offset + 10]);
					values[4] = ExternalNameResolver.awkv(data, offset + 9, baseColumn, data[offset + 10]);
				}
				else
				{
					values[1] = BitConverter.ToUInt16(data, offset + 3);
					values[3] = BitConverter.ToUInt16(data, offset + 5);
					values[2] = data[offset + 7];
					values[4] = data[offset + 9];
				}
				return values;
			}

			default:
				return null;
		}
	}

	/// <summary>
	/// Maps a reference index to a sheet index and a name index, both looked up through book.ssb().
	/// The first string is filled only when the sheet differs from book.ssf(). In that case the
	/// second string comes from the cursor's array, otherwise from the workbook's own entries. An
	/// out-of-range or missing name index yields the fallback string instead of throwing.
	/// </summary>
	internal static string[] GetSheetReference(Workbook2 book, int index, out int sheetIndex)
	{
		sheetIndex = book.ssb().lwi(index);
		int nameIndex = book.ssb().lwh(index);
		string[] result = new string[2];
		if (sheetIndex != book.ssf())
		{
			CellCursor cursor = book.sru().aiuv(sheetIndex);
			result[0] = cursor.andc(book.srs());
			if (cursor.andf() == null || nameIndex < 0 || nameIndex >= cursor.andf().Length)
			{
				result[1] = RecordTableEnumerator.b("", 1);
				return result;
			}
			result[1] = cursor.andf()[nameIndex];
			return result;
		}
		if (nameIndex < 0 || nameIndex >= book.Count)
		{
			result[1] = RecordTableEnumerator.b("", 1);
			return result;
		}
		result[1] = book.srt(nameIndex).lfv();
		return result;
	}

	/// <summary>
	/// Fills cell from a reference token and returns true only when the resolved second string
	/// equals the marker string. Name tokens are followed by recursion, with offset -1 because
	/// stored name bytes carry their own length prefix.
	/// </summary>
	internal static bool ParseCellRecord(Workbook2 book, CellInfo cell, byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		if (data.Length <= 2)
		{
			return false;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		int sheetIndex;
		string[] reference;
		switch (data[offset])
		{
			case 57:
			case 89:
			case 121:
			{
				if (length != 7)
				{
					return false;
				}
				reference = GetSheetReference(book, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
				cell.pvy = reference[0];
				cell.pvz = reference[1];
				if (reference[1] == RecordTableEnumerator.b("", 13))
				{
					return false;
				}
				// The stored name number is 1-based; for example, a stored 3 selects entry 2 of
				// the name table.
				int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
				if (sheetIndex != book.ssf())
				{
					return false;
				}
				CellRef2 externalName = book.sre().qfo(nameIndex);
				return ParseCellRecord(book, cell, externalName.zic(), -1);
			}

			case 58:
			case 90:
			case 122:
			{
				if (length != 7)
				{
					return false;
				}
				reference = GetSheetReference(book, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
				cell.pvy = reference[0];
				cell.pvz = reference[1];
				cell.pwa = BitConverter.ToUInt16(data, offset + 3);
				cell.pwb = data[offset + 5];
				cell.pwc = cell.pwa;
				cell.pwd = cell.pwb;
				// A flag is true when its bit is clear; for example, a flag byte of 0x40 gives
				// rowFlag true and columnFlag false.
				bool rowFlag = (data[offset + 6] & 128) == 0;
				cell.pwf = rowFlag;
				cell.pwe = rowFlag;
				bool columnFlag = (data[offset + 6] & 64) == 0;
				cell.pwh = columnFlag;
				cell.pwg = columnFlag;
				return reference[1] == RecordTableEnumerator.b("", 13);
			}

			case 59:
			case 91:
			case 123:
			{
				if (length != 11)
				{
					return false;
				}
				reference = GetSheetReference(book, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
				cell.pvy = reference[0];
				cell.pvz = reference[1];
				cell.pwa = BitConverter.ToUInt16(data, offset + 3);
				cell.pwc = BitConverter.ToUInt16(data, offset + 5);
				cell.pwb = data[offset + 7];
				cell.pwd = data[offset + 9];
				cell.pwe = (data[offset + 8] & 128) == 0;
				cell.pwg = (data[offset + 8] & 64) == 0;
				cell.pwf = (data[offset + 10] & 128) == 0;
				cell.pwh = (data[offset + 10] & 64) == 0;
				return reference[1] == RecordTableEnumerator.b("", 13);
			}

			case 35:
			case 67:
			case 99:
			{
				if (length != 5)
				{
					return false;
				}
				// This 5-byte token holds only a 1-based name number, so resolution depends
				// entirely on the name's stored bytes.
				CellRef2 definedName = book.sre().qfo(BitConverter.ToUInt16(data, offset + 1) - 1);
				return ParseCellRecord(book, cell, definedName.zic(), -1);
			}

			default:
				return false;
		}
	}

	/// <summary>
	/// Extracts bounds without checking length. The codes that carry no 2-byte index store rows at
	/// +1 and +3, while the indexed codes store them at +3 and +5. Single-cell tokens set both ends
	/// equal, and isArea is true for every recognised code, including single cells.
	/// </summary>
	internal static CellBounds ReadAreaAddress(Workbook2 book, byte[] data, int offset, int baseRow, int baseColumn, out bool isArea)
	{
		CellBounds bounds = new CellBounds();
		switch (data[offset])
		{
			case 37:
			case 69:
			case 101:
				bounds.addb = BitConverter.ToUInt16(data, offset + 1);
				bounds.addc = BitConverter.ToUInt16(data, offset + 3);
				bounds.addd = data[offset + 5];
				bounds.adde = data[offset + 7];
				isArea = true;
				return bounds;

			case 59:
			case 91:
			case 123:
				bounds.addb = BitConverter.ToUInt16(data, offset + 3);
				bounds.addc = BitConverter.ToUInt16(data, offset + 5);
				bounds.addd = data[offset + 7];
				bounds.adde = data[offset + 9];
				isArea = true;
				return bounds;

			case 36:
			case 68:
			case 100:
			{
				ushort row = BitConverter.ToUInt16(data, offset + 1);
				bounds.addc = row;
				bounds.addb = row;
				byte column = data[offset + 3];
				bounds.adde = column;
				bounds.addd = column;
				isArea = true;
				return bounds;
			}

			case 58:
			case 90:
			case 122:
			{
				ushort row = BitConverter.ToUInt16(data, offset + 3);
				bounds.addc = row;
				bounds.addb = row;
				byte column = data[offset + 5];
				bounds.adde = column;
				bounds.addd = column;
				isArea = true;
				return bounds;
			}

			default:
				isArea = false;
				return bounds;
		}
	}

	/// <summary>
	/// Renders the reference at offset as text and advances offset past it, by 7 or 11 bytes. An
	/// unrecognised code leaves offset unchanged and returns null.
	/// </summary>
	internal static string ReadCellReference(byte[] data, ref int offset, out bool isRowRange, out bool isColumnRange)
	{
		string text = null;
		isRowRange = false;
		isColumnRange = false;
		switch (data[offset])
		{
			case 58:
			case 90:
			case 122:
			{
				ushort row = BitConverter.ToUInt16(data, offset + 3);
				byte column = data[offset + 5];
				text = DateConverter.atxy((int)row, (int)column);
				offset = offset + 7;
				return text;
			}

			case 59:
			case 91:
			case 123:
			{
				ushort firstRow = BitConverter.ToUInt16(data, offset + 3);
				ushort lastRow = BitConverter.ToUInt16(data, offset + 5);
				byte firstColumn = data[offset + 7];
				byte lastColumn = data[offset + 9];
				// The full-width column test runs first, so an area covering every row and column
				// is reported as a row range. Row numbers are shown 1-based; for example, rows 4
				// to 9 become 5 and 10.
				if (firstColumn == 0 && lastColumn == 255)
				{
					object[] parts = new object[4];
					parts[0] = RecordTableEnumerator.b("", 11);
					parts[1] = firstRow + 1;
					parts[2] = RecordTableEnumerator.b("", 11);
					parts[3] = lastRow + 1;
					text = String.Concat(parts);
					isRowRange = true;
				}
				else if (firstRow == 0 && lastRow == 65535)
				{
					text = RecordTableEnumerator.b("", 11) + DateConverter.atxz((int)firstColumn) + RecordTableEnumerator.b("", 11) + DateConverter.atxz((int)lastColumn);
					isColumnRange = true;
				}
				else
				{
					string first = DateConverter.atxy((int)firstRow, (int)firstColumn);
					string last = DateConverter.atxy((int)lastRow, (int)lastColumn);
					text = first + RecordTableEnumerator.b("", 11) + last;
				}
				offset = offset + 11;
				return text;
			}

			default:
				return text;
		}
	}

	/// <summary>
	/// Walks the name's token bytes after the 2-byte length prefix, skipping each non-reference
	/// token by its fixed size. Each reference token is turned into text and advances the position
	/// through ReadCellReference. With allReferences every reference goes into rowsText. Otherwise,
	/// only row ranges go into rowsText and column ranges into columnsText, and other references
	/// are dropped. Entries are comma-separated, and an empty result becomes null.
	/// </summary>
	internal static void ExtractFormulaText(CellRef2 name, bool allReferences, out string rowsText, out string columnsText)
	{
		rowsText = null;
		columnsText = null;
		byte[] data = name.zic();
		if (data == null)
		{
			return;
		}
		StringBuilder rows = new StringBuilder();
		StringBuilder columns = new StringBuilder();
		int position = 2;
		bool isRowRange = false;
		bool isColumnRange = false;
		while (position < data.Length)
		{
			byte token = data[position];
			switch (token)
			{
				case 16:
					position++;
					break;

				case 41:
					position += 3;
					break;

				case 58:
				case 59:
				case 90:
				case 91:
				case 122:
				case 123:
				{
					string text = ReadCellReference(data, ref position, out isRowRange, out isColumnRange);
					StringBuilder target = rows;
					bool append = true;
					if (!allReferences)
					{
						if (isColumnRange)
						{
							target = columns;
						}
						else if (!isRowRange)
						{
							append = false;
						}
					}
					if (append)
					{
						if (target.Length > 0)
						{
							target.Append(',');
						}
						target.Append(text);
					}
					break;
				}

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

				default:
					position++;
					break;
			}
		}
		rowsText = rows.Length == 0 ? null : rows.ToString();
		columnsText = columns.Length == 0 ? null : columns.ToString();
	}

	/// <summary>
	/// Builds a length-prefixed token in the layout ParseCellRecord reads with offset -1. Equal
	/// corners produce a 9-byte single-cell token with code 58, and anything else produces a
	/// 13-byte area token with code 59. The flag bytes at 8, or 10 and 12, stay zero, so every flag
	/// reads back as true. Values are cast to ushort or byte, so larger values keep only their low
	/// bits.
	/// </summary>
	internal static byte[] BuildAreaRecord(Workbook2 book, int sheetIndex, CellBounds bounds)
	{
		byte[] record = null;
		int referenceIndex = book.ssb().lwf(book.ssf(), sheetIndex);
		if (bounds.addb == bounds.addc && bounds.addd == bounds.adde)
		{
			record = new byte[9];
			record[0] = 7;
			record[2] = 58;
			Array.Copy((Array)BitConverter.GetBytes((ushort)bounds.addb), 0, (Array)record, 5, 2);
			record[7] = (byte)bounds.addd;
		}
		else
		{
			record = new byte[13];
			record[0] = 11;
			record[2] = 59;
			Array.Copy((Array)BitConverter.GetBytes((ushort)bounds.addb), 0, (Array)record, 5, 2);
			Array.Copy((Array)BitConverter.GetBytes((ushort)bounds.addc), 0, (Array)record, 7, 2);
			record[9] = (byte)bounds.addd;
			record[11] = (byte)bounds.adde;
		}
		Array.Copy((Array)BitConverter.GetBytes((ushort)referenceIndex), 0, (Array)record, 3, 2);
		return record;
	}

	/// <summary>
	/// Compiles the formula, choosing the compiler overload by whether the text contains a comma.
	/// It returns null when the compiler reports failure or produces nothing.
	/// </summary>
	internal static byte[] BuildStringRecord(Workbook2 book, int sheetIndex, string formula)
	{
		byte[] numArray = null;
		bool flag = false;
		if (formula.IndexOf(',') == -1)
		{
			numArray = FormulaCompiler.qpy(book, sheetIndex, formula, true, true, true, out flag);
		}
		else
		{
			numArray = FormulaCompiler.qpy(book, sheetIndex, formula, false, true, out flag);
		}
		if (!flag)
		{
			return null;
		}
		if (numArray == null)
		{
			return numArray;
		}
		byte[] numArray2 = new byte[numArray.Length + 2];
		// Only the first two bytes of the four-byte length are copied, which matches the two-byte
		// prefix that BitConverter.ToUInt16 reads back on the same machine.
		Array.Copy((Array)BitConverter.GetBytes(numArray.Length), 0, (Array)numArray2, 0, 2);
		Array.Copy((Array)numArray, 0, (Array)numArray2, 2, numArray.Length);
		return numArray2;
	}
}
