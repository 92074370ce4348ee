/*
 * Shared helpers that formula evaluation uses to turn argument nodes into plain values, to parse
 * criteria text, and to compare or match cell values. Many methods first call GetBelow on a node
 * to reach the value it stands for, then branch on GetCellStyleKind. Each Fill method reads a run
 * of arguments, starting at a given index, into an array the caller sized. It returns null on
 * success or the first ErrorNode it meets, so callers must check the result before using the
 * array. BuildCriteria produces an operator with its right side set, and MatchesCriteria later
 * sets its left side for each tested value and evaluates it. CompareResolved orders values as
 * numbers below strings below booleans, and compares a blank as zero, empty text or false.
 */
using System;
using System.Collections;

internal abstract class FormulaHelpers
{
	/// <summary>
	/// Picks one cell of range for an array position and broadcasts a single row or a single
	/// column. The values from GetFirstRow and GetFirstColumn act as the row and column counts. For
	/// a 1x3 range, row 2 column 1 gives Slice(0, 1). For a 2x2 range, column 5 gives NotAvailable,
	/// because the column is out of range and the range is wider than one column. A null range
	/// returns null.
	/// </summary>
	public static IGridRange GetArrayElement(IRangeSet range, EvaluationContext context, WrapMode4 mode, int row, int column)
	{
		if (range == null)
		{
			return null;
		}
		int rowCount = range.GetFirstRow();
		int columnCount = range.GetFirstColumn();
		IGridRange result = null;
		if (row < rowCount)
		{
			if (column < columnCount)
			{
				result = range.Slice(row, column);
			}
			else if (columnCount == 1)
			{
				result = range.Slice(row, 0);
			}
			else
			{
				result = ErrorNode.NotAvailable;
			}
		}
		else if (rowCount == 1)
		{
			if (column < columnCount)
			{
				result = range.Slice(0, column);
			}
			else if (columnCount == 1)
			{
				result = range.Slice(0, 0);
			}
			else
			{
				result = ErrorNode.NotAvailable;
			}
		}
		else
		{
			result = ErrorNode.NotAvailable;
		}
		return result;
	}

	/// <summary>
	/// Parses text with the workbook settings. A numeric result becomes a number node, and a date
	/// result becomes the serial number from DateToNumber. Any other parsed type, or a failed
	/// parse, gives null.
	/// </summary>
	public static NumberNode ResolveNumericReference(string text, EvaluationContext context)
	{
		EvaluationResult parsed = ReferenceResolver2.ParseValue(text, context.GetWorkbook().GetSettings());
		if (parsed == null)
		{
			return null;
		}
		switch (parsed.GetValueType())
		{
		case CellValueType.Number:
			return new NumberNode((double)parsed.GetValue());
		case CellValueType.DateTime:
			return context.DateToNumber((DateTime)parsed.GetValue());
		default:
			return null;
		}
	}

	/// <summary>
	/// Does the same parse as ResolveNumericReference but accepts only a date result. Plain numbers
	/// return null, so "42" gives null while text that parses as a date gives its serial.
	/// </summary>
	public static NumberNode ResolveDateReference(string text, EvaluationContext context)
	{
		EvaluationResult parsed = ReferenceResolver2.ParseValue(text, context.GetWorkbook().GetSettings());
		if (parsed == null)
		{
			return null;
		}
		switch (parsed.GetValueType())
		{
		case CellValueType.Number:
			return null;
		case CellValueType.DateTime:
			return context.DateToNumber((DateTime)parsed.GetValue());
		default:
			return null;
		}
	}

	/// <summary>
	/// Turns a criteria value into a comparison operator with its right operand set, ready for
	/// MatchesCriteria to fill the left side. Only string criteria are parsed: a leading &lt;&gt;,
	/// &lt;=, &lt;, =, &gt;= or &gt; picks the operator and the rest becomes the operand. A
	/// non-string value becomes an equality test against itself. A null criteria, or one that
	/// resolves to null, becomes an equality test against zero.
	/// </summary>
	public static OperatorBase BuildCriteria(IGridRange criteria, EvaluationContext context)
	{
		if (criteria != null)
		{
			criteria = criteria.GetBelow(context);
			if (criteria != null)
			{
				if (criteria.GetCellStyleKind() == CellKind3.String)
				{
					string text = ((StringNode)criteria).GetText();
					// Empty criteria text becomes an equality test against StringNode.Empty, so it
					// matches empty strings.
					if (text.Equals(""))
					{
						OperatorBase emptyMatch = new EqualOperator();
						emptyMatch.SetRight(StringNode.Empty, false);
						return emptyMatch;
					}
					int offset = 0;
					OperatorBase op;
					// offset counts the prefix characters to strip. Two-character prefixes are
					// checked before their one-character forms, so "<>5" gives NotEqualOperator
					// with operand "5" rather than LessThanOperator with ">5".
					switch (text[0])
					{
					case '<':
						if (text.Length > 1)
						{
							char next = text[1];
							if (next == '>')
							{
								op = new NotEqualOperator();
								offset = 2;
								break;
							}
							if (next == '=')
							{
								op = new LessOrEqualOperator();
								offset = 2;
								break;
							}
							op = new LessThanOperator();
							offset = 1;
							break;
						}
						op = new LessThanOperator();
						offset = 1;
						break;
					case '=':
						op = new EqualOperator();
						offset = 1;
						break;
					case '>':
						if (text.Length > 1 && text[1] == '=')
						{
							op = new GreaterOrEqualOperator();
							offset = 2;
						}
						else
						{
							op = new GreaterThanOperator();
							offset = 1;
						}
						break;
					// With no prefix, offset stays 0 and the whole text, such as "apple", is the
					// operand of an equality test.
					default:
						op = new EqualOperator();
						break;
					}
					// A bare prefix such as ">" leaves offset equal to the length, so the operator
					// is returned without SetRight being called.
					if (offset < text.Length)
					{
						string operandText = text.Substring(offset);
						// Operand text is tried in this order: as a number or date, as TRUE or
						// FALSE in any letter case, as an error literal, and finally as plain
						// text.
						IGridRange operand = ResolveNumericReference(operandText, context);
						if (operand == null)
						{
							string upper = operandText.ToUpper();
							if (upper.Equals("TRUE"))
							{
								operand = BooleanNode.True;
							}
							else if (upper.Equals("FALSE"))
							{
								operand = BooleanNode.False;
							}
							else
							{
								ErrorNode error = ParseErrorLiteral(operandText);
								if (error.GetError() == FormulaError.None)
								{
									StringNode pattern = new StringNode(operandText);
									// Wildcard preparation runs only for operators whose GetLevel
									// is 11 or 14. Other operators keep the text as a literal
									// string.
									byte code = op.GetLevel();
									if (code == 11 || code == 14)
									{
										pattern.PrepareWildcard(context);
									}
									operand = pattern;
								}
								else
								{
									operand = error;
								}
							}
						}
						op.SetRight(operand, false);
					}
					return op;
				}
				// Numbers, booleans, errors and other non-string values need no parsing and are
				// used directly as the operand.
				OperatorBase equal = new EqualOperator();
				equal.SetRight(criteria, false);
				return equal;
			}
		}
		OperatorBase fallback = new EqualOperator();
		fallback.SetRight(NumberNode.Zero, false);
		return fallback;
	}

