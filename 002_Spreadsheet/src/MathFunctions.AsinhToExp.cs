internal partial class MathFunctions
{
	/// <summary>
	/// Returns the inverse hyperbolic sine of its one argument as a double. Otherwise it returns a
	/// FormulaException: CellValue when the argument count is not exactly one, the converter's own
	/// error object unchanged, or ErrNum when the computed value is NaN or infinite.
	/// </summary>
	private object Asinh(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 19));
		}
		object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
		if (!(value is FormulaException))
		{
			double number = System.Convert.ToDouble(value);
			// Uses the closed form ln(x + sqrt(x*x + 1)); for x = 0 this is ln(1) = 0. When |x| is
			// large enough for x*x to overflow (around 1.3e154), the square root becomes infinite,
			// the log is infinite too, and the ErrNum return below is taken.
			double result = System.Math.Log(number + System.Math.Sqrt(number * number + 1.0));
			if (!double.IsNaN(result))
			{
				if (!double.IsInfinity(result))
				{
					return result;
				}
			}
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 19));
		}
		return value;
	}

	/// <summary>
	/// Follows the same shape as Asinh: one argument, with a converter error returned first, then
	/// Math.Atan. Arctangent of any finite number lies strictly between -pi/2 and pi/2, so the
	/// ErrNum branch is reached only when the converted value is NaN.
	/// </summary>
	private object Atan(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 19));
		}
		object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
		if (value is FormulaException)
		{
			return value;
		}
		double number = System.Convert.ToDouble(value);
		double result = System.Math.Atan(number);
		if (!double.IsNaN(result))
		{
			if (!double.IsInfinity(result))
			{
				return result;
			}
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 19));
	}

	/// <summary>
	/// Converts both arguments before checking either one, so when both fail the first argument's
	/// error is the one returned.
	/// </summary>
	private object Atan2(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 2)
		{
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (!(first is FormulaException))
			{
				if (!(second is FormulaException))
				{
					// The arguments go to Math.Atan2 in reverse order, the second as y and the
					// first as x. So (1, 0) gives Atan2(0, 1) = 0, and (0, 1) gives Atan2(1, 0) =
					// pi/2.
					double result = System.Math.Atan2(System.Convert.ToDouble(second), System.Convert.ToDouble(first));
					if (!double.IsNaN(result))
					{
						if (!double.IsInfinity(result))
						{
							return result;
						}
					}
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 10));
				}
				return second;
			}
			return first;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 10));
	}

	/// <summary>
	/// Computes the inverse hyperbolic tangent of a single argument; any other argument count gives
	/// a CellValue error.
	/// </summary>
	private object Atanh(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count != 1)
		{
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 18));
		}
		object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
		if (!(value is FormulaException))
		{
			double number = System.Convert.ToDouble(value);
			// Example: x = 0.5 gives ln(1.5 / 0.5) / 2 = ln(3) / 2, about 0.549. At x = 1 the
			// quotient divides by zero and is infinite, and at x = -1 it is ln(0) = -infinity. For
			// |x| > 1 the quotient is negative, so the log is NaN. All of these fall through to
			// the ErrNum return.
			double result = System.Math.Log((1.0 + number) / (1.0 - number)) / 2.0;
			if (!double.IsNaN(result))
			{
				if (!double.IsInfinity(result))
				{
					return result;
				}
			}
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 18));
		}
		return value;
	}

	/// <summary>
	/// Rounds the first argument to a multiple of the second, which is the significance. The two
	/// must share a sign unless one of them is zero. Any argument count other than two gives
	/// CellValue, and a conversion error of the first argument takes precedence over one of the
	/// second.
	/// </summary>
	private object Ceiling(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 2)
		{
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (!(first is FormulaException))
			{
				if (!(second is FormulaException))
				{
					double number = System.Convert.ToDouble(first);
					double significance = System.Convert.ToDouble(second);
					// A zero number or a zero significance short-circuits to the boxed int 0
					// rather than a double. This also keeps the division below from ever dividing
					// by zero.
					if (number == 0.0)
					{
						return 0;
					}
					if (significance == 0.0)
					{
						return 0;
					}
					// Mixed signs are rejected with ErrNum, whether a positive significance meets
					// a negative number or a negative significance meets a positive number. When
					// both are negative, the code goes on to the rounding step.
					if (significance > 0.0)
					{
						if (number < 0.0)
						{
							return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 4));
						}
					}
					else if (number > 0.0)
					{
						return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 4));
					}
					// Examples: (2.5, 1) gives Ceiling(2.5) * 1 = 3, and (-2.5, -2) gives
					// Ceiling(1.25) * -2 = -4. With both arguments negative, the result therefore
					// moves away from zero.
					double result = System.Math.Ceiling(number / significance) * significance;
					if (double.IsNaN(result))
					{
						return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 4));
					}
					if (double.IsInfinity(result))
					{
						return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 4));
					}
					return result;
				}
				return second;
			}
			return first;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 4));
	}

	private object Mod(System.Collections.ArrayList arguments, bool arrayContext)
	{
		// Exactly two arguments are required; any other count yields CellValue. Both are converted
		// before either is checked, so the first argument's error wins when both fail.
		if (arguments.Count == 2)
		{
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (!(first is FormulaException))
			{
				if (!(second is FormulaException))
				{
					double number = System.Convert.ToDouble(first);
					double divisor = System.Convert.ToDouble(second);
					if (divisor >= 0.0)
					{
						if (number >= 0.0)
						{
							if (number < divisor)
							{
								return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
							}
							double result = FormulaValueConverter.RaiseToIntegerPower(number, divisor) / FormulaValueConverter.RaiseToIntegerPower(divisor, divisor);
							if (double.IsNaN(result))
							{
								return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
							}
							if (double.IsInfinity(result))
							{
								return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
							}
							return result;
						}
					}
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
				}
				return second;
			}
			return first;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
	}

	/// <summary>
	/// Treats its one argument as radians. For finite input Math.Cos stays within -1 to 1, so
	/// ErrNum comes back only when the converted value is not finite.
	/// </summary>
	private object Cos(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 1)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (!(value is FormulaException))
			{
				double number = System.Convert.ToDouble(value);
				double result = System.Math.Cos(number);
				if (!double.IsNaN(result))
				{
					if (!double.IsInfinity(result))
					{
						return result;
					}
				}
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
	}

	/// <summary>
	/// Cosh grows exponentially, so for |x| above roughly 710 Math.Cosh overflows to infinity and
	/// the ErrNum return is taken instead of a number.
	/// </summary>
	private object Cosh(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 1)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (!(value is FormulaException))
			{
				double number = System.Convert.ToDouble(value);
				double result = System.Math.Cosh(number);
				if (!double.IsNaN(result))
				{
					if (!double.IsInfinity(result))
					{
						return result;
					}
				}
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 16));
	}

	/// <summary>
	/// Counts the elements of an array that satisfy a criterion and returns the count as an int.
	/// Any argument count other than two, or a first argument that is not an array, ends at the
	/// CellValue error below.
	/// </summary>
	private object CountIf(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 2)
		{
			int count = 0;
			// The first argument must already be a System.Array; a single non-array value falls
			// through to the CellValue return.
			System.Array array = arguments[0] as System.Array;
			if (array != null)
			{
				object criteria = arguments[1];
				string text;
				object operand;
				// ExtractReferenceParts splits the criterion into a text part and an operand. When
				// the text part comes back null, the method returns 0 without scanning the array.
				FormulaValueConverter.ExtractReferenceParts(criteria, out text, out operand);
				if (text == null)
				{
					return count;
				}
				// The enumerator walks every element of the array whatever its rank, and each
				// element is tested by EvaluateComparison with the same text and operand. The
				// enumerator is disposed in finally when it is disposable, as a foreach loop would
				// do.
				System.Collections.IEnumerator enumerator = array.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						object current = enumerator.Current;
						if (FormulaValueConverter.EvaluateComparison(text, current, operand))
						{
							count++;
						}
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				return count;
			}
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 12));
	}

	/// <summary>
	/// Converts one radian value to degrees. The argument count and conversion errors are handled
	/// the same way as in the trigonometric functions above.
	/// </summary>
	private object Degrees(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 1)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (!(value is FormulaException))
			{
				double radians = System.Convert.ToDouble(value);
				// Dividing by pi/2 and multiplying by 90 equals multiplying by 180/pi. So pi gives
				// 2 * 90 = 180, and pi/2 gives 90.
				double result = radians / (System.Math.PI / 2.0) * 90.0;
				if (!double.IsNaN(result))
				{
					if (!double.IsInfinity(result))
					{
						return result;
					}
				}
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 7));
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 7));
	}

	/// <summary>
	/// Rounds one number away from zero to the nearest even integer.
	/// </summary>
	private object Even(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 1)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (!(value is FormulaException))
			{
				double number = System.Convert.ToDouble(value);
				// The sign is recorded before the absolute value is taken, so the rounding below
				// always works on a non-negative magnitude. The sign is restored afterwards, which
				// makes negative inputs round toward more negative values.
				bool isPositive = number >= 0.0;
				double magnitude = System.Math.Ceiling(System.Math.Abs(number));
				// An odd magnitude fails the half-equals-floor test and is bumped by one. For
				// example, 3 gives 4; -1.5 has magnitude Ceiling(1.5) = 2, which is already even,
				// so the result is -2; and 0 stays 0.
				if (magnitude / 2.0 != System.Math.Floor(magnitude / 2.0))
				{
					magnitude += 1.0;
				}
				double result = isPositive ? magnitude : (0.0 - magnitude);
				if (double.IsNaN(result))
				{
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 1));
				}
				if (double.IsInfinity(result))
				{
					return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 1));
				}
				return result;
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 1));
	}

	/// <summary>
	/// Math.Exp overflows to infinity for arguments above about 709.78, and that case returns
	/// ErrNum. Large negative arguments underflow to 0, which is returned as an ordinary result.
	/// </summary>
	private object Exp(System.Collections.ArrayList arguments, bool arrayContext)
	{
		if (arguments.Count == 1)
		{
			object value = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (!(value is FormulaException))
			{
				double number = System.Convert.ToDouble(value);
				double result = System.Math.Exp(number);
				if (!double.IsNaN(result))
				{
					if (!double.IsInfinity(result))
					{
						return result;
					}
				}
				return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 2));
			}
			return value;
		}
		return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.DecryptString("某櫜祃桓灊۔狑欘ꎘ踶哞徰㻳錵ᨷᜱ", 2));
	}
}
