using System;
using System.Collections;





internal partial class FormulaEvaluator
{
    /// <summary>
    /// 按线性拟合计算新值。
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private object EvaluateScaled(FormulaNode formula, EvaluationContext environment)
    {
        // st collects the first operand's numbers as one flat list, and x must end up the same
        // length or ErrorValue.ᜆ is returned.
        double[] st = null;
        double[][] array = null;
        double[] ost = null;
        double[] x = null;
        Int32 rowCount;
        Int32 columnCount;
        Int32 row;
        Int32 column;
        double[][] knownValues = null;
        double[][] newValues = null;
        bool @const;

        // Operand 0 holds the y values; a null or non-array result yields null, and an ErrorValue
        // is passed through unchanged.
        FormulaNode rngEnv = (FormulaNode)formula.ᜃ()[0];
        object value = EvaluateOperand2(rngEnv, environment);

        if (value == null)
            return null;
        else if (value is ErrorValue)
            return value;
        else if (!(value is System.Array))
            return null;

        // Columns are counted from the first row only, and each row is copied into st at row *
        // columnCount + column, so in a 2 by 3 block the item at row 1, column 1 lands at index 4.
        array = ValueConverter.ᜅ(value, Engine.ᜧ().mdd());
        ost = array[0];
        rowCount = array.Length;
        columnCount = ost.Length;
        st = new double[rowCount * columnCount];

        for (row = 0; row < rowCount; row++)
        {
            ost = array[row];

            for (column = 0; column < columnCount; column++)
            {
                st[row * columnCount + column] = ost[column];
            }
        }

        // Operands are read in the order 2, 3, 1, so an error in the third operand is returned
        // before one in the second.
        if (formula.ᜃ().Count > 2)
        {
            object value3 = EvaluateOperand2((FormulaNode)formula.ᜃ()[2], environment);

            if (value3 is ErrorValue)
                return value3;

            newValues = ValueConverter.ᜅ(value3, Engine.ᜧ().mdd());
        }

        // @const stays true unless operand 3 evaluates to a bool; any other type leaves it
        // unchanged, and it is passed as the third argument to MatrixZalnenor.ᜀ.
        @const = true;

        if (formula.ᜃ().Count > 3)
        {
            object value4 = EvaluateOperand2((FormulaNode)formula.ᜃ()[3], environment);

            if (value4 is bool)
                @const = (bool)value4;
        }

        if (formula.ᜃ().Count > 1)
        {
            object value2 = EvaluateOperand2((FormulaNode)formula.ᜃ()[1], environment);

            if (value2 is ErrorValue)
                return value2;

            knownValues = ValueConverter.ᜅ(value2, Engine.ᜧ().mdd());
        }

        // With no known x values, x defaults to 1..n over the flattened y values, so four y values
        // give x = {1, 2, 3, 4}; storing it in knownValues also makes it the default set of new x
        // values later.
        if (knownValues == null || knownValues.Length == 0)
        {
            x = new double[st.Length];
            for (Int32 i = 0; i < st.Length; i += 1)
                x[i] = i + 1;

            knownValues = new double[1][];
            knownValues[0] = x;
        }
        else
        {
            // A block holding one value per row, with as many rows as there are known values, is
            // passed through MatrixZalnenor.ᜂ before its first row is taken as the x values.
            if (knownValues.Length == st.Length && knownValues[0].Length == 1)
                knownValues = MatrixZalnenor.ᜂ(knownValues);

            x = knownValues[0];

            // An empty first row falls back to the same 1..n sequence.
            if (x == null || x.Length == 0)
            {
                x = new double[st.Length];
                for (Int32 i = 0; i < st.Length; i += 1)
                    x[i] = i + 1;
            }
        }

        if (x.Length != st.Length)
            return ErrorValue.ᜆ;

        // Only coefficients[0] and coefficients[1] are used below.
        double[] coefficients = MatrixZalnenor.ᜀ(st, x, @const);

        // Without operand 2, results are computed at the known x values themselves, keeping their
        // row and column shape.
        if (newValues == null)
            newValues = knownValues;

        object[][] result = new object[newValues.Length][];

        for (row = 0; row < newValues.Length; row += 1)
        {
            result[row] = new object[newValues[row].Length];

            for (column = 0; column < newValues[row].Length; column += 1)
            {
                // Each result is coefficients[0] * x + coefficients[1]; with 2 and 1 at x = 3 this
                // gives 7.
                result[row][column] = coefficients[0] * newValues[row][column] + coefficients[1];
            }
        }

        return result;
    }

    /// <summary>
    /// 按指数拟合计算新值。
    /// </summary>
    /// <param name="formula">函数。</param>
    /// <returns></returns>
    private object EvaluateExponential(FormulaNode formula, EvaluationContext environment)
    {
        double[] st = null;
        double[][] funcOld = null;
        double[] oyNew = null;
        double[] x = null;
        Int32 rowCount;
        Int32 columnCount;
        Int32 row;
        Int32 column;
        double[][] knownValues = null;
        double[][] newValues = null;
        object value2 = null;
        bool @const;

