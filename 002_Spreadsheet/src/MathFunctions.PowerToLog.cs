/*
 * Math worksheet functions that return their result or a FormulaException as a value, never
 * throwing one. Each method first checks its argument count and returns a CellValue error if it is
 * wrong. It then converts every argument with FormulaValueConverter.ConvertToNumberOrError and
 * passes any FormulaException straight back to the caller. It computes a double, or an int for Gcd
 * and Lcm, and turns a NaN or infinite result into an ErrNum error. Gcd and Lcm also flatten array
 * arguments one level, so ranges and single values can be mixed.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms.Formula.Operations;
using Spire.Spreadsheet.Forms;

internal partial class MathFunctions
{
	private object Power(ArrayList args, bool option)
	{
		// Each method passes its own key with an empty string to HeaderClickEventHandler.b to
		// build the error message; the same key is used for every error within the method.
		int errorKey = 8;
		if (args.Count != 1)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// Negative input is rejected before the call, so RaiseToIntegerPower only ever receives a
		// value of zero or more, passed as both of its arguments.
		if (num < 0.0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		double num2 = FormulaValueConverter.RaiseToIntegerPower(num, num);
		if (double.IsNaN(num2) || double.IsInfinity(num2))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num2;
	}

	private object Sqrt(ArrayList args, bool option)
	{
		int errorKey = 5;
		if (args.Count != 1)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		if (num < 0.0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		// The checked value goes to FormulaValueConverter.Factorial, and its result is returned
		// unchanged unless it is NaN or infinite.
		double num2 = FormulaValueConverter.Factorial(num);
		if (double.IsNaN(num2) || double.IsInfinity(num2))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num2;
	}

	private object Mod2(ArrayList args, bool option)
	{
		int errorKey = 3;
		if (args.Count != 2)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		// Both arguments are converted before either is checked, so when both fail, the first
		// argument's error is the one returned.
		object obj2 = FormulaValueConverter.ConvertToNumberOrError(args[1]);
		if (obj is FormulaException)
		{
			return obj;
		}
		if (obj2 is FormulaException)
		{
			return obj2;
		}
		double num = Convert.ToDouble(obj);
		double num2 = Convert.ToDouble(obj2);
		if (num == 0.0 || num2 == 0.0)
		{
			// A zero in either argument returns the int 0, not a double, and this happens before
			// the sign checks.
			return 0;
		}
		// Arguments of opposite sign give ErrNum, so the computation below only sees matching
		// signs.
		if (num > 0.0)
		{
			if (num2 < 0.0)
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
			}
		}
		else if (num < 0.0 && num2 > 0.0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		// Example: 7 and 2 give Math.Floor(3.5) = 3 and a result of 6. For -7 and -2 the quotient
		// is also 3, so the result is -6.
		double quotient = Math.Floor(num / num2);
		double num3 = num2 * quotient;
		if (double.IsNaN(num3) || double.IsInfinity(num3))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num3;
	}

	private object Gcd(ArrayList args, bool option)
	{
		int errorKey = 17;
		if (args.Count == 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		ArrayList arrayList = new ArrayList();
		// Array arguments are flattened one level. Convert.ToInt32 rounds a double to the nearest
		// integer, with ties going to the even one, so 2.5 becomes 2.
		foreach (object arg in args)
		{
			if (arg is Array)
			{
				foreach (object item in (Array)arg)
				{
					object value = FormulaValueConverter.ConvertToNumberOrError(item);
					if (value is FormulaException)
					{
						return value;
					}
					arrayList.Add(Convert.ToInt32(value));
				}
			}
			else
			{
				object value = FormulaValueConverter.ConvertToNumberOrError(arg);
				if (value is FormulaException)
				{
					return value;
				}
				arrayList.Add(Convert.ToInt32(value));
			}
		}
		// This catches calls whose only arguments are empty arrays, which pass the count check
		// above.
		if (arrayList.Count == 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		int first = (int)arrayList[0];
		// A zero first value is allowed here, unlike in Lcm, and becomes the starting value of the
		// fold.
		if (first < 0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		int result = first;
		for (int i = 1; i < arrayList.Count; i++)
		{
			int current = (int)arrayList[i];
			if (current < 0)
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
			}
			// Values are folded pairwise from left to right. For 12, 18, 8, the loop calls
			// GreatestCommonDivisor(12, 18) and then combines that result with 8.
			result = GreatestCommonDivisor(result, current);
		}
		return result;
	}

	private object Int(ArrayList args, bool option)
	{
		int errorKey = 18;
		if (args.Count != 1)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// Math.Floor rounds toward negative infinity, so -2.5 gives -3, not -2.
		double num2 = Math.Floor(num);
		if (double.IsNaN(num2) || double.IsInfinity(num2))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num2;
	}

	private object Lcm(ArrayList args, bool option)
	{
		int errorKey = 17;
		if (args.Count == 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		ArrayList arrayList = new ArrayList();
		foreach (object arg in args)
		{
			if (arg is Array)
			{
				foreach (object item in (Array)arg)
				{
					object value = FormulaValueConverter.ConvertToNumberOrError(item);
					if (value is FormulaException)
					{
						return value;
					}
					arrayList.Add(Convert.ToInt32(value));
				}
			}
			else
			{
				object value = FormulaValueConverter.ConvertToNumberOrError(arg);
				if (value is FormulaException)
				{
					return value;
				}
				arrayList.Add(Convert.ToInt32(value));
			}
		}
		if (arrayList.Count == 0)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		int first = (int)arrayList[0];
		if (first < 0)
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		// Any zero in the list makes the result 0 at once, so a negative value that comes after it
		// is never checked.
		if (first == 0)
		{
			return 0;
		}
		int result = first;
		for (int i = 1; i < arrayList.Count; i++)
		{
			int current = (int)arrayList[i];
			if (current < 0)
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
			}
			if (current == 0)
			{
				return 0;
			}
			int divisor = GreatestCommonDivisor(result, current);
			// Example: for 4 and 6, a divisor of 2 gives 24 / 2 = 12. The product is computed
			// before the division.
			result = result * current / divisor;
		}
		return result;
	}

	private object Ln(ArrayList args, bool option)
	{
		int errorKey = 18;
		if (args.Count != 1)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// Math.Log gives negative infinity for 0 and NaN for negative input, and the check below
		// turns both into ErrNum.
		double num2 = Math.Log(num);
		if (double.IsNaN(num2) || double.IsInfinity(num2))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num2;
	}

	private object Log(ArrayList args, bool option)
	{
		int errorKey = 12;
		if (args.Count == 0 || args.Count > 2)
		{
			return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorKey));
		}
		object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
		if (obj is FormulaException)
		{
			return obj;
		}
		double num = Convert.ToDouble(obj);
		// The base defaults to 10 when only one argument is given.
		double num2 = 10.0;
		if (args.Count == 2)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(args[1]);
			if (value is FormulaException)
			{
				return value;
			}
			num2 = Convert.ToDouble(value);
		}
		// Math.Log with two arguments returns NaN for a base of 1 or a base of zero or less, so
		// those cases end as ErrNum.
		double num3 = Math.Log(num, num2);
		if (double.IsNaN(num3) || double.IsInfinity(num3))
		{
			return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", errorKey));
		}
		return num3;
	}
}
