/*
 * Handles the parenthesis formula token in three ways. Compute rebuilds its text on the operand
 * stack, Parse moves the position past the bracketed part of the formula text, and ToString
 * returns a fixed string from the string table. The static constructor builds a single attribute
 * entry for tParentheses, and the TokenAttributes property returns it.
 */
using System.Globalization;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[FormulaTokenAttribute(FormulaToken.tParentheses, "(")]
internal class ParenthesesToken : FormulaTokenBase
{
    private static readonly FormulaTokenAttribute[] tokenAttributes;

    static ParenthesesToken()
    {
        FormulaTokenAttribute[] attributes = new FormulaTokenAttribute[1];
        attributes[0] = new FormulaTokenAttribute(FormulaToken.tParentheses, RecordTableEnumerator.GetString("SPRe7c3", 18));
        tokenAttributes = attributes;
    }

    public ParenthesesToken(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version) { }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberFormat,
        bool isForSerialization)
    {
        return RecordTableEnumerator.GetString("SPRf560", 1);
    }

    public override void Compute(FormulaUtil formulaUtil, Stack<object> operands, bool isForSerialization)
    {
        // If the top of the stack is an AttributeToken, it becomes the prefix and the real operand
        // is popped from below it. Otherwise the prefix is empty. The result is pushed as a single
        // string.
        object operand = operands.Pop();
        object prefix = operand as AttributeToken;
        if (prefix == null)
        {
            prefix = string.Empty;
        }
        else
        {
            operand = operands.Pop();
        }
        string result = string.Concat(prefix.ToString(), RecordTableEnumerator.GetString("", 2), operand.ToString(), RecordTableEnumerator.GetString("", 2));
        operands.Push(result);
    }

    public override string[] Parse(string formula, ref int position, FormulaUtil formulaUtil)
    {
        // If FindCorrespondingBracket returns 6 for "(A1+B1)" at position 0, the position becomes
        // 7 and the inner text is Substring(1, 5), which is "A1+B1".
        int length = FormulaUtil.FindCorrespondingBracket(formula, position);
        position = length + 1;
        string inner = formula.Substring(1, length - 1);
        string[] result = new string[1];
        result[0] = inner;
        return result;
    }

    public override IFormulaToken Clone(IFormulaToken token)
    {
        // Returns the token passed in, so no copy is made.
        return token;
    }

    protected override FormulaTokenAttribute[] TokenAttributes
    {
        get
        {
            return tokenAttributes;
        }
    }
}
