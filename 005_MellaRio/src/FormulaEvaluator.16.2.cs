/*
 * Implements spreadsheet formula functions, each taking the raw argument text and returning its
 * result as a string. Most methods split the text with SplitArguments, resolve each operand with
 * ParseOperand (or a range with GetRangeValues, GetNumbers or GetValuesIncludingText), and parse
 * numbers with Double.TryParse using NumberStyles.Any and the current culture. Failures come back
 * as entries of the shared ErrorMessages array: the value error for a wrong argument count, and
 * mostly the ErrorMessages[ahec] entry for unparsable input. The shared quoteMark and trueText
 * fields supply the text markers used in results.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// 计算平方和
    /// </summary>
    public string EuclideanDistance(string expression)
    {
        string[] firstValues;
        string[] secondValues;
        int length;
        double sum, x, y;
        int index;
        /* 开始 SS */
        string[] args;
        int count;
        string firstRange, secondRange;

        // Exactly two range arguments are required; any other count falls through to the
        // not-available error at the end rather than the value error used elsewhere.
        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        if (count == 2)
        {
            /* ssX  ssY 区域 X,  Y 的平方和运算保持长度一致*/

            firstRange = args[0];
            secondRange = args[1];

            firstValues = this.GetRangeValues(firstRange);
            secondValues = this.GetRangeValues(secondRange);

            length = firstValues.GetLength(0);
            // The ranges are paired by position, so they must hold the same number of cells; a
            // mismatch returns the ErrorMessages[ahec] entry.
            if (length != secondValues.GetLength(0))
            {
                return ErrorMessages[ahec];
            }
            else
            {
                sum = 0;
                x = 0;
                y = 0;
                index = 0;
                while (index < length)
                {
                    // A pair counts only when both cells parse, otherwise both are skipped. For
                    // ranges (1,3) and (2,4) the pairs (1,2) and (3,4) give 1+4+9+16 = 30.
                    if (Double.TryParse(ParseOperand(firstValues[index]), NumberStyles.Any, null, out x))
                    {
                        if (Double.TryParse(ParseOperand(secondValues[index]), NumberStyles.Any, null, out y))
                        {
                            sum += x * x + y * y;
                        }
                    }
                    index++;
                }
                return sum.ToString();
            }
        }
        /* 结束 SS */

        return ErrorMessages[NotAvailableErrorIndex];
    }


    /// <summary>
    /// 计算差的平方和
    /// </summary>
    public string SumSquaredDifferences2(string expression)
    {
        string[] firstValues;
        string[] secondValues;
        int length;
        double sum, x, y;
        int index;

        string[] args;
        int count;
        string firstRange, secondRange;

        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        // Same argument and length rules as the method above; two equal-length ranges with no
        // parsable pairs give 0.
        if (count == 2)
        {
            firstRange = args[0];
            secondRange = args[1];

            firstValues = this.GetRangeValues(firstRange);
            secondValues = this.GetRangeValues(secondRange);

            length = firstValues.GetLength(0);
            if (length != secondValues.GetLength(0))
            {
                return ErrorMessages[ahec];
            }
            else
            {
                sum = 0;
                x = 0;
                y = 0;
                index = 0;
                while (index < length)
                {
                    // Squares the positional difference of each fully numeric pair: ranges (1,3)
                    // and (2,5) give (1-2)² + (3-5)² = 1 + 4 = 5.
                    if (Double.TryParse(ParseOperand(firstValues[index]), NumberStyles.Any, null, out x))
                    {
                        if (Double.TryParse(ParseOperand(secondValues[index]), NumberStyles.Any, null, out y))
                        {
                            sum += Math.Pow(x - y, 2);
                        }
                    }

                    index++;
                }
                return sum.ToString();
            }
        }

        return ErrorMessages[NotAvailableErrorIndex];
    }

    /// <summary>
    /// Takes four scalars; a wrong count gives the value error, and any unparsable argument gives
    /// the ErrorMessages[ahec] entry.
    /// </summary>
    public string ComputeRatioStatistic(string expression)
    {
        string[] args;
        int count;
        double first, second, third, fourth, result;
        int index;

        args = this.SplitArguments(expression);
        count = args.GetLength(0);

        if (count != 4)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        else
        {
            result = 0;
            index = 0;
            // Every argument is resolved before parsing, so cell references and literals are both
            // reduced to text first.
            while (index < count)
            {
                args[index] = ParseOperand(args[index]);
                index++;
            }

            if (Double.TryParse(args[0], NumberStyles.Any, null, out first))
            {
                if (Double.TryParse(args[1], NumberStyles.Any, null, out second))
                {
                    if (Double.TryParse(args[2], NumberStyles.Any, null, out third))
                    {
                        if (Double.TryParse(args[3], NumberStyles.Any, null, out fourth))
                        {
                            // Computes 2(a-b)(c-d+1) / (c(c+1)): 10, 0, 4, 1 gives 80 / 20 = 4.
                            // With c equal to 0 or -1 the double division yields an infinite or
                            // NaN value, not an error.
                            result = ((first - second) * (third - fourth + 1) * 2) / (third * (third + 1));
                            return result.ToString();

                        }
                    }
                }
            }
            return ErrorMessages[ahec];
        }

    }

    /// <summary>
    /// 计算正切
    /// </summary>
    public string ApplyTangent(string expression)
    {
        // Math.Tan works in radians; whatever ApplyMathFunction returns is converted to text.
        return this.ApplyMathFunction(expression, System.Math.Tan).ToString();
    }

    /// <summary>
    /// 计算双曲正切
    /// </summary>
    public string ApplyHyperbolicTangent(string expression)
    {
        return this.ApplyMathFunction(expression, System.Math.Tanh).ToString();
    }

    /// <summary>
    /// 设置日期格式
    /// </summary>
    public string FormatDateValue(string expression)
    {
        string[] args;
        string value, format;
        double number;

        // Reads a value and a format; quote marks are stripped from the format only.
        args = this.SplitArguments(expression);
        value = args[0];
        format = args[1].Replace(quoteMark, "");

        value = ParseOperand(value);
        // A value that does not parse as a number is returned unchanged, wrapped in quote marks.
        if (!Double.TryParse(value, NumberStyles.Any, null, out number))
        {
            return quoteMark + value + quoteMark;
        }

        // Any of M, D, Y, S or T in the format, in either case, selects date formatting.
        if (format.Length > 0 && format.ToUpper().IndexOfAny(new char[] { 'M', 'D', 'Y', 'S', 'T' }) > -1)
        {
            // Lowercase m is raised to M and Y and D are lowered, so .NET custom date patterns
            // read them as month, year and day; the number is taken as an OLE Automation date
            // serial.
            format = format.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
            DateTime date;
            date = DateTime.FromOADate(number);
            value = date.ToString(format);
        }
        else
        {
            format = string.Format("G", format);
            value = string.Format(format, number);
        }

        // Both formatting branches return their text wrapped in quote marks.
        return quoteMark + value + quoteMark;
    }


    /// <summary>
    /// 将时、分、秒转换为一天中的小数
    /// </summary>
    public string ConvertHmsToDayFraction(string expression)
    {
        string[] args;
        int count;
        double hours, minutes, seconds, result;
        int index;
        int formatIndex = 0;

        // Exactly three arguments (hours, minutes, seconds) are needed; any other count returns
        // the value error.
        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        if (count != 3)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        result = 0;
        index = 0;
        while (index < count)
        {
            args[index] = ParseOperand(args[index]);
            index++;
        }

        // If any part fails to parse, the still-zero result is returned formatted instead of an
        // error.
        if (!Double.TryParse(args[0], NumberStyles.Any, null, out hours))
        {
            return result.ToString(RecordTableEnumerator.DecodeText("", formatIndex));
        }
        if (!Double.TryParse(args[1], NumberStyles.Any, null, out minutes))
        {
            return result.ToString(RecordTableEnumerator.DecodeText("", formatIndex));
        }
        if (!Double.TryParse(args[2], NumberStyles.Any, null, out seconds))
        {
            return result.ToString(RecordTableEnumerator.DecodeText("", formatIndex));
        }

        // Seconds fold into minutes, minutes into hours, hours into a day: 6, 30, 0 gives 6.5 / 24
        // ≈ 0.2708.
        result = ((hours + (minutes + seconds / 60) / 60) / 24);
        return result.ToString(RecordTableEnumerator.DecodeText("", formatIndex));

    }

    /// <summary>
    /// 将时间文本转换为一天中的小数
    /// </summary>
    public string ParseTimeOfDay(string expression)
    {
        double fraction;
        DateTime time;

        int formatIndex = 7;

        // The resolved text goes through DateTime.Parse under the current culture; quote marks are
        // removed first when present.
        expression = ParseOperand(expression);
        try
        {
            if (expression.IndexOf(quoteMark) > -1)
            {
                expression = expression.Replace(quoteMark, "");
                time = DateTime.Parse(expression);
                // Only hour, minute and second are used, so the date part and milliseconds are
                // dropped; 12:30:00 gives 12.5 / 24 ≈ 0.5208. Dividing by 60d keeps the seconds
                // term fractional.
                fraction = ((time.Hour + (time.Minute + time.Second / 60d) / 60d) / 24d);
            }
            else
            {
                time = DateTime.Parse(expression);
                fraction = ((time.Hour + (time.Minute + time.Second / 60d) / 60d) / 24d);
            }
        }
        catch
        {
            // Any parse failure becomes the ErrorMessages[ahec] entry instead of propagating.
            return ErrorMessages[ahec];
        }
        return fraction.ToString(RecordTableEnumerator.DecodeText("", formatIndex));
    }

    /// <summary>
    /// Ignores its argument and passes the local current year, month and day to
    /// BinomialProbability, returning that result as text.
    /// </summary>
    public string TodayDateSerial(string expression)
    {
        DateTime now;
        now = DateTime.Now;
        return this.BinomialProbability(now.Year, now.Month, now.Day).ToString();
    }

    /// <summary>
    /// 去除引号和空格
    /// </summary>
    public string TrimQuotesAndSpaces(string expression)
    {
        string text;
        int previousLength;
        char[] trimChars;
        int formatIndex = 16;

        // Double quotes and spaces are removed from both ends after the operand is resolved.
        text = ParseOperand(expression);
        trimChars = new char[] { '"', ' ' };
        text = text.Trim(trimChars);
        previousLength = 0;

        // The replacement pass repeats until it leaves the length unchanged.
        while (text.Length != previousLength)
        {
            previousLength = text.Length;
            text = text.Replace(RecordTableEnumerator.DecodeText("", formatIndex), RecordTableEnumerator.DecodeText("", formatIndex));
        }

        return text;
    }

    /// <summary>
    /// 计算修剪平均值
    /// </summary>
    public string ComputeTrimmedMean(string expression)
    {
        string[] args;
        int count;
        double percent;
        double[] values;
        int valueCount, trimCount;
        int index;
        double sum;
        double mean;

        // Takes a range and a fraction; another argument count gives the value error, an
        // unparsable fraction the ErrorMessages[ahec] entry.
        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        if (count == 2)
        {
            string percentText;
            percentText = ParseOperand(args[1]);
            if (Double.TryParse(percentText, NumberStyles.Any, null, out percent))
            {
                values = this.GetNumbers(args[0]);
                valueCount = values.GetLength(0);

                // The excluded share is truncated to a whole count and split between both ends: 10
                // values at 0.2 give 2, so one value is cut from each end; 5 values at 0.2 give 1,
                // then 0, which is rejected below.
                trimCount = (int)(percent * valueCount);
                trimCount = trimCount / 2;

                // At least one value must be cut from each end and at least one must remain.
                if (trimCount >= 1 && 2 * trimCount < valueCount)
                {
                    // Sorting in place moves the values to drop to both ends of the array.
                    Array.Sort(values);
                    sum = 0;
                    // valueCount becomes the exclusive upper index, so the loop sums indexes
                    // trimCount through valueCount-1 and the divisor equals the number of values
                    // summed.
                    valueCount = valueCount - trimCount;
                    index = trimCount;

                    while (index < valueCount)
                    {
                        sum += values[index];
                        index++;
                    }
                    mean = sum / (valueCount - trimCount);
                    return mean.ToString();
                }
                else
                {
                    return ErrorMessages[ahec];
                }
            }
            return ErrorMessages[ahec];
        }

        return ErrorMessages[ValueErrorIndex];
    }

    /// <summary>
    /// Ignores its argument and always returns trueText.
    /// </summary>
    public string GetBlankValue(string expression)
    {
        return trueText;
    }

    /// <summary>
    /// 按指定位数截断数值
    /// </summary>
    public string TruncateToDigits(string expression)
    {
        double number;
        string format;
        double factor;
        string[] args;
        int count;
        double digits, sign, result;
        int formatIndex = 16;

        // Digits default to zero; a second argument that does not parse as an integer also leaves
        // zero, because TryParse sets its output to 0 on failure.
        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        digits = 0;
        if (count == 2)
        {
            Double.TryParse(ParseOperand(args[1]), NumberStyles.Integer, null, out digits);
        }
        expression = ParseOperand(args[0]);

        // A non-numeric first argument returns the DecodeText result instead of an error.
        if (!Double.TryParse(expression, NumberStyles.Any, null, out number))
        {
            return RecordTableEnumerator.DecodeText("", formatIndex);
        }

        if (digits == 0)
        {
            format = RecordTableEnumerator.DecodeText("", formatIndex);
        }
        else
        {
            // With nonzero digits the output format gets one trailing zero per digit.
            format = RecordTableEnumerator.DecodeText("", formatIndex) + new string('0', (int)digits);
        }

        factor = Math.Pow(10, digits);

        if (number < 0)
        {
            sign = -1;
        }
        else
        {
            sign = 1;
        }

        // Truncation works on the magnitude and restores the sign, so it goes toward zero: -3.789
        // with 2 digits gives factor 100, Floor(378.9) = 378, and -3.78.
        result = sign * Math.Floor(factor * Math.Abs(number)) / factor;
        return result.ToString(format);
    }

    /// <summary>
    /// 输出大写字母
    /// </summary>
    public string ToUpperText(string expression)
    {
        // ToUpper without arguments uses the current culture's casing rules.
        return ParseOperand(expression).ToUpper();
    }

    public string CleanText(string expression)
    {
        // Only resolves the operand; no characters are removed here.
        return ParseOperand(expression);
    }

    /// <summary>
    /// 计算方差
    /// </summary>
    public string AverageOfValues(string expression)
    {
        double[] values;
        // Returns ComputeVariance over the numbers that GetNumbers extracts.
        values = this.GetNumbers(expression);
        return this.ComputeVariance(values).ToString();
    }

    /// <summary>
    /// 计算方差
    /// </summary>
    public string AverageOfTextValues(string expression)
    {
        double[] values;
        // Same as above, but the values come from GetValuesIncludingText.
        values = this.GetValuesIncludingText(expression);
        return this.ComputeVariance(values).ToString();
    }


    /// <summary>
    /// 计算总体方差
    /// </summary>
    public string AdjustedAverage(string expression)
    {
        double[] values;
        int count;
        values = this.GetNumbers(expression);
        count = values.GetLength(0);
        // Scales ComputeVariance by (n-1)/n; with 4 values the factor is 0.75.
        return ((double)(count - 1) * this.ComputeVariance(values) / count).ToString();
    }

    /// <summary>
    /// 计算总体方差
    /// </summary>
    public string AdjustedAverageOfRange(string expression)
    {
        double[] values;
        int count;
        values = this.GetValuesIncludingText(expression);
        count = values.GetLength(0);
        // Same (n-1)/n scaling, over the values GetValuesIncludingText returns.
        return ((double)(count - 1) * this.ComputeVariance(values) / count).ToString();
    }

    /// <summary>
    /// Declining-balance depreciation summed over a period window, taking cost, salvage, life,
    /// start and end periods, then an optional rate factor (default 2) and switch flag (default 0);
    /// five to seven arguments are accepted.
    /// </summary>
    public string ComputeCumulativeSum(string expression)
    {
        string[] args;
        int count;
        double cost, salvage, life, startPeriod, endPeriod, factor, noSwitch, amount, total;
        int index;
        double rate, accumulated, straightLine;
        bool noSwitchFlag;
        int period;

        args = this.SplitArguments(expression);
        count = args.GetLength(0);
        if (count != 5 && count != 6 && count != 7)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        factor = 2;
        noSwitch = 0;
        amount = 0;
        total = 0;
        index = 0;
        // Every argument is resolved before any parsing.
        while (index < count)
        {
            args[index] = ParseOperand(args[index]);
            index++;
        }

        if (Double.TryParse(args[0], NumberStyles.Any, null, out cost))
        {
            if (Double.TryParse(args[1], NumberStyles.Any, null, out salvage))
            {
                if (Double.TryParse(args[2], NumberStyles.Any, null, out life))
                {
                    if (Double.TryParse(args[3], NumberStyles.Any, null, out startPeriod))
                    {
                        if (Double.TryParse(args[4], NumberStyles.Any, null, out endPeriod))
                        {
                            // count == 5 short-circuits so factor keeps its default 2; count <= 6
                            // likewise keeps noSwitch at 0.
                            if (count == 5 || Double.TryParse(args[5], NumberStyles.Any, null, out factor))
                            {
                                if (count <= 6 || Double.TryParse(args[6], NumberStyles.Any, null, out noSwitch))
                                {
                                    // Each period's charge is rate times the remaining book value;
                                    // straightLine is the even per-period share of cost minus
                                    // salvage.
                                    rate = factor / life;
                                    accumulated = 0;
                                    straightLine = (cost - salvage) / life;

                                    // A switch argument above 0.5 in magnitude turns on the
                                    // straight-line floor.
                                    noSwitchFlag = Math.Abs(noSwitch) > 0.5;

                                    period = 0;
                                    // Periods are simulated from the first, since each charge
                                    // depends on the amount accumulated before it.
                                    while (period < endPeriod)
                                    {
                                        period++;
                                        // When the counter equals life exactly, the charge is
                                        // whatever brings the accumulated total to cost minus
                                        // salvage.
                                        if (period != life)
                                        {
                                            amount = (cost - accumulated) * rate;
                                            if (noSwitchFlag && amount < straightLine)
                                            {
                                                amount = straightLine;
                                            }
                                        }
                                        else
                                        {
                                            amount = cost - salvage - accumulated;
                                        }

                                        accumulated += amount;

                                        // Only periods after startPeriod up to endPeriod are
                                        // summed. Cost 1000, salvage 0, life 5, start 0, end 2
                                        // gives charges 400 and 240, total 640.
                                        if (period > startPeriod && period <= endPeriod)
                                        {
                                            total += amount;
                                        }
                                        else if (period - endPeriod < 0.99 && period - endPeriod > 0)
                                        {
                                            // A period less than 0.99 past a fractional endPeriod
                                            // adds a prorated share: with endPeriod 1.5 the loop
                                            // reaches period 2 and adds its charge times 0.5.
                                            total += amount * (endPeriod - period + 1);
                                        }
                                    }
                                    return total.ToString();
                                }
                            }
                        }
                    }
                }
            }
        }
        // Any argument that fails to parse ends here with the ErrorMessages[ahec] entry.
        return ErrorMessages[ahec];
    }
}
