/*
 * Arithmetic, equality, logical NOT and rounding operators over loosely typed values: null, bool,
 * double, DateTime, string, arrays and ErrorValue. Most operators convert each operand with
 * ValueConverter.amix, using a flag read through context.afnp().zqe(), and return an ErrorValue
 * instead of throwing. Array operands go to ArrayOperations. Addition and subtraction use
 * NearlyEquals to snap results that differ only in the trailing digits. NearlyEquals reads the
 * PowersOfTen table that the static constructor fills.
 */
using System;

internal class ScalarOperators
{
	/// <summary>
	/// RoundValues and CeilingValues round the scaled value to this many significant digits before
	/// truncating, so binary noise does not push it across a whole number.
	/// </summary>
	internal const int SignificantDigits = 15;

	/// <summary>
	/// Index n holds 10^-n for n from 0 to 30, so NearlyEquals can look up a tolerance without
	/// calling Math.Pow.
	/// </summary>
	internal static double[] PowersOfTen;

	public ScalarOperators()
	{
	}

	/// <summary>
	/// Tolerance scales with the magnitude of first. For 0.3, Log10 is about -0.52, which truncates
	/// to 0, so digits is 14 and the tolerance is 1e-14. That makes 0.30000000000000004 and 0.3
	/// nearly equal. Gaps of 0.0001 or more are compared exactly.
	/// </summary>
	internal static bool NearlyEquals(double first, double second)
	{
		double difference = Math.Abs(first - second);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (!(difference < 0.0001))
		{
			return first == second;
		}
		int magnitude = (int)Math.Log10(Math.Abs(first));
		int digits = 14 - magnitude;
		// Digits goes negative only when first has magnitude 15 or more, that is |first| is at
		// least 1e15. Those values are compared exactly.
		if (digits < 0)
		{
			return first == second;
		}
		if (digits < PowersOfTen.Length)
		{
			return difference < PowersOfTen[digits];
		}
		// Only very small first values, with magnitude below -16, need a tolerance finer than the
		// table holds.
		return difference < Math.Pow(10.0, -digits);
	}

	/// <summary>
	/// Null counts as 0 and a bool as 0 or 1. A DateTime is turned into a number by
	/// DateConverter.avft with the given flag before Math.Abs is applied. Any other type, strings
	/// included, gives InvalidValue.
	/// </summary>
	internal static object AbsoluteValue(object value, bool dateSystemFlag)
	{
		if (value == null)
		{
			return 0.0;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Boolean:
			if (!(bool)value)
			{
				return 0.0;
			}
			return 1.0;
		case TypeCode.Double:
			return Math.Abs((double)value);
		case TypeCode.DateTime:
			return Math.Abs(DateConverter.avft((DateTime)value, dateSystemFlag));
		default:
			return ErrorValue.InvalidValue;
		}
	}

	/// <summary>
	/// A negative exponent becomes the reciprocal of the positive power, so Power(2, -3) is 1 / 8.
	/// Whole exponents use repeated squaring, and fractional ones fall back to Math.Pow.
	/// </summary>
	public static double Power(double baseValue, double exponent)
	{
		if (exponent < 0.0)
		{
			return 1.0 / Power(baseValue, -exponent);
		}
		int integerExponent = (int)exponent;
		if (exponent == integerExponent)
		{
			return PowerByInteger(baseValue, integerExponent);
		}
		return Math.Pow(baseValue, exponent);
	}

	/// <summary>
	/// Squares the base for each binary digit of the exponent. For base 3 and exponent 5, result
	/// goes 3, then stays 3 while the base becomes 81, then ends at 243. A zero base returns 0
	/// before the exponent is checked, so 0^0 gives 0 here. Power passes only non-negative
	/// exponents.
	/// </summary>
	public static double PowerByInteger(double baseValue, int exponent)
	{
		if (baseValue == 0.0)
		{
			return 0.0;
		}
		if (exponent == 0)
		{
			return 1.0;
		}
		double result = 1.0;
		while (exponent != 0)
		{
			int remainder = exponent % 2;
			int half = exponent / 2;
			if (remainder != 0)
			{
				result *= baseValue;
			}
			baseValue *= baseValue;
			exponent = half;
		}
		return result;
	}

