/*
 * Reads and builds byte-encoded reference records, each starting with a kind byte that picks its
 * layout: one group of kinds uses a seven-byte single-cell form, another an eleven-byte range
 * form, and a few further kinds have shorter layouts. When a reader gets offset -1, the buffer
 * begins with a 16-bit length and the record starts at byte 2, which is the shape EncodeCellRange
 * and EncodeFormula produce. ReadCellFormat fills a CellRangeFormula using ResolveCellAddress for
 * its sheet text, and follows name-index kinds by recursing into that Formula3's own prefixed
 * bytes. SplitFormulaParts walks a whole formula, handing each reference to ReadReference and
 * joining the resulting text with commas.
 */
using System;


internal partial class SpreadsheetRecordReader
{
	/// <summary>
	/// Returns true only when the kind is in the single-cell group with length 7, or in the range
	/// group with length 11. Null data gives false, and any other kind gives false.
	/// </summary>
	internal static bool CheckRecordKind(byte[] data, int offset)
	{
		if (data == null)
		{
			return false;
		}
		int length = data.Length;
		// With offset -1 the length comes from the prefix, not the array size; for a buffer
		// starting 7, 0, 58 the length is 7 and the kind byte is read at index 2.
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
	/// Returns five ints: [0] the 16-bit index after the kind byte, [1] and [3] the first and last
	/// rows, [2] and [4] the first and last columns. It returns null for null data, arrays of two
	/// bytes or fewer, unknown kinds or a length mismatch.
	/// </summary>
	internal static int[] ReadRecordOffsets(SheetContext3 context, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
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
		int[] result;
		switch (data[offset])
		{
		case 58:
		case 90:
		case 122:
			if (length != 7)
			{
				return null;
			}
			result = new int[5];
			result[0] = BitConverter.ToUInt16(data, offset + 1);
			// In the seven-byte form the flag byte follows the one-byte column at offset+6, and
			// ReferenceFormatter.axto and axtn combine each value with the base row or column
			// under that flag byte.
			if (relative)
			{
				result[1] = ReferenceFormatter.axto(data, offset + 3, baseRow, data[offset + 6]);
				result[2] = ReferenceFormatter.axtn(data, offset + 5, baseColumn, data[offset + 6]);
			}
			else
			{
				result[1] = BitConverter.ToUInt16(data, offset + 3);
				result[2] = data[offset + 5];
			}
			// A single cell is reported as a one-cell range, so callers can read every result the
			// same way.
			result[3] = result[1];
			result[4] = result[2];
			return result;
		case 59:
		case 91:
		case 123:
			if (length != 11)
			{
				return null;
			}
			result = new int[5];
			result[0] = BitConverter.ToUInt16(data, offset + 1);
			if (relative)
			{
				// In the eleven-byte form each column byte is followed by its own flag byte, at
				// offset+8 for the first corner and offset+10 for the last.
				result[1] = ReferenceFormatter.axto(data, offset + 3, baseRow, data[offset + 8]);
				result[2] = ReferenceFormatter.axtn(data, offset + 7, baseColumn, data[offset + 8]);
				result[3] = ReferenceFormatter.axto(data, offset + 5, baseRow, data[offset + 10]);
				result[4] = ReferenceFormatter.axtn(data, offset + 9, baseColumn, data[offset + 10]);
			}
			else
			{
				result[1] = BitConverter.ToUInt16(data, offset + 3);
				result[3] = BitConverter.ToUInt16(data, offset + 5);
				result[2] = data[offset + 7];
				result[4] = data[offset + 9];
			}
			return result;
		default:
			return null;
		}
	}

	/// <summary>
	/// Maps the reference index to a book index, returned through the out parameter, and a sheet
	/// index via context.tcx(). Element 0 is set only when the book differs from context.tdb();
	/// otherwise it stays null and the sheet name comes from context.tco(sheetIndex).lns().
	/// </summary>
	internal static string[] ResolveCellAddress(SheetContext3 context, int referenceIndex, out int bookIndex)
	{
		bookIndex = context.tcx().mef(referenceIndex);
		int sheetIndex = context.tcx().meh(referenceIndex);
		string[] array = new string[2];
		if (bookIndex != context.tdb())
		{
			PathValue book = context.tdq().ajxz(bookIndex);
			array[0] = book.ToChar(context.tcn());
			// A sheet index outside the book's Segments, or a null Segments, puts the value of
			// RecordTableEnumerator.b("", 15) in element 1 instead of throwing.
			if (book.Segments() == null || sheetIndex < 0 || sheetIndex >= book.Segments().Length)
			{
				array[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
				return array;
			}
			array[1] = book.Segments()[sheetIndex];
			return array;
		}
		if (sheetIndex < 0 || sheetIndex >= context.Count)
		{
			array[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
			return array;
		}
		array[1] = context.tco(sheetIndex).lns();
		return array;
	}

	/// <summary>
	/// Copies the record into formula and returns the comparison of the sheet name with
	/// RecordTableEnumerator.b("", 8). Name-index kinds recurse with offset -1, so the named
	/// formula's bytes must carry their own length prefix.
	/// </summary>
	internal static bool ReadCellFormat(SheetContext3 context, CellRangeFormula formula, byte[] data, int offset)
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
		int referenceIndex;
		int bookIndex;
		string[] array = null;
		byte kind = data[offset];
		switch (kind)
		{
		case 57:
		case 89:
		case 121:
		{
			if (length != 7)
			{
				return false;
			}
			referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			array = ResolveCellAddress(context, referenceIndex, out bookIndex);
			// The text fields are set before the checks below, so the caller keeps them even when
			// false is returned.
			formula.formulaText = array[0];
			formula.sheetName = array[1];
			if (array[1] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				return false;
			}
			// The stored name index is 1-based; a stored 0 becomes -1.
			int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
			// Only names from the current book are followed; any other book ends with false.
			if (bookIndex != context.tdb())
			{
				return false;
			}
			Formula3 name = context.tbx().qpo(nameIndex);
			return ReadCellFormat(context, formula, name.aaeb(), -1);
		}
		case 58:
		case 90:
		case 122:
			if (length != 7)
			{
				return false;
			}
			referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			array = ResolveCellAddress(context, referenceIndex, out bookIndex);
			formula.formulaText = array[0];
			formula.sheetName = array[1];
			formula.firstRow = BitConverter.ToUInt16(data, offset + 3);
			formula.firstColumn = data[offset + 5];
			formula.lastRow = formula.firstRow;
			formula.lastColumn = formula.firstColumn;
			// The flags are true when a bit is clear: 0x80 drives flagOne and flagTwo, 0x40 drives
			// flagThree and flagFour. A flag byte of 0xC0 makes all four false, and 0 makes all
			// four true.
			formula.flagOne = formula.flagTwo = (data[offset + 6] & 0x80) == 0;
			formula.flagThree = formula.flagFour = (data[offset + 6] & 0x40) == 0;
			return array[1] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case 59:
		case 91:
		case 123:
			if (length != 11)
			{
				return false;
			}
			referenceIndex = BitConverter.ToUInt16(data, offset + 1);
			array = ResolveCellAddress(context, referenceIndex, out bookIndex);
			formula.formulaText = array[0];
			formula.sheetName = array[1];
			formula.firstRow = BitConverter.ToUInt16(data, offset + 3);
			formula.lastRow = BitConverter.ToUInt16(data, offset + 5);
			formula.firstColumn = data[offset + 7];
			formula.lastColumn = data[offset + 9];
			// In the range form flagOne and flagThree come from the first corner's flag byte, and
			// flagTwo and flagFour from the last corner's.
			formula.flagOne = (data[offset + 8] & 0x80) == 0;
			formula.flagThree = (data[offset + 8] & 0x40) == 0;
			formula.flagTwo = (data[offset + 10] & 0x80) == 0;
			formula.flagFour = (data[offset + 10] & 0x40) == 0;
			return array[1] == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		case 35:
		case 67:
		case 99:
		{
			if (length != 5)
			{
				return false;
			}
			Formula3 name = context.tbx().qpo(BitConverter.ToUInt16(data, offset + 1) - 1);
			return ReadCellFormat(context, formula, name.aaeb(), -1);
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Reads row and column fields at fixed offsets without checking length. The 36, 68 and 100 and
	/// the 37, 69 and 101 kinds have no 16-bit index, so their fields start at offset+1; other
	/// kinds give found false and a default range.
	/// </summary>
	internal static CellRange4 ReadCellRange(SheetContext3 context, byte[] data, int offset, int baseRow, int baseColumn, out bool found)
	{
		CellRange4 result = default(CellRange4);
		byte b = data[offset];
		switch (b)
		{
		case 58:
		case 90:
		case 122:
			result.aedv = result.aedw = BitConverter.ToUInt16(data, offset + 3);
			result.aedx = result.aedy = data[offset + 5];
			found = true;
			break;
		case 59:
		case 91:
		case 123:
			result.aedv = BitConverter.ToUInt16(data, offset + 3);
			result.aedw = BitConverter.ToUInt16(data, offset + 5);
			result.aedx = data[offset + 7];
			result.aedy = data[offset + 9];
			found = true;
			break;
		case 36:
		case 68:
		case 100:
			result.aedv = result.aedw = BitConverter.ToUInt16(data, offset + 1);
			result.aedx = result.aedy = data[offset + 3];
			found = true;
			break;
		case 37:
		case 69:
		case 101:
			result.aedv = BitConverter.ToUInt16(data, offset + 1);
			result.aedw = BitConverter.ToUInt16(data, offset + 3);
			result.aedx = data[offset + 5];
			result.aedy = data[offset + 7];
			found = true;
			break;
		default:
			found = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Formats a single-cell or range record as text and advances position past it by 7 or 11
	/// bytes. Any other kind returns null and leaves position unchanged, so the caller must step
	/// past it.
	/// </summary>
	internal static string ReadReference(byte[] data, ref int position, out bool wholeRows, out bool wholeColumns)
	{
		string result = null;
		wholeRows = false;
		wholeColumns = false;
		byte b = data[position];
		switch (b)
		{
		case 58:
		case 90:
		case 122:
		{
			ushort row = BitConverter.ToUInt16(data, position + 3);
			byte column = data[position + 5];
			result = DateConverter.avft((int)row, (int)column);
			position += 7;
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			ushort firstRow = BitConverter.ToUInt16(data, position + 3);
			ushort lastRow = BitConverter.ToUInt16(data, position + 5);
			byte firstColumn = data[position + 7];
			byte lastColumn = data[position + 9];
			// The whole-row test runs first, so a range over columns 0 to 255 and rows 0 to 65535
			// reports only wholeRows.
			if (firstColumn == 0 && lastColumn == 255)
			{
				// Row numbers are written 1-based: firstRow 4 and lastRow 9 appear as 5 and 10.
				result = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), firstRow + 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), lastRow + 1);
				wholeRows = true;
			}
			else if (firstRow == 0 && lastRow == 65535)
			{
				result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + DateConverter.avfu((int)firstColumn) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + DateConverter.avfu((int)lastColumn);
				wholeColumns = true;
			}
			else
			{
				string text = DateConverter.avft((int)firstRow, (int)firstColumn);
				string text2 = DateConverter.avft((int)lastRow, (int)lastColumn);
				result = text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + text2;
			}
			position += 11;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Scans token bytes after the two-byte prefix, skipping known kinds by fixed sizes and any
	/// other byte by one. With includeAll every reference goes to rows. Otherwise whole-column
	/// references go to columns, whole-row references to rows, and the rest are dropped.
	/// </summary>
	internal static void SplitFormulaParts(Formula3 formula, bool includeAll, out string rows, out string columns)
	{
		rows = null;
		columns = null;
		byte[] array = formula.aaeb();
		if (array == null)
		{
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
		int num = 2;
		while (num < array.Length)
		{
			byte b = array[num];
			switch (b)
			{
			case 16:
				num++;
				break;
			case 41:
				num += 3;
				break;
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
			{
				bool wholeRows;
				bool wholeColumns;
				string value = ReadReference(array, ref num, out wholeRows, out wholeColumns);
				System.Text.StringBuilder target = stringBuilder;
				bool append = true;
				if (!includeAll)
				{
					if (wholeColumns)
					{
						target = stringBuilder2;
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
					target.Append(value);
				}
				break;
			}
			case 60:
			case 92:
			case 124:
				num += 7;
				break;
			case 61:
			case 93:
			case 125:
				num += 11;
				break;
			default:
				num++;
				break;
			}
		}
		// An empty builder yields null rather than an empty string.
		rows = ((stringBuilder.Length != 0) ? stringBuilder.ToString() : null);
		columns = ((stringBuilder2.Length != 0) ? stringBuilder2.ToString() : null);
	}

	/// <summary>
	/// Builds a length-prefixed record that the readers accept with offset -1: kind at byte 2, the
	/// index from context.tcx().mef at bytes 3 and 4, then rows and columns. A range whose two
	/// corners are equal takes the nine-byte single-cell form.
	/// </summary>
	internal static byte[] EncodeCellRange(SheetContext3 context, int sheetIndex, CellRange4 range)
	{
		byte[] result = null;
		int num = context.tcx().mef(context.tdb(), sheetIndex);
		if (range.aedv == range.aedw && range.aedx == range.aedy)
		{
			result = new byte[9];
			result[0] = 7;
			result[2] = 58;
			Array.Copy(BitConverter.GetBytes((ushort)range.aedv), 0, result, 5, 2);
			// The flag bytes stay zero, so ReadCellFormat sets all four flags true for this
			// record. Columns above 255 wrap in the byte cast.
			result[7] = (byte)range.aedx;
		}
		else
		{
			result = new byte[13];
			result[0] = 11;
			result[2] = 59;
			Array.Copy(BitConverter.GetBytes((ushort)range.aedv), 0, result, 5, 2);
			Array.Copy(BitConverter.GetBytes((ushort)range.aedw), 0, result, 7, 2);
			result[9] = (byte)range.aedx;
			result[11] = (byte)range.aedy;
		}
		Array.Copy(BitConverter.GetBytes((ushort)num), 0, result, 3, 2);
		return result;
	}

	internal static byte[] EncodeFormula(SheetContext3 context, int sheetIndex, string text)
	{
		byte[] array = null;
		bool success = false;
		// Text without a comma uses the qzz overload with three flags; text with a comma uses the
		// overload with two.
		if (text.IndexOf(',') == -1)
		{
			array = StringHelper.qzz(context, sheetIndex, text, true, true, true, out success);
		}
		else
		{
			array = StringHelper.qzz(context, sheetIndex, text, false, true, out success);
		}
		if (!success)
		{
			return null;
		}
		// A null result with success set is returned as null, with no prefix added.
		if (array == null)
		{
			return array;
		}
		byte[] array2 = new byte[array.Length + 2];
		// Only the first two of the four bytes that BitConverter gives for the int length are
		// copied, forming the 16-bit prefix that the readers expect.
		Array.Copy(BitConverter.GetBytes(array.Length), 0, array2, 0, 2);
		Array.Copy(array, 0, array2, 2, array.Length);
		return array2;
	}
}
