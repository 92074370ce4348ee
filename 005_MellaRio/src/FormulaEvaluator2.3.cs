/*
 * Evaluates database-style formula functions over a table whose first row holds headers. The
 * second argument picks a result column, either as a 1-based number or as header text. The third
 * argument is a criteria range whose first row names table columns and whose later rows hold
 * conditions. Criteria cells are turned into operator/operand pairs, each data row is tested
 * against them, and the chosen column's values from matching rows are collected. The function name
 * then selects, through lookup tables cached in LookupTables2, a count, a single value, an error
 * or an ArrayFunctions aggregate. A second method unboxes a scalar argument and a numeric array
 * and passes both to StatisticsFunctions.Calculate.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// A_1 is handed to every argument evaluation. When A_2 is true, matching rows with a non-null
    /// field cell are counted, and one entry of the count table returns that number.
    /// </summary>
    private object EvaluateFunction(FormulaNode A_0, CellValue8 A_1, bool A_2)
    {
        object obj = EvaluateArgument((FormulaNode)A_0.GetArguments()[0], A_1);
        if (obj == null)
        {
            return ErrorValue.Value;
        }
        if (obj is ErrorValue)
        {
            return obj;
        }
        // The table must be an array of rows, and row 0 is read as headers.
        if (!(obj is Array))
        {
            return ErrorValue.Value;
        }
        object[][] array = (object[][])obj;
        object obj2 = EvaluateArgument((FormulaNode)A_0.GetArguments()[1], A_1);
        if (obj2 == null)
        {
            return ErrorValue.Value;
        }
        if (obj2 is ErrorValue)
        {
            return obj2;
        }
        int item = -1;
        bool flag = false;
        // Holds upper-cased table headers, so both field lookup and the mapping of criteria
        // headers to columns ignore case.
        string[] array15 = new string[array[0].Length];
        if (obj2 is double)
        {
            // The field number is 1-based and truncated, so 2.7 gives column index 1. A value of
            // 0, or one above the column count, returns the error.
            item = (int)ValueConverter4.ToDouble(obj2) - 1;
            if (item < 0 || item >= array[0].Length)
            {
                return ErrorValue.Value;
            }
            // The numeric branch still fills the headers, because the criteria mapping below needs
            // them.
            for (int i = 0; i < array[0].Length; i++)
            {
                if (array[0][i] != null)
                {
                    array15[i] = array[0][i].ToString().ToUpper();
                }
            }
        }
        else
        {
            string s = obj2.ToString().ToUpper();
            for (int j = 0; j < array[0].Length; j++)
            {
                if (array[0][j] != null)
                {
                    array15[j] = array[0][j].ToString().ToUpper();
                    // The flag keeps the first matching header when headers repeat.
                    if (!flag && array15[j] == s)
                    {
                        flag = true;
                        item = j;
                    }
                }
            }
            if (!flag)
            {
                return ErrorValue.Value;
            }
        }

        object obj3 = EvaluateArgument((FormulaNode)A_0.GetArguments()[2], A_1);
        if (obj3 == null)
        {
            return ErrorValue.Value;
        }
        if (obj3 is ErrorValue)
        {
            return obj3;
        }
        if (!(obj3 is Array))
        {
            return ErrorValue.Value;
        }
        // The cells of this array are rewritten below with operator/operand pairs, so the code
        // works on the result of CloneArray rather than on obj3.
        object[][] array2 = ArrayHelper.CloneArray((object[][])obj3);
        // array3 maps each criteria column to the index of the table column with the same header.
        // Null criteria headers are skipped and leave their entry at 0.
        int[] array3 = new int[array2[0].Length];
        for (int k = 0; k < array2[0].Length; k++)
        {
            if (array2[0][k] == null)
            {
                continue;
            }
            string text = array2[0][k].ToString().ToUpper();
            bool flag2 = false;
            for (int m = 0; m < array15.Length; m++)
            {
                if (array15[m] == text)
                {
                    array3[k] = m;
                    flag2 = true;
                    break;
                }
            }
            // A criteria header that names no table column ends evaluation. Names missing from the
            // table give 0, and mapped names give the Value or Div0 error.
            if (!flag2)
            {
                string str = A_0.GetFunctionName();
                if (str == null)
                {
                    return 0d;
                }
                // The table is built on first use and stored in LookupTables2, so later calls
                // reuse it.
                if (LookupTables2.MissingFieldFunctions == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 0);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 1);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 2);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 3);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 4);
                    dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 5);
                    LookupTables2.MissingFieldFunctions = dictionary;
                }
                int num;
                if (!LookupTables2.MissingFieldFunctions.TryGetValue(str, out num))
                {
                    return 0d;
                }
                switch (num)
                {
                case 0:
                    return ErrorValue.Value;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return ErrorValue.Div0;
                default:
                    return 0d;
                }
            }
        }

        // Rows from index 1 are conditions. Each non-null cell is replaced by an object[] of
        // {operator string, operand}, which the matching loop relies on.
        for (int y = 1; y < array2.Length; y++)
        {
            object[] array4 = array2[y];
            for (int l = 0; l < array4.Length; l++)
            {
                if (array2[y][l] == null)
                {
                    continue;
                }
                string text2 = array2[y][l].ToString();
                // Text that starts with a comparison character is split by SplitCriterion into its
                // operator and operand.
                if (text2[0] == '=' || text2[0] == '<' || text2[0] == '>')
                {
                    object[] array5 = ValueComparer.SplitCriterion(text2);
                    array2[y][l] = array5;
                    continue;
                }
                // Other strings are parsed into a typed value when parsing succeeds without an
                // error, and are otherwise kept as text. Either way the value is paired with a
                // fixed operator string.
                if (array2[y][l] is string)
                {
                    object obj4 = ValueComparer.ParseOperand((string)array2[y][l]);
                    if (obj4 != null && !(obj4 is ErrorValue))
                    {
                        array2[y][l] = obj4;
                    }
                }
                object[] array6 = new object[2];
                array6[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                array6[1] = array2[y][l];
                array2[y][l] = array6;
            }
        }

        ArrayList arrayList = new ArrayList();
        int count = 0;
        // Data rows start at 1. Cells within one criteria row must all match (AND), and any single
        // criteria row may match (OR). With criteria {A>5} and {B=x} on separate rows, a row
        // passes if either holds. A criteria range with only its header row, or with an all-null
        // row, lets every row pass, because flag3 starts true.
        for (int i = 1; i < array.Length; i++)
        {
            object[] array7 = array[i];
            bool flag3 = true;
            for (int on = 1; on < array2.Length; on++)
            {
                object[] array8 = array2[on];
                flag3 = true;
                for (int tr = 0; tr < array8.Length; tr++)
                {
                    if (array8[tr] == null)
                    {
                        continue;
                    }
                    object[] array9 = (object[])array8[tr];
                    // array3[tr] picks the table column to compare. An error from any comparison
                    // ends the whole evaluation with that error.
                    object obj5 = ValueComparer.Matches(array[i][array3[tr]], array9[1], (string)array9[0], Context.GetWorkbook().GetCulture());
                    if (obj5 is ErrorValue)
                    {
                        return obj5;
                    }
                    if (!(bool)obj5)
                    {
                        flag3 = false;
                        break;
                    }
                }
                if (flag3)
                {
                    break;
                }
            }
            if (!flag3)
            {
                continue;
            }
            // A null field cell in a matching row is neither counted nor collected.
            object obj6 = array7[item];
            if (obj6 == null)
            {
                continue;
            }
            if (A_2)
            {
                count++;
            }
            // For this one function name the raw value is kept. The Num error is returned as soon
            // as a second matching value appears.
            if (A_0.GetFunctionName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            {
                arrayList.Add(obj6);
                if (arrayList.Count > 1)
                {
                    return ErrorValue.Num;
                }
            }
            else
            {
                // For other names the value is converted to a number. Values that fail conversion
                // are dropped silently, so text cells do not reach the aggregate.
                obj6 = ValueConverter.ToNumber(obj6, Context.GetWorkbook().GetCulture());
                if (!(obj6 is ErrorValue))
                {
                    arrayList.Add(obj6);
                }
            }
        }

        string text3 = A_0.GetFunctionName();
        if (text3 != null)
        {
            if (LookupTables2.CountFunctions == null)
            {
                Dictionary<string, int> dictionary2 = new Dictionary<string, int>(8);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 0);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 1);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 2);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 3);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 4);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 5);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 6);
                dictionary2.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 7);
                LookupTables2.CountFunctions = dictionary2;
            }
            int num2;
            if (LookupTables2.CountFunctions.TryGetValue(text3, out num2))
            {
                // Case 0 returns the number of collected values. Case 1 returns the counter, which
                // stays 0 unless A_2 was true.
                switch (num2)
                {
                case 0:
                    return (double)arrayList.Count;
                case 1:
                    return (double)count;
                case 2:
                    // A single-value result: no match gives the Value error, exactly one match
                    // returns that value, and more gives Num.
                    if (arrayList.Count == 0)
                    {
                        return ErrorValue.Value;
                    }
                    if (arrayList.Count <= 1)
                    {
                        return arrayList[0];
                    }
                    return ErrorValue.Num;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    // These five names give Div0 when nothing was collected. Otherwise they fall
                    // through to the aggregation below.
                    if (arrayList.Count == 0)
                    {
                        return ErrorValue.Div0;
                    }
                    break;
                }
            }
        }
        // Any other name with no collected values yields 0.
        if (arrayList.Count == 0)
        {
            return 0d;
        }

        // Collected numbers are copied into a double[] for ArrayFunctions.
        double[] array10 = new double[arrayList.Count];
        for (int n = 0; n < arrayList.Count; n++)
        {
            array10[n] = (double)arrayList[n];
        }
        string text4 = A_0.GetFunctionName();
        if (text4 == null)
        {
            return null;
        }
        if (LookupTables2.AggregateFunctions == null)
        {
            Dictionary<string, int> dictionary3 = new Dictionary<string, int>(9);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 0);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 1);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 2);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 3);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 4);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 5);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 6);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 7);
            dictionary3.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 8);
            LookupTables2.AggregateFunctions = dictionary3;
        }
        int num3;
        // A name found in none of the tables yields null.
        if (!LookupTables2.AggregateFunctions.TryGetValue(text4, out num3))
        {
            return null;
        }
        switch (num3)
        {
        case 0:
            return ArrayFunctions.Average(array10, 1, array10.Length);
        case 1:
            return ArrayFunctions.Max(array10);
        case 2:
            return ArrayFunctions.Min(array10);
        case 3:
            return ArrayFunctions.Product(array10);
        case 4:
            return ArrayFunctions.StandardDeviation(array10);
        case 5:
            return ArrayFunctions.StandardDeviationPopulation(array10);
        case 6:
            return ArrayFunctions.Sum(array10);
        case 7:
            return ArrayFunctions.Variance(array10);
        case 8:
            return ArrayFunctions.VariancePopulation(array10);
        default:
            return null;
        }
    }

    private object EvaluateArrayOperand(FormulaNode A_0, CellValue8 A_1)
    {
        // The first argument is read with EvaluateOptionalArgument, and an error from it is
        // returned as is.
        object obj = EvaluateOptionalArgument((FormulaNode)A_0.GetArguments()[0], A_1);
        if (obj is ErrorValue)
        {
            return obj;
        }
        FormulaNode param4 = (FormulaNode)A_0.GetArguments()[1];
        object obj2 = EvaluateArgument(param4, A_1);
        // The second argument is converted to an array of doubles, and a conversion error is
        // returned before the cast below.
        obj2 = ValueConverter.ToDoubleArray(obj2, A_1, Context.GetWorkbook().GetCulture(), true);
        if (obj2 is ErrorValue)
        {
            return obj2;
        }
        double[] array = (double[])obj2;
        // The first value is unboxed as a double and passed with the array.
        return StatisticsFunctions.Calculate((double)obj, array);
    }
}
