/*
 * Formula functions that each take a function node and the cell being computed, evaluate the
 * node's children against that cell through EvaluateOperand, and convert each result with a
 * ValueConverter overload before using it. Each method checks the converted values it uses and
 * stops at once, returning the ErrorValue, when a check finds one. Aggregating functions gather
 * numbers from ranges, plain values or nested arrays into an ArrayList of doubles. They then
 * either count what they saw or hand a double[] to one routine in ArrayFunctions or
 * NumericFunctions. The text and financial evaluators work the same way but pass typed arguments
 * straight to their own routines.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Evaluates an aggregate chosen by the first argument, an operation code, over the remaining
    /// arguments. Codes 1 to 11 read every row, while codes 101 to 111 run the same operation but
    /// skip rows for which akdw() is true. Codes 2 and 3 only count values; the other codes collect
    /// doubles into values and pass them to one ArrayFunctions routine.
    /// </summary>
    private object EvaluateFunction2(RecordNode node, Cell4 cell)
    {
        object obj = this.EvaluateOperand((RecordNode)node.Children[0], cell);
        obj = ValueConverter.amjs(obj, this.ApplicationContext.afok().zqz());
        if (obj is ErrorValue)
        {
            return obj;
        }
        // The converted code is truncated to an int, so 9.7 becomes 9.
        int num = (int)ValueConverter3.ToDouble(obj);
        bool ignoreHidden = false;
        // Only 1 to 111 pass this check; 0, negatives and anything from 112 up give ErrorValue.
        if (num > 111 || num < 1)
        {
            return ErrorValue.Value;
        }
        // Codes of 100 and above set ignoreHidden and keep only their last two digits, so 109
        // becomes 9 with those rows skipped. 100 becomes 0, passes the next check and falls out of
        // the final switch as ErrorValue.
        if (num >= 100)
        {
            ignoreHidden = true;
        }
        num %= 100;
        // Rejects raw codes 12 to 99, since codes 100 to 111 have already been reduced to 0 to 11.
        if (num > 11)
        {
            return ErrorValue.Value;
        }
        // values collects doubles for every code except 2 and 3; count is used only by those two.
        ArrayList values = new ArrayList();
        int count = 0;
        for (int i = 1; i < node.Children.Count; i++)
        {
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            Worksheet2 sheet = null;
            // A null operand is skipped and adds nothing to either values or count.
            object value = this.EvaluateOperand((RecordNode)node.Children[i], cell);
            if (value == null)
            {
                continue;
            }
            // A range takes the row-by-row path below. Any other operand, or a range whose sheet
            // lookup gives null, is handled as a single value after this block.
            if (value is RangeReference)
            {
                RangeReference range = (RangeReference)value;
                sheet = this.ApplicationContext.afos().tdj(range.bbga);
                firstRow = range.bbgc.aeeq;
                firstColumn = range.bbgc.aees;
                lastRow = range.bbgc.aeer;
                lastColumn = range.bbgc.aeet;
            }
            if (sheet != null)
            {
                RecordTable3 rows = sheet.loi();
                // Row and column bounds are both inclusive, so a one-cell range runs each loop
                // exactly once.
                for (int row = firstRow; row <= lastRow; row++)
                {
                    CellRow cellRow = rows.agqj().wdf(row);
                    // Rows missing from the table are always skipped; a present row is skipped for
                    // akdw() only when the code was 101 to 111.
                    if (cellRow == null || (ignoreHidden && cellRow.akdw()))
                    {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        Cell4 rangeCell = cellRow.akdi(column, true, false);
                        if (rangeCell == null)
                        {
                            continue;
                        }
                        // Cells that hold a value whose display text starts with this prefix are
                        // left out of every operation, including both counts.
                        if (rangeCell.HasCellValue() && rangeCell.DisplayText2().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
                        {
                            continue;
                        }
                        object cellValue = this.ReadCell(rangeCell);
                        if (cellValue == null)
                        {
                            continue;
                        }
                        // An error in any cell of a range ends the whole evaluation with that
                        // error.
                        if (cellValue is ErrorValue)
                        {
                            return cellValue;
                        }
                        // Code 2 counts only Double and DateTime values, and code 3 counts every
                        // non-null value. Other codes store doubles directly and dates after
                        // DateConverter.avgo, so text and booleans in a range are dropped from
                        // them.
                        switch (num)
                        {
                            case 2:
                                {
                                    TypeCode typeCode = Type.GetTypeCode(cellValue.GetType());
                                    if (typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
                                    {
                                        count++;
                                    }
                                    break;
                                }
                            case 3:
                                count++;
                                break;
                            default:
                                switch (Type.GetTypeCode(cellValue.GetType()))
                                {
                                    case TypeCode.Double:
                                        values.Add(cellValue);
                                        break;
                                    case TypeCode.DateTime:
                                        values.Add(DateConverter.avgo((DateTime)cellValue, this.ApplicationContext.afok().zqz()));
                                        break;
                                }
                                break;
                        }
                    }
                }
                // A finished range skips the single-value handling below.
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            // This is the same dispatch used for range cells, applied to the operand itself. With
            // code 3, even a RangeReference whose sheet was not found counts once here.
            switch (num)
            {
                case 2:
                    {
                        TypeCode typeCode = Type.GetTypeCode(value.GetType());
                        if (typeCode == TypeCode.Double || typeCode == TypeCode.DateTime)
                        {
                            count++;
                        }
                        break;
                    }
                case 3:
                    count++;
                    break;
                default:
                    switch (Type.GetTypeCode(value.GetType()))
                    {
                        case TypeCode.Double:
                            values.Add(value);
                            break;
                        case TypeCode.DateTime:
                            values.Add(DateConverter.avgo((DateTime)value, this.ApplicationContext.afok().zqz()));
                            break;
                        default:
                            if (value is double[][])
                            {
                                double[][] table = (double[][])value;
                                int width = table[0].Length;
                                for (int r = 0; r < table.Length; r++)
                                {
                                    if (table[r] == null)
                                    {
                                        continue;
                                    }
                                    for (int k = 0; k < width; k++)
                                    {
                                        values.Add(table[r][k]);
                                    }
                                }
                            }
                            // An array operand is read as an array of rows. Each element is
                            // filtered like a cell: nulls are skipped, the first error is
                            // returned, and only doubles and dates are kept.
                            if (value is Array)
                            {
                                Array outer = (Array)value;
                                for (int r = 0; r < outer.Length; r++)
                                {
                                    Array inner = (Array)outer.GetValue(r);
                                    for (int k = 0; k < inner.Length; k++)
                                    {
                                        object item = inner.GetValue(k);
                                        if (item == null)
                                        {
                                            continue;
                                        }
                                        if (item is ErrorValue)
                                        {
                                            return item;
                                        }
                                        switch (Type.GetTypeCode(item.GetType()))
                                        {
                                            case TypeCode.Double:
                                                values.Add(item);
                                                break;
                                            case TypeCode.DateTime:
                                                values.Add(DateConverter.avgo((DateTime)item, this.ApplicationContext.afok().zqz()));
                                                break;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                    break;
            }
        }
        // Counts are returned as doubles, without building a values array.
        if (num == 2 || num == 3)
        {
            return (double)count;
        }
        // The remaining codes receive every collected number as one double[]; when no numeric
        // input was found, the array is empty.
        double[] array = (double[])values.ToArray(typeof(double));
        switch (num)
        {
            case 1:
                return ArrayFunctions.apax(array);
            case 4:
                return ArrayFunctions.apaz(array);
            case 5:
                return ArrayFunctions.apay(array);
            case 6:
                return ArrayFunctions.apba(array);
            case 7:
                return ArrayFunctions.apbb(array);
            case 8:
                return ArrayFunctions.apas(array);
            case 9:
                return ArrayFunctions.apaw(array);
            case 10:
                return ArrayFunctions.apar(array);
            case 11:
                return ArrayFunctions.apat(array);
        }
        // Reached only for code 0, which comes from a raw code of 100.
        return ErrorValue.Value;
    }

    /// <summary>
    /// Evaluates a text substitution. The first three arguments, converted by amju, give the source
    /// text, the text to find and its replacement. With three arguments every occurrence is
    /// replaced, while a fourth argument picks a single occurrence by its 1-based position.
    /// </summary>
    private object SubstituteText(RecordNode node, Cell4 cell)
    {
        object obj = this.EvaluateOperand((RecordNode)node.Children[0], cell);
        obj = ValueConverter.amju(obj);
        if (obj is ErrorValue)
        {
            return obj;
        }
        string text = obj.ToString();
        obj = ValueConverter.amju(this.EvaluateOperand((RecordNode)node.Children[1], cell));
        if (obj is ErrorValue)
        {
            return obj;
        }
        string text2 = obj.ToString();
        obj = ValueConverter.amju(this.EvaluateOperand((RecordNode)node.Children[2], cell));
        if (obj is ErrorValue)
        {
            return obj;
        }
        string text3 = obj.ToString();
        if (node.Children.Count == 3)
        {
            return text.Replace(text2, text3);
        }
        obj = this.EvaluateOperand((RecordNode)node.Children[3], cell);
        // A boolean position argument is rejected before any number conversion.
        if (obj is bool)
        {
            return ErrorValue.Value;
        }
        obj = ValueConverter.amjs(obj, this.ApplicationContext.afok().zqz());
        if (obj is ErrorValue)
        {
            return obj;
        }
        // The position is truncated to an int, and anything below 1 is an error.
        int num = (int)ValueConverter3.ToDouble(obj);
        if (num <= 0)
        {
            return ErrorValue.Value;
        }
        int startIndex = 0;
        int num2 = 0;
        // Each search resumes just past the previous match, so matches never overlap, and
        // startIndex ends just past the num-th match.
        while (num2 < num)
        {
            int num3 = text.IndexOf(text2, startIndex);
            // When there are fewer than num matches, the source text is returned unchanged.
            if (num3 == -1)
            {
                return text;
            }
            startIndex = num3 + text2.Length;
            num2++;
        }
        // Example: the text a-b-c with - replaced by + at position 2. Matches at indexes 1 and 3
        // leave startIndex at 4, so the result is "a-b" + "+" + "c", giving a-b+c.
        return text.Substring(0, startIndex - text2.Length) + text3 + text.Substring(startIndex);
    }

    /// <summary>
    /// Evaluates a function that takes any number of arguments. Each child is passed through amju
    /// together with arrayList, the cell, the four options and the context value, and arrayList
    /// then holds the numbers to work on. The node's Name selects the routine; a null name, or a
    /// name not in the table, returns null.
    /// </summary>
    private object BuildArgumentArray(RecordNode node, Cell4 cell, bool option1, bool option2, bool option3, bool option4)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < node.Children.Count; i++)
        {
            object obj = this.EvaluateOperand((RecordNode)node.Children[i], cell);
            // The four options are passed unchanged to amju, and an ErrorValue from any argument
            // stops the evaluation.
            obj = ValueConverter.amju(arrayList, obj, cell, option1, option2, option3, option4, this.ApplicationContext.afok().zqz(), false);
            if (obj is ErrorValue)
            {
                return obj;
            }
        }
        // Every collected entry is unboxed as a double before any routine runs.
        double[] array = new double[arrayList.Count];
        for (int j = 0; j < arrayList.Count; j++)
        {
            array[j] = (double)arrayList[j];
        }
        string key;
        if ((key = node.Name) != null)
        {
            // The name-to-index table is built on first use and stored in LookupTables.bcjo, so
            // later calls reuse it.
            if (LookupTables.bcjo == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 12);
                LookupTables.bcjo = dictionary;
            }
            int num;
            // Indices 9 and 10 share one routine, as do indices 11 and 12.
            if (LookupTables.bcjo.TryGetValue(key, out num))
            {
                switch (num)
                {
                    case 0:
                        return ArrayFunctions.apaq(array);
                    case 1:
                        return ArrayFunctions.apap(array);
                    case 2:
                        return ArrayFunctions.apan(array);
                    case 3:
                        return ArrayFunctions.apav(array);
                    case 4:
                        {
                            // Each number is truncated toward zero before MultinomialCoefficient,
                            // so 2.9 counts as 2.
                            int[] array2 = new int[array.Length];
                            for (int k = 0; k < array.Length; k++)
                            {
                                array2[k] = (int)array[k];
                            }
                            return NumericFunctions.MultinomialCoefficient(array2);
                        }
                    case 5:
                        return ArrayFunctions.apao(array);
                    case 6:
                        return ArrayFunctions.apbb(array);
                    case 7:
                        return ArrayFunctions.apas(array);
                    case 8:
                        return NumericFunctions.SumOfSquares(array);
                    case 9:
                    case 10:
                        return ArrayFunctions.apar(array);
                    case 11:
                    case 12:
                        return ArrayFunctions.apat(array);
                }
            }
        }
        // Null here means that no routine matched the node's name.
        return null;
    }

    /// <summary>
    /// Builds a FinancialFunctions.kdi call from five required arguments, plus an optional sixth
    /// and seventh. The node needs at least five children.
    /// </summary>
    private object EvaluateDistribution(RecordNode node, Cell4 cell)
    {
        double[] array = new double[5];
        for (int i = 0; i < 5; i++)
        {
            object obj = this.EvaluateOperand((RecordNode)node.Children[i], cell);
            // An empty argument counts as 0.0.
            if (obj == null)
            {
                array[i] = 0.0;
                continue;
            }
            if (obj is ErrorValue)
            {
                return obj;
            }
            // Non-null arguments are converted using the application context, and a successful
            // result is unboxed directly as a double.
            object converted = ValueConverter.amjs(this.ApplicationContext, obj, false);
            if (converted is ErrorValue)
            {
                return converted;
            }
            array[i] = (double)converted;
        }
        // Without a sixth argument, 2.0 is used. When present, the sixth argument is evaluated
        // through aatf instead of EvaluateOperand.
        double num = 2.0;
        if (node.Children.Count > 5)
        {
            object obj2 = this.aatf((RecordNode)node.Children[5], cell);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            num = (double)obj2;
        }
        // The seventh argument defaults to false; when present, it is converted to a boolean by
        // amjt.
        bool flag = false;
        if (node.Children.Count > 6)
        {
            object obj3 = this.EvaluateOperand((RecordNode)node.Children[6], cell);
            obj3 = ValueConverter.amjt(obj3, this.ApplicationContext.afok().zqz());
            if (obj3 is ErrorValue)
            {
                return obj3;
            }
            flag = (bool)obj3;
        }
        return FinancialFunctions.kdi(array[0], array[1], array[2], array[3], array[4], num, flag);
    }
}
