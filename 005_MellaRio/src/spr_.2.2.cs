/*
 * Reads and writes the byte-encoded reference tokens that the workbook `aae` stores for formulas
 * and names. The token byte picks the layout: one group of three values holds a single cell,
 * another an area, and others a name index. Most readers take an offset of -1 to mean the array
 * starts with a four-byte little-endian length and the tokens begin at byte 4. The two builders at
 * the end write that same layout, with four zero bytes after the tokens, so their output feeds
 * back into the readers. Sheet and name text comes from `aae` through the ref-index lookup method.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal class spr⁀
{
	internal static bool ᜀ(byte[] formula, int offset)
	{
		if (formula == null)
		{
			return false;
		}
		// Without a prefix the whole array length is checked against the token size, so a
		// single-cell token must fill exactly 9 bytes: token, 2-byte ref index, 4-byte row, 2-byte
		// column.
		int length = formula.Length;
		if (offset == -1)
		{
			length = BitConverter.ToInt32(formula, 0);
			offset = 4;
		}
		byte token = formula[offset];
		switch (token)
		{
		case 58:
		case 90:
		case 122:
			return length == 9;
		case 59:
		case 91:
		case 123:
			return length == 15;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns {ref index, first row, first column, last row, last column}, or null when the length
	/// does not match the token. A single cell repeats its row and column, so cell (3,2) gives
	/// {idx,3,2,3,2}.
	/// </summary>
	internal static int[] ᜀ(aae book, byte[] formula, int offset, bool resolveRelative, int baseRow, int baseColumn)
	{
		if (formula == null || formula.Length <= 2)
		{
			return null;
		}
		int length = formula.Length;
		if (offset == -1)
		{
			length = BitConverter.ToInt32(formula, 0);
			offset = 4;
		}
		byte token = formula[offset];
		switch (token)
		{
		case 24:
			// This token is handled only when the next byte is 25 and the length is exactly 14;
			// sprⰦ then builds the result.
			if (formula[offset + 1] == 25 && length == 14)
			{
				return sprⰦ.ᜀ(book, formula, offset, baseRow, baseColumn);
			}
			return null;
		case 58:
		case 90:
		case 122:
		{
			if (length != 9)
			{
				return null;
			}
			int[] reference = new int[5];
			reference[0] = BitConverter.ToUInt16(formula, offset + 1);
			if (resolveRelative)
			{
				// With resolveRelative, the byte at offset+8, which is the second column byte,
				// goes to bff along with the base row and column.
				reference[1] = bff.ᜁ(formula, offset + 3, baseRow, formula[offset + 8]);
				reference[2] = bff.ᜀ(formula, offset + 7, baseColumn, formula[offset + 8]);
			}
			else
			{
				reference[1] = BitConverter.ToInt32(formula, offset + 3);
				reference[2] = bff.ᜁ(formula, offset + 7);
			}
			reference[3] = reference[1];
			reference[4] = reference[2];
			return reference;
		}
		case 59:
		case 91:
		case 123:
		{
			if (length != 15)
			{
				return null;
			}
			// In an area token, the rows are two int32 values at +3 and +7, and the columns come
			// from bff at +11 and +13. They are stored in the {first row, first column, last row,
			// last column} order.
			int[] area = new int[5];
			area[0] = BitConverter.ToUInt16(formula, offset + 1);
			area[1] = BitConverter.ToInt32(formula, offset + 3);
			area[3] = BitConverter.ToInt32(formula, offset + 7);
			area[2] = bff.ᜁ(formula, offset + 11);
			area[4] = bff.ᜁ(formula, offset + 13);
			return area;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Maps a ref index to a sheet through book.ᜋ() and returns two strings. Element 0 is filled
	/// only when the sheet differs from book.jwe(). Element 1 takes the name at the looked-up
	/// index, or a RecordTableEnumerator.b string with key 15 when that index is out of range. The
	/// sheet index is also returned.
	/// </summary>
	internal static string[] ᜀ(aae book, int refIndex, out int sheetIndex)
	{
		sheetIndex = book.ᜋ().ᜃ(refIndex);
		int nameIndex = book.ᜋ().ᜂ(refIndex);
		string[] array = new string[2];
		int length = 15;
		if (sheetIndex != book.jwe())
		{
			sprᴚ sprᴚ = book.ᜆ().ᜀ(sheetIndex);
			array[0] = sprᴚ.ᜀ(book.ᝅ());
			if (sprᴚ.ᜇ() != null && nameIndex >= 0 && nameIndex < sprᴚ.ᜇ().Length)
			{
				array[1] = sprᴚ.ᜇ()[nameIndex];
			}
			else
			{
				array[1] = RecordTableEnumerator.b("", length);
			}
		}
		else if (nameIndex >= 0 && nameIndex < book.Count)
		{
			array[1] = book.ᜊ(nameIndex).ᜮ();
		}
		else
		{
			array[1] = RecordTableEnumerator.b("", length);
		}
		return array;
	}

	/// <summary>
	/// Fills target from a token and returns a bool. Name tokens fetch a stored name by its 1-based
	/// index and recurse into that name's length-prefixed bytes, so the result comes from whatever
	/// token the name holds.
	/// </summary>
	internal static bool ᜀ(aae book, vp target, byte[] formula, int offset)
	{
		int errorKey = 3;
		if (formula == null || formula.Length <= 2)
		{
			return false;
		}
		int length = formula.Length;
		if (offset == -1)
		{
			length = BitConverter.ToInt32(formula, 0);
			offset = 4;
		}
		byte token = formula[offset];
		switch (token)
		{
		case 35:
		case 67:
		case 99:
		{
			if (length != 5)
			{
				return false;
			}
			ajr name = book.ᜇ().ᜁ(BitConverter.ToUInt16(formula, offset + 1) - 1);
			return ᜀ(book, target, name.ᜆ(), -1);
		}
		case 57:
		case 89:
		case 121:
		{
			if (length != 7)
			{
				return false;
			}
			int sheetIndex;
			int refIndex = BitConverter.ToUInt16(formula, offset + 1);
			string[] names = ᜀ(book, refIndex, out sheetIndex);
			target.iqf = names[0];
			target.iqg = names[1];
			// Stops with false when the second string equals the key-3 string, or when the sheet
			// differs from book.jwe().
			if (names[1] == RecordTableEnumerator.b("", errorKey))
			{
				return false;
			}
			int externalNameIndex = BitConverter.ToUInt16(formula, offset + 3) - 1;
			if (sheetIndex != book.jwe())
			{
				return false;
			}
			ajr externalName = book.ᜇ().ᜁ(externalNameIndex);
			return ᜀ(book, target, externalName.ᜆ(), -1);
		}
		case 58:
		case 90:
		case 122:
		{
			if (length != 9)
			{
				return false;
			}
			int sheetIndex;
			int refIndex = BitConverter.ToUInt16(formula, offset + 1);
			string[] names = ᜀ(book, refIndex, out sheetIndex);
			target.iqf = names[0];
			target.iqg = names[1];
			target.ᜃ = BitConverter.ToInt32(formula, offset + 3);
			target.ᜄ = bff.ᜁ(formula, offset + 7);
			target.ᜅ = target.ᜃ;
			target.ᜆ = target.ᜄ;
			// A clear bit 128 in the second column byte sets both ᜇ and ᜈ; a clear bit 64 sets
			// both ᜉ and ᜊ. For example, byte 0x40 gives true for the first pair and false for the
			// second.
			bool rowAbsolute = (formula[offset + 8] & 128) == 0;
			target.ᜈ = rowAbsolute;
			target.ᜇ = rowAbsolute;
			bool columnAbsolute = (formula[offset + 8] & 64) == 0;
			target.ᜊ = columnAbsolute;
			target.ᜉ = columnAbsolute;
			// Unlike the name case, the result here is true exactly when the second string equals
			// the key-3 string.
			return names[1] == RecordTableEnumerator.b("", errorKey);
		}
		case 59:
		case 91:
		case 123:
		{
			if (length != 15)
			{
				return false;
			}
			int sheetIndex;
			int refIndex = BitConverter.ToUInt16(formula, offset + 1);
			string[] names = ᜀ(book, refIndex, out sheetIndex);
			target.iqf = names[0];
			target.iqg = names[1];
			target.ᜃ = BitConverter.ToInt32(formula, offset + 3);
			target.ᜅ = BitConverter.ToInt32(formula, offset + 7);
			target.ᜄ = bff.ᜁ(formula, offset + 11);
			target.ᜆ = bff.ᜁ(formula, offset + 13);
			// An area has its own flag byte for each end: offset+12 belongs to the first column
			// and offset+14 to the last.
			target.ᜇ = ((formula[offset + 12] & 128) == 0);
			target.ᜉ = ((formula[offset + 12] & 64) == 0);
			target.ᜈ = ((formula[offset + 14] & 128) == 0);
			target.ᜊ = ((formula[offset + 14] & 64) == 0);
			return names[1] == RecordTableEnumerator.b("", errorKey);
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Reads a range at the given offset without checking the length. nxq and ᜁ get the first and
	/// last rows, and ᜂ and ᜃ the first and last columns. The 36/68/100 and 37/69/101 groups have
	/// no ref index, so their fields start at offset+1 rather than offset+3. Any other token leaves
	/// a default result and sets isReference to false.
	/// </summary>
	internal static aqb ᜀ(aae book, byte[] formula, int offset, int baseRow, int baseColumn, out bool isReference)
	{
		aqb result = default(aqb);
		byte token = formula[offset];
		switch (token)
		{
		case 36:
		case 68:
		case 100:
		{
			int row;
			result.ᜁ = (row = BitConverter.ToInt32(formula, offset + 1));
			result.nxq = row;
			int column;
			result.ᜃ = (column = bff.ᜁ(formula, offset + 5));
			result.ᜂ = column;
			isReference = true;
			break;
		}
		case 37:
		case 69:
		case 101:
			result.nxq = BitConverter.ToInt32(formula, offset + 1);
			result.ᜁ = BitConverter.ToInt32(formula, offset + 5);
			result.ᜂ = bff.ᜁ(formula, offset + 9);
			result.ᜃ = bff.ᜁ(formula, offset + 11);
			isReference = true;
			break;
		case 58:
		case 90:
		case 122:
		{
			int row;
			result.ᜁ = (row = BitConverter.ToInt32(formula, offset + 3));
			result.nxq = row;
			int column;
			result.ᜃ = (column = bff.ᜁ(formula, offset + 7));
			result.ᜂ = column;
			isReference = true;
			break;
		}
		case 59:
		case 91:
		case 123:
			result.nxq = BitConverter.ToInt32(formula, offset + 3);
			result.ᜁ = BitConverter.ToInt32(formula, offset + 7);
			result.ᜂ = bff.ᜁ(formula, offset + 11);
			result.ᜃ = bff.ᜁ(formula, offset + 13);
			isReference = true;
			break;
		default:
			isReference = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Formats a single-cell or area token as text and moves offset past it, by 9 or 15 bytes. Any
	/// other token returns null and leaves offset unchanged.
	/// </summary>
	internal static string ᜀ(byte[] formula, ref int offset, out bool isWholeRows, out bool isWholeColumns)
	{
		int length = 18;
		string result = null;
		isWholeRows = false;
		isWholeColumns = false;
		byte token = formula[offset];
		switch (token)
		{
		case 58:
		case 90:
		case 122:
		{
			int row = BitConverter.ToInt32(formula, offset + 3);
			int column = bff.ᜁ(formula, offset + 7);
			result = bpr.ᜀ(row, column);
			offset += 9;
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			int firstRow = BitConverter.ToInt32(formula, offset + 3);
			int lastRow = BitConverter.ToInt32(formula, offset + 7);
			int firstColumn = bff.ᜁ(formula, offset + 11);
			int lastColumn = bff.ᜁ(formula, offset + 13);
			if (firstColumn == 0 && lastColumn == 16383)
			{
				// Rows are written 1-based. For example, rows 1..2 across columns 0..16383 become
				// the key-18 string, 2, that string again, and 3, and isWholeRows is set.
				result = RecordTableEnumerator.b("", length) + (firstRow + 1) + RecordTableEnumerator.b("", length) + (lastRow + 1);
				isWholeRows = true;
			}
			else if (firstRow == 0 && lastRow == 1048575)
			{
				result = RecordTableEnumerator.b("", length) + bpr.ᜁ(firstColumn) + RecordTableEnumerator.b("", length) + bpr.ᜁ(lastColumn);
				isWholeColumns = true;
			}
			else
			{
				string str = bpr.ᜀ(firstRow, firstColumn);
				string str2 = bpr.ᜀ(lastRow, lastColumn);
				result = str + RecordTableEnumerator.b("", length) + str2;
			}
			offset += 15;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Scans a name's token bytes and joins the cell and area texts with commas. With collectAll,
	/// every text goes into rows. Otherwise whole-column areas go to columns, whole-row areas go to
	/// rows, and all others are dropped. An empty result gives null.
	/// </summary>
	internal static void ᜀ(ajr name, bool collectAll, out string rows, out string columns)
	{
		rows = null;
		columns = null;
		byte[] array = name.ᜆ();
		if (array != null)
		{
			StringBuilder rowsBuilder = new StringBuilder();
			StringBuilder columnsBuilder = new StringBuilder();
			int position = 4;
			int end = BitConverter.ToInt32(array, 0);
			bool isWholeRows = false;
			bool isWholeColumns = false;
			// The loop runs while position is below the stored length, stepping over known tokens
			// by their fixed sizes. Unknown tokens advance one byte.
			while (position < end)
			{
				byte token = array[position];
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
					string text = ᜀ(array, ref position, out isWholeRows, out isWholeColumns);
					StringBuilder target = rowsBuilder;
					bool append = true;
					if (!collectAll)
					{
						if (isWholeColumns)
						{
							target = columnsBuilder;
						}
						else if (!isWholeRows)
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
				case 61:
				case 93:
				case 125:
					position += 15;
					break;
				default:
					position++;
					break;
				}
			}
			rows = ((rowsBuilder.Length == 0) ? null : rowsBuilder.ToString());
			columns = ((columnsBuilder.Length == 0) ? null : columnsBuilder.ToString());
		}
	}

	/// <summary>
	/// Builds a length-prefixed token for a range on a sheet: an area when the rows or columns
	/// differ, otherwise a single cell. The prefix value, 15 or 9, fits in byte 0. The last four
	/// bytes stay zero.
	/// </summary>
	internal static byte[] ᜀ(aae book, int sheetIndex, aqb range)
	{
		byte[] array = null;
		int refIndex = book.ᜋ().ᜁ(book.jwe(), sheetIndex);
		if (range.nxq != range.ᜁ || range.ᜂ != range.ᜃ)
		{
			array = new byte[23];
			array[0] = 15;
			array[4] = 59;
			bff.ᜂ(array, 7, range.nxq, 0, true, false);
			bff.ᜂ(array, 11, range.ᜁ, 0, true, false);
			bff.ᜀ(array, 15, range.ᜂ, 0, true, false);
			bff.ᜀ(array, 17, range.ᜃ, 0, true, false);
		}
		else
		{
			array = new byte[17];
			array[0] = 9;
			array[4] = 58;
			bff.ᜂ(array, 7, range.nxq, 0, true, false);
			bff.ᜀ(array, 11, range.ᜂ, 0, true, false);
		}
		// The ushort cast keeps only the low 16 bits of the ref index, which is written at bytes
		// 5-6 right after the token byte.
		Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, array, 5, 2);
		return array;
	}

	/// <summary>
	/// Parses text into tokens, using a separate sprᯕ overload when the text contains a comma. A
	/// failed parse returns null. On success the tokens are wrapped in a four-byte length prefix
	/// with four zero bytes after them, the same layout the readers above expect.
	/// </summary>
	internal static byte[] ᜀ(aae book, int sheetIndex, string text)
	{
		byte[] array = null;
		bool success = false;
		if (text.IndexOf(',') != -1)
		{
			array = sprᯕ.ᜀ(book, sheetIndex, text, false, true, out success);
		}
		else
		{
			array = sprᯕ.ᜀ(book, sheetIndex, text, true, true, true, out success);
		}
		if (!success)
		{
			return null;
		}
		if (array != null)
		{
			byte[] array2 = new byte[array.Length + 8];
			Array.Copy(BitConverter.GetBytes(array.Length), 0, array2, 0, 4);
			Array.Copy(array, 0, array2, 4, array.Length);
			return array2;
		}
		return array;
	}
}
