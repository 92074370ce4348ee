/*
 * Represents a #REF! reference token in a parsed formula under three token codes. The copy
 * constructor and ConvertPtgToNPtg map a numeric code from 1 to 3 onto those codes, and conversion
 * builds a fresh token. Formula text is a fixed string, Offset leaves the token unchanged, and no
 * range is ever resolved from it.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[ErrorValue("#REF!", 23)]
[FormulaTokenAttribute(FormulaToken.tRefErr3)]
[FormulaTokenAttribute(FormulaToken.tRefErr1)]
[FormulaTokenAttribute(FormulaToken.tRefErr2)]
internal partial class RefErrorPtg : BaseFormulaToken, IPtgConvertible
{
	public const string RefErrorText = "#REF!";

	public RefErrorPtg()
	{
	}

	public RefErrorPtg(DataProvider A_0, int A_1, ExcelVersion A_2)
		: base(A_0, A_1, A_2)
	{
	}

	public RefErrorPtg(string A_0, IWorkbook A_1)
		: this(A_0)
	{
	}

	public RefErrorPtg(BaseFormulaToken A_0)
		: base(A_0)
	{
		int code = BaseFormulaToken.__n4e07408562bedb8b60ce05c1(A_0.TokenCode);
		// Codes outside 1 to 3 raise ArgumentOutOfRangeException from the mapping method below.
		TokenCode = __n4e07408562bedb8b60ce05c1(code);
	}

	public override string ToString()
	{
		return RecordTableEnumerator.b("", 5) + base.ToString() + RecordTableEnumerator.b("", 5);
	}

	public override string ToString(FormulaUtil A_0, int A_1, int A_2, bool A_3, System.Globalization.NumberFormatInfo A_4, bool A_5)
	{
		return RecordTableEnumerator.b("", 18);
	}

	public override Ptg Offset(int A_0, int A_1, int A_2, int A_3, System.Drawing.Rectangle A_4, int A_5, System.Drawing.Rectangle A_6, out bool A_7, XlsWorkbook A_8)
	{
		// Returns this same instance and reports false through A_7, whatever the offsets are.
		A_7 = false;
		return this;
	}

	public static FormulaToken __n4e07408562bedb8b60ce05c1(int A_0)
	{
		switch (A_0)
		{
		case 1:
			return FormulaToken.tRefErr1;
		case 2:
			return FormulaToken.tRefErr2;
		case 3:
			return FormulaToken.tRefErr3;
		default:
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
		}
	}

	public override Ptg ConvertPtgToNPtg(IWorkbook A_0, int A_1, int A_2)
	{
		// Each coordinate is made relative to the A_1 row or A_2 column only when its flag is set:
		// column 10 with base 4 gives 6, otherwise it stays 10.
		int column = __ne7f6c011776e8db7cd330b54() ? (__n6b51d431df5d7f141cbececc() - A_2) : __n6b51d431df5d7f141cbececc();
		int row = __n7902699be42c8a8e46fbbb45() ? (__n4a44dc15364204a80fe80e90() - A_1) : __n4a44dc15364204a80fe80e90();
		FormulaToken token = __n4e07408562bedb8b60ce05c1(__nef2d127de37b942baad06145());
		// The cast requires the created token to be a RefErrorPtg; any other type throws
		// InvalidCastException.
		RefErrorPtg result = (RefErrorPtg)FormulaUtil.taldaren(token);
		result.__n4b227777d4dd1fc61c6f884f(row);
		result.__ne7f6c011776e8db7cd330b54(column);
		((BaseFormulaToken)result).__n4e07408562bedb8b60ce05c1(ntz());
		return result;
	}

	public IXLSRange __n5feceb66ffc86f38d952786c(IWorkbook A_0, IWorksheet A_1)
	{
		return null;
	}
}
