/*
 * Evaluates comparison criteria such as ">=10" or "<>abc". SplitCriterion splits a criterion
 * string into an operator and a typed operand, and ParseCellValue types a single text the same
 * way. The EvaluateCriterion variants then test a value (left) against that operand (right) under
 * "=", "<>", "<", "<=", ">" or ">=", and return a boxed bool or the first FormulaError met. They
 * branch on the TypeCode of both sides: numbers and DateTimes are compared as doubles through
 * CompareNumbersWithOperator, text goes through the Match* helpers, which return 1 for a match and
 * 0 otherwise, and mixed kinds get fixed answers. When a side is null, values are mapped to
 * numbers by ToCriterionNumber. CompareValues applies similar type rules but yields an ordering
 * sign instead of a verdict, and every member is static with no shared state.
 */
using System;

internal partial class CriteriaComparer
{
	/// <summary>
	/// Returns 1 when value1 op value2 holds and 0 otherwise, including for any op outside the six.
	/// Equality means a difference below double.Epsilon, the smallest positive double, so in effect
	/// only a difference of exactly zero counts. The string branches call it with a first argument
	/// of 0 or 1 to turn an empty criterion into a numeric test.
	/// </summary>
	internal static int MatchNumericCriterion(double value1, double value2, string op)
	{
		int result = 0;
		if (op == "=")
		{
			if (Math.Abs(value1 - value2) < double.Epsilon)
			{
				result = 1;
				return result;
			}
			return result;
		}
		if (op == "<")
		{
			if (value1 < value2)
			{
				result = 1;
				return result;
			}
			return result;
		}
		if (op == ">")
		{
			if (value1 > value2)
			{
				result = 1;
				return result;
			}
			return result;
		}
		if (op == "<>")
		{
			if (Math.Abs(value1 - value2) > double.Epsilon)
			{
				result = 1;
				return result;
			}
			return result;
		}
		if (op == "<=")
		{
			if (value1 < value2 || Math.Abs(value1 - value2) < double.Epsilon)
			{
				result = 1;
				return result;
			}
			return result;
		}
		if (op == ">=")
		{
			if (value1 > value2 || Math.Abs(value1 - value2) < double.Epsilon)
			{
				result = 1;
				return result;
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Case-insensitive text match with wildcards always enabled. The EvaluateCriterion and
	/// EvaluateCriterionStrict paths use it for every text comparison, and
	/// EvaluateCriterionWithCase uses it for all but the string-against-string case.
	/// </summary>
	internal static int MatchText(string text, string criterion, string op)
	{
		return CriteriaComparer.MatchTextWithWildcards(text, criterion, op, true);
	}

	/// <summary>
	/// For "=", when useWildcards is set and the criterion holds '*' or '?',
	/// TextUtilities.CompareWildcard is tried first. If it does not return 0, the plain comparison
	/// still runs, so "a*b" also matches the literal text "a*b". Every other operator uses
	/// string.Compare with case ignored, so wildcards mean nothing to "&lt;&gt;": "&lt;&gt;a*" is
	/// compared literally. An unknown op yields 0.
	/// </summary>
	internal static int MatchTextWithWildcards(string text, string criterion, string op, bool useWildcards)
	{
		int result = 0;
		if (op == "=")
		{
			if (useWildcards && criterion.IndexOfAny(new char[]
			{
				'*',
				'?'
			}) != -1 && TextUtilities.CompareWildcard(criterion, text, true) == 0)
			{
				result = 1;
				return result;
			}
			if (string.Compare(text, criterion, true) == 0)
			{
				result = 1;
				return result;
			}
			return result;
		}
		else
		{
			if (op == "<")
			{
				if (string.Compare(text, criterion, true) < 0)
				{
					result = 1;
					return result;
				}
				return result;
			}
			else
			{
				if (op == ">")
				{
					if (string.Compare(text, criterion, true) > 0)
					{
						result = 1;
						return result;
					}
					return result;
				}
				else
				{
					if (op == "<>")
					{
						if (string.Compare(text, criterion, true) != 0)
						{
							result = 1;
							return result;
						}
						return result;
					}
					else
					{
						if (op == "<=")
						{
							if (string.Compare(text, criterion, true) <= 0)
							{
								result = 1;
								return result;
							}
							return result;
						}
						else if (op == ">=")
						{
							if (string.Compare(text, criterion, true) >= 0)
							{
								result = 1;
								return result;
							}
							return result;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Behaves like MatchTextWithWildcards with wildcards on, except that the text, but never the
	/// criterion, loses leading and trailing white space first. For example, "  abc " under "="
	/// against "ABC" gives 1, while "abc" against " abc" does not.
	/// </summary>
	internal static int MatchTrimmedText(string text, string criterion, string op)
	{
		int result = 0;
		text = text.Trim();
		if (op == "=")
		{
			if (criterion.IndexOfAny(new char[]
			{
				'*',
				'?'
			}) != -1 && TextUtilities.CompareWildcard(criterion, text, true) == 0)
			{
				result = 1;
				return result;
			}
			if (string.Compare(text, criterion, true) == 0)
			{
				result = 1;
				return result;
			}
			return result;
		}
		else
		{
			if (op == "<")
			{
				if (string.Compare(text, criterion, true) < 0)
				{
					result = 1;
					return result;
				}
				return result;
			}
			else
			{
				if (op == ">")
				{
					if (string.Compare(text, criterion, true) > 0)
					{
						result = 1;
						return result;
					}
					return result;
				}
				else
				{
					if (op == "<>")
					{
						if (string.Compare(text, criterion, true) != 0)
						{
							result = 1;
							return result;
						}
						return result;
					}
					else
					{
						if (op == "<=")
						{
							if (string.Compare(text, criterion, true) <= 0)
							{
								result = 1;
								return result;
							}
							return result;
						}
						else if (op == ">=")
						{
							if (string.Compare(text, criterion, true) >= 0)
							{
								result = 1;
								return result;
							}
							return result;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a value to a double for the fallback comparisons. null, "" and false give 0. Any
	/// FormulaError, any other string, true and any unrecognised type give 1. Double and Int32 keep
	/// their value, and a DateTime is converted by DateConverter.smethod_15 under dateSystemFlag.
	/// So null equals "" and false, and "abc" equals true.
	/// </summary>
	internal static double ToCriterionNumber(object value, bool dateSystemFlag)
	{
		if (value == null)
		{
			return 0.0;
		}
		if (value is FormulaError)
		{
			return 1.0;
		}
		// The default label sits among the cases, but C# takes it only when no case matches; it
		// handles DateTime and every type not listed.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		double result;
		switch (typeCode)
		{
		case TypeCode.Double:
			result = (double)value;
			break;
		default:
			if (typeCode == TypeCode.DateTime)
			{
				result = (double)DateConverter.smethod_15((DateTime)value, dateSystemFlag);
			}
			else
			{
				result = 1.0;
			}
			break;
		case TypeCode.String:
			if ((string)value == "")
			{
				return 0.0;
			}
			return 1.0;
		case TypeCode.Int32:
			result = (double)((int)value);
			break;
		case TypeCode.Boolean:
			if ((bool)value)
			{
				return 1.0;
			}
			return 0.0;
		}
		return result;
	}

	/// <summary>
	/// Returns 0.0 only for a zero difference, otherwise 1.0 or -1.0. Any pair where neither test
	/// holds also falls through to -1.0.
	/// </summary>
	internal static double CompareDoubles(double value1, double value2)
	{
		if (Math.Abs(value1 - value2) < double.Epsilon)
		{
			return 0.0;
		}
		if (value1 > value2)
		{
			return 1.0;
		}
		return -1.0;
	}

	/// <summary>
	/// Orders two values and returns the order as a boxed double, or returns the first FormulaError
	/// found, left checked before right. Numbers and DateTimes compare numerically, with dates
	/// converted by DateConverter.smethod_15, and text compares with CompareTo, upper-cased first
	/// when ignoreCase is set. Only when a side is null does it fall back to ToCriterionNumber.
	/// </summary>
	internal static object CompareValues(object left, object right, bool dateSystemFlag, bool ignoreCase)
	{
		if (left != null && left is FormulaError)
		{
			return left;
		}
		if (right != null && right is FormulaError)
		{
			return right;
		}
		if (left != null && right != null)
		{
			TypeCode typeCode = Type.GetTypeCode(left.GetType());
			switch (typeCode)
			{
			case TypeCode.Double:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
				{
					double leftDouble = (double)left;
					double rightDouble = (double)right;
					return CriteriaComparer.CompareDoubles(leftDouble, rightDouble);
				}
				case TypeCode.DateTime:
				{
					double leftDouble = (double)left;
					double rightDate = (double)DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareDoubles(leftDouble, rightDate);
				}
				// A Double against text, a boolean or any other type is reported as lower.
				default:
					return -1.0;
				}
			}
			case TypeCode.DateTime:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareDoubles((double)DateConverter.smethod_15((DateTime)left, dateSystemFlag), (double)right);
				case TypeCode.DateTime:
				{
					double leftDate = (double)DateConverter.smethod_15((DateTime)left, dateSystemFlag);
					double rightDate = (double)DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareDoubles(leftDate, rightDate);
				}
				default:
					return -1.0;
				}
			}
			case TypeCode.String:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				if (typeCode2 == TypeCode.Double)
				{
					return -1.0;
				}
				if (typeCode2 == TypeCode.Boolean)
				{
					return -1.0;
				}
				// Any right type except Double, Boolean and DateTime reaches the string
				// comparison. The CompareTo result is passed on unchanged, so its sign, not its
				// size, carries the order.
				if (typeCode2 != TypeCode.DateTime)
				{
					if (ignoreCase)
					{
						return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());
					}
					return (double)left.ToString().CompareTo(right.ToString());
				}
				return -1.0;
			}
			case TypeCode.Boolean:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				if (typeCode2 == TypeCode.Boolean)
				{
					double leftFlag = ((bool)left) ? 1.0 : 0.0;
					double rightFlag = ((bool)right) ? 1.0 : 0.0;
					return CriteriaComparer.CompareDoubles(leftFlag, rightFlag);
				}
				// A boolean is reported as higher than any non-boolean right side.
				return 1.0;
			}
			// Other left types, Int32 among them, compare by their ToString text. For example, 10
			// against 9 compares "10" with "9" and comes out negative.
			default:
				if (ignoreCase)
				{
					return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());
				}
				return (double)left.ToString().CompareTo(right.ToString());
			}
		}
		// At least one side is null here. Because null maps to 0, null against 5.0 gives -1 and
		// null against "" gives 0.
		double leftNumber = CriteriaComparer.ToCriterionNumber(left, dateSystemFlag);
		double rightNumber = CriteriaComparer.ToCriterionNumber(right, dateSystemFlag);
		if (leftNumber == rightNumber)
		{
			return 0.0;
		}
		if (leftNumber > rightNumber)
		{
			return 1.0;
		}
		return -1.0;
	}

	/// <summary>
	/// Same as EvaluateCriterionWithCase with wildcards enabled.
	/// </summary>
	internal static object EvaluateCriterion(object left, object right, string op, bool dateSystemFlag)
	{
		return CriteriaComparer.EvaluateCriterionWithCase(left, right, op, dateSystemFlag, true);
	}

	/// <summary>
	/// Returns a boxed bool, or the FormulaError itself. Mixed kinds follow a fixed ranking:
	/// numbers below text, and text below booleans. useWildcards matters only when text is compared
	/// with a non-empty text criterion.
	/// </summary>
	internal static object EvaluateCriterionWithCase(object left, object right, string op, bool dateSystemFlag, bool useWildcards)
	{
		if (left != null && left is FormulaError)
		{
			return left;
		}
		if (right != null && right is FormulaError)
		{
			return right;
		}
		if (left != null && right != null)
		{
			TypeCode typeCode = Type.GetTypeCode(left.GetType());
			switch (typeCode)
			{
			case TypeCode.Double:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareNumbersWithOperator((double)left, (double)right, op);
				// Integral, Single and Decimal operands become doubles by parsing their ToString
				// text.
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Decimal:
					return CriteriaComparer.CompareNumbersWithOperator((double)left, double.Parse(right.ToString()), op);
				case TypeCode.DateTime:
				{
					double rightDate = DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator((double)left, rightDate, op);
				}
				case TypeCode.String:
				{
					// Because a number ranks below text, "=", ">" and ">=" fail here and the other
					// three succeed. The MatchText call below them runs only for an op outside the
					// six, and then yields false.
					if (op == "=" || op == ">" || op == ">=")
					{
						return false;
					}
					if (op == "<" || op == "<>" || op == "<=")
					{
						return true;
					}
					int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				// Any other right type, such as Boolean, is compared as text: 1.0 against true
				// compares "1" with "True".
				default:
				{
					int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			case TypeCode.DateTime:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareNumbersWithOperator((double)DateConverter.smethod_15((DateTime)left, dateSystemFlag), (double)right, op);
				case TypeCode.DateTime:
				{
					double leftDate = (double)DateConverter.smethod_15((DateTime)left, dateSystemFlag);
					double rightDate = (double)DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator(leftDate, rightDate, op);
				}
				case TypeCode.String:
				{
					// Text against a date is first passed to ValueConverter.smethod_31. If that
					// yields a double, the two are compared as numbers. Otherwise the original
					// text is matched against the DateTime's ToString form.
					string text = (string)right;
					right = ValueConverter.smethod_31(text, dateSystemFlag);
					if (right is double)
					{
						return CriteriaComparer.CompareNumbersWithOperator((double)DateConverter.smethod_15((DateTime)left, dateSystemFlag), (double)right, op);
					}
					int num = CriteriaComparer.MatchText(left.ToString(), text, op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			// Any other left type, including Boolean and Int32, is compared through its ToString
			// text.
			default:
			{
				int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
				if (num == 1)
				{
					return true;
				}
				return false;
			}
			case TypeCode.String:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
				case TypeCode.DateTime:
					break;
				// Because text ranks below booleans, "<>", "<" and "<=" succeed and ">", ">=" and
				// "=" fail.
				case TypeCode.Boolean:
				{
					if (op == "<>")
					{
						return true;
					}
					if (op == ">" || op == ">=" || op == "=")
					{
						return false;
					}
					if (op == "<" || op == "<=")
					{
						return true;
					}
					int num = CriteriaComparer.MatchText((string)left, right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					string text = (string)left;
					string criterion = right.ToString();
					int num;
					// An empty criterion becomes a test of 0 or 1 against 0. So "=" matches only
					// empty text, while "<>" and ">" match any non-empty text. For example, "abc"
					// under ">" becomes MatchNumericCriterion(1, 0, ">"), which gives 1.
					if (criterion.Length == 0)
					{
						num = CriteriaComparer.MatchNumericCriterion((text.Length == 0) ? 0 : 1, 0.0, op);
					}
					else
					{
						num = CriteriaComparer.MatchTextWithWildcards(text, criterion, op, useWildcards);
					}
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
				// Text against a number or date: text ranks above them, so "<>", ">" and ">="
				// succeed, and "<", "=" and "<=" fail.
				if (op == "<>" || op == ">" || op == ">=")
				{
					return true;
				}
				if (op == "<" || op == "=" || op == "<=")
				{
					return false;
				}
				int matched = CriteriaComparer.MatchText((string)left, right.ToString(), op);
				if (matched == 1)
				{
					return true;
				}
				return false;
			}
			}
		}
		// A side is null here. Both sides go through ToCriterionNumber and are compared exactly,
		// so null under "=" matches "", false, 0.0 and another null, and null under "<" against
		// 5.0 holds.
		double leftNumber = CriteriaComparer.ToCriterionNumber(left, dateSystemFlag);
		double rightNumber = CriteriaComparer.ToCriterionNumber(right, dateSystemFlag);
		if (op == "=")
		{
			return leftNumber == rightNumber;
		}
		if (op == "<>")
		{
			return leftNumber != rightNumber;
		}
		if (op == ">=")
		{
			return leftNumber >= rightNumber;
		}
		if (op == "<=")
		{
			return leftNumber <= rightNumber;
		}
		if (op == ">")
		{
			return leftNumber > rightNumber;
		}
		if (op == "<")
		{
			return leftNumber < rightNumber;
		}
		return false;
	}

	/// <summary>
	/// Follows the type rules of EvaluateCriterionWithCase with wildcards on, with four
	/// differences. A FormulaError is replaced and compared rather than returned. Text matching
	/// goes through MatchTrimmedText, so the left text is trimmed. Text against a number or date
	/// under "=" compares against the number's ToString. A Double left has no case for Int32 or
	/// other non-Double numbers on the right, so such pairs are matched as text.
	/// </summary>
	internal static object EvaluateCriterionUnwrapEnums(object left, object right, string op, bool dateSystemFlag)
	{
		if (left != null && left is FormulaError)
		{
			// The value from ErrorCodeConverter.smethod_5 then goes through the type switch like
			// any other value, so every path of this method returns a bool.
			left = ErrorCodeConverter.smethod_5((FormulaError)left);
		}
		if (right != null && right is FormulaError)
		{
			right = ErrorCodeConverter.smethod_5((FormulaError)right);
		}
		if (left != null && right != null)
		{
			TypeCode typeCode = Type.GetTypeCode(left.GetType());
			switch (typeCode)
			{
			case TypeCode.Double:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareNumbersWithOperator((double)left, (double)right, op);
				case TypeCode.DateTime:
				{
					double rightDate = DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator((double)left, rightDate, op);
				}
				case TypeCode.String:
				{
					if (op == "=" || op == ">" || op == ">=")
					{
						return false;
					}
					if (op == "<" || op == "<>" || op == "<=")
					{
						return true;
					}
					int num = CriteriaComparer.MatchTrimmedText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					int num = CriteriaComparer.MatchTrimmedText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			case TypeCode.DateTime:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareNumbersWithOperator((double)DateConverter.smethod_15((DateTime)left, dateSystemFlag), (double)right, op);
				case TypeCode.DateTime:
				{
					double leftDate = (double)DateConverter.smethod_15((DateTime)left, dateSystemFlag);
					double rightDate = (double)DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator(leftDate, rightDate, op);
				}
				case TypeCode.String:
				{
					string text = (string)right;
					right = ValueConverter.smethod_31(text, dateSystemFlag);
					if (right is double)
					{
						return CriteriaComparer.CompareNumbersWithOperator((double)DateConverter.smethod_15((DateTime)left, dateSystemFlag), (double)right, op);
					}
					int num = CriteriaComparer.MatchTrimmedText(left.ToString(), text, op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					int num = CriteriaComparer.MatchTrimmedText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			default:
			{
				int num = CriteriaComparer.MatchTrimmedText(left.ToString(), right.ToString(), op);
				if (num == 1)
				{
					return true;
				}
				return false;
			}
			case TypeCode.String:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
				case TypeCode.DateTime:
					break;
				case TypeCode.Boolean:
				{
					if (op == "<>")
					{
						return true;
					}
					if (op == ">" || op == ">=" || op == "=")
					{
						return false;
					}
					if (op == "<" || op == "<=")
					{
						return true;
					}
					int num = CriteriaComparer.MatchTrimmedText((string)left, right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					string text = (string)left;
					string criterion = right.ToString();
					int num;
					if (criterion.Length == 0)
					{
						num = CriteriaComparer.MatchNumericCriterion((text.Length == 0) ? 0 : 1, 0.0, op);
					}
					else
					{
						num = CriteriaComparer.MatchTrimmedText(text, criterion, op);
					}
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
				if (op == "<>" || op == ">" || op == ">=")
				{
					return true;
				}
				if (op == "<" || op == "<=")
				{
					return false;
				}
				// This is an ordinal, case-sensitive string equality: "5" against 5.0 is true
				// because 5.0.ToString() gives "5", while "5.0" against 5.0 is false.
				if (op == "=")
				{
					return (string)left == right.ToString();
				}
				int matched = CriteriaComparer.MatchTrimmedText((string)left, right.ToString(), op);
				if (matched == 1)
				{
					return true;
				}
				return false;
			}
			}
		}
		double leftNumber = CriteriaComparer.ToCriterionNumber(left, dateSystemFlag);
		double rightNumber = CriteriaComparer.ToCriterionNumber(right, dateSystemFlag);
		if (op == "=")
		{
			return leftNumber == rightNumber;
		}
		if (op == "<>")
		{
			return leftNumber != rightNumber;
		}
		if (op == ">=")
		{
			return leftNumber >= rightNumber;
		}
		if (op == "<=")
		{
			return leftNumber <= rightNumber;
		}
		if (op == ">")
		{
			return leftNumber > rightNumber;
		}
		if (op == "<")
		{
			return leftNumber < rightNumber;
		}
		return false;
	}

	/// <summary>
	/// Like EvaluateCriterion, but with stricter mixed-kind and null rules. A Double against text
	/// satisfies only "&lt;&gt;", and text against a number follows the parse rule noted below. A
	/// single null side is settled before the numeric fallback, so null is no longer treated as 0
	/// or "" in general. A Double left with a non-Double numeric right is matched as text.
	/// </summary>
	internal static object EvaluateCriterionStrict(object left, object right, string op, bool dateSystemFlag)
	{
		if (left != null && left is FormulaError)
		{
			return left;
		}
		if (right != null && right is FormulaError)
		{
			return right;
		}
		if (left != null && right != null)
		{
			TypeCode typeCode = Type.GetTypeCode(left.GetType());
			switch (typeCode)
			{
			case TypeCode.Double:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
					return CriteriaComparer.CompareNumbersWithOperator((double)left, (double)right, op);
				case TypeCode.DateTime:
				{
					double rightDate = DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator((double)left, rightDate, op);
				}
				case TypeCode.String:
					if (op == "<>")
					{
						return true;
					}
					return false;
				default:
				{
					int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			case TypeCode.DateTime:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
				{
					double leftDate = DateConverter.smethod_15((DateTime)left, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator(leftDate, (double)right, op);
				}
				case TypeCode.DateTime:
				{
					double leftDate = DateConverter.smethod_15((DateTime)left, dateSystemFlag);
					double rightDate = DateConverter.smethod_15((DateTime)right, dateSystemFlag);
					return CriteriaComparer.CompareNumbersWithOperator(leftDate, rightDate, op);
				}
				case TypeCode.String:
				{
					string text = (string)right;
					right = ValueConverter.smethod_31(text, dateSystemFlag);
					if (right is double)
					{
						double leftDate = DateConverter.smethod_15((DateTime)left, dateSystemFlag);
						return CriteriaComparer.CompareNumbersWithOperator(leftDate, (double)right, op);
					}
					int num = CriteriaComparer.MatchText(left.ToString(), text, op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
			}
			default:
			{
				int num = CriteriaComparer.MatchText(left.ToString(), right.ToString(), op);
				if (num == 1)
				{
					return true;
				}
				return false;
			}
			case TypeCode.String:
			{
				TypeCode typeCode2 = Type.GetTypeCode(right.GetType());
				switch (typeCode2)
				{
				case TypeCode.Double:
				case TypeCode.DateTime:
					break;
				case TypeCode.Boolean:
				{
					if (op == "<>")
					{
						return true;
					}
					if (op == ">" || op == ">=" || op == "=")
					{
						return false;
					}
					if (op == "<" || op == "<=")
					{
						return true;
					}
					int num = CriteriaComparer.MatchText((string)left, right.ToString(), op);
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				default:
				{
					string text = (string)left;
					string criterion = right.ToString();
					int num;
					if (criterion.Length == 0)
					{
						num = CriteriaComparer.MatchNumericCriterion((text.Length == 0) ? 0 : 1, 0.0, op);
					}
					else
					{
						num = CriteriaComparer.MatchText(text, criterion, op);
					}
					if (num == 1)
					{
						return true;
					}
					return false;
				}
				}
				// The right side here is a number or date while the cell holds text. Text never
				// equals or exceeds a number in this mode, and "=" matches only when the text
				// itself parses as that number; "<>" is its complement.
				if (op == ">" || op == ">=")
				{
					return false;
				}
				if (op == "=" || op == "<>")
				{
					if (StringHelper.smethod_24((string)left))
					{
						double leftDouble = double.Parse((string)left);
						TypeCode typeCode3 = Type.GetTypeCode(right.GetType());
						double rightDouble;
						if (typeCode3 != TypeCode.Double)
						{
							if (typeCode3 != TypeCode.DateTime)
							{
								return false;
							}
							rightDouble = (double)DateConverter.smethod_15((DateTime)right, dateSystemFlag);
						}
						else
						{
							rightDouble = (double)right;
						}
						// Compares smethod_0's verdict with whether op is "=", so one test serves
						// both operators. For "<>" with equal values this gives true == false,
						// that is, false.
						return ArithmeticHelper.smethod_0(leftDouble, rightDouble) == (op == "=");
					}
					return op == "<>";
				}
				if (op == "<" || op == "<=")
				{
					return false;
				}
				int matched = CriteriaComparer.MatchText((string)left, right.ToString(), op);
				if (matched == 1)
				{
					return true;
				}
				return false;
			}
			}
		}
		// Only the left side is null. It equals only an empty-string criterion, differs from every
		// criterion under "<>", and satisfies no ordering.
		if (left == null && right != null)
		{
			if (op == "=")
			{
				string rightText;
				if ((rightText = (right as string)) != null && rightText == "")
				{
					return true;
				}
				return false;
			}
			if (op == "<>")
			{
				return true;
			}
			return false;
		}
		// Only the right side is null, as when SplitCriterion gets "<>" with nothing after it.
		// Here only "<>" succeeds.
		if (left != null && right == null)
		{
			if (op != null && op == "<>")
			{
				return true;
			}
			return false;
		}
		// Both sides are null and each maps to 0, so "=", "<=" and ">=" hold and the rest fail.
		double leftNumber = CriteriaComparer.ToCriterionNumber(left, dateSystemFlag);
		double rightNumber = CriteriaComparer.ToCriterionNumber(right, dateSystemFlag);
		if (op == "=")
		{
			return leftNumber == rightNumber;
		}
		if (op == "<>")
		{
			return leftNumber != rightNumber;
		}
		if (op == ">=")
		{
			return leftNumber >= rightNumber;
		}
		if (op == "<=")
		{
			return leftNumber <= rightNumber;
		}
		if (op == ">")
		{
			return leftNumber > rightNumber;
		}
		if (op == "<")
		{
			return leftNumber < rightNumber;
		}
		return false;
	}

	/// <summary>
	/// Equality holds when ArithmeticHelper.smethod_0 reports it or the values differ by at most
	/// 1E-16. For example, 0.1 + 0.2 against 0.3 differs by about 5.6E-17 and counts as equal.
	/// "&lt;" and "&gt;" first reject any pair smethod_0 calls equal, "&lt;=" and "&gt;=" accept
	/// such pairs, and an op outside the six gives false.
	/// </summary>
	internal static bool CompareNumbersWithOperator(double value1, double value2, string op)
	{
		bool result = false;
		if (op == "=")
		{
			if (ArithmeticHelper.smethod_0(value1, value2))
			{
				result = true;
				return result;
			}
			if (Math.Abs(value1 - value2) <= 1E-16)
			{
				result = true;
				return result;
			}
			return result;
		}
		else
		{
			if (op == "<")
			{
				if (ArithmeticHelper.smethod_0(value1, value2))
				{
					result = false;
					return result;
				}
				if (value1 < value2)
				{
					result = true;
					return result;
				}
				return result;
			}
			else
			{
				if (op == ">")
				{
					if (ArithmeticHelper.smethod_0(value1, value2))
					{
						result = false;
						return result;
					}
					if (value1 > value2)
					{
						result = true;
						return result;
					}
					return result;
				}
				else if (op == "<=")
				{
					if (value1 < value2 || ArithmeticHelper.smethod_0(value1, value2) || !(Math.Abs(value1 - value2) > 1E-16))
					{
						result = true;
						return result;
					}
					return result;
				}
				else if (op == ">=")
				{
					if (value1 > value2 || ArithmeticHelper.smethod_0(value1, value2) || !(Math.Abs(value1 - value2) > 1E-16))
					{
						result = true;
						return result;
					}
					return result;
				}
				else
				{
					if (op == "<>")
					{
						if (ArithmeticHelper.smethod_0(value1, value2))
						{
							result = false;
							return result;
						}
						if (Math.Abs(value1 - value2) <= 1E-16)
						{
							result = false;
							return result;
						}
						result = true;
						return result;
					}
					return result;
				}
			}
		}
	}

	/// <summary>
	/// Types one piece of text. A trailing '%' is dropped and remembered. A non-null result from
	/// StringHelper.smethod_44 is returned as it is, unless there was a '%'. In that case it is
	/// converted by ValueConverter.smethod_31 and divided by 100, so a converted 50.0 becomes 0.5,
	/// and a FormulaError from the conversion is returned unchanged. Otherwise DateTime.Parse is
	/// tried when StringHelper.smethod_21 accepts the text, and a parse failure is swallowed. The
	/// last resort is the text itself, without its '%'.
	/// </summary>
	internal static object ParseCellValue(string text)
	{
		bool flag = false;
		// The length test keeps a lone "%" as text.
		if (text[text.Length - 1] == '%' && text.Length > 1)
		{
			flag = true;
			text = text.Substring(0, text.Length - 1);
		}
		object obj = StringHelper.smethod_44(text);
		object result;
		if (obj != null)
		{
			if (flag)
			{
				obj = ValueConverter.smethod_31(obj, false);
				if (obj is FormulaError)
				{
					result = obj;
					return result;
				}
				result = (double)obj / 100.0;
				return result;
			}
			else
			{
				result = obj;
			}
			return result;
		}
		if (StringHelper.smethod_21(text))
		{
			try
			{
				result = DateTime.Parse(text);
				return result;
			}
			catch
			{
			}
		}
		result = text;
		return result;
	}

	/// <summary>
	/// Returns a two-element array: the operator string, then the operand. A leading "&lt;=",
	/// "&lt;&gt;", "&gt;=", "&lt;", "&gt;" or "=" is peeled off, and anything else implies "=".
	/// Only the first two characters are examined, so "=&gt;5" yields "=" with operand text
	/// "&gt;5". A null or empty criterion comes back as {"=", criterion} without further work.
	/// </summary>
	internal static object[] SplitCriterion(string criterion)
	{
		object[] array = new object[2];
		array[0] = "=";
		array[1] = criterion;
		if (criterion == null || criterion.Length < 1)
		{
			return array;
		}
		switch (criterion[0])
		{
		default:
			array[0] = "=";
			array[1] = criterion;
			break;
		// "<" followed by anything except '=' or '>' takes one character, so "<5" gives "<" and
		// "5", and a lone "<" gives "<" with an empty operand.
		case '<':
			if (criterion.Length > 1)
			{
				char c = criterion[1];
				if (c != '=')
				{
					if (c != '>')
					{
						array[0] = "<";
						array[1] = criterion.Substring(1);
					}
					else
					{
						array[0] = "<>";
						array[1] = criterion.Substring(2);
					}
				}
				else
				{
					array[0] = "<=";
					array[1] = criterion.Substring(2);
				}
			}
			else
			{
				array[0] = "<";
				array[1] = criterion.Substring(1);
			}
			break;
		case '=':
			array[0] = "=";
			array[1] = criterion.Substring(1);
			break;
		case '>':
			if (criterion.Length > 1)
			{
				if (criterion[1] == '=')
				{
					array[0] = ">=";
					array[1] = criterion.Substring(2);
				}
				else
				{
					array[0] = ">";
					array[1] = criterion.Substring(1);
				}
			}
			else
			{
				array[0] = ">";
				array[1] = criterion.Substring(1);
			}
			break;
		}
		// The operand is typed the way ParseCellValue does it, with some differences. An empty
		// operand, as from ">=" alone, becomes null. A failed percent conversion, a failed date
		// parse or text that nothing accepts leaves the original operand string, '%' included.
		if (array[1] != null)
		{
			string text = (string)array[1];
			if (text == "")
			{
				array[1] = null;
				return array;
			}
			bool flag = false;
			if (text[text.Length - 1] == '%' && text.Length > 1)
			{
				flag = true;
				text = text.Substring(0, text.Length - 1);
			}
			object obj = StringHelper.smethod_44(text);
			if (obj != null)
			{
				if (flag)
				{
					obj = ValueConverter.smethod_31(obj, false);
					if (obj is FormulaError)
					{
						return array;
					}
					array[1] = (double)obj / 100.0;
				}
				else
				{
					array[1] = obj;
				}
			}
			else if (StringHelper.smethod_21(text))
			{
				try
				{
					array[1] = DateTime.Parse(text);
				}
				catch
				{
				}
			}
		}
		return array;
	}
}
