/*
 * Evaluates spreadsheet functions over a list of already evaluated arguments and returns either a
 * double, a bool or a FormulaException instead of throwing. The aggregate methods flatten each
 * Array argument one level and classify every value with
 * FormulaValueConverter.GetDataTypeAndValue. They stop at the first value classified as Other and
 * return that value unchanged. The single-argument math methods convert their input with
 * ConvertToNumberOrError, pass any error through, and turn a NaN or infinite result into an ErrNum
 * exception.
 */
using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
        /// <summary>
        /// Adds only values classified as Number; other non-Other types are skipped. For example
        /// {1.5, [2, 3]} gives 6.5.
        /// </summary>
        private object Sum(System.Collections.ArrayList args, bool flag)
{
    double num = 0.0;
    foreach (object obj in args)
    {
        if (obj is Array)
        {
            foreach (object obj2 in (Array)obj)
            {
                DataType dataType;
                double num2;
                FormulaValueConverter.GetDataTypeAndValue(obj2, out dataType, out num2);
                if (dataType == DataType.Number)
                {
                    num += num2;
                }
                else if (dataType == DataType.Other)
                {
                    // The offending element itself, not a new exception, becomes the result, and
                    // later arguments are never examined.
                    return obj2;
                }
            }
        }
        else
        {
            DataType dataType;
            double num2;
            FormulaValueConverter.GetDataTypeAndValue(obj, out dataType, out num2);
            if (dataType == DataType.Number)
            {
                num += num2;
            }
            else if (dataType == DataType.Other)
            {
                return obj;
            }
        }
    }
    // Overflow is reported here rather than per step: 1e308 + 1e308 becomes Infinity and yields
    // ErrNum.
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 5));
    }
    return num;
}

        /// <summary>
        /// Divides the sum of Number values by how many there were, so skipped types lower neither
        /// the total nor the divisor: {[4, 6], 5} gives 15 / 3 = 5.
        /// </summary>
        private object Average(System.Collections.ArrayList args, bool flag)
{
    double num = 0.0;
    int num2 = 0;
    foreach (object obj in args)
    {
        if (obj is Array)
        {
            foreach (object obj2 in (Array)obj)
            {
                DataType dataType;
                double num3;
                FormulaValueConverter.GetDataTypeAndValue(obj2, out dataType, out num3);
                if (dataType == DataType.Number)
                {
                    num += num3;
                    num2++;
                }
                else if (dataType == DataType.Other)
                {
                    return obj2;
                }
            }
        }
        else
        {
            DataType dataType;
            double num3;
            FormulaValueConverter.GetDataTypeAndValue(obj, out dataType, out num3);
            if (dataType == DataType.Number)
            {
                num += num3;
                num2++;
            }
            else if (dataType == DataType.Other)
            {
                return obj;
            }
        }
    }
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));
    }
    // With no numbers at all, the division would be 0 / 0, so a Zero error is returned instead.
    if (num2 == 0)
    {
        return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", 10));
    }
    return num / (double)num2;
}

        /// <summary>
        /// Unlike Average, every element not classified as Other is counted. Booleans contribute 1
        /// or 0, so {true, 2} gives 3 / 2 = 1.5.
        /// </summary>
        private object AverageA(System.Collections.ArrayList args, bool flag)
{
    double num = 0.0;
    int num2 = 0;
    foreach (object obj in args)
    {
        if (obj is Array)
        {
            foreach (object obj2 in (Array)obj)
            {
                DataType dataType;
                double num3;
                FormulaValueConverter.GetDataTypeAndValue(obj2, out dataType, out num3);
                if (dataType == DataType.Other)
                {
                    return obj2;
                }
                if (dataType == DataType.Boolean)
                {
                    // The value is read from the original object, which is cast to bool, rather
                    // than from the converted num3.
                    if ((bool)obj2)
                    {
                        num3 = 1.0;
                    }
                    else
                    {
                        num3 = 0.0;
                    }
                }
                // For types other than Number and Boolean, whatever num3 the converter produced is
                // added and the element still counts toward the divisor.
                num += num3;
                num2++;
            }
        }
        else
        {
            DataType dataType;
            double num3;
            FormulaValueConverter.GetDataTypeAndValue(obj, out dataType, out num3);
            if (dataType == DataType.Other)
            {
                return obj;
            }
            if (dataType == DataType.Boolean)
            {
                if ((bool)obj)
                {
                    num3 = 1.0;
                }
                else
                {
                    num3 = 0.0;
                }
            }
            num += num3;
            num2++;
        }
    }
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 17));
    }
    if (num2 == 0)
    {
        return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", 17));
    }
    return num / (double)num2;
}

        private object LogicalNot(System.Collections.ArrayList args, bool flag)
{
    // Only a single boxed bool is accepted; a number such as 0 or any other count of arguments
    // gives a CellValue error.
    if (args.Count == 1)
    {
        object obj = args[0];
        if (obj is bool)
        {
            return !(bool)obj;
        }
    }
    return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 2));
}

        private object LogicalTrue(System.Collections.ArrayList args, bool flag)
{
    // Both constants take no arguments; passing any is a CellValue error rather than being
    // ignored.
    if (args.Count != 0)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 0));
    }
    return true;
}

        private object LogicalFalse(System.Collections.ArrayList args, bool flag)
{
    if (args.Count != 0)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 18));
    }
    return false;
}

        private object Abs(System.Collections.ArrayList args, bool flag)
{
    if (args.Count != 1)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 16));
    }
    // Any conversion failure is already a FormulaException and is returned as is.
    object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
    if (obj is FormulaException)
    {
        return obj;
    }
    double num = Convert.ToDouble(obj);
    double num2;
    if (num < 0.0)
    {
        num2 = -num;
    }
    else
    {
        num2 = num;
    }
    // The sign flip cannot create NaN or infinity, so this only rejects such values arriving from
    // the conversion.
    if (double.IsNaN(num2) || double.IsInfinity(num2))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 16));
    }
    return num2;
}

        private object Acos(System.Collections.ArrayList args, bool flag)
{
    if (args.Count != 1)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 5));
    }
    object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
    if (obj is FormulaException)
    {
        return obj;
    }
    double value = Convert.ToDouble(obj);
    // Math.Acos returns NaN outside [-1, 1], so for example 2 becomes ErrNum through the check
    // below.
    double num = Math.Acos(value);
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 5));
    }
    return num;
}

        private object Acosh(System.Collections.ArrayList args, bool flag)
{
    if (args.Count != 1)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 5));
    }
    object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
    if (obj is FormulaException)
    {
        return obj;
    }
    double d = Convert.ToDouble(obj);
    // Uses ln(d + sqrt(d² − 1)). With d = 1 this gives ln(1) = 0. With d below 1, the square root
    // of a negative number is NaN, which the check turns into ErrNum.
    double num = Math.Log(d + Math.Sqrt(d * d - 1.0));
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 5));
    }
    return num;
}

        private object Asin(System.Collections.ArrayList args, bool flag)
{
    if (args.Count != 1)
    {
        return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 5));
    }
    object obj = FormulaValueConverter.ConvertToNumberOrError(args[0]);
    if (obj is FormulaException)
    {
        return obj;
    }
    double value = Convert.ToDouble(obj);
    // As with Acos, inputs outside [-1, 1] give NaN and so ErrNum; Asin(1) returns π/2 ≈ 1.5708.
    double num = Math.Asin(value);
    if (double.IsNaN(num) || double.IsInfinity(num))
    {
        return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 5));
    }
    return num;
}
}
