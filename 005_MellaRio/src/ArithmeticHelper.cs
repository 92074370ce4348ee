/*
 * Evaluates formula arithmetic, comparison and negation on loosely typed operands: null, double,
 * DateTime, string, bool, arrays and FormulaError values. The operator methods first turn each
 * scalar into a number through ValueConverter.smethod_31, using the workbook's
 * Options().method_1() flag. They pass any FormulaError straight back and hand arrays to
 * ArrayHelper. The numeric helpers keep the tolerance and rounding rules: AddValues relies on
 * AlmostEquals, and RoundValue relies on RoundToDigits. The only shared state is the two static
 * fields, which this code only reads.
 */
using System;
internal class ArithmeticHelper
{
	//Methods
	internal static bool AlmostEquals(double left, double right)
	{
		// Two doubles count as equal when their difference is under a tolerance scaled to the size
		// of left, about 15 significant digits.
		double difference = Math.Abs(left - right);
		if (difference < double.Epsilon)
		{
			return true;
		}
		if (difference < 1E-4)
		{
			// The cast truncates toward zero. For left = 123.45, magnitude is 2 and digits is 12,
			// so differences under 1E-12 count as equal. For left = 1E20, digits is -6, so only an
			// exact match passes.
			int magnitude = (int)Math.Log10(Math.Abs(left));
			int digits = 0xe - magnitude;
			if (digits >= 0)
			{
				// For very small left, such as 1E-20, digits is 34, which is past the table, so
				// the power is computed directly.
				if (digits >= ArithmeticHelper.DecimalPowers.Length)
				{
					return difference < Math.Pow(10.0, (double)(-digits));
				}
				return difference < ArithmeticHelper.DecimalPowers[digits];
			}
		}
		return left == right;
	}
	/// <summary>
	/// Null becomes 0.0, true and false become 1.0 and 0.0, and dates become their serial number
	/// under the date1904 flag. Strings and all other types yield FormulaError.const_8.
	/// </summary>
	internal static object AbsoluteValue(object value, bool date1904)
	{
		bool flag;
		if (value == null)
		{
			return 0.0;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Double:
			{
				return Math.Abs((double)value);
			}
			case TypeCode.DateTime:
			{
				return Math.Abs(DateConverter.smethod_15((DateTime)value, date1904));
			}
			case TypeCode.String:
			{
				return FormulaError.const_8;
			}
			case TypeCode.Boolean:
			{
				flag = (bool)value;
				if (!flag)
				{
					return 0.0;
				}
				return 1.0;
			}
			default:
			{
				return FormulaError.const_8;
			}
		}
	}
	/// <summary>
	/// A negative exponent is the reciprocal of the positive one, so Power(2, -3) = 1 /
	/// IntegerPower(2, 3) = 0.125. Whole-number exponents use the exact multiply loop, and
	/// fractional ones use Math.Pow.
	/// </summary>
	public static double Power(double number, double exponent)
	{
		int integerExponent;
		if (exponent < 0.0)
		{
			return 1.0 / ArithmeticHelper.Power(number, -exponent);
		}
		integerExponent = (int)exponent;
		if ((double)integerExponent != exponent)
		{
			return Math.Pow(number, exponent);
		}
		return ArithmeticHelper.IntegerPower(number, integerExponent);
	}
	/// <summary>
	/// Base 0 is checked before exponent 0, so 0^0 gives 0.0 here.
	/// </summary>
	public static double IntegerPower(double number, int exponent)
	{
		if (number == 0.0)
		{
			return 0.0;
		}
		if (exponent == 0)
		{
			return 1.0;
		}
		double result = 1.0;
		// Square-and-multiply over the exponent's bits. For exponent 5 (binary 101), result
		// becomes n, then n^4 is squared in with no multiply, then result becomes n * n^4 = n^5.
		while (exponent != 0)
		{
			if (exponent % 2 != 0)
			{
				result *= number;
			}
			number *= number;
			exponent /= 2;
		}
		return result;
	}
	public static double RoundToDigits(double value, int digits)
	{
		double factor;
		// 13 or more digits is treated as beyond what rounding can change, so the value is
		// returned as is.
		if (digits > 13)
		{
			return value;
		}
		// Zero, one and negative digit counts round half away from zero with a power-of-ten
		// factor. With value 2.5 and digits 0, Floor(3.0) gives 3, and -2.5 gives Ceiling(-3.0) =
		// -3. With 1250 and digits -2, the factor is 0.01, 12.5 + 0.5 = 13, and the result is
		// 1300.
		if (!(digits > 0 && digits != 1))
		{
			factor = Math.Pow(10.0, (double)digits);
			if (!(value > 0.0))
			{
				return Math.Ceiling(value * factor - 0.5) / factor;
			}
			return Math.Floor(value * factor + 0.5) / factor;
		}
		// Magnitudes at or beyond the limit of decimal cannot be converted, so they are first
		// rounded to 13 places in double and then rounded again.
		if (Math.Abs(value) >= 7.922816251426434E+28)
		{
			return Math.Round(Math.Round(value, 13), digits, MidpointRounding.AwayFromZero);
		}
		// Rounding through decimal judges midpoints on the decimal value the conversion produces,
		// not on the binary double.
		return (double)Math.Round((decimal)value, digits, MidpointRounding.AwayFromZero);
	}
	internal static object AddValues(Workbook2 workbook, object left, object right, bool isAddition)
	{
		bool equal;
		if (left == null)
		{
			left = 0.0;
		}
		if (right == null)
		{
			right = 0.0;
		}
		// Arrays on either side go to ArrayHelper.smethod_2 with the add/subtract flag. If a
		// conversion returns something other than a double, it is returned as is, with the left
		// operand checked first.
		if (!(left is Array) && !(right is Array))
		{
			double leftNumber = 0;
			double rightNumber = 0;
			left = ValueConverter.smethod_31(left, workbook.Options().method_1());
			if (left is double)
			{
				leftNumber = (double)left;
				right = ValueConverter.smethod_31(right, workbook.Options().method_1());
				if (right is double)
				{
					rightNumber = (double)right;
					if (!isAddition)
					{
						// Near-equal operands subtract to exactly 0.0, which removes floating
						// residue from the result.
						equal = false;
						if (ArithmeticHelper.AlmostEquals(leftNumber, rightNumber))
						{
							equal = true;
						}
						if (equal)
						{
							return 0.0;
						}
						return leftNumber - rightNumber;
					}
					// 0.1 + 0.2 gives 0.30000000000000004, which rounds to 0.3. For a value near
					// 0.3 the magnitude is 0, so the tolerance is 1E-14. The difference is about
					// 5.5E-17, so 0.3 is returned.
					double sum = leftNumber + rightNumber;
					double rounded = Math.Round(sum, 13);
					if (ArithmeticHelper.AlmostEquals(sum, rounded))
					{
						return rounded;
					}
					return sum;
				}
				return right;
			}
			return left;
		}
		return ArrayHelper.smethod_2(workbook, left, right, isAddition);
	}
	internal static object MultiplyValues(Workbook2 workbook, object left, object right)
	{
		double leftNumber;
		double rightNumber;
		// A null operand gives 0.0 before either side is checked for an error.
		if (left == null)
		{
			return 0.0;
		}
		if (right == null)
		{
			return 0.0;
		}
		if (left is FormulaError)
		{
			return left;
		}
		if (right is FormulaError)
		{
			return right;
		}
		if (!(left is Array) && !(right is Array))
		{
			leftNumber = 0;
			rightNumber = 0;
			left = ValueConverter.smethod_31(left, workbook.Options().method_1());
			if (left is FormulaError)
			{
				return left;
			}
			leftNumber = (double)left;
			right = ValueConverter.smethod_31(right, workbook.Options().method_1());
			if (right is FormulaError)
			{
				return right;
			}
			rightNumber = (double)right;
			return leftNumber * rightNumber;
		}
		return ArrayHelper.smethod_3(workbook, left, right);
	}
	internal static object DivideValues(Workbook2 workbook, object left, object right)
	{
		double leftNumber;
		double rightNumber;
		// Nulls are not pre-filled here and go to the converter unchanged.
		left = ValueConverter.smethod_31(left, workbook.Options().method_1());
		if (left is FormulaError)
		{
			return left;
		}
		right = ValueConverter.smethod_31(right, workbook.Options().method_1());
		if (right is FormulaError)
		{
			return right;
		}
		leftNumber = (double)left;
		rightNumber = (double)right;
		// A divisor whose magnitude is below double.Epsilon, meaning zero, returns
		// FormulaError.const_0 instead of an infinity.
		if (Math.Abs(rightNumber) < double.Epsilon)
		{
			return FormulaError.const_0;
		}
		return leftNumber / rightNumber;
	}
	internal static object ValuesEqual(Workbook2 workbook, object left, object right)
	{
		string text;
		double leftNumber;
		double rightNumber;
		DateTime dateTime;
		if (left is FormulaError)
		{
			return left;
		}
		if (right is FormulaError)
		{
			return right;
		}
		// A null operand takes the blank of the other side's type: "" for a string, false for a
		// bool, otherwise 0.0. If both are null, both become 0.0 and compare equal.
		if (left == null)
		{
			left = right is string ? (object)string.Empty : right is bool ? (object)false : 0.0;
		}
		if (right == null)
		{
			right = left is string ? (object)string.Empty : left is bool ? (object)false : 0.0;
		}
		switch (Type.GetTypeCode(left.GetType()))
		{
			case TypeCode.Double:
			{
				leftNumber = (double)left;
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
					{
						// Numbers are compared exactly here, without the AlmostEquals tolerance.
						return leftNumber == (double)right;
					}
					case TypeCode.DateTime:
					{
						rightNumber = DateConverter.smethod_15((DateTime)right, workbook.Options().method_1());
						return leftNumber == rightNumber;
					}
					case TypeCode.String:
					{
						text = (string)right;
						// A numeric string is parsed as a number. Otherwise it is tried as a date,
						// and if that parse fails the values are unequal.
						if (StringHelper.smethod_24(text))
						{
							rightNumber = double.Parse(text);
							return leftNumber == rightNumber;
						}
						try
						{
							dateTime = DateTime.Parse(text);
							rightNumber = DateConverter.smethod_15(dateTime, workbook.Options().method_1());
							return leftNumber == rightNumber;
						}
						catch (Exception)
						{
							return false;
						}
					}
					default:
					{
						return false;
					}
				}
			}
			case TypeCode.DateTime:
			{
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.Double:
					{
						// The operands are swapped so the double branch does the date-to-serial
						// conversion.
						return ArithmeticHelper.ValuesEqual(workbook, right, left);
					}
					case TypeCode.DateTime:
					{
						return (DateTime)left == (DateTime)right;
					}
					case TypeCode.String:
					{
						text = (string)right;
						if (StringHelper.smethod_24(text))
						{
							rightNumber = double.Parse(text);
							return ArithmeticHelper.ValuesEqual(workbook, left, rightNumber);
						}
						try
						{
							dateTime = DateTime.Parse(text);
							return (DateTime)left == dateTime;
						}
						catch (Exception)
						{
							return false;
						}
					}
					default:
					{
						return false;
					}
				}
			}
			case TypeCode.String:
			{
				switch (Type.GetTypeCode(right.GetType()))
				{
					case TypeCode.String:
					{
						return (string)left == (string)right;
					}
					case TypeCode.Double:
					case TypeCode.DateTime:
					{
						return ArithmeticHelper.ValuesEqual(workbook, right, left);
					}
					default:
					{
						return false;
					}
				}
			}
			case TypeCode.Boolean:
			{
				// Booleans compare by text, so true against the string "True" gives "True" ==
				// "True" and is equal.
				return left.ToString() == right.ToString();
			}
			default:
			{
				return false;
			}
		}
	}
	internal static object LogicalNot(Workbook2 workbook, object value)
	{
		double number;
		bool flag;
		// Blank counts as false, so its negation is true.
		if (value == null)
		{
			return true;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Double:
			{
				number = (double)value;
				if (number != 0)
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
				return flag;
			}
			case TypeCode.String:
			{
				return FormulaError.const_8;
			}
			case TypeCode.DateTime:
			{
				// Dates leave the switch and are negated through their serial number: only serial
				// 0 counts as false.
				break;
			}
			case TypeCode.Boolean:
			{
				flag = (bool)value;
				if (!flag)
				{
					return true;
				}
				return false;
			}
			default:
			{
				return FormulaError.const_8;
			}
		}
		if (DateConverter.smethod_15((DateTime)value, workbook.Options().method_1()) == 0.0)
		{
			return true;
		}
		return false;
	}
	internal static object PowerValues(Workbook2 workbook, object left, object right)
	{
		double baseNumber;
		double exponent;
		left = ValueConverter.smethod_31(left, workbook.Options().method_1());
		if (left is FormulaError)
		{
			return left;
		}
		right = ValueConverter.smethod_31(right, workbook.Options().method_1());
		if (right is FormulaError)
		{
			return right;
		}
		baseNumber = (double)left;
		exponent = (double)right;
		// A zero base with a negative exponent gives const_0, and 0^0 gives const_5.
		if (Math.Abs(baseNumber) < double.Epsilon)
		{
			if ((double)right < 0)
			{
				return FormulaError.const_0;
			}
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return FormulaError.const_5;
			}
		}
		double root = 0.0;
		if (baseNumber < 0)
		{
			if (Math.Abs(exponent) < double.Epsilon)
			{
				return 1.0;
			}
			// A negative base with a fractional exponent is allowed only when 1/exponent is near
			// an odd whole number. For -8 ^ (1/3), 1/exponent is 3, so the result is -Pow(8, 1/3)
			// = -2. Exponent 0.5 gives 2, which is even, so const_5 is returned.
			if (Math.Abs(exponent) < 1)
			{
				if (ArithmeticHelper.AlmostEquals(1 / exponent, Math.Round(1 / exponent)) && Math.Round(1 / exponent) % 2 != 0)
				{
					root = -Math.Pow(-baseNumber, exponent);
					if (double.IsNaN(root))
					{
						return FormulaError.const_5;
					}
					return root;
				}
				return FormulaError.const_5;
			}
		}
		// Other cases, such as (-8)^1.5, go to Math.Pow. A NaN result from it maps to const_5.
		double result = Math.Pow((double)left, (double)right);
		if (double.IsNaN(result))
		{
			return FormulaError.const_5;
		}
		return result;
	}
	internal static object TruncateValue(object value, object digitsValue, Workbook2 workbook)
	{
		int digits;
		int length;
		double factor;
		value = ValueConverter.smethod_31(value, workbook.Options().method_1());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digitsValue = ValueConverter.smethod_31(digitsValue, workbook.Options().method_1());
		if (digitsValue is double)
		{
			digits = (int)NumberConverter.smethod_1(digitsValue);
			// Digit counts below -308 give const_5.
			if (digits >= -308)
			{
				factor = Math.Pow(10, (double)digits);
				number *= factor;
				// When the scaled value fits in int, it is rounded to 15 significant digits to
				// drop float noise before cutting. With 1.23456 and digits 2, the scaled value is
				// 123.456 with length 3, so it is rounded to 12 places, floored to 123, and gives
				// 1.23.
				if (number < 2147483647 && number > -2147483648)
				{
					length = ((int)number).ToString().Length;
					if (length < ArithmeticHelper.MaxSignificantDigits)
					{
						number = Math.Round(number, ArithmeticHelper.MaxSignificantDigits - length);
					}
				}
				// Floor for positive and Ceiling for negative cuts toward zero.
				if (number > 0)
				{
					return Math.Floor(number) / factor;
				}
				return Math.Ceiling(number) / factor;
			}
			return FormulaError.const_5;
		}
		return digitsValue;
	}
	internal static object RoundValue(object value, object digitsValue, Workbook2 workbook)
	{
		int digits;
		// A non-double value or digit count is returned unchanged, and so passes on conversion
		// errors.
		value = ValueConverter.smethod_31(value, workbook.Options().method_1());
		if (value is double)
		{
			digitsValue = ValueConverter.smethod_31(digitsValue, workbook.Options().method_1());
			if (!(digitsValue is double))
			{
				return digitsValue;
			}
			digits = (int)NumberConverter.smethod_1(digitsValue);
			return ArithmeticHelper.RoundToDigits((double)value, digits);
		}
		return value;
	}
	internal static object CeilingValue(object value, object digitsValue, Workbook2 workbook)
	{
		int digits;
		int length;
		double factor;
		value = ValueConverter.smethod_31(value, workbook.Options().method_1());
		if (!(value is double))
		{
			return value;
		}
		double number = (double)value;
		digitsValue = ValueConverter.smethod_31(digitsValue, workbook.Options().method_1());
		if (digitsValue is double)
		{
			digits = (int)NumberConverter.smethod_1(digitsValue);
			if (digits >= -308)
			{
				factor = Math.Pow(10, (double)digits);
				number *= factor;
				if (number < 2147483647 && number > -2147483648)
				{
					length = ((int)number).ToString().Length;
					if (length < ArithmeticHelper.MaxSignificantDigits)
					{
						number = Math.Round(number, ArithmeticHelper.MaxSignificantDigits - length);
					}
				}
				// This mirrors TruncateValue but moves away from zero. For 1.231 with digits 2,
				// the scaled value 123.1 rises to 124, giving 1.24.
				if (number > 0)
				{
					return Math.Ceiling(number) / factor;
				}
				return Math.Floor(number) / factor;
			}
			return FormulaError.const_5;
		}
		return digitsValue;
	}

	//Fields
	internal const int MaxSignificantDigits = 0xf;
	/// <summary>
	/// Entry i holds 10^-i for i from 0 to 30. AlmostEquals indexes it by its digit count and uses
	/// Math.Pow past the end.
	/// </summary>
	internal static double[] DecimalPowers = new double[] { 1.0, 0.1, 0.01, 0.001, 0.0001, 1E-05, 1E-06, 1E-07, 1E-08, 1E-09, 1E-10, 1E-11, 1E-12, 1E-13, 1E-14, 1E-15, 1E-16, 1E-17, 1E-18, 1E-19, 1E-20, 1E-21, 1E-22, 1E-23, 1E-24, 1E-25, 1E-26, 1E-27, 1E-28, 1E-29, 1E-30 };

}
