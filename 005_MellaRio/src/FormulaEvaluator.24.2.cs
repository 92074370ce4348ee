/*
 * Evaluates regression-style formulas by evaluating argument nodes, turning them into jagged
 * double matrices under the workbook's 1904 date setting, and passing the data to
 * MatrixZalnenor.Compute. BuildTransformedRows and EvaluateExponentialRows follow the same path:
 * flatten the first argument row by row, build a matching x vector that defaults to 1..n, get two
 * coefficients from Compute, and apply them to a chosen set of x values. BuildValueTensor packs
 * every argument into a three-level array of doubles with equal row counts, and EvaluatePair
 * combines two number vectors. An ErrorValue met while reading an argument is mostly returned as
 * the result rather than thrown.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Fits the flattened first argument against x values from the second, then returns array3[0] *
    /// x + array3[1] for every value of the third argument, or of the known x when there is no
    /// third argument.
    /// </summary>
    private object BuildTransformedRows(FormulaNode3 A_0, EvalContext A_1)
    {
        var A_2 = (FormulaNode3)A_0.GetArguments()[0];   //获取第一个参数
        var A_3 = EvaluateArgument(A_2, A_1);
        if (A_3 == null)
        {
            return null;
        }
        if (A_3 is ErrorValue)
        {
            return A_3;
        }
        if (!(A_3 is Array))
        {
            return null;
        }
        // Flattens row by row, with the column count taken from the first row: {{1,2},{3,4}} gives
        // a = [1,2,3,4].
        double[][] rows = ValueConverter.ToMatrix(A_3, Context.GetWorkbook().IsDate1904());
        double[] first = rows[0];
        int rowCount = rows.Length;
        int columnCount = first.Length;
        double[] a = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            double[] row = rows[i];
            for (int j = 0; j < columnCount; j++)
            {
                a[i * columnCount + j] = row[j];
            }
        }
        double[][] r = null;
        // The third argument is evaluated before the second, so an error in it is returned before
        // the second is looked at.
        if (A_0.GetArguments().Count > 2)           //判断函数有几个参数，如果拟合的函数有多个参数，就要获取相应的参数
        {
            var A_5 = (FormulaNode3)A_0.GetArguments()[2];
            var obj5 = EvaluateArgument(A_5, A_1);
            if (obj5 is ErrorValue)
            {
                return obj5;
            }
            else
            {
                r = ValueConverter.ToMatrix(obj5, Context.GetWorkbook().IsDate1904());   //如果不是错误，那么就将其转化为2维数组
            }
        }
        // Stays true when the fourth argument is missing or does not evaluate to a bool.
        bool A_6 = true;
        if (A_0.GetArguments().Count > 3)
        {
            var A_7 = (FormulaNode3)A_0.GetArguments()[3];
            var obj7 = EvaluateArgument(A_7, A_1);
            if (obj7 is bool)
            {
                A_6 = (bool)obj7;
            }
        }
        double[][] x = null;
        if (A_0.GetArguments().Count > 1)
        {
            var A_4 = (FormulaNode3)A_0.GetArguments()[1];   //获取第二个参数
            object obj = EvaluateArgument(A_4, A_1);
            if (obj is ErrorValue)
            {
                return obj;
            }
            x = ValueConverter.ToMatrix(obj, Context.GetWorkbook().IsDate1904());
        }
        double[] b;
        // With no usable x, b is 1..n (four values give [1,2,3,4]), and x is rebuilt as that
        // single row so it can also serve as the output x.
        if (x == null || x.Length == 0)
        {
            b = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                b[i] = i + 1;
            }
            x = new double[1][];
            x[0] = b;
        }
        else
        {
            // A column with one entry per y value, such as 4x1 for four values, is transposed to
            // 1x4 so that x[0] holds all of it; otherwise only the first row of x is used.
            if (x.Length == a.Length && x[0].Length == 1)
            {
                x = MatrixZalnenor.Transpose(x);
            }
            b = x[0];
            if (b == null || b.Length == 0)
            {
                b = new double[a.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    b[i] = i + 1;
                }
            }
        }
        // Four y values against a first x row three wide gives Ref.
        if (b.Length != a.Length)
        {
            return ErrorValue.Ref;
        }
        double[] array3 = MatrixZalnenor.Compute(a, b, A_6);   //调用函数拟合曲线
        // The shape of r decides the shape of the output, one result per cell.
        if (r == null)
        {
            r = x;
        }
        object[][] array4 = new object[r.Length][];
        for (int j = 0; j < r.Length; j++)
        {
            array4[j] = new object[r[j].Length];
            for (int k = 0; k < r[j].Length; k++)
            {
                array4[j][k] = array3[0] * r[j][k] + array3[1];  //将求得的曲线上的数保存数组
            }
        }
        return array4;
    }

    /// <summary>
    /// Exponential counterpart of BuildTransformedRows: fits the natural logs of the first argument
    /// against x, then returns e raised to the fitted line at each output x.
    /// </summary>
    private object EvaluateExponentialRows(FormulaNode3 A_0, EvalContext A_1)
    {
        var A_2 = (FormulaNode3)A_0.GetArguments()[0];   //获取第一个参数
        object obj = EvaluateArgument(A_2, A_1);
        if (obj == null)
        {
            return null;
        }
        if (obj is ErrorValue)
        {
            return obj;
        }
        if (!(obj is Array))
        {
            return null;
        }
        double[][] rows = ValueConverter.ToMatrix(obj, Context.GetWorkbook().IsDate1904());
        double[] first = rows[0];
        int rowCount = rows.Length;
        int columnCount = first.Length;
        double[] a = new double[rowCount * columnCount];
        for (int i = 0; i < rowCount; i++)
        {
            double[] row = rows[i];
            for (int j = 0; j < columnCount; j++)
            {
                a[i * columnCount + j] = row[j];
            }
        }
        // The second argument is kept as an object and only turned into a matrix after the third
        // and fourth have been read, so errors in it are still checked first.
        object obj2 = null;
        if (A_0.GetArguments().Count > 1)
        {
            var A_3 = (FormulaNode3)A_0.GetArguments()[1];   //获取第二个参数
            obj2 = EvaluateArgument(A_3, A_1);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
        }
        double[][] x = null;
        if (A_0.GetArguments().Count > 2)
        {
            var A_4 = (FormulaNode3)A_0.GetArguments()[2];
            var obj4 = EvaluateArgument(A_4, A_1);
            if (obj4 is ErrorValue)
            {
                return obj4;
            }
            x = ValueConverter.ToMatrix(obj4, Context.GetWorkbook().IsDate1904());  //将参数转化为2维数组
        }
        bool A_5 = true;
        if (A_0.GetArguments().Count > 3)
        {
            var A_6 = (FormulaNode3)A_0.GetArguments()[3];
            var obj6 = EvaluateArgument(A_6, A_1);
            if (obj6 is bool)
            {
                A_5 = (bool)obj6;
            }
        }
        double[][] y = null;
        if (obj2 != null)
        {
            y = ValueConverter.ToMatrix(obj2, Context.GetWorkbook().IsDate1904());
        }
        double[] b;
        if (y == null || y.Length == 0)
        {
            b = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                b[i] = i + 1;
            }
        }
        else
        {
            // Same column-to-row transpose as in BuildTransformedRows, so b can hold every known
            // x.
            if (y.Length == a.Length && y[0].Length == 1)
            {
                y = MatrixZalnenor.Transpose(y);
            }
            b = y[0];
            if (b == null || b.Length == 0)
            {
                b = new double[a.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    b[i] = i + 1;
                }
            }
        }
        if (b.Length != a.Length)
        {
            return ErrorValue.Ref;
        }
        // Runs after the length check; each y must be positive for the log, so 0 or -1 yields Num,
        // while 8 becomes about 2.079, and a holds logs from here on.
        for (int k = 0; k < a.Length; k++)
        {
            if (a[k] <= 0.0)
            {
                return ErrorValue.Num;
            }
            a[k] = Math.Log(a[k]);
        }
        double[] array4 = MatrixZalnenor.Compute(a, b, A_5); //计算出系数
        // Output x falls back from the third argument to the known x matrix, possibly transposed,
        // and then to 1..n.
        if (x == null)
        {
            x = y;
        }
        if (x == null)
        {
            x = new double[1][];
            x[0] = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                x[0][i] = i + 1;
            }
        }
        object[][] array5 = new object[x.Length][];
        for (int i = 0; i < x.Length; i++)
        {
            array5[i] = new object[x[i].Length];
            for (int j = 0; j < x[i].Length; j++)
            {
                // Exp undoes the earlier log: with array4[0] = ln 2, array4[1] = 0 and x = 3 the
                // cell is 8.
                array5[i][j] = Math.Exp(array4[0] * x[i][j] + array4[1]); //最后放入数组
            }
        }
        return array5;
    }

    /// <summary>
    /// With one argument, returns the sum of its numbers. With several, turns each into a matrix of
    /// doubles and hands them to MatrixZalnenor.Compute.
    /// </summary>
    private object BuildValueTensor(FormulaNode3 A_0, EvalContext A_1)
    {
        // One slot per argument, each an array of rows of doubles.
        double[][][] array = new double[A_0.GetArguments().Count][][];
        for (int i = 0; i < A_0.GetArguments().Count; i++)
        {
            var A_2 = (FormulaNode3)A_0.GetArguments()[i];
            var obj2 = EvaluateArgument(A_2, A_1);
            // True only when there is exactly one argument, so it fires on the first pass and
            // returns before the tensor is used.
            if (A_0.GetArguments().Count == 1)
            {
                if (!(obj2 is Array))
                {
                    return obj2;
                }
                Array rows = (Array)obj2;
                double sum = 0.0;
                for (int m = 0; m < rows.Length; m++)
                {
                    // A flat element is wrapped as a one-item row so flat and nested arrays sum
                    // alike; cells that are not double are skipped, so {{1,2},{3,"a"}} sums to 6.
                    Array row = rows.GetValue(m) as Array ?? new object[] { rows.GetValue(m) };
                    for (int n = 0; n < row.Length; n++)
                    {
                        if (row.GetValue(n) is double)
                        {
                            sum += (double)row.GetValue(n);
                        }
                    }
                }
                return sum;
            }
            if (obj2 is System.Array)
            {
                Array outer = (Array)obj2;
                // The first element decides the shape: if it is not itself an array, the whole
                // argument becomes one row.
                object firstRow = outer.GetValue(0);
                if (!(firstRow is Array))
                {
                    array[i] = new double[1][];
                    array[i][0] = (double[])obj2;
                    continue;
                }
                Array current = (Array)firstRow;
                array[i] = new double[outer.Length][];
                for (int t = 0; t < outer.Length; t++)
                {
                    array[i][t] = new double[current.Length];
                    current = (Array)outer.GetValue(t);
                    for (int w = 0; w < current.Length; w++)
                    {
                        object value = current.GetValue(w);
                        // Cell rules: null counts as 0, an error ends evaluation, true and false
                        // become 1 and 0, DateTime becomes a serial under the workbook's date
                        // system, and decimal or any other type becomes 0.
                        if (value == null)
                        {
                            array[i][t][w] = 0.0;
                            continue;
                        }
                        if (value is ErrorValue)
                        {
                            return value;
                        }
                        TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
                        switch (typeCode)
                        {
                            case TypeCode.Boolean:
                                if ((bool)value)
                                {
                                    array[i][t][w] = 1.0;
                                }
                                else
                                {
                                    array[i][t][w] = 0.0;
                                }
                                break;
                            case TypeCode.Double:
                                array[i][t][w] = (double)value;
                                break;
                            case TypeCode.Decimal:
                                array[i][t][w] = 0.0;
                                break;
                            case TypeCode.DateTime:
                                {
                                    DateTime A_3 = (DateTime)value;
                                    array[i][t][w] = DateConverter2.ToSerialDate(A_3, Context.GetWorkbook().IsDate1904());
                                }
                                break;
                            default:
                                array[i][t][w] = 0.0;
                                break;
                        }
                    }
                }
                continue;
            }
            // A scalar argument must be a double, which becomes a 1x1 matrix; anything else but an
            // error yields Value.
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            if (!(obj2 is double))
            {
                return ErrorValue.Value;
            }
            array[i] = new double[1][];
            array[i][0] = new double[] { (double)obj2 };
        }
        // Every argument must have the same row count as the first, so a 3-row range next to a
        // scalar (1 row) yields Value; column counts are not compared.
        int expectedRows = -1;
        for (int k = 0; k < array.Length; k++)
        {
            double[][] item = array[k];
            if (k == 0)
            {
                expectedRows = item.Length;
            }
            else if (expectedRows != item.Length)
            {
                return ErrorValue.Value;
            }
        }
        return MatrixZalnenor.Compute(array);
    }

    /// <summary>
    /// Turns both arguments into number vectors, returns null as soon as either cannot be
    /// converted, and returns the Combine output as rows of objects.
    /// </summary>
    private object EvaluatePair(FormulaNode3 A_0, EvalContext A_1)
    {
        var A_2 = (FormulaNode3)A_0.GetArguments()[0];
        double[] array = ToNumberVector(A_2, A_1);
        if (array == null)
        {
            return null;
        }
        var A_3 = (FormulaNode3)A_0.GetArguments()[1];
        double[] array2 = ToNumberVector(A_3, A_1);
        if (array2 == null)
        {
            return null;
        }
        bool A_4 = false;
        object[][] result = ValueConverter.ToObjectMatrix(ArrayConverter2.Combine(array, array2, out A_4));
        return result;
    }
}
