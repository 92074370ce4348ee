using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Fits an exponential curve to the known values and returns its coefficients.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateLogMatrix(FormulaNode3 node, EvalContext context)
    {
        double[][] knownX = null;
        FormulaNode3 child = (FormulaNode3)node.qqd()[0];
        object value = zuf(child, context);
        if (value == null)
        {
            return null;
        }

        if (!(value is Array))
        {
            return null;
        }

        double[][] rows = ValueConverter.aleq(value, Context.aely().ytl());
        double[] row = rows[0];
        int rowCount = rows.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = rows[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        for (int index = 0; index < knownY.Length; index++)
        {
            if (knownY[index] <= 0d)
            {
                return ErrorValue.Num;
            }

            knownY[index] = Math.Log(knownY[index]);
        }

        if (node.qqd().Count > 1)
        {
            child = (FormulaNode3)node.qqd()[1];
            knownX = ValueConverter.aleq(zuf(child, context), Context.aely().ytl());
        }

        if (knownX == null || knownX.Length == 0)
        {
            knownX = new double[knownY.Length][];
            for (int index = 0; index < knownY.Length; index++)
            {
                knownX[index] = new double[1];
                knownX[index][0] = index + 1;
            }
        }
        else if (knownX.Length == 1 && knownX[0].Length == knownY.Length)
        {
            knownX = MatrixZalnenor.aeyk(knownX);
        }

        object[][] result = MatrixZalnenor.aeyg(knownY, knownX);
        for (int index = 0; index < result[0].Length; index++)
        {
            result[0][index] = Math.Exp((double)result[0][index]);
        }

        for (int rowIndex = 2; rowIndex < 5; rowIndex++)
        {
            object[] statisticsRow = result[rowIndex];
            for (int index = 2; index < statisticsRow.Length; index++)
            {
                statisticsRow[index] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            }
        }

        return result;
    }

    /// <summary>
    /// Evaluates a statistic of two arrays with one or two numeric arguments.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateStatistic(FormulaNode3 node, EvalContext context)
    {
        object value = zuf((FormulaNode3)node.qqd()[0], context);
        if (value == null)
        {
            return null;
        }

        object converted = ValueConverter.alep(value, context, Context.aely().ytl(), true);
        if (converted is ErrorValue)
        {
            return converted;
        }

        double[] firstArray = (double[])converted;
        value = zuf((FormulaNode3)node.qqd()[1], context);
        if (value == null)
        {
            return null;
        }

        converted = ValueConverter.alep(value, context, Context.aely().ytl(), true);
        if (converted is ErrorValue)
        {
            return converted;
        }

        double[] secondArray = (double[])converted;
        object third = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[2], context), Context.aely().ytl());
        if (third is ErrorValue)
        {
            return third;
        }

        double thirdValue = (double)third;
        if (node.qqd().Count <= 3)
        {
            return ArrayConverter2.antc(firstArray, secondArray, thirdValue);
        }

        object fourth = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[3], context), Context.aely().ytl());
        if (fourth is ErrorValue)
        {
            return fourth;
        }

        double fourthValue = (double)fourth;
        return ArrayConverter2.antc(firstArray, secondArray, thirdValue, fourthValue);
    }

    /// <summary>
    /// Converts the value of the first argument.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateScalarConversion(FormulaNode3 node, EvalContext context)
    {
        object value = zuf((FormulaNode3)node.qqd()[0], context);
        return ScalarConverter.asve(value);
    }

    /// <summary>
    /// Returns the code of the first character of the text.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateText4(FormulaNode3 node, EvalContext context)
    {
        object value = zuf((FormulaNode3)node.qqd()[0], context);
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

    /// <summary>
    /// Formats the value of the first argument.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateFormat(FormulaNode3 node, EvalContext context)
    {
        object value = zuf((FormulaNode3)node.qqd()[0], context);
        return ValueFormatter.azpe(value);
    }

    /// <summary>
    /// Compares two arrays with the given number of tails and test type.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateLookup3(FormulaNode3 node, EvalContext context)
    {
        object value = zuf((FormulaNode3)node.qqd()[0], context);
        if (value == null)
        {
            return null;
        }

        value = ValueConverter.alep(value, context, Context.aely().ytl(), true);
        if (value is ErrorValue)
        {
            return value;
        }

        double[] firstArray = (double[])value;
        value = zuf((FormulaNode3)node.qqd()[1], context);
        if (value == null)
        {
            return null;
        }

        value = ValueConverter.alep(value, context, Context.aely().ytl(), true);
        if (value is ErrorValue)
        {
            return value;
        }

        double[] secondArray = (double[])value;
        object tailsValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[2], context), Context.aely().ytl());
        if (tailsValue is ErrorValue)
        {
            return tailsValue;
        }

        int tails = (int)NumberConverter.jtg(tailsValue);
        if (tails != 1 && tails != 2)
        {
            return ErrorValue.Num;
        }

        object typeValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[3], context), Context.aely().ytl());
        if (typeValue is ErrorValue)
        {
            return typeValue;
        }

        int type = (int)NumberConverter.jtg(typeValue);
        switch (type)
        {
            case 1:
            case 2:
            case 3:
                return TableLookup.azpd(firstArray, secondArray, tails, type);
            default:
                return ErrorValue.Num;
        }
    }

    /// <summary>
    /// Evaluates a matrix function on the given number of array arguments.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <param name="argumentCount">the number of arguments to evaluate</param>
    /// <returns>the object of the calculate result</returns>
    private object EvaluateArrayArguments(FormulaNode3 node, EvalContext context, int argumentCount)
    {
        object[] arguments = new object[argumentCount];
        for (int index = 0; index < argumentCount; index++)
        {
            FormulaNode3 child = (FormulaNode3)node.qqd()[index];
            object value = zuf(child, context);
            value = ValueConverter.aler(value, Context.aely().ytl());
            if (value is ErrorValue)
            {
                return value;
            }

            arguments[index] = value;
        }

        double[][] firstMatrix = (double[][])arguments[0];
        double[][] secondMatrix = null;
        if (argumentCount > 1)
        {
            secondMatrix = (double[][])arguments[1];
        }

        string functionName = node.qqa();
        if (functionName == null)
        {
            return null;
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return ArrayConverter2.antc(firstMatrix, secondMatrix);
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            if (firstMatrix == null)
            {
                return null;
            }

            if (firstMatrix.Length == firstMatrix[0].Length)
            {
                return MatrixZalnenor.aeyh(firstMatrix);
            }

            return ErrorValue.Value;
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return ValueConverter.alep(MatrixZalnenor.aeyj(firstMatrix));
        }

        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            if (firstMatrix[0].Length == secondMatrix.Length)
            {
                return ValueConverter.alep(MatrixZalnenor.aeyh(firstMatrix, secondMatrix));
            }

            return ErrorValue.Value;
        }

        return null;
    }

    /// <summary>
    /// Fits a line to the known values and returns its coefficients, with statistics when requested.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculated result</returns>
    private object EvaluateExpMatrix(FormulaNode3 node, EvalContext context)
    {
        double[][] knownX = null;
        FormulaNode3 child = (FormulaNode3)node.qqd()[0];
        object value = zuf(child, context);
        if (value == null)
        {
            return null;
        }

        if (value is ErrorValue)
        {
            return value;
        }

        if (!(value is Array))
        {
            return null;
        }

        double[][] rows = ValueConverter.aleq(value, Context.aely().ytl());
        double[] row = rows[0];
        int rowCount = rows.Length;
        int columnCount = row.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            row = rows[rowIndex];
            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                knownY[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
        }

        object knownXValue = null;
        if (node.qqd().Count > 1)
        {
            child = (FormulaNode3)node.qqd()[1];
            knownXValue = zuf(child, context);
            if (knownXValue is ErrorValue)
            {
                return knownXValue;
            }
        }

        bool withStatistics = false;
        if (node.qqd().Count > 3)
        {
            child = (FormulaNode3)node.qqd()[3];
            object statisticsValue = zuf(child, context);
            if (statisticsValue is bool)
            {
                withStatistics = (bool)statisticsValue;
            }
        }

        if (knownXValue != null)
        {
            knownX = ValueConverter.aleq(knownXValue, Context.aely().ytl());
        }

        if (knownX == null || knownX.Length == 0)
        {
            knownX = new double[knownY.Length][];
            for (int index = 0; index < knownY.Length; index++)
            {
                knownX[index] = new double[1];
                knownX[index][0] = index + 1;
            }
        }
        else if (knownX.Length != knownY.Length)
        {
            if (knownX[0].Length != knownY.Length)
            {
                return ErrorValue.Ref;
            }

            knownX = MatrixZalnenor.aeyk(knownX);
        }

        object[][] result = MatrixZalnenor.aeyg(knownY, knownX);
        if (context == null || context.tqp() || withStatistics)
        {
            for (int rowIndex = 2; rowIndex < 5; rowIndex++)
            {
                object[] statisticsRow = result[rowIndex];
                for (int index = 2; index < statisticsRow.Length; index++)
                {
                    statisticsRow[index] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                }
            }

            return result;
        }

        object[] coefficients = result[0];
        result = new object[coefficients.Length][];
        for (int index = 0; index < coefficients.Length; index++)
        {
            result[index] = new object[] { coefficients[index] };
        }

        return result;
    }

    /// <summary>
    /// Transposes the array of the first argument.
    /// </summary>
    /// <param name="node">the node of the calculated formula</param>
    /// <param name="context">the evaluation context of the formula</param>
    /// <returns>the object of the calculated result</returns>
    private object EvaluateArrayConversion(FormulaNode3 node, EvalContext context)
    {
        FormulaNode3 child = (FormulaNode3)node.qqd()[0];
        object value = zuf(child, context);
        if (!(value is Array))
        {
            return value;
        }

        if (value is double[][])
        {
            return MatrixZalnenor.aeyk((double[][])value);
        }

        return MatrixZalnenor.aeyh((object[][])value);
    }
}
