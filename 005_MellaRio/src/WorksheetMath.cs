/*
 * Worksheet-style arithmetic, comparison, negation and rounding on loosely typed operands (null,
 * bool, double, DateTime, string, arrays and ErrorValue). The binary operators and rounding entry
 * points pass each operand through ValueConverter.amjs with a setting read from the context. They
 * return any result that is not a double, with the left operand checked first, and only then do
 * double arithmetic. Add and Multiply hand array operands to NestedArrayZalnenor. AreApproxEqual,
 * backed by the PowersOfTen table, drives Add's rounding, subtraction's snap to zero and
 * Exponentiate's root test.
 */
using System;

internal class WorksheetMath
{
	internal const int PrecisionDigits = 15;

	/// <summary>
	/// Index i holds 10^-i for i from 0 to 30, so tolerance lookups avoid Math.Pow; larger indexes
	/// fall back to it.
	/// </summary>
	internal static double[] PowersOfTen;

	public WorksheetMath()
	{
	}

	static WorksheetMath()
	{
		PowersOfTen = new double[31]
		{
			1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001, 0.000001, 0.0000001, 0.00000001, 0.000000001,
			1E-10, 1E-11, 1E-12, 1E-13, 1E-14, 1E-15, 1E-16, 1E-17, 1E-18, 1E-19,
			1E-20, 1E-21, 1E-22, 1E-23, 1E-24, 1E-25, 1E-26, 1E-27, 1E-28, 1E-29,
			1E-30
		};
	}

	/// <summary>
	/// The tolerance scales with the first value's size, allowing about 15 significant digits. For
	/// first = 123.4, Log10 is 2.09, so magnitude is 2, digits is 12 and the tolerance is 1E-12.
	/// For first = 0.005, magnitude is -2 and the tolerance is 1E-16.
	/// </summary>
	internal static bool AreApproxEqual(double first, double second)
	{
		double difference = Math.Abs(first - second);
		if (difference < double.Epsilon)
		{
			return true;
		}
		// A gap of 0.0001 or more is never treated as approximate, so only exact equality counts.
		if (!(difference < 0.0001))
		{
			return first == second;
		}
		int magnitude = (int)Math.Log10(Math.Abs(first));
		int digits = 14 - magnitude;
		// A magnitude above 14 leaves no fractional digits to tolerate, so exact equality decides.
		if (digits < 0)
		{
			return first == second;
		}
		if (digits < PowersOfTen.Length)
		{
			return difference < PowersOfTen[digits];
		}
		return difference < Math.Pow(10.0, -digits);
	}

	internal static object ToNumber(object value, bool flag)
	{
		if (value == null)
		{
			return 0.0;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if (!(bool)value)
			{
				return 0.0;
			}
			return 1.0;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return Math.Abs((double)value);
		case TypeCode.DateTime:
			// The flag is handed to DateConverter.avgo unchanged.
			return Math.Abs(DateConverter.avgo((DateTime)value, flag));
		default:
			return ErrorValue.VALUE;
		}
	}

	/// <summary>
	/// A negative exponent is flipped and inverted, so RaiseToInteger only ever gets a non-negative
	/// exponent from here. Whole exponents avoid Math.Pow.
	/// </summary>
	public static double Power(double value, double exponent)
	{
		if (exponent < 0.0)
		{
			return 1.0 / Power(value, 0.0 - exponent);
		}
		int integerExponent = (int)exponent;
		if (exponent == (double)integerExponent)
		{
			return RaiseToInteger(value, integerExponent);
		}
		return Math.Pow(value, exponent);
	}

