/*
 * Implements several formula functions for FormulaEvaluator. Each one evaluates its argument nodes
 * through EvaluateOperand2 and converts the results with ValueConverter under the engine's
 * culture. The numeric arrays then go to MatrixZalnenor, NumericFunctions2 or TTestStatistics. The
 * regression methods share one pattern: flatten the known values row by row into a vector, build
 * or reshape a factor matrix with one row per value, call MatrixZalnenor.LinearRegression, then
 * reshape its rows for output. Conversion errors come back as ErrorValue results, and a null
 * operand for a required argument usually yields a null result.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Evaluates formula functions.
/// </summary>
internal partial class FormulaEvaluator
{
    /// <summary>
    /// Builds the regression table for the known values.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the regression table.</returns>
    private object EvaluateTableArray(FormulaNode node, EvaluationContext context)
    {
        // Key passed to RecordTableEnumerator.Decode for every label this method writes into the
        // table.
        int key = 18;
        // Argument 1 holds the known values and argument 0 the factors. A null or non-array
        // known-values operand returns null before argument 0 is evaluated.
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (operand == null)
            return null;
        if (!(operand is Array))
            return null;

        double[][] data = ValueConverter.ToDoubleMatrix(operand, Engine.GetSettings().GetCulture());
        double[] line = data[0];
        int rows = data.Length;
        int cols = line.Length;
        // Flattens the matrix row by row, so in a 2 by 3 input the cell at row 1, column 2 lands
        // at index 1*3+2 = 5. Every row is read using the width of row 0.
        double[] values = new double[rows * cols];
        for (int row = 0; row < rows; row++)
        {
            line = data[row];
            for (int col = 0; col < cols; col++)
                values[row * cols + col] = line[col];
        }

        double[][] factors = ValueConverter.ToDoubleMatrix(EvaluateOperand2((FormulaNode)node.GetArguments()[0], context), Engine.GetSettings().GetCulture());
        object[][] regression = MatrixZalnenor.LinearRegression(values, factors);
        object[][] table = new object[7][];
        // Each of the seven table rows gets count cells, the number of factor columns, although
        // several rows fill only cell 0.
        int count = factors[0].Length;
        for (int index = 0; index < 7; index++)
        {
            table[index] = new object[count];
            switch (index)
            {
                case 0:
                    table[0][0] = RecordTableEnumerator.Decode("", key) + count.ToString() + RecordTableEnumerator.Decode("", key);
                    break;
                case 1:
                    for (int column = 0; column < count; column++)
                        table[1][column] = RecordTableEnumerator.Decode("", key) + (column + 1).ToString() + RecordTableEnumerator.Decode("", key);
                    break;
                case 2:
                    // Coefficients are copied in reverse order: with count 3, column 0 takes
                    // regression[0][2] and column 2 takes regression[0][0].
                    for (int column = 0; column < count; column++)
                        table[2][column] = regression[0][count - column - 1];
                    break;
                case 3:
                    table[3][0] = RecordTableEnumerator.Decode("", key);
                    break;
                case 4:
                    // Reads the entry just past the reversed ones, so row 0 of the regression must
                    // hold at least count+1 values.
                    table[4][0] = regression[0][count];
                    break;
                case 5:
                    table[5][0] = RecordTableEnumerator.Decode("", key);
                    break;
                case 6:
                    // Copies a single cell, row 2, column 1 of the regression result.
                    table[6][0] = regression[2][1];
                    break;
            }
        }
        return table;
    }

    /// <summary>
    /// Fits an exponential curve to the known values.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the regression matrix.</returns>
    private object EvaluateLogMatrix(FormulaNode node, EvaluationContext context)
    {
        // Key for the decoded text that replaces the statistics cells further down.
        int key = 1;
        double[][] factors = null;
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (operand == null)
            return null;
        if (!(operand is Array))
            return null;

        double[][] data = ValueConverter.ToDoubleMatrix(operand, Engine.GetSettings().GetCulture());
        double[] line = data[0];
        int rows = data.Length;
        int cols = line.Length;
        double[] values = new double[rows * cols];
        for (int row = 0; row < rows; row++)
        {
            line = data[row];
            for (int col = 0; col < cols; col++)
                values[row * cols + col] = line[col];
        }

        // Takes the natural log of each value, so a linear fit in log space followed by Math.Exp
        // gives an exponential curve. Any value at or below zero returns Num, since its log is
        // undefined.
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] <= 0d)
                return ErrorValue.Num;
            values[index] = Math.Log(values[index]);
        }

        if (node.GetArguments().Count > 1)
            factors = ValueConverter.ToDoubleMatrix(EvaluateOperand2((FormulaNode)node.GetArguments()[1], context), Engine.GetSettings().GetCulture());

        // Without usable factors, the positions 1, 2, 3 and so on serve as a single factor column,
        // so four values give factors [[1],[2],[3],[4]].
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
            // A single factor row as long as the values becomes an N by 1 matrix, one row per
            // value, as the regression call expects.
            factors = MatrixZalnenor.Transpose(factors);
        }

        object[][] result = MatrixZalnenor.LinearRegression(values, factors);
        // Exponentiates every entry of row 0 back out of log space; each entry must be a boxed
        // double for the cast.
        for (int index = 0; index < result[0].Length; index++)
            result[0][index] = Math.Exp((double)result[0][index]);

        // Rows 2 to 4, from column 2 onward, are overwritten with decoded text, so the result must
        // have at least five rows.
        for (int row = 2; row < 5; row++)
        {
            object[] cells = result[row];
            for (int column = 2; column < cells.Length; column++)
                cells[column] = RecordTableEnumerator.Decode("", key);
        }
        return result;
    }

    /// <summary>
    /// Evaluates a function over two value ranges and one or two limits.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the result or an error value.</returns>
    private object EvaluateScalarArguments(FormulaNode node, EvaluationContext context)
    {
        // A null operand for argument 0 or 1 returns null, and any ErrorValue from conversion is
        // returned at once, so later arguments are not evaluated.
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (operand == null)
            return null;
        object first = ValueConverter.ToDoubleArray(operand, context, Engine.GetSettings().GetCulture(), true);
        if (first is ErrorValue)
            return first;
        double[] values = (double[])first;

        operand = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (operand == null)
            return null;
        object second = ValueConverter.ToDoubleArray(operand, context, Engine.GetSettings().GetCulture(), true);
        if (second is ErrorValue)
            return second;
        double[] probabilities = (double[])second;

        object lower = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)node.GetArguments()[2], context), Engine.GetSettings().GetCulture());
        if (lower is ErrorValue)
            return lower;
        double lowerLimit = (double)lower;

        // With three arguments or fewer, Prob gets only the lower limit; otherwise argument 3
        // supplies the upper limit as well.
        if (node.GetArguments().Count <= 3)
            return NumericFunctions2.Prob(values, probabilities, lowerLimit);

        object upper = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)node.GetArguments()[3], context), Engine.GetSettings().GetCulture());
        if (upper is ErrorValue)
            return upper;
        double upperLimit = (double)upper;
        return NumericFunctions2.Prob(values, probabilities, lowerLimit, upperLimit);
    }

    /// <summary>
    /// Evaluates a t-test over two value ranges.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the probability or an error value.</returns>
    private object EvaluateTypedArguments(FormulaNode node, EvaluationContext context)
    {
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (operand == null)
            return null;
        operand = ValueConverter.ToDoubleArray(operand, context, Engine.GetSettings().GetCulture(), true);
        if (operand is ErrorValue)
            return operand;
        double[] first = (double[])operand;

        operand = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (operand == null)
            return null;
        operand = ValueConverter.ToDoubleArray(operand, context, Engine.GetSettings().GetCulture(), true);
        if (operand is ErrorValue)
            return operand;
        double[] second = (double[])operand;

        object tailsValue = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)node.GetArguments()[2], context), Engine.GetSettings().GetCulture());
        if (tailsValue is ErrorValue)
            return tailsValue;
        // The converted number is cast to int, and only 1 or 2 tails are accepted. Anything else
        // returns Num before argument 3 is evaluated.
        int tails = (int)NumberConverter2.ToNumber(tailsValue);
        if (tails != 1 && tails != 2)
            return ErrorValue.Num;

        object typeValue = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)node.GetArguments()[3], context), Engine.GetSettings().GetCulture());
        if (typeValue is ErrorValue)
            return typeValue;
        int type = (int)NumberConverter2.ToNumber(typeValue);
        // Types 1, 2 and 3 go to ComputeTTest along with the tails; any other type returns Num.
        switch (type)
        {
            case 1:
            case 2:
            case 3:
                return TTestStatistics.ComputeTTest(first, second, tails, type);
        }
        return ErrorValue.Num;
    }

    /// <summary>
    /// Evaluates a matrix function over the given arguments.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <param name="count">Number of arguments.</param>
    /// <returns>Return the result or an error value.</returns>
    private object EvaluateArgumentList(FormulaNode node, EvaluationContext context, int count)
    {
        // Key for the decoded names that the function name is compared against below.
        int key = 8;
        object[] operands = new object[count];
        // Converts the first count arguments to matrices. An ErrorValue stops the loop and is
        // returned, so later arguments are not evaluated.
        for (int index = 0; index < count; index++)
        {
            object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[index], context);
            operand = ValueConverter.ToMatrix(operand, Engine.GetSettings().GetCulture());
            if (operand != null && operand is ErrorValue)
                return operand;
            operands[index] = operand;
        }

        // Each operand is cast to double[][]; second stays null when only one argument is given.
        double[][] first = (double[][])operands[0];
        double[][] second = null;
        if (count > 1)
            second = (double[][])operands[1];

        string name = node.GetFunctionName();
        if (name == null)
            return null;

        // The function name is compared with decoded names in order, and the first match decides
        // the operation; no match returns null.
        if (name == RecordTableEnumerator.Decode("", key))
            return NumericFunctions2.Calculate(first, second);

        if (name == RecordTableEnumerator.Decode("", key))
        {
            if (first == null)
                return null;
            // Only a square matrix has a determinant: 3 by 3 passes, while 2 by 3 returns Value.
            // The width of row 0 stands for the whole matrix.
            if (first.Length == first[0].Length)
                return MatrixZalnenor.Determinant(first);
            return ErrorValue.Value;
        }

        if (name == RecordTableEnumerator.Decode("", key))
            return ValueConverter.ToObjectMatrix(MatrixZalnenor.Inverse(first));

        if (name == RecordTableEnumerator.Decode("", key))
        {
            // Multiplication needs the column count of first to equal the row count of second. A 2
            // by 3 matrix times a 3 by 4 one gives 2 by 4; any mismatch returns Value.
            if (first[0].Length == second.Length)
                return ValueConverter.ToObjectMatrix(MatrixZalnenor.Multiply(first, second));
            return ErrorValue.Value;
        }

        return null;
    }

    /// <summary>
    /// Builds the linear regression result for the known values.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the regression matrix or an error value.</returns>
    private object EvaluateTableWithMatrix(FormulaNode node, EvaluationContext context)
    {
        // Key for the decoded text that fills the statistics cells.
        int key = 0;
        double[][] factors = null;
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (operand == null)
            return null;
        // An ErrorValue in the known values is passed back, while any other non-array operand
        // yields null.
        if (operand is ErrorValue)
            return operand;
        if (!(operand is Array))
            return null;

        double[][] data = ValueConverter.ToDoubleMatrix(operand, Engine.GetSettings().GetCulture());
        double[] line = data[0];
        int rows = data.Length;
        int cols = line.Length;
        double[] values = new double[rows * cols];
        for (int row = 0; row < rows; row++)
        {
            line = data[row];
            for (int col = 0; col < cols; col++)
                values[row * cols + col] = line[col];
        }

        // Argument 1 is optional; an ErrorValue from it is returned before argument 3 is read.
        object known = null;
        if (node.GetArguments().Count > 1)
        {
            known = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
            if (known != null && known is ErrorValue)
                return known;
        }

        // Argument 3, when present and a boolean, requests the full statistics result; any other
        // type leaves the flag false. Argument 2 is not read.
        bool statistics = false;
        if (node.GetArguments().Count > 3)
        {
            object flag = EvaluateOperand2((FormulaNode)node.GetArguments()[3], context);
            if (flag != null && flag is bool)
                statistics = (bool)flag;
        }

        if (known != null)
            factors = ValueConverter.ToDoubleMatrix(known, Engine.GetSettings().GetCulture());

        if (factors == null || factors.Length == 0)
        {
            // Without usable factors, positions 1 to N form a single factor column, one row per
            // value.
            factors = new double[values.Length][];
            for (int index = 0; index < values.Length; index++)
            {
                factors[index] = new double[1];
                factors[index][0] = index + 1;
            }
        }
        else if (factors.Length == 1 && factors[0].Length == values.Length)
        {
            factors = MatrixZalnenor.Transpose(factors);
        }
        else if (factors.Length != values.Length)
        {
            // Factors that are neither a matching single row nor one row per value cannot be
            // paired with the values, so Ref is returned. For example, four values with a 3-row
            // factor matrix fail here.
            return ErrorValue.Ref;
        }

        object[][] result = MatrixZalnenor.LinearRegression(values, factors);
        // A missing context, an array formula or the statistics flag returns the whole regression
        // matrix, with rows 2 to 4 from column 2 onward replaced by decoded text.
        if (context == null || context.IsArrayFormula() || statistics)
        {
            for (int row = 2; row < 5; row++)
            {
                object[] cells = result[row];
                for (int column = 2; column < cells.Length; column++)
                    cells[column] = RecordTableEnumerator.Decode("", key);
            }
            return result;
        }

        // Otherwise only row 0 is returned, reshaped into a column, so three coefficients give a 3
        // by 1 array.
        object[] coefficients = result[0];
        result = new object[coefficients.Length][];
        for (int index = 0; index < coefficients.Length; index++)
            result[index] = new object[] { coefficients[index] };
        return result;
    }

    /// <summary>
    /// Transposes an array operand.
    /// </summary>
    /// <param name="node">Function node.</param>
    /// <param name="context">Evaluation context.</param>
    /// <returns>Return the transposed array, or the operand itself when it is no array.</returns>
    private object ConvertArrayOperand(FormulaNode node, EvaluationContext context)
    {
        object operand = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        // Non-array operands, null included, are returned unchanged.
        if (!(operand is Array))
            return operand;
        // A double[][] is transposed as numbers. Every other array is cast to object[][], so it
        // must have that type for the cast to succeed.
        if (operand is double[][])
            return MatrixZalnenor.Transpose((double[][])operand);
        return MatrixZalnenor.Transpose((object[][])operand);
    }
}
