/*
 * Formula token for the tRefN1 to tRefN3 codes whose row and column are offsets from an anchor
 * cell, not absolute positions. The constructor turns absolute coordinates into offsets.
 * ConvertSharedToken adds a concrete anchor back, giving a plain reference token with the same
 * options. ToString rebuilds display coordinates from the anchor. The two static methods convert
 * between a tRefN code and its variant number, so a variant is kept when the token is converted.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tRefN1)]
[FormulaTokenAttribute(FormulaToken.tRefN2)]
[FormulaTokenAttribute(FormulaToken.tRefN3)]
[CLSCompliant(false)]
internal class RelativeRefToken : BitFlagHelper
{//RefN
	#region Constructors

	public RelativeRefToken() : base() { }
	public RelativeRefToken(DataProvider arrData, int iOffset, ExcelVersion version)
		: base(arrData, iOffset, version) { }
	public RelativeRefToken(int row, int column, string defRowsType, string defColumnsType, bool bForceConvert)
		: this()
	{
		// Whatever Init sets is then made relative to the anchor. For example, if Init leaves row
		// 10 and the anchor row is 3, the stored row becomes 7.
		Init(row, column, defRowsType, defColumnsType, bForceConvert);
		SetColumn(GetColumn() - column);
		SetRow(GetRow() - row);
		SetColumnRelative(true);
		SetRowRelative(true);
	}
	#endregion

	#region Override Methods

	public override Ptg ConvertSharedToken(IWorkbook book, int iRow, int iColumn)
	{
		int column = GetColumn();
		int row = GetRow();

		// Only the parts marked relative get the anchor added. For example, stored column 3 with
		// iColumn 2 gives 5.
		if (IsColumnRelative())
			column = iColumn + column;
		if (IsRowRelative())
			row = iRow + row;

		if (book.Version == ExcelVersion.Version97to2003)
		{
			// Older files keep only the low bits, so column 260 wraps to 4 and row -1 becomes
			// 65535.
			column = (byte)column;
			row = (ushort)row;
		}
		BitFlagHelper ptg = new BitFlagHelper(row, column, GetOptions());
		// The tRefN variant number picks the matching plain reference code; a code outside tRefN1
		// to tRefN3 throws here.
		int tokenIndex = GetTokenIndex(TokenCode);
		ptg.TokenCode = BitFlagHelper.GetRefTokenCode(tokenIndex);
		return ptg;
	}

	public override string ToString(FormulaUtil formulaUtil, int iRow, int iColumn,
									bool bShowRelationRowAndColumn, NumberFormatInfo numberFmt, bool bForDataVal)
	{
		// The short cast reads a stored value such as 65535 back as the negative offset -1.
		short row = (short)GetRow();
		short column = (short)GetColumn();

		int iDifRow;
		// For example, iRow 5 with offset -1 gives abs(5 - 1 - 1) = 3.
		if (IsRowRelative())
			iDifRow = System.Math.Abs(iRow + row - 1);
		else
			iDifRow = GetRow();
		int iDifCol;
		if (IsColumnRelative())
			iDifCol = System.Math.Abs(iColumn + column - 1);
		else
			iDifCol = GetColumn();
		return BitFlagHelper.FormatReference(iRow, iColumn, iDifRow, iDifCol,
										 IsRowRelative(),
										 IsColumnRelative(),
										 bShowRelationRowAndColumn);
	}

	#endregion

	#region FormulaToken Code

	/// <summary>
	/// Inverse of GetRefNTokenCode: each tRefN code maps to 1, 2 or 3, and any other code throws.
	/// </summary>
	public static int GetTokenIndex(FormulaToken Token)
	{
		switch (Token)
		{
			case FormulaToken.tRefN1:
				return 1;
			case FormulaToken.tRefN2:
				return 2;
			case FormulaToken.tRefN3:
				return 3;
			default:
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
	}
	public static FormulaToken GetRefNTokenCode(int iRowCol)
	{
		switch (iRowCol)
		{
			case 1:
				return FormulaToken.tRefN1;
			case 2:
				return FormulaToken.tRefN2;
			case 3:
				return FormulaToken.tRefN3;
			default:
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
	}
	#endregion
}
