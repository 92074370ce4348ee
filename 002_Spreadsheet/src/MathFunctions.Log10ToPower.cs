/*
 * Evaluates spreadsheet math functions, each taking a list of argument values and returning either
 * a double or a FormulaException that stands for a formula error. Every method first checks the
 * argument count, then turns each argument into a number through
 * FormulaValueConverter.ConvertToNumberOrError and passes any error it gets straight back to the
 * caller. The calculation comes next, and a NaN or infinite result is turned into an ErrNum error.
 * The methods share no state, so they can be called in any order.
 */
using System;
using System.Collections;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
    /// <summary>
    /// Returns the base-10 logarithm of a single argument. Zero gives negative infinity and a
    /// negative number gives NaN from Math.Log10, and the check below maps both to ErrNum.
    /// </summary>
    private object Log10(ArrayList args, bool flag)
    {
        // A wrong argument count is returned as a CellValue error value rather than thrown, the
        // same as in every method here.
        if (args.Count != 1)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        // The converter gives back either a number or a FormulaException, and the error is
        // returned unchanged so the caller sees its original kind.
        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }

        double number = Convert.ToDouble(value);
        double result = Math.Log10(number);
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }

    /// <summary>
    /// Computes a floored remainder, so the result takes the sign of the divisor.
    /// </summary>
    private object Mod3(ArrayList args, bool flag)
    {
        if (args.Count != 2)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        // Both arguments are converted before either is checked, so when both fail the first
        // argument's error wins.
        object first = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        object second = FormulaValueConverter.ConvertToNumberOrError(args[1]);
        if (first is FormulaException)
        {
            return first;
        }
        if (second is FormulaException)
        {
            return second;
        }

        double number = Convert.ToDouble(first);
        double divisor = Convert.ToDouble(second);
        // Zero is tested before dividing so the caller gets a Zero error instead of a NaN from the
        // division.
        if (divisor == 0d)
        {
            return new FormulaException(FormulaErrorType.Zero, "");
        }

        // Example: number -7, divisor 3 gives -7/3 = -2.33, floored to -3, and -7 - (-9) = 2.
        double result = number - Math.Floor(number / divisor) * divisor;
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }

    /// <summary>
    /// Scales number to a multiple of the second argument by rounding the quotient with
    /// RoundHalfAwayFromZero and multiplying the multiple back in.
    /// </summary>
    private object Log2(ArrayList args, bool flag)
    {
        if (args.Count != 2)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        object first = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        object second = FormulaValueConverter.ConvertToNumberOrError(args[1]);
        if (first is FormulaException)
        {
            return first;
        }
        if (second is FormulaException)
        {
            return second;
        }

        double number = Convert.ToDouble(first);
        double multiple = Convert.ToDouble(second);
        // A zero in either argument returns 0 at once, which also keeps the division below from
        // dividing by zero.
        if (number == 0d || multiple == 0d)
        {
            return 0d;
        }
        // Arguments with opposite signs are rejected, while two negatives go on like two
        // positives.
        if (number > 0d && multiple < 0d)
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        if (number < 0d && multiple > 0d)
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }

        double result = multiple * RoundHalfAwayFromZero(number / multiple);
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }

    /// <summary>
    /// Needs at least one argument. Array arguments are walked one level deep, and every value,
    /// scalar or element, must be at least 1. The result is RaiseToIntegerPower(sum, sum) divided
    /// by the product of RaiseToIntegerPower(value, value) over all values.
    /// </summary>
    private object SumSquares(ArrayList args, bool flag)
    {
        if (args.Count == 0)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        double sum = 0d;
        double product = 1d;
        foreach (object item in args)
        {
            if (item is Array)
            {
                foreach (object element in (Array)item)
                {
                    object value = FormulaValueConverter.ConvertToNumberOrError(element);
                    if (value is FormulaException)
                    {
                        return value;
                    }

                    double number = Convert.ToDouble(value);
                    // Zero, negatives and fractions below 1 stop the whole calculation with
                    // ErrNum.
                    if (number < 1d)
                    {
                        return new FormulaException(FormulaErrorType.ErrNum, "");
                    }

                    sum += number;
                    // Any exception thrown while raising or multiplying becomes ErrNum instead of
                    // escaping the formula.
                    try
                    {
                        product *= FormulaValueConverter.RaiseToIntegerPower(number, number);
                        // The product is checked after each factor, so an overflow ends the loop
                        // at the value that caused it.
                        if (double.IsNaN(product) || double.IsInfinity(product))
                        {
                            return new FormulaException(FormulaErrorType.ErrNum, "");
                        }
                    }
                    catch
                    {
                        return new FormulaException(FormulaErrorType.ErrNum, "");
                    }
                }
            }
            else
            {
                // A scalar argument gets the same conversion, range check and accumulation as an
                // array element.
                object value = FormulaValueConverter.ConvertToNumberOrError(item);
                if (value is FormulaException)
                {
                    return value;
                }

                double number = Convert.ToDouble(value);
                if (number < 1d)
                {
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                }

                sum += number;
                try
                {
                    product *= FormulaValueConverter.RaiseToIntegerPower(number, number);
                    if (double.IsNaN(product) || double.IsInfinity(product))
                    {
                        return new FormulaException(FormulaErrorType.ErrNum, "");
                    }
                }
                catch
                {
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                }
            }
        }

        double result = FormulaValueConverter.RaiseToIntegerPower(sum, sum) / product;
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }

    /// <summary>
    /// Rounds the magnitude up to the next odd whole number and then restores the sign. For
    /// example, 2.5 becomes 3, -2 becomes -3 and 0 becomes 1.
    /// </summary>
    private object Even2(ArrayList args, bool flag)
    {
        if (args.Count != 1)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }

        double number = Convert.ToDouble(value);
        // The sign is saved before Abs, and zero counts as positive, so 0 comes out as 1 and not
        // -1.
        bool isPositive = number >= 0d;
        double result = Math.Ceiling(Math.Abs(number));
        // After Ceiling the value is whole, so a half that equals its own floor marks an even
        // number, and that number is moved up by one.
        if (result / 2d == Math.Floor(result / 2d))
        {
            result++;
        }
        if (!isPositive)
        {
            result = -result;
        }

        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }

    private object Pi(ArrayList args, bool flag)
    {
        if (args.Count != 0)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }
        return Math.PI;
    }

    /// <summary>
    /// Raises the first argument to the power of the second. A negative base with a fractional
    /// power gives NaN, and overflow or zero raised to a negative power gives infinity, so both
    /// become ErrNum.
    /// </summary>
    private object Power2(ArrayList args, bool flag)
    {
        if (args.Count != 2)
        {
            return new FormulaException(FormulaErrorType.CellValue, "");
        }

        object first = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        object second = FormulaValueConverter.ConvertToNumberOrError(args[1]);
        if (first is FormulaException)
        {
            return first;
        }
        if (second is FormulaException)
        {
            return second;
        }

        double number = Convert.ToDouble(first);
        double power = Convert.ToDouble(second);
        double result = Math.Pow(number, power);
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(FormulaErrorType.ErrNum, "");
        }
        return result;
    }
}
