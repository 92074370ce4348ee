/*
 * Evaluates function calls on an argument list: a product, a squared result from two number lists,
 * a pair evaluation, a rank, a rate and a table of regression outputs. Each method reads the
 * arguments from args.ᜃ() by position and evaluates them with ឫ or mqz against the same context.
 * Numbers and dates are converted through helpers that all receive mpu.ᜧ() or its mdd() value. Any
 * bfh value that turns up is handed straight back as the method's result, while other failed
 * checks return a chosen bfh field, null or an xf exception.
 */
using System;
using System.Collections;

internal partial class sprᮧ
{
    private object Product(wn args, abl context)
    {
        // Running product; noNumber stays true until at least one factor is multiplied in, so an
        // input with no usable numbers yields 0.0 instead of 1.0.
        double product = 1.0;
        bool noNumber = true;

        for (int index = 0; index < args.ᜃ().Count; index++)
        {
            wn item = (wn)args.ᜃ()[index];
            object value = ឫ(item, context);
            if (value == null)
            {
                continue;
            }
            if (value is bfh)
            {
                // A bfh argument ends the whole product at once; later arguments are not
                // evaluated.
                return value;
            }

            TypeCode tc = Type.GetTypeCode(value.GetType());
            double tempNum = 0.0;

            switch (tc)
            {
                case TypeCode.Object:
                    if (!(value is Array))
                    {
                        break;
                    }
                    // Each element of the outer array must itself be an Array (a row), or the cast
                    // throws; cells that are neither double nor DateTime are skipped.
                    Array rows = (Array)value;
                    for (int row = 0; row < rows.Length; row++)
                    {
                        Array cells = (Array)rows.GetValue(row);
                        for (int col = 0; col < cells.Length; col++)
                        {
                            object cell = cells.GetValue(col);
                            if (cell == null)
                            {
                                continue;
                            }
                            if (cell is bfh)
                            {
                                return cell;
                            }
                            switch (Type.GetTypeCode(cell.GetType()))
                            {
                                case TypeCode.Double:
                                    tempNum = (double)cell;
                                    break;
                                case TypeCode.DateTime:
                                    tempNum = bpk.ᜀ((DateTime)cell, mpu.ᜧ().mdd());
                                    break;
                                default:
                                    // Here continue moves to the next cell, so the zero check and
                                    // multiplication below are skipped for unsupported cell types.
                                    continue;
                            }
                            if (tempNum == 0.0)
                            {
                                // A zero factor returns at once as an int 0, without evaluating
                                // the remaining arguments; for example 2, 0 and 5 stop at the 0.
                                return 0;
                            }
                            product *= tempNum;
                            noNumber = false;
                        }
                    }
                    break;
                case TypeCode.Double:
                    tempNum = (double)value;
                    if (tempNum == 0.0)
                    {
                        return 0;
                    }
                    product *= tempNum;
                    noNumber = false;
                    break;
                case TypeCode.DateTime:
                    tempNum = bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd());
                    if (tempNum == 0.0)
                    {
                        return 0;
                    }
                    product *= tempNum;
                    noNumber = false;
                    break;
                case TypeCode.String:
                    // Text counts only when the argument node's first ᜁ() entry is 23; other
                    // strings are ignored like unsupported types.
                    if (item.ᜁ()[0] != 23)
                    {
                        break;
                    }
                    if (!bxf.ᜇ((string)value))
                    {
                        return bfh.ᜈ;
                    }
                    // After bxf.ᜇ accepts the text, a parse failure is swallowed and that argument
                    // simply contributes nothing.
                    try
                    {
                        product *= double.Parse((string)value);
                        noNumber = false;
                    }
                    catch
                    {
                    }
                    break;
                default:
                    break;
            }
        }
        if (noNumber)
        {
            // Reached only when nothing was multiplied, e.g. all arguments null or text; for
            // inputs 2 and 3.5 the result is 7.0 instead.
            return 0.0;
        }
        return product;
    }

    private object RSquared(wn args, abl context)
    {
        wn item1 = (wn)args.ᜃ()[0];
        double[] array1 = mqz(item1, context);
        // A null conversion of either list makes the whole result null, before lengths are
        // compared.
        if (array1 == null)
        {
            return null;
        }
        wn item2 = (wn)args.ᜃ()[1];
        double[] array2 = mqz(item2, context);
        if (array2 == null)
        {
            return null;
        }
        if (array1.Length != array2.Length)
        {
            // Both lists must have equal length; for example 4 and 5 values give bfh.ᜂ.
            return bfh.ᜂ;
        }

        object re = ata.ᜀ(array1, array2);
        if (re is bfh)
        {
            return re;
        }
        else
        {
            double number = (double)re;
            // The ata.ᜀ value is squared, so 0.9 becomes 0.81 and -0.9 also becomes 0.81.
            return number * number;
        }
    }

    private object EvaluatePair(wn args, abl context)
    {
        wn item1 = (wn)args.ᜃ()[0];
        wn item2 = (wn)args.ᜃ()[1];
        object val_A, val_B;
        val_A = ឫ(item1, context);
        val_B = ឫ(item2, context);
        return spr⃐.ᜀ(val_A, val_B, mpu.ᜧ());
    }

    private object Rank(wn args, abl context)
    {
        // Only two or three arguments are accepted; any other count throws instead of returning a
        // bfh value.
        if (args.ᜃ() == null || (args.ᜃ().Count != 2 && args.ᜃ().Count != 3))
        {
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + context.ᝀ());
        }
        wn item1 = (wn)args.ᜃ()[0];
        object data1 = ឫ(item1, context);
        wn item2 = (wn)args.ᜃ()[1];
        object data2 = ឫ(item2, context);
        if (!(data2 is object[][]))
        {
            return bfh.ᜅ;
        }

        object[][] array = (object[][])data2;
        if (!(data1 is double))
        {
            return bfh.ᜈ;
        }

        // The first row's width is used as the column count for every row, and only double cells
        // are gathered.
        object[] dataArray = array[0];
        ArrayList list = new ArrayList();
        for (int row = 0; row < array.Length; row++)
        {
            for (int col = 0; col < dataArray.Length; col++)
            {
                object datatemp = array[row][col];
                if (datatemp is double)
                {
                    list.Add(datatemp);
                }
            }
        }
        // The gathered doubles are sorted ascending so equal values sit next to each other for the
        // tie handling below.
        list.Sort();

        double num = (double)data1;
        int index = 0;
        while (index < list.Count && (double)list[index] != num)
        {
            index++;
        }
        // A value absent from the list gives bfh.ᜂ.
        if (index >= list.Count)
        {
            return bfh.ᜂ;
        }

        if (args.ᜃ().Count == 3)
        {
            wn item3 = (wn)args.ᜃ()[2];
            object data3 = ឫ(item3, context);
            if (!(data3 is double))
            {
                return bfh.ᜈ;
            }
            // A nonzero third argument asks for ascending rank: the first position of the value,
            // plus one, so ties share the lowest rank.
            if ((int)hp.ᜃ(data3) != 0)
            {
                return (double)(index + 1);
            }
        }

        index++;
        while (index < list.Count && (double)list[index] == num)
        {
            index++;
        }
        // Descending rank skips past all ties; for list 1,3,3,5 and value 3 the index moves from 1
        // to 3, giving 4 - 3 + 1 = 2.
        return (double)(list.Count - index + 1);
    }

    private object Rate(wn args, abl context)
    {
        if (args.ᜃ() == null || args.ᜃ().Count < 3 || args.ᜃ().Count > 6)
        {
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.ᝀ());
        }
        int count = args.ᜃ().Count;

        // Every argument is run through bbc.ᜁ, and any non-double outcome is returned unchanged as
        // the result.
        object nperValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(nperValue is double))
        {
            return nperValue;
        }
        double nper = (double)nperValue;

        double pmt = 0.0;
        double fv = 0.0;
        bool fvRead = false;
        object pmtValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(pmtValue is double))
        {
            return pmtValue;
        }
        pmt = (double)pmtValue;
        // When pmt is not negative and a fourth argument exists, fv is evaluated before pv, so its
        // non-double outcome wins over one from pv; fvRead stops it being read twice.
        if (pmt >= 0.0 && count > 3)
        {
            object fvValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[3], context), mpu.ᜧ().mdd());
            if (!(fvValue is double))
            {
                return fvValue;
            }
            fv = (double)fvValue;
            fvRead = true;
        }

        double pv = 0.0;
        object pvValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[2], context), mpu.ᜧ().mdd());
        if (!(pvValue is double))
        {
            return pvValue;
        }
        pv = (double)pvValue;
        if (count > 3 && !fvRead)
        {
            object fvValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[3], context), mpu.ᜧ().mdd());
            if (!(fvValue is double))
            {
                return fvValue;
            }
            fv = (double)fvValue;
        }

        double type = 0.0;
        if (count > 4)
        {
            object typeValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[4], context), mpu.ᜧ().mdd());
            if (!(typeValue is double))
            {
                return typeValue;
            }
            type = (double)typeValue;
            // Any nonzero type is normalized to 1.0, giving only the values 0 and 1.
            if (type != 0.0)
            {
                type = 1.0;
            }
        }

        double guess = 0.1;
        if (count > 5)
        {
            object guessValue = bbc.ᜁ(ឫ((wn)args.ᜃ()[5], context), mpu.ᜧ().mdd());
            if (!(guessValue is double))
            {
                return guessValue;
            }
            guess = (double)guessValue;
            // A zero guess falls back to the same 0.1 default used when the guess is omitted.
            if (guess == 0.0)
            {
                guess = 0.1;
            }
        }

        // These range checks run only after every argument has been evaluated, so a non-double
        // argument takes precedence over them.
        if (nper == 0.0)
        {
            return bfh.ᜅ;
        }
        if (guess <= -1.0)
        {
            return bfh.ᜈ;
        }
        return sprᦛ.ᜂ(nper, pmt, pv, fv, type, guess);
    }

    private object RegressionStatistics(wn args, abl context)
    {
        // The second argument is evaluated before the first; a non-array there yields null.
        wn ranges = (wn)args.ᜃ()[1];
        object data = ឫ(ranges, context);
        if (!(data is System.Array))
        {
            return null;
        }

        double[][] rangeDouble = bbc.ᜅ(data, mpu.ᜧ().mdd());
        double[] tempArray1 = rangeDouble[0];

        int nRows = rangeDouble.Length;
        int nCol = tempArray1.Length;

        // The range is flattened row by row using the first row's width; with 3 columns, cell row
        // 1, column 2 lands at 1 * 3 + 2 = 5.
        double[] sectionArray = new double[nRows * nCol];
        for (int row = 0; row < nRows; row++)
        {
            tempArray1 = rangeDouble[row];
            for (int col = 0; col < nCol; col++)
            {
                sectionArray[row * nCol + col] = tempArray1[col];
            }
        }

        wn item = (wn)args.ᜃ()[0];
        double[][] itemDouble = bbc.ᜅ(ឫ(item, context), mpu.ᜧ().mdd());
        object[][] objArrayA = ata.ᜁ(sectionArray, itemDouble);

        object[][] result = new object[7][];
        // Every output row is topMin wide, the column count of the first argument's first row;
        // cells not set below stay null.
        int topMin = itemDouble[0].Length;
        for (int j = 0; j < 7; ++j)
        {
            result[j] = new object[topMin];
            switch (j)
            {
                case 0:
                    result[0][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + topMin.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                    break;
                case 1:
                    for (int i = 0; i < topMin; ++i)
                    {
                        result[1][i] = (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + (i + 1).ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                    }
                    break;
                case 2:
                    for (int i = 0; i < topMin; ++i)
                    {
                        // The first topMin entries of objArrayA[0] are placed in reverse; with
                        // topMin 3, positions 0,1,2 take entries 2,1,0.
                        result[2][i] = objArrayA[0][topMin - i - 1];
                    }
                    break;
                case 3:
                    result[3][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                    break;
                case 4:
                    // The entry just after those reversed ones, index topMin, goes alone into row
                    // 4.
                    result[4][0] = objArrayA[0][topMin];
                    break;
                case 5:
                    result[5][0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                    break;
                case 6:
                    result[6][0] = objArrayA[2][1];
                    break;
            }
        }

        return result;
    }
}
