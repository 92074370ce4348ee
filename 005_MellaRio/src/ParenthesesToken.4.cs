/*
 * Handles a parenthesised group in a formula: while parsing it cuts the bracketed text out of a
 * formula string, and while printing it wraps an operand from the stack in bracket text. The
 * static constructor fills the shared attribute array returned to the base class.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using System.Globalization;

[FormulaTokenAttribute(FormulaToken.tParentheses, "(")]
internal class ParenthesesToken : UnaryOperatorToken
{
	static ParenthesesToken()
	{
		FormulaTokenAttribute[] defaultOperatorsData = new FormulaTokenAttribute[1];
		string operatorText = FilePassRecord.b("⸅", 11);
		defaultOperatorsData[0] = new FormulaTokenAttribute(FormulaToken.tParentheses, operatorText);
		ParenthesesToken.ajwt = defaultOperatorsData;
	}

	public ParenthesesToken(DataProvider book, int position, ExcelVersion version) : base(book, position, version)
	{
	}

	public override string ToString(FormulaUtil util, int row, int column, bool arrayConst, NumberFormatInfo numberFormat, bool isExternName)
	{
		return FilePassRecord.b("\u2007⌉", 13);
	}

	public override void __n4e07408562bedb8b60ce05c1(FormulaUtil util, Stack<object> operands, bool isForSerialization)
	{
		object operand = operands.Pop();
		// An AttrToken on top of the stack is a prefix written before the group, so the real
		// operand lies beneath it and needs a second pop.
		object prefix = operand as AttrToken;
		if (prefix == null)
		{
			prefix = string.Empty;
		}
		else
		{
			operand = operands.Pop();
		}
		string result = string.Concat(prefix.ToString(), FilePassRecord.b("\u2007", 13), operand.ToString(), FilePassRecord.b("ℇ", 13));
		operands.Push(result);
	}

	public override string[] __n4e07408562bedb8b60ce05c1(string formula, ref int position, FormulaUtil util)
	{
		int closePos = FormulaUtil.FindCorrespondingBracket(formula, position);
		position = closePos + 1;
		// Example: "(A1+B2)*2" at position 0 with the match at 6 sets position to 7 and yields
		// "A1+B2".
		string inner = formula.Substring(1, closePos - 1);
		return new string[]
		{
			inner
		};
	}

	public override ParseFormulaOptions __n4e07408562bedb8b60ce05c1(ParseFormulaOptions options)
	{
		// Parentheses change no options.
		return options;
	}

	protected override FormulaTokenAttribute[] __n4e07408562bedb8b60ce05c1()
	{
		return ajwt;
	}
}
