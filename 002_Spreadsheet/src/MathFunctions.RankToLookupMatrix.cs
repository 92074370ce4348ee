/*
 * Implements the spreadsheet formula functions RANK, CHOOSE, INDEX and LOOKUP as private members
 * of the partial MathFunctions class. Each takes an already evaluated argument list and returns
 * either the result value or a FormulaException object that describes the argument error. The
 * notTopNode flag is accepted but not read by any of the four. The methods share no state. RANK
 * and LOOKUP use FormulaValueConverter to classify and compare cell values.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Globalization;

using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
    //RANK()
    /// <summary>
    /// 返回数值在一组数值中的排位
    /// 第三个参数省略或为0时按降序排位，否则按升序排位
    /// </summary>
    /// <param name="args"></param>
    /// <param name="notTopNode"></param>
    /// <returns></returns>
    private object RankValues(ArrayList args, bool notTopNode)
    {
        double dbl = 0;
        int order = 0;//0为降序，1为升序
        ArrayList ary = null;
        object obj1;
        int j;

        // RANK accepts exactly two or three arguments: the value, the reference values and an
        // optional order flag.
        if (args.Count != 2 && args.Count != 3)
        {
            return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
        }
        // The value to rank must be a boxed int or double. A null value yields an Unknown error
        // and any other non-number yields a CellValue error.
        if (!(args[0] is int) && !(args[0] is double))
        {
            if (args[0] != null)
            {
                return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
            }
            return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("1002"));
        }
        dbl = Convert.ToDouble(args[0], CultureInfo.InvariantCulture);

        if (args.Count == 3)
        {
            if (!(args[2] is int) && !(args[2] is double))
            {
                return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
            }
            // object.Equals compares against a boxed int 0, so any third argument not equal to it
            // switches to ascending rank.
            if (!object.Equals(args[2], 0))
            {
                order = 1;
            }
        }

        // Only numeric entries of the reference are collected. Other entries are skipped, so they
        // do not affect the rank.
        ary = new ArrayList();
        obj1 = args[1];
        if (obj1 is Array)
        {
            foreach (object obj2 in (Array)obj1)
            {
                DataType tp; double db;
                FormulaValueConverter.GetDataTypeAndValue(obj2, out tp, out db);
                // An entry classified as Other is returned as the function's result, which stops
                // ranking at the first such entry.
                if (tp == DataType.Other)
                {
                    return obj2;
                }
                if (tp == DataType.Number)
                {
                    ary.Add(db);
                }
            }
        }
        else if (obj1 is int || obj1 is double)
        {
            // A single number given as the reference is ranked as a one-element list.
            ary.Add(Convert.ToDouble(obj1, CultureInfo.InvariantCulture));
        }

        if (ary.Count > 0)
        {
            // Sorting ascending lets both orders come from positions. For example, with [1,3,3,5]
            // and value 3, the first match is at j=1, so the ascending rank is 2.
            ary.Sort();
            for (j = 0; j < ary.Count; j++)
            {
                if ((double)ary[j] == dbl)
                {
                    if (order != 0)
                    {
                        return (double)(j + 1);
                    }
                    //降序时跳过相同的数值
                    j++;
                    while (j < ary.Count && (double)ary[j] == dbl)
                    {
                        j++;
                    }
                    return (double)(ary.Count - j + 1);
                }
            }
        }
        // A value not present among the numbers, or an empty reference, gives an Unknown error.
        return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("1002"));
    }

    //CHOOSE()
    /// <summary>
    /// 返回一组数值参数中的指定的数值
    /// 如果第一个参数小于一或者超出参数个数则返回Error
    /// 否则返回对应的参数
    /// </summary>
    /// <param name="args"></param>
    /// <param name="notTopNode"></param>
    /// <returns></returns>
    private object ChooseValue(ArrayList args, bool notTopNode)
    {

        int index = 0;

        if (args.Count >= 2)
        {
            if (args[0] is double)
            {
                // A double index is truncated toward zero by the cast, so 2.7 selects the second
                // choice.
                index = (int)((double)args[0]);
            }
            else if (args[0] is int)
            {
                index = (int)(args[0]);
            }
            else
            {
                return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
            }
            // Because args[0] holds the index itself, index 1 maps to args[1]. The largest valid
            // index is args.Count-1.
            if (index >= 1 && index < args.Count)
            {
                return args[index];
            }
            else return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
        }
        return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));

    }

    //INDEX()
    /// <summary>
    /// 获取数组(矩阵)中指定的偏移量的数值
    /// 两个参数时数组须为单行或单列，三个参数时按行号和列号取值
    /// </summary>
    /// <param name="args"></param>
    /// <param name="notTopNode"></param>
    /// <returns></returns>
    private object IndexArray(ArrayList args, bool notTopNode)
    {
        if (args.Count == 2)
        {
            // With two arguments the first must be a two-dimensional array. The offset is parsed
            // from its text form.
            object[,] ary1 = (object[,])args[0];
            int idx = Int32.Parse(args[1].ToString());
            int argrow1 = ary1.GetUpperBound(0) + 1;
            int argcol1 = ary1.GetUpperBound(1) + 1;
            if (idx < 1)
            {
                return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
            }
            // The single-row case is tested first, so a 1x1 array is read along its row.
            if (argrow1 == 1 && idx - 1 < argcol1)
            {
                return ary1[0, idx - 1];
            }
            if (argcol1 == 1 && idx - 1 < argrow1)
            {
                return ary1[idx - 1, 0];
            }
            // An offset beyond the vector's length, or an array with more than one row and more
            // than one column, gives a reference error.
            return new FormulaException(FormulaErrorType.ErrRef, ResourceServer.GetString("1002"));
        }
        else if (args.Count == 3)
        {
            // With three arguments, args[1] indexes dimension 0 and args[2] indexes dimension 1,
            // both 1-based.
            object[,] ary = (object[,])args[0];
            int argcol = ary.GetUpperBound(0) + 1;
            int argrow = ary.GetUpperBound(1) + 1;
            int arg3 = Int32.Parse(args[1].ToString());
            int arg2 = Int32.Parse(args[2].ToString());
            if (arg3 < 1 || arg2 < 1)
            {
                return new FormulaException(FormulaErrorType.CellValue, ResourceServer.GetString("1002"));
            }

            // Indexes below 1 are value errors, while indexes past the array bounds are reference
            // errors.
            if (arg3 > argcol || arg2 > argrow)
            {
                return new FormulaException(FormulaErrorType.ErrRef, ResourceServer.GetString("1002"));
            }
            return ary[arg3 - 1, (arg2 - 1)];
        }
        else
        {
            return new FormulaException(FormulaErrorType.ErrRef, ResourceServer.GetString("1002"));
        }

    }

    //LOOKUP()
    /// <summary>
    /// 在查找向量中查找指定数值，返回结果向量中相同位置的数值
    /// 没有完全匹配时使用小于查找值的最后一个位置
    /// </summary>
    /// <param name="args"></param>
    /// <param name="notTopNode"></param>
    /// <returns></returns>
    private object LookupMatrix(ArrayList args, bool notTopNode)
    {
        object obj1;
        object[,] ary;//查找向量
        object[,] result;//结果向量
        int arow;//查找向量的行数
        int acol;//查找向量的列数
        int brow;//结果向量的行数
        int bcol;//结果向量的列数
        bool isRow;//结果向量是否为单行
        int found = -1;//完全匹配的位置
        int less = -1;//小于查找值的位置
        int i;
        int cmp;
        int idx;

        if (args.Count != 3)
        {
            return new FormulaException(FormulaErrorType.ErrRef, ResourceServer.GetString("1002"));
        }

        obj1 = args[0];     //需要查找的值
        ary = (object[,])args[1];
        arow = ary.GetUpperBound(0) + 1;
        acol = ary.GetUpperBound(1) + 1;
        result = (object[,])args[2];
        brow = result.GetUpperBound(0) + 1;
        bcol = result.GetUpperBound(1) + 1;

        // The result vector must be a single row or a single column. A 1x1 result counts as a row.
        if (brow != 1 && bcol != 1)
        {
            return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("1002"));
        }
        isRow = brow == 1;

        // A one-row lookup array is scanned across its columns. Otherwise only its first column is
        // scanned down.
        if (arow == 1)
        {
            for (i = 0; i < acol; i++)
            {
                // The scan stops at the first entry greater than the value, so the lookup vector
                // is expected in ascending order.
                cmp = FormulaValueConverter.CompareValues(ary[0, i], obj1);
                if (cmp == 0)
                {
                    found = i;
                }
                else if (cmp == -1)
                {
                    less = i;
                }
                else if (cmp == 1)
                {
                    break;
                }
            }
        }
        else
        {
            for (i = 0; i < arow; i++)
            {
                cmp = FormulaValueConverter.CompareValues(ary[i, 0], obj1);
                if (cmp == 0)
                {
                    // A later equal entry overwrites an earlier one, so the last exact match
                    // before the scan stops is used.
                    found = i;
                }
                else if (cmp == -1)
                {
                    less = i;
                }
                else if (cmp == 1)
                {
                    break;
                }
            }
        }

        // An exact match wins over the last smaller entry. For example, looking up 4 in [1,3,5]
        // gives less=1, so the second result entry is returned.
        idx = found != -1 ? found : less;
        if (idx == -1)
        {
            // A value smaller than the first lookup entry has no match and gives an Unknown error.
            return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("1002"));
        }
        //返回结果向量中对应位置的值
        if (isRow)
        {
            if (idx < bcol)
            {
                return result[0, idx];
            }
        }
        else if (idx < brow)
        {
            return result[idx, 0];
        }
        // A match position past the end of the result vector also gives an Unknown error.
        return new FormulaException(FormulaErrorType.Unknown, ResourceServer.GetString("1002"));
    }
}
