/*
 * Turns the stored offsets of a shared-formula area token into absolute cells, one token type
 * under three token codes. ConvertSharedToken adds the host cell's row and column to each
 * coordinate whose relative test passes, narrows the results for the 97-2003 format, and builds a
 * plain area token with the mapped code. ToByteArray writes coordinates minus the based row and
 * column. ToString shifts the coordinates for formatting and then restores them.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAreaN2)]
[FormulaTokenAttribute(FormulaToken.tAreaN3)]
[FormulaTokenAttribute(FormulaToken.tAreaN1)]
internal class RelativeAreaNToken : ReferenceFactory
{
	/// <summary>
	/// Subtracted from the rows in ToByteArray. It stays zero unless the reference-based
	/// constructor sets it.
	/// </summary>
	private int m_basedRow;
	private int m_basedCol;

	public RelativeAreaNToken()
	{ }

	public RelativeAreaNToken(string name, IWorkbook book)
		: base(name, book) { }


	public RelativeAreaNToken(int firstRow, int lastRow, string firstColumn, 
		string lastColumn, string firstTabName, string lastTabName,
		bool isDefinedName, IWorkbook book)
	{
		InitializeFromReference(firstRow, lastRow, firstColumn, 
			lastColumn, firstTabName, lastTabName,
			isDefinedName, book);

		m_basedRow = firstRow;
		m_basedCol = lastRow;
	}

	public RelativeAreaNToken(DataProvider dataProvider, int offset, ExcelVersion version)
		: base(dataProvider, offset, version) { }

	/// <summary>
	/// Reads the column as a signed 16-bit offset, so a stored 65535 becomes -1.
	/// </summary>
	public short FirstColumn2()
	{
		return (short)(ushort)FirstColumn();
	}

	/// <summary>
	/// The inverse conversion, so -1 is stored as 65535.
	/// </summary>
	public void SetFirstColumn(short value)
	{
		base.SetFirstColumn((int)(ushort)value);
	}

	public short LastColumn2()
	{
		return (short)(ushort)LastColumn();
	}

	public void SetLastColumn(short value)
	{
		base.SetLastColumn((int)(ushort)value);
	}

	public override Ptg ConvertSharedToken(IWorkbook book, int row, int column)
	{
		// When IsFullColumnRange is true, columns keep their stored values; when ReachesLastRow is
		// true, rows do.
		bool isFullColumn = IsFullColumnRange(book);
		bool reachesLastRow = ReachesLastRow(book);

		// For example, host column 5 with a stored first column of -2 gives column 3.
		int firstCol = (IsFirstColumnRelative() && !isFullColumn)
			? column + FirstColumn2()
			: FirstColumn2();

		int firstRow = (IsFirstRowRelative() && !reachesLastRow)
			? row + FirstRow()
			: FirstRow();

		int lastCol = (IsLastColumnRelative() && !isFullColumn)
			? column + LastColumn2()
			: LastColumn2();

		int lastRow = (IsLastRowRelative() && !reachesLastRow)
			? row + LastRow()
			: LastRow();

		// Narrowed to 8-bit columns and 16-bit rows, so a column result of -2 wraps to 254.
		if (book.Version == ExcelVersion.Version97to2003)
		{
			firstCol = (byte)firstCol;
			lastCol = (byte)lastCol;
			firstRow = (ushort)firstRow;
			lastRow = (ushort)lastRow;
		}

		Ptg area = new ReferenceFactory(firstRow, firstCol, 
			lastRow, lastCol, FirstFlags(), LastFlags());

		// Maps tAreaN1, tAreaN2 and tAreaN3 to 1, 2 and 3, then TokenFromCode picks the matching
		// code for the new area token.
		int workbookToken = TokenToIndex(TokenCode);
		area.TokenCode = ReferenceFactory.TokenFromCode(workbookToken);

		return area;
	}

	/// <summary>
	/// The inverse of IndexToToken. Any other token throws ArgumentOutOfRangeException.
	/// </summary>
	public static int TokenToIndex(FormulaToken token)
	{
		switch (token)
		{
			case FormulaToken.tAreaN1 :
				return 1;
			case FormulaToken.tAreaN2 :
				return 2;
			case FormulaToken.tAreaN3 :
				return 3;
			default:
				throw new ArgumentOutOfRangeException("token");
		}
	}

	public static FormulaToken IndexToToken(int formulaType)
	{
		switch (formulaType)
		{
			case 1:
				return FormulaToken.tAreaN1;
			case 2:
				return FormulaToken.tAreaN2;
			case 3:
				return FormulaToken.tAreaN3;
			default:
				throw new ArgumentOutOfRangeException("formulaType");
		}
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		if (version != ExcelVersion.Version97to2003)
			return base.ToByteArray(version);

		byte[] data = base.ToByteArray(version);
		int offset = 1;
		int firstRow = FirstRow() - m_basedRow;
		int lastRow = LastRow() - m_basedRow;
		int firstColumn = FirstColumn2() - m_basedCol;
		int lastColumn = LastColumn2() - m_basedCol;

		// Only the upper bounds are checked. When a bound is exceeded, the first byte is replaced
		// by GetFormulaToken's code; negative values wrap through the casts below.
		if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255 || lastColumn > 255)
		{
			FormulaToken temp = GetFormulaToken();
			data[0] = (byte)temp;
		}

		// Layout after the token byte: first row and last row as 16-bit values, then first column,
		// first flags, last column and last flags, one byte each.
		BitConverter.GetBytes((ushort) firstRow).CopyTo(data, offset);
		offset += 2;
		BitConverter.GetBytes((ushort) lastRow).CopyTo(data, offset);
		offset += 2;
		data[offset++] = (byte) firstColumn;
		data[offset++] = firstFlags;
		data[offset++] = (byte) lastColumn;
		data[offset] = lastFlags;

		return data;
	}

	public override string ToString(FormulaUtil util, int row, int column, bool reversed,
		System.Globalization.NumberFormatInfo numberFormat, bool usePrintableCharacters)
	{
		int firstRow = FirstRow();
		short firstCol = FirstColumn2();
		int lastRow = LastRow();
		short lastCol = LastColumn2();

		// With bit 128 of the first flags set, the row moves by row - 1 and wraps past 65535. For
		// example, a stored 65535 with row 3 gives 65537, which wraps to 1.
		if ((FirstFlags() & 128) != 0)
		{
			int newFirstRow = FirstRow() + (row - 1);
			if (newFirstRow > 65535)
				newFirstRow = FirstRow() + (row - 1) - 65535 - 1;
			SetFirstRow(newFirstRow);
		}

		if ((FirstFlags() & 64) != 0)
		{
			int newFirstCol = FirstColumn2() + (column - 1);
			if (newFirstCol > 255)
				newFirstCol = FirstColumn2() + (column - 1) - 255 - 1;
			SetFirstColumn((short)newFirstCol);
		}

		if ((LastFlags() & 128) != 0)
		{
			int newLastRow = LastRow() + (row - 1);
			if (newLastRow > 65535)
				newLastRow = LastRow() + (row - 1) - 65535 - 1;
			SetLastRow(newLastRow);
		}

		if ((LastFlags() & 64) != 0)
		{
			int newLastCol = LastColumn2() + (column - 1);
			if (newLastCol > 255)
				newLastCol = LastColumn2() + (column - 1) - 255 - 1;
			SetLastColumn((short)newLastCol);
		}

		// The base class formats the shifted coordinates. The original values are then put back,
		// so the token is unchanged after the call.
		string resultString = base.ToString(util, row, column, reversed,
			numberFormat, usePrintableCharacters);

		SetFirstRow(firstRow);
		SetFirstColumn(firstCol);
		SetLastRow(lastRow);
		SetLastColumn(lastCol);

		return resultString;
	}
}
