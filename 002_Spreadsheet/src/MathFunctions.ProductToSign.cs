/*
 * Implements the spreadsheet functions PRODUCT, DIVIDE, RADIANS, RAND, RANDBETWEEN, ROUND,
 * ROUNDDOWN, ROUNDUP, SERIESSUM and SIGN as private handlers that take the evaluated arguments in
 * an ArrayList and return either a result value or a FormulaException. Most handlers first check
 * the argument count, then convert each argument with FormulaValueConverter.ConvertToNumberOrError
 * and pass the first error they find straight back. NaN or infinite results become ErrNum errors.
 * RAND and RANDBETWEEN draw from the shared random field, and the rounding handlers rely on the
 * class's Truncate, RoundHalfAwayFromZero and RoundAwayFromZero helpers.
 */
using System;
using System.Collections;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
		/// <summary>
		/// Array arguments are flattened one level, so a range and loose values count alike. Values
		/// of a type other than Number or Other are skipped. For example, 2 and {3, text} give 6 if
		/// the text does not convert to Number.
		/// </summary>
		private object Product(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count == 0)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("⽋櫰橲橳橲", 19));
			}
			double product = 1d;
			int count = 0;
			foreach (object argument in arguments)
			{
				double value;
				DataType dataType;
				if (argument is Array)
				{
					foreach (object element in (Array)argument)
					{
						FormulaValueConverter.GetDataTypeAndValue(element, out dataType, out value);
						// An element of type Other is returned unchanged as the whole result,
						// which stops the product at the first such value.
						if (dataType == DataType.Other)
						{
							return element;
						}
						if (dataType == DataType.Number)
						{
							product *= value;
							count++;
						}
					}
				}
				else
				{
					FormulaValueConverter.GetDataTypeAndValue(argument, out dataType, out value);
					if (dataType == DataType.Other)
					{
						return argument;
					}
					if (dataType == DataType.Number)
					{
						product *= value;
						count++;
					}
				}
			}
			if (double.IsNaN(product))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("橘橝橝橻樃橨橩", 19));
			}
			if (double.IsInfinity(product))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("橘橝橝橻樃橨橩", 19));
			}
			// When nothing numeric was multiplied, the result is 0 rather than the starting value
			// of 1.
			if (count <= 0)
			{
				return 0d;
			}
			return product;
		}

		private object Divide(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 2)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("\u0cf0\u0cf3\u0cf2\u0cf0\u0cfc\u0cf3\u0cff\u0cec", 0));
			}
			// Both arguments are converted before either is checked. When both are errors, the
			// first argument's error wins.
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (first is FormulaException)
			{
				return first;
			}
			if (second is FormulaException)
			{
				return second;
			}
			double numerator = System.Convert.ToDouble(first);
			double denominator = System.Convert.ToDouble(second);
			// A zero denominator is caught here and returned as a Zero error, so the division
			// below never sees it.
			if (denominator == 0.0)
			{
				return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("\0\u0cfb\u0cf2\u0cf2\u0cf0\u0cf9\u0cfa", 0));
			}
			// The quotient is passed through Truncate before it is returned, so the result is
			// whatever that helper makes of it, not the raw quotient.
			double result = this.Truncate(numerator / denominator);
			if (double.IsNaN(result) || double.IsInfinity(result))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("\u0cf0\u0cf3\u0cf2\u0cf0\u0cfc\u0cf3\u0cff\u0cec", 0));
			}
			return result;
		}

		private object Radians(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 1)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("王犽犿璽犽獷犰犯犸散狢狷璽", 6));
			}
			object argument = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			if (argument is FormulaException)
			{
				return argument;
			}
			// This multiplies by pi over 180, so 180 becomes pi and 90 becomes about 1.5708. Only
			// an infinite input can overflow to infinity here.
			double radians = System.Convert.ToDouble(argument) * 3.1415926535897931 / 180.0;
			if (double.IsNaN(radians))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("王犽犿璽犽獷犰犯犸散狢狷璽", 6));
			}
			if (double.IsInfinity(radians))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("王犽犿璽犽獷犰犯犸散狢狷璽", 6));
			}
			return radians;
		}

		private object Rand(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 0)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("㠰㡳㡵㡴㡣㡲㡵㡲㡳", 6));
			}
			// The shared random field gives a value in [0, 1). Each call advances the same
			// generator.
			return this.random.NextDouble();
		}

		private object RandBetween(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 2)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("兮兯兪冊冊冉兺兯兽兤", 8));
			}
			else
			{
				object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
				object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
				if (first is FormulaException)
				{
					return first;
				}
				if (second is FormulaException)
				{
					return second;
				}
				// Convert.ToInt32 rounds fractional bounds to the nearest integer, so 1.5 becomes
				// 2, and it throws for values outside the int range.
				int minValue = System.Convert.ToInt32(first);
				int maxValue = System.Convert.ToInt32(second);
				if (minValue > maxValue)
				{
					return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("吽台兯兾凐兤凉凕凐兰兲凍入兯凐克凈冂兲", 8));
				}
				// Random.Next has an exclusive upper bound, so the bound is raised by one to make
				// maxValue reachable. At int.MaxValue that increment would overflow, so the
				// unraised bound is used instead.
				if (maxValue == int.MaxValue)
				{
					return this.random.Next(minValue, maxValue);
				}
				return this.random.Next(minValue, maxValue + 1);
			}
		}

		private object Round(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 2)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("吽台兯兾凐兤凉凕凐兰兲凍入兯凐克凈冂兲", 13));
			}
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (first is FormulaException)
			{
				return first;
			}
			if (second is FormulaException)
			{
				return second;
			}
			double value = System.Convert.ToDouble(first);
			int digits = System.Convert.ToInt32(second);
			// The factor is 10 to the power of digits. A negative digits value gives a fraction,
			// so rounding acts left of the decimal point.
			double factor = System.Math.Pow(10.0, digits);
			// With value 1.2345 and digits 2, the value is scaled to 123.45, rounded by
			// RoundHalfAwayFromZero, and divided by 100 to move the point back.
			double result = this.RoundHalfAwayFromZero(value * factor) / factor;
			if (double.IsNaN(result))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("吾介几找凉凐凍凌凍凍冦冢决冥凈凉凅凍凈冂兲", 13));
			}
			if (double.IsInfinity(result))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("吾介几找凉凐凍凌凍凍冦冢决冥凈凉凅凍凈冂兲", 13));
			}
			return result;
		}

		private object RoundDown(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 2)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("獿狺狼狹狽猺狼狽狺狥", 11));
			}
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			if (!(first is FormulaException))
			{
				if (!(second is FormulaException))
				{
					double value = System.Convert.ToDouble(first);
					int digits = System.Convert.ToInt32(second);
					double factor = System.Math.Pow(10.0, digits);
					// This uses the same scale-and-restore pattern as Round, with Truncate in
					// place of half-away rounding. For example, 3.789 with digits 1 scales to
					// 37.89 before truncation.
					double result = this.Truncate(value * factor) / factor;
					if (double.IsNaN(result))
					{
						return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("獷猺猾猴猾狸猹猻犳狿狸狽猹猺猥狺狼狹狽猹", 11));
					}
					if (double.IsInfinity(result))
					{
						return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("獷猺猾猴猾狸猹猻犳狿狸狽猹猺猥狺狼狹狽猹", 11));
					}
					return result;
				}
				return second;
			}
			return first;
		}

		private object RoundUp(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 2)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("炩炠炭炦炰炯炠炥炤炢炣", 1));
			}
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			// The error checks are nested, and the first argument's error is returned before the
			// second's, the same order as in Round.
			if (!(first is FormulaException))
			{
				if (!(second is FormulaException))
				{
					double value = System.Convert.ToDouble(first);
					int digits = System.Convert.ToInt32(second);
					double factor = System.Math.Pow(10.0, digits);
					// RoundAwayFromZero is applied to the scaled value. For example, 2.341 with
					// digits 2 is 234.1 before that helper moves it away from zero.
					double result = this.RoundAwayFromZero(value * factor) / factor;
					if (double.IsNaN(result))
					{
						return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("炨炥炦炩炦炱炦炣炡炧炏炁炐炁炇炅炣", 1));
					}
					if (double.IsInfinity(result))
					{
						return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("炨炥炦炩炦炱炦炣炡炧炏炁炐炁炇炅炣", 1));
					}
					return result;
				}
				return second;
			}
			return first;
		}

		private object SeriesSum(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			// The arguments are x, the initial power, the step and the coefficient array. The
			// first three are converted as scalars, while the fourth is taken as it is.
			if (arguments.Count != 4)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("簯羰羱羲羳羠羲羱羲羲", 17));
			}
			object first = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
			object second = FormulaValueConverter.ConvertToNumberOrError(arguments[1]);
			object third = FormulaValueConverter.ConvertToNumberOrError(arguments[2]);
			if (first is FormulaException)
			{
				return first;
			}
			if (second is FormulaException)
			{
				return second;
			}
			if (third is FormulaException)
			{
				return third;
			}
			double x = System.Convert.ToDouble(first);
			double initialPower = System.Convert.ToDouble(second);
			double step = System.Convert.ToDouble(third);
			Array coefficients;
			try
			{
				// The fourth argument must already be an Array. Any other value makes the cast
				// throw, and the catch turns that into a CellValue error.
				coefficients = (Array)arguments[3];
			}
			catch
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("簭簪簪簯簪筦簭簻簲簵簲簪簪簻簰簾簭簻簰簵簻簪簩簩簬簵簛簻簪", 17));
			}
			double index = 0.0;
			double sum = 0.0;
			// The term for coefficient i is coefficient times x to the power initialPower + i *
			// step. With x = 2, initialPower 1, step 1 and coefficients {1, 1}, the sum is 2 + 4 =
			// 6.
			foreach (object coefficientArgument in coefficients)
			{
				object coefficient = FormulaValueConverter.ConvertToNumberOrError(coefficientArgument);
				if (!(coefficient is FormulaException))
				{
					double value = System.Convert.ToDouble(coefficient);
					sum += value * System.Math.Pow(x, initialPower + index * step);
					// The index advances only after a coefficient converts. The first coefficient
					// that fails to convert returns its error at once, dropping any partial sum.
					index += 1.0;
				}
				else
				{
					return coefficient;
				}
			}
			if (double.IsNaN(sum))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("簭簪簪簯簪筦簭簻簲簵簲簪簪簻簰簾簭簻簰簵簻簪簩簩簬簵簛簻簪", 17));
			}
			if (double.IsInfinity(sum))
			{
				return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("簭簪簪簯簪筦簭簻簲簵簲簪簪簻簰簾簭簻簰簵簻簪簩簩簬簵簛簻簪", 17));
			}
			return sum;
		}

		private object Sign(System.Collections.ArrayList arguments, bool isArrayFormula)
		{
			if (arguments.Count != 1)
			{
				return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("猿猬猫猩珶猫猫獤猾猫猤猷猿猬猫猩珶猫猫獤猾猫猤猷珶猾猩猪猴", 1));
			}
			else
			{
				object argument = FormulaValueConverter.ConvertToNumberOrError(arguments[0]);
				if (argument is FormulaException)
				{
					return argument;
				}
				double value = System.Convert.ToDouble(argument);
				// The result is boxed as an int, not a double, and is -1, 0 or 1 for negative,
				// zero or positive input.
				int sign = System.Math.Sign(value);
				return sign;
			}
		}
}
