/*
 * Implements spreadsheet-style worksheet functions; each takes the raw argument text of one call
 * and returns its result as a string. Most split that text with SplitArguments, resolve each
 * argument through ParseOperand, and parse the resolved text as numbers or dates. Arguments
 * containing a colon are handed to ahpm, and each string it returns is resolved in turn; Median
 * and Mode get their numbers from ahiz instead. Failures also come back as strings, from
 * ErrorMessages or as an exception message, unless ThrowOnError makes the min/max functions throw
 * what ahii returns. Numeric results use double's default, culture-sensitive ToString.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    #region Methods

    /// <summary>
    /// Returns the largest value across all arguments and the cells returned by ahpm for colon
    /// arguments. Resolved text equal to trueText counts as 1. Text that does not parse leaves num
    /// at 0, because TryParse writes 0 on failure, so it competes as 0. Empty resolved values are
    /// skipped.
    /// </summary>
    public string MaximumOfValues(string expression)
    {
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        double num = 0;
        // Starts at double.MinValue so the first value always replaces it; if it is still MinValue
        // at the end, no value was seen and "" is returned.
        double ret = double.MinValue;
        // Passed by ref, so the text that gets split is whatever ahim leaves in expression.
        this.ahim(ref expression);
        string[] strArray = SplitArguments(expression);
        foreach (string str in strArray)
        {
            string[] cells = str.IndexOf(':') > -1 ? ahpm(str) : new string[] { str };
            foreach (string cell in cells)
            {
                string value;
                try
                {
                    value = ParseOperand(cell);
                }
                catch (Exception exception)
                {
                    // A resolve failure stops the whole call: it either throws ahii's result or
                    // returns the exception message as the function's output.
                    if (ThrowOnError && (ahii() != null))
                    {
                        throw ahii();
                    }
                    return exception.Message;
                }
                if (value.Length <= 0)
                {
                    continue;
                }
                // Only the upper-cased text is compared, so trueText must be stored in upper case
                // for this match to succeed.
                if (value.ToUpper() == this.trueText)
                {
                    num = 1.0;
                }
                else
                {
                    double.TryParse(value, styles, null, out num);
                }
                ret = Math.Max(ret, num);
            }
        }
        if (ret == double.MinValue)
        {
            return "";
        }
        return ret.ToString();
    }

    /// <summary>
    /// Sorts the values from ahiz and picks the middle one. For 3,1,2 the sorted array is 1,2,3 and
    /// num3 is 1, which gives "2". For 4,1,3,2 num3 is 2, which gives (3+2)/2 = 2.5.
    /// </summary>
    public string Median(string expression)
    {
        double[] values = ahiz(expression);
        Array.Sort<double>(values);
        int length = values.GetLength(0);
        string str = "";
        int num3 = length / 2;
        if ((length % 2) == 1)
        {
            str = values[num3].ToString();
            return str;
        }
        double num2 = (values[num3] + values[num3 - 1]) / 2.0;
        str = num2.ToString();
        return str;
    }

    /// <summary>
    /// Takes exactly three arguments (text, 1-based start, length) and returns that slice of the
    /// resolved text. Any other argument count returns the value error message.
    /// </summary>
    public string ExtractField(string expression)
    {
        string str = "";
        string[] strArray = SplitArguments(expression);
        int length = strArray.GetLength(0);
        bool flag = false;
        if (length != 3)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        str = strArray[0];
        str = ParseOperand(str);
        // Quoted text keeps its opening quote at index 0, so the start offset is 0 instead of -1.
        // Either way, start 2 with length 3 on hello or on the quoted hello yields ell.
        flag = str.StartsWith(quoteMark) && str.EndsWith(quoteMark);
        string str2 = ParseOperand(strArray[2]);
        int count = int.Parse(str2);
        if (strArray[1].IndexOf("d\\o" + "x,\u000f" + ";\u000f?(:") > -1)
        {
            return "d,x,\u000f";
        }
        str2 = ParseOperand(strArray[1]);
        int num3 = int.Parse(str2);
        int num4 = flag ? 0 : -1;
        int num2 = num3 + num4;
        // A slice running past the end returns the ahec error. The check runs against the possibly
        // quoted string, so a closing quote counts toward the length.
        if ((num2 + count) > str.Length)
        {
            return ErrorMessages[ahec];
        }
        str = str.Substring(num2, count);
        // A quoted source gets its quotes put back on the slice, so the result stays a quoted
        // string.
        if (flag)
        {
            if (!str.StartsWith(quoteMark))
            {
                str = quoteMark + str;
            }
            if (!str.EndsWith(quoteMark))
            {
                str += quoteMark;
            }
        }
        return str;
    }

    /// <summary>
    /// Unlike MinimumSkippingBlanks, only text that parses as a number takes part here. trueText
    /// and other text are ignored, and an empty non-range argument is skipped without calling
    /// ParseOperand.
    /// </summary>
    public string Minimum(string expression)
    {
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        double num = 0;
        double ret = double.MaxValue;
        this.ahim(ref expression);
        foreach (string str in SplitArguments(expression))
        {
            bool isRange = str.IndexOf(':') > -1;
            string[] cells = isRange ? ahpm(str) : new string[] { str };
            foreach (string cell in cells)
            {
                string value;
                try
                {
                    value = (isRange || cell != "") ? ParseOperand(cell) : "";
                }
                catch (Exception exception)
                {
                    if (ThrowOnError && (ahii() != null))
                    {
                        throw ahii();
                    }
                    return exception.Message;
                }
                if (value.Length <= 0)
                {
                    continue;
                }
                if (double.TryParse(value, styles, null, out num))
                    ret = Math.Min(ret, num);
            }
        }
        if (ret == double.MaxValue)
        {
            return "";
        }
        return ret.ToString();
    }

    /// <summary>
    /// Same scan as MaximumOfValues but keeps the smallest value. trueText counts as 1 and
    /// unparseable text counts as 0, because TryParse writes 0 on failure; double.MaxValue left
    /// unchanged means no values and returns "".
    /// </summary>
    public string MinimumSkippingBlanks(string expression)
    {
        NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
        double num = 0;
        double ret = double.MaxValue;
        this.ahim(ref expression);
        string[] strArray = SplitArguments(expression);
        foreach (string str2 in strArray)
        {
            string[] cells = str2.IndexOf(':') > -1 ? ahpm(str2) : new string[] { str2 };
            foreach (string cell in cells)
            {
                string str;
                try
                {
                    str = ParseOperand(cell);
                }
                catch (Exception exception)
                {
                    if (this.ThrowOnError && (this.ahii() != null))
                    {
                        throw this.ahii();
                    }
                    return exception.Message;
                }
                if (str.Length <= 0)
                {
                    continue;
                }
                if (str.ToUpper() == this.trueText)
                {
                    num = 1.0;
                }
                else
                {
                    double.TryParse(str, styles, null, out num);
                }
                ret = Math.Min(ret, num);
            }
        }
        if (ret == double.MaxValue)
        {
            return "";
        }
        return ret.ToString();
    }

    /// <summary>
    /// Returns the minute of a date given as text or as an OLE Automation day number. Quoted text
    /// is unquoted and parsed with DateTime.Parse, with no fallback.
    /// </summary>
    public string ExtractMinute(string expression)
    {
        DateTime now = DateTime.Now;
        expression = ParseOperand(expression);

        if (expression.IndexOf(quoteMark) > -1)
        {
            expression = expression.Replace(quoteMark, "");
            now = DateTime.Parse(expression);
        }
        else
        {
            try
            {
                now = System.DateTime.Parse(expression);
            }
            catch
            {
                // Unquoted text that is not a date is read as an OA date: 0.51 days is 734.4
                // minutes, or 12:14:24, giving 14. If neither parse works, the current time's
                // minute is returned.
                double num2;
                if (double.TryParse(expression, NumberStyles.Any, null, out num2))
                    now = DateTime.FromOADate(num2);
            }
        }
        return now.Minute.ToString();
    }

    /// <summary>
    /// Computes a modified-internal-rate-style result from three arguments: a range of cash flows,
    /// the rate applied to non-positive flows, and the rate applied to positive flows. Any other
    /// argument count returns the value error message.
    /// </summary>
    public string CompoundAnnualGrowthRate(string expression)
    {
        double num = 0.0;
        double num2 = 0.1;
        double num3 = 0.1;
        string[] args = SplitArguments(expression);
        if (args.GetLength(0) != 3)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        double.TryParse(ParseOperand(args[1]), NumberStyles.Any, null, out num2);
        double.TryParse(ParseOperand(args[2]), NumberStyles.Any, null, out num3);
        string str = args[0];
        string[] strArray = ahpm(str);
        int length = strArray.GetLength(0);
        double[] dArray = new double[length];
        int num5 = 0;
        string[] strArray2 = strArray;
        int index = 0;
        while (index < strArray2.Length)
        {
            string str2 = strArray2[index];
            double.TryParse(ParseOperand(str2), NumberStyles.Any, null, out dArray[num5]);
            num5++;
            index++;
        }
        double num6 = 0.0;
        double num7 = 0.0;
        double num8 = 1.0;
        // num8 and num9 carry the powers (1+rate)^(i+1) for the two rates as the loop walks the
        // flows, so each flow is divided by its own period's factor.
        double num9 = 1.0 + num2;
        num5 = 0;
        while (num5 < length)
        {
            num8 *= 1.0 + num3;
            // Zero flows go to the non-positive branch and add nothing.
            if (dArray[num5] > 0.0)
            {
                num6 += dArray[num5] / num8;
            }
            else
            {
                num7 += dArray[num5] / num9;
            }
            num9 *= 1.0 + num2;
            ++num5;
        }
        // Multiplying by the final num8, (1+r)^n, turns the discounted positives into their
        // negated value at the last period. Multiplying num7 by (1+f) moves the non-positive sum
        // back to period 0. Example: flows -100 and 121 with both rates 0.1 give num6 -121 and
        // num7 -100, so (1.21)^(1/1) - 1 = 0.21.
        num6 = (-num6) * num8;
        num7 *= 1.0 + num2;
        num = Math.Pow(num6 / num7, 1.0 / (length - 1.0)) - 1.0;
        return num.ToString();
    }

    /// <summary>
    /// Integer remainder of the first argument by the second. C#'s % keeps the dividend's sign, so
    /// -7 and 3 give -1.
    /// </summary>
    public string Modulo(string expression)
    {
        string[] strArray = SplitArguments(expression);
        string str = strArray[0];
        string str2 = strArray[1];
        str = ParseOperand(str);
        str2 = ParseOperand(str2);
        int num = int.Parse(str);
        int num2 = int.Parse(str2);
        return (num % num2).ToString();
    }

    /// <summary>
    /// Returns the most frequent value from ahiz; a tie between values goes to the one that appears
    /// first in the original, unsorted order, kept in dArray2.
    /// </summary>
    public string Mode(string expression)
    {
        ArrayList list;
        double d;
        double[] dArray = ahiz(expression);
        double[] dArray2 = (double[])dArray.Clone();
        int num = dArray.GetLength(0);
        if (num <= 1)
        {
            // Fewer than two values, like no repeated value at all further down, returns this
            // RecordTableEnumerator.b result.
            return RecordTableEnumerator.b("", 18);
        }
        Array.Sort<double>(dArray);
        list = new ArrayList();
        d = double.NaN;
        // num4 counts repeats in the current run of equal sorted values, which is the run length
        // minus one; num5 is the best count so far, and list holds every value tied at num5.
        int num4 = 0;
        int num5 = 0;

        for (int length = 1; length < num; length++)
        {
            if (dArray[length] != dArray[length - 1])
            {
                if (num4 > num5)
                {
                    num5 = num4;
                    d = dArray[length - 1];
                    list.Clear();
                    list.Add(d);
                }
                else if (num4 == num5)
                {
                    list.Add(dArray[length - 1]);
                }
                num4 = 0;
            }
            else
            {
                num4++;
            }
        }
        // The last run has no following different value to close it, so it is checked here after
        // the loop.
        if (num4 > num5)
        {
            num5 = num4;
            d = dArray[num - 1];
            list.Clear();
            list.Add(d);
        }
        if (num5 <= 0)
        {
            return RecordTableEnumerator.b("", 18);
        }
        if (num4 == num5)
        {
            list.Add(dArray[num - 1]);
        }
        // With 2,3,3,2,5 the sorted runs tie at one repeat each, so list holds 2 and 3; the first
        // of them found in the original order is 2, which becomes the result.
        if (list.Count > 1)
        {
            foreach (double value in dArray2)
            {
                if (list.IndexOf(value) > -1)
                {
                    d = value;
                    break;
                }
            }
        }
        return d.ToString();
    }

    /// <summary>
    /// Returns a month number from a date string, or from a number passed to ahhm. Numbers below 1
    /// give month 1, and text that is neither a date nor a number returns the ahec error.
    /// </summary>
    public string ParseMonth(string expression)
    {
        double month = 1.0;
        double num2;
        DateTime time = DateTime.Now;
        string str = ParseOperand(expression);
        if (DateTime.TryParse(str.Replace(quoteMark, ""), out time))
        {
            month = time.Month;
        }
        else if (double.TryParse(ParseOperand(expression), NumberStyles.Any, null, out num2))
        {
            if (!(num2 < 1.0))
            {
                // The cast truncates, so 45.9 is passed to ahhm as 45.
                time = this.ahhm((int)num2);
                month = time.Month;
            }
            else
            {
                month = 1.0;
            }
        }
        else
        {
            return this.ErrorMessages[this.ahec];
        }
        return month.ToString();
    }

    #endregion
}
