/*
 * Spreadsheet-style worksheet functions for the partial FormulaEvaluator4 class, each taking its
 * raw argument text and returning a result string. Most follow one path: SplitTokens splits the
 * text, EvaluateOperand resolves each token, and double.TryParse with NumberStyles.Any and the
 * current culture reads the numbers. A wrong argument count returns aidp[ResultIndex] and an
 * unparsable number usually returns aidp[aiec]. EvaluateReference also temporarily swaps the
 * shared aidw engine field and puts it back before each return that follows the swap.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRioCalc = MellaRio.Calculation;

internal partial class FormulaEvaluator4 : System.IDisposable {

    /// <summary>
    /// Needs exactly four numbers a, b, c, d and returns (a - b) * (c - d + 1) * 2 / (c * (c + 1)).
    /// For example, 1000, 100, 5, 1 gives 900 * 5 * 2 / 30 = 300.
    /// </summary>
    public string RatioSeries(string input) {
        double num1 = 0d;
        double num2 = 0d;
        double _num = 0d;
        double sum = 0d;
        double total = 0d;
        int j = 0;

        string[] _params = SplitTokens(input);
        int expectedCount = _params.GetLength(0);

        if (expectedCount != 4)
            return aidp[ResultIndex];

        // Every token is resolved before any of them is parsed, so cell references and nested
        // expressions arrive as plain values.
        while (j < expectedCount) {
            _params[j] = EvaluateOperand(_params[j]);
            j++;
        }

        // Try parsing the arguments
        if (!double.TryParse(_params[0], NumberStyles.Any, null, out num1))
            return aidp[aiec];

        if (!double.TryParse(_params[1], NumberStyles.Any, null, out num2))
            return aidp[aiec];

        if (!double.TryParse(_params[2], NumberStyles.Any, null, out _num))
            return aidp[aiec];

        if (!double.TryParse(_params[3], NumberStyles.Any, null, out sum))
            return aidp[aiec];

        total = (num1 - num2) * (_num - sum + 1) * 2 / (_num * (_num + 1));
        return total.ToString();
    }

    public string EvaluateTangent(string input) {
        // The Math.Tan delegate is passed to EvaluateWithFunction, which produces the number that
        // is then turned into text.
        return EvaluateWithFunction(input, new DoubleFunction(Math.Tan)).ToString();
    }

    public string EvaluateHyperbolicTangent(string input) {
        return EvaluateWithFunction(input, new DoubleFunction(Math.Tanh)).ToString();
    }

    /// <summary>
    /// Takes a value and a format string and wraps the result in aigl. If the value does not parse,
    /// the evaluated text comes back wrapped unchanged.
    /// </summary>
    public string FormatDateValue(string input) {
        double doubleValue;
        string[] _params = SplitTokens(input);
        string text1 = _params[0];
        string text2 = _params[1].Replace(aigl, "");
        text1 = EvaluateOperand(text1);
        if (!double.TryParse(text1, NumberStyles.Any, null, out doubleValue))
            return aigl + text1 + aigl;

        // A format that is empty or contains none of M, D, Y, S or T (any case) is treated as a
        // number format. Otherwise the value is read as an OLE Automation date and formatted with
        // .NET date patterns.
        if (text2.Length <= 0 || text2.ToUpper().IndexOfAny(new char[] { 'M', 'D', 'Y', 'S', 'T' }) <= -1) {
            text2 = string.Format(RecordTableEnumerator.b("", 2), text2);
            text1 = string.Format(text2, doubleValue);
        } else {
            // Lowercase m becomes M, Y becomes y and D becomes d, so every m in the format turns
            // into a month specifier.
            text2 = text2.Replace('m', 'M').Replace('Y', 'y').Replace('D', 'd');
            DateTime dateTime = DateTime.FromOADate(doubleValue);
            text1 = dateTime.ToString(text2);
        }
        return aigl + text1 + aigl;
    }

    /// <summary>
    /// Converts hours, minutes and seconds into a fraction of a day. A parse failure returns the
    /// starting value 0 in the same format instead of an error string.
    /// </summary>
    public string ComputeTimeValue(string input) {
        double text2;
        string[] _params = SplitTokens(input);
        int expectedCount = _params.GetLength(0);

        if (expectedCount != 3)
            return aidp[ResultIndex];

        double time = 0.0;
        int i = 0;

        while (i < expectedCount) {
            _params[i] = EvaluateOperand(_params[i]);
            i++;
        }

        if (!double.TryParse(_params[0], NumberStyles.Any, null, out text2))
            return time.ToString(RecordTableEnumerator.b("", 5));

        double num1, num2;
        if (!double.TryParse(_params[1], NumberStyles.Any, null, out num1))
            return time.ToString(RecordTableEnumerator.b("", 5));

        if (!double.TryParse(_params[2], NumberStyles.Any, null, out num2))
            return time.ToString(RecordTableEnumerator.b("", 5));

        // For example, 6, 30, 0 gives (6 + (30 + 0) / 60) / 24 = 6.5 / 24 ≈ 0.2708.
        time = (text2 + (num1 + num2 / 60) / 60) / 24;
        return time.ToString(RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Only the time of day is kept and any date part is ignored. Any exception from DateTime.Parse
    /// returns aidp[aiec].
    /// </summary>
    public string ParseTimeValue(string input) {
        double result;
        DateTime dateTime = DateTime.Now;
        input = EvaluateOperand(input);
        try {
            if (input.IndexOf(aigl) > -1)
                input = input.Replace(aigl, "");

            dateTime = DateTime.Parse(input);
            result = (dateTime.Hour + (dateTime.Minute + dateTime.Second / 60d) / 60d) / 24d;
        } catch {
            return aidp[aiec];
        }
        return result.ToString(RecordTableEnumerator.b("", 2));
    }

    /// <summary>
    /// The argument is ignored; today's local date goes through DateToSerial.
    /// </summary>
    public string TodayDate(string input) {
        DateTime now = DateTime.Now;
        return DateToSerial(now.Year, now.Month, now.Day).ToString();
    }

    public string TrimQuotes(string input) {
        string text;
        int suc;
        char[] chars;
        // Quotes and spaces are trimmed from both ends only. The loop repeats the Replace until
        // the length stops changing.
        text = EvaluateOperand(input);
        chars = new char[] { '"', ' ' };
        text = text.Trim(chars);
        suc = 0;
        while (text.Length != suc) {
            suc = text.Length;
            text = text.Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        return text;
    }

    /// <summary>
    /// Sorts the values and removes floor(perc * n) / 2 entries from each end, then averages what
    /// is left.
    /// </summary>
    public string ComputePercentile(string input) {
        string[] _params = SplitTokens(input);
        int expectedCount = _params.GetLength(0);

        if (expectedCount != 2)
            return aidp[ResultIndex];

        double[] source;
        double result;
        double perc;

        if (!double.TryParse(EvaluateOperand(_params[1]), NumberStyles.Any, null, out perc))
            return aidp[aiec];

        int restLen = 0;
        source = ParseNumericValues(_params[0]);

        int length = source.GetLength(0);
        // With 10 values and perc 0.4, the trim is 4 / 2 = 2 per end, so sorted indices 2 to 7
        // (six values) are averaged. A trim below 1, or one that would leave nothing, returns
        // aidp[aiec].
        int dataLen = (int)(perc * length);
        dataLen /= 2;

        if (dataLen < 1)
            return aidp[aiec];

        if (2 * dataLen >= length)
            return aidp[aiec];

        // Array.Sort sorts the array returned by ParseNumericValues in place.
        Array.Sort(source);
        result = 0.0;
        length -= dataLen;
        restLen = dataLen;

        while (restLen < length) {
            result += source[restLen];
            restLen++;
        }
        result = result / (length - dataLen);
        return result.ToString();
    }

    public string GetTrueText(string input) {
        // The argument is ignored; the result is always the trueText field.
        return trueText;
    }

    /// <summary>
    /// Truncates toward zero to the given number of decimals. A missing or non-integer digits
    /// argument leaves the count at 0.
    /// </summary>
    public string TruncateNumber(string input) {
        double num1 = 0;
        string text_Format;
        double _num2;

        string[] _params = SplitTokens(input);
        int expectedCount = _params.GetLength(0);
        _num2 = 0;

        if (expectedCount == 2)
            double.TryParse(EvaluateOperand(_params[1]), NumberStyles.Integer, null, out _num2);

        input = EvaluateOperand(_params[0]);
        if (!double.TryParse(input, NumberStyles.Any, null, out num1))
            return RecordTableEnumerator.b("", 16);

        if (_num2 == 0)
            text_Format = RecordTableEnumerator.b("", 16);
        else
            text_Format = RecordTableEnumerator.b("", 16) + new string('0', (int)_num2);

        int signInt = num1 < 0 ? -1 : 1;
        double powVal = Math.Pow(10, _num2);
        // The sign is taken out before flooring, so negatives also move toward zero. For example,
        // -3.789 with 2 digits gives floor(378.9) = 378, which becomes -3.78.
        double valNum = signInt * Math.Floor(powVal * Math.Abs(num1)) / powVal;
        return valNum.ToString(text_Format);
    }

    public string ToUpperText(string input) {
        return EvaluateOperand(input).ToUpper();
    }

    public string NormalizeText(string input) {
        return EvaluateOperand(input);
    }

    public string SumValues(string input) {
        double[] numbers = ParseNumericValues(input);
        // Returns ComputeVariance over the values from ParseNumericValues. SumRange does the same
        // over ParseNumericArguments.
        return ComputeVariance(numbers).ToString();
    }

    public string SumRange(string input) {
        double[] result = ParseNumericArguments(input);
        return ComputeVariance(result).ToString();
    }

    public string ComputeMeanDeviation(string input) {
        double[] numbers = ParseNumericValues(input);
        int num = numbers.GetLength(0);
        // Scales ComputeVariance by (n - 1) / n. With 4 values the result is 0.75 times the
        // ComputeVariance result.
        return ((num - 1) * ComputeVariance(numbers) / num).ToString();
    }

    public string ComputeMeanDeviationRange(string input) {
        double[] result = ParseNumericArguments(input);
        int num = result.GetLength(0);
        return ((num - 1) * ComputeVariance(result) / num).ToString();
    }

    /// <summary>
    /// Takes 5 to 7 arguments: cost, salvage, life, start and end period, plus an optional factor
    /// (default 2) and flag (default 0). It steps through the periods up to the end period and sums
    /// the amounts that fall inside (start, end].
    /// </summary>
    public string ComputeWeightedSum(string input) {
        double cost;
        double salvage;
        double life;
        double startPeriod;
        double endPeriod;
        double factor = 2;
        double noSwitch = 0;
        double periodAmount = 0;
        double result = 0;
        int u;

        string[] _params = SplitTokens(input);
        int expectedCount = _params.GetLength(0);

        if (expectedCount != 5 && expectedCount != 6 && expectedCount != 7)
            return aidp[ResultIndex];

        u = 0;
        while (u < expectedCount) {
            _params[u] = EvaluateOperand(_params[u]);
            u++;
        }

        if (!double.TryParse(_params[0], NumberStyles.Any, null, out cost))
            return aidp[aiec];

        if (!double.TryParse(_params[1], NumberStyles.Any, null, out salvage))
            return aidp[aiec];

        if (!double.TryParse(_params[2], NumberStyles.Any, null, out life))
            return aidp[aiec];

        if (!double.TryParse(_params[3], NumberStyles.Any, null, out startPeriod))
            return aidp[aiec];

        if (!double.TryParse(_params[4], NumberStyles.Any, null, out endPeriod))
            return aidp[aiec];

        if (expectedCount > 5 && !double.TryParse(_params[5], NumberStyles.Any, null, out factor))
            return aidp[aiec];

        if (expectedCount > 6 && !double.TryParse(_params[6], NumberStyles.Any, null, out noSwitch))
            return aidp[aiec];

        double rate = factor / life;
        double accumulated = 0;
        double straightLine = (cost - salvage) / life;
        // A flag with magnitude above 0.5 lets the straight-line amount (cost - salvage) / life
        // replace any smaller declining amount.
        bool useStraightLine = Math.Abs(noSwitch) > 0.5;
        int period = 0;

        while (period < endPeriod) {
            period++;
            // In the period equal to life, the amount is whatever is left down to salvage. For
            // example, cost 1000, salvage 100, life 5 and factor 2 give rate 0.4, so the first two
            // periods are 400 and 240, and start 0 with end 2 returns 640.
            if (period != life) {
                periodAmount = (cost - accumulated) * rate;
                if (useStraightLine && periodAmount < straightLine)
                    periodAmount = straightLine;
            } else {
                periodAmount = cost - salvage - accumulated;
            }
            accumulated += periodAmount;

            if (period > startPeriod && period <= endPeriod)
                result += periodAmount;
            else if (period - endPeriod < 0.99 && period - endPeriod > 0)
                result += periodAmount * (endPeriod - period + 1);
        }
        return result.ToString();
    }

    /// <summary>
    /// Looks up a value down the first column of a range and returns a cell some columns to the
    /// right in the matching row. By default, or when a fourth argument evaluates to trueText, it
    /// also accepts the last row not greater than the value.
    /// </summary>
    public string EvaluateReference(string input) {
        string[] _params = SplitTokens(input);
        string m = EvaluateOperand(_params[0]);
        m = m.Replace(aigl, "").ToUpper();
        string n = _params[1].Replace(RecordTableEnumerator.b("", 12), "");
        string indexText = EvaluateOperand(_params[2]).Replace(RecordTableEnumerator.b("", 12), "");
        double _num1 = 0;

        if (!double.TryParse(indexText, NumberStyles.Any, null, out _num1))
            return RecordTableEnumerator.b("", 12);

        if (indexText == RecordTableEnumerator.b("", 12))
            return RecordTableEnumerator.b("", 12);

        int columnOffset = (int)_num1;
        bool approximate = true;
        if (_params.GetLength(0) == 4)
            approximate = EvaluateOperand(_params[3]) == trueText;

        double lookupNumber = 0;
        // Numeric comparison is used only in approximate mode and only when the lookup text parses
        // as a number; otherwise cells are compared as uppercase text.
        bool isNumeric = approximate && double.TryParse(m, NumberStyles.Any, null, out lookupNumber);

        int count = n.IndexOf(RecordTableEnumerator.b("", 12));
        // When the range text lacks the RecordTableEnumerator.b("", 12) separator, it is doubled
        // around that separator so that a single cell reads as a one-cell range.
        if (count == -1) {
            n = n + RecordTableEnumerator.b("", 12) + n;
            count = n.IndexOf(RecordTableEnumerator.b("", 12));
        }

        int sheetEnd = n.Substring(0, count).LastIndexOf('!');
        MellaRioCalc.IFormulaEngine previousEngine = aidw;
        SheetContext context = GetContext(aidw);
        // A sheet prefix up to the '!' selects another engine from the context into aidw.
        // previousEngine is restored before each later return.
        if (sheetEnd > -1)
            aidw = (MellaRioCalc.IFormulaEngine)context.formulaEngines[n.Substring(0, sheetEnd + 1)];

        int firstRow = RowNumber(n.Substring(0, count));
        int column = ColumnNumber(n.Substring(0, count));
        int lastRow = RowNumber(n.Substring(count + 1));
        // Only the first and last rows and the first column of the range are used; the return
        // value of this call is discarded.
        ColumnNumber(n.Substring(count + 1));

        string result = "";
        int found = firstRow;
        string cellText = "";
        double cellNumber = 0;
        int row = firstRow;

        // The scan stops at an exact match. In approximate mode it also stops at the first cell
        // greater than the lookup value, and found keeps the last row that was not greater.
        while (row <= lastRow) {
            cellText = EvaluateCellText(aidw, row, column).ToString().ToUpper().Replace(RecordTableEnumerator.b("", 12), "");
            if (cellText == m) {
                found = row;
                break;
            }

            if (approximate) {
                bool greater;
                if (isNumeric)
                    greater = double.TryParse(cellText, NumberStyles.Any, null, out cellNumber) && cellNumber.CompareTo(lookupNumber) > 0;
                else
                    greater = cellText.CompareTo(m) > 0;

                if (greater)
                    break;
            }

            found = row;
            row++;
        }

        // In exact mode, finishing without a match returns RecordTableEnumerator.b("", 12).
        if (!approximate && cellText != m) {
            aidw = previousEngine;
            return RecordTableEnumerator.b("", 12);
        }

        // An offset of 1 reads the lookup column itself. For example, first column 2 with offset 3
        // reads column 4.
        result = EvaluateCellText(aidw, found, columnOffset + column - 1).ToString();
        if (result.Length > 0 && result[0] == MellaRioCalc.FormulaEngine.FormulaCharacter)
            result = ParseWithPrefixFlag(result);

        double resultNumber = 0;
        // A result that is neither numeric nor starting with aigl[0] is wrapped in aigl, matching
        // how the other text results are returned.
        if (result.Length > 0 && result[0] != aigl[0] && !double.TryParse(result, NumberStyles.Any, null, out resultNumber))
            result = aigl + result + aigl;

        aidw = previousEngine;
        return result;
    }
}
