/*
 * Decodes and encodes cell and range reference tokens inside length-prefixed formula byte arrays.
 * Several methods accept offset -1 to mean that the array starts with a 2-byte token length and
 * the tokens begin at index 2, which is the layout EncodeCellRange and EncodeStringRecord produce.
 * ReadCellInfo resolves sheet names through ResolveSheetNames and follows tokens that point at
 * defined names by recursing into those names' formula data. BuildFormulaStrings walks a whole
 * token stream and uses ReadReferenceToken to turn each reference token into text.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser
{
	/// <summary>
	/// Reports whether the token at offset is a single-cell tag whose length is 7 or an area tag
	/// whose length is 11. With offset -1 the length is the stored prefix, so [7,0,58,…] passes;
	/// otherwise it is the whole array length.
	/// </summary>
	internal static bool HasValidRecordTag(byte[] data, int offset)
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
	/// Returns [reference index, first row, first column, last row, last column], or null on a
	/// wrong tag or length. When relative is set, NumberDecoder gets the base row or column and the
	/// flag byte that follows the values.
	/// </summary>
	internal static int[] ParseAreaRefs(WorkbookContext context, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
	{
		if (data == null || data.Length <= 2)
		{
			return null;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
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
			// Single-cell layout: tag, 2-byte reference index at +1, 2-byte row at +3, column byte
			// at +5, flag byte at +6; the cell is copied into the last row and column slots so
			// callers always get a five-slot range.
			array = new int[5];
			array[0] = BitConverter.ToUInt16(data, offset + 1);
			if (relative)
			{
				array[1] = NumberDecoder.DecodeRow(data, offset + 3, baseRow, data[offset + 6]);
				array[2] = NumberDecoder.DecodeColumn(data, offset + 5, baseColumn, data[offset + 6]);
			}
			else
			{
				array[1] = BitConverter.ToUInt16(data, offset + 3);
				array[2] = data[offset + 5];
			}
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
			// Area layout: rows at +3 and +5, first column at +7 with its flags at +8, last column
			// at +9 with its flags at +10.
			array = new int[5];
			array[0] = BitConverter.ToUInt16(data, offset + 1);
			if (relative)
			{
				array[1] = NumberDecoder.DecodeRow(data, offset + 3, baseRow, data[offset + 8]);
				array[2] = NumberDecoder.DecodeColumn(data, offset + 7, baseColumn, data[offset + 8]);
				array[3] = NumberDecoder.DecodeRow(data, offset + 5, baseRow, data[offset + 10]);
				array[4] = NumberDecoder.DecodeColumn(data, offset + 9, baseColumn, data[offset + 10]);
			}
			else
			{
				array[1] = BitConverter.ToUInt16(data, offset + 3);
				array[3] = BitConverter.ToUInt16(data, offset + 5);
				array[2] = data[offset + 7];
				array[4] = data[offset + 9];
			}
			return array;
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns [book name, sheet name] for an extern-sheet reference index. For the internal book
	/// the first slot stays null. A sheet index that is out of range gets the string from
	/// RecordTableEnumerator.b("", 13) in place of a name.
	/// </summary>
	internal static string[] ResolveSheetNames(WorkbookContext context, int referenceIndex, out int bookIndex)
	{
		bookIndex = context.GetExternSheets().GetBookIndex(referenceIndex);
		int sheetIndex = context.GetExternSheets().GetFirstSheetIndex(referenceIndex);
		string[] array = new string[2];
		if (bookIndex != context.GetInternalBookIndex())
		{
			ElementBuilder book = context.GetExternalBooks().GetBook(bookIndex);
			array[0] = book.GetBookName(context.GetFilePath());
			// An external book with no sheet-name list is handled the same way as an out-of-range
			// index.
			if (book.GetSheetNames() == null || sheetIndex < 0 || sheetIndex >= book.GetSheetNames().Length)
			{
				array[1] = RecordTableEnumerator.b("", 13);
			}
			else
			{
				array[1] = book.GetSheetNames()[sheetIndex];
			}
			return array;
		}
		if (sheetIndex < 0 || sheetIndex >= context.Count)
		{
			array[1] = RecordTableEnumerator.b("", 13);
		}
		else
		{
			array[1] = context.GetWorksheet(sheetIndex).GetName();
		}
		return array;
	}

	/// <summary>
	/// Fills the record with the book, sheet and cell bounds that the token at offset points to.
	/// Name tokens are followed recursively into the named formula, read from its own length prefix
	/// via offset -1.
	/// </summary>
	internal static bool ReadCellInfo(WorkbookContext context, CellRecord9 record, byte[] data, int offset)
	{
		if (data == null || data.Length <= 2)
		{
			return false;
		}
		int length = data.Length;
		if (offset == -1)
		{
			length = BitConverter.ToUInt16(data, 0);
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
			// The stored name index is 1-based, so a value of 1 selects item 0.
			ChunkNode name = context.GetDefinedNames().GetItem(BitConverter.ToUInt16(data, offset + 1) - 1);
			return ReadCellInfo(context, record, name.GetFormulaData(), -1);
		}
		case 57:
		case 89:
		case 121:
		{
			if (length != 7)
			{
				return false;
			}
			array = ResolveSheetNames(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
			record.BookName = array[0];
			record.SheetName = array[1];
			// This branch gives up when the sheet name equals RecordTableEnumerator.b("", 5),
			// while the reference branches below return true only on that same match.
			if (array[1] == RecordTableEnumerator.b("", 5))
			{
				return false;
			}
			int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
			// Only names in the internal book are followed, because the lookup uses this
			// workbook's defined-name list.
			if (bookIndex != context.GetInternalBookIndex())
			{
				return false;
			}
			ChunkNode externalName = context.GetDefinedNames().GetItem(nameIndex);
			return ReadCellInfo(context, record, externalName.GetFormulaData(), -1);
		}
		case 58:
		case 90:
		case 122:
		{
			if (length != 7)
			{
				return false;
			}
			array = ResolveSheetNames(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
			record.BookName = array[0];
			record.SheetName = array[1];
			record.FirstRow = BitConverter.ToUInt16(data, offset + 3);
			record.FirstColumn = data[offset + 5];
			record.LastRow = record.FirstRow;
			record.LastColumn = record.FirstColumn;
			// A clear bit means absolute: flag 0x00 makes row and column absolute, 0xC0 makes both
			// relative and 0x80 makes only the row relative.
			record.FirstRowAbsolute = record.LastRowAbsolute = (data[offset + 6] & 0x80) == 0;
			record.FirstColumnAbsolute = record.LastColumnAbsolute = (data[offset + 6] & 0x40) == 0;
			return array[1] == RecordTableEnumerator.b("", 5);
		}
		case 59:
		case 91:
		case 123:
		{
			if (length != 11)
			{
				return false;
			}
			array = ResolveSheetNames(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
			record.BookName = array[0];
			record.SheetName = array[1];
			record.FirstRow = BitConverter.ToUInt16(data, offset + 3);
			record.LastRow = BitConverter.ToUInt16(data, offset + 5);
			record.FirstColumn = data[offset + 7];
			record.LastColumn = data[offset + 9];
			record.FirstRowAbsolute = (data[offset + 8] & 0x80) == 0;
			record.FirstColumnAbsolute = (data[offset + 8] & 0x40) == 0;
			record.LastRowAbsolute = (data[offset + 10] & 0x80) == 0;
			record.LastColumnAbsolute = (data[offset + 10] & 0x40) == 0;
			return array[1] == RecordTableEnumerator.b("", 5);
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Reads bounds without any length check and without resolving sheets. Tags 36/68/100 and
	/// 37/69/101 have no reference index, so their values start at +1. The reference-index tags
	/// skip two bytes and start at +3. An unknown tag sets found to false and returns a default
	/// range.
	/// </summary>
	internal static CellRange3 ReadCellRange(WorkbookContext context, byte[] data, int offset, int baseRow, int baseColumn, out bool found)
	{
		CellRange3 range = default(CellRange3);
		switch (data[offset])
		{
		case 36:
		case 68:
		case 100:
			range.FirstRow = range.LastRow = BitConverter.ToUInt16(data, offset + 1);
			range.FirstColumn = range.LastColumn = data[offset + 3];
			found = true;
			break;
		case 37:
		case 69:
		case 101:
			range.FirstRow = BitConverter.ToUInt16(data, offset + 1);
			range.LastRow = BitConverter.ToUInt16(data, offset + 3);
			range.FirstColumn = data[offset + 5];
			range.LastColumn = data[offset + 7];
			found = true;
			break;
		case 58:
		case 90:
		case 122:
			range.FirstRow = range.LastRow = BitConverter.ToUInt16(data, offset + 3);
			range.FirstColumn = range.LastColumn = data[offset + 5];
			found = true;
			break;
		case 59:
		case 91:
		case 123:
			range.FirstRow = BitConverter.ToUInt16(data, offset + 3);
			range.LastRow = BitConverter.ToUInt16(data, offset + 5);
			range.FirstColumn = data[offset + 7];
			range.LastColumn = data[offset + 9];
			found = true;
			break;
		default:
			found = false;
			break;
		}
		return range;
	}

	/// <summary>
	/// Turns the reference token at position into text and moves position past it by 7 or 11 bytes.
	/// An unknown tag returns null and leaves position unchanged.
	/// </summary>
	internal static string ReadReferenceToken(byte[] data, ref int position, out bool isRowRange, out bool isColumnRange)
	{
		string result = null;
		isRowRange = false;
		isColumnRange = false;
		switch (data[position])
		{
		case 58:
		case 90:
		case 122:
		{
			ushort row = BitConverter.ToUInt16(data, position + 3);
			byte column = data[position + 5];
			result = CellReferenceParser2.GetCellName(row, column);
			position += 7;
			return result;
		}
		case 59:
		case 91:
		case 123:
		{
			ushort firstRow = BitConverter.ToUInt16(data, position + 3);
			ushort lastRow = BitConverter.ToUInt16(data, position + 5);
			byte firstColumn = data[position + 7];
			byte lastColumn = data[position + 9];
			// An area spanning columns 0 to 255 is treated as whole rows and written with 1-based
			// row numbers. For example, rows 4 to 9 become separator, "5", separator, "10".
			if (firstColumn == 0 && lastColumn == 255)
			{
				result = string.Concat(new object[]
				{
					RecordTableEnumerator.b("", 10),
					firstRow + 1,
					RecordTableEnumerator.b("", 10),
					lastRow + 1
				});
				isRowRange = true;
			}
			else if (firstRow == 0 && lastRow == 65535)
			{
				result = RecordTableEnumerator.b("", 10) + CellReferenceParser2.GetColumnName(firstColumn) + RecordTableEnumerator.b("", 10) + CellReferenceParser2.GetColumnName(lastColumn);
				isColumnRange = true;
			}
			else
			{
				string first = CellReferenceParser2.GetCellName(firstRow, firstColumn);
				string last = CellReferenceParser2.GetCellName(lastRow, lastColumn);
				result = first + RecordTableEnumerator.b("", 10) + last;
			}
			position += 11;
			return result;
		}
		default:
			return result;
		}
	}

	/// <summary>
	/// Collects reference text from the node's token stream into comma-separated lists. With
	/// collectAll every reference goes into rowReferences. Otherwise row ranges go there, column
	/// ranges go into columnReferences, and other references are dropped. A list that stays empty
	/// is returned as null.
	/// </summary>
	internal static void BuildFormulaStrings(ChunkNode node, bool collectAll, out string rowReferences, out string columnReferences)
	{
		rowReferences = null;
		columnReferences = null;
		byte[] tokens = node.GetFormulaData();
		if (tokens == null)
		{
			return;
		}
		StringBuilder rows = new StringBuilder();
		StringBuilder columns = new StringBuilder();
		// Index 2 skips the length prefix.
		int position = 2;
		bool isRowRange = false;
		bool isColumnRange = false;
		// Each iteration advances position by at least one byte, so the walk ends.
		while (position < tokens.Length)
		{
			switch (tokens[position])
			{
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
			{
				string reference = ReadReferenceToken(tokens, ref position, out isRowRange, out isColumnRange);
				StringBuilder target = rows;
				bool append = true;
				if (!collectAll)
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
					target.Append(reference);
				}
				break;
			}
			// Other tags are skipped by fixed token sizes, so their bytes are not read as
			// reference tags.
			case 16:
				position++;
				break;
			case 41:
				position += 3;
				break;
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
		rowReferences = rows.Length == 0 ? null : rows.ToString();
		columnReferences = columns.Length == 0 ? null : columns.ToString();
	}

	/// <summary>
	/// Builds a length-prefixed token that ReadCellInfo can read back with offset -1. A one-cell
	/// range becomes a 7-byte tag 58 token and anything larger becomes an 11-byte tag 59 token. The
	/// flag bytes stay zero, which ReadCellInfo reads as absolute rows and columns.
	/// </summary>
	internal static byte[] EncodeCellRange(WorkbookContext context, int sheetIndex, CellRange3 range)
	{
		byte[] result = null;
		// The reference index comes from the extern-sheet entry for this workbook and sheetIndex,
		// and is written into bytes 3 and 4 of both layouts.
		int referenceIndex = context.GetExternSheets().FindReference(context.GetInternalBookIndex(), sheetIndex);
		if (range.FirstRow == range.LastRow && range.FirstColumn == range.LastColumn)
		{
			result = new byte[9];
			result[0] = 7;
			result[2] = 58;
			Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, result, 5, 2);
			result[7] = (byte)range.FirstColumn;
		}
		else
		{
			result = new byte[13];
			result[0] = 11;
			result[2] = 59;
			Array.Copy(BitConverter.GetBytes((ushort)range.FirstRow), 0, result, 5, 2);
			Array.Copy(BitConverter.GetBytes((ushort)range.LastRow), 0, result, 7, 2);
			result[9] = (byte)range.FirstColumn;
			result[11] = (byte)range.LastColumn;
		}
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, result, 3, 2);
		return result;
	}

	/// <summary>
	/// Parses the formula text into tokens and prefixes them with their 2-byte length. It returns
	/// null when parsing fails. A formula with a comma uses the other ParseFormula overload.
	/// </summary>
	internal static byte[] EncodeStringRecord(WorkbookContext context, int sheetIndex, string formula)
	{
		byte[] tokens = null;
		bool success = false;
		if (formula.IndexOf(',') == -1)
		{
			tokens = FormulaCodec.ParseFormula(context, sheetIndex, formula, true, true, true, out success);
		}
		else
		{
			tokens = FormulaCodec.ParseFormula(context, sheetIndex, formula, false, true, out success);
		}
		if (!success)
		{
			return null;
		}
		if (tokens == null)
		{
			return tokens;
		}
		byte[] result = new byte[tokens.Length + 2];
		// BitConverter.GetBytes on an int yields four bytes, of which only the first two are
		// copied. For example, 11 tokens give the prefix [11,0].
		Array.Copy(BitConverter.GetBytes(tokens.Length), 0, result, 0, 2);
		Array.Copy(tokens, 0, result, 2, tokens.Length);
		return result;
	}

	public RecordParser()
	{
	}
}
