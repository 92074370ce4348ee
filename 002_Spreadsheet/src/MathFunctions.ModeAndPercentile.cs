/*
 * Computes three spreadsheet statistics over evaluated formula arguments: the most frequent
 * number, a percentile, and the percentile rank of a value. Each method receives its arguments as
 * an ArrayList and returns either the result or a FormulaException as an ordinary return value
 * rather than throwing. Mode counts numbers from scalars and array arguments. Percentile and
 * PercentRank classify each element of an array argument with
 * FormulaValueConverter.GetDataTypeAndValue, keep the numeric ones, sort them ascending, and work
 * on that sorted list.
 */
using System;
using System.Collections;
using System.Globalization;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
    private object Mode(ArrayList arguments, bool date1904)
    {
        if (arguments.Count == 0)
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 11));
        }
        // Maps each int or double value to how many times it was seen. Boxed values are used as
        // keys, so an int and a double with the same magnitude count separately.
        Hashtable hashtable = new Hashtable();
        IEnumerator enumerator = arguments.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object argument = enumerator.Current;
            // Array arguments are scanned one element deep, and only their int and double elements
            // are counted; every other kind of argument or element is skipped.
            if (argument is Array)
            {
                Array array = (Array)argument;
                IEnumerator itemEnumerator = array.GetEnumerator();
                while (itemEnumerator.MoveNext())
                {
                    object item = itemEnumerator.Current;
                    if (item is int || item is double)
                    {
                        object itemCount = hashtable[item];
                        if (itemCount != null)
                        {
                            hashtable[item] = (int)itemCount + 1;
                        }
                        else
                        {
                            hashtable.Add(item, 1);
                        }
                    }
                }
            }
            else if (argument is int || argument is double)
            {
                object argumentCount = hashtable[argument];
                if (argumentCount != null)
                {
                    hashtable[argument] = (int)argumentCount + 1;
                }
                else
                {
                    hashtable.Add(argument, 1);
                }
            }
        }
        object mode = null;
        int maxCount = 0;
        // Only a strictly higher count replaces the current mode, so a tie goes to whichever key
        // the Hashtable enumerates first, which follows hash order rather than argument order.
        IEnumerator keyEnumerator = hashtable.Keys.GetEnumerator();
        while (keyEnumerator.MoveNext())
        {
            object key = keyEnumerator.Current;
            int count = (int)hashtable[key];
            if (count > maxCount)
            {
                maxCount = count;
                mode = key;
            }
        }
        // A value seen only once is not a mode; for example {1, 2, 3} gives a maxCount of 1 and
        // returns the error.
        if (maxCount >= 2)
        {
            return mode;
        }
        return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", 11));
    }

    private object Percentile(ArrayList arguments, bool date1904)
    {
        if (arguments.Count != 2)
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 10));
        }
        if (arguments[0] == null)
        {
            return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));
        }
        if (!(arguments[1] is int) && !(arguments[1] is double))
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 10));
        }
        double percent = ((IConvertible)arguments[1]).ToDouble(CultureInfo.InvariantCulture);
        // The percent must be a fraction in [0, 1], so 0.25 is accepted and 25 is rejected.
        if (percent < 0.0 || percent > 1.0)
        {
            return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));
        }
        object values = arguments[0];
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        // A single scalar data argument is answered directly. Booleans and strings are errors,
        // numbers are returned unchanged whatever the percent, and dates become their serial
        // number.
        switch (typeCode)
        {
            case TypeCode.Boolean:
            case TypeCode.String:
                return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));

            case TypeCode.Int32:
            case TypeCode.Double:
                return values;

            case TypeCode.DateTime:
                return SerialNumberFromDate((DateTime)values, false);
        }
        if (!(values is Array))
        {
            return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));
        }
        ArrayList list = new ArrayList();
        IEnumerator enumerator = ((Array)values).GetEnumerator();
        while (enumerator.MoveNext())
        {
            object item = enumerator.Current;
            DataType type;
            double number;
            // An element classified as Other ends the function at once and is returned as the
            // result. Dates and numbers are collected as doubles, and other classified elements
            // are skipped.
            FormulaValueConverter.GetDataTypeAndValue(item, out type, out number);
            if (type == DataType.Other)
            {
                return item;
            }
            if (type == DataType.Date)
            {
                list.Add(SerialNumberFromDate((DateTime)item, false));
            }
            else if (type == DataType.Number)
            {
                list.Add(number);
            }
        }
        if (list.Count <= 0)
        {
            return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 10));
        }
        list.Sort();
        // Hands the sorted doubles and the validated percent to the two-parameter overload of
        // Percentile.
        return Percentile(list, percent);
    }

    private object PercentRank(ArrayList arguments, bool date1904)
    {
        if (arguments.Count != 2 && arguments.Count != 3)
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 4));
        }
        if (arguments[0] == null)
        {
            return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 4));
        }
        // Sets how many decimal digits the result keeps, 3 unless a third argument supplies an int
        // of at least 1.
        int significance = 3;
        if (arguments.Count == 3)
        {
            if (!(arguments[2] is int) || (int)arguments[2] < 1)
            {
                return new FormulaException(FormulaErrorType.ErrNum, HeaderClickEventHandler.b("", 4));
            }
            significance = (int)arguments[2];
        }
        if (!(arguments[1] is int) && !(arguments[1] is double))
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", 4));
        }
        double value = ((IConvertible)arguments[1]).ToDouble(CultureInfo.InvariantCulture);
        object values = arguments[0];
        if (!(values is Array))
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", 4));
        }
        ArrayList list = new ArrayList();
        IEnumerator enumerator = ((Array)values).GetEnumerator();
        while (enumerator.MoveNext())
        {
            object item = enumerator.Current;
            DataType type;
            double number;
            FormulaValueConverter.GetDataTypeAndValue(item, out type, out number);
            if (type == DataType.Other)
            {
                // Only Number elements are ranked here; unlike Percentile, date elements are not
                // converted and are dropped.
                return item;
            }
            if (type == DataType.Number)
            {
                list.Add(number);
            }
        }
        if (list.Count <= 0)
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", 4));
        }
        list.Sort();
        double[] sorted = (double[])list.ToArray(typeof(double));
        int index = 0;
        int lowerIndex = -1;
        bool found = false;
        double rank = 0.0;
        // After the loop, lowerIndex is the position of the last element below value, or -1 if
        // none is. Because the list is sorted, the first equal element stops the scan with index
        // at its position.
        int length = sorted.Length;
        for (index = 0; index < length; index++)
        {
            if (sorted[index] < value)
            {
                lowerIndex++;
            }
            else if (sorted[index] == value)
            {
                found = true;
                break;
            }
        }
        if (found)
        {
            // An exact match ranks by position; in {1, 2, 3, 4, 5} the value 3 is found at index
            // 2, giving 2 / 4 = 0.5.
            rank = ((double)index) / ((double)(length - 1));
        }
        else
        {
            // A value below the smallest or above the largest element has no pair of neighbours to
            // interpolate between, so it is reported as an error.
            if (lowerIndex < 0 || lowerIndex + 1 > sorted.Length - 1)
            {
                return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", 4));
            }
            // Interpolates linearly between the neighbours; in {1, 2, 4, 5} the value 3 has
            // lowerIndex 1, giving (1 + (3 - 2) / (4 - 2)) / 3 = 0.5.
            rank = (lowerIndex + (double)(value - sorted[lowerIndex]) / (double)(sorted[lowerIndex + 1] - sorted[lowerIndex])) / (length - 1);
        }
        double factor = Math.Pow(10.0, (double)significance);
        // Truncates toward zero instead of rounding; with 3 digits a rank of 0.66667 becomes
        // (int)666.67 = 666, then 0.666.
        return ((int)(factor * rank)) / factor;
    }
}
