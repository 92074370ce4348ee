/*
 * Evaluates formula nodes whose children are operands, turning each child into a value through
 * EvaluateOperand with the same cell A_1 and converting arrays to numeric rows with
 * ValueConverter. Two of the evaluators fit a line with StatisticsToolkit.FitLinearRegression to
 * known values and project it over new points, one directly and one on the logarithm of the
 * values. A third either sums a single array or combines several same-height operands with
 * StatisticsToolkit.SumOfRowProducts, and the last combines two vectors. An ErrorValue from any
 * operand is returned at once, and null means there is no result.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Children are known values (0), optional known points (1), optional new points (2) and an
    /// optional boolean (3), which is passed to the fit. The fit's coefficients are applied as
    /// array8[0] * x + array8[1] to each new point, and the result keeps the shape of the new
    /// points. Child 2 is evaluated before child 1, so an error in child 2 is returned first.
    /// </summary>
    private object EvaluateScaledMatrix(RecordNode A_0, Cell4 A_1)
    {
        double[] array;
        double[] array2;
        RecordNode node = (RecordNode)A_0.Children[0];
        object obj = EvaluateOperand(node, A_1);
        object obj2;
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
        // Flattens row by row, with the width taken from the first row: for a 2x2 input, row 1
        // column 0 lands at index 1 * 2 + 0 = 2.
        double[][] array3 = ValueConverter.amjv(obj, ApplicationContext.afok().zqz());
        double[] array4 = array3[0];
        int num = array3.Length;
        int num2 = array4.Length;
        array = new double[(num * num2)];
        int i;
        for (i = 0; i < num; i++)
        {
            double[] array5 = array3[i];
            for (int j = 0; j < num2; j++)
            {
                array[(i * num2) + j] = array5[j];
            }
        }
        double[][] array6 = null;
        if (A_0.Children.Count > 2)
        {
            node = (RecordNode)A_0.Children[2];
            obj2 = EvaluateOperand(node, A_1);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            array6 = ValueConverter.amjv(obj2, ApplicationContext.afok().zqz());
        }
        // Stays true when child 3 is missing or does not evaluate to a bool.
        bool flag = true;
        if (A_0.Children.Count > 3)
        {
            node = (RecordNode)A_0.Children[3];
            obj2 = EvaluateOperand(node, A_1);
            if (obj2 is bool)
            {
                flag = (bool)obj2;
            }
        }
        double[][] array7 = null;
        if (A_0.Children.Count > 1)
        {
            node = (RecordNode)A_0.Children[1];
            obj2 = EvaluateOperand(node, A_1);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            array7 = ValueConverter.amjv(obj2, ApplicationContext.afok().zqz());
        }
        // With no known points, they default to 1..n, so four known values pair with 1, 2, 3, 4;
        // array7 is replaced as well, so the new points can fall back to it.
        if (array7 == null || array7.Length == 0)
        {
            array2 = new double[array.Length];
            int l;
            for (l = 0; l < array.Length; l++)
            {
                array2[l] = l + 1;
            }
            array7 = new double[1][];
            array7[0] = array2;
        }
        else
        {
            // A single column whose height matches the value count, such as 4 rows of 1 for 4
            // values, is turned into one row; otherwise only the first row of the known points is
            // used.
            if (array7.Length == array.Length && array7[0].Length == 1)
            {
                array7 = StatisticsToolkit.TransposeMatrix(array7);
            }
            array2 = array7[0];
            if (array2 == null || array2.Length == 0)
            {
                array2 = new double[array.Length];
                int l;
                for (l = 0; l < array.Length; l++)
                {
                    array2[l] = l + 1;
                }
            }
        }
        // Known points and flattened known values must pair one to one.
        if (array2.Length != array.Length)
        {
            return ErrorValue.Ref;
        }
        double[] array8 = StatisticsToolkit.FitLinearRegression(array, array2, flag);
        // Without explicit new points, the line is evaluated at the known points themselves.
        if (array6 == null)
        {
            array6 = array7;
        }
        object[][] array9 = new object[array6.Length][];
        int num3;
        for (num3 = 0; num3 < array6.Length; num3++)
        {
            array9[num3] = new object[array6[num3].Length];
            for (int k = 0; k < array6[num3].Length; k++)
            {
                array9[num3][k] = array8[0] * array6[num3][k] + array8[1];
            }
        }
        return array9;
    }

    /// <summary>
    /// Works like EvaluateScaledMatrix but fits a line to ln(y) and returns exp(array8[0] * x +
    /// array8[1]), which is an exponential curve through the known values. Here child 1 is
    /// evaluated before children 2 and 3 but converted only after them.
    /// </summary>
    private object EvaluateLogMatrix(RecordNode A_0, Cell4 A_1)
    {
        double[] array;
        double[] array2;
        RecordNode node = (RecordNode)A_0.Children[0];
        object obj = EvaluateOperand(node, A_1);
        object obj2;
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
        double[][] array3 = ValueConverter.amjv(obj, ApplicationContext.afok().zqz());
        double[] array4 = array3[0];
        int num = array3.Length;
        int num2 = array4.Length;
        array = new double[(num * num2)];
        int i;
        int k;
        for (i = 0; i < num; i++)
        {
            double[] array5 = array3[i];
            for (k = 0; k < num2; k++)
            {
                array[(i * num2) + k] = array5[k];
            }
        }
        // Kept unconverted so that a missing child 1 leaves obj3 null, and then array7 stays null.
        object obj3 = null;
        if (A_0.Children.Count > 1)
        {
            node = (RecordNode)A_0.Children[1];
            obj3 = EvaluateOperand(node, A_1);
            if (obj3 is ErrorValue)
            {
                return obj3;
            }
        }
        double[][] array6 = null;
        if (A_0.Children.Count > 2)
        {
            node = (RecordNode)A_0.Children[2];
            obj2 = EvaluateOperand(node, A_1);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            array6 = ValueConverter.amjv(obj2, ApplicationContext.afok().zqz());
        }
        bool flag = true;
        if (A_0.Children.Count > 3)
        {
            node = (RecordNode)A_0.Children[3];
            obj2 = EvaluateOperand(node, A_1);
            if (obj2 is bool)
            {
                flag = (bool)obj2;
            }
        }
        double[][] array7 = null;
        if (obj3 != null)
        {
            array7 = ValueConverter.amjv(obj3, ApplicationContext.afok().zqz());
        }
        // Unlike EvaluateScaledMatrix, array7 is not replaced by the default 1..n, so the later
        // fallback for new points has to build it again.
        if (array7 == null || array7.Length == 0)
        {
            array2 = new double[array.Length];
            for (i = 0; i < array.Length; i++)
            {
                array2[i] = i + 1;
            }
        }
        else
        {
            if (array7.Length == array.Length && array7[0].Length == 1)
            {
                array7 = StatisticsToolkit.TransposeMatrix(array7);
            }
            array2 = array7[0];
            if (array2 == null || array2.Length == 0)
            {
                array2 = new double[array.Length];
                for (i = 0; i < array.Length; i++)
                {
                    array2[i] = i + 1;
                }
            }
        }
        if (array2.Length != array.Length)
        {
            return ErrorValue.Ref;
        }
        // Runs after the length check, so a length mismatch yields Ref before any non-positive
        // value yields Num; for example, a value of 0 or -3 gives Num, and a value of e becomes 1.
        for (i = 0; i < array.Length; i++)
        {
            if (array[i] <= 0.0)
            {
                return ErrorValue.Num;
            }
            array[i] = Math.Log(array[i]);
        }
        double[] array8 = StatisticsToolkit.FitLinearRegression(array, array2, flag);
        if (array6 == null)
        {
            array6 = array7;
        }
        // Reached only when both the new points and the known points were absent, giving new
        // points 1..n to match the default known points.
        if (array6 == null)
        {
            array6 = new double[1][];
            array6[0] = new double[array.Length];
            for (i = 0; i < array.Length; i++)
            {
                array6[0][i] = i + 1;
            }
        }
        object[][] array9 = new object[array6.Length][];
        int num3;
        int num4;
        for (num3 = 0; num3 < array6.Length; num3++)
        {
            array9[num3] = new object[array6[num3].Length];
            for (num4 = 0; num4 < array6[num3].Length; num4++)
            {
                array9[num3][num4] = Math.Exp(array8[0] * array6[num3][num4] + array8[1]);
            }
        }
        return array9;
    }

    /// <summary>
    /// A single operand is summed. Several operands are each turned into a grid of doubles and
    /// passed to StatisticsToolkit.SumOfRowProducts once all grids have the same number of rows.
    /// </summary>
    private object EvaluateTensor(RecordNode A_0, Cell4 A_1)
    {
        double[][][] array4 = new double[A_0.Children.Count][][];
        for (int i = 0; i < A_0.Children.Count; i++)
        {
            RecordNode node = (RecordNode)A_0.Children[i];
            object obj2 = EvaluateOperand(node, A_1);
            // With one operand, a non-array result is returned as is; otherwise doubles at the top
            // level and one level down are added and other values are skipped, so [[1, true], [2]]
            // sums to 3.
            if (A_0.Children.Count == 1)
            {
                if (!(obj2 is Array))
                {
                    return obj2;
                }
                Array array = (Array)obj2;
                double num = 0.0;
                for (int j = 0; j < array.Length; j++)
                {
                    if (!(array.GetValue(j) is Array))
                    {
                        if (array.GetValue(j) is double)
                        {
                            num += (double)array.GetValue(j);
                        }
                        continue;
                    }
                    Array array3 = (Array)array.GetValue(j);
                    for (int k = 0; k < array3.Length; k++)
                    {
                        if (array3.GetValue(k) is double)
                        {
                            num += (double)array3.GetValue(k);
                        }
                    }
                }
                return num;
            }
            if (obj2 is Array)
            {
                Array array2 = (Array)obj2;
                object value = array2.GetValue(0);
                // An array whose first element is not itself an array is taken as a single row.
                if (!(value is Array))
                {
                    array4[i] = new double[1][];
                    array4[i][0] = (double[])array2;
                }
                else
                {
                    Array array5 = (Array)value;
                    array4[i] = new double[array2.Length][];
                    for (int j = 0; j < array2.Length; j++)
                    {
                        array4[i][j] = new double[array5.Length];
                        array5 = (Array)array2.GetValue(j);
                        for (int k = 0; k < array5.Length; k++)
                        {
                            object obj3 = array5.GetValue(k);
                            // Empty cells and unrecognised types count as 0, booleans as 1 or 0,
                            // and dates are converted through DateConverter; an error value stops
                            // the evaluation.
                            if (obj3 == null)
                            {
                                array4[i][j][k] = 0.0;
                            }
                            else
                            {
                                if (obj3 is ErrorValue)
                                {
                                    return obj3;
                                }
                                switch (Type.GetTypeCode(obj3.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        array4[i][j][k] = (bool)obj3 ? 1.0 : 0.0;
                                        break;
                                    case TypeCode.Double:
                                        array4[i][j][k] = (double)obj3;
                                        break;
                                    case TypeCode.DateTime:
                                        array4[i][j][k] = DateConverter.avgo((DateTime)obj3, ApplicationContext.afok().zqz());
                                        break;
                                    default:
                                        array4[i][j][k] = 0.0;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A scalar operand must be a double and becomes a 1x1 grid.
                if (obj2 is ErrorValue)
                {
                    return obj2;
                }
                if (!(obj2 is double))
                {
                    return ErrorValue.Value;
                }
                array4[i] = new double[1][];
                array4[i][0] = new double[1] { (double)obj2 };
            }
        }
        // Only row counts are compared; for example, a scalar (1 row) next to a 3-row range gives
        // a Value error.
        int num2 = -1;
        for (int m = 0; m < array4.Length; m++)
        {
            double[][] array6 = array4[m];
            if (m == 0)
            {
                num2 = array6.Length;
            }
            else if (num2 != array6.Length)
            {
                return ErrorValue.Value;
            }
        }
        return StatisticsToolkit.SumOfRowProducts(array4);
    }

    /// <summary>
    /// Both children must produce vectors through EvaluateVector; if either one is null, the result
    /// is null before ArrayFunctions.apan runs.
    /// </summary>
    private object EvaluatePair(RecordNode A_0, Cell4 A_1)
    {
        RecordNode node = (RecordNode)A_0.Children[0];
        double[] array = EvaluateVector(node, A_1);
        if (array == null)
        {
            return null;
        }
        RecordNode node2 = (RecordNode)A_0.Children[1];
        double[] array2 = EvaluateVector(node2, A_1);
        if (array2 == null)
        {
            return null;
        }
        bool flag = false;
        // The out flag from apan is not read; only the returned array is converted by amju.
        return ValueConverter.amju(ArrayFunctions.apan(array, array2, out flag));
    }
}
