/*
 * Compares and parses spreadsheet cell values and criterion operands. Error operands are returned
 * unchanged by most comparison methods. Null operands compare as numbers through ToNumber. Numbers
 * and dates compare through their OLE automation serials with a tolerance, and other type mixes
 * get fixed answers or case-insensitive text comparison. ParseCriteria splits a criterion string
 * into an operator token and a typed operand, and ParseCellValue applies the same typing to a
 * single value. The methods are static and share only the PowersOfTen table, which the code here
 * only reads.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class ValueComparer
{
	internal const int MaxSignificantDigits = 15;

	/// <summary>
	/// Entry i holds 10^-i for i from 0 to 30, so AreNearlyEqual can look up a tolerance by digit
	/// count; larger digit counts fall back to Math.Pow.
	/// </summary>
	internal static double[] PowersOfTen = new double[]
	{
		1d, 0.1, 0.01, 0.001, 0.0001, 1e-05, 1e-06, 1e-07, 1e-08, 1e-09, 1e-10,
		1e-11, 1e-12, 1e-13, 1e-14, 1e-15, 1e-16, 1e-17, 1e-18, 1e-19, 1e-20,
		1e-21, 1e-22, 1e-23, 1e-24, 1e-25, 1e-26, 1e-27, 1e-28, 1e-29, 1e-30
	};

	/// <summary>
	/// Treats two doubles as equal when their difference is below a tolerance scaled to about 15
	/// significant digits of the first value. A difference of 1e-4 or more is never near-equal here
	/// and is left to exact equality.
	/// </summary>
	internal static bool AreNearlyEqual(double first, double second)
	{
		double difference = Math.Abs(first - second);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (difference < 0.0001)
		{
			// The magnitude is truncated toward zero. For first = 123.456, Log10 is about 2.09, so
			// magnitude is 2, digits is 12 and the tolerance is 1e-12. For first = 0.5, Log10 is
			// about -0.30, so magnitude is 0 and the tolerance is 1e-14.
			int magnitude = (int)Math.Log10(Math.Abs(first));
			int digits = 14 - magnitude;
			// When |first| is 1e15 or more, magnitude exceeds 14 and digits goes negative, so no
			// tolerance applies and exact comparison decides.
			if (digits >= 0)
			{
				if (digits < PowersOfTen.Length)
				{
					return difference < PowersOfTen[digits];
				}
				// Reached when magnitude is below -16, for example first = 1e-20, which gives 34
				// digits, beyond the table.
				return difference < Math.Pow(10d, -digits);
			}
		}
		return first == second;
	}

	/// <summary>
	/// Raises value to exponent. A negative exponent becomes the reciprocal of the positive power.
	/// A whole-number exponent uses repeated squaring, and a zero exponent returns 1 through the
	/// empty loop. Any other exponent goes to Math.Pow.
	/// </summary>
	public static double RaisePower(double value, double exponent)
	{
		if (exponent < 0d)
		{
			return 1d / RaisePower(value, -exponent);
		}
		int integerExponent = (int)exponent;
		if (exponent == integerExponent)
		{
			double result = 1d;
			double factor = value;
			// Square-and-multiply over the exponent's bits. For exponent 5 (binary 101), result
			// picks up value and then value^4, giving value^5 after three passes.
			while (integerExponent > 0)
			{
				if ((integerExponent & 1) != 0)
				{
					result *= factor;
				}
				factor *= factor;
				integerExponent >>= 1;
			}
			return result;
		}
		return Math.Pow(value, exponent);
	}

	/// <summary>
	/// Returns 1 when the operator's test holds for the two numbers and 0 otherwise. A null or
	/// unrecognised token also gives 0.
	/// </summary>
	internal static int EvaluateNumericOperator(double left, double right, string op)
	{
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			// double.Epsilon is the smallest positive double, so this test is in effect exact
			// equality.
			return (Math.Abs(left - right) < double.Epsilon) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			return (left < right) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			return (left > right) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			return (Math.Abs(left - right) > double.Epsilon) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			return (left < right || Math.Abs(left - right) < double.Epsilon) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 17))
		{
			return (left > right || Math.Abs(left - right) < double.Epsilon) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Same as MatchTextPattern with wildcard matching enabled.
	/// </summary>
	internal static int MatchText(string text, string pattern, string op)
	{
		return MatchTextPattern(text, pattern, op, true);
	}

	/// <summary>
	/// Returns 1 or 0. Every branch compares case-insensitively with string.Compare. Only the first
	/// branch may use wildcards: when useWildcards is set and the pattern contains '*' or '?', a
	/// zero result from TextUtilities.CompareWithWildcards counts as a match. Otherwise that branch
	/// falls back to plain equality.
	/// </summary>
	internal static int MatchTextPattern(string text, string pattern, string op, bool useWildcards)
	{
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			// The pattern is read before any comparison, so this branch needs a non-null pattern.
			if (useWildcards && pattern.IndexOfAny(new char[] { '*', '?' }) != -1 && TextUtilities.CompareWithWildcards(pattern, text, true) == 0)
			{
				return 1;
			}
			return (string.Compare(text, pattern, true) == 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			return (string.Compare(text, pattern, true) < 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			return (string.Compare(text, pattern, true) > 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			return (string.Compare(text, pattern, true) <= 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			return (string.Compare(text, pattern, true) >= 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 16))
		{
			return (string.Compare(text, pattern, true) != 0) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Works like MatchTextPattern with wildcards always on, except that the text is trimmed first
	/// and the pattern is not.
	/// </summary>
	internal static int EvaluateTextOperator(string text, string pattern, string op)
	{
		// Trim runs before the operator check, so text must be non-null even when op is null.
		text = text.Trim();
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			if (pattern.IndexOfAny(new char[] { '*', '?' }) != -1 && TextUtilities.CompareWithWildcards(pattern, text, true) == 0)
			{
				return 1;
			}
			return (string.Compare(text, pattern, true) == 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			return (string.Compare(text, pattern, true) < 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			return (string.Compare(text, pattern, true) > 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			return (string.Compare(text, pattern, true) <= 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			return (string.Compare(text, pattern, true) >= 0) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", 2))
		{
			return (string.Compare(text, pattern, true) != 0) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Collapses a value to a number for comparing against empty operands. Null gives 0, an error
	/// gives 1, true gives 1 and false gives 0. A date gives its OLE automation serial in the
	/// chosen date system. The empty string gives 0 and any other string gives 1. Types not listed
	/// give 1.
	/// </summary>
	internal static double ToNumber(object value, bool use1904DateSystem)
	{
		if (value == null)
		{
			return 0d;
		}
		// Checked before the type code so that an error value always yields 1.
		if (value is ErrorValue)
		{
			return 1d;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return (bool)value ? 1d : 0d;
		}
		if (typeCode == TypeCode.Int32)
		{
			return (int)value;
		}
		switch (typeCode)
		{
			case TypeCode.Double:
				return (double)value;
			case TypeCode.DateTime:
				return OleDateConverter.ToOleAutomationDate((DateTime)value, use1904DateSystem);
			case TypeCode.String:
				return ((string)value == "") ? 0d : 1d;
			default:
				return 1d;
		}
	}

	/// <summary>
	/// Returns 0 when the difference is below double.Epsilon, otherwise 1 or -1 by order.
	/// </summary>
	internal static double CompareDoubles(double left, double right)
	{
		if (Math.Abs(left - right) < double.Epsilon)
		{
			return 0d;
		}
		if (left > right)
		{
			return 1d;
		}
		return -1d;
	}

	/// <summary>
	/// Sort-style comparison that returns a double sign (-1, 0 or 1), or the first error operand
	/// found, checking left before right.
	/// </summary>
	internal static object CompareValues(object left, object right, bool use1904DateSystem, bool ignoreCase)
	{
		if (left is ErrorValue)
		{
			return left;
		}
		if (right is ErrorValue)
		{
			return right;
		}
		// A null operand counts as 0 and the other operand goes through ToNumber. So null against
		// "" gives 0, and null against "a" gives -1.
		if (left == null || right == null)
		{
			double leftNumber = ToNumber(left, use1904DateSystem);
			double rightNumber = ToNumber(right, use1904DateSystem);
			if (leftNumber == rightNumber)
			{
				return 0d;
			}
			return (leftNumber > rightNumber) ? 1d : -1d;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		TypeCode rightType = Type.GetTypeCode(right.GetType());
		// A boolean on the left ranks above any non-boolean on the right. Two booleans compare as
		// 1 and 0.
		if (leftType == TypeCode.Boolean)
		{
			if (rightType != TypeCode.Boolean)
			{
				return 1d;
			}
			return CompareDoubles((bool)left ? 1d : 0d, (bool)right ? 1d : 0d);
		}
		switch (leftType)
		{
			// Numbers and dates compare by serial number and give -1 against anything else on the
			// right. A string on the left gives -1 against a boolean, number or date on the right.
			case TypeCode.Double:
				switch (rightType)
				{
					case TypeCode.Double:
						return CompareDoubles((double)left, (double)right);
					case TypeCode.DateTime:
						return CompareDoubles((double)left, OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem));
					default:
						return -1d;
				}
			case TypeCode.DateTime:
				switch (rightType)
				{
					case TypeCode.Double:
						return CompareDoubles(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)right);
					case TypeCode.DateTime:
						return CompareDoubles(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem));
					default:
						return -1d;
				}
			case TypeCode.String:
				if (rightType == TypeCode.Boolean || rightType == TypeCode.Double || rightType == TypeCode.DateTime)
				{
					return -1d;
				}
				break;
		}
		// All other pairs compare their ToString text, upper-cased when ignoreCase is set.
		// CompareTo is culture-sensitive, and only the sign of its result is meaningful.
		if (ignoreCase)
		{
			return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());
		}
		return (double)left.ToString().CompareTo(right.ToString());
	}

	/// <summary>
	/// Same as CompareOperandsCore with wildcard matching enabled for string-against-string tests.
	/// </summary>
	internal static object CompareOperands(object left, object right, string op, bool use1904DateSystem)
	{
		return CompareOperandsCore(left, right, op, use1904DateSystem, true);
	}

	/// <summary>
	/// Evaluates op between two operands and returns a boxed bool, or the first error operand. The
	/// path is picked by the left operand's type and then by the right operand's type. A null
	/// operand switches both sides to ToNumber values.
	/// </summary>
	internal static object CompareOperandsCore(object left, object right, string op, bool use1904DateSystem, bool useWildcards)
	{
		if (left is ErrorValue)
		{
			return left;
		}
		if (right is ErrorValue)
		{
			return right;
		}
		if (left == null || right == null)
		{
			double leftNumber = ToNumber(left, use1904DateSystem);
			double rightNumber = ToNumber(right, use1904DateSystem);
			if (op == null)
			{
				return false;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber == rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber != rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber >= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber <= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber > rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 5))
			{
				return leftNumber < rightNumber;
			}
			return false;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		TypeCode rightType = Type.GetTypeCode(right.GetType());
		// Integer, float and decimal operands on the right are turned into doubles through their
		// text with double.Parse. For a string on the right, three tokens give false and three
		// give true. Any other token falls through to text matching.
		if (leftType == TypeCode.Double)
		{
			switch (rightType)
			{
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Decimal:
					return CompareWithTolerance((double)left, double.Parse(right.ToString()), op);
				case TypeCode.Double:
					return CompareWithTolerance((double)left, (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance((double)left, OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				case TypeCode.String:
					if (op != null)
					{
						if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
						{
							return false;
						}
						if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
						{
							return true;
						}
					}
					break;
			}
			return MatchText(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.DateTime)
		{
			switch (rightType)
			{
				case TypeCode.Double:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				// The string is handed to ValueFormatter.puf. Only a double result leads to a
				// numeric comparison with the date's serial; any other result compares the date's
				// text instead.
				case TypeCode.String:
				{
					string rightText = (string)right;
					object parsed = ValueFormatter.puf(rightText, use1904DateSystem);
					if (parsed is double)
					{
						return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)parsed, op);
					}
					return MatchText(left.ToString(), rightText, op) == 1;
				}
			}
			return MatchText(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.String)
		{
			// Text against a boolean gets a fixed answer for each listed token. Any other token is
			// matched as text against the boolean's ToString.
			if (rightType == TypeCode.Boolean)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 5))
					{
						return true;
					}
					if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
					{
						return false;
					}
					if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
					{
						return true;
					}
				}
				return MatchText((string)left, right.ToString(), op) == 1;
			}
			// Text against a number or date likewise gets a fixed answer for the listed tokens.
			if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
					{
						return true;
					}
					if (op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5) || op == RecordTableEnumerator.b("", 5))
					{
						return false;
					}
				}
				return MatchText((string)left, right.ToString(), op) == 1;
			}
			string leftText = (string)left;
			string otherText = right.ToString();
			// A non-empty right side is matched as text, with wildcards only if useWildcards is
			// set.
			if (otherText.Length != 0)
			{
				return MatchTextPattern(leftText, otherText, op, useWildcards) == 1;
			}
			// An empty right side reduces the test to whether the left text is empty: left "abc"
			// against "" compares 1 with 0, so an inequality token holds and an equality token
			// does not.
			double emptiness = (leftText.Length == 0) ? 0 : 1;
			return EvaluateNumericOperator(emptiness, 0d, op) == 1;
		}
		return MatchText(left.ToString(), right.ToString(), op) == 1;
	}

	/// <summary>
	/// Maps each error kind to its text from RecordTableEnumerator.b. A value outside the listed
	/// kinds gives null.
	/// </summary>
	internal static string GetKindName(ErrorValue kind)
	{
		switch (kind)
		{
			case ErrorValue.DivisionByZero:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.NotAvailable:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Name:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Null:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Number:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Reference:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Unknown:
				return RecordTableEnumerator.b("", 0);
			case ErrorValue.Value:
				return RecordTableEnumerator.b("", 0);
			default:
				return null;
		}
	}

	/// <summary>
	/// Maps a byte error code to its kind. Only the seven listed codes map, so Unknown is never
	/// produced and every other byte gives None.
	/// </summary>
	internal static ErrorValue ParseKind(byte code)
	{
		switch (code)
		{
			case 0:
				return ErrorValue.Null;
			case 7:
				return ErrorValue.DivisionByZero;
			case 15:
				return ErrorValue.Value;
			case 23:
				return ErrorValue.Reference;
			case 29:
				return ErrorValue.Name;
			case 36:
				return ErrorValue.Number;
			case 42:
				return ErrorValue.NotAvailable;
			default:
				return ErrorValue.None;
		}
	}

	/// <summary>
	/// Reverse of GetKindName for text. isKind reports whether a kind was recognised. Only text
	/// starting with '#' is checked against the names, and text must be non-null.
	/// </summary>
	internal static ErrorValue ParseKindName(string text, out bool isKind)
	{
		isKind = true;
		if (text.Length != 0 && text[0] == '#')
		{
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.DivisionByZero;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.NotAvailable;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Name;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Null;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Number;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Reference;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Value;
			}
			if (text == RecordTableEnumerator.b("", 13))
			{
				return ErrorValue.Unknown;
			}
		}
		isKind = false;
		return ErrorValue.None;
	}

	/// <summary>
	/// Variant of CompareOperandsCore in which errors do not propagate. Error operands are replaced
	/// by their names and then compared as text. A kind that GetKindName does not map becomes null
	/// and takes the numeric null path. Text tests use EvaluateTextOperator, which trims the left
	/// text and always honours wildcards.
	/// </summary>
	internal static object CompareOperandsLoose(object left, object right, string op, bool use1904DateSystem)
	{
		if (left is ErrorValue)
		{
			left = GetKindName((ErrorValue)left);
		}
		if (right is ErrorValue)
		{
			right = GetKindName((ErrorValue)right);
		}
		if (left == null || right == null)
		{
			double leftNumber = ToNumber(left, use1904DateSystem);
			double rightNumber = ToNumber(right, use1904DateSystem);
			if (op == null)
			{
				return false;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber == rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber != rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber >= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber <= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber > rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 13))
			{
				return leftNumber < rightNumber;
			}
			return false;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		TypeCode rightType = Type.GetTypeCode(right.GetType());
		// Unlike CompareOperandsCore, only doubles, dates and strings are handled on the right.
		// Integer or decimal operands reach the text comparison below.
		if (leftType == TypeCode.Double)
		{
			switch (rightType)
			{
				case TypeCode.Double:
					return CompareWithTolerance((double)left, (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance((double)left, OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				case TypeCode.String:
					if (op != null)
					{
						if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
						{
							return false;
						}
						if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
						{
							return true;
						}
					}
					break;
			}
			return EvaluateTextOperator(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.DateTime)
		{
			switch (rightType)
			{
				case TypeCode.Double:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				case TypeCode.String:
				{
					string rightText = (string)right;
					object parsed = ValueFormatter.puf(rightText, use1904DateSystem);
					if (parsed is double)
					{
						return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)parsed, op);
					}
					return EvaluateTextOperator(left.ToString(), rightText, op) == 1;
				}
			}
			return EvaluateTextOperator(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.String)
		{
			if (rightType == TypeCode.Boolean)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 13))
					{
						return true;
					}
					if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
					{
						return false;
					}
					if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
					{
						return true;
					}
				}
				return EvaluateTextOperator((string)left, right.ToString(), op) == 1;
			}
			// One token here compares the left text with the number's or date's ToString using
			// exact, case-sensitive string equality.
			if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
					{
						return true;
					}
					if (op == RecordTableEnumerator.b("", 13) || op == RecordTableEnumerator.b("", 13))
					{
						return false;
					}
					if (op == RecordTableEnumerator.b("", 13))
					{
						return (string)left == right.ToString();
					}
				}
				return EvaluateTextOperator((string)left, right.ToString(), op) == 1;
			}
			string leftText = (string)left;
			string otherText = right.ToString();
			if (otherText.Length != 0)
			{
				return EvaluateTextOperator(leftText, otherText, op) == 1;
			}
			double emptiness = (leftText.Length == 0) ? 0 : 1;
			return EvaluateNumericOperator(emptiness, 0d, op) == 1;
		}
		return EvaluateTextOperator(left.ToString(), right.ToString(), op) == 1;
	}

	/// <summary>
	/// Variant with stricter rules for empty operands and for text against numbers. Errors still
	/// propagate, left before right.
	/// </summary>
	internal static object CompareOperandsStrict(object left, object right, string op, bool use1904DateSystem)
	{
		if (left is ErrorValue)
		{
			return left;
		}
		if (right is ErrorValue)
		{
			return right;
		}
		// Null on the left only: one token holds just when the right side is the empty string,
		// another always holds, and the rest fail.
		if (left == null && right != null)
		{
			if (op == null)
			{
				return false;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return right is string && (string)right == "";
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return true;
			}
			return false;
		}
		// Null on the right only: true for one token alone.
		if (left != null && right == null)
		{
			if (op == null)
			{
				return false;
			}
			return op == RecordTableEnumerator.b("", 7);
		}
		// Both operands are null here, so both become 0 and each token compares 0 with 0.
		if (left == null)
		{
			double leftNumber = ToNumber(left, use1904DateSystem);
			double rightNumber = ToNumber(right, use1904DateSystem);
			if (op == null)
			{
				return false;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber == rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber != rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber >= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber <= rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber > rightNumber;
			}
			if (op == RecordTableEnumerator.b("", 7))
			{
				return leftNumber < rightNumber;
			}
			return false;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		TypeCode rightType = Type.GetTypeCode(right.GetType());
		if (leftType == TypeCode.Double)
		{
			switch (rightType)
			{
				case TypeCode.Double:
					return CompareWithTolerance((double)left, (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance((double)left, OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				// A number against text holds only for a single token. There is no fall-through to
				// text matching.
				case TypeCode.String:
					if (op == null)
					{
						return false;
					}
					return op == RecordTableEnumerator.b("", 7);
			}
			return MatchText(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.DateTime)
		{
			switch (rightType)
			{
				case TypeCode.Double:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)right, op);
				case TypeCode.DateTime:
					return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem), op);
				case TypeCode.String:
				{
					string rightText = (string)right;
					object parsed = ValueFormatter.puf(rightText, use1904DateSystem);
					if (parsed is double)
					{
						return CompareWithTolerance(OleDateConverter.ToOleAutomationDate((DateTime)left, use1904DateSystem), (double)parsed, op);
					}
					return MatchText(left.ToString(), rightText, op) == 1;
				}
			}
			return MatchText(left.ToString(), right.ToString(), op) == 1;
		}
		if (leftType == TypeCode.String)
		{
			if (rightType == TypeCode.Boolean)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 7))
					{
						return true;
					}
					if (op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7))
					{
						return false;
					}
					if (op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7))
					{
						return true;
					}
				}
				return MatchText((string)left, right.ToString(), op) == 1;
			}
			if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
			{
				if (op != null)
				{
					if (op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7))
					{
						return false;
					}
					// This token compares the left text as a number. It holds only when
					// CellValueConverter.IsPlainNumber accepts the text and the parsed value is
					// nearly equal to the right side's number or date serial. "3.5" against 3.5
					// gives true, and "abc" gives false.
					if (op == RecordTableEnumerator.b("", 7))
					{
						if (!CellValueConverter.IsPlainNumber((string)left))
						{
							return false;
						}
						double leftNumber = double.Parse((string)left);
						double rightNumber = (rightType == TypeCode.Double) ? (double)right : OleDateConverter.ToOleAutomationDate((DateTime)right, use1904DateSystem);
						return AreNearlyEqual(leftNumber, rightNumber);
					}
					if (op == RecordTableEnumerator.b("", 7) || op == RecordTableEnumerator.b("", 7))
					{
						return false;
					}
				}
				return MatchText((string)left, right.ToString(), op) == 1;
			}
			string leftText = (string)left;
			string otherText = right.ToString();
			if (otherText.Length != 0)
			{
				return MatchText(leftText, otherText, op) == 1;
			}
			double emptiness = (leftText.Length == 0) ? 0 : 1;
			return EvaluateNumericOperator(emptiness, 0d, op) == 1;
		}
		return MatchText(left.ToString(), right.ToString(), op) == 1;
	}

	/// <summary>
	/// Numeric test for op with a tolerance. The strict orderings count nearly-equal values as
	/// equal. For 0.1 + 0.2 against 0.3 the difference is about 5.6e-17 and the tolerance is 1e-14,
	/// so the equality branch holds and both strict orderings fail. The non-strict orderings use
	/// only the 1e-16 window.
	/// </summary>
	internal static bool CompareWithTolerance(double left, double right, string op)
	{
		if (op == null)
		{
			return false;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return AreNearlyEqual(left, right) || Math.Abs(left - right) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return !AreNearlyEqual(left, right) && left < right;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return !AreNearlyEqual(left, right) && left > right;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return left < right || Math.Abs(left - right) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return left > right || Math.Abs(left - right) <= 1e-16;
		}
		if (op == RecordTableEnumerator.b("", 0))
		{
			return !AreNearlyEqual(left, right) && !(Math.Abs(left - right) <= 1e-16);
		}
		return false;
	}

	/// <summary>
	/// Turns text into a typed value. The text must be non-empty, because its last character is
	/// read first. A trailing '%' is stripped and later divides the number by 100. Text that
	/// CellValueConverter.ParseCellValue rejects may still become a DateTime.
	/// </summary>
	internal static object ParseCellValue(string text)
	{
		bool isPercent = false;
		if (text[text.Length - 1] == '%')
		{
			isPercent = true;
			text = text.Substring(0, text.Length - 1);
		}
		object value = CellValueConverter.ParseCellValue(text);
		if (value == null)
		{
			if (CellValueConverter.MatchesCellPattern(text))
			{
				try
				{
					// DateTime.Parse uses the current culture. A parse failure is swallowed, and
					// the text is returned without its '%'.
					return DateTime.Parse(text);
				}
				catch
				{
				}
			}
			return text;
		}
		if (!isPercent)
		{
			return value;
		}
		// For "50%", if CellValueConverter gives 50 and ValueFormatter.puf gives the double 50,
		// the result is 0.5. An error from puf is returned as is.
		value = ValueFormatter.puf(value, false);
		if (value is ErrorValue)
		{
			return value;
		}
		return (double)value / 100d;
	}

	/// <summary>
	/// Returns a two-element array: the operator token, then the operand. Null or empty criteria
	/// keep the default token and the criteria itself as the operand.
	/// </summary>
	internal static object[] ParseCriteria(string criteria)
	{
		object[] result = new object[2];
		result[0] = RecordTableEnumerator.b("", 17);
		result[1] = criteria;
		if (criteria == null || criteria.Length < 1)
		{
			return result;
		}
		switch (criteria[0])
		{
			// Prefixes "<=" and "<>" consume two characters and a lone "<" consumes one. So "<=5"
			// leaves "5" and "<" alone leaves "".
			case '<':
				if (criteria.Length <= 1)
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(1);
				}
				else if (criteria[1] == '=')
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(2);
				}
				else if (criteria[1] == '>')
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(2);
				}
				else
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(1);
				}
				break;
			case '=':
				result[0] = RecordTableEnumerator.b("", 17);
				result[1] = criteria.Substring(1);
				break;
			// ">=" consumes two characters and any other '>' prefix consumes one.
			case '>':
				if (criteria.Length <= 1)
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(1);
				}
				else if (criteria[1] != '=')
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(1);
				}
				else
				{
					result[0] = RecordTableEnumerator.b("", 17);
					result[1] = criteria.Substring(2);
				}
				break;
			default:
				result[0] = RecordTableEnumerator.b("", 17);
				result[1] = criteria;
				break;
		}
		if (result[1] == null)
		{
			return result;
		}
		string text = (string)result[1];
		// An empty operand, as from "=" alone, becomes null, which the comparison methods here
		// treat as 0 through ToNumber.
		if (text == "")
		{
			result[1] = null;
			return result;
		}
		bool isPercent = false;
		if (text[text.Length - 1] == '%')
		{
			isPercent = true;
			text = text.Substring(0, text.Length - 1);
		}
		object value = CellValueConverter.ParseCellValue(text);
		// Unlike ParseCellValue, text that cannot be typed stays in the array as it was, '%'
		// included. So "abc%" keeps "abc%".
		if (value == null)
		{
			if (CellValueConverter.MatchesCellPattern(text))
			{
				try
				{
					result[1] = DateTime.Parse(text);
				}
				catch
				{
				}
			}
			return result;
		}
		if (!isPercent)
		{
			result[1] = value;
			return result;
		}
		// ">=10%" ends as 0.1 when the parsed 10 comes back from ValueFormatter.puf as a double.
		// An error result leaves the operand text unchanged.
		value = ValueFormatter.puf(value, false);
		if (!(value is ErrorValue))
		{
			result[1] = (double)value / 100d;
		}
		return result;
	}
}
