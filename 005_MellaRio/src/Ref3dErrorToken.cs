/*
 * Formula token registered for the tRefErr3d1, tRefErr3d2 and tRefErr3d3 codes that keeps a sheet
 * index but no usable cell. When printed, it looks up a sheet name for that index in the parent
 * workbook. Offsetting leaves it unchanged, and range lookup gives null. A static helper turns a
 * variant number from 1 to 3 into one of those codes.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FormulaTokenAttribute(FormulaToken.tRefErr3d1)]
[FormulaTokenAttribute(FormulaToken.tRefErr3d2)]
[FormulaTokenAttribute(FormulaToken.tRefErr3d3)]
[CLSCompliant(false)]
internal class Ref3dErrorToken : ExternNamePtg, ExternSheetPtg, IRangeResolver
{

	public Ref3dErrorToken(){}
	public Ref3dErrorToken(DataProvider arrData, int iOffset, ExcelVersion version)
		: base(arrData, iOffset, version)
	{
	
	}
	public Ref3dErrorToken(string refErrorStr, IWorkbook book)
		: base(refErrorStr, book)
	{
		// Tokens built from text always get the first variant code, which replaces any code the
		// base constructor set.
		TokenCode=FormulaToken.tRefErr3d1;
	}
	public Ref3dErrorToken(ExternNamePtg ptg) : base(ptg)
	{
	}

	#region Overrides of ExternNamePtg

	public override string ToString()
	{
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.
			b("", 19) + GetSheetIndex().ToString() + base.ToString() +
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
	}

	public override string ToString(FormulaUtil formulaUtil, int iRow, int iColumn,
									bool bShowRelationRowAndColumn, NumberFormatInfo numberFmt, bool bForDataVal)
	{
		if (formulaUtil != null)
		{
			// If no name is found for the index, the method falls through to the fixed text below.
			string sheetName = ExternNamePtg.GetRefErrorSheetName(formulaUtil.ParentWorkbook, (int)GetSheetIndex());
			if (sheetName != null)
				return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
					sheetName,
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
	}

	public override Ptg Offset(int rowOffset, int columnOffset, int iRow, int iColumn,
		Rectangle expandRow, int columnExpand, Rectangle affectedRange,
		out bool bOffsetted, XlsWorkbook workbook)
	{
		// The token never moves: callers get the same instance with bOffsetted false, whatever
		// shifts or expansion ranges they pass.
		bOffsetted = false;
		return this;
	}

	#endregion

	#region Public Methods
	//Call Outside
	public static FormulaToken GetRefErr3dTokenCode(int type)
	{
		// For example, type 2 gives tRefErr3d2, while 0 or 4 throws.
		switch (type)
		{
			case 1:
				return FormulaToken.tRefErr3d1;
			case 2:
				return FormulaToken.tRefErr3d2;
			case 3:
				return FormulaToken.tRefErr3d3;
			default:
				throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
	}

	public IXLSRange GetRange(IWorkbook book, IWorksheet worksheet)
	{
		// Always null, so callers get no range to read from this token.
		return null;
	}
	#endregion

}
