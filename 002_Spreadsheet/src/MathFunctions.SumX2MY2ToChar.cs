/*
 * Implements spreadsheet math and text worksheet functions as private members of MathFunctions.
 * Each takes its arguments as an ArrayList and returns either a result value or a
 * FormulaException. The three paired-array sums check the argument count, cast both arguments to
 * two-dimensional object arrays, require equal shapes, and walk them cell by cell, classifying
 * each cell with FormulaValueConverter.GetDataTypeAndValue. Tan, Tanh, Round2 and Char pass their
 * input through FormulaValueConverter.ConvertToNumberOrError and hand any FormulaException
 * straight back. Every numeric function except Char turns a NaN or infinite result into an ErrNum
 * error.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Spreadsheet.Forms;

internal partial class MathFunctions
{
    /// <summary>
    /// Adds x*x - y*y over corresponding cells of two equally shaped ranges; for pairs (2,1) and
    /// (3,5) the sum is (4-1) + (9-25) = -13.
    /// </summary>
    private object SumX2MY2(ArrayList args, bool arrayMode)
    {
        object[,] firstArray;
        object[,] secondArray;
        // Exactly two arguments are required; any other count is reported as a CellValue error.
        if (args.Count != 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 15));
        }
        // The cast throws when an argument is not a two-dimensional object array, for example a
        // lone scalar, and the catch turns that into the same CellValue error.
        try
        {
            firstArray = (object[,])args[0];
            secondArray = (object[,])args[1];
        }
        catch
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 15));
        }
        // Both dimensions must match so that every index valid for the first array is also valid
        // for the second; a 2x3 range against a 3x2 range is rejected even though both hold six
        // cells.
        if (firstArray.GetLength(0) != secondArray.GetLength(0) || firstArray.GetLength(1) != secondArray.GetLength(1))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 15));
        }
        // A shape with zero rows or zero columns skips the loops, and the result is 0.
        double sum = 0.0;
        int rows = firstArray.GetLength(0);
        int columns = firstArray.GetLength(1);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                Spire.Spreadsheet.Forms.Formula.Operations.DataType firstType;
                Spire.Spreadsheet.Forms.Formula.Operations.DataType secondType;
                double firstValue;
                double secondValue;
                FormulaValueConverter.GetDataTypeAndValue(firstArray[row, column], out firstType, out firstValue);
                // A cell classified as Other ends the whole calculation and is returned unchanged
                // in place of a sum, discarding what was accumulated so far.
                if (firstType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return firstArray[row, column];
                }
                // Any other non-number in the first array skips the pair without inspecting the
                // second cell, so an Other at that position in the second array is not reported.
                if (firstType != Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    continue;
                }
                FormulaValueConverter.GetDataTypeAndValue(secondArray[row, column], out secondType, out secondValue);
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return secondArray[row, column];
                }
                // A pair contributes only when both cells are numbers; a number paired with a cell
                // that is neither Number nor Other is ignored.
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    sum += (firstValue * firstValue) - (secondValue * secondValue);
                }
            }
        }
        // Squaring large inputs can overflow: 1e200 squared is infinity, so such a sum becomes an
        // ErrNum error.
        if (double.IsNaN(sum) || double.IsInfinity(sum))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 15));
        }
        return sum;
    }

    /// <summary>
    /// Same validation and traversal as SumX2MY2 but accumulates x*x + y*y; for pairs (1,3) and
    /// (2,4) the sum is 1+9 + 4+16 = 30.
    /// </summary>
    private object SumX2PY2(ArrayList args, bool arrayMode)
    {
        object[,] firstArray;
        object[,] secondArray;
        if (args.Count != 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        try
        {
            firstArray = (object[,])args[0];
            secondArray = (object[,])args[1];
        }
        catch
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        if (firstArray.GetLength(0) != secondArray.GetLength(0) || firstArray.GetLength(1) != secondArray.GetLength(1))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        double sum = 0.0;
        int rows = firstArray.GetLength(0);
        int columns = firstArray.GetLength(1);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                Spire.Spreadsheet.Forms.Formula.Operations.DataType firstType;
                Spire.Spreadsheet.Forms.Formula.Operations.DataType secondType;
                double firstValue;
                double secondValue;
                FormulaValueConverter.GetDataTypeAndValue(firstArray[row, column], out firstType, out firstValue);
                if (firstType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return firstArray[row, column];
                }
                if (firstType != Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    continue;
                }
                FormulaValueConverter.GetDataTypeAndValue(secondArray[row, column], out secondType, out secondValue);
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return secondArray[row, column];
                }
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    sum += (firstValue * firstValue) + (secondValue * secondValue);
                }
            }
        }
        if (double.IsNaN(sum) || double.IsInfinity(sum))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 2));
        }
        return sum;
    }

    /// <summary>
    /// Same validation and traversal as SumX2MY2 but accumulates the squared difference (x - y)^2;
    /// for pairs (1,3) and (2,5) the sum is 4 + 9 = 13.
    /// </summary>
    private object SumXMY2(ArrayList args, bool arrayMode)
    {
        object[,] firstArray;
        object[,] secondArray;
        if (args.Count != 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        try
        {
            firstArray = (object[,])args[0];
            secondArray = (object[,])args[1];
        }
        catch
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        if (firstArray.GetLength(0) != secondArray.GetLength(0) || firstArray.GetLength(1) != secondArray.GetLength(1))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        double sum = 0.0;
        int rows = firstArray.GetLength(0);
        int columns = firstArray.GetLength(1);
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                Spire.Spreadsheet.Forms.Formula.Operations.DataType firstType;
                Spire.Spreadsheet.Forms.Formula.Operations.DataType secondType;
                double firstValue;
                double secondValue;
                FormulaValueConverter.GetDataTypeAndValue(firstArray[row, column], out firstType, out firstValue);
                if (firstType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return firstArray[row, column];
                }
                if (firstType != Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    continue;
                }
                FormulaValueConverter.GetDataTypeAndValue(secondArray[row, column], out secondType, out secondValue);
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Other)
                {
                    return secondArray[row, column];
                }
                if (secondType == Spire.Spreadsheet.Forms.Formula.Operations.DataType.Number)
                {
                    // Squaring the difference keeps each term non-negative, so a finite sum never
                    // drops below zero.
                    sum += (firstValue - secondValue) * (firstValue - secondValue);
                }
            }
        }
        if (double.IsNaN(sum) || double.IsInfinity(sum))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 2));
        }
        return sum;
    }

    /// <summary>
    /// Tangent of a single argument, which Math.Tan interprets in radians.
    /// </summary>
    private object Tan(ArrayList args, bool arrayMode)
    {
        if (args.Count != 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 0xb));
        }
        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }
        double result = Math.Tan(Convert.ToDouble(value));
        // Math.Tan returns NaN for an infinite input; any NaN or infinite result is reported as
        // ErrNum.
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 0xb));
        }
        return result;
    }

    /// <summary>
    /// Hyperbolic tangent of a single numeric argument; Math.Tanh maps finite inputs into the range
    /// -1 to 1.
    /// </summary>
    private object Tanh(ArrayList args, bool arrayMode)
    {
        if (args.Count != 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 0x13));
        }
        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }
        double result = Math.Tanh(Convert.ToDouble(value));
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 0x13));
        }
        return result;
    }

    /// <summary>
    /// Cuts a number to a given count of decimal places. It scales by a power of ten, passes the
    /// scaled value to Truncate, and scales back. The digit count defaults to 0 when only one
    /// argument is given.
    /// </summary>
    private object Round2(ArrayList args, bool arrayMode)
    {
        if (args.Count < 1 || args.Count > 2)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 2));
        }
        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }
        double number = Convert.ToDouble(value);
        int digits = 0;
        if (args.Count == 2)
        {
            object digitsValue = FormulaValueConverter.ConvertToNumberOrError(args[1]);
            if (digitsValue is FormulaException)
            {
                return digitsValue;
            }
            // Convert.ToInt32 rounds a fractional digit count to the nearest integer with ties to
            // even, so both 1.5 and 2.5 become 2.
            digits = Convert.ToInt32(digitsValue);
        }
        // Negative digits give a factor below one and act on places left of the decimal point:
        // digits -1 gives factor 0.1, so 1234 is scaled to 123.4 before Truncate, and dividing by
        // 0.1 multiplies back by ten.
        double factor = Math.Pow(10.0, (double)digits);
        // With 3.14159 and digits 2 the factor is 100, Truncate receives 314.159, and dividing by
        // 100 restores the original scale.
        double result = this.Truncate(number * factor) / factor;
        // A very large digit count makes Math.Pow overflow to infinity; a result that ends up NaN
        // or infinite becomes ErrNum.
        if (double.IsNaN(result) || double.IsInfinity(result))
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrNum, HeaderClickEventHandler.b(string.Empty, 2));
        }
        return result;
    }

    /// <summary>
    /// Takes exactly one argument and rebuilds the string one character at a time. Each character
    /// found in sourceChars is replaced by the character at the same index in targetChars, and all
    /// others are copied unchanged.
    /// </summary>
    private object Substitute(ArrayList args, bool arrayMode)
    {
        if (args.Count != 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 0));
        }
        object value = args[0];
        // A null argument yields null rather than an error.
        if (value == null)
        {
            return null;
        }
        string text = value as string;
        // Numbers and other non-string values are rejected with CellValue instead of being
        // converted to text.
        if (text == null)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 0));
        }
        string sourceChars = HeaderClickEventHandler.b(string.Empty, 0);
        string targetChars = HeaderClickEventHandler.b(string.Empty, 0);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            // IndexOf returns the first match, so a character listed twice in sourceChars always
            // maps through its first position.
            int index = sourceChars.IndexOf(ch);
            if (index != -1)
            {
                // Append(string, int, int) copies exactly one character starting at index, so
                // source and target characters are paired by position.
                builder.Append(targetChars, index, 1);
            }
            else
            {
                builder.Append(ch);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Converts one numeric argument to the character with that code and returns it as a char, not
    /// as a string.
    /// </summary>
    private object Char(ArrayList args, bool arrayMode)
    {
        if (args.Count != 1)
        {
            return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, HeaderClickEventHandler.b(string.Empty, 0x12));
        }
        object value = FormulaValueConverter.ConvertToNumberOrError(args[0]);
        if (value is FormulaException)
        {
            return value;
        }
        // Convert.ToInt32 rounds fractional codes to the nearest integer with ties to even, so
        // 65.5 and 66.5 both become 66.
        int code = Convert.ToInt32(value);
        return (char)code;
    }
}
