/*
 * Represents a formula token for a comma-separated list of cell ranges. It is built either from
 * text, which it splits into entries, or from binary record data at an offset. Its text form
 * ignores the row, column and namespace context.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FunctionVarArg(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tCellRangeList, ",")]
internal class CellRangeListToken : BiffFormulaToken
{
    public CellRangeListToken()
    {
    }

    public CellRangeListToken(string val)
    {
        // A null input and an empty string are both rejected before splitting.
        if (val == null)
        {
            throw new ArgumentNullException(Strings.errArgumentNull);
        }
        else if (val.Length == 0)
        {
            throw new ArgumentException(Strings.errArgumentNull);
        }
        char[] split = new char[] { ',' };
        // StringSplitOptions.None keeps empty entries, so "A1,,B2" yields three entries, the
        // middle one empty.
        string[] strs = val.Split(split, StringSplitOptions.None);
        Value = strs;
        TokenCode = FormulaToken.tCellRangeList;
    }

    public CellRangeListToken(DataProvider record, int offset, ExcelVersion version)
        : base(record, offset, version)
    {
    }

    public override string ToString(FormulaUtil arg_Formula, int row, int column, bool arg_IsNameSpace)
    {
        // Row, column and arg_IsNameSpace are ignored, so the result is the same for any cell
        // position.
        return ToString(arg_Formula);
    }
}
