/*
 * Static helpers for formula evaluation over jagged arrays, where an operand is an outer array of
 * row arrays holding cell values. MarkNullCells widens a set of operands to one common row and
 * column count. The arithmetic, comparison and rounding helpers then walk rows and columns in step
 * and hand each cell pair to ScalarOperators along with the EvaluationContext. Binary arithmetic
 * first passes both operands through ArrayHelper.afzx and then treats them as object[] of rows.
 * Some helpers write results back into existing row arrays instead of allocating new ones, so
 * callers must not expect their inputs to be left unchanged.
 */
#region Using directives
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;


#endregion

internal partial class ArrayOperations
{
    #region 辅助方法

    #region ArrayEqual

    /// <summary>
    /// 判断两个数组是否相等
    /// </summary>
    internal static bool BytesEqual(byte[] array1, byte[] array2)
    {
        // Both arguments must be non-null, since Length is read on each; a length mismatch returns
        // false before any byte is compared.
        if (array1.Length != array2.Length)
        {
            return false;
        }

        // Stops at the first differing byte, and two empty arrays compare equal.
        for (int i = 0; i < array1.Length; i++)
        {
            if (array1[i] != array2[i])
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// 将参数扩展为相同大小的数组，缺少的位置填入错误值
    /// </summary>
    internal static object[] MarkNullCells(object[] values)
    {
        // Makes each non-null operand the same size, filling positions an operand does not cover
        // with ErrorValue.Null.
        object[][] items;
        object[] array;

        // Starting at 1 means a list holding only scalars or nulls yields a 1x1 target shape.
        int rows = 1;
        int cols = 1;
        // Stays true only when every non-null entry is already jagged and no entry after index 0
        // raises the row or column maximum. In that case the input is returned as is, and entries
        // smaller than the first are not padded.
        bool isSingle = true;

        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == null)
            {
                continue;
            }
            if (!(values[i] is object[][]))
            {
                isSingle = false;
                continue;
            }

            items = (object[][])values[i];
            if (items.Length > rows)
            {
                rows = items.Length;
                if (i != 0)
                {
                    isSingle = false;
                }
            }
            // Width is read from each operand's first row only, so that row must exist.
            if (items[0].Length > cols)
            {
                cols = items[0].Length;
                if (i != 0)
                {
                    isSingle = false;
                }
            }
        }

        if (isSingle)
        {
            // Returns the caller's own array instance, not a copy.
            array = values;
        }
        else
        {
            // Null entries are skipped, so they stay null in the new outer array.
            array = new object[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null)
                {
                    continue;
                }

                object[][] _values = new object[rows][];
                if (!(values[i] is object[][]))
                {
                    // A scalar is copied into every cell of a rows x cols block; for example, {5,
                    // a 2x3 array} turns 5 into a 2x3 block of 5s.
                    for (int k = 0; k < rows; k++)
                    {
                        _values[k] = new object[cols];
                        for (int j = 0; j < cols; j++)
                        {
                            _values[k][j] = values[i];
                        }
                    }
                }
                else
                {
                    items = (object[][])values[i];
                    int itemRows = items.Length;
                    int itemCols = items[0].Length;

                    // A 1x1 operand is broadcast to the full shape, just like a scalar.
                    if (itemRows == 1 && itemCols == 1)
                    {
                        for (int k = 0; k < rows; k++)
                        {
                            _values[k] = new object[cols];
                            for (int j = 0; j < cols; j++)
                            {
                                _values[k][j] = items[0][0];
                            }
                        }
                    }
                    else if (itemRows == 1)
                    {
                        // A single row is repeated down every target row, and columns past its
                        // width become ErrorValue.Null; for example, {1,2} widened to 3x3 gives
                        // three rows of {1,2,Null}.
                        for (int k = 0; k < rows; k++)
                        {
                            _values[k] = new object[cols];
                            for (int j = 0; j < itemCols; j++)
                            {
                                _values[k][j] = items[0][j];
                            }
                            for (int j = itemCols; j < cols; j++)
                            {
                                _values[k][j] = ErrorValue.Null;
                            }
                        }
                    }
                    else if (itemCols == 1)
                    {
                        // A single column is repeated across every target column, and rows past
                        // its height are filled with ErrorValue.Null. A null source row leaves
                        // that target row as plain nulls.
                        for (int k = 0; k < rows; k++)
                        {
                            _values[k] = new object[cols];
                            if (k >= itemRows)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    _values[k][j] = ErrorValue.Null;
                                }
                            }
                            else if (items[k] != null)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    _values[k][j] = items[k][0];
                                }
                            }
                        }
                    }
                    else if (itemRows == rows && itemCols == cols)
                    {
                        // An operand that already has the target shape is reused without copying.
                        _values = items;
                    }
                    else
                    {
                        // Otherwise existing cells are copied and the rest are padded with
                        // ErrorValue.Null.
                        for (int k = 0; k < rows; k++)
                        {
                            _values[k] = new object[cols];
                            if (k >= itemRows)
                            {
                                for (int j = 0; j < cols; j++)
                                {
                                    _values[k][j] = ErrorValue.Null;
                                }
                            }
                            else
                            {
                                if (items[k] != null)
                                {
                                    for (int j = 0; j < items[k].Length; j++)
                                    {
                                        _values[k][j] = items[k][j];
                                    }
                                }
                                // Padding starts at the first row's width, not at row k's own
                                // width; a null source row therefore keeps plain nulls in its
                                // leading columns.
                                for (int j = itemCols; j < cols; j++)
                                {
                                    _values[k][j] = ErrorValue.Null;
                                }
                            }
                        }
                    }
                }

                array[i] = _values;
            }
        }

        return array;
    }

    /// <summary>
    /// 两个数组相加
    /// </summary>
    internal static object CombineJaggedArrays(EvaluationContext obj, object A, object B, bool flag)
    {
        object[] A2;
        object[] B2;

        // afzx may replace either operand through ref. The loop below indexes B by A's row count,
        // so afterwards B must have at least that many rows.
        ArrayHelper.afzx(ref A, ref B);
        A2 = (object[])A;
        B2 = (object[])B;

        object[][] C;

        int cols = 0;
        Array x, y;

        C = new object[A2.Length][];

        for (int i = 0; i < A2.Length; i++)
        {
            x = (Array)A2[i];
            y = (Array)B2[i];

            // Output width comes from A's first row, and every output row is built at that width.
            if (i == 0)
            {
                cols = x.Length;
            }

            C[i] = new object[cols];

            for (int col = 0; col < cols; col++)
            {
                // A null row on either side contributes 0d to each cell, and flag is passed
                // through unchanged; for example, A row {1,2} with a null B row gives {Add(1,0),
                // Add(2,0)}.
                C[i][col] = ScalarOperators.AddValues(obj, x == null ? 0d : x.GetValue(col), y == null ? 0d : y.GetValue(col), flag);
            }
        }
        return C;
    }

    /// <summary>
    /// 两个数组对应元素相乘
    /// </summary>
    internal static object ApplyPairwiseJagged(EvaluationContext context, object left, object right)
    {
        object[] _A;
        object[] _B;

        ArrayHelper.afzx(ref left, ref right);
        _A = (object[])left;
        _B = (object[])right;

        object[][] _C;

        Array items1;
        Array items2;

        _C = new object[_A.Length][];

        for (int i = 0; i < _A.Length; i++)
        {
            items1 = (Array)_A[i];
            items2 = (Array)_B[i];

            // Each output row is as wide as the matching left row, so the left operand decides the
            // shape.
            _C[i] = new object[items1.Length];
            for (int col = 0; col < items1.Length; col++)
            {
                // A missing right row, or a right row narrower than the left, yields 0d for those
                // cells; for example, left {2,3} with right {4} gives {Multiply(2,4), 0d}.
                if (items2 != null && items2.Length > col)
                {
                    _C[i][col] = ScalarOperators.MultiplyValues(context, items1.GetValue(col), items2.GetValue(col));
                }
                else
                {
                    _C[i][col] = 0d;
                }
            }
        }

        return _C;
    }

    /// <summary>
    /// 两个数组对应元素相除，结果写回第一个数组
    /// </summary>
    internal static object UpdateJaggedArrays(EvaluationContext context, object left, object right)
    {
        Array _left;
        Array _right;

        ArrayHelper.afzx(ref left, ref right);
        object[] _A = (object[])left;
        object[] _B = (object[])right;

        int i = 0;
        for (i = 0; i < _A.Length; ++i)
        {
            _left = (Array)_A[i];
            _right = (Array)_B[i];
            // Any null row on either side aborts with ErrorValue.NA. Rows already handled have
            // been divided in place by then and stay changed.
            if (_left == null || _right == null)
                return ErrorValue.NA;
            // Iterates over the left row's width, so each right row must be at least that wide.
            // Each quotient overwrites the left cell.
            for (int j = 0; j < _left.Length; j++)
                _left.SetValue(ScalarOperators.DivideValues(context, _left.GetValue(j), _right.GetValue(j)), j);
            // Stores the same, now modified, row object back into _A.
            _A[i] = _left;
        }
        return _A;
    }

    /// <summary>
    /// 两个数组对应元素求幂
    /// </summary>
    internal static object MapJaggedArrays(EvaluationContext context, object left, object right)
    {
        object[] _A;
        object[] _B;

        ArrayHelper.afzx(ref left, ref right);
        _A = (object[])left;
        _B = (object[])right;

        object[][] _C;

        Array items1;
        Array items2;

        _C = new object[_A.Length][];

        for (int i = 0; i < _A.Length; i++)
        {
            // No null or width checks here: every right row must exist and be at least as wide as
            // its left row. Each cell is the PowerValues result for the left and right values at
            // that position.
            items1 = (Array)_A[i];
            items2 = (Array)_B[i];

            _C[i] = new object[items1.Length];
            for (int col = 0; col < items1.Length; col++)
            {
                _C[i][col] = ScalarOperators.PowerValues(context, items1.GetValue(col), items2.GetValue(col));
            }
        }

        return _C;
    }

    /// <summary>
    /// 将两个数组对应位置的值连接为字符串
    /// </summary>
    internal static object ConcatenatePairsAsStrings(Array left, Array right)
    {
        // One output row per left entry; right is indexed by the same positions, so it must be at
        // least as long.
        object[][] C = new object[left.Length][];

        for (int i = 0; i < left.Length; i++)
        {
            object _Item1 = left.GetValue(i);
            // A null left entry gives a one-cell row holding only the right value's text, so that
            // right value must not be null.
            if (_Item1 == null)
            {
                C[i] = new object[] { right.GetValue(i).ToString() };
            }
            else if (!(_Item1 is Array))
            {
                // A scalar left entry gives a one-cell row of both texts joined; a null right
                // value is dropped and only the left text remains.
                object _Item2 = right.GetValue(i);
                if (_Item2 != null)
                {
                    C[i] = new object[] { _Item1.ToString() + _Item2.ToString() };
                }
                else
                {
                    C[i] = new object[] { _Item1.ToString() };
                }
            }
            else
            {
                // The output row takes the right row's length, but the loop runs over the left
                // row's length.
                Array _Items1 = (Array)_Item1;
                Array _Items2 = (Array)right.GetValue(i);
                C[i] = new object[_Items2.Length];
                for (int j = 0; j < _Items1.Length; j++)
                {
                    // Each cell is built from element 0 of both rows, so every cell in the row
                    // holds the same text; nulls become empty strings.
                    object _first = _Items1.GetValue(0);
                    if (_first == null)
                    {
                        _first = "";
                    }
                    object _second = _Items2.GetValue(0);
                    if (_second == null)
                    {
                        _second = "";
                    }
                    C[i][j] = _first.ToString() + _second.ToString();
                }
            }
        }

        return C;
    }

    /// <summary>
    /// 将数组中的值与给定值连接为字符串
    /// </summary>
    internal static object FormatElementsWithValue(Array values, object suffix)
    {
        // One output row per input entry; suffix must be non-null when any entry is null, because
        // ToString is called on it directly.
        object[][] C = new object[values.Length][];

        for (int i = 0; i < values.Length; i++)
        {
            object _Item = values.GetValue(i);
            // A null entry becomes a one-cell row holding only the suffix text.
            if (_Item == null)
            {
                C[i] = new object[] { suffix.ToString() };
            }
            else if (_Item is Array)
            {
                // Every cell joins element 0 of the row with the suffix; for example, row
                // {"a","b"} with suffix "x" gives {"ax","ax"}. Entries that are neither null nor
                // arrays fall through every branch, so their output row stays null.
                Array _Items = (Array)_Item;
                C[i] = new object[_Items.Length];
                for (int j = 0; j < _Items.Length; j++)
                {
                    object _first = _Items.GetValue(0);
                    if (_first == null)
                    {
                        _first = "";
                    }
                    object _second = suffix;
                    if (_second == null)
                    {
                        _second = "";
                    }
                    C[i][j] = _first.ToString() + _second.ToString();
                }
            }
        }

        return C;
    }

    /// <summary>
    /// 比较数组与数组，或数组与单个值
    /// </summary>
    internal static object ApplyOperatorToJagged(EvaluationContext context, object left, object right)
    {
        // When neither side is jagged, the result is a single comparison value, not an array.
        if (!(left is object[][]) && !(right is object[][]))
        {
            return ScalarOperators.CompareValues(context, left, right);
        }

        if (left is object[][] && right is object[][])
        {
            object[][] _Items2 = (object[][])right;
            // Results overwrite the rows of the array afzx returns. Right is indexed by that
            // array's row and column counts, so it must be at least as large.
            object[][] _Items1 = ArrayHelper.afzx((object[][])left);
            for (int i = 0; i < _Items1.Length; i++)
            {
                object[] _Row1 = _Items1[i];
                if (_Row1 == null)
                {
                    continue;
                }
                object[] _Row2 = _Items2[i];
                for (int j = 0; j < _Row1.Length; j++)
                {
                    _Row1[j] = ScalarOperators.CompareValues(context, _Row1[j], _Row2[j]);
                }
            }
            return _Items1;
        }

        // After the swap the jagged operand is always in right, and the scalar is always passed to
        // CompareValues first, whichever side it started on.
        if (left is object[][])
        {
            object temp = left;
            left = right;
            right = temp;
        }

        // Comparison results are written straight into the jagged operand's rows and returned, so
        // the caller's array is modified.
        object[][] _Items = (object[][])right;
        for (int i = 0; i < _Items.Length; i++)
        {
            object[] _Row = _Items[i];
            if (_Row == null)
            {
                continue;
            }
            for (int j = 0; j < _Row.Length; j++)
            {
                object _Cell = _Row[j];
                // Null cells are left null, not compared.
                if (_Cell != null)
                {
                    _Row[j] = ScalarOperators.CompareValues(context, left, _Cell);
                }
            }
        }

        return _Items;
    }

    /// <summary>
    /// 对数组中每个元素取逻辑非
    /// </summary>
    internal static object WrapJaggedElements(EvaluationContext objTick, object value)
    {
        int cols = 0;
        Array _Items = (Array)value;
        object[][] C = new object[_Items.Length][];
        // The first entry decides the layout: nested rows, or a flat list treated as one column.
        // This means the input needs at least one element.
        object _First = _Items.GetValue(0);

        int i = 0;
        int j = 0;
        if (_First is Array)
        {
            // Width comes from the first row, and every output row is built at that width.
            cols = ((Array)_First).Length;
            for (i = 0; i < _Items.Length; i++)
            {
                C[i] = new object[cols];
                Array _Item = (Array)_Items.GetValue(i);
                if (_Item == null)
                {
                    // A null row becomes all true across the full width.
                    for (j = 0; j < cols; j++)
                    {
                        C[i][j] = true;
                    }
                }
                else
                {
                    for (j = 0; j < cols; j++)
                    {
                        C[i][j] = ScalarOperators.NotValue(objTick, _Item.GetValue(j));
                    }
                }
            }
        }
        else
        {
            // Each flat element becomes a one-cell row, giving an n x 1 result.
            for (i = 0; i < _Items.Length; i++)
            {
                C[i] = new object[1];
                C[i][0] = ScalarOperators.NotValue(objTick, _Items.GetValue(i));
            }
        }

        return C;
    }

    /// <summary>
    /// 判断数组中每个元素是否为数值或日期
    /// </summary>
    internal static object BuildTypeMask(object value)
    {
        int cols = 0;
        object[][] C;
        Array _Items = (Array)value;
        C = new object[_Items.Length][];

        for (int i = 0; i < _Items.Length; i++)
        {
            // Null rows are skipped and stay null in the output.
            if (_Items.GetValue(i) == null)
            {
                continue;
            }

            Array _Item = (Array)_Items.GetValue(i);
            if (i == 0)
            {
                // Width is taken from row 0, and every later row is allocated at that width while
                // being filled to its own length.
                cols = _Item.Length;
            }
            C[i] = new object[cols];
            for (int col = 0; col < _Item.Length; col++)
            {
                if (_Item.GetValue(col) == null)
                {
                    C[i][col] = false;
                }
                else
                {
                    TypeCode _tempTypeCode = System.Type.GetTypeCode(_Item.GetValue(col).GetType());
                    // Only boxed double and DateTime map to true; booleans, strings, integers and
                    // other types map to false. For example, {1.0, "1", true, a DateTime} gives
                    // {true, false, false, true}.
                    switch (_tempTypeCode)
                    {
                        case TypeCode.Boolean:
                            C[i][col] = false;
                            break;
                        case TypeCode.Double:
                            C[i][col] = true;
                            break;
                        case TypeCode.DateTime:
                            C[i][col] = true;
                            break;
                        default:
                            C[i][col] = false;
                            break;
                    }
                }
            }
        }

        return C;
    }

    /// <summary>
    /// 取绝对值后的数组
    /// </summary>
    internal static object AbsoluteJaggedValues(EvaluationContext objTick, object value)
    {
        double[][] _Items;
        int cols;
        object[][] C = null;

        // Non-double input goes through ScalarOperators.AbsoluteValue with a value taken from the
        // context, and null rows stay null.
        if (!(value is double[][]))
        {
            Array _Items2 = (Array)value;
            C = new object[_Items2.Length][];
            for (int i = 0; i < _Items2.Length; i++)
            {
                object _Row = _Items2.GetValue(i);
                if (_Row == null)
                {
                    continue;
                }
                Array _Items2_1 = (Array)_Row;
                C[i] = new object[_Items2_1.Length];
                for (int j = 0; j < _Items2_1.Length; j++)
                {
                    object _Result = ScalarOperators.AbsoluteValue(_Items2_1.GetValue(j), objTick.afnp().zqe());
                    // The first error value ends the whole call and replaces the array result.
                    if (_Result is ErrorValue)
                    {
                        return _Result;
                    }
                    C[i][j] = _Result;
                }
            }
            return C;
        }

        // A double[][] uses Math.Abs directly; its first row must be non-null because it sets the
        // allocated width.
        _Items = (double[][])value;
        cols = _Items[0].Length;

        C = new object[_Items.Length][];

        int rows = 0;
        for (rows = 0; rows < _Items.Length; rows++)
        {
            if (_Items[rows] == null)
            {
                continue;
            }
            C[rows] = new object[cols];
            for (int col = 0; col < _Items[rows].Length; col++)
            {
                C[rows][col] = Math.Abs(_Items[rows][col]);
            }
        }
        return C;
    }

    /// <summary>
    /// 判断两个二维数组的行数及首行列数是否相同
    /// </summary>
    internal static bool HaveSameShape(System.Array left, System.Array right)
    {
        // Only the row counts and the widths of row 0 are compared, so later rows are never
        // checked. Both arrays need a non-null first row.
        if (left.Length != right.Length)
        {
            return false;
        }

        Array _Items1 = (Array)left.GetValue(0);
        Array _Items2 = (Array)right.GetValue(0);
        if (_Items1.Length != _Items2.Length)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 遍历数组A和数组B，收集对应位置的数值或日期，遇到错误值时返回该错误值
    /// </summary>
    internal static object CollectPairs(EvaluationContext context, Array left, Array right, ArrayList leftValues, ArrayList rightValues)
    {
        // Left's first-row width is used for every row on both sides, so each right row must be at
        // least that wide.
        int cols = ((Array)left.GetValue(0)).Length;
        for (int rows = 0; rows < left.Length; rows++)
        {
            Array _Items1 = (Array)left.GetValue(rows);
            Array _Items2 = (Array)right.GetValue(rows);
            for (int col = 0; col < cols; col++)
            {
                object _Item1 = _Items1.GetValue(col);
                object _Item2 = _Items2.GetValue(col);
                // A null on either side skips the pair entirely, which keeps leftValues and
                // rightValues the same length.
                if (_Item1 == null || _Item2 == null)
                {
                    continue;
                }
                // The left error is checked before the right one, so the first error met in
                // row-major order is returned. Pairs added before that point remain in the lists.
                if (_Item1 is ErrorValue)
                {
                    return _Item1;
                }
                if (_Item2 is ErrorValue)
                {
                    return _Item2;
                }
                TypeCode _TypeCode1 = System.Type.GetTypeCode(_Item1.GetType());
                TypeCode _TypeCode2 = System.Type.GetTypeCode(_Item2.GetType());
                // Only double and DateTime pairs are collected; DateTime values are converted
                // through DateConverter.avft with a context value. Pairs that include any other
                // type, such as a string or bool, are skipped on both sides.
                switch (_TypeCode1)
                {
                    case TypeCode.Double:
                        switch (_TypeCode2)
                        {
                            case TypeCode.Double:
                                leftValues.Add(_Item1);
                                rightValues.Add(_Item2);
                                break;
                            case TypeCode.DateTime:
                                leftValues.Add(_Item1);
                                rightValues.Add(DateConverter.avft((DateTime)_Item2, context.afnp().zqe()));
                                break;
                        }
                        break;
                    case TypeCode.DateTime:
                        switch (_TypeCode2)
                        {
                            case TypeCode.Double:
                                leftValues.Add(DateConverter.avft((DateTime)_Item1, context.afnp().zqe()));
                                rightValues.Add(_Item2);
                                break;
                            case TypeCode.DateTime:
                                leftValues.Add(DateConverter.avft((DateTime)_Item1, context.afnp().zqe()));
                                rightValues.Add(DateConverter.avft((DateTime)_Item2, context.afnp().zqe()));
                                break;
                        }
                        break;
                }
            }
        }
        // Null tells the caller that no error value was met.
        return null;
    }

    /// <summary>
    /// 统计数组中空白单元格的个数
    /// </summary>
    internal static int CountElements(object value)
    {
        int count = 0;
        int cols = 0;
        Array _Items = (Array)value;
        // The width of row 0 is used only to count null rows.
        cols = ((Array)_Items.GetValue(0)).Length;

        int i = 0;
        int j = 0;
        for (i = 0; i < _Items.Length; i++)
        {
            if (_Items.GetValue(i) != null)
            {
                Array _Item = (Array)_Items.GetValue(i);
                for (j = 0; j < _Item.Length; j++)
                {
                    object _obj = _Item.GetValue(j);
                    // Null cells and zero-length strings count as blank, but whitespace does not;
                    // for example, rows {{null, "", " "}, null} with width 3 give 2 + 3 = 5.
                    if (_obj == null)
                    {
                        count++;
                    }
                    else if (_obj is string && ((string)_obj).Length == 0)
                    {
                        count++;
                    }
                }
            }
            else
            {
                count += cols;
            }
        }

        return count;
    }

    /// <summary>
    /// 遍历原数组，统计原数组里面double型数的个数
    /// </summary>
    internal static int CountNumericElements(object value)
    {
        int n = 0;
        Array _Items = (Array)value;

        int i = 0;
        int j = 0;
        for (i = 0; i < _Items.Length; i++)
        {
            object _obj = _Items.GetValue(i);
            // Looks only one level deep and counts only boxed double values, so integers and
            // numeric strings are not counted.
            if (_obj is Array)
            {
                Array _Item = (Array)_obj;
                for (j = 0; j < _Item.Length; j++)
                {
                    if (_Item.GetValue(j) is double)
                    {
                        n++;
                    }
                }
            }
            else if (_obj is double)
            {
                // A top-level double also counts, so flat arrays and nested ones are both handled.
                n++;
            }
        }

        return n;
    }

    /// <summary>
    /// 逐个转换数组中的值
    /// </summary>
    internal static object TransformValues(object value, bool flag)
    {
        object[][] objs;
        double[][] doubles;

        // Only double[][] and object[][] are accepted; anything else gives ErrorValue.Value
        // instead of an array.
        if (value is double[][])
        {
            doubles = (double[][])value;
            objs = new object[doubles.Length][];
            for (int i = 0; i < doubles.Length; i++)
            {
                // Null rows stay null, and each cell is passed through ValueConverter.amiw with
                // the same flag.
                if (doubles[i] != null)
                {
                    objs[i] = new object[doubles[i].Length];
                    for (int j = 0; j < doubles[i].Length; j++)
                    {
                        objs[i][j] = ValueConverter.amiw(doubles[i][j], flag);
                    }
                }
            }
        }
        else if (value is object[][])
        {
            object[][] cells = (object[][])value;
            objs = new object[cells.Length][];
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] != null)
                {
                    objs[i] = new object[cells[i].Length];
                    for (int j = 0; j < cells[i].Length; j++)
                    {
                        objs[i][j] = ValueConverter.amiw(cells[i][j], flag);
                    }
                }
            }
        }
        else
        {
            return ErrorValue.Value;
        }

        return objs;
    }

    /// <summary>
    /// 统计数组中非空元素及数值的个数
    /// </summary>
    internal static int CountLeafElements(object value)
    {
        int n = 0;
        // A non-array argument counts as zero.
        if (!(value is Array))
        {
            return n;
        }

        Array _Items = (Array)value;
        for (int i = 0; i < _Items.Length; i++)
        {
            object _obj = _Items.GetValue(i);
            if (_obj is Array)
            {
                Array _Item = (Array)_obj;
                for (int j = 0; j < _Item.Length; j++)
                {
                    // Any non-null cell counts whatever its type, including empty strings and
                    // error values.
                    if (_Item.GetValue(j) != null)
                    {
                        n++;
                    }
                }
            }
            else if (_obj is double)
            {
                // Top-level entries count only when they are doubles.
                n++;
            }
        }

        return n;
    }

    /// <summary>
    /// 按运算代码（-1、0、1）对数组中每个元素进行舍入、向下取整或向上取整
    /// </summary>
    internal static object ApplyOperationByCode(object[][] values, object argument, EvaluationContext context, int mode)
    {
        object[][] C = new object[values.Length][];
        // Width is read from the first row and applied to every row, so each row must be at least
        // that wide.
        int cols = values[0].Length;

        for (int i = 0; i < values.Length; i++)
        {
            C[i] = new object[cols];
            for (int j = 0; j < cols; j++)
            {
                // Mode -1 rounds, 0 floors and 1 takes the ceiling, each with the same argument.
                // Any other mode leaves every cell null.
                switch (mode)
                {
                    case -1:
                        C[i][j] = ScalarOperators.RoundValues(values[i][j], argument, context);
                        break;
                    case 0:
                        C[i][j] = ScalarOperators.FloorValues(values[i][j], argument, context);
                        break;
                    case 1:
                        C[i][j] = ScalarOperators.CeilingValues(values[i][j], argument, context);
                        break;
                }
            }
        }

        return C;
    }
    #endregion
}
