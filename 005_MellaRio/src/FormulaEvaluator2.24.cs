/*
 * Evaluates regression, forecasting, interpolation, matrix and single-value formula functions:
 * each method evaluates its argument nodes with EvaluateNode against the same cell, converts the
 * results through ValueConverter using the workbook options, and passes the numbers to ArrayMath,
 * ArrayFunctions, InterpolationFunctions or the value helpers. The regression methods share one
 * preparation path: the known values are flattened row by row into a vector, and the factor matrix
 * is either read from an argument or built as a single column 1..n. An ErrorValue returned by a
 * step is passed back as the function result, and a null or non-array input usually yields null.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Argument 1 supplies the values and argument 0 the factors, the reverse of the other
    /// regression methods here. The report has seven rows, each termCount wide, where termCount is
    /// the column count of the first factor row.
    /// </summary>
    private object BuildMatrixReport(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 7;
        object knownValues = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
        // Null and non-array inputs both end evaluation with null rather than an error value.
        if (knownValues == null)
        {
            return null;
        }

        if (!(knownValues is Array))
        {
            return null;
        }

        // Flattening is row-major and uses the first row's length for every row: in a 2x3 matrix,
        // row 1 column 2 lands at 1*3+2 = 5.
        double[][] valueMatrix = ValueConverter.ToMatrix(knownValues, Context.GetWorkbook().GetOptions());
        double[] rowValues = valueMatrix[0];
        int rowCount = valueMatrix.Length;
        int columnCount = rowValues.Length;
        double[] values = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = valueMatrix[row];
            for (int column = 0; column < columnCount; column++)
            {
                values[row * columnCount + column] = rowValues[column];
            }
        }

        double[][] factors = ValueConverter.ToMatrix(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), Context.GetWorkbook().GetOptions());
        object[][] regression = ArrayMath.LinearRegression(values, factors);
        object[][] report = new object[7][];
        int termCount = factors[0].Length;
        // Rows 0, 3 and 5 fill only column 0 with a string fetched from RecordTableEnumerator with
        // key 7, and rows 4 and 6 fill only column 0 with a number, so their other cells stay
        // null.
        for (int line = 0; line < 7; line++)
        {
            report[line] = new object[termCount];
            switch (line)
            {
                case 0:
                    report[0][0] = RecordTableEnumerator.GetString("", stringKey) + termCount.ToString() + RecordTableEnumerator.GetString("", stringKey);
                    break;
                case 1:
                    for (int index = 0; index < termCount; index++)
                    {
                        string prefix = RecordTableEnumerator.GetString("", stringKey);
                        int number = index + 1;
                        report[1][index] = prefix + number.ToString() + RecordTableEnumerator.GetString("", stringKey);
                    }
                    break;
                case 2:
                    for (int index = 0; index < termCount; index++)
                    {
                        // Coefficients are written in reverse order: with termCount 3,
                        // report[2][0] takes regression[0][2] and report[2][2] takes
                        // regression[0][0].
                        report[2][index] = regression[0][termCount - index - 1];
                    }
                    break;
                case 3:
                    report[3][0] = RecordTableEnumerator.GetString("", stringKey);
                    break;
                case 4:
                    // Reads the coefficient row one position past the last index copied in row 2.
                    report[4][0] = regression[0][termCount];
                    break;
                case 5:
                    report[5][0] = RecordTableEnumerator.GetString("", stringKey);
                    break;
                case 6:
                    report[6][0] = regression[2][1];
                    break;
            }
        }

        return report;
    }

    /// <summary>
    /// Fits the logarithms of the known values (argument 0) against optional factors (argument 1),
    /// then exponentiates the coefficient row.
    /// </summary>
    private object ApplyLogTransform(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 16;
        double[][] factors = null;
        object knownValues = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (knownValues == null)
        {
            return null;
        }

        if (!(knownValues is Array))
        {
            return null;
        }

        double[][] valueMatrix = ValueConverter.ToMatrix(knownValues, Context.GetWorkbook().GetOptions());
        double[] rowValues = valueMatrix[0];
        int rowCount = valueMatrix.Length;
        int columnCount = rowValues.Length;
        double[] values = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = valueMatrix[row];
            for (int column = 0; column < columnCount; column++)
            {
                values[row * columnCount + column] = rowValues[column];
            }
        }

        // Every value must be positive before taking its natural log; a single zero or negative
        // entry returns the Num error, leaving the rest of values partly logged.
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] <= 0d)
            {
                return ErrorValue.Num;
            }

            values[index] = Math.Log(values[index]);
        }

        if (node.GetArguments().Count > 1)
        {
            factors = ValueConverter.ToMatrix(EvaluateNode((FormulaNode)node.GetArguments()[1], cell), Context.GetWorkbook().GetOptions());
        }

        // With no factors, each value gets a one-column row holding its 1-based position: four
        // values give [[1],[2],[3],[4]].
        if (factors == null || factors.Length == 0)
        {
            factors = new double[values.Length][];
            for (int index = 0; index < values.Length; index++)
            {
                factors[index] = new double[1];
                factors[index][0] = index + 1;
            }
        }
        else if (factors.Length == 1 && factors[0].Length == values.Length)
        {
            factors = ArrayMath.Transpose(factors);
        }

        object[][] regression = ArrayMath.LinearRegression(values, factors);
        // Each coefficient is replaced by e raised to it, so a fitted log coefficient of 0 becomes
        // 1.
        for (int index = 0; index < regression[0].Length; index++)
        {
            regression[0][index] = Math.Exp((double)regression[0][index]);
        }

        // In rows 2 to 4, every cell from column 2 onward is replaced by the string fetched with
        // key 16: a row four cells wide has columns 2 and 3 replaced.
        for (int line = 2; line < 5; line++)
        {
            object[] lineValues = regression[line];
            for (int index = 2; index < lineValues.Length; index++)
            {
                lineValues[index] = RecordTableEnumerator.GetString("", stringKey);
            }
        }

        return regression;
    }

    /// <summary>
    /// Arguments 0 and 1 become the known Y and X arrays, argument 2 the target number; an optional
    /// argument 3 is passed on as a fourth number, choosing the ArrayFunctions.Compute overload.
    /// </summary>
    private object EvaluateForecast(FormulaNode node, CellValue8 cell)
    {
        object argument = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (argument == null)
        {
            return null;
        }

        object firstValues = ValueConverter.ToArrayValue(argument, cell, Context.GetWorkbook().GetOptions(), true);
        if (firstValues is ErrorValue)
        {
            return firstValues;
        }

        double[] knownY = (double[])firstValues;
        argument = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
        if (argument == null)
        {
            return null;
        }

        object secondValues = ValueConverter.ToArrayValue(argument, cell, Context.GetWorkbook().GetOptions(), true);
        if (secondValues is ErrorValue)
        {
            return secondValues;
        }

        double[] knownX = (double[])secondValues;
        object targetValue = ValueConverter.ToScalar(EvaluateNode((FormulaNode)node.GetArguments()[2], cell), Context.GetWorkbook().GetOptions());
        if (targetValue is ErrorValue)
        {
            return targetValue;
        }

        double target = (double)targetValue;
        // With exactly three arguments the three-value overload is used.
        if (node.GetArguments().Count <= 3)
        {
            return ArrayFunctions.Compute(knownY, knownX, target);
        }

        object optionValue = ValueConverter.ToScalar(EvaluateNode((FormulaNode)node.GetArguments()[3], cell), Context.GetWorkbook().GetOptions());
        if (optionValue is ErrorValue)
        {
            return optionValue;
        }

        double option = (double)optionValue;
        return ArrayFunctions.Compute(knownY, knownX, target, option);
    }

    private object EvaluateUnaryValue(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        return ValueFunctions.ApplyUnary(value);
    }

    /// <summary>
    /// Returns the UTF-16 code of the first character in the value's text form: text "A" gives 65.
    /// Null and empty text give the Value error.
    /// </summary>
    private object ConvertToNumber(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (value == null)
        {
            return ErrorValue.Value;
        }

        if (value is ErrorValue)
        {
            return value;
        }

        string text = value.ToString();
        if (text.Length == 0)
        {
            return ErrorValue.Value;
        }

        return (double)text[0];
    }

    private object EvaluateSingleArgument(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        return ConversionFunctions.ConvertValue(value);
    }

    /// <summary>
    /// Arguments 0 and 1 become numeric arrays; arguments 2 and 3 are read as numbers and truncated
    /// to int, so 2.7 becomes 2.
    /// </summary>
    private object ComputeInterpolation(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (value == null)
        {
            return null;
        }

        value = ValueConverter.ToArrayValue(value, cell, Context.GetWorkbook().GetOptions(), true);
        if (value is ErrorValue)
        {
            return value;
        }

        double[] firstValues = (double[])value;
        value = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
        if (value == null)
        {
            return null;
        }

        value = ValueConverter.ToArrayValue(value, cell, Context.GetWorkbook().GetOptions(), true);
        if (value is ErrorValue)
        {
            return value;
        }

        double[] secondValues = (double[])value;
        object modeValue = ValueConverter.ToScalar(EvaluateNode((FormulaNode)node.GetArguments()[2], cell), Context.GetWorkbook().GetOptions());
        if (modeValue is ErrorValue)
        {
            return modeValue;
        }

        int mode = (int)ValueConverter4.ToDouble(modeValue);
        // Only modes 1 and 2 are accepted; any other mode, such as 0 or 3, returns the Num error
        // before argument 3 is evaluated.
        if (mode != 1 && mode != 2)
        {
            return ErrorValue.Num;
        }

        object methodValue = ValueConverter.ToScalar(EvaluateNode((FormulaNode)node.GetArguments()[3], cell), Context.GetWorkbook().GetOptions());
        if (methodValue is ErrorValue)
        {
            return methodValue;
        }

        int method = (int)ValueConverter4.ToDouble(methodValue);
        // Methods 1 to 3 reach the interpolation; anything else falls through to the Num error.
        switch (method)
        {
            case 1:
            case 2:
            case 3:
                return InterpolationFunctions.Interpolate(firstValues, secondValues, mode, method);
        }

        return ErrorValue.Num;
    }

    /// <summary>
    /// Converts the first argumentCount arguments into matrices, stopping at the first error, then
    /// chooses the operation by comparing the node's function name with strings fetched from
    /// RecordTableEnumerator with key 11.
    /// </summary>
    private object EvaluateArguments(FormulaNode node, CellValue8 cell, int argumentCount)
    {
        int stringKey = 11;
        object[] arguments = new object[argumentCount];
        for (int index = 0; index < argumentCount; index++)
        {
            object value = EvaluateNode((FormulaNode)node.GetArguments()[index], cell);
            value = ValueConverter.ToMatrixOrError(value, Context.GetWorkbook().GetOptions());
            if (value is ErrorValue)
            {
                return value;
            }

            arguments[index] = value;
        }

        double[][] first = (double[][])arguments[0];
        double[][] second = null;
        // The second matrix stays null when only one argument is requested.
        if (argumentCount > 1)
        {
            second = (double[][])arguments[1];
        }

        string functionName = node.GetFunctionName();
        if (functionName == null)
        {
            return null;
        }

        if (functionName == RecordTableEnumerator.GetString("", stringKey))
        {
            return ArrayFunctions.Compute(first, second);
        }

        if (functionName == RecordTableEnumerator.GetString("", stringKey))
        {
            if (first == null)
            {
                return null;
            }

            // Requires a square matrix: a 2x3 input returns the Value error.
            if (first.Length != first[0].Length)
            {
                return ErrorValue.Value;
            }

            return ArrayMath.Product(first);
        }

        if (functionName == RecordTableEnumerator.GetString("", stringKey))
        {
            return ValueConverter.ToArrayValue(ArrayMath.Inverse(first));
        }

        if (functionName == RecordTableEnumerator.GetString("", stringKey))
        {
            // The column count of the first matrix must equal the row count of the second: 2x3
            // with 3x4 passes, while 2x3 with 2x3 returns the Value error.
            if (first[0].Length != second.Length)
            {
                return ErrorValue.Value;
            }

            return ValueConverter.ToArrayValue(ArrayMath.Product(first, second));
        }

        // A name matching none of the compared strings yields null.
        return null;
    }

    /// <summary>
    /// Like ApplyLogTransform it regresses values from argument 0 on optional factors from argument
    /// 1, but without logarithms; a bool in argument 3 switches the full statistics output on.
    /// </summary>
    private object BuildTableWithHeaders(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 9;
        double[][] factors = null;
        object knownValues = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (knownValues == null)
        {
            return null;
        }

        if (knownValues is ErrorValue)
        {
            return knownValues;
        }

        if (!(knownValues is Array))
        {
            return null;
        }

        double[][] valueMatrix = ValueConverter.ToMatrix(knownValues, Context.GetWorkbook().GetOptions());
        double[] rowValues = valueMatrix[0];
        int rowCount = valueMatrix.Length;
        int columnCount = rowValues.Length;
        double[] values = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = valueMatrix[row];
            for (int column = 0; column < columnCount; column++)
            {
                values[row * columnCount + column] = rowValues[column];
            }
        }

        object knownFactors = null;
        if (node.GetArguments().Count > 1)
        {
            knownFactors = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
            if (knownFactors is ErrorValue)
            {
                return knownFactors;
            }
        }

        bool includeStatistics = false;
        if (node.GetArguments().Count > 3)
        {
            object statistics = EvaluateNode((FormulaNode)node.GetArguments()[3], cell);
            // A non-bool statistics argument is ignored and leaves the flag false.
            if (statistics is bool)
            {
                includeStatistics = (bool)statistics;
            }
        }

        if (knownFactors != null)
        {
            factors = ValueConverter.ToMatrix(knownFactors, Context.GetWorkbook().GetOptions());
        }

        if (factors == null || factors.Length == 0)
        {
            factors = new double[values.Length][];
            for (int index = 0; index < values.Length; index++)
            {
                factors[index] = new double[1];
                factors[index][0] = index + 1;
            }
        }
        else if (factors.Length != values.Length)
        {
            if (factors[0].Length != values.Length)
            {
                return ErrorValue.Ref;
            }

            factors = ArrayMath.Transpose(factors);
        }

        object[][] regression = ArrayMath.LinearRegression(values, factors);
        // A non-null cell with no span that did not ask for statistics gets only the coefficients,
        // each in its own one-element row: coefficients [a, b] become [[a], [b]].
        if (cell != null && !cell.HasSpan() && !includeStatistics)
        {
            object[] coefficients = regression[0];
            regression = new object[coefficients.Length][];
            for (int index = 0; index < coefficients.Length; index++)
            {
                regression[index] = new object[] { coefficients[index] };
            }

            return regression;
        }

        // Rows 2 to 4 have every cell from column 2 onward replaced by the string fetched with key
        // 9, as in ApplyLogTransform.
        for (int line = 2; line < 5; line++)
        {
            object[] lineValues = regression[line];
            for (int index = 2; index < lineValues.Length; index++)
            {
                lineValues[index] = RecordTableEnumerator.GetString("", stringKey);
            }
        }

        return regression;
    }
}
