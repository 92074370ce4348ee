/*
 * Converts values to and from small tagged byte records, and walks a sequence of such tokens.
 * Encode writes a two-byte little-endian length prefix, then a type byte and a payload. Decode and
 * MatchesRecord read that prefix back when given offset -1; with any other offset they treat the
 * whole array length as the record length. MatchesRecord applies the same length checks as Decode
 * without building a value. ReadRecords steps through tokens by fixed or embedded sizes and, for
 * two token families, copies referenced cells from a target sheet into the builder's writer for
 * that sheet.
 */
using System;
using System.Text;

internal partial class RecordScanner
{
	/// <summary>
	/// Returns null for any type other than Int16, Int32, Double, DateTime or String. Every numeric
	/// kind, and dates through atin, is stored as an 8-byte double after the header.
	/// </summary>
	internal static byte[] Encode(object value)
	{
		byte[] array = null;
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Int16:
			// The 11 bytes are laid out as follows: bytes 0-1 hold 9, the little-endian length
			// after the prefix (11 - 2); byte 2 holds the type 31; bytes 3-10 hold the double.
			// Decode checks for exactly that length of 9.
			array = new byte[3 + 8];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)(short)value), 0, array, 3, 8);
			break;
		case TypeCode.Int32:
			array = new byte[3 + 8];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, array, 3, 8);
			break;
		case TypeCode.Double:
			array = new byte[3 + 8];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes((double)value), 0, array, 3, 8);
			break;
		case TypeCode.DateTime:
			array = new byte[3 + 8];
			array[0] = 9;
			array[2] = 31;
			Array.Copy(BitConverter.GetBytes(CellReferenceParser2.atin((DateTime)value, false)), 0, array, 3, 8);
			break;
		case TypeCode.String:
			string text = (string)value;
			// For "ab" the array is 2 + 4 + 3 = 9 bytes and the prefix stores 7, which matches
			// Decode's charCount * 2 + 3 check for a flag byte of 1.
			array = new byte[2 + text.Length * 2 + 3];
			Array.Copy(BitConverter.GetBytes((ushort)(array.Length - 2)), 0, array, 0, 2);
			array[2] = 23;
			array[3] = (byte)text.Length;
			array[4] = 1;
			Array.Copy(Encoding.Unicode.GetBytes(text), 0, array, 5, text.Length * 2);
			break;
		}
		return array;
	}

	internal static object Decode(byte[] data, int offset)
	{
		int length = data.Length;
		// Offset -1 means the record starts with its own two-byte length. Otherwise the whole
		// array length is compared against the record sizes below, so the array must hold exactly
		// one record.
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
			// A zero flag byte means one byte per character, read as code page 28591; any other
			// value means two-byte UTF-16LE characters.
			bool compressed = data[offset + 2] == 0;
			if (compressed)
			{
				// A count that disagrees with the declared length yields null rather than a
				// partial string.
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
			// The 16-bit payload is read unsigned, so results range from 0 to 65535.
			return (int)BitConverter.ToUInt16(data, offset + 1);
		case 31:
			if (length != 9)
			{
				return null;
			}
			return BitConverter.ToDouble(data, offset + 1);
		}
		return null;
	}

	/// <summary>
	/// Mirrors Decode's length checks, and excludeStrings makes a type-23 record fail outright.
	/// Unlike Decode, a zero length is not special-cased, so the type byte is still read.
	/// </summary>
	internal static bool MatchesRecord(byte[] data, int offset, bool excludeStrings)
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
			if (excludeStrings)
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
		}
		return false;
	}

	internal static void ReadRecords(byte[] data, int start, int end, WorkbookContext source, WorkbookContext target, int sheetIndex, ElementBuilder builder, bool extended)
	{
		// Start -1 reads the length prefix, so end becomes 2 plus that length; otherwise end is
		// used as given.
		int pos = start;
		if (pos == -1)
		{
			pos = 2;
			end = pos + BitConverter.ToUInt16(data, 0);
		}
		// Each token advances pos by its own size. An unrecognised token ends the walk at once,
		// because no size can be known for it.
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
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
				// This follows the same width rule as Decode: a nonzero flag means two bytes per
				// character, so a count of 4 spans 11 bytes, while a zero flag spans 7.
				if (data[pos + 2] != 0)
				{
					pos += (ushort)(charCount * 2 + 3);
				}
				else
				{
					pos += (ushort)(charCount + 3);
				}
				break;
			}
			case 24:
				// The byte after token 24 selects the width: 25 gives 14 bytes, 29 gives 6, and
				// anything else gives just the token byte.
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
					// Attribute type 4 carries its own 16-bit count; count + 1 two-byte offsets are
					// skipped along with the 4-byte header.
					ushort skip = BitConverter.ToUInt16(data, pos + 2);
					// For example, a count of 3 skips 2 * 3 + 6 = 12 bytes.
					pos += 2 * skip + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			}
			case 28:
			case 29:
				pos += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				pos += 3;
				break;
			case 31:
				pos += 9;
				break;
			case 32:
			case 64:
			case 96:
				pos += 8;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
			case 36:
			case 68:
			case 100:
				pos += 5;
				break;
			case 37:
			case 69:
			case 101:
				pos += 9;
				break;
			case 38:
			case 39:
			case 70:
			case 71:
			case 102:
			case 103:
			case 40:
			case 72:
			case 104:
				pos += 7;
				break;
			case 41:
			case 73:
			case 105:
				pos += 3;
				break;
			case 42:
			case 74:
			case 106:
			case 44:
			case 76:
			case 108:
				pos += 5;
				break;
			case 43:
			case 75:
			case 107:
			case 45:
			case 77:
			case 109:
				pos += 9;
				break;
			case 57:
			case 89:
			case 121:
				pos += 7;
				break;
			case 58:
			case 90:
			case 122:
			{
				int targetIndex;
				int row;
				int column;
				// In the short form the reference is resolved through source. It is copied only
				// when it points at sheetIndex and maps into target; either miss skips the 7-byte
				// record.
				if (!extended)
				{
					int sheetRef = BitConverter.ToUInt16(data, pos + 1);
					int resolvedSheet = source.sft().lkz(sheetRef);
					if (resolvedSheet != sheetIndex)
					{
						pos += 7;
						break;
					}
					targetIndex = source.sft().llb(sheetRef);
					if (targetIndex < 0 || targetIndex >= target.Count)
					{
						pos += 7;
						break;
					}
					row = BitConverter.ToUInt16(data, pos + 3);
					column = data[pos + 5];
				}
				else
				{
					// The extended form stores the target index directly, with row and column two
					// bytes further on, which makes the record 9 bytes.
					targetIndex = BitConverter.ToUInt16(data, pos + 1);
					if (targetIndex >= target.Count)
					{
						pos += 9;
						break;
					}
					row = BitConverter.ToUInt16(data, pos + 5);
					column = data[pos + 7];
				}
				BlobResolver resolver = target.sfk(targetIndex).kui();
				Cell2 cell = resolver.afbi(row, column);
				if (cell != null)
				{
					CellWriter writer = builder.amoj(targetIndex);
					writer.acfs(row, column, cell.tdd());
				}
				// The step must match the form read above, or the walk would misalign on the next
				// token.
				pos += extended ? 9 : 7;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int targetIndex;
				int firstRow;
				int lastRow;
				int firstColumn;
				int lastColumn;
				if (!extended)
				{
					int sheetRef = BitConverter.ToUInt16(data, pos + 1);
					int resolvedSheet = source.sft().lkz(sheetRef);
					if (resolvedSheet != sheetIndex)
					{
						pos += 11;
						break;
					}
					targetIndex = source.sft().llb(sheetRef);
					if (targetIndex < 0 || targetIndex >= target.Count)
					{
						pos += 11;
						break;
					}
					firstRow = BitConverter.ToUInt16(data, pos + 3);
					lastRow = BitConverter.ToUInt16(data, pos + 5);
					firstColumn = data[pos + 7];
					lastColumn = data[pos + 9];
				}
				else
				{
					targetIndex = BitConverter.ToUInt16(data, pos + 1);
					if (targetIndex >= target.Count)
					{
						pos += 13;
						break;
					}
					firstRow = BitConverter.ToUInt16(data, pos + 5);
					lastRow = BitConverter.ToUInt16(data, pos + 7);
					firstColumn = data[pos + 9];
					lastColumn = data[pos + 11];
				}
				BlobResolver resolver = target.sfk(targetIndex).kui();
				// Rows missing from the resolver are skipped. Both bounds are inclusive, so rows
				// 2-3 by columns 0-1 visits four cells.
				for (int row = firstRow; row <= lastRow; row++)
				{
					Cell3 rowCells = resolver.afbc(row);
					if (rowCells == null)
					{
						continue;
					}
					for (int column = firstColumn; column <= lastColumn; column++)
					{
						Cell2 cell = rowCells.aill(column);
						if (cell != null)
						{
							CellWriter writer = builder.amoj(targetIndex);
							writer.acfs(row, column, cell.tdd());
						}
					}
				}
				pos += extended ? 13 : 11;
				break;
			}
			case 60:
			case 92:
			case 124:
				// These families have the same widths as the reference families above but copy
				// nothing.
				pos += extended ? 9 : 7;
				break;
			case 61:
			case 93:
			case 125:
				pos += extended ? 13 : 11;
				break;
			default:
				return;
			}
		}
	}
}
