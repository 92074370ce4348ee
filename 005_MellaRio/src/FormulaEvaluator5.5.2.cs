/*
 * Spreadsheet-style worksheet functions for the evaluator: counting, conditional counting,
 * covariance, period and date calculations and declining-balance depreciation. Each takes its raw
 * argument text and returns its result as a string. Most methods split the text with
 * SplitArguments, evaluate each piece through ParseToken, and read numbers with double.TryParse
 * using NumberStyles.Any and the current culture. Arguments containing ':' are expanded to cell
 * references with ExpandRange before evaluation. Most failures are returned as ErrorMessages
 * entries: ahet for wrong argument counts, and mostly DefaultIndex for unparsable values. The
 * counting methods may instead rethrow LastError2 when rethrowErrors is set.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Counts arguments and range cells that yield non-empty text. Inside a range, a failed
    /// evaluation ends the whole call: the error is rethrown when rethrowErrors is set and
    /// LastError2 returns one; otherwise the exception message becomes the return value.
    /// </summary>
    public string CountValues(string arguments)
    {
        int length = 0;
        string text3;
        // NormalizeName rewrites the arguments through the ref parameter, so splitting works on
        // the normalized text.
        this.NormalizeName(ref arguments);
        string[] array = SplitArguments(arguments);
        string[] array2 = array;
        foreach (string text4 in array2)
        {
            // Any ':' marks the argument as a range such as A1:A3, which is expanded to its
            // individual cells.
            bool flag = text4.IndexOf(':') > -1;
            if (flag)
            {
                string[] array3 = ExpandRange(text4);
                for (int j = 0; j < array3.Length; j++)
                {
                    string cell = array3[j];
                    try
                    {
                        text3 = ParseToken(cell);
                    }
                    catch (Exception ex)
                    {
                        bool flag3 = this.rethrowErrors && LastError2() != null;
                        if (flag3)
                        {
                            throw LastError2();
                        }
                        text3 = ex.Message;
                        string result = text3;
                        return result;
                    }
                    // Only cells whose evaluated text is non-empty are counted, so blank cells are
                    // skipped.
                    bool flag4 = text3.Length > 0;
                    if (flag4)
                    {
                        length++;
                    }
                }
            }
            else
            {
                // An empty argument counts only when IgnoreErrors is set. Without IgnoreErrors it
                // falls through to the last branch, where its zero length keeps it uncounted.
                bool isEmpty = text4.Equals(string.Empty);
                if (isEmpty && this.IgnoreErrors)
                {
                    length++;
                }
                else
                {
                    // With IgnoreErrors set, an argument starting with a letter is evaluated as a
                    // reference. This call has no try block, so an exception here propagates to
                    // the caller.
                    bool flag5 = text4.Length > 0 && char.IsLetter(text4, 0) && this.IgnoreErrors;
                    if (flag5)
                    {
                        text3 = ParseToken(text4);
                        bool flag6 = text3.Length > 0;
                        if (flag6)
                        {
                            length++;
                        }
                    }
                    else
                    {
                        // Every other non-empty argument, such as a literal number, is counted as
                        // written without being evaluated.
                        bool length2 = text4.Length > 0;
                        if (length2)
                        {
                            length++;
                        }
                    }
                }
            }
        }
        return length.ToString();
    }

    /// <summary>
    /// Counts arguments and range cells whose evaluated text is empty or equal to ahed written
    /// twice. Failed evaluation is handled as in CountValues, but here it applies to single
    /// arguments as well as ranges.
    /// </summary>
    public string CountIf(string arguments)
    {
        int length = 0;
        string text2 = this.ahed + this.ahed;
        string text3;
        this.NormalizeName(ref arguments);
        string[] array = SplitArguments(arguments);
        string[] array2 = array;
        foreach (string text4 in array2)
        {
            bool flag = text4.IndexOf(':') > -1;
            if (flag)
            {
                string[] array3 = ExpandRange(text4);
                for (int j = 0; j < array3.Length; j++)
                {
                    string cell = array3[j];
                    try
                    {
                        text3 = ParseToken(cell);
                    }
                    catch (Exception ex)
                    {
                        bool flag2 = this.rethrowErrors && LastError2() != null;
                        if (flag2)
                        {
                            throw LastError2();
                        }
                        text3 = ex.Message;
                        string result = text3;
                        return result;
                    }
                    // Empty text and the doubled ahed value both count as a match.
                    bool flag3 = text3.Length == 0 || text3 == text2;
                    if (flag3)
                    {
                        length++;
                    }
                }
            }
            else
            {
                try
                {
                    text3 = ParseToken(text4);
                }
                catch (Exception ex2)
                {
                    bool flag5 = this.rethrowErrors && LastError2() != null;
                    if (flag5)
                    {
                        throw LastError2();
                    }
                    text3 = ex2.Message;
                    string result = text3;
                    return result;
                }
                bool flag4 = text3.Length == 0 || text3 == text2;
                if (flag4)
                {
                    length++;
                }
            }
        }
        return length.ToString();
    }

    /// <summary>
    /// Takes a range and a criterion, and counts the cells for which the cell reference followed by
    /// the criterion evaluates to trueText. Anything other than exactly two arguments returns
    /// ErrorMessages[ahet].
    /// </summary>
    public string LookupPosition(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 2;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        string str = array[0];
        string text = array[1];
        // A criterion qualifies for a prefix when it is longer than one character, starts with the
        // first character of ahed, and its second character is not in the string from
        // RecordTableEnumerator.b. Such a criterion gets that string prefixed; any other criterion
        // has every occurrence of ahed removed.
        bool flag2 = text.Length > 1 && text[0] == this.ahed[0] && RecordTableEnumerator.b("", 16).IndexOf(text[1]) == -1;
        if (flag2)
        {
            text = RecordTableEnumerator.b("", 16) + text;
        }
        else
        {
            text = text.Replace(this.ahed, "");
        }
        string[] array2 = ExpandRange(str);
        int count = 0;
        int num = array2.GetLength(0);
        for (int num2 = 0; num2 < num; num2++)
        {
            // The criterion is appended directly to the cell reference, so each cell builds its
            // own expression. That expression passes through ahnh and then Evaluate, and only an
            // exact trueText result is counted.
            string expression = array2[num2] + text;
            expression = ahnh(expression);
            expression = Evaluate(expression);
            bool flag3 = expression == this.trueText;
            if (flag3)
            {
                count++;
            }
        }
        return count.ToString();
    }

    /// <summary>
    /// Computes the population covariance of two value lists: the sum of products of deviations
    /// from each mean, divided by the count n rather than n-1. Example: 1,2,3 and 2,4,6 have means
    /// 2 and 4 and deviation products 2, 0 and 2, giving 4/3 ≈ 1.333.
    /// </summary>
    public string Covariance(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 2;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        double[] array2 = ParseArgumentValues(array[0]);
        double[] array3 = ParseArgumentValues(array[1]);
        int count = array3.GetLength(0);
        // Both lists must have the same non-zero length, which also keeps the mean divisions away
        // from zero.
        bool flag2 = count <= 0 || count != array2.GetLength(0);
        if (flag2)
        {
            return this.ErrorMessages[this.ahet];
        }
        double mean2 = 0.0;
        double mean1 = 0.0;
        for (int i = 0; i < count; i++)
        {
            mean2 += array3[i];
            mean1 += array2[i];
        }
        mean2 /= count;
        mean1 /= count;
        double num = 0.0;
        for (int j = 0; j < count; j++)
        {
            num += (array3[j] - mean2) * (array2[j] - mean1);
        }
        double result = num / count;
        return result.ToString();
    }

    /// <summary>
    /// Evaluates three arguments and passes the first, truncated to int, plus the other two to
    /// FindNumberOfPeriods. The second and third must lie strictly between 0 and 1, or the call
    /// returns ErrorMessages[DefaultIndex]. An int.MaxValue result maps to ErrorMessages[ahad].
    /// </summary>
    public string ComputeAnnuity(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 3;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        int num4 = 0;
        for (int i = 0; i < length; i++)
        {
            array[i] = ParseToken(array[i]);
        }
        // An unparsable argument yields "0" rather than an error message, because num4 is still 0
        // here.
        bool flag2 = !double.TryParse(array[0], NumberStyles.Any, null, out num) || !double.TryParse(array[1], NumberStyles.Any, null, out num2) || !double.TryParse(array[2], NumberStyles.Any, null, out num3);
        if (flag2)
        {
            return num4.ToString();
        }
        // The negated comparisons also reject NaN, since every comparison with NaN is false.
        bool flag3 = !(num2 > 0.0) || !(num2 < 1.0) || !(num3 > 0.0) || !(num3 < 1.0);
        if (flag3)
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        num4 = this.FindNumberOfPeriods((int)num, num2, num3);
        bool flag4 = num4 == int.MaxValue;
        if (flag4)
        {
            return this.ErrorMessages[this.ahad];
        }
        return num4.ToString();
    }

    /// <summary>
    /// Builds a serial date from year, month and day through ComputeSerialDate. When IgnoreErrors
    /// is set and the parts parse as a DateTime, the culture's short date string is returned
    /// instead.
    /// </summary>
    public string BuildDate(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 3;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        int num4 = 0;
        for (int i = 0; i < length; i++)
        {
            array[i] = ParseToken(array[i]);
        }
        bool flag2 = double.TryParse(array[0], NumberStyles.Any, null, out num) && double.TryParse(array[1], NumberStyles.Any, null, out num2) && double.TryParse(array[2], NumberStyles.Any, null, out num3);
        if (flag2)
        {
            // Months above 12 roll into following years: year 2020, month 14 becomes year 2021,
            // month 2. Months of 12 or less, including zero or negative ones, pass unchanged, and
            // so does the day.
            while (num2 > 12.0)
            {
                num2 -= 12.0;
                num += 1.0;
            }
            // If any argument fails to parse, the serial result stays 0, and the parts after the
            // failing one keep their 0 defaults because of short-circuiting.
            num4 = this.ComputeSerialDate((int)num, (int)num2, (int)num3);
        }
        bool flag3 = this.IgnoreErrors;
        if (flag3)
        {
            // The parts are joined with the separator from RecordTableEnumerator.b, using the
            // adjusted year and month. If the joined text does not parse, the serial number is
            // returned.
            string[] parts = new string[5];
            parts[0] = num.ToString();
            parts[1] = RecordTableEnumerator.b("", 4);
            parts[2] = num2.ToString();
            parts[3] = RecordTableEnumerator.b("", 4);
            parts[4] = num3.ToString();
            DateTime dateTime;
            bool flag4 = DateTime.TryParse(string.Concat(parts), out dateTime);
            if (flag4)
            {
                return dateTime.ToShortDateString();
            }
        }
        return num4.ToString();
    }

    /// <summary>
    /// Converts date text into a day count from ahat, with ahat itself as day 1. When
    /// DateParsingEnabled is set, results above 59 gain one more day: a date 100 days after ahat
    /// gives 101, then 102.
    /// </summary>
    public string DaysSinceBaseDate(string arguments)
    {
        // Every ahed is removed before parsing; a parse failure returns
        // ErrorMessages[DefaultIndex].
        arguments = arguments.Replace(this.ahed, "");
        DateTime dateTime;
        try
        {
            dateTime = DateTime.Parse(arguments);
        }
        catch
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // TimeSpan.Days keeps only the whole-day part of the difference.
        int num = 1 + (dateTime - this.ahat).Days;
        bool flag = DateParsingEnabled && num > 59;
        if (flag)
        {
            num++;
        }
        return num.ToString();
    }

    /// <summary>
    /// Returns the day of the month for a date given either as date text or as a serial number.
    /// </summary>
    public string DayOfMonth(string arguments)
    {
        double num = 1.0;
        string text = ParseToken(arguments);
        DateTime dateTime;
        // Date text is tried first, after removing ahed. Only when that fails is the argument
        // evaluated again and read as a serial number.
        bool flag = DateTime.TryParse(text.Replace(this.ahed, ""), out dateTime);
        if (flag)
        {
            num = dateTime.Day;
            return num.ToString();
        }
        double num2;
        bool flag2 = !double.TryParse(ParseToken(arguments), NumberStyles.Any, null, out num2);
        if (flag2)
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // Serial numbers below 1 give 0 rather than an error; others are truncated to int and
        // converted with DateFromSerial.
        bool flag3 = num2 < 1.0;
        if (flag3)
        {
            num = 0.0;
        }
        else
        {
            dateTime = this.DateFromSerial((int)num2);
            num = dateTime.Day;
        }
        return num.ToString();
    }

    /// <summary>
    /// Counts days between two serial dates on a 360-day year of twelve 30-day months. An optional
    /// third argument must equal trueText, or the call returns ErrorMessages[DefaultIndex]; when
    /// present, it changes the end-of-month rule.
    /// </summary>
    public string DaysBetween360(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 2 && length != 3;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        bool flag3 = false;
        double num2 = 0.0;
        double num3 = 0.0;
        bool flag2 = !double.TryParse(ParseToken(array[0]), NumberStyles.Any, null, out num2) || !double.TryParse(ParseToken(array[1]), NumberStyles.Any, null, out num3);
        if (flag2)
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        bool hasMethod = length == 3;
        if (hasMethod)
        {
            flag3 = array[2] == this.trueText;
            if (!flag3)
            {
                return this.ErrorMessages[this.DefaultIndex];
            }
        }
        DateTime dateTime = this.DateFromSerial((int)num2);
        DateTime dateTime2 = this.DateFromSerial((int)num3);
        bool flag4 = false;
        int num4 = 0;
        // A start date on the 31st moves back to the 30th before the end date is checked, so the
        // check below sees 30.
        bool flag5 = dateTime.Day == 31;
        if (flag5)
        {
            dateTime = dateTime.AddDays(-1.0);
        }
        // An end date on the 31st moves forward to the 1st only when the third argument is absent
        // and the start day is below 30; otherwise it moves back to the 30th. Jan 15 to Mar 31
        // becomes Jan 15 to Apr 1, giving 1 - 15 + 30 * 3 = 76. Jan 30 to Mar 31 gives 60.
        bool flag6 = dateTime2.Day == 31;
        if (flag6)
        {
            bool flag7 = !flag3 && dateTime.Day < 30;
            if (flag7)
            {
                dateTime2 = dateTime2.AddDays(1.0);
            }
            else
            {
                dateTime2 = dateTime2.AddDays(-1.0);
            }
        }
        // The adjustments follow the original order of the dates. Only afterwards are the dates
        // swapped to make the difference positive, and the sign is restored at the end.
        if (dateTime2 < dateTime)
        {
            DateTime dateTime3 = dateTime;
            dateTime = dateTime2;
            dateTime2 = dateTime3;
            flag4 = true;
        }
        num4 = dateTime2.Day - dateTime.Day;
        num4 += 30 * (dateTime2.Month - dateTime.Month);
        num4 += 360 * (dateTime2.Year - dateTime.Year);
        bool flag8 = flag4;
        if (flag8)
        {
            num4 = -num4;
        }
        return num4.ToString();
    }

    /// <summary>
    /// Computes fixed-rate declining-balance depreciation and returns only the amount for the
    /// requested period. The four required numbers act as cost, salvage, life and period, plus an
    /// optional first-year month count that defaults to 12.
    /// </summary>
    public string FixedDecliningDepreciation(string arguments)
    {
        string[] array = SplitArguments(arguments);
        int length = array.GetLength(0);
        bool flag = length != 5 && length != 4;
        if (flag)
        {
            return this.ErrorMessages[this.ahet];
        }
        double num7 = 12.0;
        double num9 = 0.0;
        for (int i = 0; i < length; i++)
        {
            array[i] = ParseToken(array[i]);
        }
        double num3 = 0.0;
        double num4 = 0.0;
        double num5 = 0.0;
        double num6 = 0.0;
        bool flag2 = !double.TryParse(array[0], NumberStyles.Any, null, out num3) || !double.TryParse(array[1], NumberStyles.Any, null, out num4) || !double.TryParse(array[2], NumberStyles.Any, null, out num5) || !double.TryParse(array[3], NumberStyles.Any, null, out num6);
        if (flag2)
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        bool flag3 = length == 5 && !double.TryParse(array[4], NumberStyles.Any, null, out num7);
        if (flag3)
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // The rate is 1 - (salvage/cost)^(1/life), rounded to three decimals. Example: cost 1000,
        // salvage 100 and life 5 give 1 - 0.631 = 0.369.
        double num8 = Math.Round(1.0 - Math.Pow(num4 / num3, 1.0 / num5), 3);
        double num10 = 0.0;
        // Each pass computes one period from the running total num10, so the value left after the
        // last pass is the requested period's amount. A period below 1 skips the loop and returns
        // 0. Continuing with 12 months: period 1 is 369, and period 2 is (1000 - 369) * 0.369 =
        // 232.839.
        for (int k = 1; k <= num6; k++)
        {
            bool flag4 = k == 1;
            if (flag4)
            {
                num9 = num3 * num8 * num7 / 12.0;
            }
            else if (k > num5)
            {
                num9 = (num3 - num10) * num8 * (12.0 - num7) / 12.0;
            }
            else
            {
                num9 = (num3 - num10) * num8;
            }
            num10 += num9;
        }
        return num9.ToString();
    }
}
