/*
 * Represents a relative area reference token in a formula, read from or written to records for the
 * three area-N token codes. Shared-formula expansion goes through ConvertSharedToken, which turns
 * stored offsets into absolute coordinates for a given cell and returns a plain AreaPtg. Writing
 * in the 97-2003 format stores rows and columns as offsets from a base cell kept in baseRow and
 * baseColumn. ToString temporarily shifts the stored coordinates before formatting and then puts
 * them back.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tAreaN3)]
[FormulaTokenAttribute(FormulaToken.tAreaN2)]
[FormulaTokenAttribute(FormulaToken.tAreaN1)]
[CLSCompliant(false)]
internal class RelativeAreaPtg : AreaPtg
{
	/// <summary>
	/// Row of the base cell, subtracted from each row in ToByteArray; only the coordinate
	/// constructor sets it, so otherwise it is zero and rows are written unchanged.
	/// </summary>
	private int baseRow;

	/// <summary>
	/// Column of the base cell, subtracted from both column values when writing.
	/// </summary>
	private int baseColumn;

	public RelativeAreaPtg()
	{
	}

	public RelativeAreaPtg(string value, IWorkbook book) : base(value, book)
	{
	}

	public RelativeAreaPtg(int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, IWorkbook book)
	{
		this.Initialize(row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, book);
		// Recorded after Initialize so that ToByteArray can write offsets relative to this cell.
		this.baseRow = row;
		this.baseColumn = column;
	}

	public RelativeAreaPtg(DataProvider provider, int iOffset, ExcelVersion iVersion) : base(provider, iOffset, iVersion)
	{
	}

	public short FirstColumn()
	{
		// Keeps only the low 16 bits; SetFirstColumn reverses the cast, so the same bit pattern
		// round-trips, e.g. 65535 reads back as -1 and is stored again as 65535.
		return (short)((ushort)this.GetFirstColumn());
	}

	public void SetFirstColumn(short value)
	{
		base.SetFirstColumn((int)((ushort)value));
	}

	public short LastColumn()
	{
		return (short)((ushort)this.GetLastColumn());
	}

	public void SetLastColumn(short value)
	{
		base.SetLastColumn((int)((ushort)value));
	}

	public override Ptg ConvertSharedToken(IWorkbook book, int iRow, int iCol)
	{
		// A whole-row area keeps its columns and a whole-column area keeps its rows; only relative
		// edges of other areas are shifted by the target cell.
		bool isWholeRow = this.IsWholeRow(book);
		bool isWholeColumn = this.IsWholeColumn(book);
		int columnFirst = (this.IsFirstColumnRelative() && !isWholeRow) ? iCol + this.FirstColumn() : this.FirstColumn();
		int rowFirst = (this.IsFirstRowRelative() && !isWholeColumn) ? iRow + this.GetFirstRow() : this.GetFirstRow();
		int columnLast = (this.IsLastColumnRelative() && !isWholeRow) ? iCol + this.LastColumn() : this.LastColumn();
		int rowLast = (this.IsLastRowRelative() && !isWholeColumn) ? iRow + this.GetLastRow() : this.GetLastRow();
		// Narrowing wraps out-of-range results into the old limits, e.g. iCol 250 plus a first
		// column of 10 gives 260, which becomes 4.
		if (book.Version == ExcelVersion.Version97to2003)
		{
			columnFirst = (byte)columnFirst;
			columnLast = (byte)columnLast;
			rowFirst = (ushort)rowFirst;
			rowLast = (ushort)rowLast;
		}
		Ptg ptg = new AreaPtg(rowFirst, columnFirst, rowLast, columnLast, this.GetFirstOptions(), this.GetLastOptions());
		// The new token keeps the same index 1, 2 or 3 as this one, mapped to the matching plain
		// area token.
		int index = GetAreaIndex(base.TokenCode);
		ptg.TokenCode = AreaPtg.GetTokenByIndex(index);
		return ptg;
	}

	/// <summary>
	/// Inverse of GetAreaToken; any token other than the three area-N codes throws.
	/// </summary>
	public static int GetAreaIndex(FormulaToken token)
	{
		switch (token)
		{
			case FormulaToken.tAreaN1:
				return 1;
			case FormulaToken.tAreaN2:
				return 2;
			case FormulaToken.tAreaN3:
				return 3;
			default:
				throw new ArgumentOutOfRangeException("token");
		}
	}

	public static FormulaToken GetAreaToken(int value)
	{
		switch (value)
		{
			case 1:
				return FormulaToken.tAreaN1;
			case 2:
				return FormulaToken.tAreaN2;
			case 3:
				return FormulaToken.tAreaN3;
			default:
				throw new ArgumentOutOfRangeException("formulaToken");
		}
	}

	public override byte[] ToByteArray(ExcelVersion iVersion)
	{
		if (iVersion != ExcelVersion.Version97to2003)
		{
			return base.ToByteArray(iVersion);
		}
		// Layout after the token byte: two 16-bit rows, then the first column, its options byte,
		// the last column and its options byte.
		byte[] array = base.ToByteArray(iVersion);
		int offset = 1;
		// Example: a first row of 10 with baseRow 4 is written as 6.
		int rowFirst = this.GetFirstRow() - this.baseRow;
		int rowLast = this.GetLastRow() - this.baseRow;
		int columnFirst = this.FirstColumn() - this.baseColumn;
		int columnLast = this.LastColumn() - this.baseColumn;
		// When an offset exceeds the 16-bit row or 8-bit column limit, the token byte is replaced
		// with ConvertToken's code; the offsets are still written truncated.
		if (rowFirst > 65535 || rowLast > 65535 || columnFirst > 255 || columnLast > 255)
		{
			FormulaToken formulaToken = this.ConvertToken();
			array[0] = (byte)formulaToken;
		}
		BitConverter.GetBytes((ushort)rowFirst).CopyTo(array, offset);
		offset += 2;
		BitConverter.GetBytes((ushort)rowLast).CopyTo(array, offset);
		offset += 2;
		array[offset++] = (byte)columnFirst;
		array[offset++] = this.ColumnFirstOptions;
		array[offset++] = (byte)columnLast;
		array[offset] = this.ColumnLastOptions;
		return array;
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isDefinedName, NumberFormatInfo iFormat, bool isCondition)
	{
		int rowFirst = this.GetFirstRow();
		short columnFirst = this.FirstColumn();
		int rowLast = this.GetLastRow();
		short columnLast = this.LastColumn();
		// Bit 0x80 of an options byte shifts that row by row - 1 and bit 0x40 shifts that column
		// by column - 1, wrapping past 65535 or 255; e.g. a first row of 5 at row 65535 gives
		// 65539, stored as 3.
		if ((this.GetFirstOptions() & 128) != 0)
		{
			int value = this.GetFirstRow() + (row - 1);
			if (value > 65535)
			{
				value = value - 65535 - 1;
			}
			this.SetFirstRow(value);
		}
		if ((this.GetFirstOptions() & 64) != 0)
		{
			int value = this.FirstColumn() + (column - 1);
			if (value > 255)
			{
				value = value - 255 - 1;
			}
			this.SetFirstColumn((short)value);
		}
		if ((this.GetLastOptions() & 128) != 0)
		{
			int value = this.GetLastRow() + (row - 1);
			if (value > 65535)
			{
				value = value - 65535 - 1;
			}
			this.SetLastRow(value);
		}
		if ((this.GetLastOptions() & 64) != 0)
		{
			int value = this.LastColumn() + (column - 1);
			if (value > 255)
			{
				value = value - 255 - 1;
			}
			this.SetLastColumn((short)value);
		}
		// The base formatter reads the shifted fields, so the values saved above are put back
		// afterwards; on a normal return the token is as it was before the call.
		string result = base.ToString(formulaUtil, row, column, isDefinedName, iFormat, isCondition);
		this.SetFirstRow(rowFirst);
		this.SetFirstColumn(columnFirst);
		this.SetLastRow(rowLast);
		this.SetLastColumn(columnLast);
		return result;
	}
}