	/// <summary>
	/// Square-and-multiply: for 3^5, the loop multiplies in 3, skips 9 and multiplies in 81, giving
	/// 243. Because zero is checked first, 0^0 returns 0.
	/// </summary>
	public static double RaiseToInteger(double value, int exponent)
	{
		if (value == 0.0)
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
				result *= value;
			}
			value *= value;
			exponent = half;
		}
		return result;
	}

	public static double RoundTo(double value, int digits)
	{
		// Above 13 places the value is returned as it is.
		if (digits > 13)
		{
			return value;
		}
		// One place or fewer rounds half away from zero by hand. For 2.45 at one place: 24.5 + 0.5
		// = 25, floor gives 25, then 2.5.
		if (digits <= 0 || digits == 1)
		{
			double factor = Math.Pow(10.0, digits);
			if (value > 0.0)
			{
				return Math.Floor(value * factor + 0.5) / factor;
			}
			return Math.Ceiling(value * factor - 0.5) / factor;
		}
		// This bound is the decimal maximum; the decimal cast only runs below it, and larger
		// values use double rounding instead.
		if (Math.Abs(value) < 7.922816251426434E+28)
		{
			decimal d = (decimal)value;
			d = decimal.Round(d, digits, MidpointRounding.AwayFromZero);
			return (double)d;
		}
		return Math.Round(Math.Round(value, 13), digits, MidpointRounding.AwayFromZero);
	}

	internal static object Add(WorkbookContext3 context, object left, object right, bool isAddition)
	{
		if (left == null)
		{
			left = 0.0;
		}
		if (right == null)
		{
			right = 0.0;
		}
		if (left is Array || right is Array)
		{
			return NestedArrayZalnenor.CombineNestedArrays(context, left, right, isAddition);
		}
		double first = 0.0;
		double second = 0.0;
		// A left operand that converts to a non-double is returned before the right one is
		// converted.
		left = ValueConverter.amjs(left, context.afok().zqz());
		if (!(left is double))
		{
			return left;
		}
		first = (double)left;
		right = ValueConverter.amjs(right, context.afok().zqz());
		if (!(right is double))
		{
			return right;
		}
		second = (double)right;
		if (isAddition)
		{
			double sum = first + second;
			// Rounding to 13 places removes binary noise. For 0.1 + 0.2 = 0.30000000000000004, the
			// gap to 0.3 is about 5.5E-17, under the 1E-14 tolerance, so 0.3 is returned.
			double rounded = Math.Round(sum, 13);
			if (AreApproxEqual(sum, rounded))
			{
				return rounded;
			}
			return sum;
		}
		// Near-equal operands subtract to exactly 0.0, not a tiny residue.
		if (AreApproxEqual(first, second))
		{
			return 0.0;
		}
		double difference = first - second;
		return difference;
	}

	internal static object Multiply(WorkbookContext3 context, object left, object right)
	{
		// Null operands give 0 before any error check, so null times an error value is 0.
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
		if (left is Array || right is Array)
		{
			return NestedArrayZalnenor.ZipNestedArrays(context, left, right);
		}
		double first = 0.0;
		double second = 0.0;
		left = ValueConverter.amjs(left, context.afok().zqz());
		if (left is ErrorValue)
		{
			return left;
		}
		// The cast relies on the conversion yielding either an ErrorValue or a double.
		first = (double)left;
		right = ValueConverter.amjs(right, context.afok().zqz());
		if (right is ErrorValue)
		{
			return right;
		}
		second = (double)right;
		return first * second;
	}

	internal static object Divide(WorkbookContext3 context, object left, object right)
	{
		left = ValueConverter.amjs(left, context.afok().zqz());
		if (left is ErrorValue)
		{
			return left;
		}
		right = ValueConverter.amjs(right, context.afok().zqz());
		if (right is ErrorValue)
		{
			return right;
		}
		double dividend = (double)left;
		double divisor = (double)right;
		// Only an exact zero is below double.Epsilon, since Epsilon is the smallest positive
		// double.
		if (Math.Abs(divisor) < double.Epsilon)
		{
			return ErrorValue.DIV0;
		}
		double result = dividend / divisor;
		return result;
	}

	/// <summary>
	/// Errors win, the left one first. A null takes the empty value of the other side's type, so
	/// two nulls compare as 0.0 == 0.0.
	/// </summary>
	internal static object CompareEqual(WorkbookContext3 context, object left, object right)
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
			// A boolean left is compared as text, so true equals the string "True". A string left
			// with a boolean right reaches the default case and gives false.
			return left.ToString() == right.ToString();
		}
		switch (leftType)
		{
		case TypeCode.Double:
		{
			double number = (double)left;
			double other;
			string text;
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				other = (double)right;
				return number == other;
			case TypeCode.DateTime:
				other = DateConverter.avgo((DateTime)right, context.afok().zqz());
				return number == other;
			case TypeCode.String:
				text = (string)right;
				// Text accepted by NameValidator.bbkg is parsed as a number; other text is tried
				// as a date. A failed parse means not equal.
				if (NameValidator.bbkg(text))
				{
					other = double.Parse(text);
					return number == other;
				}
				try
				{
					DateTime parsed = DateTime.Parse(text);
					other = DateConverter.avgo(parsed, context.afok().zqz());
					return number == other;
				}
				catch
				{
					return false;
				}
			default:
				return false;
			}
		}
		case TypeCode.DateTime:
		{
			string text;
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
				// Mixed date and number pairs are swapped so that the Double branch does the date
				// conversion once.
				return CompareEqual(context, right, left);
			case TypeCode.DateTime:
				return (DateTime)left == (DateTime)right;
			case TypeCode.String:
				text = (string)right;
				if (NameValidator.bbkg(text))
				{
					double other = double.Parse(text);
					return CompareEqual(context, left, (object)other);
				}
				try
				{
					DateTime parsed = DateTime.Parse(text);
					return (DateTime)left == parsed;
				}
				catch
				{
					return false;
				}
			default:
				return false;
			}
		}
		case TypeCode.String:
			switch (Type.GetTypeCode(right.GetType()))
			{
			case TypeCode.Double:
			case TypeCode.DateTime:
				return CompareEqual(context, right, left);
			case TypeCode.String:
			{
				string first = (string)left;
				string second = (string)right;
				return first == second;
			}
			default:
				return false;
			}
		default:
			return false;
		}
	}

	/// <summary>
	/// Null counts as false, so its negation is true. Numbers and dates are false only when exactly
	/// zero; other types give VALUE.
	/// </summary>
	internal static object Not(WorkbookContext3 context, object value)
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
			return number == 0.0;
		case TypeCode.DateTime:
			number = DateConverter.avgo((DateTime)value, context.afok().zqz());
			return number == 0.0;
		default:
			return ErrorValue.VALUE;
		}
	}

	internal static object Exponentiate(WorkbookContext3 context, object left, object right)
	{
		left = ValueConverter.amjs(left, context.afok().zqz());
		if (left is ErrorValue)
		{
			return left;
		}
		right = ValueConverter.amjs(right, context.afok().zqz());
		if (right is ErrorValue)
		{
			return right;
		}
		double baseValue = (double)left;
		double exponent = (double)right;
		double result;
		// A zero base with a negative exponent gives DIV0, and 0^0 gives NUM. Any other zero base
		// goes to Math.Pow.
		if (Math.Abs(baseValue) < double.Epsilon)
		{
			if ((double)right < 0.0)
			{
				return ErrorValue.DIV0;
			}
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return ErrorValue.NUM;
			}
		}
		else if (baseValue < 0.0)
		{
			// A negative base with a zero exponent returns 1 directly.
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return 1.0;
			}
			// A fractional exponent on a negative base is read as a root. An even or non-whole
			// root such as (-4)^0.5 or (-4)^0.3 gives NUM. An odd root such as (-8)^(1/3) gives -(8^(1/3)) = -2.
			if (Math.Abs(exponent) < 1.0)
			{
				double root = 1.0 / exponent;
				if (!AreApproxEqual(root, Math.Round(root)) || Math.Round(root) % 2.0 == 0.0)
				{
					return ErrorValue.NUM;
				}
				result = -Math.Pow(-baseValue, exponent);
				if (double.IsNaN(result))
				{
					return ErrorValue.NUM;
				}
				return result;
			}
		}
		// Math.Pow gives NaN for a negative base with a fractional exponent of size 1 or more,
		// such as (-8)^1.5, and that becomes NUM.
		result = Math.Pow((double)left, (double)right);
		if (double.IsNaN(result))
		{
			return ErrorValue.NUM;
		}
		return result;
	}

	internal static object TruncateToDigits(object value, object digits, WorkbookContext3 context)
	{
		value = ValueConverter.amjs(value, context.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = ValueConverter.amjs(digits, context.afok().zqz());
		if (!(digits is double))
		{
			return digits;
		}
		// Digits are truncated toward zero by the int cast, so 2.7 places means 2.
		int places = (int)ValueConverter3.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue.NUM;
		}
		// The value is scaled so that the cut falls at the decimal point.
		double factor = Math.Pow(10.0, places);
		number *= factor;
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			// Within int range, the scaled value is first rounded to about 15 significant digits.
			// For 2.3 at two places, 229.99999999999997 has a three-character integer part and is
			// rounded to 12 places, giving 230, so the result stays 2.3. For negatives the minus
			// sign counts in the length.
			int integerPart = (int)number;
			int length = integerPart.ToString().Length;
			if (length < 15)
			{
				number = Math.Round(number, 15 - length);
			}
		}
		// Floor for positives and ceiling for negatives both cut toward zero.
		if (number > 0.0)
		{
			return Math.Floor(number) / factor;
		}
		return Math.Ceiling(number) / factor;
	}

	internal static object RoundToPlaces(object value, object digits, WorkbookContext3 context)
	{
		value = ValueConverter.amjs(value, context.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		digits = ValueConverter.amjs(digits, context.afok().zqz());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter3.ToDouble(digits);
		// Rounding half away from zero is done by RoundTo.
		return RoundTo((double)value, places);
	}

	internal static object RoundToDigits(object value, object digits, WorkbookContext3 context)
	{
		value = ValueConverter.amjs(value, context.afok().zqz());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digits = ValueConverter.amjs(digits, context.afok().zqz());
		if (!(digits is double))
		{
			return digits;
		}
		int places = (int)ValueConverter3.ToDouble(digits);
		if (places < -308)
		{
			return ErrorValue.NUM;
		}
		// Scaling and pre-rounding match TruncateToDigits, so 2.3 at two places becomes 230 and
		// does not ceiling to 231.
		double factor = Math.Pow(10.0, places);
		number *= factor;
		if (number < 2147483647.0 && number > -2147483648.0)
		{
			int integerPart = (int)number;
			int length = integerPart.ToString().Length;
			if (length < 15)
			{
				number = Math.Round(number, 15 - length);
			}
		}
		// Ceiling for positives and floor for negatives round away from zero: 3.141 at two places
		// gives 314.1, then 315, then 3.15.
		if (number > 0.0)
		{
			return Math.Ceiling(number) / factor;
		}
		return Math.Floor(number) / factor;
	}
}