        FormulaNode rngEnv = (FormulaNode)formula.ᜃ()[0];
        object value = EvaluateOperand2(rngEnv, environment);

        if (value == null)
            return null;
        else if (value is ErrorValue)
            return value;
        else if (!(value is System.Array))
            return null;

        funcOld = ValueConverter.ᜅ(value, Engine.ᜧ().mdd());
        oyNew = funcOld[0];
        rowCount = funcOld.Length;
        columnCount = oyNew.Length;
        st = new double[rowCount * columnCount];

        for (row = 0; row < rowCount; row++)
        {
            oyNew = funcOld[row];

            for (column = 0; column < columnCount; column++)
            {
                st[row * columnCount + column] = oyNew[column];
            }
        }

        // Operand 1 is evaluated here so its error surfaces before operands 2 and 3 are read, but
        // it is only converted to numbers after those.
        if (formula.ᜃ().Count > 1)
        {
            value2 = EvaluateOperand2((FormulaNode)formula.ᜃ()[1], environment);

            if (value2 is ErrorValue)
                return value2;
        }

        if (formula.ᜃ().Count > 2)
        {
            object value3 = EvaluateOperand2((FormulaNode)formula.ᜃ()[2], environment);

            if (value3 is ErrorValue)
                return value3;

            newValues = ValueConverter.ᜅ(value3, Engine.ᜧ().mdd());
        }

        @const = true;

        if (formula.ᜃ().Count > 3)
        {
            object value4 = EvaluateOperand2((FormulaNode)formula.ᜃ()[3], environment);

            if (value4 is bool)
                @const = (bool)value4;
        }

        if (value2 != null)
            knownValues = ValueConverter.ᜅ(value2, Engine.ᜧ().mdd());

        // Unlike EvaluateScaled, the default x sequence is not stored in knownValues, which is why
        // newValues can still be null further down.
        if (knownValues == null || knownValues.Length == 0)
        {
            x = new double[st.Length];
            for (Int32 i = 0; i < st.Length; i += 1)
                x[i] = i + 1;
        }
        else
        {
            // Same handling of a column of single values as in EvaluateScaled.
            if (knownValues.Length == st.Length && knownValues[0].Length == 1)
                knownValues = MatrixZalnenor.ᜂ(knownValues);

            x = knownValues[0];

            if (x == null || x.Length == 0)
            {
                x = new double[st.Length];
                for (Int32 i = 0; i < st.Length; i += 1)
                    x[i] = i + 1;
            }
        }

        if (x.Length != st.Length)
            return ErrorValue.ᜆ;

        // Taking natural logs of y lets the same linear coefficient call serve here, and it
        // happens only after the length check passes.
        for (Int32 i = 0; i < st.Length; i += 1)
            st[i] = System.Math.Log(st[i]);

        double[] coefficients = MatrixZalnenor.ᜀ(st, x, @const);

        if (newValues == null)
            newValues = knownValues;

        // Reached when neither operand 1 nor operand 2 supplied values; results are then taken at
        // 1..n, matching the default x.
        if (newValues == null)
        {
            newValues = new double[1][];
            newValues[0] = new double[st.Length];
            for (Int32 i = 0; i < st.Length; i += 1)
                newValues[0][i] = i + 1;
        }

        object[][] result = new object[newValues.Length][];

        for (row = 0; row < newValues.Length; row += 1)
        {
            result[row] = new object[newValues[row].Length];

            for (column = 0; column < newValues[row].Length; column += 1)
            {
                // The linear value is exponentiated back: with coefficients 0.5 and 1 at x = 2
                // this is Exp(2), about 7.389.
                result[row][column] =
                    System.Math.Exp(coefficients[0] * newValues[row][column] + coefficients[1]);
            }
        }

        return result;
    }

    /// <summary>
    /// 合并行数相同的数据块。
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private object ConcatenateBlocks(FormulaNode formula, EvaluationContext environment)
    {
        // One slot per operand; a slot left null because ValueConverter.ᜅ returned null is
        // rejected in the second loop.
        double[][][] blocks = new double[formula.ᜃ().Count][][];
        Int32 rowCount;

        for (Int32 i = 0; i < formula.ᜃ().Count; i += 1)
        {
            FormulaNode rngEnv = (FormulaNode)formula.ᜃ()[i];
            object value = EvaluateOperand2(rngEnv, environment);

            if (value is ErrorValue)
                return value;

            double[][] block = ValueConverter.ᜅ(value, Engine.ᜧ().mdd());

            if (block != null)
                blocks[i] = block;
        }

        // The first block sets the required row count, and a later block with a different count,
        // such as 3 rows after 2, returns ErrorValue.ᜈ; column counts may differ.
        rowCount = -1;

        for (Int32 i = 0; i < blocks.Length; i += 1)
        {
            if (blocks[i] == null)
                return ErrorValue.ᜈ;

            if (i == 0)
                rowCount = blocks[i].Length;
            else if (rowCount != blocks[i].Length)
                return ErrorValue.ᜈ;
        }

        // An empty operand list skips both loops and passes an empty array here.
        return MatrixZalnenor.ᜀ(blocks);
    }

