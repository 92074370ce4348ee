using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValueComparer
{
	internal const int MaxSignificantDigits = 15;

	/// <summary>
	/// Tolerance table filled by the static constructor: entry i holds 10^-i for i from 0 to 30, so
	/// AreNearlyEqual can read a tolerance without calling Math.Pow.
	/// </summary>
	internal static double[] PowersOfTen;

	/// <summary>
	/// Tests equality with a tolerance scaled to the magnitude of left, which amounts to a relative
	/// tolerance of roughly 1E-14. Only left sets the scale, so swapping the arguments can change
	/// the answer near the limit.
	/// </summary>
	internal static bool AreNearlyEqual(double left, double right)
	{
		double difference = Math.Abs(left - right);
		// double.Epsilon is the smallest positive double, so this branch accepts only a difference
		// of exactly zero.
		if (difference < double.Epsilon)
		{
			return true;
		}
		// Differences of 0.0001 or more skip the tolerance and fall to the exact test at the end.
		if (difference < 0.0001)
		{
			// The cast truncates toward zero. For 1234.5, Log10 is about 3.09, so magnitude is 3,
			// digits is 11 and the tolerance is 1E-11. Any |left| above 0.1 and below 10 gives
			// magnitude 0 and a tolerance of 1E-14.
			int magnitude = (int)Math.Log10(Math.Abs(left));
			int digits = 14 - magnitude;
			// A magnitude above 14, that is |left| of 1E15 or more, makes digits negative, and the
			// values are then compared exactly instead.
			if (digits >= 0)
			{
				// Digits of 31 or more, reached at a magnitude of -17 or lower, fall outside the
				// table and use Math.Pow; left = 1E-20 gives digits 34 and a tolerance of 1E-34.
				if (digits < PowersOfTen.Length)
				{
					return difference < PowersOfTen[digits];
				}
				return difference < Math.Pow(10.0, (double)(-digits));
			}
		}
		return left == right;
	}

	/// <summary>
	/// Turns a negative exponent into the reciprocal of the positive power, so Power(2, -3) is 1 /
	/// Power(2, 3) = 0.125, and a zero base with a negative exponent yields positive infinity.
	/// </summary>
	public static double Power(double value, double exponent)
	{
		if (exponent < 0.0)
		{
			return 1.0 / Power(value, -exponent);
		}
		int integerExponent = (int)exponent;
		if (exponent == integerExponent)
		{
			return Math.Pow(value, (double)integerExponent);
		}
		return Math.Pow(value, exponent);
	}

	/// <summary>
	/// Returns 1 when left and right satisfy the operator named by op, and 0 otherwise; a null or
	/// unrecognized op also gives 0. The branches test, in order, equality, less than, greater
	/// than, inequality, less or equal and greater or equal, and the first whose text equals op
	/// wins. Equality here means a difference below double.Epsilon, which is an exact match. The
	/// evaluators use this method to compare a 0 or 1 presence flag of a string with 0.
	/// </summary>
	internal static int CompareValues(double left, double right, string op)
	{
		int stringKey = 2;
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return Math.Abs(left - right) < double.Epsilon ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return left < right ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return left > right ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return Math.Abs(left - right) > double.Epsilon ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return (left < right || Math.Abs(left - right) < double.Epsilon) ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return (left > right || Math.Abs(left - right) < double.Epsilon) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Text comparison with wildcard matching switched on; it returns 1 or 0 exactly as
	/// CompareTextWithWildcards does.
	/// </summary>
	internal static int CompareTextDefault(string text, string pattern, string op)
	{
		return CompareTextWithWildcards(text, pattern, op, true);
	}

	/// <summary>
	/// Compares text with pattern ignoring case, and returns 1 when the operator holds and 0
	/// otherwise, including for a null or unmatched op. The branches test, in order, equality,
	/// less, greater, less or equal, greater or equal and inequality, each by the sign of
	/// string.Compare with ignoreCase set. pattern must not be null for the equality branch,
	/// because that branch reads it with IndexOfAny.
	/// </summary>
	internal static int CompareTextWithWildcards(string text, string pattern, string op, bool useWildcards)
	{
		int stringKey = 2;
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			// Only the equality branch honours wildcards. When pattern holds '*' or '?', a
			// TextHelper.CompareWithWildcards result of 0 counts as a match. A failed wildcard
			// match still falls back to the literal case-insensitive comparison, so a pattern
			// containing '*' also matches its own text.
			if (useWildcards && pattern.IndexOfAny(new char[] { '*', '?' }) != -1 && TextHelper.CompareWithWildcards(pattern, text, true) == 0)
			{
				return 1;
			}
			return string.Compare(text, pattern, true) == 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) < 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) > 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) <= 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) >= 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) != 0 ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Uses the same operators and results as CompareTextWithWildcards with wildcards always on,
	/// except that text is trimmed first and pattern is not, so ' abc ' equals 'ABC' here. text
	/// must not be null, because Trim runs before the op check.
	/// </summary>
	internal static int CompareTextOptions(string text, string pattern, string op)
	{
		int stringKey = 4;
		text = text.Trim();
		if (op == null)
		{
			return 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			if (pattern.IndexOfAny(new char[] { '*', '?' }) != -1 && TextHelper.CompareWithWildcards(pattern, text, true) == 0)
			{
				return 1;
			}
			return string.Compare(text, pattern, true) == 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) < 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) > 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) <= 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) >= 0 ? 1 : 0;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return string.Compare(text, pattern, true) != 0 ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Reduces any cell value to a double for the null-operand paths. null gives 0, an ErrorType
	/// gives 1, booleans give 1 or 0, Int32 and double give their value, and DateTime gives the
	/// result of DateConverter2.aeeh with date1904. Strings give 0 when empty and 1 otherwise, so
	/// '123' yields 1, not 123. Every other type gives 1.
	/// </summary>
	internal static double ToDouble(object value, bool date1904)
	{
		if (value == null)
		{
			return 0.0;
		}
		// This test runs before the type-code switch, so an error value always maps to 1.
		if (value is ErrorType)
		{
			return 1.0;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return (bool)value ? 1.0 : 0.0;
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
				return DateConverter2.aeeh((DateTime)value, date1904);
			case TypeCode.String:
				return ((string)value == "") ? 0.0 : 1.0;
			default:
				return 1.0;
		}
	}

	/// <summary>
	/// Three-way numeric comparison that returns 0.0, 1.0 or -1.0 as a double; equal means a
	/// difference below double.Epsilon, so only an exact match gives 0.
	/// </summary>
	internal static double CompareDoubles(double left, double right)
	{
		if (Math.Abs(left - right) < double.Epsilon)
		{
			return 0.0;
		}
		if (left > right)
		{
			return 1.0;
		}
		return -1.0;
	}

	/// <summary>
	/// Orders two values and returns a boxed 0.0, 1.0 or -1.0, or else the first ErrorType operand
	/// unchanged, checking left before right. ignoreCase affects only the final text comparison,
	/// and date1904 is passed on to every date conversion.
	/// </summary>
	internal static object CompareObjects(object left, object right, bool date1904, bool ignoreCase)
	{
		if (left is ErrorType)
		{
			return left;
		}
		if (right is ErrorType)
		{
			return right;
		}
		if (left == null || right == null)
		{
			double leftValue = ToDouble(left, date1904);
			double rightValue = ToDouble(right, date1904);
			if (leftValue == rightValue)
			{
				return 0.0;
			}
			return leftValue > rightValue ? 1.0 : -1.0;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		// A boolean on the left gives 1.0 against any non-boolean right. Two booleans compare as 0
		// and 1, so false against true gives -1.0.
		if (leftType == TypeCode.Boolean)
		{
			if (Type.GetTypeCode(right.GetType()) != TypeCode.Boolean)
			{
				return 1.0;
			}
			return CompareDoubles((bool)left ? 1.0 : 0.0, (bool)right ? 1.0 : 0.0);
		}
		TypeCode rightType = Type.GetTypeCode(right.GetType());
		switch (leftType)
		{
			// Numbers and dates are compared on one numeric scale, with dates converted through
			// DateConverter2.aeeh; a number or date against any other type gives -1.0.
			case TypeCode.Double:
				switch (rightType)
				{
					case TypeCode.Double:
						return CompareDoubles((double)left, (double)right);
					case TypeCode.DateTime:
						return CompareDoubles((double)left, DateConverter2.aeeh((DateTime)right, date1904));
					default:
						return -1.0;
				}
			case TypeCode.DateTime:
				switch (rightType)
				{
					case TypeCode.Double:
						return CompareDoubles(DateConverter2.aeeh((DateTime)left, date1904), (double)right);
					case TypeCode.DateTime:
						return CompareDoubles(DateConverter2.aeeh((DateTime)left, date1904), DateConverter2.aeeh((DateTime)right, date1904));
					default:
						return -1.0;
				}
			// Text against a boolean, number or date gives -1.0; text against text or any other
			// type falls through to the ToString comparison below.
			case TypeCode.String:
				if (rightType == TypeCode.Boolean || rightType == TypeCode.Double || rightType == TypeCode.DateTime)
				{
					return -1.0;
				}
				break;
		}
		// The remaining pairs, including left types the switch does not list, compare their
		// ToString forms with culture-aware string.CompareTo, optionally after upper-casing both.
		// The sign of that result is returned as a double.
		if (!ignoreCase)
		{
			return (double)left.ToString().CompareTo(right.ToString());
		}
		return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());
	}

	/// <summary>
	/// Evaluates the comparison with wildcard matching enabled for the text-against-text case.
	/// </summary>
	internal static object CompareValuesWithFlags(object left, object right, string op, bool date1904)
	{
		return CompareValuesWithOptions(left, right, op, date1904, true);
	}

	internal static object CompareValuesWithOptions(object left, object right, string op, bool date1904, bool useWildcards)
	{
		int stringKey = 8;
		if (left is ErrorType)
		{
			return left;
		}
		if (right is ErrorType)
		{
			return right;
		}
		if (left == null || right == null)
		{
			double leftValue = ToDouble(left, date1904);
			double rightValue = ToDouble(right, date1904);
			// On every path that does not return an error, a null op yields false, either here or
			// through the 0 that the text comparers return.
			if (op == null)
			{
				return false;
			}
			// The operator table is built on first use and kept in LookupTables.batt for later
			// calls. It maps each of six operator texts to an index from 0 to 5, and the switch
			// below gives each index its test.
			if (LookupTables.batt == null)
			{
				Dictionary<string, int> operators = new Dictionary<string, int>(6);
				operators.Add(RecordTableEnumerator.b("", stringKey), 0);
				operators.Add(RecordTableEnumerator.b("", stringKey), 1);
				operators.Add(RecordTableEnumerator.b("", stringKey), 2);
				operators.Add(RecordTableEnumerator.b("", stringKey), 3);
				operators.Add(RecordTableEnumerator.b("", stringKey), 4);
				operators.Add(RecordTableEnumerator.b("", stringKey), 5);
				LookupTables.batt = operators;
			}
			int operatorIndex;
			if (!LookupTables.batt.TryGetValue(op, out operatorIndex))
			{
				return false;
			}
			// Unlike CompareDoublesWithText, these tests are exact. null against 0.0 or against ''
			// gives 0 against 0, so index 0 is true and index 4 is false.
			switch (operatorIndex)
			{
				case 0:
					return leftValue == rightValue;
				case 1:
					return !(leftValue == rightValue);
				case 2:
					return leftValue >= rightValue;
				case 3:
					return leftValue <= rightValue;
				case 4:
					return leftValue > rightValue;
				case 5:
					return leftValue < rightValue;
				default:
					return false;
			}
		}
		switch (Type.GetTypeCode(left.GetType()))
		{
			case TypeCode.Double:
				switch (Type.GetTypeCode(right.GetType()))
				{
					// Integer, single and decimal right operands are turned into doubles by
					// double.Parse on their ToString text, both of which use the current culture.
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Decimal:
						return CompareDoublesWithText((double)left, double.Parse(right.ToString()), op);
					case TypeCode.Double:
						return CompareDoublesWithText((double)left, (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText((double)left, DateConverter2.aeeh((DateTime)right, date1904), op);
					// Number against text is settled by the operator alone, without reading the
					// text: indexes 0 to 2 of LookupTables.batu give false, and indexes 3 to 5
					// give true. Only an op that is null or absent from that table reaches the
					// text comparison.
					case TypeCode.String:
						if (op != null)
						{
							if (LookupTables.batu == null)
							{
								Dictionary<string, int> operators = new Dictionary<string, int>(6);
								operators.Add(RecordTableEnumerator.b("", stringKey), 0);
								operators.Add(RecordTableEnumerator.b("", stringKey), 1);
								operators.Add(RecordTableEnumerator.b("", stringKey), 2);
								operators.Add(RecordTableEnumerator.b("", stringKey), 3);
								operators.Add(RecordTableEnumerator.b("", stringKey), 4);
								operators.Add(RecordTableEnumerator.b("", stringKey), 5);
								LookupTables.batu = operators;
							}
							int operatorIndex;
							if (LookupTables.batu.TryGetValue(op, out operatorIndex))
							{
								switch (operatorIndex)
								{
									case 0:
									case 1:
									case 2:
										return false;
									case 3:
									case 4:
									case 5:
										return true;
								}
							}
						}
						return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
					// Any other right type, such as a boolean, is compared as text through the two
					// ToString forms.
					default:
						return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.DateTime:
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), DateConverter2.aeeh((DateTime)right, date1904), op);
					// Text on the right is first converted with ValueConverter2.pjw. When that
					// gives a double, the date is compared numerically with it; otherwise the
					// date's ToString text is compared with the original string.
					case TypeCode.String:
					{
						string rightText = (string)right;
						object converted = ValueConverter2.pjw((object)rightText, date1904);
						if (converted is double)
						{
							return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)converted, op);
						}
						return CompareTextDefault(left.ToString(), rightText, op) == 1;
					}
					default:
						return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.String:
			{
				TypeCode rightType = Type.GetTypeCode(right.GetType());
				// Text against a boolean also ignores the text: in LookupTables.batw, index 0 and
				// indexes 4 and 5 give true, and indexes 1 to 3 give false.
				if (rightType == TypeCode.Boolean)
				{
					if (op != null)
					{
						if (LookupTables.batw == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.batw = operators;
						}
						int operatorIndex;
						if (LookupTables.batw.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 0:
									return true;
								case 1:
								case 2:
								case 3:
									return false;
								case 4:
								case 5:
									return true;
							}
						}
					}
					return CompareTextDefault((string)left, right.ToString(), op) == 1;
				}
				// Text against a number or date gives a different split: LookupTables.batv answers
				// true for indexes 0 to 2 and false for indexes 3 to 5.
				if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
				{
					if (op != null)
					{
						if (LookupTables.batv == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.batv = operators;
						}
						int operatorIndex;
						if (LookupTables.batv.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 0:
								case 1:
								case 2:
									return true;
								case 3:
								case 4:
								case 5:
									return false;
							}
						}
					}
					return CompareTextDefault((string)left, right.ToString(), op) == 1;
				}
				// Text against text or against another type compares strings whenever the right
				// side's text is non-empty.
				string leftText = (string)left;
				string otherText = right.ToString();
				if (otherText.Length != 0)
				{
					return CompareTextWithWildcards(leftText, otherText, op, useWildcards) == 1;
				}
				// An empty right side is handled as a presence test. The left text becomes 1 when
				// non-empty and 0 when empty, and CompareValues compares that with 0. So ''
				// against '' satisfies equality, and 'abc' against '' satisfies greater than.
				int hasText = leftText.Length == 0 ? 0 : 1;
				return CompareValues((double)hasText, 0.0, op) == 1;
			}
			// Left values of any other type, including booleans and integers, are compared as text
			// through their ToString forms.
			default:
				return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
		}
	}

	/// <summary>
	/// Gives the text of each listed error kind from RecordTableEnumerator.b. ErrorType.Invalid and
	/// any other unlisted value give null, which EvaluateComparison then treats as an empty
	/// operand.
	/// </summary>
	internal static string ErrorTypeToText(ErrorType errorType)
	{
		int stringKey = 7;
		switch (errorType)
		{
			case ErrorType.Div:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.NA:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Name:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Null:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Number:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Ref:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Recursive:
				return RecordTableEnumerator.b("", stringKey);
			case ErrorType.Value:
				return RecordTableEnumerator.b("", stringKey);
			default:
				return null;
		}
	}

	/// <summary>
	/// Any byte other than the seven listed gives ErrorType.Invalid, and no byte maps to
	/// ErrorType.Recursive.
	/// </summary>
	internal static ErrorType ByteToErrorType(byte code)
	{
		switch (code)
		{
			case 0:
				return ErrorType.Null;
			case 7:
				return ErrorType.Div;
			case 15:
				return ErrorType.Value;
			case 23:
				return ErrorType.Ref;
			case 29:
				return ErrorType.Name;
			case 36:
				return ErrorType.Number;
			case 42:
				return ErrorType.NA;
			default:
				return ErrorType.Invalid;
		}
	}

	/// <summary>
	/// Parses error text, with isError reporting success. Text that is empty or does not start with
	/// '#' fails at once. Other text must equal one of eight names in LookupTables.batx exactly,
	/// because the dictionary uses the default case-sensitive comparer. A failure returns
	/// ErrorType.Invalid with isError false. text must not be null.
	/// </summary>
	internal static ErrorType ParseErrorType(string text, out bool isError)
	{
		int stringKey = 11;
		isError = true;
		if (text.Length == 0 || text[0] != '#')
		{
			isError = false;
			return ErrorType.Invalid;
		}
		// The name table is built once and reused; indexes 0 to 7 map in order to Div, NA, Name,
		// Null, Number, Ref, Value and Recursive.
		if (LookupTables.batx == null)
		{
			Dictionary<string, int> errorNames = new Dictionary<string, int>(8);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 0);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 1);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 2);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 3);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 4);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 5);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 6);
			errorNames.Add(RecordTableEnumerator.b("", stringKey), 7);
			LookupTables.batx = errorNames;
		}
		int index;
		if (LookupTables.batx.TryGetValue(text, out index))
		{
			switch (index)
			{
				case 0:
					return ErrorType.Div;
				case 1:
					return ErrorType.NA;
				case 2:
					return ErrorType.Name;
				case 3:
					return ErrorType.Null;
				case 4:
					return ErrorType.Number;
				case 5:
					return ErrorType.Ref;
				case 6:
					return ErrorType.Value;
				case 7:
					return ErrorType.Recursive;
			}
		}
		isError = false;
		return ErrorType.Invalid;
	}

	/// <summary>
	/// Evaluates op like CompareValuesWithOptions, but turns ErrorType operands into their text
	/// instead of returning them. It compares text with CompareTextOptions, which trims the left
	/// text and always applies wildcards. It returns a boxed bool and keeps its own operator
	/// tables: LookupTables.baty, batz, baub and baua.
	/// </summary>
	internal static object EvaluateComparison(object left, object right, string op, bool date1904)
	{
		int stringKey = 0;
		if (left is ErrorType)
		{
			left = ErrorTypeToText((ErrorType)left);
		}
		if (right is ErrorType)
		{
			right = ErrorTypeToText((ErrorType)right);
		}
		if (left == null || right == null)
		{
			double leftValue = ToDouble(left, date1904);
			double rightValue = ToDouble(right, date1904);
			if (op == null)
			{
				return false;
			}
			if (LookupTables.baty == null)
			{
				Dictionary<string, int> operators = new Dictionary<string, int>(6);
				operators.Add(RecordTableEnumerator.b("", stringKey), 0);
				operators.Add(RecordTableEnumerator.b("", stringKey), 1);
				operators.Add(RecordTableEnumerator.b("", stringKey), 2);
				operators.Add(RecordTableEnumerator.b("", stringKey), 3);
				operators.Add(RecordTableEnumerator.b("", stringKey), 4);
				operators.Add(RecordTableEnumerator.b("", stringKey), 5);
				LookupTables.baty = operators;
			}
			int operatorIndex;
			if (!LookupTables.baty.TryGetValue(op, out operatorIndex))
			{
				return false;
			}
			switch (operatorIndex)
			{
				case 0:
					return leftValue == rightValue;
				case 1:
					return !(leftValue == rightValue);
				case 2:
					return leftValue >= rightValue;
				case 3:
					return leftValue <= rightValue;
				case 4:
					return leftValue > rightValue;
				case 5:
					return leftValue < rightValue;
				default:
					return false;
			}
		}
		switch (Type.GetTypeCode(left.GetType()))
		{
			case TypeCode.Double:
				// Unlike CompareValuesWithOptions, this switch has no branch for integer, single
				// or decimal right operands, so they go to the default text comparison.
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
						return CompareDoublesWithText((double)left, (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText((double)left, DateConverter2.aeeh((DateTime)right, date1904), op);
					// Number against text again depends only on the index op has in
					// LookupTables.batz: indexes 0 to 2 give false, and indexes 3 to 5 give true.
					case TypeCode.String:
						if (op != null)
						{
							if (LookupTables.batz == null)
							{
								Dictionary<string, int> operators = new Dictionary<string, int>(6);
								operators.Add(RecordTableEnumerator.b("", stringKey), 0);
								operators.Add(RecordTableEnumerator.b("", stringKey), 1);
								operators.Add(RecordTableEnumerator.b("", stringKey), 2);
								operators.Add(RecordTableEnumerator.b("", stringKey), 3);
								operators.Add(RecordTableEnumerator.b("", stringKey), 4);
								operators.Add(RecordTableEnumerator.b("", stringKey), 5);
								LookupTables.batz = operators;
							}
							int operatorIndex;
							if (LookupTables.batz.TryGetValue(op, out operatorIndex))
							{
								switch (operatorIndex)
								{
									case 0:
									case 1:
									case 2:
										return false;
									case 3:
									case 4:
									case 5:
										return true;
								}
							}
						}
						return CompareTextOptions(left.ToString(), right.ToString(), op) == 1;
					default:
						return CompareTextOptions(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.DateTime:
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), DateConverter2.aeeh((DateTime)right, date1904), op);
					// Handles date against text the same way as CompareValuesWithOptions, through
					// ValueConverter2.pjw, but falls back to CompareTextOptions.
					case TypeCode.String:
					{
						string rightText = (string)right;
						object converted = ValueConverter2.pjw((object)rightText, date1904);
						if (converted is double)
						{
							return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)converted, op);
						}
						return CompareTextOptions(left.ToString(), rightText, op) == 1;
					}
					default:
						return CompareTextOptions(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.String:
			{
				TypeCode rightType = Type.GetTypeCode(right.GetType());
				// LookupTables.baub gives the same fixed answers as batw: true for indexes 0, 4
				// and 5, and false for indexes 1 to 3.
				if (rightType == TypeCode.Boolean)
				{
					if (op != null)
					{
						if (LookupTables.baub == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.baub = operators;
						}
						int operatorIndex;
						if (LookupTables.baub.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 0:
									return true;
								case 1:
								case 2:
								case 3:
									return false;
								case 4:
								case 5:
									return true;
							}
						}
					}
					return CompareTextOptions((string)left, right.ToString(), op) == 1;
				}
				// Text against a number or date: indexes 0 to 2 of LookupTables.baua give true,
				// and indexes 3 and 4 give false. Index 5 tests ordinal equality between the text
				// and the right operand's ToString form, so '5' against the double 5 is true when
				// ToString renders that double as '5'.
				if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
				{
					if (op != null)
					{
						if (LookupTables.baua == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.baua = operators;
						}
						int operatorIndex;
						if (LookupTables.baua.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 0:
								case 1:
								case 2:
									return true;
								case 3:
								case 4:
									return false;
								case 5:
									return (string)left == right.ToString();
							}
						}
					}
					return CompareTextOptions((string)left, right.ToString(), op) == 1;
				}
				// Text against text or against other types, with the same empty-right presence
				// test as in CompareValuesWithOptions.
				string leftText = (string)left;
				string otherText = right.ToString();
				if (otherText.Length != 0)
				{
					return CompareTextOptions(leftText, otherText, op) == 1;
				}
				int hasText = leftText.Length == 0 ? 0 : 1;
				return CompareValues((double)hasText, 0.0, op) == 1;
			}
			default:
				return CompareTextOptions(left.ToString(), right.ToString(), op) == 1;
		}
	}

	/// <summary>
	/// Evaluates op for cell matching and returns the first ErrorType operand unchanged, or else a
	/// boxed bool. When one side is null, the operator alone decides the answer, and two nulls
	/// compare as 0 against 0. Text against a number or date can be settled by parsing the text as
	/// a number and testing it with AreNearlyEqual. This method's operator tables are
	/// LookupTables.bauc, baue and baud.
	/// </summary>
	internal static object EvaluateCellComparison(object left, object right, string op, bool date1904)
	{
		int stringKey = 5;
		if (left is ErrorType)
		{
			return left;
		}
		if (right is ErrorType)
		{
			return right;
		}
		// An empty left cell against a value: the first operator text tested accepts only an
		// empty-string right side, and the second accepts any right value. Every other op,
		// including null, gives false.
		if (left == null && right != null)
		{
			if (op == null)
			{
				return false;
			}
			if (op == RecordTableEnumerator.b("", stringKey))
			{
				return right is string && (string)right == "";
			}
			if (op == RecordTableEnumerator.b("", stringKey))
			{
				return true;
			}
			return false;
		}
		// A value against an empty right cell is true only for the single operator text tested
		// here.
		if (left != null && right == null)
		{
			if (op == null)
			{
				return false;
			}
			return op == RecordTableEnumerator.b("", stringKey);
		}
		if (left == null)
		{
			double leftValue = ToDouble(left, date1904);
			double rightValue = ToDouble(right, date1904);
			if (op == null)
			{
				return false;
			}
			if (LookupTables.bauc == null)
			{
				Dictionary<string, int> operators = new Dictionary<string, int>(6);
				operators.Add(RecordTableEnumerator.b("", stringKey), 0);
				operators.Add(RecordTableEnumerator.b("", stringKey), 1);
				operators.Add(RecordTableEnumerator.b("", stringKey), 2);
				operators.Add(RecordTableEnumerator.b("", stringKey), 3);
				operators.Add(RecordTableEnumerator.b("", stringKey), 4);
				operators.Add(RecordTableEnumerator.b("", stringKey), 5);
				LookupTables.bauc = operators;
			}
			int operatorIndex;
			if (!LookupTables.bauc.TryGetValue(op, out operatorIndex))
			{
				return false;
			}
			switch (operatorIndex)
			{
				case 0:
					return leftValue == rightValue;
				case 1:
					return !(leftValue == rightValue);
				case 2:
					return leftValue >= rightValue;
				case 3:
					return leftValue <= rightValue;
				case 4:
					return leftValue > rightValue;
				case 5:
					return leftValue < rightValue;
				default:
					return false;
			}
		}
		switch (Type.GetTypeCode(left.GetType()))
		{
			case TypeCode.Double:
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
						return CompareDoublesWithText((double)left, (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText((double)left, DateConverter2.aeeh((DateTime)right, date1904), op);
					// Number against text is true only when op equals one particular operator
					// text, whatever the text holds.
					case TypeCode.String:
						return op != null && op == RecordTableEnumerator.b("", stringKey);
					default:
						return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.DateTime:
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)right, op);
					case TypeCode.DateTime:
						return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), DateConverter2.aeeh((DateTime)right, date1904), op);
					case TypeCode.String:
					{
						string rightText = (string)right;
						object converted = ValueConverter2.pjw((object)rightText, date1904);
						if (converted is double)
						{
							return CompareDoublesWithText(DateConverter2.aeeh((DateTime)left, date1904), (double)converted, op);
						}
						return CompareTextDefault(left.ToString(), rightText, op) == 1;
					}
					default:
						return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
				}
			case TypeCode.String:
			{
				TypeCode rightType = Type.GetTypeCode(right.GetType());
				// LookupTables.baue gives the same fixed answers as in the other evaluators: true
				// for indexes 0, 4 and 5, and false for indexes 1 to 3.
				if (rightType == TypeCode.Boolean)
				{
					if (op != null)
					{
						if (LookupTables.baue == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.baue = operators;
						}
						int operatorIndex;
						if (LookupTables.baue.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 0:
									return true;
								case 1:
								case 2:
								case 3:
									return false;
								case 4:
								case 5:
									return true;
							}
						}
					}
					return CompareTextDefault((string)left, right.ToString(), op) == 1;
				}
				// Text against a number or date: indexes 1, 2, 4 and 5 of LookupTables.baud give
				// false. Indexes 0 and 3 compare numerically when CellValueConverter.IsNumericText
				// accepts the text: index 3 is true when the parsed text is nearly equal to the
				// right value, and index 0 is true when it is not. Text that is not numeric makes
				// index 0 true and index 3 false. So '1.5' against 1.5 gives true for index 3 and
				// false for index 0, and 'abc' gives the reverse.
				if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
				{
					if (op != null)
					{
						if (LookupTables.baud == null)
						{
							Dictionary<string, int> operators = new Dictionary<string, int>(6);
							operators.Add(RecordTableEnumerator.b("", stringKey), 0);
							operators.Add(RecordTableEnumerator.b("", stringKey), 1);
							operators.Add(RecordTableEnumerator.b("", stringKey), 2);
							operators.Add(RecordTableEnumerator.b("", stringKey), 3);
							operators.Add(RecordTableEnumerator.b("", stringKey), 4);
							operators.Add(RecordTableEnumerator.b("", stringKey), 5);
							LookupTables.baud = operators;
						}
						int operatorIndex;
						if (LookupTables.baud.TryGetValue(op, out operatorIndex))
						{
							switch (operatorIndex)
							{
								case 1:
								case 2:
									return false;
								case 0:
								case 3:
								{
									if (!CellValueConverter.IsNumericText((string)left))
									{
										return operatorIndex == 0;
									}
									// double.Parse reads the text with the current culture's
									// number format.
									double leftNumber = double.Parse((string)left);
									if (rightType == TypeCode.Double)
									{
										return AreNearlyEqual(leftNumber, (double)right) == (operatorIndex == 3);
									}
									return AreNearlyEqual(leftNumber, DateConverter2.aeeh((DateTime)right, date1904)) == (operatorIndex == 3);
								}
								case 4:
								case 5:
									return false;
							}
						}
					}
					return CompareTextDefault((string)left, right.ToString(), op) == 1;
				}
				// Text against text compares with wildcards on, using the same presence test when
				// the right side is empty.
				string leftText = (string)left;
				string otherText = right.ToString();
				if (otherText.Length != 0)
				{
					return CompareTextDefault(leftText, otherText, op) == 1;
				}
				int hasText = leftText.Length == 0 ? 0 : 1;
				return CompareValues((double)hasText, 0.0, op) == 1;
			}
			default:
				return CompareTextDefault(left.ToString(), right.ToString(), op) == 1;
		}
	}

	/// <summary>
	/// Compares two doubles with a tolerance and returns true when op holds; a null or unmatched op
	/// gives false. The branches test, in order, equality, less, greater, less or equal, greater or
	/// equal and inequality. The equality-based branches also accept an absolute difference of at
	/// most 1E-16, while strict less and greater first require AreNearlyEqual to be false. So
	/// 1234.5 against 1234.500000000001 counts as equal, with a tolerance of 1E-11, and not as
	/// less.
	/// </summary>
	internal static bool CompareDoublesWithText(double left, double right, string op)
	{
		int stringKey = 10;
		if (op == null)
		{
			return false;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return AreNearlyEqual(left, right) || Math.Abs(left - right) <= 1E-16;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return !AreNearlyEqual(left, right) && left < right;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return !AreNearlyEqual(left, right) && left > right;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return left < right || AreNearlyEqual(left, right) || Math.Abs(left - right) <= 1E-16;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return left > right || AreNearlyEqual(left, right) || Math.Abs(left - right) <= 1E-16;
		}
		if (op == RecordTableEnumerator.b("", stringKey))
		{
			return !AreNearlyEqual(left, right) && !(Math.Abs(left - right) <= 1E-16);
		}
		return false;
	}

	/// <summary>
	/// Turns criteria text into a typed value. A trailing '%' is removed, the rest is parsed with
	/// CellValueConverter.ParseCellValue, and a percentage is divided by 100, so '50%' gives 0.5
	/// when the parse and ValueConverter2.pjw yield 50.0. text must be non-empty, because its last
	/// character is read first.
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
		// When no value was parsed, text accepted by CellValueConverter.MatchesPattern is tried as
		// a DateTime. Any other text, or a failed DateTime.Parse, comes back as the string with
		// any '%' already removed.
		if (value == null)
		{
			if (!CellValueConverter.MatchesPattern(text))
			{
				return text;
			}
			try
			{
				return DateTime.Parse(text);
			}
			catch
			{
				return text;
			}
		}
		if (!isPercent)
		{
			return value;
		}
		// A percentage goes through ValueConverter2.pjw. An ErrorType result is returned as it is,
		// and any other result must be a boxed double for the cast.
		value = ValueConverter2.pjw(value, false);
		if (value is ErrorType)
		{
			return value;
		}
		return (double)value / 100.0;
	}

	/// <summary>
	/// Splits criteria text into a two-element array: index 0 holds an operator text from
	/// RecordTableEnumerator.b, and index 1 holds the operand, typed as in ParseCellValue. It
	/// starts from a default operator with the whole criteria as the operand, which is what null or
	/// empty criteria return, so '' keeps '' as its operand.
	/// </summary>
	internal static object[] SplitCriteria(string criteria)
	{
		int stringKey = 7;
		object[] result = new object[2];
		result[0] = RecordTableEnumerator.b("", stringKey);
		result[1] = criteria;
		if (criteria == null || criteria.Length < 1)
		{
			return result;
		}
		// '<=', '<>' and '>=' consume two characters, and a lone '<', '=' or '>' consumes one, so
		// '<5' gives operand '5' and '>' alone gives an empty operand. Any other first character
		// keeps the whole text, with the operator set in the default case.
		switch (criteria[0])
		{
			case '<':
				if (criteria.Length <= 1)
				{
					result[0] = RecordTableEnumerator.b("", stringKey);
					result[1] = criteria.Substring(1);
				}
				else
				{
					switch (criteria[1])
					{
						case '=':
							result[0] = RecordTableEnumerator.b("", stringKey);
							result[1] = criteria.Substring(2);
							break;
						case '>':
							result[0] = RecordTableEnumerator.b("", stringKey);
							result[1] = criteria.Substring(2);
							break;
						default:
							result[0] = RecordTableEnumerator.b("", stringKey);
							result[1] = criteria.Substring(1);
							break;
					}
				}
				break;
			case '=':
				result[0] = RecordTableEnumerator.b("", stringKey);
				result[1] = criteria.Substring(1);
				break;
			case '>':
				if (criteria.Length <= 1)
				{
					result[0] = RecordTableEnumerator.b("", stringKey);
					result[1] = criteria.Substring(1);
				}
				else if (criteria[1] != '=')
				{
					result[0] = RecordTableEnumerator.b("", stringKey);
					result[1] = criteria.Substring(1);
				}
				else
				{
					result[0] = RecordTableEnumerator.b("", stringKey);
					result[1] = criteria.Substring(2);
				}
				break;
			default:
				result[0] = RecordTableEnumerator.b("", stringKey);
				result[1] = criteria;
				break;
		}
		if (result[1] == null)
		{
			return result;
		}
		string valueText = (string)result[1];
		// An empty operand, such as the one left by '=' or '<>' alone, becomes null.
		if (valueText == "")
		{
			result[1] = null;
			return result;
		}
		bool isPercent = false;
		// The same percentage rule as in ParseCellValue applies: '>=10%' gives an operand of 0.1
		// when the number parses to 10.0.
		if (valueText[valueText.Length - 1] == '%')
		{
			isPercent = true;
			valueText = valueText.Substring(0, valueText.Length - 1);
		}
		object value = CellValueConverter.ParseCellValue(valueText);
		// If nothing parses, the operand may become a DateTime. Otherwise it stays the text cut
		// after the operator, still ending in any '%', because only the local copy lost the sign.
		// A failed DateTime.Parse is caught and ignored.
		if (value == null)
		{
			if (CellValueConverter.MatchesPattern(valueText))
			{
				try
				{
					result[1] = DateTime.Parse(valueText);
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
		// An ErrorType from ValueConverter2.pjw leaves the operand as text; any other result is
		// cast to double and divided by 100.
		value = ValueConverter2.pjw(value, false);
		if (!(value is ErrorType))
		{
			result[1] = (double)value / 100.0;
		}
		return result;
	}

	public CellValueComparer()
	{
	}

	/// <summary>
	/// Fills PowersOfTen before any static member of the class is used.
	/// </summary>
	static CellValueComparer()
	{
		PowersOfTen = new double[]
		{
			1.0,
			0.1,
			0.01,
			0.001,
			0.0001,
			1E-05,
			1E-06,
			1E-07,
			1E-08,
			1E-09,
			1E-10,
			1E-11,
			1E-12,
			1E-13,
			1E-14,
			1E-15,
			1E-16,
			1E-17,
			1E-18,
			1E-19,
			1E-20,
			1E-21,
			1E-22,
			1E-23,
			1E-24,
			1E-25,
			1E-26,
			1E-27,
			1E-28,
			1E-29,
			1E-30
		};
	}
}
