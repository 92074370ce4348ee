/*
 * Reads and writes length-checked byte records that name a single cell or a rectangular cell
 * range, optionally tied to a reference index that resolves to a sheet name and book path. A
 * buffer is read either from a given offset, where the whole array length is checked, or with
 * offset -1, where a four-byte length prefix is read and the token byte sits at index 4. The
 * parsers branch on the token byte and read fixed offsets after it: a two-byte reference index,
 * four-byte rows, and two-byte columns. ReadReferenceText and BuildFormulaStrings turn records
 * into text, and EncodeCellArea and EncodeStringRecord write length-prefixed buffers with the same
 * layout.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

partial class RecordCodec
{
	/// <summary>
	/// Checks only the token byte against the expected length: 9 for a single-cell token (1 token +
	/// 2 index + 4 row + 2 column) and 15 for a range token (1 + 2 + 4 + 4 + 2 + 2).
	/// </summary>
	internal static bool IsRecordHeaderValid(byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		int length = data.Length;
		// With offset -1 the length comes from the four-byte prefix, not from data.Length, so
		// trailing bytes past the prefixed length are ignored.
		if (offset == -1)
		{
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
		}
		switch (data[offset])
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
	/// Returns five ints, or null on a length or token mismatch: [0] the reference index, [1] first
	/// row, [2] first column, [3] last row, [4] last column.
	/// </summary>
	internal static int[] ParseRecordValues(Workbook2 workbook, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
	{
		if (data == null)
		{
			return null;
		}
		// Arrays of two bytes or fewer are refused before the four-byte prefix is read.
		if (data.Length <= 2)
		{
			return null;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
		}
		byte token = data[offset];
		switch (token)
		{
		case 24:
			if (data[offset + 1] != 25)
			{
				return null;
			}
			if (length != 14)
			{
				return null;
			}
			// Token 24 is accepted only when followed by byte 25 and the length is exactly 14, and
			// it is then handed to ArrayFormulaParser.baqv.
			return ArrayFormulaParser.baqv(workbook, data, offset, baseRow, baseColumn);
		case 58:
		case 90:
		case 122:
		{
			if (length != 9)
			{
				return null;
			}
			// Layout after the token: bytes 1–2 hold the index, 3–6 the row, 7–8 the column,
			// giving the 9-byte length.
			int[] values = new int[5];
			values[0] = BitConverter.ToUInt16(data, offset + 1);
			if (relative)
			{
				// Byte 8 is the second byte of the column field, and it is passed to both
				// resolvers together with baseRow or baseColumn.
				values[1] = ValueCodec.ResolveSharedRow(data, offset + 3, baseRow, data[offset + 8]);
				values[2] = ValueCodec.ResolveSharedColumn(data, offset + 7, baseColumn, data[offset + 8]);
			}
			else
			{
				values[1] = BitConverter.ToInt32(data, offset + 3);
				values[2] = ValueCodec.ReadShortRef(data, offset + 7);
			}
			// A single cell is returned as a one-cell range, so the last row and column repeat the
			// first.
			values[3] = values[1];
			values[4] = values[2];
			return values;
		}
		case 59:
		case 91:
		case 123:
		{
			if (length != 15)
			{
				return null;
			}
			int[] array = new int[5];
			array[0] = BitConverter.ToUInt16(data, offset + 1);
			array[1] = BitConverter.ToInt32(data, offset + 3);
			// Rows sit at +3 and +7 and columns at +11 and +13; the relative flag and base
			// coordinates play no part in this branch.
			array[3] = BitConverter.ToInt32(data, offset + 7);
			array[2] = ValueCodec.ReadShortRef(data, offset + 11);
			array[4] = ValueCodec.ReadShortRef(data, offset + 13);
			return array;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns a two-element array: [0] is a formatted path only when the resolved book index
	/// differs from workbook.tdw(), and [1] is a sheet name or, for an out-of-range sheet index,
	/// the string from RecordTableEnumerator.b("", 11).
	/// </summary>
	internal static string[] ResolveSheetNames(Workbook2 workbook, int referenceIndex, out int bookIndex)
	{
		bookIndex = workbook.tds().mfa(referenceIndex);
		int sheetIndex = workbook.tds().mfc(referenceIndex);
		string[] array = new string[2];
		if (bookIndex != workbook.tdw())
		{
			FilePath path = workbook.tel().ajyu(bookIndex);
			array[0] = path.FormatPath(workbook.tdi());
			// The sheet name is taken from the path's segments by sheet index, guarded against
			// missing segments and out-of-range indexes.
			if (path.Segments() != null && sheetIndex >= 0 && sheetIndex < path.Segments().Length)
			{
				array[1] = path.Segments()[sheetIndex];
			}
			else
			{
				array[1] = RecordTableEnumerator.b("", 11);
			}
			return array;
		}
		// In this branch array[0] stays null, and the name comes from the workbook's own sheet at
		// sheetIndex.
		if (sheetIndex >= 0 && sheetIndex < workbook.Count)
		{
			array[1] = workbook.tdj(sheetIndex).loo();
		}
		else
		{
			array[1] = RecordTableEnumerator.b("", 11);
		}
		return array;
	}

	/// <summary>
	/// Fills the target format from a record and returns a flag; the two name-lookup token groups
	/// recurse into the name's own length-prefixed bytes with offset -1.
	/// </summary>
	internal static bool FillCellFormat(Workbook2 workbook, CellFormatRecord format, byte[] data, int offset)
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
			length = BitConverter.ToInt32(data, 0);
			offset = 4;
		}
		byte token = data[offset];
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
			// The stored index is one-based, so 1 becomes entry 0 of the qqj lookup.
			CellReference4 definedName = workbook.tcs().qqj(BitConverter.ToUInt16(data, offset + 1) - 1);
			return FillCellFormat(workbook, format, definedName.aaew(), -1);
		}
		case 57:
		case 89:
		case 121:
		{
			if (length != 7)
			{
				return false;
			}
			int referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			int bookIndex;
			string[] names = ResolveSheetNames(workbook, referenceIndex, out bookIndex);
			format.qgu = names[0];
			format.qgv = names[1];
			// Here a match with RecordTableEnumerator.b("", 19) returns false, whereas the cell
			// and range branches below return true on that same match.
			if (names[1] == RecordTableEnumerator.b("", 19))
			{
				return false;
			}
			int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
			// Only names in the book equal to workbook.tdw() are followed; for any other book the
			// sheet strings are filled and false is returned.
			if (bookIndex != workbook.tdw())
			{
				return false;
			}
			CellReference4 name = workbook.tcs().qqj(nameIndex);
			return FillCellFormat(workbook, format, name.aaew(), -1);
		}
		case 58:
		case 90:
		case 122:
		{
			if (length != 9)
			{
				return false;
			}
			int referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			int bookIndex;
			string[] names = ResolveSheetNames(workbook, referenceIndex, out bookIndex);
			format.qgu = names[0];
			format.qgv = names[1];
			// qgw/qgy hold first and last row and qgx/qgz first and last column; for one cell both
			// pairs get the same values.
			format.qgw = BitConverter.ToInt32(data, offset + 3);
			format.qgx = ValueCodec.ReadShortRef(data, offset + 7);
			format.qgy = format.qgw;
			format.qgz = format.qgx;
			// Byte 8 is the high byte of the column field: a clear bit 128 sets qha and qhb, and a
			// clear bit 64 sets qhc and qhd.
			bool rowAbsolute = (data[offset + 8] & 128) == 0;
			format.qhb = rowAbsolute;
			format.qha = rowAbsolute;
			bool columnAbsolute = (data[offset + 8] & 64) == 0;
			format.qhd = columnAbsolute;
			format.qhc = columnAbsolute;
			return names[1] == RecordTableEnumerator.b("", 19);
		}
		case 59:
		case 91:
		case 123:
		{
			if (length != 15)
			{
				return false;
			}
			int referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			int bookIndex;
			string[] names = ResolveSheetNames(workbook, referenceIndex, out bookIndex);
			format.qgu = names[0];
			format.qgv = names[1];
			format.qgw = BitConverter.ToInt32(data, offset + 3);
			format.qgy = BitConverter.ToInt32(data, offset + 7);
			format.qgx = ValueCodec.ReadShortRef(data, offset + 11);
			format.qgz = ValueCodec.ReadShortRef(data, offset + 13);
			// Each range endpoint takes its flags from its own column's high byte: offset+12 for
			// the first column and offset+14 for the last.
			format.qha = (data[offset + 12] & 128) == 0;
			format.qhc = (data[offset + 12] & 64) == 0;
			format.qhb = (data[offset + 14] & 128) == 0;
			format.qhd = (data[offset + 14] & 64) == 0;
			return names[1] == RecordTableEnumerator.b("", 19);
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Does no null or length check and has no offset -1 mode; offset must point straight at the
	/// token byte, and found is false for an unknown token.
	/// </summary>
	internal static CellBounds ReadCellArea(Workbook2 workbook, byte[] data, int offset, int baseRow, int baseColumn, out bool found)
	{
		CellBounds result = default(CellBounds);
		byte b = data[offset];
		switch (b)
		{
		// These tokens carry no reference index, so the row is at +1 and the column at +5.
		case 36:
		case 68:
		case 100:
		{
			int row = BitConverter.ToInt32(data, offset + 1);
			// Left and aeer receive the first and last row, and aees and Bottom the first and last
			// column, as the range cases below show.
			result.aeer = row;
			result.Left = row;
			int column = ValueCodec.ReadShortRef(data, offset + 5);
			result.Bottom = column;
			result.aees = column;
			found = true;
			return result;
		}
		case 37:
		case 69:
		case 101:
			result.Left = BitConverter.ToInt32(data, offset + 1);
			result.aeer = BitConverter.ToInt32(data, offset + 5);
			result.aees = ValueCodec.ReadShortRef(data, offset + 9);
			result.Bottom = ValueCodec.ReadShortRef(data, offset + 11);
			found = true;
			return result;
		case 58:
		case 90:
		case 122:
		{
			int row = BitConverter.ToInt32(data, offset + 3);
			result.aeer = row;
			result.Left = row;
			int column = ValueCodec.ReadShortRef(data, offset + 7);
			result.Bottom = column;
			result.aees = column;
			found = true;
			return result;
		}
		case 59:
		case 91:
		case 123:
			result.Left = BitConverter.ToInt32(data, offset + 3);
			result.aeer = BitConverter.ToInt32(data, offset + 7);
			result.aees = ValueCodec.ReadShortRef(data, offset + 11);
			result.Bottom = ValueCodec.ReadShortRef(data, offset + 13);
			found = true;
			return result;
		default:
			found = false;
			return result;
		}
	}

	/// <summary>
	/// Returns null and leaves offset unchanged for a token outside the two reference groups, so
	/// callers must advance themselves.
	/// </summary>
	internal static string ReadReferenceText(byte[] data, ref int offset, out bool wholeRows, out bool wholeColumns)
	{
		string result = null;
		wholeRows = false;
		wholeColumns = false;
		switch (data[offset])
		{
		case 58:
		case 90:
		case 122:
		{
			int row = BitConverter.ToInt32(data, offset + 3);
			int column = ValueCodec.ReadShortRef(data, offset + 7);
			result = DateConverter.avgo(row, column);
			offset += 9;
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			int firstRow = BitConverter.ToInt32(data, offset + 3);
			int lastRow = BitConverter.ToInt32(data, offset + 7);
			int firstColumn = ValueCodec.ReadShortRef(data, offset + 11);
			int lastColumn = ValueCodec.ReadShortRef(data, offset + 13);
			// Columns 0 through 16383 give row text with one-based numbers, so rows 0 and 2 print
			// as 1 and 3; this test runs first, so a range also covering rows 0 through 1048575
			// still counts as whole rows.
			if (firstColumn == 0 && lastColumn == 16383)
			{
				result = string.Concat(new object[]
				{
					RecordTableEnumerator.b("", 18),
					firstRow + 1,
					RecordTableEnumerator.b("", 18),
					lastRow + 1
				});
				wholeRows = true;
			}
			else if (firstRow == 0 && lastRow == 1048575)
			{
				result = RecordTableEnumerator.b("", 18) + DateConverter.avgp(firstColumn) + RecordTableEnumerator.b("", 18) + DateConverter.avgp(lastColumn);
				wholeColumns = true;
			}
			else
			{
				string first = DateConverter.avgo(firstRow, firstColumn);
				string last = DateConverter.avgo(lastRow, lastColumn);
				result = first + RecordTableEnumerator.b("", 18) + last;
			}
			// Advances past the 15-byte range record so the caller's loop resumes at the next
			// token.
			offset += 15;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Walks the reference's length-prefixed token bytes and joins reference text with commas;
	/// either output is null when nothing was appended.
	/// </summary>
	internal static void BuildFormulaStrings(CellReference4 reference, bool combine, out string primary, out string secondary)
	{
		primary = null;
		secondary = null;
		byte[] data = reference.aaew();
		if (data == null)
		{
			return;
		}
		StringBuilder first = new StringBuilder();
		StringBuilder second = new StringBuilder();
		int position = 4;
		int length = BitConverter.ToInt32(data, 0);
		bool wholeRows = false;
		bool wholeColumns = false;
		// Tokens 16 and 41 skip 1 and 3 bytes, tokens 61/93/125 skip 15, reference tokens advance
		// inside ReadReferenceText, and any other byte advances by one.
		while (position < length)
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
				string text = ReadReferenceText(data, ref position, out wholeRows, out wholeColumns);
				StringBuilder target = first;
				bool append = true;
				// With combine false, whole-column ranges go to secondary, whole-row ranges to
				// primary, and every other reference is dropped.
				if (!combine)
				{
					if (wholeColumns)
					{
						target = second;
					}
					else if (!wholeRows)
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
		primary = (first.Length == 0) ? null : first.ToString();
		secondary = (second.Length == 0) ? null : second.ToString();
	}

	/// <summary>
	/// Writes a length-prefixed record that the offset -1 readers accept: a 9-byte single-cell
	/// record in a 17-byte buffer or a 15-byte range record in a 23-byte buffer, whose last four
	/// bytes lie past the prefixed length and stay zero.
	/// </summary>
	internal static byte[] EncodeCellArea(Workbook2 workbook, int sheetIndex, CellBounds area)
	{
		byte[] array = null;
		int referenceIndex = workbook.tds().mfa(workbook.tdw(), sheetIndex);
		// A range record is written unless both row and column ends match, so a 1×1 area gets the
		// short form.
		if (area.Left != area.aeer || area.aees != area.Bottom)
		{
			array = new byte[23];
			array[0] = 15;
			array[4] = 59;
			ValueCodec.WriteIntOffset(array, 7, area.Left, 0, true, false);
			ValueCodec.WriteIntOffset(array, 11, area.aeer, 0, true, false);
			ValueCodec.WriteShortColumn(array, 15, area.aees, 0, true, false);
			ValueCodec.WriteShortColumn(array, 17, area.Bottom, 0, true, false);
		}
		else
		{
			array = new byte[17];
			array[0] = 9;
			array[4] = 58;
			ValueCodec.WriteIntOffset(array, 7, area.Left, 0, true, false);
			ValueCodec.WriteShortColumn(array, 11, area.aees, 0, true, false);
		}
		// The reference index is cast to ushort and stored at bytes 5–6, right after the token
		// byte, matching the +1 offset the readers use.
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 5, 2);
		return array;
	}

	/// <summary>
	/// text must be non-null, since IndexOf is called on it.
	/// </summary>
	internal static byte[] EncodeStringRecord(Workbook2 workbook, int sheetIndex, string text)
	{
		byte[] array = null;
		bool flag = false;
		// Text without a comma is built as one reference, and text with a comma is built as a
		// range list.
		if (text.IndexOf(',') == -1)
		{
			array = SpreadsheetRecordCodec.BuildFormulaRecord(workbook, sheetIndex, text, true, true, true, out flag);
		}
		else
		{
			array = SpreadsheetRecordCodec.BuildRangeListBytes(workbook, sheetIndex, text, false, true, out flag);
		}
		// A false flag returns null even when bytes were produced.
		if (!flag)
		{
			return null;
		}
		if (array == null)
		{
			return array;
		}
		// Prepends a four-byte length, so a 9-byte result becomes a 13-byte buffer whose prefix
		// reads 9.
		byte[] array2 = new byte[array.Length + 8];
		Array.Copy(BitConverter.GetBytes(array.Length), 0, array2, 0, 4);
		Array.Copy(array, 0, array2, 4, array.Length);
		return array2;
	}
}