	/// <summary>
	/// For digits of 1 or less, scaling plus Floor or Ceiling rounds halves away from zero: 2.5
	/// becomes 3 and -2.5 becomes -3. Other digit counts go through decimal, which is exact for the
	/// decimal digits.
	/// </summary>
	public static double RoundToDigits(double value, int digits)
	{
		if (digits > 13)
		{
			return value;
		}
		if (digits <= 0 || digits == 1)
		{
			double factor = Math.Pow(10.0, digits);
			if (!(value > 0.0))
			{
				return Math.Ceiling(value * factor - 0.5) / factor;
			}
			return Math.Floor(value * factor + 0.5) / factor;
		}
		// The limit is about decimal.MaxValue, and converting a larger double to decimal throws
		// OverflowException. Such values are rounded as doubles instead.
		if (!(Math.Abs(value) < 7.922816251426434E+28))
		{
			return Math.Round(Math.Round(value, 13), digits, MidpointRounding.AwayFromZero);
		}
		return (double)Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Null operands count as 0. The left operand is converted first, so its error wins when both
	/// sides fail. For sums, 0.1 + 0.2 gives 0.30000000000000004, which rounds to 13 places as 0.3.
	/// That is within NearlyEquals tolerance, so 0.3 is returned. A subtraction of nearly equal
	/// operands gives exactly 0.
	/// </summary>
	internal static object AddValues(EvaluationContext context, object left, object right, bool isAddition)
	{
		if (left == null)
		{
			left = 0.0;
		}
		if (right == null)
		{
			right = 0.0;
		}
		if (left is Array)
		{
			return ArrayOperations.CombineJaggedArrays(context, left, right, isAddition);
		}
		if (right is Array)
		{
			return ArrayOperations.CombineJaggedArrays(context, left, right, isAddition);
		}
		left = ValueConverter.amix(left, context.afnp().zqe());
		if (!(left is double))
		{
			return left;
		}
		double first = (double)left;
		right = ValueConverter.amix(right, context.afnp().zqe());
		if (!(right is double))
		{
			return right;
		}
		double second = (double)right;
		if (isAddition)
		{
			double sum = first + second;
			double rounded = Math.Round(sum, 13);
			if (NearlyEquals(sum, rounded))
			{
				return rounded;
			}
			return sum;
		}
		if (NearlyEquals(first, second))
		{
			return 0.0;
		}
		return first - second;
	}

	/// <summary>
	/// A null operand yields 0 before any error check, so null times an error gives 0. Errors are
	/// returned before array handling starts.
	/// </summary>
	internal static object MultiplyValues(EvaluationContext context, object left, object right)
	{
		if (left == null)
		{
			return 0.0;
		}
		if (right == null)
		{
			return 0.0;
		}
		if (left is ErrorValue)
		{
			return left;
		}
		if (right is ErrorValue)
		{
			return right;
		}
		if (left is Array)
		{
			return ArrayOperations.ApplyPairwiseJagged(context, left, right);
		}
		if (right is Array)
		{
			return ArrayOperations.ApplyPairwiseJagged(context, left, right);
		}
		left = ValueConverter.amix(left, context.afnp().zqe());
		if (left is ErrorValue)
		{
			return left;
		}
		double first = (double)left;
		right = ValueConverter.amix(right, context.afnp().zqe());
		if (right is ErrorValue)
		{
			return right;
		}
		double second = (double)right;
		return first * second;
	}

	/// <summary>
	/// Operands are not checked for null or arrays here. A denominator below double.Epsilon in
	/// magnitude can only be zero, and it gives DivisionByZero.
	/// </summary>
	internal static object DivideValues(EvaluationContext context, object left, object right)
	{
		left = ValueConverter.amix(left, context.afnp().zqe());
		if (left is ErrorValue)
		{
			return left;
		}
		right = ValueConverter.amix(right, context.afnp().zqe());
		if (right is ErrorValue)
		{
			return right;
		}
		double numerator = (double)left;
		double denominator = (double)right;
		if (Math.Abs(denominator) < double.Epsilon)
		{
			return ErrorValue.DivisionByZero;
		}
		return numerator / denominator;
	}

	/// <summary>
	/// Returns a bool or the first ErrorValue. A null side takes the empty value of the other
	/// side's type, so two nulls compare as 0.0 == 0.0. A bool left side is compared by ToString,
	/// so true equals the string "True".
	/// </summary>
	internal static object CompareValues(EvaluationContext context, object left, object right)
	{
		if (left is ErrorValue)
		{
			return left;
		}
		if (right is ErrorValue)
		{
			return right;
		}
		if (left == null)
		{
			left = right is string ? (object)string.Empty : right is bool ? (object)false : 0.0;
		}
		if (right == null)
		{
			right = left is string ? (object)string.Empty : left is bool ? (object)false : 0.0;
		}
		TypeCode leftType = Type.GetTypeCode(left.GetType());
		if (leftType == TypeCode.Boolean)
		{
			return left.ToString() == right.ToString();
		}
		switch (leftType)
		{
		case TypeCode.Double:
		{
			double number = (double)left;
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				return number == (double)right;
			case TypeCode.DateTime:
				return number == DateConverter.avft((DateTime)right, context.afnp().zqe());
			case TypeCode.String:
			{
				string text = (string)right;
				// Text that NameValidator2.bbjl accepts is read with double.Parse. Other text is
				// tried as a date, and a parse failure means not equal.
				if (NameValidator2.bbjl(text))
				{
					return number == double.Parse(text);
				}
				try
				{
					DateTime date = DateTime.Parse(text);
					return number == DateConverter.avft(date, context.afnp().zqe());
				}
				catch
				{
					return false;
				}
			}
			default:
				return false;
			}
		}
		case TypeCode.DateTime:
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				// Swapping the operands sends the pair to the Double branch, which converts the
				// date with avft.
				return CompareValues(context, right, left);
			case TypeCode.DateTime:
				return (DateTime)left == (DateTime)right;
			case TypeCode.String:
			{
				string text = (string)right;
				if (NameValidator2.bbjl(text))
				{
					return CompareValues(context, left, (object)double.Parse(text));
				}
				try
				{
					DateTime date = DateTime.Parse(text);
					return (DateTime)left == date;
				}
				catch
				{
					return false;
				}
			}
			default:
				return false;
			}
		case TypeCode.String:
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
			case TypeCode.DateTime:
				return CompareValues(context, right, left);
			case TypeCode.String:
				return (string)left == (string)right;
			default:
				return false;
			}
		default:
			return false;
		}
	}

	/// <summary>
	/// Null is treated as false, so NOT gives true. Numbers and dates give true only when they
	/// equal zero. Strings, errors and other types give InvalidValue.
	/// </summary>
	internal static object NotValue(EvaluationContext context, object value)
	{
		if (value == null)
		{
			return true;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return !(bool)value;
		}
		double number;
		switch (typeCode)
		{
		case TypeCode.Double:
			number = (double)value;
			break;
		case TypeCode.DateTime:
			number = DateConverter.avft((DateTime)value, context.afnp().zqe());
			break;
		default:
			return ErrorValue.InvalidValue;
		}
		if (number != 0.0)
		{
			return false;
		}
		return true;
	}

	internal static object PowerValues(EvaluationContext context, object left, object right)
	{
		left = ValueConverter.amix(left, context.afnp().zqe());
		if (left is ErrorValue)
		{
			return left;
		}
		right = ValueConverter.amix(right, context.afnp().zqe());
		if (right is ErrorValue)
		{
			return right;
		}
		double baseValue = (double)left;
		double exponent = (double)right;
		// Zero to a negative power is DivisionByZero, and 0^0 is InvalidNumber.
		if (Math.Abs(baseValue) < double.Epsilon)
		{
			if ((double)right < 0.0)
			{
				return ErrorValue.DivisionByZero;
			}
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return ErrorValue.InvalidNumber;
			}
		}
		double result = 0.0;
		if (baseValue < 0.0)
		{
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return 1.0;
			}
			// A negative base with a fractional exponent is taken as a root. An even or non-whole
			// root is an error. An odd root keeps the sign, so (-8)^(1/3) gives -2.
			if (Math.Abs(exponent) < 1.0)
			{
				// Exponent 0.5 gives root 2, which is even, and 0.4 gives 2.5, which is not whole,
				// so both are errors. Exponent -1/3 gives root -3, and the result is -(8^(-1/3)) =
				// -0.5.
				double root = 1.0 / exponent;
				if (!NearlyEquals(root, Math.Round(root)) || Math.Round(root) % 2.0 == 0.0)
				{
					return ErrorValue.InvalidNumber;
				}
				result = -Math.Pow(-baseValue, exponent);
				if (double.IsNaN(result))
				{
					return ErrorValue.InvalidNumber;
				}
				return result;
			}
		}
		// Reached for non-negative bases and for negative bases with |exponent| of 1 or more.
		// Math.Pow gives NaN for a negative base with a non-integer exponent, such as (-8)^1.5.
		result = Math.Pow((double)left, (double)right);
		if (double.IsNaN(result))
		{
			return ErrorValue.InvalidNumber;
		}
		return result;
	}

	/// <summary>
	/// Truncates toward zero at the given decimal places. For 2.675 and places 2, the scaled value
	/// is 267.49999999999997. Its integer part "267" has length 3, so it is rounded to 12 places,
	/// giving 267.5. Floor then gives 267, and the result is 2.67.
	/// </summary>
	internal static object RoundValues(object value, object digits, EvaluationContext context)
	{
		value = ValueConverter.amix(value, context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = ValueConverter.amix(digits, context.afnp().zqe());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter4.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue.InvalidNumber;
		}
		double factor = Math.Pow(10.0, places);
		number *= factor;
		// The digit count uses an int cast, so pre-rounding only happens when the scaled value
		// fits in int. A minus sign counts toward the length.
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			int integerLength = ((int)number).ToString().Length;
			if (integerLength < SignificantDigits)
			{
				number = Math.Round(number, SignificantDigits - integerLength);
			}
		}
		if (number > 0.0)
		{
			return Math.Floor(number) / factor;
		}
		return Math.Ceiling(number) / factor;
	}

	/// <summary>
	/// Hands off to RoundToDigits, which rounds halves away from zero and leaves values unchanged
	/// past 13 digits.
	/// </summary>
	internal static object FloorValues(object value, object digits, EvaluationContext context)
	{
		value = ValueConverter.amix(value, context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		digits = ValueConverter.amix(digits, context.afnp().zqe());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter4.ToDouble(digits);
		return RoundToDigits((double)value, places);
	}

	/// <summary>
	/// Same scaling and pre-rounding as RoundValues, but moves away from zero. For 2.671 and places
	/// 2, the scaled value 267.09999999999997 pre-rounds to 267.1, goes up to 268, and gives 2.68.
	/// </summary>
	internal static object CeilingValues(object value, object digits, EvaluationContext context)
	{
		value = ValueConverter.amix(value, context.afnp().zqe());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = ValueConverter.amix(digits, context.afnp().zqe());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter4.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue.InvalidNumber;
		}
		double factor = Math.Pow(10.0, places);
		number *= factor;
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			int integerLength = ((int)number).ToString().Length;
			if (integerLength < SignificantDigits)
			{
				number = Math.Round(number, SignificantDigits - integerLength);
			}
		}
		if (number > 0.0)
		{
			return Math.Ceiling(number) / factor;
		}
		return Math.Floor(number) / factor;
	}

	/// <summary>
	/// Runs before any static member is used, so NearlyEquals always finds the table filled.
	/// </summary>
	static ScalarOperators()
	{
		PowersOfTen = new double[31]
		{
			1.0, 0.1, 0.01, 0.001, 0.0001, 1E-05, 1E-06, 1E-07, 1E-08, 1E-09,
			1E-10, 1E-11, 1E-12, 1E-13, 1E-14, 1E-15, 1E-16, 1E-17, 1E-18, 1E-19,
			1E-20, 1E-21, 1E-22, 1E-23, 1E-24, 1E-25, 1E-26, 1E-27, 1E-28, 1E-29,
			1E-30
		};
	}
}
