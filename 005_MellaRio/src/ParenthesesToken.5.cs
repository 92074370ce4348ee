/*
 * Turns the parenthesis formula token into text and back. ParseFormulaData pops values from the
 * shared parse stack and pushes their text wrapped in brackets. ParseFormulaString moves the
 * caller's offset past a bracketed group and returns its inner text.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System.Globalization;

[TokenEntry(FormulaToken.tParentheses, "(")]
internal class ParenthesesToken : FormulaToken2
{
    static TokenEntry[] opData =
    {
        new TokenEntry(FormulaToken.tParentheses, "("),
    };

    public ParenthesesToken(DataProvider provider, int iOffset, MellaRio.ExcelVersion iVersion)
        : base(provider, iOffset, iVersion)
    {
    }

    public override string ToString(FormulaUtil mUtils, int rowIndex, int columnIndex, bool bShared, NumberFormatInfo os_data, bool isRowColMode)
    {
        return "";
    }

    public override void ParseFormulaData(FormulaUtil mUtils, Stack<object> stack, bool isA1Format)
    {
        // An operand on top becomes a prefix and the next value is wrapped; otherwise the prefix
        // is empty, so a top of "A1+B1" gives "(A1+B1)".
        object oArg1 = stack.Pop();
        object oArg2 = oArg1 as FormulaOperand;

        if (oArg2 == null)
            oArg2 = string.Empty;
        else
            oArg1 = stack.Pop();

        string strFormulaDesc = oArg2.ToString() + "(" + oArg1.ToString() + ")";
        stack.Push(strFormulaDesc);
    }

    public override String[] ParseFormulaString(string formula, ref int offset, FormulaUtil mUtils)
    {
        int brackets = FormulaUtil.FindCorrespondingBracket(formula, offset);
        offset = brackets + 1;
        // The substring always starts at index 1, so for "(A1+B1)" with its closing bracket at
        // index 6 it returns "A1+B1" and offset becomes 7.
        string strfunction = formula.Substring(1, brackets - 1);

        return new String[] { strfunction };
    }

    public override MellaRio.ParseFormulaOptions GroupOptions(MellaRio.ParseFormulaOptions options)
    {
        return options;
    }

    protected override TokenEntry[] GetOperators()
    {
        return opData;
    }
}
