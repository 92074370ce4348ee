/*
 * Walks a packed formula token stream in a byte buffer and turns reference, error-reference,
 * string and array tokens into objects. It keeps two cursors. m_begin moves over the fixed-size
 * tokens, and m_recordEnd moves over a separate trailing block that holds array values and the
 * strings that follow them. SetData must be called first to place both cursors. After that, each
 * Read or Describe call reads the token at m_begin and moves past it, while ScanNextRecord only
 * skips one. Array tokens read or skip their values at m_recordEnd in token order, so the two
 * cursors stay in step.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal class FormulaTokenReader : RecordStreamReader
{
	public override void SetData(byte[] data, int begin, int end)
	{
		this.m_data = data;
		// A negative end means the token block has a 4-byte length prefix at begin. For example,
		// begin 10 with a stored length of 20 gives m_begin 14, m_end 34 and m_recordEnd 38,
		// because the trailing block starts 4 bytes past the tokens. Otherwise the trailing block
		// starts right at end.
		if (end < 0)
		{
			this.m_begin = begin + 4;
			this.m_end = this.m_begin + BitConverter.ToInt32(this.m_data, begin);
			this.m_recordEnd = this.m_end + 4;
		}
		else
		{
			this.m_begin = begin;
			this.m_end = end;
			this.m_recordEnd = this.m_end;
		}
	}

	public override bool ScanNextRecord()
	{
		// Skips the token at m_begin by its code's fixed size and returns true, or lets the base
		// class handle any code not listed here.
		switch (this.m_data[this.m_begin])
		{
		case 1:
		case 2:
		case 36:
		case 42:
		case 44:
		case 68:
		case 74:
		case 76:
		case 100:
		case 106:
		case 108:
			this.m_begin += 7;
			return true;
		case 37:
		case 43:
		case 45:
		case 69:
		case 75:
		case 77:
		case 101:
		case 107:
		case 109:
			this.m_begin += 13;
			return true;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			this.m_begin += 9;
			return true;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			this.m_begin += 15;
			return true;
		case 23:
			// The 2-byte count is in UTF-16 characters, so the token takes 3 + 2 × count bytes. A
			// count of 5 skips 13 bytes.
			this.m_begin += 3 + 2 * BitConverter.ToUInt16(this.m_data, this.m_begin + 1);
			return true;
		case 32:
		case 64:
		case 96:
			// The array's values must be passed over in the trailing block first, so that
			// m_recordEnd points at the values of the next array token.
			this.SkipArrayValues();
			this.m_begin += 15;
			return true;
		default:
			return base.ScanNextRecord();
		}
	}

	public override CellCursor ReadReference(ParseContext context)
	{
		// Builds a cursor from the reference token at m_begin and moves past it. For an unknown
		// code it returns null and does not move.
		switch (this.m_data[this.m_begin])
		{
		case 1:
		case 2:
		case 36:
		case 68:
		case 100:
		{
			CellCursor cell = new CellCursor();
			cell.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 1));
			// The column word at +5 overlaps the flags byte at +6, which is its high byte. Masking
			// with 16383 keeps the low 14 bits and drops the two flag bits that are read next.
			cell.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 5) & 16383);
			byte flags = this.m_data[this.m_begin + 6];
			// A clear flag bit means absolute: bit 128 is for the row and bit 64 is for the
			// column.
			cell.SetFirstRowAbsolute((flags & 128) == 0);
			cell.SetFirstColumnAbsolute((flags & 64) == 0);
			cell.CollapseToCell();
			this.m_begin += 7;
			return cell;
		}
		case 37:
		case 69:
		case 101:
		{
			CellCursor area = new CellCursor();
			// Area layout: first row at +1, last row at +5, first column at +9 and last column at
			// +11. The flags for each pair are in the high byte of its column word, at +10 and
			// +12.
			area.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 1));
			area.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_begin + 5));
			area.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 9) & 16383);
			area.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383);
			byte flags = this.m_data[this.m_begin + 10];
			area.SetFirstRowAbsolute((flags & 128) == 0);
			area.SetFirstColumnAbsolute((flags & 64) == 0);
			flags = this.m_data[this.m_begin + 12];
			area.SetLastRowAbsolute((flags & 128) == 0);
			area.SetLastColumnAbsolute((flags & 64) == 0);
			area.MakeArea();
			area.SetIsArea(true);
			this.m_begin += 13;
			return area;
		}
		case 44:
		case 76:
		case 108:
		{
			CellCursor cell = new CellCursor();
			byte flags = this.m_data[this.m_begin + 6];
			// In this group the stored values are used directly where the flag bit is clear. Where
			// it is set, the context offset is added and the result wraps modulo the row and
			// column limits. For example, row 1048570 plus offset 10 gives 1048580 % 1048576 = 4.
			if ((flags & 128) == 0)
			{
				cell.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 1));
				cell.SetFirstRowAbsolute(true);
			}
			else
			{
				cell.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_begin + 1) + context.RowOffset) % 1048576);
				cell.SetFirstRowAbsolute(false);
			}
			if ((flags & 64) == 0)
			{
				cell.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 5) & 16383);
				cell.SetFirstColumnAbsolute(true);
			}
			else
			{
				cell.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_begin + 5) & 16383) + context.ColumnOffset) % 16384);
				cell.SetFirstColumnAbsolute(false);
			}
			cell.CollapseToCell();
			this.m_begin += 7;
			return cell;
		}
		case 45:
		case 77:
		case 109:
		{
			CellCursor area = new CellCursor();
			byte flags = this.m_data[this.m_begin + 10];
			if ((flags & 128) == 0)
			{
				area.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 1));
				area.SetFirstRowAbsolute(true);
			}
			else
			{
				area.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_begin + 1) + context.RowOffset) % 1048576);
				area.SetFirstRowAbsolute(false);
			}
			if ((flags & 64) == 0)
			{
				area.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 9) & 16383);
				area.SetFirstColumnAbsolute(true);
			}
			else
			{
				area.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_begin + 9) & 16383) + context.ColumnOffset) % 16384);
				area.SetFirstColumnAbsolute(false);
			}
			flags = this.m_data[this.m_begin + 12];
			if ((flags & 128) == 0)
			{
				area.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_begin + 5));
				area.SetLastRowAbsolute(true);
			}
			else
			{
				area.SetLastRow((BitConverter.ToInt32(this.m_data, this.m_begin + 5) + context.RowOffset) % 1048576);
				area.SetLastRowAbsolute(false);
			}
			if ((flags & 64) == 0)
			{
				area.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383);
				area.SetLastColumnAbsolute(true);
			}
			else
			{
				area.SetLastColumn(((BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383) + context.ColumnOffset) % 16384);
				area.SetLastColumnAbsolute(false);
			}
			area.MakeArea();
			area.SetIsArea(true);
			this.m_begin += 13;
			return area;
		}
		case 58:
		case 90:
		case 122:
		{
			CellCursor cell = new CellCursor();
			// The 2-byte index at +1 is looked up in the workbook's extern sheet list, which moves
			// the row and column fields two bytes later than in the plain cell form.
			cell.SetSheet(context.GetWorkbook().GetExternSheets().GetSheet((int)BitConverter.ToUInt16(this.m_data, this.m_begin + 1)));
			cell.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 3));
			cell.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 7) & 16383);
			byte flags = this.m_data[this.m_begin + 8];
			cell.SetFirstRowAbsolute((flags & 128) == 0);
			cell.SetFirstColumnAbsolute((flags & 64) == 0);
			cell.CollapseToCell();
			this.m_begin += 9;
			return cell;
		}
		case 59:
		case 91:
		case 123:
		{
			CellCursor area = new CellCursor();
			area.SetSheet(context.GetWorkbook().GetExternSheets().GetSheet((int)BitConverter.ToUInt16(this.m_data, this.m_begin + 1)));
			// Cell formulas keep the stored coordinates, like the plain area form. Any other
			// formula type applies the context offsets to the parts whose flag bit is set. Here
			// the rows wrap modulo 65536 and the columns modulo 256.
			if (context.FormulaType == FormulaType.Cell)
			{
				area.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 3));
				area.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_begin + 7));
				area.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383);
				area.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 13) & 16383);
				byte flags = this.m_data[this.m_begin + 12];
				area.SetFirstRowAbsolute((flags & 128) == 0);
				area.SetFirstColumnAbsolute((flags & 64) == 0);
				flags = this.m_data[this.m_begin + 14];
				area.SetLastRowAbsolute((flags & 128) == 0);
				area.SetLastColumnAbsolute((flags & 64) == 0);
			}
			else
			{
				byte flags = this.m_data[this.m_begin + 12];
				if ((flags & 128) == 0)
				{
					area.SetFirstRow(BitConverter.ToInt32(this.m_data, this.m_begin + 3));
					area.SetFirstRowAbsolute(true);
				}
				else
				{
					area.SetFirstRow((BitConverter.ToInt32(this.m_data, this.m_begin + 3) + context.RowOffset) % 65536);
					area.SetFirstRowAbsolute(false);
				}
				if ((flags & 64) == 0)
				{
					area.SetFirstColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383);
					area.SetFirstColumnAbsolute(true);
				}
				else
				{
					area.SetFirstColumn(((BitConverter.ToUInt16(this.m_data, this.m_begin + 11) & 16383) + context.ColumnOffset) % 256);
					area.SetFirstColumnAbsolute(false);
				}
				flags = this.m_data[this.m_begin + 14];
				if ((flags & 128) == 0)
				{
					area.SetLastRow(BitConverter.ToInt32(this.m_data, this.m_begin + 7));
					area.SetLastRowAbsolute(true);
				}
				else
				{
					area.SetLastRow((BitConverter.ToInt32(this.m_data, this.m_begin + 7) + context.RowOffset) % 65536);
					area.SetLastRowAbsolute(false);
				}
				if ((flags & 64) == 0)
				{
					area.SetLastColumn(BitConverter.ToUInt16(this.m_data, this.m_begin + 13) & 16383);
					area.SetLastColumnAbsolute(true);
				}
				else
				{
					area.SetLastColumn(((BitConverter.ToUInt16(this.m_data, this.m_begin + 13) & 16383) + context.ColumnOffset) % 256);
					area.SetLastColumnAbsolute(false);
				}
			}
			area.MakeArea();
			area.SetIsArea(true);
			this.m_begin += 15;
			return area;
		}
		default:
			return null;
		}
	}

	public override string Describe()
	{
		string text;
		// Returns the text carried by a string token or by an array's trailing data, and returns
		// null for any other token.
		switch (this.m_data[this.m_begin])
		{
		case 23:
			// Any failure while reading, such as a count that runs past the buffer, is rethrown as
			// a damaged-data formula error.
			try
			{
				int length = BitConverter.ToUInt16(this.m_data, this.m_begin + 1) * 2;
				text = Encoding.Unicode.GetString(this.m_data, this.m_begin + 3, length);
				this.m_begin += length + 3;
			}
			catch
			{
				throw new FormulaException(ErrorCode2.BIFFDataDamaged, RecordTableEnumerator.b("Krimri ÙÝwÂYC½ÝúÙ\u0001ô¨v®athæ\u0083LRïÂ\\¼¢ñ ¤pnl®ñr\0ÔÄ{&<òýÝ>î=&³ÖS", 6));
			}
			return text;
		case 32:
		case 64:
		case 96:
			// Only a type byte of 1 at m_recordEnd marks a string. This path advances m_recordEnd
			// only and leaves m_begin on the array token.
			if (this.m_data[this.m_recordEnd] != 1)
			{
				return null;
			}
			try
			{
				int length = BitConverter.ToUInt16(this.m_data, this.m_recordEnd + 1) * 2;
				text = Encoding.Unicode.GetString(this.m_data, this.m_recordEnd + 3, length);
				this.m_recordEnd += length + 3;
			}
			catch
			{
				throw new FormulaException(ErrorCode2.BIFFDataDamaged, RecordTableEnumerator.b("Krimri ÙÝwÂYC½ÝúÙ\u0001ô¨v®athæ\u0083LRïÂ\\¼¢ñ ¤pnl®ñr\0ÔÄ{&<òýÝ>î=&³ÖS", 6));
			}
			return text;
		default:
			return null;
		}
	}

	public override ErrorValues ReadErrorReference(ParseContext context)
	{
		ErrorValues result;
		// Reads error-reference tokens as a Ref error and skips each one by the same size that
		// ScanNextRecord uses. The sheet forms also record the sheet taken from the extern sheet
		// list.
		switch (this.m_data[this.m_begin])
		{
		case 42:
		case 74:
		case 106:
			result = new ErrorValues(ErrorCode.Ref);
			this.m_begin += 7;
			return result;
		case 43:
		case 75:
		case 107:
			result = new ErrorValues(ErrorCode.Ref);
			this.m_begin += 13;
			return result;
		case 60:
		case 92:
		case 124:
			result = new ErrorValues(ErrorCode.Ref, context.GetWorkbook().GetExternSheets().GetSheet((int)BitConverter.ToUInt16(this.m_data, this.m_begin + 1)));
			this.m_begin += 9;
			return result;
		case 61:
		case 93:
		case 125:
			result = new ErrorValues(ErrorCode.Ref, context.GetWorkbook().GetExternSheets().GetSheet((int)BitConverter.ToUInt16(this.m_data, this.m_begin + 1)));
			this.m_begin += 15;
			return result;
		default:
			return null;
		}
	}

	public override ArrayElement[][] ReadArray()
	{
		// The trailing block stores the column count before the row count, and each count is 4
		// bytes. The result is indexed as values[row][column].
		int columnCount = BitConverter.ToInt32(this.m_data, this.m_recordEnd);
		this.m_recordEnd += 4;
		int rowCount = BitConverter.ToInt32(this.m_data, this.m_recordEnd);
		this.m_recordEnd += 4;
		this.CheckArraySize(columnCount, rowCount);
		ArrayElement[][] values = new ArrayElement[rowCount][];
		for (int row = 0; row < rowCount; row++)
		{
			values[row] = new ArrayElement[columnCount];
			for (int column = 0; column < columnCount; column++)
			{
				// Each element begins with a type byte. Type 0 is followed by an 8-byte double, 1
				// by a counted UTF-16 string, 2 by a one-byte boolean, and 4 by an error code that
				// takes a 5-byte slot.
				switch (this.m_data[this.m_recordEnd])
				{
				case 0:
					values[row][column] = new EvaluationResult(BitConverter.ToDouble(this.m_data, this.m_recordEnd + 1));
					this.m_recordEnd += 9;
					break;
				case 1:
					try
					{
						int length = BitConverter.ToUInt16(this.m_data, this.m_recordEnd + 1) * 2;
						values[row][column] = new StringToken(Encoding.Unicode.GetString(this.m_data, this.m_recordEnd + 3, length));
						this.m_recordEnd += length + 3;
					}
					catch
					{
						throw new FormulaException(ErrorCode2.BIFFDataDamaged, RecordTableEnumerator.b("", 4));
					}
					break;
				case 2:
					values[row][column] = new BooleanOperand(this.m_data[this.m_recordEnd + 1] != 0);
					this.m_recordEnd += 2;
					break;
				case 4:
					values[row][column] = new ErrorValues(DateConverter.GetErrorCode(this.m_data[this.m_recordEnd + 1]));
					this.m_recordEnd += 5;
					break;
				default:
					// An unknown type byte is logged, and that element is left null.
					ExceptionLogger.Log(RecordTableEnumerator.b("", 4) + this.m_data[this.m_recordEnd]);
					break;
				}
			}
		}
		// Only after the trailing values are read is m_begin moved past the 15-byte array token
		// itself.
		this.m_begin += 15;
		return values;
	}

	private void CheckArraySize(int columnCount, int rowCount)
	{
		// Each element takes at least one byte, so any count or product larger than the bytes left
		// after m_recordEnd must be damaged data. The product is taken in long so that it cannot
		// overflow. For example, 65536 × 65536 would wrap to 0 in int, but in long it is
		// 4294967296, which is rejected.
		long remaining = (long)this.m_data.Length - this.m_recordEnd;
		if (columnCount < 0 || rowCount < 0 || columnCount > remaining || rowCount > remaining || (long)columnCount * rowCount > remaining)
		{
			throw new FormulaException(ErrorCode2.BIFFDataDamaged, RecordTableEnumerator.b("", 4));
		}
	}

	private void SkipArrayValues()
	{
		// Uses the same element sizes as ReadArray but builds nothing. It only moves m_recordEnd
		// past the values.
		int columnCount = BitConverter.ToInt32(this.m_data, this.m_recordEnd);
		this.m_recordEnd += 4;
		int rowCount = BitConverter.ToInt32(this.m_data, this.m_recordEnd);
		this.m_recordEnd += 4;
		this.CheckArraySize(columnCount, rowCount);
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				switch (this.m_data[this.m_recordEnd])
				{
				case 0:
					this.m_recordEnd += 9;
					break;
				case 1:
					this.m_recordEnd += BitConverter.ToUInt16(this.m_data, this.m_recordEnd + 1) * 2 + 3;
					break;
				case 2:
					this.m_recordEnd += 2;
					break;
				case 4:
					this.m_recordEnd += 5;
					break;
				default:
					ExceptionLogger.Log(RecordTableEnumerator.b("", 10) + this.m_data[this.m_recordEnd]);
					break;
				}
			}
		}
	}
}
