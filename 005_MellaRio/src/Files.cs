/*
 * Defines two formula reference tokens. RelativeReferenceToken keeps row and column values that
 * can be offsets from the cell holding a shared formula. ConvertSharedToken resolves these offsets
 * into a plain Ref3DPtg at a given row and column, and ToString renders them as text.
 * Error3dReferenceToken stands for a 3D reference that can no longer be resolved: it prints as
 * #REF!, and Offset returns it unchanged. Each class maps its three token codes to and from the
 * indexes 1 to 3.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[System.CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tRefN3)]
[FormulaTokenAttribute(FormulaToken.tRefN1)]
[FormulaTokenAttribute(FormulaToken.tRefN2)]
class RelativeReferenceToken : Ref3DPtg
{
	public RelativeReferenceToken() {}
	public RelativeReferenceToken(DataProvider provider, int offset, ExcelVersion version): base(provider, offset, version)
	{}

	/// <summary>
	/// The values are first stored as given. Then the stored column and row are replaced by their
	/// difference from the column and row arguments. For example, a stored column of 7 with column
	/// 5 becomes 2.
	/// </summary>
	public RelativeReferenceToken(int row, int column, string rowText, string columnText, bool isR1C1)
		{
		this.__n4e07408562bedb8b60ce05c1(row, column, rowText, columnText, isR1C1);

		__ne7f6c011776e8db7cd330b54(__n6b51d431df5d7f141cbececc() - column);
		this.__n4b227777d4dd1fc61c6f884f(__n4a44dc15364204a80fe80e90() - row);

		base.__n4e07408562bedb8b60ce05c1(true);
		base.__n4b227777d4dd1fc61c6f884f(true);
		}

	public override Ptg ConvertSharedToken(IWorkbook book, int row, int column)
		{
		// If __ne7f6c011776e8db7cd330b54 is true, the column offset is added to the target column;
		// otherwise the stored value is used as an absolute column. Rows follow the same rule with
		// __n7902699be42c8a8e46fbbb45. For example, column 5 with offset 2 gives 7.
		var columnOffset = base.__n6b51d431df5d7f141cbececc();
		var rowOffset = base.__n4a44dc15364204a80fe80e90();

		var columnIndex = __ne7f6c011776e8db7cd330b54() ? column + columnOffset : columnOffset;
		var rowIndex = __n7902699be42c8a8e46fbbb45() ? row + rowOffset : rowOffset;

		// The 97-2003 format keeps 8-bit columns and 16-bit rows, so these masks wrap negative or
		// overflowing results. For example, column 0 with offset -1 gives -1, which masks to 255.
		if (book.Version == ExcelVersion.Version97to2003) {
			columnIndex &= 0xFF;
			rowIndex &= 0xFFFF;
		}

		var token = new Ref3DPtg(rowIndex, columnIndex, nuo());
		// The new token's code is taken from this token's index. GetTokenIndex throws if TokenCode
		// is not tRefN1, tRefN2 or tRefN3.
		token.TokenCode = Ref3DPtg.__n4e07408562bedb8b60ce05c1(GetTokenIndex(TokenCode));
		return token;
		}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberInfo,
			bool isForSerialization)
		{
		// Casting to short reads a stored 65535 as -1, so offsets above 32767 act as negative
		// steps.
		var rowOffset = (short)__n4a44dc15364204a80fe80e90();
		var columnOffset = (short)__n6b51d431df5d7f141cbececc();
		// For a relative row, the text uses the absolute value of row + offset - 1. For example,
		// row 3 with offset 2 gives 4.
		var rowIndex = __n7902699be42c8a8e46fbbb45() ? Math.Abs(row + rowOffset - 1) : __n4a44dc15364204a80fe80e90();
		var columnIndex = __ne7f6c011776e8db7cd330b54() ? Math.Abs(column + columnOffset - 1) : __n6b51d431df5d7f141cbececc();

		var result = Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, column, rowIndex, columnIndex,
		                                                  __n7902699be42c8a8e46fbbb45(),
		                                                  __ne7f6c011776e8db7cd330b54(), isR1C1);
		return result;
		}

	/// <summary>
	/// Maps tRefN1, tRefN2 and tRefN3 to 1, 2 and 3, and throws for any other code. GetTokenCode
	/// below is its inverse.
	/// </summary>
	public static int GetTokenIndex(FormulaToken token)
		{
		switch (token) {
			case FormulaToken.tRefN1:
			{
				return 1;
			}
			case FormulaToken.tRefN2:
			{
				return 2;
			}
			case FormulaToken.tRefN3:
			{
				return 3;
			}
			default:
			{
				throw new ArgumentOutOfRangeException("");
			}
		}
		}

	public static FormulaToken GetTokenCode(int index)
		{
		switch (index) {
			case 1:
			{
				return FormulaToken.tRefN1;
			}
			case 2:
			{
				return FormulaToken.tRefN2;
			}
			case 3:
			{
				return FormulaToken.tRefN3;
			}
			default:
			{
				throw new ArgumentOutOfRangeException("");
			}
		}
		}
	}

[System.CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tRefErr3d2)]
[FormulaTokenAttribute(FormulaToken.tRefErr3d3)]
[FormulaTokenAttribute(FormulaToken.tRefErr3d1)]
class Error3dReferenceToken : SheetReferenceToken, SheetReferencePtg, FormulaReference
	{
	public Error3dReferenceToken() {}

	public Error3dReferenceToken(DataProvider provider, int offset, ExcelVersion version):
		base(provider, offset, version)
		{}

	public Error3dReferenceToken(string tokenString, IWorkbook book):
		base(tokenString, book)
		{
		// A token parsed from text always takes the first of the three codes.
		this.TokenCode = FormulaToken.tRefErr3d1;
		}

	public Error3dReferenceToken(SheetReferenceToken token):
		base(token)
		{}

	public override string ToString()
		{
		ushort sheetIndex;
		// Puts the sheet index before the base text, all inside square brackets.
		return "[" + (sheetIndex = __n19581e27de7ced00ff1ce50b()).ToString() + base.ToString() + "]";
		}

	public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberInfo,
			bool isForSerialization)
		{
		string sheetName;
		// Falls back to a bare #REF! when there is no formula context or no sheet name can be
		// found for the stored index.
		if (formulaUtil == null || (sheetName = SheetReferenceToken.__n4e07408562bedb8b60ce05c1(formulaUtil.ParentWorkbook,
			                                                                                         (int)
			                                                                                         __n19581e27de7ced00ff1ce50b())) ==
		    null) {
			return "#REF!";
			}
		return string.Format("#REF!({0})", sheetName);
		}

	/// <summary>
	/// Moving or copying cells never changes an error reference, so the same instance comes back
	/// with changed set to false.
	/// </summary>
	public override Ptg Offset(int currentSheet, int tokenRow, int tokenColumn, int sourceSheet, System.Drawing.Rectangle sourceRect, int destSheet,
	                           System.Drawing.Rectangle destRect, out bool changed, XlsWorkbook book)
		{
		changed = false;
		return this;
		}


	/// <summary>
	/// Uses the same 1 to 3 numbering as RelativeReferenceToken.GetTokenCode, so an index taken
	/// from one token kind can select the matching error code.
	/// </summary>
	public static FormulaToken GetTokenCode(int index)
		{
		switch (index) {
			case 1:
			{
				return FormulaToken.tRefErr3d1;
			}
			case 2:
			{
				return FormulaToken.tRefErr3d2;
			}
			case 3:
			{
				return FormulaToken.tRefErr3d3;
			}
			default:
			{
				throw new ArgumentOutOfRangeException("");
			}
		}
		}

	public IXLSRange __n5feceb66ffc86f38d952786c(IWorkbook book, IWorksheet sheet)
		{
		return null;
		}
	}
