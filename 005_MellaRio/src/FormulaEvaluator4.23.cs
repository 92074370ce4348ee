/*
 * Evaluates statistical and matrix spreadsheet functions for FormulaEvaluator4. Each method
 * evaluates its argument nodes with EvaluateNode against the current cell, converts the results
 * through ValueConverter, and hands the numbers to StatisticsToolkit, ArrayFunctions or
 * ArrayStatistics. The regression methods share one pattern: they flatten the dependent values row
 * by row, then build or reshape a known-value matrix with one row per value. They then
 * post-process the object table from StatisticsToolkit.BuildStatisticsTable. Conversion errors are
 * returned as the result rather than thrown, and several methods return null when an argument
 * evaluates to null.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    #region Statistics
    /// <summary>
    /// Builds a seven-row table from a regression of the second argument's values
    /// against the first argument.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object BuildRecordTable(RecordNode node, Cell4 cell)
    {
        // The second argument supplies the values that get flattened, and the first supplies the
        // known matrix read further down.
        RecordNode child = (RecordNode)node.Children[1];
        object data = EvaluateNode(child, cell);
        if (data == null)
            return null;
        // Only array results are processed, so a scalar second argument gives null instead of a
        // table.
        if (!(data is Array))
            return null;

        // The matrix is flattened row-major, with the first row's length used as the width for
        // every row. In a 2×3 matrix, the element at row 1, column 2 lands at index 1*3+2 = 5.
        double[][] matrix = ValueConverter.ToDoubleMatrix(data, Context.GetWorkbook().GetOptions());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] values = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                values[rowIndex * columnCount + columnIndex] = row[columnIndex];
        }

        child = (RecordNode)node.Children[0];
        // The known values stay a matrix, and the length of their first row sets the width of
        // every output row.
        double[][] known = ValueConverter.ToDoubleMatrix(EvaluateNode(child, cell), Context.GetWorkbook().GetOptions());
        object[][] statistics = StatisticsToolkit.BuildStatisticsTable(values, known);
        object[][] table = new object[7][];
        int count = known[0].Length;
        for (int tableRow = 0; tableRow < 7; tableRow++)
        {
            table[tableRow] = new object[count];
            switch (tableRow)
            {
                case 0:
                    // Rows 0, 3 and 5 get a value only in their first cell, built from
                    // RecordTableEnumerator.DecodeString. Their other cells stay null.
                    table[0][0] = RecordTableEnumerator.DecodeString("", 8) + count.ToString() + RecordTableEnumerator.DecodeString("", 8);
                    break;
                case 1:
                    for (int index = 0; index < count; index++)
                    {
                        int number = index + 1;
                        // Row 1 numbers the columns from 1, so with count 3 the labels carry 1, 2
                        // and 3.
                        table[1][index] = RecordTableEnumerator.DecodeString("", 8) + number.ToString() + RecordTableEnumerator.DecodeString("", 8);
                    }
                    break;
                case 2:
                    for (int index = 0; index < count; index++)
                        table[2][index] = statistics[0][count - index - 1];
                    break;
                case 3:
                    table[3][0] = RecordTableEnumerator.DecodeString("", 8);
                    break;
                case 4:
                    // This takes the entry just past the reversed ones, statistics[0][count],
                    // which is index 3 when count is 3.
                    table[4][0] = statistics[0][count];
                    break;
                case 5:
                    table[5][0] = RecordTableEnumerator.DecodeString("", 8);
                    break;
                case 6:
                    // Only the second entry of the third statistics row is kept.
                    table[6][0] = statistics[2][1];
                    break;
            }
        }
        return table;
    }

    /// <summary>
    /// Fits the logarithms of the first argument's values and returns the
    /// statistics table with exponentiated coefficients.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object ComputeExpTable(RecordNode node, Cell4 cell)
    {
        double[][] known = null;
        // Here the first argument holds the values and the optional second one holds the known
        // matrix, the reverse of BuildRecordTable.
        RecordNode child = (RecordNode)node.Children[0];
        object data = EvaluateNode(child, cell);
        if (data == null)
            return null;
        if (!(data is Array))
            return null;

        double[][] matrix = ValueConverter.ToDoubleMatrix(data, Context.GetWorkbook().GetOptions());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] values = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                values[rowIndex * columnCount + columnIndex] = row[columnIndex];
        }

        // Logarithms are taken in place. The first value that is zero or negative ends the
        // evaluation with ErrorValue.Num, since its logarithm is undefined.
        for (int index = 0; index < values.Length; index++)
        {
            if (values[index] <= 0d)
                return ErrorValue.Num;
            values[index] = Math.Log(values[index]);
        }

        if (node.Children.Count > 1)
        {
            child = (RecordNode)node.Children[1];
            known = ValueConverter.ToDoubleMatrix(EvaluateNode(child, cell), Context.GetWorkbook().GetOptions());
        }

        // With no usable known values, a single column 1..n is built, so five values get the known
        // rows {1}, {2}, {3}, {4} and {5}.
        if (known == null || known.Length == 0)
        {
            known = new double[values.Length][];
            for (int index = 0; index < values.Length; index++)
            {
                known[index] = new double[1];
                known[index][0] = index + 1;
            }
        }
        else if (known.Length == 1 && known[0].Length == values.Length)
        {
            // A single row as long as the values is turned into a column, so each value gets its
            // own known row. Other shapes pass through unchanged.
            known = StatisticsToolkit.TransposeMatrix(known);
        }

        object[][] table = StatisticsToolkit.BuildStatisticsTable(values, known);
        // This undoes the logarithm on the coefficient row. Each entry is cast to double, so that
        // row must hold boxed doubles.
        for (int index = 0; index < table[0].Length; index++)
            table[0][index] = Math.Exp((double)table[0][index]);

        // In rows 2 to 4, every cell from column 2 onward is replaced by a decoded string, while
        // columns 0 and 1 keep their computed entries.
        for (int tableRow = 2; tableRow < 5; tableRow++)
        {
            object[] cells = table[tableRow];
            for (int index = 2; index < cells.Length; index++)
                cells[index] = RecordTableEnumerator.DecodeString("", 16);
        }
        return table;
    }

    /// <summary>
    /// Evaluates a function over two ranges with a lower and an optional upper limit.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object EvaluateRangeFunction(RecordNode node, Cell4 cell)
    {
        object data = EvaluateNode((RecordNode)node.Children[0], cell);
        if (data == null)
            return null;
        // Both ranges are converted with the true flag. An ErrorValue result is returned unchanged
        // before any cast to double[].
        object first = ValueConverter.ToDoubleArray(data, cell, Context.GetWorkbook().GetOptions(), true);
        if (first is ErrorValue)
            return first;
        double[] firstValues = (double[])first;

        data = EvaluateNode((RecordNode)node.Children[1], cell);
        if (data == null)
            return null;
        object second = ValueConverter.ToDoubleArray(data, cell, Context.GetWorkbook().GetOptions(), true);
        if (second is ErrorValue)
            return second;
        double[] secondValues = (double[])second;

        // The lower limit is converted with ToNumber and returned as is if that yields an error.
        object lower = ValueConverter.ToNumber(EvaluateNode((RecordNode)node.Children[2], cell), Context.GetWorkbook().GetOptions());
        if (lower is ErrorValue)
            return lower;
        double lowerLimit = (double)lower;

        // Three arguments select the overload without an upper limit, and a fourth argument
        // selects the two-limit overload.
        if (node.Children.Count <= 3)
            return ArrayFunctions.Compute(firstValues, secondValues, lowerLimit);

        object upper = ValueConverter.ToNumber(EvaluateNode((RecordNode)node.Children[3], cell), Context.GetWorkbook().GetOptions());
        if (upper is ErrorValue)
            return upper;
        double upperLimit = (double)upper;
        return ArrayFunctions.Compute(firstValues, secondValues, lowerLimit, upperLimit);
    }

    /// <summary>
    /// Evaluates a test over two ranges; the tails must be 1 or 2 and the type 1, 2 or 3.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object EvaluateNumericFunction(RecordNode node, Cell4 cell)
    {
        object data = EvaluateNode((RecordNode)node.Children[0], cell);
        if (data == null)
            return null;
        data = ValueConverter.ToDoubleArray(data, cell, Context.GetWorkbook().GetOptions(), true);
        if (data is ErrorValue)
            return data;
        double[] firstValues = (double[])data;

        data = EvaluateNode((RecordNode)node.Children[1], cell);
        if (data == null)
            return null;
        data = ValueConverter.ToDoubleArray(data, cell, Context.GetWorkbook().GetOptions(), true);
        if (data is ErrorValue)
            return data;
        double[] secondValues = (double[])data;

        // Both ranges are converted before tails and type are checked, so an error in a range is
        // reported ahead of an invalid tails or type.
        object tailsValue = ValueConverter.ToNumber(EvaluateNode((RecordNode)node.Children[2], cell), Context.GetWorkbook().GetOptions());
        if (tailsValue is ErrorValue)
            return tailsValue;
        // The cast to int truncates. A tails argument of 2.9 counts as 2 and is accepted, while
        // 0.5 becomes 0 and gives ErrorValue.Num.
        int tails = (int)ValueConverter3.ToDouble(tailsValue);
        if (tails != 1 && tails != 2)
            return ErrorValue.Num;

        object typeValue = ValueConverter.ToNumber(EvaluateNode((RecordNode)node.Children[3], cell), Context.GetWorkbook().GetOptions());
        if (typeValue is ErrorValue)
            return typeValue;
        // The type is truncated the same way, so 3.7 runs as type 3. Any result outside 1 to 3
        // falls through to ErrorValue.Num.
        int testType = (int)ValueConverter3.ToDouble(typeValue);
        switch (testType)
        {
            case 1:
            case 2:
            case 3:
                return ArrayStatistics.ComputeTest(firstValues, secondValues, tails, testType);
        }
        return ErrorValue.Num;
    }
    #endregion

    #region Matrix
    /// <summary>
    /// Evaluates a matrix function chosen by the node's name.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <param name="argumentCount">number of arguments</param>
    /// <returns></returns>
    private object EvaluateTextFunction(RecordNode node, Cell4 cell, int argumentCount)
    {
        // Every argument is converted with ToMatrix, and the first error value stops the loop and
        // is returned.
        object[] arguments = new object[argumentCount];
        for (int index = 0; index < argumentCount; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object data = EvaluateNode(child, cell);
            data = ValueConverter.ToMatrix(data, Context.GetWorkbook().GetOptions());
            if (data is ErrorValue)
                return data;
            arguments[index] = data;
        }

        double[][] first = (double[][])arguments[0];
        // The variable second stays null when only one argument is given, so branches that read it
        // need at least two arguments.
        double[][] second = null;
        if (argumentCount > 1)
            second = (double[][])arguments[1];

        string name = node.Name;
        if (name == null)
            return null;

        // The node name is compared with strings from DecodeString in order, and the first equal
        // one decides which operation runs. An unmatched name gives null.
        if (name == RecordTableEnumerator.DecodeString("", 12))
            return ArrayFunctions.Compute(first, second);

        if (name == RecordTableEnumerator.DecodeString("", 12))
        {
            if (first == null)
                return null;
            // The determinant needs a square matrix, judged by the first row's length, so a 2×3
            // input gives ErrorValue.Value.
            if (first.Length == first[0].Length)
                return StatisticsToolkit.ComputeDeterminant(first);
            return ErrorValue.Value;
        }

        // Results of the inverse and the product are wrapped by ToArrayResult before being
        // returned.
        if (name == RecordTableEnumerator.DecodeString("", 12))
            return ValueConverter.ToArrayResult(StatisticsToolkit.InvertMatrix(first));

        if (name == RecordTableEnumerator.DecodeString("", 12))
        {
            // The column count of first, taken from its first row, must equal the row count of
            // second. So 2×3 by 3×4 works, while 2×3 by 2×3 gives ErrorValue.Value.
            if (first[0].Length == second.Length)
                return ValueConverter.ToArrayResult(StatisticsToolkit.MultiplyMatrices(first, second));
            return ErrorValue.Value;
        }

        return null;
    }

    /// <summary>
    /// Builds the linear regression table; without statistics only the coefficients
    /// are returned as a single column.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object BuildMatrixTable(RecordNode node, Cell4 cell)
    {
        double[][] known = null;
        RecordNode child = (RecordNode)node.Children[0];
        object data = EvaluateNode(child, cell);
        if (data == null)
            return null;
        // Unlike BuildRecordTable, an error from the first argument is passed back instead of
        // becoming null.
        if (data is ErrorValue)
            return data;
        if (!(data is Array))
            return null;

        double[][] matrix = ValueConverter.ToDoubleMatrix(data, Context.GetWorkbook().GetOptions());
        double[] row = matrix[0];
        int rowCount = matrix.Length;
        int columnCount = row.Length;
        double[] values = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = matrix[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                values[rowIndex * columnCount + columnIndex] = row[columnIndex];
        }

        object second = null;
        if (node.Children.Count > 1)
        {
            child = (RecordNode)node.Children[1];
            second = EvaluateNode(child, cell);
            // An error from the second argument is returned at once. Other values become the known
            // matrix only after the flag is read.
            if (second is ErrorValue)
                return second;
        }

        bool withStatistics = false;
        // The statistics flag comes from the fourth argument, and only a boolean result counts;
        // anything else leaves it false. The third argument is never evaluated here.
        if (node.Children.Count > 3)
        {
            child = (RecordNode)node.Children[3];
            object flag = EvaluateNode(child, cell);
            if (flag is bool)
                withStatistics = (bool)flag;
        }

        if (second != null)
            known = ValueConverter.ToDoubleMatrix(second, Context.GetWorkbook().GetOptions());

        if (known == null || known.Length == 0)
        {
            known = new double[values.Length][];
            for (int index = 0; index < values.Length; index++)
            {
                known[index] = new double[1];
                known[index][0] = index + 1;
            }
        }
        else if (known.Length == 1 && known[0].Length == values.Length)
        {
            known = StatisticsToolkit.TransposeMatrix(known);
        }
        else if (known.Length != values.Length)
        {
            // Known values that are not empty, not a matching single row and not one row per value
            // give ErrorValue.Ref. For example, 4 values with 3 known rows give this error.
            return ErrorValue.Ref;
        }

        object[][] table = StatisticsToolkit.BuildStatisticsTable(values, known);
        // The full table is kept when there is no cell, when cell.HasStyleFlag() is true, or when
        // statistics were requested. Rows 2 to 4 past column 1 are then filled with a decoded
        // string.
        if (cell == null || cell.HasStyleFlag() || withStatistics)
        {
            for (int tableRow = 2; tableRow < 5; tableRow++)
            {
                object[] cells = table[tableRow];
                for (int index = 2; index < cells.Length; index++)
                    cells[index] = RecordTableEnumerator.DecodeString("", 12);
            }
            return table;
        }

        // Otherwise only the coefficient row is returned, turned into a column, so three
        // coefficients become a 3×1 table.
        object[] coefficients = table[0];
        table = new object[coefficients.Length][];
        for (int index = 0; index < coefficients.Length; index++)
            table[index] = new object[] { coefficients[index] };
        return table;
    }

    /// <summary>
    /// Transposes the evaluated argument when it is an array.
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="cell">cell</param>
    /// <returns></returns>
    private object ConvertToJaggedArray(RecordNode node, Cell4 cell)
    {
        RecordNode child = (RecordNode)node.Children[0];
        object data = EvaluateNode(child, cell);
        // Results that are not arrays, including null, are returned as they are.
        if (!(data is Array))
            return data;
        // Numeric jagged arrays go to TransposeMatrix, and any other array is cast to object[][]
        // for TransposeObjectTable.
        if (!(data is double[][]))
            return StatisticsToolkit.TransposeObjectTable((object[][])data);
        return StatisticsToolkit.TransposeMatrix((double[][])data);
    }
    #endregion
}
