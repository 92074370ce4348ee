/*
 * Converts single constant values to and from a length-prefixed token layout, and walks token
 * streams to collect the values of referenced cells. Serialize writes a 2-byte length prefix, then
 * a type byte (31 for a double, 23 for a string) and the payload; Deserialize and ReadBool read
 * that same layout back when given an offset of -1. ParseRecords steps through a token sequence by
 * each token's fixed or encoded size, and for single-cell and range references looks the cells up
 * in the sheets and records their values in the block.
 */
using System;
using System.Text;

internal partial class InstructionPatcher
{
	/// <summary>
	/// Short, int and DateTime inputs are all stored as 8-byte doubles, so Serialize(5) gives [9,
	/// 0, 31, then the 8 bytes of 5.0], and reading it back yields a double rather than an int; a
	/// type not listed returns null.
	/// </summary>
	internal static byte[] Serialize(object value)
	{
		byte[] array = null;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Int16:
		{
			array = new byte[11];
			array[0] = 9;
			// Byte 1 stays zero, so bytes 0 and 1 form the prefix 9, the size of the type byte
			// plus the double.
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)(short)value), 0, array, 3, 8);
			break;
		}
		case TypeCode.Int32:
		{
			array = new byte[11];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, array, 3, 8);
			break;
		}
		case TypeCode.Double:
		{
			array = new byte[11];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)value), 0, array, 3, 8);
			break;
		}
		case TypeCode.DateTime:
		{
			array = new byte[11];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes(DateConverter3.ToSerialNumber((DateTime)value, false)), 0, array, 3, 8);
			break;
		}
		case TypeCode.String:
		{
			string text = (string)value;
			// For "ab" this gives 9 bytes: prefix 7, type 23, count 2, flag 1 (two bytes per
			// character), then 'a', 0, 'b', 0; the count is stored in a single byte.
			array = new byte[5 + text.Length * 2];
			Array.Copy(BitConverter.GetBytes((ushort)(array.Length - 2)), 0, array, 0, 2);
			array[2] = 23;
			array[3] = (byte)text.Length;
			array[4] = 1;
			Array.Copy(Encoding.Unicode.GetBytes(text), 0, array, 5, text.Length * 2);
			break;
		}
		}
		return array;
	}

	/// <summary>
	/// An offset of -1 means the array starts with its own 2-byte length and the token begins at
	/// index 2; any other offset takes the whole array length as the length to check against.
	/// </summary>
	internal static object Deserialize(byte[] data, int offset)
	{
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		if (length == 0)
		{
			return null;
		}
		byte type = data[offset];
		if (type == 23)
		{
			int charCount = data[offset + 1];
			// A zero flag byte means one byte per character, decoded as ISO-8859-1 (code page
			// 28591); otherwise characters are UTF-16.
			bool compressed = data[offset + 2] == 0;
			if (compressed)
			{
				// The length must equal exactly the 3 header bytes plus the character bytes, so
				// trailing or missing data returns null instead of a partial string.
				if (charCount + 3 != length)
				{
					return null;
				}
				return Encoding.GetEncoding(28591).GetString(data, offset + 3, charCount);
			}
			if (charCount * 2 + 3 != length)
			{
				return null;
			}
			return Encoding.Unicode.GetString(data, offset + 3, charCount * 2);
		}
		switch (type)
		{
		case 30:
			if (length != 3)
			{
				return null;
			}
			// The 2-byte unsigned payload is widened to int, so values run from 0 to 65535.
			return (int)BitConverter.ToUInt16(data, offset + 1);
		case 31:
			if (length != 9)
			{
				return null;
			}
			return BitConverter.ToDouble(data, offset + 1);
		default:
			return null;
		}
	}

	/// <summary>
	/// Applies the same layout and length checks as Deserialize, but only reports whether the data
	/// holds exactly one well-formed constant; with numericOnly set, strings count as not matching.
	/// </summary>
	internal static bool ReadBool(byte[] data, int offset, bool numericOnly)
	{
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
			offset = 2;
		}
		byte type = data[offset];
		if (type == 23)
		{
			if (numericOnly)
			{
				return false;
			}
			int charCount = data[offset + 1];
			bool compressed = data[offset + 2] == 0;
			if (compressed)
			{
				return charCount + 3 == length;
			}
			return charCount * 2 + 3 == length;
		}
		switch (type)
		{
		case 30:
			return length == 3;
		case 31:
			return length == 9;
		default:
			return false;
		}
	}

	/// <summary>
	/// A start of -1 reads the end from the 2-byte prefix; the walk stops at end, at tokens 0, 26,
	/// 27, at any token of 128 or more, or at an unknown base code.
	/// </summary>
	internal static void ParseRecords(byte[] data, int start, int end, RowCollection references, RowCollection sheets, int bookIndex, CellBlock3 block, bool extended)
	{
		int pos = start;
		if (pos == -1)
		{
			pos = 2;
			end = pos + BitConverter.ToUInt16(data, 0);
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
			case 0:
				return;
			case 1:
			case 2:
				pos += 5;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				pos++;
				break;
			case 23:
			{
				byte charCount = data[pos + 1];
				if (data[pos + 2] != 0)
				{
					// The flag byte chooses the string width here, the same way Deserialize reads
					// it.
					pos += (ushort)(charCount * 2 + 3);
				}
				else
				{
					pos += (ushort)(charCount + 3);
				}
				break;
			}
			case 24:
				if (data[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (data[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
			{
				byte attrType = data[pos + 1];
				if (attrType == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, pos + 2);
					// The 2-byte count gives count + 1 two-byte offsets after the 4-byte fixed part.
					pos += 2 * skip + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			}
			case 26:
			case 27:
				return;
			case 28:
			case 29:
				pos += 2;
				break;
			case 30:
				pos += 3;
				break;
			case 31:
				pos += 9;
				break;
			default:
				if (token >= 128)
				{
					return;
				}
				// Masking with 0x1F drops the two class bits, so for example 0x3A and 0x5A both
				// land on case 26.
				switch (token & 0x1F)
				{
				case 0:
					pos += 8;
					break;
				case 1:
					pos += 3;
					break;
				case 2:
					pos += 4;
					break;
				case 3:
					pos += 5;
					break;
				case 4:
					pos += 5;
					break;
				case 5:
					pos += 9;
					break;
				case 8:
					pos += 7;
					break;
				case 9:
					pos += 3;
					break;
				case 10:
					pos += 5;
					break;
				case 11:
					pos += 9;
					break;
				case 12:
					pos += 5;
					break;
				case 13:
					pos += 9;
					break;
				case 25:
					pos += 7;
					break;
				case 26:
				{
					int sheetIndex;
					int row;
					int column;
					// In extended form the sheet index is read directly and the token is 9 bytes
					// long; otherwise a 2-byte reference index is resolved through the sheet
					// table, and the token is 7 bytes long.
					if (extended)
					{
						sheetIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheetIndex >= sheets.Count)
						{
							pos += 9;
							break;
						}
						row = BitConverter.ToUInt16(data, pos + 5);
						column = data[pos + 7];
					}
					else
					{
						int refIndex = BitConverter.ToUInt16(data, pos + 1);
						// References that point to a different book are skipped by their full
						// size, so the walk stays aligned.
						if (references.GetSheetTable().GetBookIndex(refIndex) != bookIndex)
						{
							pos += 7;
							break;
						}
						sheetIndex = references.GetSheetTable().GetSheetIndex(refIndex);
						if (sheetIndex < 0 || sheetIndex >= sheets.Count)
						{
							pos += 7;
							break;
						}
						row = BitConverter.ToUInt16(data, pos + 3);
						column = data[pos + 5];
					}
					Workbook2 sheet = sheets.GetSheet(sheetIndex).GetCells();
					Cell3 cell = sheet.GetCell(row, column);
					// Only cells that exist add a value; empty positions are left out of the
					// entry.
					if (cell != null)
					{
						CellEntry2 entry = block.GetEntry(sheetIndex);
						entry.AddValue(row, column, cell.GetValue());
					}
					pos += extended ? 9 : 7;
					break;
				}
				case 27:
				{
					int sheetIndex;
					int firstRow;
					int lastRow;
					int firstColumn;
					int lastColumn;
					if (extended)
					{
						sheetIndex = BitConverter.ToUInt16(data, pos + 1);
						if (sheetIndex >= sheets.Count)
						{
							pos += 13;
							break;
						}
						firstRow = BitConverter.ToUInt16(data, pos + 5);
						lastRow = BitConverter.ToUInt16(data, pos + 7);
						firstColumn = data[pos + 9];
						lastColumn = data[pos + 11];
					}
					else
					{
						int refIndex = BitConverter.ToUInt16(data, pos + 1);
						if (references.GetSheetTable().GetBookIndex(refIndex) != bookIndex)
						{
							pos += 11;
							break;
						}
						sheetIndex = references.GetSheetTable().GetSheetIndex(refIndex);
						if (sheetIndex < 0 || sheetIndex >= sheets.Count)
						{
							pos += 11;
							break;
						}
						firstRow = BitConverter.ToUInt16(data, pos + 3);
						lastRow = BitConverter.ToUInt16(data, pos + 5);
						firstColumn = data[pos + 7];
						lastColumn = data[pos + 9];
					}
					Workbook2 sheet = sheets.GetSheet(sheetIndex).GetCells();
					// Both bounds are inclusive, so rows 2 to 4 and columns 0 to 1 visit six
					// cells, and rows with no cursor are skipped as a whole.
					for (int row = firstRow; row <= lastRow; row++)
					{
						CellCursor cursor = sheet.GetRowCursor(row);
						if (cursor == null)
						{
							continue;
						}
						for (int column = firstColumn; column <= lastColumn; column++)
						{
							Cell3 cell = cursor.GetCell(column);
							if (cell != null)
							{
								CellEntry2 entry = block.GetEntry(sheetIndex);
								entry.AddValue(row, column, cell.GetValue());
							}
						}
					}
					pos += extended ? 13 : 11;
					break;
				}
				// These codes have the same sizes as 26 and 27 but add no values; they are only
				// stepped over.
				case 28:
					pos += extended ? 9 : 7;
					break;
				case 29:
					pos += extended ? 13 : 11;
					break;
				default:
					return;
				}
				break;
			}
		}
	}
}