    /// <summary>
    /// 两组数值运算。
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private object EvaluateOperands(FormulaNode formula, EvaluationContext environment)
    {
        double[] array = null;
        double[] array2 = null;

        object[][] result;

        // Either operand converting to null makes the whole result null, and the second operand is
        // not read if the first one does.
        array = ToDoubleArray((FormulaNode)formula.ᜃ()[0], environment);

        if (array == null)
            return null;

        array2 = ToDoubleArray((FormulaNode)formula.ᜃ()[1], environment);

        if (array2 == null)
            return null;

        bool flag = false;
        // The flag set through the out parameter is not read; the helper's output is turned into a
        // jagged object array by ValueConverter.ᜀ.
        result = ValueConverter.ᜀ(NumericFunctions2.ᜀ(array, array2, out flag));

        return result;
    }

    /// <summary>
    /// 几何平均值。
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private object EvaluateGeometricMean(FormulaNode formula, EvaluationContext environment)
    {
        object eIn = null;
        // result holds the running product and count the number of factors, and the mean is the
        // count-th root: 2 and 8 give a product of 16, count 2, and 16^(1/2) = 4.
        double result = 1.0;
        Int32 count = 0;

        for (Int32 i = 0; i < formula.ᜃ().Count; i += 1)
        {
            FormulaNode rngEnv = (FormulaNode)formula.ᜃ()[i];
            eIn = EvaluateOperand2(rngEnv, environment);

            // Array operands are expanded into values by ValueConverter.ᜀ, and each item is then
            // cast to double.
            if (eIn is System.Array)
            {
                ArrayList values = new ArrayList();
                eIn = ValueConverter.ᜀ(values, eIn, environment, false, false, false, false, Engine.ᜧ().mdd(), false);

                if (eIn is ErrorValue)
                    return eIn;

                // Array items get the same zero and sign checks that single values get below.
                for (Int32 j = 0; j < values.Count; j += 1)
                {
                    double item = (double)values[j];

                    if (item == 0)
                        return 0d;

                    if (item < 0)
                        return ErrorValue.ᜅ;

                    result = result * item;
                }

                // Each array item counts as one factor, so {2, 8} weighs the same as two single
                // operands.
                count += values.Count;
                continue;
            }

            // A null single operand becomes 0 and so makes the whole result 0.
            if (eIn != null)
                eIn = ValueConverter.ᜁ(Engine, eIn, false);
            else
                eIn = 0d;

            if (eIn is ErrorValue)
                return eIn;

            double number = (double)eIn;

            //判断数字是否为0
            if (number == 0)
                return 0d;

            // The first zero returns 0 at once and the first negative returns ErrorValue.ᜅ, so
            // later operands are not evaluated.
            if (number < 0)
                return ErrorValue.ᜅ;

            result = result * number;
            count += 1;
        }

        // With no factors counted, for example only empty arrays, ErrorValue.ᜅ is returned rather
        // than taking a root of order zero.
        if (count == 0)
            return ErrorValue.ᜅ;

        result = System.Math.Pow(result, 1d / count);
        return result;
    }

    /// <summary>
    /// 由数值与两组数据计算结果。
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    object EvaluateAffinePair(FormulaNode formula, EvaluationContext environment)
    {
        object array1;
        object array2;
        object array3;
        object type;

        object[] result;
        // Operand 0 is reduced to one value by ValueConverter.ᜁ; null counts as 0, and an
        // ErrorValue is returned before operands 1 and 2 are evaluated.
        array1 = EvaluateOperand2((FormulaNode)formula.ᜃ()[0], environment);
        array2 = ValueConverter.ᜁ(array1, Engine.ᜧ().mdd());
        if (array2 == null)
            array2 = 0d;
        if (!(array2 is ErrorValue))
        {
            array1 = EvaluateOperand2((FormulaNode)formula.ᜃ()[1], environment);
            array3 = EvaluateOperand2((FormulaNode)formula.ᜃ()[2], environment);

            // ValueConverter.ᜀ receives both data operands together and returns either an
            // ErrorValue or an object array whose first two items are the double arrays passed on
            // with the single value.
            type = ValueConverter.ᜀ(array1, array3, Engine.ᜧ());

            if (type is ErrorValue)
                return type;
            else
            {
                result = (object[])type;
                return NumericFunctions2.ᜀ((double)array2, (double[])result[0], (double[])result[1]);
            }
        }
        else
            return array2;
    }
}
