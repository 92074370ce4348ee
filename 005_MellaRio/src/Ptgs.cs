/*
 * Maps binary formula operators between their text and token codes, and rebuilds infix text from
 * operand strings on a stack. A static constructor fills two lookup tables, text to token and
 * token to text, from one fixed list of fourteen operators. The text and token constructors check
 * these tables before setting the operator and code. CellRangeListToken reuses the same behaviour
 * for the comma operator, which is not in the tables.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

#region BinaryOperatorToken2

/// <summary>
/// Describes a binary operator token
/// </summary>
[FormulaTokenAttribute(FormulaToken.tConcat, "&")]
[FormulaTokenAttribute(FormulaToken.tGreaterEqual, ">=")]
[FormulaTokenAttribute(FormulaToken.tMul, "*")]
[FormulaTokenAttribute(FormulaToken.tSub, "-")]
[FormulaTokenAttribute(FormulaToken.tPower, "^")]
[FormulaTokenAttribute(FormulaToken.tNotEqual, "<>")]
[FormulaTokenAttribute(FormulaToken.tLessThan, "<")]
[FormulaTokenAttribute(FormulaToken.tLessEqual, "<=")]
[FormulaTokenAttribute(FormulaToken.tEqual, "=")]
[FormulaTokenAttribute(FormulaToken.tAdd, "+")]
[FormulaTokenAttribute(FormulaToken.tGreater, ">")]
[FormulaTokenAttribute(FormulaToken.tCellRangeIntersection, " ")]
[FormulaTokenAttribute(FormulaToken.tCellRange, ":")]
[FormulaTokenAttribute(FormulaToken.tDiv, "/")]
internal class BinaryOperatorToken2 : FormulaTokenBase
{
	#region Variables
	private static Dictionary<string, FormulaToken> s_StringOperators;
	private static Dictionary<FormulaToken, string> s_FormulaOperators;
	private static FormulaTokenAttribute[] s_Operators;
	#endregion

	#region Constructor

	static BinaryOperatorToken2()
	{
		// Capacity 16 leaves room for the fourteen operators added below.
		s_StringOperators = new Dictionary<string, FormulaToken>(16);
		s_FormulaOperators = new Dictionary<FormulaToken, string>(16);

		FormulaTokenAttribute[] operators = new FormulaTokenAttribute[14];
		operators[0] = new FormulaTokenAttribute(FormulaToken.tAdd, "+");
		operators[1] = new FormulaTokenAttribute(FormulaToken.tDiv, "/");
		operators[2] = new FormulaTokenAttribute(FormulaToken.tMul, "*");
		operators[3] = new FormulaTokenAttribute(FormulaToken.tSub, "-");
		operators[4] = new FormulaTokenAttribute(FormulaToken.tPower, "^");
		operators[5] = new FormulaTokenAttribute(FormulaToken.tConcat, "&");
		operators[6] = new FormulaTokenAttribute(FormulaToken.tLessThan, "<");
		operators[7] = new FormulaTokenAttribute(FormulaToken.tLessEqual, "<=");
		operators[8] = new FormulaTokenAttribute(FormulaToken.tEqual, "=");
		operators[9] = new FormulaTokenAttribute(FormulaToken.tNotEqual, "<>");
		operators[10] = new FormulaTokenAttribute(FormulaToken.tGreater, ">");
		operators[11] = new FormulaTokenAttribute(FormulaToken.tGreaterEqual, ">=");
		operators[12] = new FormulaTokenAttribute(FormulaToken.tCellRangeIntersection, " ");
		operators[13] = new FormulaTokenAttribute(FormulaToken.tCellRange, ":");
		s_Operators = operators;

		// Dictionary.Add throws on a repeated key, so every text and every token in the list must
		// be unique or the type fails to initialise.
		for (int i = 0, count = s_Operators.Length; i < count; i++)
		{
			FormulaTokenAttribute attribute = s_Operators[i];
			FormulaToken token = attribute.GetToken();
			string text = attribute.GetText();
			s_StringOperators.Add(text, token);
			s_FormulaOperators.Add(token, text);
		}
	}

	public BinaryOperatorToken2() : base() { }

	/// <summary>
	/// General constructor
	/// </summary>
	public BinaryOperatorToken2(string value)
		: base()
	{
		if (value == null)
			throw new ArgumentNullException("value (if operation name)");

		if (value.Length == 0)
			throw new ArgumentException("value (if operation name)");

		// Checking here turns unknown text, for example "%", into an ArgumentException before
		// ParseToken's indexer would throw KeyNotFoundException.
		if (!s_StringOperators.ContainsKey(value))
			throw new ArgumentException("value (if operation name)", "value");

		this.SetOperatorType(value);
		this.TokenCode = ParseToken(value);
	}

	/// <summary>
	/// General constructor
	/// </summary>
	public BinaryOperatorToken2(FormulaToken value)
		: base()
	{
		// Only the fourteen listed tokens pass, so tCellRangeList is rejected here even though
		// CellRangeListToken derives from this class.
		if (!s_FormulaOperators.ContainsKey(value))
			throw new ArgumentException("value (of operation type)", "value");

		this.SetOperatorType(GetTokenText(value));
		this.TokenCode = value;
	}

	/// <summary>
	/// General constructor
	/// </summary>
	public BinaryOperatorToken2(DataProvider defData, int offset, ExcelVersion version)
		: base(defData, offset, version)
	{
	}

	#endregion

	#region Static methods

	public static FormulaToken ParseToken(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		if (value.Length == 0)
			throw new ArgumentException("value");

		// The indexer throws KeyNotFoundException for non-empty text that is not one of the
		// fourteen operators.
		return s_StringOperators[value];
	}

	public static string GetTokenText(FormulaToken token)
	{
		// Throws KeyNotFoundException for a token outside the table.
		return s_FormulaOperators[token];
	}

	#endregion

	#region Override methods

	public override int GetOperandCount()
	{
		return 2;
	}

	public override TOperation GetOperationType()
	{
		return TOperation.TYPE_BINARY;
	}

	protected override FormulaTokenAttribute[] GetOperators()
	{
		return s_Operators;
	}

	public override void Evaluate(FormulaUtil parser, Stack<object> stack, bool prev)
	{
		// The three pops expect the operator text on top, then the right operand, then the left.
		// For example, a stack holding "A1" then "B1" plus "+" gives "A1+B1", which is pushed back
		// as one operand.
		FormulaUtil.PushOperandToStack(stack, ToString(parser));

		string operation = (string)stack.Pop();
		string right = (string)stack.Pop();
		string left = (string)stack.Pop();

		stack.Push(left + operation + right);
	}

	public override string[] ParseRightOperand(string formula, ref int index, FormulaUtil formulaUtil)
	{
		// Moves index past the operator text, by the length of the string TokenCode.FtgToString()
		// returns, so that it points at the right operand.
		index += TokenCode.FtgToString().Length;

		string right = formulaUtil.GetRightBinaryOperand(formula, index, this.ToString());

		// Leaves index just after the right operand, where parsing of the rest of the formula
		// resumes.
		index += right.Length;

		return new string[] { right };
	}

	public override int GetSize(ExcelVersion version)
	{
		// Returns 1 for every Excel version.
		return 1;
	}

	#endregion
}

#endregion

#region CellRangeListToken
[FormulaTokenAttribute(FormulaToken.tCellRangeList, ",")]
internal class CellRangeListToken : BinaryOperatorToken2
{
	public CellRangeListToken() : base() { }


	public CellRangeListToken(string s)
		: base()
	{
		if (s == null)
			throw new ArgumentNullException("s");

		if (s.Length == 0)
			throw new ArgumentException("s");

		// Uses any non-empty string without a table lookup, because the base string constructor
		// would reject "," as it is not among the fourteen operators.
		this.SetOperatorType(s);
		this.TokenCode = FormulaToken.tCellRangeList;
	}

	public CellRangeListToken(DataProvider defData, int offset, ExcelVersion version)
		: base(defData, offset, version)
	{
	}

	#region Override methods

	/// <summary>
	/// Ignores the row and column offsets and isName, because the comma text does not depend on
	/// them.
	/// </summary>
	public override string ToString(FormulaUtil formulaUtil, int offsetRow, int offsetCol, bool isName)
	{
		return ToString(formulaUtil);
	}

	#endregion

}
#endregion
