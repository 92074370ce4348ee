/*
 * Implements array-oriented spreadsheet functions for the formula evaluator: a transpose, a
 * straight-line trend, an exponential trend fitted on logarithms, a sum of products and a
 * two-series fit. Each method reads its arguments from the formula node through EvaluateArgument
 * or EvaluateNumberArray against the cell being calculated. Ranges become double matrices through
 * ValueConverter, and the numeric work is handed to ArrayMath or ArrayFunctions. Most methods
 * return an error value found in an argument unchanged as their result. Dates become serial
 * numbers using the workbook's 1904 date setting, read from Context at each conversion.
 */
using System;
internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Transposes the array given as the first argument.
    /// </summary>
    /// <param name="node">The formula node holding the arguments.</param>
    /// <param name="cell">The cell being calculated.</param>
    /// <returns>The transposed array, or the argument itself when it is not an array.</returns>
    private object BuildMatrix(FormulaNode node, CellValue8 cell)
    {
        // Only the first argument is read; any further arguments are ignored.
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object value = EvaluateArgument(argument, cell);
        // There is nothing to transpose in a value that is not an array, such as a single number,
        // an error value or null, so it is returned as it is.
        if (!(value is Array))
        {
            return value;
        }
        // A numeric jagged array goes to the double overload of Transpose; any other array is
        // treated as rows of objects.
        if (value is double[][])
        {
            return ArrayMath.Transpose((double[][])value);
        }
        return ArrayMath.Transpose((object[][])value);
    }

    /// <summary>
    /// Fits a straight line to the known values and evaluates it for the new values.
    /// </summary>
    /// <param name="node">The formula node holding the arguments.</param>
    /// <param name="cell">The cell being calculated.</param>
    /// <returns>An array of predicted values or an error value.</returns>
    private object BuildFeatureTable(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object knownValues = EvaluateArgument(argument, cell);
        // A missing or non-array first argument gives null rather than an error value, while an
        // error value in it becomes the result.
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
        // The known y values are flattened row by row into one series, with the width of the first
        // row taken as the width of every row. Example: in a 2×3 range, row 1, column 2 lands at
        // index 1 * 3 + 2 = 5.
        double[][] knownMatrix = ValueConverter.ToMatrix(knownValues, Context.GetWorkbook().IsDate1904());
        double[] row = knownMatrix[0];
        int rowCount = knownMatrix.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = knownMatrix[i];
            for (int j = 0; j < columnCount; j++)
            {
                knownY[i * columnCount + j] = row[j];
            }
        }

        // The third argument (new x values) is evaluated before the second (known x values); an
        // error in either ends the call with that error.
        double[][] newX = null;
        if (node.GetArguments().Count > 2)
        {
            argument = (FormulaNode)node.GetArguments()[2];
            object newValues = EvaluateArgument(argument, cell);
            if (newValues is ErrorValue)
            {
                return newValues;
            }
            newX = ValueConverter.ToMatrix(newValues, Context.GetWorkbook().IsDate1904());
        }

        // The fitted line keeps its constant term unless the fourth argument evaluates to a bool;
        // a number or any other value there leaves it true.
        bool useConstant = true;
        if (node.GetArguments().Count > 3)
        {
            argument = (FormulaNode)node.GetArguments()[3];
            object constantValue = EvaluateArgument(argument, cell);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (node.GetArguments().Count > 1)
        {
            argument = (FormulaNode)node.GetArguments()[1];
            object xValues = EvaluateArgument(argument, cell);
            if (xValues is ErrorValue)
            {
                return xValues;
            }
            knownX = ValueConverter.ToMatrix(xValues, Context.GetWorkbook().IsDate1904());
        }

        double[] xSeries;
        // Without known x values the series 1, 2, ..., n is used, where n is the count of known y
        // values; for four y values that is 1, 2, 3, 4. It is also stored as knownX so it can
        // serve as the default new x values below.
        if (knownX == null || knownX.Length == 0)
        {
            xSeries = new double[knownY.Length];
            for (int k = 0; k < knownY.Length; k++)
            {
                xSeries[k] = k + 1;
            }
            knownX = new double[1][];
            knownX[0] = xSeries;
        }
        else
        {
            // A single column with one row per y value is turned into a single row, so knownX[0]
            // holds all x values. Example: a 5×1 range against five y values becomes 1×5. Only the
            // first row of knownX is used as the x series.
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = ArrayMath.Transpose(knownX);
            }
            xSeries = knownX[0];
            if (xSeries == null || xSeries.Length == 0)
            {
                xSeries = new double[knownY.Length];
                for (int k = 0; k < knownY.Length; k++)
                {
                    xSeries[k] = k + 1;
                }
            }
        }

        // The x and y counts must match; an x row of 3 values against 4 y values gives the
        // not-available error.
        if (xSeries.Length != knownY.Length)
        {
            return ErrorValue.NotAvailable;
        }
        // LinearFit takes y before x; the loop below uses coefficients[0] as the slope and
        // coefficients[1] as the intercept.
        double[] coefficients = ArrayMath.LinearFit(knownY, xSeries, useConstant);
        // Without new x values the line is evaluated at the known x values, or at 1..n when those
        // were generated, so the result takes their shape.
        if (newX == null)
        {
            newX = knownX;
        }
        object[][] result = new object[newX.Length][];
        for (int i = 0; i < newX.Length; i++)
        {
            result[i] = new object[newX[i].Length];
            for (int j = 0; j < newX[i].Length; j++)
            {
                // Example: with coefficients 2 and 1, a new x of 3 gives 2 * 3 + 1 = 7. The result
                // keeps the row and column layout of newX.
                result[i][j] = coefficients[0] * newX[i][j] + coefficients[1];
            }
        }
        return result;
    }

    /// <summary>
    /// Fits an exponential curve to the known values and evaluates it for the new values.
    /// </summary>
    /// <param name="node">The formula node holding the arguments.</param>
    /// <param name="cell">The cell being calculated.</param>
    /// <returns>An array of predicted values or an error value.</returns>
    private object ApplyLogExpTransform(FormulaNode node, CellValue8 cell)
    {
        // The argument checks and flattening match the straight-line trend, but the line is fitted
        // to the natural logarithms of y and the result is e raised to the fitted line.
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object knownValues = EvaluateArgument(argument, cell);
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
        double[][] knownMatrix = ValueConverter.ToMatrix(knownValues, Context.GetWorkbook().IsDate1904());
        double[] row = knownMatrix[0];
        int rowCount = knownMatrix.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            row = knownMatrix[i];
            for (int j = 0; j < columnCount; j++)
            {
                knownY[i * columnCount + j] = row[j];
            }
        }

        // The known x values are evaluated here, before the new x values, but are only converted
        // to a matrix further down.
        object xValues = null;
        if (node.GetArguments().Count > 1)
        {
            argument = (FormulaNode)node.GetArguments()[1];
            xValues = EvaluateArgument(argument, cell);
            if (xValues is ErrorValue)
            {
                return xValues;
            }
        }

        double[][] newX = null;
        if (node.GetArguments().Count > 2)
        {
            argument = (FormulaNode)node.GetArguments()[2];
            object newValues = EvaluateArgument(argument, cell);
            if (newValues is ErrorValue)
            {
                return newValues;
            }
            newX = ValueConverter.ToMatrix(newValues, Context.GetWorkbook().IsDate1904());
        }

        bool useConstant = true;
        if (node.GetArguments().Count > 3)
        {
            argument = (FormulaNode)node.GetArguments()[3];
            object constantValue = EvaluateArgument(argument, cell);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (xValues != null)
        {
            knownX = ValueConverter.ToMatrix(xValues, Context.GetWorkbook().IsDate1904());
        }

        double[] xSeries;
        // Unlike the straight-line trend, this branch does not store the generated 1..n series in
        // knownX, so the fallback after the fit builds it again for the new x values.
        if (knownX == null || knownX.Length == 0)
        {
            xSeries = new double[knownY.Length];
            for (int k = 0; k < knownY.Length; k++)
            {
                xSeries[k] = k + 1;
            }
        }
        else
        {
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = ArrayMath.Transpose(knownX);
            }
            xSeries = knownX[0];
            if (xSeries == null || xSeries.Length == 0)
            {
                xSeries = new double[knownY.Length];
                for (int k = 0; k < knownY.Length; k++)
                {
                    xSeries[k] = k + 1;
                }
            }
        }

        if (xSeries.Length != knownY.Length)
        {
            return ErrorValue.NotAvailable;
        }
        // Logarithms exist only for positive numbers, so any y value of zero or below gives the
        // Num error before fitting. The loop overwrites knownY in place with the logarithms.
        for (int k = 0; k < knownY.Length; k++)
        {
            if (knownY[k] <= 0d)
            {
                return ErrorValue.Num;
            }
            knownY[k] = Math.Log(knownY[k]);
        }
        double[] coefficients = ArrayMath.LinearFit(knownY, xSeries, useConstant);

        if (newX == null)
        {
            newX = knownX;
        }
        // This branch is reached when neither new nor known x values were given; the predictions
        // are then made at 1..n.
        if (newX == null)
        {
            newX = new double[1][];
            newX[0] = new double[knownY.Length];
            for (int k = 0; k < knownY.Length; k++)
            {
                newX[0][k] = k + 1;
            }
        }

        object[][] result = new object[newX.Length][];
        for (int i = 0; i < newX.Length; i++)
        {
            result[i] = new object[newX[i].Length];
            for (int j = 0; j < newX[i].Length; j++)
            {
                // Exp undoes the logarithm taken before fitting. Example: coefficients 0.5 and 1
                // with x = 2 give Exp(0.5 * 2 + 1) = Exp(2), about 7.389.
                result[i][j] = Math.Exp(coefficients[0] * newX[i][j] + coefficients[1]);
            }
        }
        return result;
    }

    /// <summary>
    /// Converts every argument to a matrix of numbers and sums their products.
    /// With a single array argument its numbers are summed.
    /// </summary>
    /// <param name="node">The formula node holding the arguments.</param>
    /// <param name="cell">The cell being calculated.</param>
    /// <returns>A number or an error value.</returns>
    private object ConvertToTensor(FormulaNode node, CellValue8 cell)
    {
        // Each argument gets one matrix, filled in argument order.
        double[][][] tensor = new double[node.GetArguments().Count][][];
        for (int index = 0; index < node.GetArguments().Count; index++)
        {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            object value = EvaluateArgument(argument, cell);
            // With one argument the sum is taken directly and the loop returns during its first
            // pass, without using the tensor.
            if (node.GetArguments().Count == 1)
            {
                // A non-array single argument, including an error value, is returned unchanged.
                if (!(value is Array))
                {
                    return value;
                }
                Array outer = (Array)value;
                double sum = 0d;
                for (int i = 0; i < outer.Length; i++)
                {
                    // The elements of a flat array are not arrays, so each is wrapped as a
                    // one-item row. Inside the rows only double values are added; text, bools,
                    // nulls and error values are skipped.
                    Array inner = outer.GetValue(i) as Array ?? new object[] { outer.GetValue(i) };
                    for (int j = 0; j < inner.Length; j++)
                    {
                        if (inner.GetValue(j) is double)
                        {
                            sum += (double)inner.GetValue(j);
                        }
                    }
                }
                return sum;
            }

            if (value is Array)
            {
                Array rows = (Array)value;
                // The first element decides the layout: if it is not an array, the argument is a
                // single row and is cast directly to double[].
                object first = rows.GetValue(0);
                if (!(first is Array))
                {
                    tensor[index] = new double[1][];
                    tensor[index][0] = (double[])rows;
                    continue;
                }
                Array row = (Array)first;
                tensor[index] = new double[rows.Length][];
                for (int i = 0; i < rows.Length; i++)
                {
                    tensor[index][i] = new double[row.Length];
                    row = (Array)rows.GetValue(i);
                    for (int j = 0; j < row.Length; j++)
                    {
                        object item = row.GetValue(j);
                        // Each cell is converted as follows: null, text and other types count as
                        // 0, true counts as 1 and false as 0, and dates become serial numbers. An
                        // error value ends the call and becomes the result.
                        if (item == null)
                        {
                            tensor[index][i][j] = 0d;
                            continue;
                        }
                        if (item is ErrorValue)
                        {
                            return item;
                        }
                        TypeCode typeCode = Type.GetTypeCode(item.GetType());
                        if (typeCode == TypeCode.Boolean)
                        {
                            tensor[index][i][j] = (bool)item ? 1d : 0d;
                            continue;
                        }
                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                tensor[index][i][j] = (double)item;
                                break;
                            case TypeCode.DateTime:
                                tensor[index][i][j] = DateConverter.ToSerial((DateTime)item, Context.GetWorkbook().IsDate1904());
                                break;
                            default:
                                tensor[index][i][j] = 0d;
                                break;
                        }
                    }
                }
            }
            else if (value is ErrorValue)
            {
                return value;
            }
            else if (value is double)
            {
                tensor[index] = new double[1][];
                tensor[index][0] = new double[] { (double)value };
            }
            else
            {
                return ErrorValue.Value;
            }
        }

        // Only row counts are compared here, and every matrix must have as many rows as the first
        // one. A 3-row argument next to a 2-row one gives the Value error; column counts are not
        // checked in this method.
        int rowCount = -1;
        for (int k = 0; k < tensor.Length; k++)
        {
            double[][] matrix = tensor[k];
            if (k == 0)
            {
                rowCount = matrix.Length;
            }
            else if (rowCount != matrix.Length)
            {
                return ErrorValue.Value;
            }
        }
        return ArrayMath.SumProduct(tensor);
    }

    /// <summary>
    /// Fits a model to the two number series given as arguments.
    /// </summary>
    /// <param name="node">The formula node holding the arguments.</param>
    /// <param name="cell">The cell being calculated.</param>
    /// <returns>The fitted result as an array, or null when an argument is missing.</returns>
    private object FitModel(FormulaNode node, CellValue8 cell)
    {
        // Both arguments are read as number series; if either cannot be read, null is returned
        // rather than an error value.
        FormulaNode firstArgument = (FormulaNode)node.GetArguments()[0];
        double[] first = EvaluateNumberArray(firstArgument, cell);
        if (first == null)
        {
            return null;
        }
        // The second argument is evaluated only after the first has produced a series.
        FormulaNode secondArgument = (FormulaNode)node.GetArguments()[1];
        double[] second = EvaluateNumberArray(secondArgument, cell);
        if (second == null)
        {
            return null;
        }
        bool status = false;
        // The result of ArrayFunctions.Fit is turned into rows of objects, the same array form the
        // other methods here return.
        object[][] result = ValueConverter.ToObjectMatrix(ArrayFunctions.Fit(first, second, out status));
        return result;
    }
}