	/// <summary>
	/// Calculates the cell under a new EvaluationContext constructed from context, not under
	/// context itself.
	/// </summary>
	public static void ApplyFormulaContext(Cell cell, EvaluationContext context)
	{
		EvaluationContext provider = new EvaluationContext(context);
		cell.CalculateCell(provider);
	}

	/// <summary>
	/// A null cell gives null. A cell that has a formula and reports IsCalculated goes through
	/// EvaluateOrSkip with a new EvaluationContext built from context. Every other cell uses
	/// EvaluateFormulaStatic with context as passed.
	/// </summary>
	public static IGridRange EvaluateFormula(Cell cell, EvaluationContext context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.HasFormula() && cell.IsCalculated(context))
		{
			return cell.EvaluateOrSkip(new EvaluationContext(context));
		}
		return cell.EvaluateFormulaStatic(context);
	}

	public static IGridRange ToDateNode(DateTime date, EvaluationContext context)
	{
		return context.DateToNumber(date);
	}

	/// <summary>
	/// Converts a plain .NET value into a formula node. Null stays null, and strings that exactly
	/// match an error literal become that error. Booleans and zero use the shared nodes, and a
	/// DateTime becomes a date serial.
	/// </summary>
	public static IGridRange WrapValue(object value, EvaluationContext context)
	{
		if (value == null)
		{
			return null;
		}
		// FormulaError is tested before the TypeCode switch because Type.GetTypeCode of an enum
		// reports its underlying integer type. Without this test the value could land in a numeric
		// or default branch.
		if (value is FormulaError)
		{
			return ToErrorNode((FormulaError)value);
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		double number;
		int integer;
		switch (typeCode)
		{
		case TypeCode.String:
		{
			ErrorNode error = ParseErrorLiteral((string)value);
			if (error.GetError() == FormulaError.None)
			{
				return new StringNode((string)value);
			}
			return error;
		}
		case TypeCode.Boolean:
			if (!(bool)value)
			{
				return BooleanNode.False;
			}
			return BooleanNode.True;
		case TypeCode.Double:
			number = (double)value;
			if (number == 0.0)
			{
				return NumberNode.Zero;
			}
			return new NumberNode(number);
		case TypeCode.Int32:
			integer = (int)value;
			if (integer == 0)
			{
				return NumberNode.Zero;
			}
			return new NumberNode(integer);
		case TypeCode.DateTime:
			return ToDateNode((DateTime)value, context);
		// Types without a case, including long, float and decimal, become text, so 5L becomes the
		// string node "5".
		default:
			return new StringNode(value.ToString());
		}
	}

	/// <summary>
	/// Resolves both sides with GetBelow, then orders them with CompareResolved. The sign of the
	/// result is that of left minus right.
	/// </summary>
	public static int CompareNodes(IGridRange left, IGridRange right, EvaluationContext context, bool useWildcards)
	{
		if (left != null)
		{
			left = left.GetBelow(context);
		}
		if (right != null)
		{
			right = right.GetBelow(context);
		}
		return CompareResolved(left, right, useWildcards);
	}

	/// <summary>
	/// Returns a negative, zero or positive value for left against right. Mixed kinds are ordered
	/// Number &lt; String &lt; Boolean whatever their values, so 100 against "a" gives -1 and "a"
	/// against TRUE gives -1. A null side is compared as a blank through CompareWithNull, and the
	/// result is negated when the null is on the left. An unsupported kind against a non-null side
	/// logs a warning and gives -1.
	/// </summary>
	public static int CompareResolved(IGridRange left, IGridRange right, bool useWildcards)
	{
		if (left == null)
		{
			if (right == null)
			{
				return 0;
			}
			return -CompareWithNull(right);
		}
		if (right == null)
		{
			return CompareWithNull(left);
		}
		switch (right.GetCellStyleKind())
		{
		case CellKind3.Boolean:
			return CompareWithBoolean(left, ((BooleanNode)right).GetBoolean());
		case CellKind3.String:
			switch (left.GetCellStyleKind())
			{
			case CellKind3.Boolean:
				return 1;
			case CellKind3.String:
			{
				// With useWildcards, a string that Matches the right-hand pattern counts as equal
				// before the plain comparison runs. Otherwise string.Compare with ignoreCase true
				// makes "ABC" and "abc" equal.
				if (useWildcards && ((StringNode)left).Matches((StringNode)right))
				{
					return 0;
				}
				string leftText = (string)left.GetValue();
				string rightText = (string)right.GetValue();
				return string.Compare(leftText, rightText, true);
			}
			case CellKind3.Number:
				return -1;
			default:
			{
				string text = "Unsupported compared node type with String: ";
				CellKind3 kind = left.GetCellStyleKind();
				DiagnosticLog.Warn(text + kind);
				return -1;
			}
			}
		case CellKind3.Number:
			return CompareWithNumber(left, ((NumberNode)right).GetNumber());
		default:
		{
			string text = "Unsupported compared node type: ";
			CellKind3 kind = right.GetCellStyleKind();
			DiagnosticLog.Warn(text + kind);
			return -1;
		}
		}
	}

	/// <summary>
	/// Orders node against a number value. Booleans and strings always rank above numbers.
	/// </summary>
	private static int CompareWithNumber(IGridRange node, double value)
	{
		CellKind3 kind = node.GetCellStyleKind();
		if (kind == CellKind3.Boolean || kind == CellKind3.String)
		{
			return 1;
		}
		if (kind != CellKind3.Number)
		{
			string text = "Unsupported compared node type with Number: ";
			kind = node.GetCellStyleKind();
			DiagnosticLog.Warn(text + kind);
			return -1;
		}
		double number = ((NumberNode)node).GetNumber();
		// AreEqual is checked first, so any pair it accepts gives 0 before the strict > and <
		// tests run.
		if (ArithmeticHelper.AreEqual(number, value))
		{
			return 0;
		}
		if (number > value)
		{
			return 1;
		}
		if (number < value)
		{
			return -1;
		}
		// Reached only when neither strict test holds, such as when a NaN is involved.
		return 0;
	}

	/// <summary>
	/// Orders node against a boolean value. Numbers and strings rank below any boolean, and false
	/// ranks below true, so node FALSE against value TRUE gives -1.
	/// </summary>
	private static int CompareWithBoolean(IGridRange node, bool value)
	{
		CellKind3 kind = node.GetCellStyleKind();
		if (kind != CellKind3.Boolean)
		{
			if (kind == CellKind3.String || kind == CellKind3.Number)
			{
				return -1;
			}
			string text = "Unsupported compared node type with Boolean: ";
			kind = node.GetCellStyleKind();
			DiagnosticLog.Warn(text + kind);
			return -1;
		}
		if (value == ((BooleanNode)node).GetBoolean())
		{
			return 0;
		}
		if (value)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Orders node against a blank. FALSE, empty text and 0 equal a blank, while TRUE and non-empty
	/// text rank above it. A number follows its sign, so -3 gives -1.
	/// </summary>
	private static int CompareWithNull(IGridRange node)
	{
		CellKind3 kind = node.GetCellStyleKind();
		switch (kind)
		{
		case CellKind3.Boolean:
			if (!((BooleanNode)node).GetBoolean())
			{
				return 0;
			}
			return 1;
		case CellKind3.String:
			if (((string)node.GetValue()).Equals(""))
			{
				return 0;
			}
			return 1;
		case CellKind3.Number:
		{
			double number = ((NumberNode)node).GetNumber();
			if (number < 0.0)
			{
				return -1;
			}
			if (number > 0.0)
			{
				return 1;
			}
			return 0;
		}
		default:
		{
			string text = "Unsupported compared node type with NULL: ";
			kind = node.GetCellStyleKind();
			DiagnosticLog.Warn(text + kind);
			return 1;
		}
		}
	}

	/// <summary>
	/// Tests one value against a criteria operator from BuildCriteria. Blank values, missing
	/// operands, errors and mismatched kinds are decided here by the level code alone. Other pairs
	/// reach the operator's own Evaluate, with value set as its left side.
	/// </summary>
	public static bool MatchesCriteria(IGridRange value, OperatorBase criteria, EvaluationContext context)
	{
		IGridRange operand = criteria.Right();
		if (operand != null)
		{
			operand = operand.GetBelow(context);
		}
		if (value != null)
		{
			value = value.GetBelow(context);
		}
		if (value == null)
		{
			// A blank value is decided by MatchesBlank from the operand and the level.
			return MatchesBlank(operand, criteria.GetLevel());
		}
		if (operand == null)
		{
			// With no operand, as after a bare ">" prefix, a non-blank value matches only at level
			// 14.
			return criteria.GetLevel() == 14;
		}
		CellKind3 kind = value.GetCellStyleKind();
		switch (kind)
		{
		// Error values match only another error operand: at level 11 when both errors are the
		// same, and at level 14 when they differ. Level 14 also matches any non-error operand, and
		// other levels never match an error.
		case CellKind3.Error:
			if (operand.GetCellStyleKind() == CellKind3.Error)
			{
				if (criteria.GetLevel() == 11)
				{
					return ((ErrorNode)operand).GetError() == ((ErrorNode)value).GetError();
				}
				if (criteria.GetLevel() == 14)
				{
					return !(((ErrorNode)operand).GetError() == ((ErrorNode)value).GetError());
				}
			}
			return criteria.GetLevel() == 14;
		case CellKind3.String:
			kind = operand.GetCellStyleKind();
			// Text against a number operand is parsed at level 11, so "5" matches operand 5. Other
			// levels return whether the level is 14, without comparing.
			if (kind == CellKind3.Number)
			{
				if (criteria.GetLevel() == 11)
				{
					NumberNode number = ResolveNumericReference(((StringNode)value).GetText(), context);
					return number != null && ArithmeticHelper.AreEqual(number.GetNumber(), ((NumberNode)operand).GetNumber());
				}
				return criteria.GetLevel() == 14;
			}
			if (kind != CellKind3.String)
			{
				return criteria.GetLevel() == 14;
			}
			// Text against text at levels 11 and 14 uses the operand's Matches, which can apply
			// the wildcard pattern BuildCriteria prepares for these levels. Other levels fall
			// through to the operator.
			switch (criteria.GetLevel())
			{
			case 11:
				return ((StringNode)operand).Matches((StringNode)value);
			case 14:
				return !((StringNode)operand).Matches((StringNode)value);
			}
			break;
		case CellKind3.Boolean:
			kind = operand.GetCellStyleKind();
			if (kind != CellKind3.Boolean)
			{
				// A boolean tested against text is turned into "TRUE" or "FALSE", so the operator
				// compares strings. Against any other non-boolean kind it matches only at level
				// 14.
				if (kind == CellKind3.String)
				{
					value = new StringNode(((BooleanNode)value).GetBoolean() ? "TRUE" : "FALSE");
				}
				else
				{
					if (criteria.GetLevel() != 14)
					{
						return false;
					}
					return true;
				}
			}
			break;
		// Any other value kind, such as a number, matches an operand of a different kind only at
		// level 14. So number 5 against text "abc" at level 11 is false.
		default:
			if (value.GetCellStyleKind() != operand.GetCellStyleKind())
			{
				return criteria.GetLevel() == 14;
			}
			break;
		}
		// The left side of the criteria operator is set on every call, so one operator can test
		// many values in turn. Only a Boolean true result counts as a match.
		criteria.SetLeft(value, false);
		IGridRange outcome = criteria.Evaluate(context);
		return outcome.GetCellStyleKind() == CellKind3.Boolean && ((BooleanNode)outcome).GetBoolean();
	}

	/// <summary>
	/// Decides a blank value. At level 11 it matches a missing operand or empty text. At level 14
	/// it matches any operand except a missing one or empty text. Every other level gives false.
	/// </summary>
	private static bool MatchesBlank(IGridRange operand, byte code)
	{
		switch (code)
		{
		case 14:
			if (operand != null)
			{
				if (operand.GetCellStyleKind() != CellKind3.String)
				{
					return true;
				}
				if (!"".Equals(((StringNode)operand).GetText()))
				{
					return true;
				}
			}
			return false;
		case 11:
			if (operand != null)
			{
				if (operand.GetCellStyleKind() == CellKind3.String && "".Equals(((StringNode)operand).GetText()))
				{
					return true;
				}
				return false;
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// These three tests each read one bit of the CoercionKind byte value: 1, 2 and 4. The bits are
	/// independent, so a value of 5 sets both the first flag and TreatBlanksAsZero.
	/// </summary>
	public static bool IsFlag1Set(CoercionKind coercion)
	{
		return ((byte)coercion & 1) != 0;
	}

	public static bool IsFlag2Set(CoercionKind coercion)
	{
		return ((byte)coercion & 2) != 0;
	}

	public static bool TreatBlanksAsZero(CoercionKind coercion)
	{
		return ((byte)coercion & 4) != 0;
	}

	/// <summary>
	/// Fills values from arguments[start] onward, one argument per slot, so arguments must hold at
	/// least start + values.Length entries. A blank becomes 0 only when TreatBlanksAsZero is set
	/// and gives ValueError otherwise. An error argument is returned as is, and one that AsNumber
	/// cannot convert gives ValueError. On an early return, later slots keep their old contents.
	/// </summary>
	public static ErrorNode FillNumbers(IGridRange[] arguments, EvaluationContext context, int start, double[] values, CoercionKind coercion)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item != null)
			{
				item = item.GetBelow(context);
			}
			if (item == null)
			{
				if (!TreatBlanksAsZero(coercion))
				{
					return ErrorNode.ValueError;
				}
				values[i] = 0.0;
			}
			else
			{
				if (item.GetCellStyleKind() == CellKind3.Error)
				{
					return (ErrorNode)item;
				}
				NumberNode number = item.AsNumber(context, coercion);
				if (number == null)
				{
					return ErrorNode.ValueError;
				}
				values[i] = number.GetNumber();
			}
		}
		return null;
	}

	/// <summary>
	/// Follows the same pattern as FillNumbers for booleans, except that a blank always becomes
	/// false.
	/// </summary>
	public static ErrorNode FillBooleans(IGridRange[] arguments, EvaluationContext context, int start, bool[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item != null)
			{
				item = item.GetBelow(context);
			}
			if (item == null)
			{
				values[i] = false;
			}
			else
			{
				if (item.GetCellStyleKind() == CellKind3.Error)
				{
					return (ErrorNode)item;
				}
				BooleanNode flag = item.AsBoolean(context);
				if (flag == null)
				{
					return ErrorNode.ValueError;
				}
				values[i] = flag.GetBoolean();
			}
		}
		return null;
	}

	/// <summary>
	/// Follows the same pattern for text, and a blank always becomes the empty string.
	/// </summary>
	public static ErrorNode FillStrings(IGridRange[] arguments, EvaluationContext context, int start, string[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item != null)
			{
				item = item.GetBelow(context);
			}
			if (item == null)
			{
				values[i] = "";
			}
			else
			{
				if (item.GetCellStyleKind() == CellKind3.Error)
				{
					return (ErrorNode)item;
				}
				StringNode text = item.AsString(context);
				if (text == null)
				{
					return ErrorNode.ValueError;
				}
				values[i] = text.GetText();
			}
		}
		return null;
	}

	/// <summary>
	/// Follows the same pattern for dates. Each argument is converted with CoercionKind.DateSerial
	/// whatever coercion says. coercion is consulted only for blanks, which become the date for
	/// serial 0 or give NotAvailable. A serial that IsValidSerialDate rejects gives NumError.
	/// </summary>
	public static ErrorNode FillDates(IGridRange[] arguments, EvaluationContext context, int start, DateTime[] values, CoercionKind coercion)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item != null)
			{
				item = item.GetBelow(context);
			}
			if (item == null)
			{
				if (!TreatBlanksAsZero(coercion))
				{
					return ErrorNode.NotAvailable;
				}
				values[i] = context.SerialToDate(0.0);
			}
			else
			{
				if (item.GetCellStyleKind() == CellKind3.Error)
				{
					return (ErrorNode)item;
				}
				NumberNode number = item.AsNumber(context, CoercionKind.DateSerial);
				if (number == null)
				{
					return ErrorNode.ValueError;
				}
				if (!context.IsValidSerialDate(number.GetNumber()))
				{
					return ErrorNode.NumError;
				}
				values[i] = context.SerialToDate(number.GetNumber());
			}
		}
		return null;
	}

	/// <summary>
	/// Fills ParsedValue slots. Text is parsed, a number becomes ParsedValue(number, 0.0), and a
	/// blank or any other kind gives NumError. Every text argument must share the GetSuffix of the
	/// first text argument. A mismatch, or a parse that throws, gives NumError, while numbers take
	/// no part in the suffix check.
	/// </summary>
	public static ErrorNode FillParsedValues(IGridRange[] arguments, EvaluationContext context, int start, ParsedValue[] values)
	{
		string suffix = null;
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item != null)
			{
				item = item.GetBelow(context);
			}
			if (item == null)
			{
				return ErrorNode.NumError;
			}
			// The default label comes before the String and Number cases in the text, but it still
			// catches only the kinds not listed, such as Boolean.
			switch (item.GetCellStyleKind())
			{
			case CellKind3.Error:
				return (ErrorNode)item;
			default:
				return ErrorNode.NumError;
			case CellKind3.String:
				try
				{
					values[i] = new ParsedValue(((StringNode)item).GetText());
					if (suffix == null)
					{
						suffix = values[i].GetSuffix();
					}
					if (suffix.Equals(values[i].GetSuffix()))
					{
						continue;
					}
				}
				catch
				{
				}
				return ErrorNode.NumError;
			case CellKind3.Number:
				break;
			}
			values[i] = new ParsedValue(((NumberNode)item).GetNumber(), 0.0);
		}
		return null;
	}

	/// <summary>
	/// Turns each argument, used as given without GetBelow, into an iterator through CreateIterator
	/// with mode. A null argument returns the error for errorCode when errorCode is positive, and
	/// otherwise its slot is left as it was. An iterator whose own kind is Error yields its
	/// top-left slice as the ErrorNode.
	/// </summary>
	public static ErrorNode FillArrayResults(IGridRange[] arguments, EvaluationContext context, int start, IRangeSet[] ranges, WrapMode4 mode, int errorCode)
	{
		for (int i = 0; i < ranges.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item == null)
			{
				if (errorCode > 0)
				{
					return ErrorFromCode(errorCode);
				}
				continue;
			}
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)item;
			}
			ranges[i] = item.CreateIterator(context, mode);
			if (ranges[i].GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)ranges[i].Slice(0, 0);
			}
		}
		return null;
	}

	/// <summary>
	/// Builds one number array per argument from an iterator in WrapMode4.Code1, and
	/// ProcessNumberVector applies the errorCode policy to blanks, errors and non-numbers. With
	/// keepPositions, every slot first gets defaultValue, so skipped cells leave defaultValue in
	/// place.
	/// </summary>
	public static ErrorNode FillNumberMatrix(IGridRange[] arguments, EvaluationContext context, int start, double[][] values, CoercionKind coercion, int errorCode, bool keepPositions, double defaultValue)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item == null)
			{
				if (errorCode > 0)
				{
					return ErrorFromCode(errorCode);
				}
				continue;
			}
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)item;
			}
			IRangeSet range = item.CreateIterator(context, WrapMode4.Code1);
			if (range.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)range.Slice(0, 0);
			}
			// The array is sized from GetLastRow and ProcessNumberVector reports how many slots it
			// filled. When errorCode is 0 or negative the array is cut down to that count, so
			// skipped cells are dropped unless keepPositions kept their slots.
			double[] array = new double[range.GetLastRow()];
			if (keepPositions)
			{
				for (int j = 0; j < array.Length; j++)
				{
					array[j] = defaultValue;
				}
			}
			range.ClearRange();
			item = ProcessNumberVector(range, array, context, coercion, errorCode, keepPositions);
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)item;
			}
			if (errorCode <= 0)
			{
				// For example, a 5-slot array where only 3 cells were stored gives count 3, and a
				// 3-slot copy replaces it.
				int count = (int)((NumberNode)item).GetNumber();
				if (count < array.Length)
				{
					double[] trimmed = new double[count];
					Array.Copy(array, 0, trimmed, 0, count);
					array = trimmed;
				}
			}
			values[i] = array;
		}
		return null;
	}

	/// <summary>
	/// Builds a rows by columns array per argument, sized from GetFirstRow and GetFirstColumn, and
	/// fills it through FillNumberMatrixFromRange. defaultValue is pre-filled only when errorCode
	/// is 0 or negative, the cases in which the fill may leave skipped cells unwritten.
	/// </summary>
	public static ErrorNode FillNumberTensor(IGridRange[] arguments, EvaluationContext context, int start, double[][][] values, CoercionKind coercion, int errorCode, double defaultValue)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IGridRange item = arguments[i + start];
			if (item == null)
			{
				if (errorCode > 0)
				{
					return ErrorFromCode(errorCode);
				}
				continue;
			}
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)item;
			}
			IRangeSet range = item.CreateIterator(context, WrapMode4.Code1);
			if (range.GetCellStyleKind() == CellKind3.Error)
			{
				return (ErrorNode)range.Slice(0, 0);
			}
			double[][] array = new double[range.GetFirstRow()][];
			int columnCount = range.GetFirstColumn();
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = new double[columnCount];
				if (errorCode <= 0)
				{
					for (int k = 0; k < columnCount; k++)
					{
						array[j][k] = defaultValue;
					}
				}
			}
			range.ClearRange();
			item = FillNumberMatrixFromRange(range, array, context, coercion, errorCode);
			if (item != null)
			{
				return (ErrorNode)item;
			}
			values[i] = array;
		}
		return null;
	}

	/// <summary>
	/// Walks the iterator while IsEmpty returns true and stores the converted numbers in order. It
	/// returns the count of slots used as a NumberNode, or an ErrorNode. A positive errorCode turns
	/// a blank (without TreatBlanksAsZero), a non-number or a short fill into that error. A zero or
	/// positive errorCode returns an error cell as is, and a negative one skips error cells.
	/// Skipped cells still use a slot when keepPositions is set.
	/// </summary>
	public static IGridRange ProcessNumberVector(IRangeSet range, double[] values, EvaluationContext context, CoercionKind coercion, int errorCode, bool keepPositions)
	{
		// Take 4 slots and the cells 1, blank, text, 3, with blanks not zero and errorCode 0.
		// Without keepPositions the slots start with 1 and 3, and count is 2. With keepPositions,
		// if the text does not convert, the slots are 1, old, old, 3 and count is 4.
		int count = 0;
		bool blanksAsZero = TreatBlanksAsZero(coercion);
		while (range.IsEmpty())
		{
			IGridRange item = range.GetCells().GetBelow(context);
			if (item == null)
			{
				if (blanksAsZero)
				{
					values[count++] = 0.0;
				}
				else
				{
					if (errorCode > 0)
					{
						return ErrorFromCode(errorCode);
					}
					if (keepPositions)
					{
						count++;
					}
				}
			}
			else if (item.GetCellStyleKind() == CellKind3.Error)
			{
				if (errorCode >= 0)
				{
					return item;
				}
				if (keepPositions)
				{
					count++;
				}
			}
			else
			{
				NumberNode number = item.AsNumber(context, coercion);
				if (number != null)
				{
					values[count++] = number.GetNumber();
				}
				else
				{
					if (errorCode > 0)
					{
						return ErrorFromCode(errorCode);
					}
					if (keepPositions)
					{
						count++;
					}
				}
			}
		}
		// A short fill with a positive errorCode is zero-padded when blanks count as zero, and is
		// an error otherwise. With keepPositions the count is raised to the full length, so the
		// trailing slots keep their preset values.
		if (count < values.Length)
		{
			if (errorCode > 0)
			{
				if (blanksAsZero)
				{
					for (; count < values.Length; count++)
					{
						values[count] = 0.0;
					}
				}
				else
				{
					return ErrorFromCode(errorCode);
				}
			}
			else if (keepPositions)
			{
				count = values.Length;
			}
		}
		return new NumberNode(count);
	}

	/// <summary>
	/// Writes each cell at the row and column reported by GetRowSpan and GetColumnSpan, with the
	/// same errorCode policy as ProcessNumberVector. row and column track the next expected
	/// position. With a positive errorCode, any position the iterator skipped is zero-filled when
	/// blanks count as zero, and otherwise the call fails with that error.
	/// </summary>
	public static ErrorNode FillNumberMatrixFromRange(IRangeSet range, double[][] values, EvaluationContext context, CoercionKind coercion, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool blanksAsZero = TreatBlanksAsZero(coercion);
		while (range.IsEmpty())
		{
			int cellRow = range.GetRowSpan();
			int cellColumn = range.GetColumnSpan();
			// Take a 2x3 array where (0,1) is expected and the next cell is at (1,0). The rest of
			// row 0 is zeroed and row becomes 1, with no whole rows lying between. column then
			// resets to 0, and there is nothing before cellColumn 0 to fill.
			if (errorCode > 0)
			{
				if (cellRow == row)
				{
					if (cellColumn > column)
					{
						if (!blanksAsZero)
						{
							return ErrorFromCode(errorCode);
						}
						double[] line = values[cellRow];
						while (column < cellColumn)
						{
							line[column++] = 0.0;
						}
					}
				}
				else
				{
					if (!blanksAsZero)
					{
						return ErrorFromCode(errorCode);
					}
					double[] line = values[row];
					while (column < line.Length)
					{
						line[column++] = 0.0;
					}
					row++;
					while (row < cellRow)
					{
						line = values[row];
						column = 0;
						while (column < line.Length)
						{
							line[column++] = 0.0;
						}
						row++;
					}
					column = 0;
					if (cellColumn > 0)
					{
						line = values[cellRow];
						while (column < cellColumn)
						{
							line[column++] = 0.0;
						}
					}
				}
			}
			IGridRange item = range.GetCells().GetBelow(context);
			if (item == null)
			{
				if (blanksAsZero)
				{
					values[cellRow][cellColumn] = 0.0;
					continue;
				}
				if (errorCode > 0)
				{
					return ErrorFromCode(errorCode);
				}
				continue;
			}
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				if (errorCode < 0)
				{
					continue;
				}
				return (ErrorNode)item;
			}
			// A non-number with an errorCode of 0 or less leaves its slot as it was, but still
			// moves the expected position past it.
			NumberNode number = item.AsNumber(context, coercion);
			if (number != null)
			{
				values[cellRow][cellColumn] = number.GetNumber();
			}
			else if (errorCode > 0)
			{
				return ErrorFromCode(errorCode);
			}
			column = cellColumn + 1;
			// The expected position wraps to the next row once it passes the last column, whose
			// index comes from the width of row 0.
			if (column == values[0].Length)
			{
				row++;
				column = 0;
			}
		}
		// With a positive errorCode, positions after the last cell read are zero-filled or make
		// the call fail, just as interior gaps do.
		if (errorCode > 0 && row < values.Length)
		{
			if (blanksAsZero)
			{
				double[] line = values[row];
				while (column < line.Length)
				{
					line[column++] = 0.0;
				}
				row++;
				if (row < values.Length)
				{
					while (row < values.Length)
					{
						line = values[row];
						column = 0;
						while (column < line.Length)
						{
							line[column++] = 0.0;
						}
						row++;
					}
				}
			}
			else
			{
				return ErrorFromCode(errorCode);
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same walk and errorCode policy as FillNumberMatrixFromRange, but the slots receive
	/// nodes. Converted numbers go in as NumberNode, and filled gaps as the shared NumberNode.Zero.
	/// </summary>
	public static ErrorNode FillNodeMatrixFromRange(IRangeSet range, IGridRange[][] values, EvaluationContext context, CoercionKind coercion, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool blanksAsZero = TreatBlanksAsZero(coercion);
		while (range.IsEmpty())
		{
			int cellRow = range.GetRowSpan();
			int cellColumn = range.GetColumnSpan();
			if (errorCode > 0)
			{
				if (cellRow == row)
				{
					if (cellColumn > column)
					{
						if (!blanksAsZero)
						{
							return ErrorFromCode(errorCode);
						}
						IGridRange[] line = values[cellRow];
						while (column < cellColumn)
						{
							line[column++] = NumberNode.Zero;
						}
					}
				}
				else
				{
					if (!blanksAsZero)
					{
						return ErrorFromCode(errorCode);
					}
					IGridRange[] line = values[row];
					while (column < line.Length)
					{
						line[column++] = NumberNode.Zero;
					}
					row++;
					while (row < cellRow)
					{
						line = values[row];
						column = 0;
						while (column < line.Length)
						{
							line[column++] = NumberNode.Zero;
						}
						row++;
					}
					column = 0;
					if (cellColumn > 0)
					{
						line = values[cellRow];
						while (column < cellColumn)
						{
							line[column++] = NumberNode.Zero;
						}
					}
				}
			}
			IGridRange item = range.GetCells().GetBelow(context);
			if (item == null)
			{
				if (blanksAsZero)
				{
					values[cellRow][cellColumn] = NumberNode.Zero;
					continue;
				}
				if (errorCode > 0)
				{
					return ErrorFromCode(errorCode);
				}
				continue;
			}
			if (item.GetCellStyleKind() == CellKind3.Error)
			{
				if (errorCode < 0)
				{
					continue;
				}
				return (ErrorNode)item;
			}
			NumberNode number = item.AsNumber(context, coercion);
			if (number != null)
			{
				values[cellRow][cellColumn] = number;
			}
			else if (errorCode > 0)
			{
				return ErrorFromCode(errorCode);
			}
			column = cellColumn + 1;
			if (column == values[0].Length)
			{
				row++;
				column = 0;
			}
		}
		if (errorCode > 0 && row < values.Length)
		{
			if (blanksAsZero)
			{
				IGridRange[] line = values[row];
				while (column < line.Length)
				{
					line[column++] = NumberNode.Zero;
				}
				row++;
				if (row < values.Length)
				{
					while (row < values.Length)
					{
						line = values[row];
						column = 0;
						while (column < line.Length)
						{
							line[column++] = NumberNode.Zero;
						}
						row++;
					}
				}
			}
			else
			{
				return ErrorFromCode(errorCode);
			}
		}
		return null;
	}

	/// <summary>
	/// Resolves node with GetBelow and returns it only if it is a number. Null, blank or any other
	/// kind gives ValueError.
	/// </summary>
	public static IGridRange RequireNumber(IGridRange node, EvaluationContext context)
	{
		if (node != null)
		{
			node = node.GetBelow(context);
			if (node != null && node.GetCellStyleKind() == CellKind3.Number)
			{
				return node;
			}
		}
		return ErrorNode.ValueError;
	}

	/// <summary>
	/// Works like ResolveReference but reports an unresolvable node as RefError instead of null.
	/// </summary>
	public static IGridRange ResolveOrRefError(IGridRange node, EvaluationContext context)
	{
		IGridRange resolved = ResolveReference(node, context);
		if (resolved != null)
		{
			return resolved;
		}
		return ErrorNode.RefError;
	}

	/// <summary>
	/// Names, references and areas are returned unless their GetDataType is Error. In that case
	/// GetAbove is followed and resolved again through ResolveOrRefError. Errors and range sets
	/// come back unchanged, while missing arguments, null and every other kind give null.
	/// </summary>
	public static IGridRange ResolveReference(IGridRange node, EvaluationContext context)
	{
		if (node != null)
		{
			switch (node.GetCellStyleKind())
			{
			case CellKind3.Name:
			case CellKind3.Reference:
			case CellKind3.Area:
			{
				if (node.GetDataType(context) == CellKind3.Error)
				{
					IGridRange target = node.GetAbove(context);
					// If GetAbove returns the same node there is nothing further to follow, so
					// null is returned instead of recursing forever.
					if (target != node)
					{
						return ResolveOrRefError(target, context);
					}
					break;
				}
				return node;
			}
			case CellKind3.Error:
			case CellKind3.RangeSet:
				return node;
			case CellKind3.Missing:
				break;
			}
		}
		return null;
	}

	/// <summary>
	/// Wraps each number in a new NumberNode and keeps the jagged shape row by row.
	/// </summary>
	public static IGridRange[][] ToNodeMatrix(double[][] values)
	{
		IGridRange[][] matrix = new IGridRange[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			double[] line = values[i];
			IGridRange[] nodes = new IGridRange[line.Length];
			matrix[i] = nodes;
			for (int j = 0; j < line.Length; j++)
			{
				nodes[j] = new NumberNode(line[j]);
			}
		}
		return matrix;
	}

	/// <summary>
	/// Null and zero-length arrays count as equal to each other. Otherwise the lengths must agree,
	/// and each pair must be both null or pass IsSameAs called on the first array's element.
	/// </summary>
	public static bool ArraysEqual(IGridRange[] first, IGridRange[] second)
	{
		if (first != null && first.Length >= 1)
		{
			if (second != null && second.Length >= 1)
			{
				if (first.Length != second.Length)
				{
					return false;
				}
				for (int i = 0; i < first.Length; i++)
				{
					if (first[i] == null)
					{
						if (second[i] == null)
						{
							continue;
						}
						return false;
					}
					if (!first[i].IsSameAs(second[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		if (second != null && second.Length != 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// NaN and the infinities become NumError, so a result like 1.0 / 0.0 is reported as an error
	/// node rather than a number.
	/// </summary>
	public static IGridRange ToNumberNode(double value)
	{
		if (!double.IsNaN(value) && !double.IsInfinity(value))
		{
			return new NumberNode(value);
		}
		return ErrorNode.NumError;
	}

	/// <summary>
	/// Expands a chain of unions into its operands in left-to-right order, so a union of A with a
	/// union of B and C yields A, B, C.
	/// </summary>
	public static IGridRange[] FlattenUnion(UnionOperator union)
	{
		ArrayList list = new ArrayList();
		FlattenUnionInto(list, union.Left());
		FlattenUnionInto(list, union.Right());
		IGridRange[] array = new IGridRange[list.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (IGridRange)list[i];
		}
		return array;
	}

	public static void FlattenUnionInto(ArrayList list, IGridRange node)
	{
		// A node whose GetLevel is 16 is cast to UnionOperator and expanded. A null operand is
		// added as a null entry.
		if (node != null && node.GetLevel() == 16)
		{
			UnionOperator union = (UnionOperator)node;
			FlattenUnionInto(list, union.Left());
			FlattenUnionInto(list, union.Right());
		}
		else
		{
			list.Add(node);
		}
	}

	/// <summary>
	/// Reference, Area and RangeSet count, but Name does not. node must not be null, because
	/// GetCellStyleKind is called on it directly.
	/// </summary>
	public static bool IsReferenceLike(IGridRange node)
	{
		CellKind3 kind = node.GetCellStyleKind();
		if (kind == CellKind3.Reference || kind == CellKind3.Area || kind == CellKind3.RangeSet)
		{
			return true;
		}
		return false;
	}

	internal static ErrorNode ToErrorNode(FormulaError error)
	{
		return new ErrorNode(error);
	}

	/// <summary>
	/// The code is cast to byte before the lookup, so only its low eight bits reach
	/// ErrorCodeConverter.FromCode.
	/// </summary>
	internal static ErrorNode ErrorFromCode(int code)
	{
		return new ErrorNode(ErrorCodeConverter.FromCode((byte)code));
	}

	/// <summary>
	/// Recognises seven error literals: #VALUE!, #NAME?, #DIV/0!, #N/A, #REF!, #NUM! and #NULL!.
	/// Any other text, including the empty string, gives ErrorNode.NoError.
	/// </summary>
	internal static ErrorNode ParseErrorLiteral(string text)
	{
		if (text.Length == 0)
		{
			return ErrorNode.NoError;
		}
		// Text that does not start with '#' returns before any hashing.
		if (text[0] != '#')
		{
			return ErrorNode.NoError;
		}
		// The hash only picks which literal to test, and the exact, case-sensitive string
		// comparison decides. So "#n/a", or any other text that shares a hash with a literal,
		// still gives NoError.
		uint hash = NameHasher.ComputeHash(text);
		if (hash <= 1515420370)
		{
			if (hash == 479419726)
			{
				if (!(text == "#VALUE!"))
				{
					return ErrorNode.NoError;
				}
				return ErrorNode.ValueError;
			}
			if (hash != 630886577)
			{
				if (hash != 1515420370 || !(text == "#NAME?"))
				{
					return ErrorNode.NoError;
				}
				return ErrorNode.NameError;
			}
			if (!(text == "#DIV/0!"))
			{
				return ErrorNode.NoError;
			}
			return ErrorNode.DivByZero;
		}
		if (hash <= 3646616352u)
		{
			if (hash != 3501968142u)
			{
				if (hash != 3646616352u || !(text == "#N/A"))
				{
					return ErrorNode.NoError;
				}
				return ErrorNode.NotAvailable;
			}
			if (!(text == "#REF!"))
			{
				return ErrorNode.NoError;
			}
			return ErrorNode.RefError;
		}
		if (hash != 4169994998u)
		{
			if (hash != 4183348673u || !(text == "#NUM!"))
			{
				return ErrorNode.NoError;
			}
			return ErrorNode.NumError;
		}
		if (!(text == "#NULL!"))
		{
			return ErrorNode.NoError;
		}
		return ErrorNode.NullError;
	}
}
