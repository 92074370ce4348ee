/*
 * Implements spreadsheet-style worksheet functions that each take the raw argument text of one
 * call and return the result as a string. Most split that text with SplitArguments, resolve each
 * piece through ParseToken or ExpandRange, and parse numbers with NumberStyles.Any under the
 * current culture. Wrong argument counts or unparsable input come back as an entry of
 * ErrorMessages chosen by DefaultIndex, DefaultIndex2 or ahet rather than as an exception. The
 * formulas include paired sums of squares, sum-of-years'-digits and declining-balance
 * depreciation, day fractions for times, a trimmed mean and truncation to a number of decimals.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;


internal partial class FormulaEvaluator5 : IDisposable {

    public string ComputeSumOfSquaredNorms(string A_0)
    {
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        // Exactly two range arguments are required; any other count yields the DefaultIndex2
        // error.
        if (count == 2)
        {
            string[] first = this.ExpandRange(args[0]);
            string[] second = this.ExpandRange(args[1]);
            int length = first.GetLength(0);
            // The ranges are paired cell by cell, so they must expand to the same number of cells;
            // a mismatch yields the DefaultIndex error.
            if (length != second.GetLength(0))
            {
                return this.ErrorMessages[this.DefaultIndex];
            }
            double sum = 0;
            double x;
            double y;
            for (int index = 0; index < length; index++)
            {
                // A pair is skipped unless both cells parse, so blank or text cells add nothing
                // and cause no error.
                if (double.TryParse(ParseToken(first[index]), NumberStyles.Any, null, out x)
                    && double.TryParse(ParseToken(second[index]), NumberStyles.Any, null, out y))
                {
                    // Each valid pair adds x² + y²; pairs (1,2) and (3,4) give 1+4+9+16 = 30.
                    sum += x * x + y * y;
                }
            }
            return sum.ToString();
        }
        return this.ErrorMessages[this.DefaultIndex2];
    }
    public string SumSquaredDeltas(string A_0)
    {
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        if (count == 2)
        {
            string[] first = this.ExpandRange(args[0]);
            string[] second = this.ExpandRange(args[1]);
            int length = first.GetLength(0);
            if (length != second.GetLength(0))
            {
                return this.ErrorMessages[this.DefaultIndex];
            }
            double sum = 0;
            double x;
            double y;
            for (int index = 0; index < length; index++)
            {
                if (double.TryParse(ParseToken(first[index]), NumberStyles.Any, null, out x)
                    && double.TryParse(ParseToken(second[index]), NumberStyles.Any, null, out y))
                {
                    // Each valid pair adds (x − y)²; pairs (1,3) and (2,5) give 4 + 9 = 13.
                    sum += Math.Pow(x - y, 2.0);
                }
            }
            return sum.ToString();
        }
        return this.ErrorMessages[this.DefaultIndex2];
    }
    public string ComputeRatioStatistic(string A_0)
    {
        double first;
        double second;
        double life;
        double period;
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        if (count == 4)
        {
            for (int index = 0; index < count; index++)
            {
                args[index] = ParseToken(args[index]);
            }
            if ((double.TryParse(args[0], NumberStyles.Any, null, out first) && double.TryParse(args[1], NumberStyles.Any, null, out second))
                && (double.TryParse(args[2], NumberStyles.Any, null, out life) && double.TryParse(args[3], NumberStyles.Any, null, out period)))
            {
                // This is the sum-of-years'-digits formula (cost − salvage)·(life − period + 1)·2
                // / (life·(life + 1)); cost 1000, salvage 100, life 5, period 1 gives 900·5·2/30 =
                // 300.
                double result = ((first - second) * ((life - period) + 1) * 2) / (life * (life + 1));
                return result.ToString();
            }
            return this.ErrorMessages[this.DefaultIndex];
        }
        return this.ErrorMessages[this.ahet];
    }
    public string ComputeTangent(string A_0)
    {
        // ApplyFunction receives the function as a MathFunction delegate, so each trigonometric
        // wrapper differs only in the delegate passed.
        return this.ApplyFunction(A_0, new MathFunction(Math.Tan)).ToString();
    }
    public string ComputeHyperbolicTangent(string A_0)
    {
        return this.ApplyFunction(A_0, new MathFunction(Math.Tanh)).ToString();
    }
    public string FormatDateValue(string A_0)
    {
        double value;
        string[] args = SplitArguments(A_0);
        // The first argument is the value and the second the format; the format has every ahed
        // sequence removed before use.
        string text = args[0];
        string format = args[1].Replace(this.ahed, "");
        text = DecodeValue(text);
        if (double.TryParse(text, NumberStyles.Any, null, out value))
        {
            // A format containing any of M, D, Y, S or T in either case is treated as a date
            // pattern, and the number as an OLE Automation date.
            if (format.Length > 0 && format.ToUpper().IndexOfAny(new char[5] { 'M', 'D', 'Y', 'S', 'T' }) > -1)
            {
                // Lowercase m becomes M, Y becomes y and D becomes d before the pattern goes to
                // DateTime.ToString.
                format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
                DateTime date = DateTime.FromOADate(value);
                text = date.ToString(format);
            }
            else
            {
                // Any other format is placed into the template from RecordTableEnumerator.b and
                // applied to the number with string.Format.
                format = string.Format(RecordTableEnumerator.b("", 9), format);
                text = string.Format(format, value);
            }
        }
        // The result is wrapped in ahed on both sides, including when the value did not parse and
        // the text is returned unchanged.
        return this.ahed + text + this.ahed;
    }
    public string ParseTimeFraction(string A_0)
    {
        double hours;
        double minutes;
        double seconds;
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        if (count == 3)
        {
            double result = 0;
            for (int index = 0; index < count; index++)
            {
                args[index] = ParseToken(args[index]);
            }
            if (double.TryParse(args[0], NumberStyles.Any, null, out hours)
                && double.TryParse(args[1], NumberStyles.Any, null, out minutes)
                && double.TryParse(args[2], NumberStyles.Any, null, out seconds))
            {
                // Hours, minutes and seconds become a fraction of a day; 6, 30, 0 gives (6 +
                // 30/60)/24 ≈ 0.2708.
                result = (hours + ((minutes + (seconds / 60)) / 60)) / 24;
            }
            // When any argument fails to parse, result stays 0 and is still formatted and
            // returned, not an error.
            return result.ToString(RecordTableEnumerator.b("", 0));
        }
        return this.ErrorMessages[this.ahet];
    }
    public string ParseTimeOfDayFraction(string A_0)
    {
        double fraction;
        DateTime now = DateTime.Now;
        A_0 = ParseToken(A_0);
        try
        {
            // Text containing ahed has it stripped before parsing; both branches then compute the
            // same day fraction.
            if (A_0.IndexOf(this.ahed) <= -1)
            {
                now = DateTime.Parse(A_0);
                // Only hour, minute and second are used, so 18:00:00 gives 18/24 = 0.75 whatever
                // the date part is.
                fraction = (now.Hour + ((now.Minute + (((double) now.Second) / 60)) / 60)) / 24;
            }
            else
            {
                A_0 = A_0.Replace(this.ahed, "");
                now = DateTime.Parse(A_0);
                fraction = (now.Hour + ((now.Minute + (((double) now.Second) / 60)) / 60)) / 24;
            }
        }
        catch
        {
            // Any parse failure from DateTime.Parse is reported as the DefaultIndex error.
            return this.ErrorMessages[this.DefaultIndex];
        }
        return fraction.ToString(RecordTableEnumerator.b("", 11));
    }
    public string GetTodayDateSerial(string A_0)
    {
        DateTime now = DateTime.Now;
        // The argument is ignored; today's local year, month and day go to ComputeSerialDate.
        return this.ComputeSerialDate(now.Year, now.Month, now.Day).ToString();
    }
    public string TrimQuotedText(string A_0)
    {
        // Surrounding double quotes and spaces are trimmed from the resolved text.
        string str = this.DecodeValue(A_0).Trim(new char[] { '"', ' ' });
        int length = 0;
        while (str.Length != length)
        {
            length = str.Length;
            str = str.Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        return str;
    }
    public string ComputePercentile2(string A_0)
    {
        double fraction;
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        if (count == 2)
        {
            if (!double.TryParse(ParseToken(args[1]), NumberStyles.Any, null, out fraction))
            {
                return this.ErrorMessages[this.DefaultIndex];
            }
            double[] values = this.ParseArgumentValues(args[0]);
            int valueCount = values.GetLength(0);
            // The count to drop from each end is half of fraction·n, truncated; fraction 0.2 with
            // 10 values drops 1 from each end.
            int trimmed = (int) (fraction * valueCount);
            trimmed = trimmed / 2;
            // At least one value must be dropped from each end and at least one must remain, so
            // fraction 0.1 with 10 values (0 dropped) is an error.
            if (trimmed < 1 || 2 * trimmed >= valueCount)
            {
                return this.ErrorMessages[this.DefaultIndex];
            }
            // Sorting in place puts the dropped values at both ends of the array.
            Array.Sort<double>(values);
            double sum = 0;
            valueCount -= trimmed;
            for (int index = trimmed; index < valueCount; index++)
            {
                sum += values[index];
            }
            // After valueCount is reduced, valueCount − trimmed is the number of kept values, so
            // this is their mean.
            double mean = sum / (valueCount - trimmed);
            return mean.ToString();
        }
        return this.ErrorMessages[this.ahet];
    }
    public string GetNullText(string A_0)
    {
        // Returns trueText whatever the argument.
        return this.trueText;
    }
    public string FormatFloored(string A_0)
    {
        double value;
        double scale;
        double digits = 0;
        double sign;
        string format;
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        if (count == 2)
        {
            // The optional second argument gives the decimal count; if it is missing or does not
            // parse as an integer, digits stays 0.
            double.TryParse(ParseToken(args[1]), NumberStyles.Integer, null, out digits);
        }
        A_0 = ParseToken(args[0]);
        if (!double.TryParse(A_0, NumberStyles.Any, null, out value))
        {
            // Unparsable input returns the base format text from RecordTableEnumerator.b, not an
            // error message.
            return RecordTableEnumerator.b("", 8);
        }
        if (digits == 0)
        {
            format = RecordTableEnumerator.b("", 8);
        }
        else
        {
            // One '0' per decimal is appended to the base format so the truncated digits are
            // shown.
            format = RecordTableEnumerator.b("", 8) + new string('0', (int) digits);
        }
        scale = Math.Pow(10, digits);
        if (value < 0)
        {
            sign = -1;
        }
        else
        {
            sign = 1;
        }
        // Flooring the absolute value and restoring the sign truncates toward zero; −2.567 with 2
        // decimals gives −256/100 = −2.56.
        double result = sign * Math.Floor(scale * Math.Abs(value)) / scale;
        return result.ToString(format);
    }
    public string ToUpperCase(string A_0)
    {
        return ParseToken(A_0).ToUpper();
    }
    public string DecodeValue(string A_0)
    {
        return ParseToken(A_0);
    }
    public string ComputeMean(string A_0)
    {
        double[] values = this.ParseArgumentValues(A_0);
        // The argument text is turned into numbers by ParseArgumentValues and the number from
        // ComputeVariance is returned as text.
        return this.ComputeVariance(values).ToString();
    }
    public string ComputeMeanFromText(string A_0)
    {
        // Same as ComputeMean except the numbers come from ParseBooleanArguments.
        double[] values = this.ParseBooleanArguments(A_0);
        return this.ComputeVariance(values).ToString();
    }
    public string ComputeScaledMean(string A_0)
    {
        double[] values = this.ParseArgumentValues(A_0);
        int count = values.GetLength(0);
        // The ComputeVariance result is scaled by (n − 1)/n; with 4 values it is multiplied by
        // 0.75.
        return ((count - 1) * this.ComputeVariance(values) / count).ToString();
    }
    public string ComputeScaledMeanFromText(string A_0)
    {
        double[] values = this.ParseBooleanArguments(A_0);
        int count = values.GetLength(0);
        return ((count - 1) * this.ComputeVariance(values) / count).ToString();
    }
    public string ComputeWeightedStatistic(string A_0)
    {
        double cost;
        double salvage;
        double life;
        double startPeriod;
        double endPeriod;
        double factor = 2;
        double switchFlag = 0;
        string[] args = SplitArguments(A_0);
        int count = args.GetLength(0);
        // Five arguments are required, with an optional factor as the sixth and a switch flag as
        // the seventh.
        if (count != 5 && count != 6 && count != 7)
        {
            return this.ErrorMessages[this.ahet];
        }
        for (int index = 0; index < count; index++)
        {
            args[index] = ParseToken(args[index]);
        }
        if (!double.TryParse(args[0], NumberStyles.Any, null, out cost)
            || !double.TryParse(args[1], NumberStyles.Any, null, out salvage)
            || !double.TryParse(args[2], NumberStyles.Any, null, out life)
            || !double.TryParse(args[3], NumberStyles.Any, null, out startPeriod)
            || !double.TryParse(args[4], NumberStyles.Any, null, out endPeriod))
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // Without a sixth argument the factor keeps its default of 2.
        if (count != 5 && !double.TryParse(args[5], NumberStyles.Any, null, out factor))
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        if (count > 6 && !double.TryParse(args[6], NumberStyles.Any, null, out switchFlag))
        {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // The declining-balance rate is factor/life; cost 1000, salvage 100, life 5 and factor 2
        // give 0.4, so period 1 charges 400 and period 2 charges 240.
        double rate = factor / life;
        double accumulated = 0;
        double straightLine = (cost - salvage) / life;
        // A flag with magnitude above 0.5 keeps each charge from falling below the straight-line
        // amount (cost − salvage)/life.
        bool useStraightLineFloor = Math.Abs(switchFlag) > 0.5;
        double result = 0;
        int period = 0;
        // Periods are simulated one at a time from the first, because each charge depends on the
        // total charged before it.
        while (period < endPeriod)
        {
            period++;
            double depreciation;
            // In the period equal to life, the charge is whatever remains down to salvage, so the
            // total charged reaches cost − salvage.
            if (period != life)
            {
                depreciation = (cost - accumulated) * rate;
                if (useStraightLineFloor && depreciation < straightLine)
                {
                    depreciation = straightLine;
                }
            }
            else
            {
                depreciation = cost - salvage - accumulated;
            }
            accumulated += depreciation;
            // Only charges for periods after startPeriod and up to endPeriod are added to the
            // result.
            if (period > startPeriod && period <= endPeriod)
            {
                result += depreciation;
            }
            else if (period - endPeriod < 0.99 && period - endPeriod > 0)
            {
                // A fractional endPeriod adds part of the next period; endPeriod 1.5 adds half of
                // period 2's charge.
                result += depreciation * ((endPeriod - period) + 1);
            }
        }
        return result.ToString();
    }
}
