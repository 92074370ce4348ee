/*
 * Represents a 3D area reference whose target is no longer valid. It keeps the sheet index and
 * area from Area3dPtg but renders as an error. With a workbook it shows the name from
 * ExternNamePtg.ConvertErrorCode, an exclamation mark and the XlsErrorConstant text for code 42;
 * without one it shows that text alone. It never shifts, resolves to no range, and maps sub-types
 * 1 to 3 to the tAreaErr3d tokens.
 */
using System;
using System.Globalization;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false), FormulaTokenAttribute(FormulaToken.tAreaErr3d3), FormulaTokenAttribute(FormulaToken.tAreaErr3d1), FormulaTokenAttribute(FormulaToken.tAreaErr3d2)]
internal class AreaErr3dPtg : Area3dPtg, IRangeResolver
{
	public AreaErr3dPtg()
	{
	}
	public AreaErr3dPtg(DataProvider arrData, int iOffset, ExcelVersion version) : base(arrData, iOffset, version)
	{
	}
	public AreaErr3dPtg(Area3dPtg value) : base(value)
	{
		// Keeps the sub-variant by offset, so tArea3d2 becomes tAreaErr3d2; this depends on both
		// token groups being ordered alike in FormulaToken.
		base.TokenCode = (FormulaToken)(value.TokenCode - FormulaToken.tArea3d1 + FormulaToken.tAreaErr3d1);
	}
	public AreaErr3dPtg(string value, IWorkbook workbook) : base(value, workbook)
	{
		// Text-built tokens always take the first sub-variant.
		base.TokenCode = FormulaToken.tAreaErr3d1;
	}
	public override string ToString(FormulaUtil formulaUtil, int firstRow, int firstColumn, bool isR1C1Mode, NumberFormatInfo numberInfo, bool includeColon)
	{
		IWorkbook workbook;
		if (formulaUtil == null)
		{
			workbook = null;
		}
		else
		{
			workbook = formulaUtil.ParentWorkbook;
		}
		string sheetName = ExternNamePtg.ConvertErrorCode(workbook, (int)base.SheetIndex);
		if (workbook != null)
		{
			return string.Format("{0}!{1}", sheetName, XlsErrorConstant.GetString(42));
		}
		return XlsErrorConstant.GetString(42);
	}
	public override int CalculateBinarySize()
	{
		return ConvertToSubType(base.TokenCode);
	}
	public override Ptg Offset(int row, int col, int row1, int col1, Rectangle rangeBefore, int row2, Rectangle rangeAfter, out bool isModify, XlsWorkbook book)
	{
		// Row or column changes never alter this token; the caller always gets an unmodified copy
		// with isModify false.
		isModify = false;
		return (Ptg)this.Clone();
	}
	/// <summary>
	/// Same mapping as the base class but onto the tAreaErr3d tokens, with the same
	/// ArgumentOutOfRangeException outside 1 to 3.
	/// </summary>
	public static FormulaToken ConvertToToken(int token)
	{
		if (token == 1)
		{
			return FormulaToken.tAreaErr3d1;
		}
		if (token == 2)
		{
			return FormulaToken.tAreaErr3d2;
		}
		if (token != 3)
		{
			throw new ArgumentOutOfRangeException("usToken", "不是Range3d系列的表达式符号");
		}
		return FormulaToken.tAreaErr3d3;
	}
	public static int ConvertToSubType(FormulaToken token)
	{
		if (token == FormulaToken.tAreaErr3d1)
		{
			return 1;
		}
		if (token == FormulaToken.tAreaErr3d2)
		{
			return 2;
		}
		if (token != FormulaToken.tAreaErr3d3)
		{
			throw new ArgumentOutOfRangeException(token.ToString());
		}
		return 3;
	}
	public IXLSRange GetCellRange(IWorkbook sourceBook, IWorksheet sheet)
	{
		// An invalid reference resolves to no range, whatever workbook or sheet is passed.
		return null;
	}
}
