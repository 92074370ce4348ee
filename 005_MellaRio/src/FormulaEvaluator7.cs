/*
 * Static helpers for formula evaluation: reading one cell of a range, with a one-row or one-column
 * range stretched to any index, building criterion patterns from text and testing values against
 * them, ordering values of mixed kinds, and converting argument arrays into doubles, bools,
 * strings, dates, complex numbers, ranges and numeric matrices. Most helpers first pass a node
 * through its `__n4e07408562bedb8b60ce05c1(context)` before reading its kind. The array fillers
 * write into arrays the caller allocates and return null on success or the first ErrorToken met.
 * In the range walkers the errorCode argument decides whether gaps fail, are filled with zeros or
 * are skipped. ParseErrorName builds a shared name table in LookupTables.bczp the first time it
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every member is static and is called through the type name.
/// </summary>
internal abstract class FormulaEvaluator7
{

	/// <summary>
	/// Returns the range item at (rowSize, colSize), or null for a null range. An index at or past
	/// an extent is accepted only when that extent is 1, and then index 0 is used; otherwise
	/// ErrorToken.tqf is returned. For example, on a 1x3 range, (4, 2) gives item (0, 2), while on
	/// a 2x3 range, (4, 2) gives tqf.
	/// </summary>
	public static IWorkbookNode EvaluateRange(RangeBase list, ParseContext2 book, TextAlignment2 itemType, int rowSize, int colSize)
	{
		if (list == null)
		{
			return null;
		}
		int rows = list.__n5feceb66ffc86f38d952786c();
		int columns = list.__n6b86b273ff34fce19d6b804e();
		// The row check comes first, so a row index out of range on a multi-row range fails before
		// the column is looked at.
		if (rowSize >= rows)
		{
			if (rows != 1)
			{
				return ErrorToken.tqf;
			}
			if (colSize >= columns)
			{
				if (columns != 1)
				{
					return ErrorToken.tqf;
				}
				return list.__n0b918943df0962bc7a1824c0(0, 0);
			}
			return list.__n0b918943df0962bc7a1824c0(0, colSize);
		}
		if (colSize >= columns)
		{
			if (columns != 1)
			{
				return ErrorToken.tqf;
			}
			return list.__n0b918943df0962bc7a1824c0(rowSize, 0);
		}
		return list.__n0b918943df0962bc7a1824c0(rowSize, colSize);
	}

	/// <summary>
	/// Turns text into a number through RecordLookup.ReadCachedEntry and the book's gys().afok().
	/// DateTime entries go through book.gyr and Number entries are wrapped directly. A missing
	/// entry or any other kind gives null, which callers read as "not numeric".
	/// </summary>
	public static ConstantExpression ParseReference(string str, ParseContext2 book)
	{
		CacheResult entry = RecordLookup.ReadCachedEntry(str, book.gys().afok());
		if (entry == null)
		{
			return null;
		}
		CellKind6 kind = entry.aoqs();
		if (kind == CellKind6.DateTime)
		{
			return book.gyr((DateTime)entry.aoqr());
		}
		if (kind == CellKind6.Number)
		{
			return new ConstantExpression((double)entry.aoqr());
		}
		return null;
	}

	/// <summary>
	/// Same lookup as ParseReference, but only DateTime entries give a result; numeric text gives
	/// null.
	/// </summary>
	public static ConstantExpression ParseDateToken(string str, ParseContext2 book)
	{
		CacheResult entry = RecordLookup.ReadCachedEntry(str, book.gys().afok());
		if (entry == null)
		{
			return null;
		}
		if (entry.aoqs() == CellKind6.DateTime)
		{
			return book.gyr((DateTime)entry.aoqr());
		}
		return null;
	}

	/// <summary>
	/// Builds the PatternNode for a criterion, which is evaluated first. An empty criterion becomes
	/// an EndNode holding ConstantExpression.wnk, and any non-string value becomes an EndNode
	/// holding that value. A string is split into a leading operator and an operand. For example,
	/// "&gt;=10" gives a NonNegativeOperand with the operand taken from "10", and "abc" gives an
	/// EndNode with "abc" as a string operand.
	/// </summary>
	public static PatternNode CreateParseResult(IWorkbookNode rpn, ParseContext2 book)
	{
		PatternNode result;
		if (rpn != null)
		{
			rpn = rpn.__n4e07408562bedb8b60ce05c1(book);
		}
		if (rpn == null)
		{
			result = new EndNode();
			result.tqc((IWorkbookNode)ConstantExpression.wnk, false);
			return result;
		}
		if (rpn.__n98010bd9270f9b100b6214a2() != TokenKind3.String)
		{
			result = new EndNode();
			result.tqc(rpn, false);
			return result;
		}
		string str = ((StringOperand)rpn).GetValue();
		// An empty criterion string gets the shared StringOperand.agad instead of a new operand.
		if (str.Equals(""))
		{
			result = new EndNode();
			result.tqc((IWorkbookNode)StringOperand.agad, false);
			return result;
		}
		// num is the length of the operator prefix. Two-character operators are checked before
		// their one-character start, so "<=" and "<>" are not read as "<" followed by text.
		int num = 0;
		switch (str[0])
		{
		case '<':
			if (str.Length <= 1)
			{
				result = new NegativeOperand();
				num = 1;
				break;
			}
			switch (str[1])
			{
			case '=':
				result = new ConcatNode();
				num = 2;
				break;
			case '>':
				result = new NonZeroOperand();
				num = 2;
				break;
			default:
				result = new NegativeOperand();
				num = 1;
				break;
			}
			break;
		case '=':
			result = new EndNode();
			num = 1;
			break;
		case '>':
			if (str.Length > 1 && str[1] == '=')
			{
				result = new NonNegativeOperand();
				num = 2;
			}
			else
			{
				result = new PositiveOperand();
				num = 1;
			}
			break;
		default:
			result = new EndNode();
			break;
		}
		// Text that is only an operator, such as "<>", gives a pattern with no operand set through
		// tqc.
		if (num >= str.Length)
		{
			return result;
		}
		string text = str.Substring(num);
		// The operand is tried in order as numeric or date text, then against two strings from
		// RecordTableEnumerator.b (case-insensitively, through ToUpper), then as an error name,
		// and last as plain text.
		IWorkbookNode first = ParseReference(text, book);
		if (first == null)
		{
			string cellName = text.ToUpper();
			if (cellName.Equals(RecordTableEnumerator.b("", 11)))
			{
				first = BoolToken.aduj;
			}
			else if (cellName.Equals(RecordTableEnumerator.b("", 11)))
			{
				first = BoolToken.aduk;
			}
			else
			{
				ErrorToken error = ParseErrorName(text);
				if (error.ErrorCode() != ErrorValue.None)
				{
					first = error;
				}
				else
				{
					StringOperand operand = new StringOperand(text);
					// Only patterns whose code is 11 or 14 have their string operand resolved
					// against the book.
					byte code = result.__n31489056e0916d59fe3add79();
					if (code == 11 || code == 14)
					{
						operand.Resolve(book);
					}
					first = operand;
				}
			}
		}
		result.tqc(first, false);
		return result;
	}

	/// <summary>
	/// Hands the cell a new ParseContext2 built from context, not context itself.
	/// </summary>
	public static void VisitTokens(Cell4 cell, ParseContext2 context)
	{
		ParseContext2 scope = new ParseContext2(context);
		cell.StoreValue(scope);
	}

	/// <summary>
	/// Returns null for a null cell. A cell that has a value and passes CheckLeadingByte is read
	/// with a new context built from context; every other cell goes to CreateRecord with the
	/// caller's context.
	/// </summary>
	public static IWorkbookNode ApplyVisitor(Cell4 cell, ParseContext2 context)
	{
		if (cell == null)
		{
			return null;
		}
		if (cell.HasCellValue() && cell.CheckLeadingByte(context))
		{
			return cell.ReadRecord(new ParseContext2(context));
		}
		return cell.CreateRecord(context);
	}

	public static IWorkbookNode DateToToken(DateTime date, ParseContext2 context)
	{
		return context.gyr(date);
	}

	/// <summary>
	/// Maps a CLR value to a token. Null gives null, and an ErrorValue gives a new ErrorToken. A
	/// bool gives one of the two shared BoolToken instances. Int and double give a
	/// ConstantExpression, DateTime goes through context.gyr, and a string gives an error token if
	/// it is a known error name. Anything else becomes a string operand of its ToString().
	/// </summary>
	public static IWorkbookNode WrapObjectValue(object value, ParseContext2 context)
	{
		if (value == null)
		{
			return null;
		}
		if (value is ErrorValue)
		{
			return CreateFromValueKind((ErrorValue)value);
		}
		TypeCode code = Type.GetTypeCode(value.GetType());
		if (code == TypeCode.Boolean)
		{
			if ((bool)value)
			{
				return BoolToken.aduj;
			}
			return BoolToken.aduk;
		}
		if (code == TypeCode.Int32)
		{
			int number = (int)value;
			// Zero reuses the shared ConstantExpression.wnk instance instead of allocating a new
			// one. The double branch below does the same.
			if (number != 0)
			{
				return new ConstantExpression(number);
			}
			return ConstantExpression.wnk;
		}
		switch (code)
		{
		case TypeCode.Double:
		{
			double number = (double)value;
			if (number != 0d)
			{
				return new ConstantExpression(number);
			}
			return ConstantExpression.wnk;
		}
		case TypeCode.DateTime:
			return DateToToken((DateTime)value, context);
		case TypeCode.String:
		{
			ErrorToken error = ParseErrorName((string)value);
			if (error.ErrorCode() != ErrorValue.None)
			{
				return error;
			}
			return new StringOperand((string)value);
		}
		default:
			return new StringOperand(value.ToString());
		}
	}

	/// <summary>
	/// Evaluates both sides in context, keeping nulls as null, then orders them with CompareValues.
	/// </summary>
	public static int CompareWithContext(IWorkbookNode left, IWorkbookNode right, ParseContext2 context, bool checkEquality)
	{
		if (left != null)
		{
			left = left.__n4e07408562bedb8b60ce05c1(context);
		}
		if (right != null)
		{
			right = right.__n4e07408562bedb8b60ce05c1(context);
		}
		return CompareValues(left, right, checkEquality);
	}

	/// <summary>
	/// Orders two evaluated values so that numbers come before strings and strings before booleans.
	/// Strings compare case-insensitively, and numbers compare with approximate equality. Other
	/// kinds are logged through ErrorLog.akom and give -1.
	/// </summary>
	public static int CompareValues(IWorkbookNode left, IWorkbookNode right, bool checkEquality)
	{
		// An empty side compares as if it were the other side's SignOf. For example, empty against
		// -3 gives 1, empty against "" gives 0, and empty against true gives -1.
		if (left == null)
		{
			if (right != null)
			{
				return -SignOf(right);
			}
			return 0;
		}
		if (right == null)
		{
			return SignOf(left);
		}
		// The switch is on the right operand, and the helpers receive the left node with the
		// right's raw value. A string on the right against a boolean on the left gives 1, and
		// against a number on the left gives -1.
		switch (right.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Boolean:
			return CompareWithBool(left, ((BoolToken)right).adum());
		case TokenKind3.String:
			switch (left.__n98010bd9270f9b100b6214a2())
			{
			case TokenKind3.Boolean:
				return 1;
			case TokenKind3.String:
				if (checkEquality && ((StringOperand)left).EqualsOperand((StringOperand)right))
				{
					return 0;
				}
				// Runs only when checkEquality is false or EqualsOperand reports a difference.
				// Passing true as the third argument makes the comparison ignore case.
				return string.Compare((string)left.__n0e17daca5f3e175f448bacac(), (string)right.__n0e17daca5f3e175f448bacac(), true);
			case TokenKind3.Number:
				return -1;
			default:
				ErrorLog.akom(RecordTableEnumerator.b("", 0) + left.__n98010bd9270f9b100b6214a2());
				return -1;
			}
		case TokenKind3.Number:
			return CompareWithNumber(left, ((ConstantExpression)right).Value());
		default:
			ErrorLog.akom(RecordTableEnumerator.b("", 0) + right.__n98010bd9270f9b100b6214a2());
			return -1;
		}
	}

	/// <summary>
	/// Compares the node, as the left side, with a plain number. Booleans and strings rank above
	/// any number, so they give 1.
	/// </summary>
	private static int CompareWithNumber(IWorkbookNode node, double number)
	{
		switch (node.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Boolean:
		case TokenKind3.String:
			return 1;
		case TokenKind3.Number:
		{
			double value = ((ConstantExpression)node).Value();
			// The approximate test runs first, so values within WorksheetMath's tolerance count as
			// equal before strict ordering is tried.
			if (WorksheetMath.AreApproxEqual(value, number))
			{
				return 0;
			}
			if (value > number)
			{
				return 1;
			}
			if (value < number)
			{
				return -1;
			}
			return 0;
		}
		default:
			ErrorLog.akom(RecordTableEnumerator.b("", 12) + node.__n98010bd9270f9b100b6214a2());
			return -1;
		}
	}

	/// <summary>
	/// Compares the node, as the left side, with a boolean: false sorts before true, and strings
	/// and numbers rank below any boolean. For example, left false against flag true gives -1.
	/// </summary>
	private static int CompareWithBool(IWorkbookNode node, bool flag)
	{
		switch (node.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Boolean:
			if (flag == ((BoolToken)node).adum())
			{
				return 0;
			}
			if (flag)
			{
				return -1;
			}
			return 1;
		case TokenKind3.String:
		case TokenKind3.Number:
			return -1;
		default:
			ErrorLog.akom(RecordTableEnumerator.b("", 15) + node.__n98010bd9270f9b100b6214a2());
			return -1;
		}
	}

	/// <summary>
	/// Sign of a single value, used when the other side is empty: a true boolean or a non-empty
	/// string counts as 1, a number gives its sign, and any other kind is logged and gives 1.
	/// </summary>
	private static int SignOf(IWorkbookNode node)
	{
		switch (node.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Boolean:
			if (((BoolToken)node).adum())
			{
				return 1;
			}
			return 0;
		case TokenKind3.String:
		{
			string text = (string)node.__n0e17daca5f3e175f448bacac();
			if (!text.Equals(""))
			{
				return 1;
			}
			return 0;
		}
		case TokenKind3.Number:
		{
			double value = ((ConstantExpression)node).Value();
			if (value < 0d)
			{
				return -1;
			}
			if (value > 0d)
			{
				return 1;
			}
			return 0;
		}
		default:
			ErrorLog.akom(RecordTableEnumerator.b("", 16) + node.__n98010bd9270f9b100b6214a2());
			return 1;
		}
	}

	/// <summary>
	/// Tests an evaluated value against a pattern from CreateParseResult, using the pattern's code
	/// as the operation. Kind mismatches count as a match only when the code is 14. Errors are
	/// compared by error code, and text against text uses EqualsOperand for codes 11 and 14. Every
	/// other pair reaches the pattern's own evaluation, which must give a BoolToken.
	/// </summary>
	public static bool MatchesParseResult(IWorkbookNode value, PatternNode pattern, ParseContext2 context)
	{
		IWorkbookNode criterion = pattern.tqb();
		if (criterion != null)
		{
			criterion = criterion.__n4e07408562bedb8b60ce05c1(context);
		}
		if (value != null)
		{
			value = value.__n4e07408562bedb8b60ce05c1(context);
		}
		byte operation = pattern.__n31489056e0916d59fe3add79();
		// An empty value is decided apart from the value kinds, because empty matches only an
		// empty criterion or an empty string.
		if (value == null)
		{
			return MatchesEmptyCriterion(criterion, operation);
		}
		if (criterion == null)
		{
			return operation == 14;
		}
		// Number values skip this switch and go straight to the kind check below.
		switch (value.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Error:
			if (criterion.__n98010bd9270f9b100b6214a2() != TokenKind3.Error)
			{
				return operation == 14;
			}
			if (operation == 11)
			{
				return ((ErrorToken)criterion).ErrorCode() == ((ErrorToken)value).ErrorCode();
			}
			if (operation == 14)
			{
				return ((ErrorToken)criterion).ErrorCode() != ((ErrorToken)value).ErrorCode();
			}
			return false;
		case TokenKind3.Boolean:
			switch (criterion.__n98010bd9270f9b100b6214a2())
			{
			case TokenKind3.Boolean:
				break;
			case TokenKind3.String:
				// A boolean tested against a text criterion is turned into a string operand from
				// RecordTableEnumerator.b, so it can be compared as text further down.
				value = new StringOperand(((BoolToken)value).adum() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3));
				break;
			default:
				return operation == 14;
			}
			break;
		case TokenKind3.String:
			switch (criterion.__n98010bd9270f9b100b6214a2())
			{
			case TokenKind3.String:
				if (operation == 11)
				{
					return ((StringOperand)criterion).EqualsOperand((StringOperand)value);
				}
				if (operation == 14)
				{
					return !((StringOperand)criterion).EqualsOperand((StringOperand)value);
				}
				break;
			case TokenKind3.Number:
			{
				// Text against a numeric criterion is converted only for code 11. It matches when
				// ParseReference can read the text and the numbers are approximately equal; text
				// it cannot read never matches.
				if (operation != 11)
				{
					return operation == 14;
				}
				ConstantExpression number = ParseReference(((StringOperand)value).GetValue(), context);
				if (number == null)
				{
					return false;
				}
				return WorksheetMath.AreApproxEqual(number.Value(), ((ConstantExpression)criterion).Value());
			}
			default:
				return operation == 14;
			}
			break;
		}
		// After the conversions above, values of different kinds can only satisfy code 14.
		if (value.__n98010bd9270f9b100b6214a2() != criterion.__n98010bd9270f9b100b6214a2())
		{
			return operation == 14;
		}
		// The value is handed to the pattern through `__n5feceb66ffc86f38d952786c(value, false)`,
		// and then the pattern itself is evaluated to give the match result.
		pattern.__n5feceb66ffc86f38d952786c(value, false);
		IWorkbookNode outcome = pattern.__n4e07408562bedb8b60ce05c1(context);
		if (outcome.__n98010bd9270f9b100b6214a2() != TokenKind3.Boolean)
		{
			return false;
		}
		return ((BoolToken)outcome).adum();
	}

	/// <summary>
	/// Code 11 matches an empty criterion or an empty-string criterion. Code 14 is its reverse: any
	/// non-string criterion or a non-empty string matches. Every other code fails against an empty
	/// value.
	/// </summary>
	private static bool MatchesEmptyCriterion(IWorkbookNode criterion, byte operation)
	{
		if (operation == 11)
		{
			if (criterion == null)
			{
				return true;
			}
			if (criterion.__n98010bd9270f9b100b6214a2() != TokenKind3.String)
			{
				return false;
			}
			return "".Equals(((StringOperand)criterion).GetValue());
		}
		if (operation == 14)
		{
			if (criterion == null)
			{
				return false;
			}
			if (criterion.__n98010bd9270f9b100b6214a2() != TokenKind3.String)
			{
				return true;
			}
			return !"".Equals(((StringOperand)criterion).GetValue());
		}
		return false;
	}

	/// <summary>
	/// Tests bit value 1 of the flags. For example, flags 5 set bits 1 and 4, so this method and
	/// HasSheetFlag return true and HasColumnFlag returns false.
	/// </summary>
	public static bool HasRowFlag(DataLabelPosition flags)
	{
		return ((int)flags & 1) != 0;
	}

	/// <summary>
	/// Tests bit value 2 of the flags.
	/// </summary>
	public static bool HasColumnFlag(DataLabelPosition flags)
	{
		return ((int)flags & 2) != 0;
	}

	/// <summary>
	/// Tests bit value 4 of the flags. The array fillers below use this bit to turn empty arguments
	/// or cells into zeros instead of failing.
	/// </summary>
	public static bool HasSheetFlag(DataLabelPosition flags)
	{
		return ((int)flags & 4) != 0;
	}

	/// <summary>
	/// Converts values.Length arguments, starting at args[offset], into doubles. args must hold at
	/// least offset + values.Length items. It stops at the first failure, so on error the slots
	/// after that point are left as they were.
	/// </summary>
	public static ErrorToken EvaluateIntoDoubles(IWorkbookNode[] args, ParseContext2 context, int offset, double[] values, DataLabelPosition flags)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.__n4e07408562bedb8b60ce05c1(context);
			}
			if (arg == null)
			{
				// Without bit 4, an empty argument fails with tqk; with it, the argument reads as
				// 0.
				if (!HasSheetFlag(flags))
				{
					return ErrorToken.tqk;
				}
				values[i] = 0d;
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			// The conversion gets the caller's flags; a null result means the value cannot be read
			// as a number.
			ConstantExpression number = arg.__n5feceb66ffc86f38d952786c(context, flags);
			if (number == null)
			{
				return ErrorToken.tqk;
			}
			values[i] = number.Value();
		}
		return null;
	}

	/// <summary>
	/// Converts arguments to booleans in the same order as EvaluateIntoDoubles. Empty arguments
	/// read as false, and there is no flag check.
	/// </summary>
	public static ErrorToken EvaluateIntoBools(IWorkbookNode[] args, ParseContext2 context, int offset, bool[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.__n4e07408562bedb8b60ce05c1(context);
			}
			if (arg == null)
			{
				values[i] = false;
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			BoolToken flag = arg.__nef2d127de37b942baad06145(context);
			if (flag == null)
			{
				return ErrorToken.tqk;
			}
			values[i] = flag.adum();
		}
		return null;
	}

	/// <summary>
	/// Converts arguments to strings in the same way; empty arguments read as "".
	/// </summary>
	public static ErrorToken EvaluateIntoStrings(IWorkbookNode[] args, ParseContext2 context, int offset, string[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.__n4e07408562bedb8b60ce05c1(context);
			}
			if (arg == null)
			{
				values[i] = "";
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			StringOperand text = arg.__n4b227777d4dd1fc61c6f884f(context);
			if (text == null)
			{
				return ErrorToken.tqk;
			}
			values[i] = text.GetValue();
		}
		return null;
	}

	/// <summary>
	/// Converts arguments to dates. An empty argument fails with tqf unless bit 4 is set, and then
	/// it becomes context.gyr(0). Values are first read as numbers with DataLabelPosition.All,
	/// whatever the caller's flags.
	/// </summary>
	public static ErrorToken EvaluateIntoDates(IWorkbookNode[] args, ParseContext2 context, int offset, DateTime[] values, DataLabelPosition flags)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.__n4e07408562bedb8b60ce05c1(context);
			}
			if (arg == null)
			{
				if (!HasSheetFlag(flags))
				{
					return ErrorToken.tqf;
				}
				values[i] = context.gyr(0d);
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			ConstantExpression number = arg.__n5feceb66ffc86f38d952786c(context, DataLabelPosition.All);
			if (number == null)
			{
				return ErrorToken.tqk;
			}
			// Numbers that context.gyx rejects give tqe before any date is built from them.
			if (!context.gyx(number.Value()))
			{
				return ErrorToken.tqe;
			}
			values[i] = context.gyr(number.Value());
		}
		return null;
	}

	/// <summary>
	/// Converts arguments to ComplexNumber. Empty arguments and kinds other than number, string or
	/// error give tqe, and so does any exception while parsing a string. Numbers become real values
	/// with a zero imaginary part.
	/// </summary>
	public static ErrorToken EvaluateIntoNames(IWorkbookNode[] args, ParseContext2 context, int offset, ComplexNumber[] values)
	{
		string symbol = null;
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg != null)
			{
				arg = arg.__n4e07408562bedb8b60ce05c1(context);
			}
			if (arg == null)
			{
				return ErrorToken.tqe;
			}
			switch (arg.__n98010bd9270f9b100b6214a2())
			{
			case TokenKind3.Error:
				return (ErrorToken)arg;
			case TokenKind3.String:
				try
				{
					values[i] = new ComplexNumber(((StringOperand)arg).GetValue());
					// The first parsed string fixes the Symbol() that every later string must
					// share. For example, two strings whose Symbol() differs give tqe. Numbers
					// neither set this symbol nor are checked against it.
					if (symbol == null)
					{
						symbol = values[i].Symbol();
					}
					if (!symbol.Equals(values[i].Symbol()))
					{
						return ErrorToken.tqe;
					}
				}
				catch
				{
					return ErrorToken.tqe;
				}
				break;
			case TokenKind3.Number:
				values[i] = new ComplexNumber(((ConstantExpression)arg).Value(), 0d);
				break;
			default:
				return ErrorToken.tqe;
			}
		}
		return null;
	}

	/// <summary>
	/// Converts arguments to RangeBase using the given alignment. Unlike the fillers above,
	/// arguments are not evaluated first.
	/// </summary>
	public static ErrorToken EvaluateIntoTokens(IWorkbookNode[] args, ParseContext2 context, int offset, RangeBase[] values, TextAlignment2 alignment, int errorCode)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			// With errorCode above 0, a missing argument fails with that code; otherwise its slot
			// is left as it was.
			if (arg == null)
			{
				if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			values[i] = arg.__n5feceb66ffc86f38d952786c(context, alignment);
			// A range whose `__nd59eced1ded07f84c145592f()` is 0 carries its error at (0, 0), and
			// the cast there requires that item to be an ErrorToken.
			if (values[i].__nd59eced1ded07f84c145592f() == 0)
			{
				return (ErrorToken)values[i].__n0b918943df0962bc7a1824c0(0, 0);
			}
		}
		return null;
	}

	/// <summary>
	/// Turns each argument's range into one row of doubles through EvaluateArgumentRow. Each row is
	/// sized by `__nd4735e3a265e16eee03f5971()` and, when pad is set, prefilled with fill, so
	/// skipped items keep fill in their place.
	/// </summary>
	public static ErrorToken EvaluateIntoMatrix(IWorkbookNode[] args, ParseContext2 context, int offset, double[][] values, DataLabelPosition flags, int errorCode, bool pad, double fill)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg == null)
			{
				if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			RangeBase range = arg.__n5feceb66ffc86f38d952786c(context, TextAlignment2.Left);
			if (range.__nd59eced1ded07f84c145592f() == 0)
			{
				return (ErrorToken)range.__n0b918943df0962bc7a1824c0(0, 0);
			}
			double[] row = new double[range.__nd4735e3a265e16eee03f5971()];
			// When pad is false, skipped items shift later numbers left, and the trim below drops
			// the unused tail.
			if (pad)
			{
				for (int j = 0; j < row.Length; j++)
				{
					row[j] = fill;
				}
			}
			range.__n4e07408562bedb8b60ce05c1();
			IWorkbookNode outcome = EvaluateArgumentRow(range, row, context, flags, errorCode, pad);
			if (outcome.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)outcome;
			}
			// With errorCode at or below 0, the row is cut to the count written. For example, 5
			// items with 2 skipped and pad false give a row of 3.
			if (errorCode <= 0)
			{
				int count = (int)((ConstantExpression)outcome).Value();
				if (count < row.Length)
				{
					double[] trimmed = new double[count];
					Array.Copy(row, 0, trimmed, 0, count);
					row = trimmed;
				}
			}
			values[i] = row;
		}
		return null;
	}

	/// <summary>
	/// Turns each argument's range into a row-by-column table through EvaluateArgumentMatrix, which
	/// writes each number at its own item row and column.
	/// </summary>
	public static ErrorToken EvaluateIntoCube(IWorkbookNode[] args, ParseContext2 context, int offset, double[][][] values, DataLabelPosition flags, int errorCode, double fill)
	{
		for (int i = 0; i < values.Length; i++)
		{
			IWorkbookNode arg = args[i + offset];
			if (arg == null)
			{
				if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				continue;
			}
			if (arg.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				return (ErrorToken)arg;
			}
			RangeBase range = arg.__n5feceb66ffc86f38d952786c(context, TextAlignment2.Left);
			if (range.__nd59eced1ded07f84c145592f() == 0)
			{
				return (ErrorToken)range.__n0b918943df0962bc7a1824c0(0, 0);
			}
			double[][] table = new double[range.__n5feceb66ffc86f38d952786c()][];
			int columns = range.__n6b86b273ff34fce19d6b804e();
			for (int row = 0; row < table.Length; row++)
			{
				table[row] = new double[columns];
				// fill is used only when errorCode is at or below 0. In strict mode, gaps are
				// either filled with zeros by EvaluateArgumentMatrix or fail.
				if (errorCode <= 0)
				{
					for (int column = 0; column < columns; column++)
					{
						table[row][column] = fill;
					}
				}
			}
			range.__n4e07408562bedb8b60ce05c1();
			ErrorToken error = EvaluateArgumentMatrix(range, table, context, flags, errorCode);
			if (error != null)
			{
				return error;
			}
			values[i] = table;
		}
		return null;
	}

	/// <summary>
	/// Walks the range, writing numbers in order into values, and returns how many slots count as
	/// used. values must have room for every item the range yields. errorCode above 0 makes gaps
	/// and non-numbers fail, while errorCode below 0 also skips error items. pad makes a skipped
	/// item still use up a slot.
	/// </summary>
	public static IWorkbookNode EvaluateArgumentRow(RangeBase range, double[] values, ParseContext2 context, DataLabelPosition flags, int errorCode, bool pad)
	{
		int count = 0;
		// With bit 4, empty items and a short tail become zeros, and that rule takes priority over
		// errorCode.
		bool fillMissing = HasSheetFlag(flags);
		while (range.__n4b227777d4dd1fc61c6f884f())
		{
			IWorkbookNode item = range.__nef2d127de37b942baad06145().__n4e07408562bedb8b60ce05c1(context);
			// An empty item is checked against the flags before errorCode, so with bit 4 it never
			// fails.
			if (item == null)
			{
				if (fillMissing)
				{
					values[count++] = 0d;
					continue;
				}
				if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				if (pad)
				{
					count++;
				}
				continue;
			}
			// Error items are returned when errorCode is 0 or more, and skipped only when it is
			// negative.
			if (item.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				if (errorCode >= 0)
				{
					return item;
				}
				if (pad)
				{
					count++;
				}
				continue;
			}
			ConstantExpression number = item.__n5feceb66ffc86f38d952786c(context, flags);
			if (number == null)
			{
				if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				if (pad)
				{
					count++;
				}
				continue;
			}
			values[count++] = number.Value();
		}
		// With errorCode above 0, a range shorter than values fails unless bit 4 zero-fills the
		// rest. When padding, the full length is reported.
		if (count < values.Length)
		{
			if (errorCode > 0)
			{
				if (!fillMissing)
				{
					return CreateFromErrorCode(errorCode);
				}
				while (count < values.Length)
				{
					values[count] = 0d;
					count++;
				}
			}
			else if (pad)
			{
				count = values.Length;
			}
		}
		return new ConstantExpression(count);
	}

	/// <summary>
	/// Fills a table from range items placed by their item row and column. row and column track the
	/// next expected position. In strict mode (errorCode above 0), a jump past that position means
	/// cells are missing; they either fail or, with bit 4, are zero-filled. For example, on a 2x3
	/// table with bit 4, items at (0,0) and (1,1) zero (0,1), (0,2), (1,0) and then the tail (1,2).
	/// </summary>
	public static ErrorToken EvaluateArgumentMatrix(RangeBase range, double[][] values, ParseContext2 context, DataLabelPosition flags, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool fillMissing = HasSheetFlag(flags);
		double[] current;
		while (range.__n4b227777d4dd1fc61c6f884f())
		{
			int itemRow = range.__ne7f6c011776e8db7cd330b54();
			int itemColumn = range.__n7902699be42c8a8e46fbbb45();
			// Gap handling runs before the item is read, so zeros never overwrite a value already
			// written at or after the expected position.
			if (errorCode > 0)
			{
				if (itemRow != row)
				{
					if (!fillMissing)
					{
						return CreateFromErrorCode(errorCode);
					}
					current = values[row];
					for (; column < current.Length; column++)
					{
						current[column] = 0d;
					}
					for (row++; row < itemRow; row++)
					{
						current = values[row];
						for (column = 0; column < current.Length; column++)
						{
							current[column] = 0d;
						}
					}
					column = 0;
					if (itemColumn > 0)
					{
						current = values[itemRow];
						for (; column < itemColumn; column++)
						{
							current[column] = 0d;
						}
					}
				}
				else if (itemColumn > column)
				{
					if (!fillMissing)
					{
						return CreateFromErrorCode(errorCode);
					}
					current = values[itemRow];
					for (; column < itemColumn; column++)
					{
						current[column] = 0d;
					}
				}
			}
			IWorkbookNode item = range.__nef2d127de37b942baad06145().__n4e07408562bedb8b60ce05c1(context);
			if (item == null)
			{
				if (fillMissing)
				{
					values[itemRow][itemColumn] = 0d;
				}
				else if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				continue;
			}
			if (item.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				if (errorCode >= 0)
				{
					return (ErrorToken)item;
				}
				continue;
			}
			ConstantExpression number = item.__n5feceb66ffc86f38d952786c(context, flags);
			if (number != null)
			{
				values[itemRow][itemColumn] = number.Value();
			}
			else if (errorCode > 0)
			{
				return CreateFromErrorCode(errorCode);
			}
			// The expected position moves past each item that has been read as a number or not. It
			// wraps to the next row at values[0].Length, so every row must be that length.
			column = itemColumn + 1;
			if (column == values[0].Length)
			{
				row++;
				column = 0;
			}
		}
		// The tail after the last item is checked only in strict mode, and only if the expected
		// row is still inside the table.
		if (errorCode <= 0 || row >= values.Length)
		{
			return null;
		}
		if (!fillMissing)
		{
			return CreateFromErrorCode(errorCode);
		}
		current = values[row];
		for (; column < current.Length; column++)
		{
			current[column] = 0d;
		}
		for (row++; row < values.Length; row++)
		{
			current = values[row];
			for (column = 0; column < current.Length; column++)
			{
				current[column] = 0d;
			}
		}
		return null;
	}

	/// <summary>
	/// Same walk as EvaluateArgumentMatrix, but it stores ConstantExpression tokens and fills gaps
	/// with the shared ConstantExpression.wnk.
	/// </summary>
	public static ErrorToken EvaluateTokenMatrix(RangeBase range, IWorkbookNode[][] values, ParseContext2 context, DataLabelPosition flags, int errorCode)
	{
		int row = 0;
		int column = 0;
		bool fillMissing = HasSheetFlag(flags);
		IWorkbookNode[] current;
		while (range.__n4b227777d4dd1fc61c6f884f())
		{
			int itemRow = range.__ne7f6c011776e8db7cd330b54();
			int itemColumn = range.__n7902699be42c8a8e46fbbb45();
			if (errorCode > 0)
			{
				if (itemRow != row)
				{
					if (!fillMissing)
					{
						return CreateFromErrorCode(errorCode);
					}
					current = values[row];
					for (; column < current.Length; column++)
					{
						current[column] = ConstantExpression.wnk;
					}
					for (row++; row < itemRow; row++)
					{
						current = values[row];
						for (column = 0; column < current.Length; column++)
						{
							current[column] = ConstantExpression.wnk;
						}
					}
					column = 0;
					if (itemColumn > 0)
					{
						current = values[itemRow];
						for (; column < itemColumn; column++)
						{
							current[column] = ConstantExpression.wnk;
						}
					}
				}
				else if (itemColumn > column)
				{
					if (!fillMissing)
					{
						return CreateFromErrorCode(errorCode);
					}
					current = values[itemRow];
					for (; column < itemColumn; column++)
					{
						current[column] = ConstantExpression.wnk;
					}
				}
			}
			IWorkbookNode item = range.__nef2d127de37b942baad06145().__n4e07408562bedb8b60ce05c1(context);
			if (item == null)
			{
				if (fillMissing)
				{
					values[itemRow][itemColumn] = ConstantExpression.wnk;
				}
				else if (errorCode > 0)
				{
					return CreateFromErrorCode(errorCode);
				}
				continue;
			}
			if (item.__n98010bd9270f9b100b6214a2() == TokenKind3.Error)
			{
				if (errorCode >= 0)
				{
					return (ErrorToken)item;
				}
				continue;
			}
			ConstantExpression number = item.__n5feceb66ffc86f38d952786c(context, flags);
			if (number != null)
			{
				values[itemRow][itemColumn] = number;
			}
			else if (errorCode > 0)
			{
				return CreateFromErrorCode(errorCode);
			}
			column = itemColumn + 1;
			if (column == values[0].Length)
			{
				row++;
				column = 0;
			}
		}
		if (errorCode <= 0 || row >= values.Length)
		{
			return null;
		}
		if (!fillMissing)
		{
			return CreateFromErrorCode(errorCode);
		}
		current = values[row];
		for (; column < current.Length; column++)
		{
			current[column] = ConstantExpression.wnk;
		}
		for (row++; row < values.Length; row++)
		{
			current = values[row];
			for (column = 0; column < current.Length; column++)
			{
				current[column] = ConstantExpression.wnk;
			}
		}
		return null;
	}

	/// <summary>
	/// Evaluates a node and returns it only if it is a number. Null input, an empty result or any
	/// other kind gives tqk.
	/// </summary>
	public static IWorkbookNode DereferenceToken(IWorkbookNode node, ParseContext2 context)
	{
		if (node == null)
		{
			return ErrorToken.tqk;
		}
		node = node.__n4e07408562bedb8b60ce05c1(context);
		if (node == null)
		{
			return ErrorToken.tqk;
		}
		if (node.__n98010bd9270f9b100b6214a2() != TokenKind3.Number)
		{
			return ErrorToken.tqk;
		}
		return node;
	}

	/// <summary>
	/// Like TryResolve, but gives tqj instead of null. Because TryResolve calls this method for its
	/// targets, an unresolved link anywhere in a chain becomes tqj.
	/// </summary>
	public static IWorkbookNode ResolveToken(IWorkbookNode node, ParseContext2 context)
	{
		node = TryResolve(node, context);
		if (node != null)
		{
			return node;
		}
		return ErrorToken.tqj;
	}

	/// <summary>
	/// Follows name, reference and area nodes to what they point at, while error and union nodes
	/// come back as they are. A nonzero `__n5feceb66ffc86f38d952786c(context)` or any other kind
	/// gives null.
	/// </summary>
	public static IWorkbookNode TryResolve(IWorkbookNode node, ParseContext2 context)
	{
		if (node == null)
		{
			return null;
		}
		TokenKind3 kind = node.__n98010bd9270f9b100b6214a2();
		if (kind == TokenKind3.Error)
		{
			return node;
		}
		switch (kind)
		{
		case TokenKind3.Name:
		case TokenKind3.Reference:
		case TokenKind3.Area:
		{
			if (node.__n5feceb66ffc86f38d952786c(context) != 0)
			{
				return null;
			}
			IWorkbookNode target = node.__nd4735e3a265e16eee03f5971(context);
			// A node that points to itself would otherwise make ResolveToken call this method
			// again without end.
			if (ReferenceEquals(target, node))
			{
				return null;
			}
			return ResolveToken(target, context);
		}
		case TokenKind3.Union:
			return node;
		default:
			return null;
		}
	}

	/// <summary>
	/// Copies a jagged double table into tokens with the same row lengths. Each cell gets a new
	/// ConstantExpression, zeros included.
	/// </summary>
	public static IWorkbookNode[][] ToTokenMatrix(double[][] values)
	{
		IWorkbookNode[][] result = new IWorkbookNode[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			double[] row = values[i];
			IWorkbookNode[] tokens = new IWorkbookNode[row.Length];
			result[i] = tokens;
			for (int j = 0; j < row.Length; j++)
			{
				tokens[j] = new ConstantExpression(row[j]);
			}
		}
		return result;
	}

	/// <summary>
	/// Null and zero-length arrays count as equal. Otherwise the lengths must match and each pair
	/// must match through `__n6b86b273ff34fce19d6b804e`, where a null item equals only a null item.
	/// </summary>
	public static bool SequenceEqualTokens(IWorkbookNode[] first, IWorkbookNode[] second)
	{
		if (first == null || first.Length < 1)
		{
			if (second == null)
			{
				return true;
			}
			return second.Length <= 0;
		}
		if (second == null || second.Length < 1)
		{
			return false;
		}
		if (first.Length != second.Length)
		{
			return false;
		}
		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] != null)
			{
				if (!first[i].__n6b86b273ff34fce19d6b804e(second[i]))
				{
					return false;
				}
			}
			else if (second[i] != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// NaN and both infinities give tqe instead of a number.
	/// </summary>
	public static IWorkbookNode WrapDouble(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			return ErrorToken.tqe;
		}
		return new ConstantExpression(value);
	}

	/// <summary>
	/// Flattens a composite depth-first, left child (tqa) before right (tqb). For example, a
	/// composite of (composite of a and b) and c gives [a, b, c].
	/// </summary>
	public static IWorkbookNode[] FlattenComposite(CompositeToken token)
	{
		ArrayList items = new ArrayList();
		AddFlattened(items, token.tqa());
		AddFlattened(items, token.tqb());
		IWorkbookNode[] result = new IWorkbookNode[items.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (IWorkbookNode)items[i];
		}
		return result;
	}

	/// <summary>
	/// Nodes whose `__n31489056e0916d59fe3add79()` is 16 are cast to CompositeToken and expanded.
	/// Every other node, null included, is added as one entry.
	/// </summary>
	public static void AddFlattened(ArrayList items, IWorkbookNode node)
	{
		if (node != null && node.__n31489056e0916d59fe3add79() == 16)
		{
			CompositeToken composite = (CompositeToken)node;
			AddFlattened(items, composite.tqa());
			AddFlattened(items, composite.tqb());
			return;
		}
		items.Add(node);
	}

	/// <summary>
	/// Name kinds are not included here, unlike TryResolve. node must not be null.
	/// </summary>
	public static bool IsReferenceKind(IWorkbookNode node)
	{
		switch (node.__n98010bd9270f9b100b6214a2())
		{
		case TokenKind3.Reference:
		case TokenKind3.Area:
		case TokenKind3.Union:
			return true;
		default:
			return false;
		}
	}

	internal static ErrorToken CreateFromValueKind(ErrorValue value)
	{
		return new ErrorToken(value);
	}

	/// <summary>
	/// The cast to byte keeps only the low 8 bits in an unchecked context, so 257 maps the same way
	/// as 1.
	/// </summary>
	internal static ErrorToken CreateFromErrorCode(int code)
	{
		return new ErrorToken(CodeConverter.ByteToKind((byte)code));
	}

	/// <summary>
	/// Maps an error name to its shared ErrorToken. Text that is empty, lacks a leading '#' or is
	/// not in the table gives tql, and callers test its ErrorCode() against ErrorValue.None to see
	/// that no error name was found.
	/// </summary>
	internal static ErrorToken ParseErrorName(string text)
	{
		if (text.Length == 0)
		{
			return ErrorToken.tql;
		}
		if (text[0] != '#')
		{
			return ErrorToken.tql;
		}
		// The seven-entry table is built on the first call and kept in LookupTables.bczp for later
		// calls. Each name maps to an index from 0 to 6.
		if (LookupTables.bczp == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(7);
			names.Add(RecordTableEnumerator.b("", 19), 0);
			names.Add(RecordTableEnumerator.b("", 19), 1);
			names.Add(RecordTableEnumerator.b("", 19), 2);
			names.Add(RecordTableEnumerator.b("", 19), 3);
			names.Add(RecordTableEnumerator.b("", 19), 4);
			names.Add(RecordTableEnumerator.b("", 19), 5);
			names.Add(RecordTableEnumerator.b("", 19), 6);
			LookupTables.bczp = names;
		}
		int index;
		// The default string comparer is ordinal and case-sensitive, so the text must match a
		// table key exactly.
		if (!LookupTables.bczp.TryGetValue(text, out index))
		{
			return ErrorToken.tql;
		}
		switch (index)
		{
		case 0:
			return ErrorToken.tqh;
		case 1:
			return ErrorToken.tqf;
		case 2:
			return ErrorToken.tqg;
		case 3:
			return ErrorToken.tqi;
		case 4:
			return ErrorToken.tqe;
		case 5:
			return ErrorToken.tqj;
		case 6:
			return ErrorToken.tqk;
		default:
			return ErrorToken.tql;
		}
	}
}
