/*
 * Worksheet functions (a logical OR, percentile, percent rank, a product of consecutive integers,
 * financial and Poisson formulas, power, and a sum over a range of values) that take their raw
 * argument text, split it with SplitArguments or ExpandRange, and resolve each piece through
 * ParseToken or ParseArgumentValues. Each result is a double, or trueText/falseText, returned as a
 * string. Problems are reported by returning an ErrorMessages entry picked by ahet, DefaultIndex
 * or DefaultIndex2. In EvaluateOr and Power, a ParseToken failure returns the exception text,
 * unless rethrowErrors is set and LastError2 gives an error, which is then thrown.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable {
    /// <summary>
    /// Returns trueText if any argument, or any cell of a range argument, yields trueText or a
    /// number other than zero. Otherwise it returns falseText, so text that is neither counts as
    /// false. For example, "0" and "2" give trueText.
    /// </summary>
    public string EvaluateOr(string A_0) {
        string text;
        bool flag = false;
        double result;
        NormalizeName(ref A_0);
        string[] array = SplitArguments(A_0);
        string[] array2 = array;
        for (int i = 0; i < array2.Length; i++) {
            string text2 = array2[i];
            // Only arguments that contain ':' and pass IsValidReference are expanded cell by cell.
            // Every other argument is evaluated once as a single token.
            if (text2.IndexOf(':') > -1 && IsValidReference(text2)) {
                string[] array3 = ExpandRange(text2);
                for (int j = 0; j < array3.Length; j++) {
                    string empty = array3[j];
                    try {
                        text = ParseToken(empty);
                    } catch (Exception ex) {
                        if (rethrowErrors && LastError2() != null) {
                            throw LastError2();
                        }

                        return ex.Message;
                    }

                    // The flag is OR-ed in rather than returned at once, so every token is still
                    // parsed, and a later parse failure returns its message even after a true
                    // value has been seen.
                    flag |= text == trueText || double.TryParse(text, NumberStyles.Any, null, out result) && result != 0.0;
                }

                continue;
            }

            try {
                text = ParseToken(text2);
            } catch (Exception ex) {
                if (rethrowErrors && LastError2() != null) {
                    throw LastError2();
                }

                return ex.Message;
            }

            flag |= text == trueText || double.TryParse(text, NumberStyles.Any, null, out result) && result != 0.0;
        }

        return flag ? trueText : falseText;
    }

    /// <summary>
    /// Needs exactly two arguments whose numeric arrays have equal length of at least 2. It returns
    /// Correlation of the second array against the first over that length; any other case returns
    /// ErrorMessages[ahet].
    /// </summary>
    public string Forecast(string A_0) {
        string[] array3 = SplitArguments(A_0);
        int num = array3.GetLength(0);
        if (num == 2) {
            double[] array = ParseArgumentValues(array3[0]);
            double[] array2 = ParseArgumentValues(array3[1]);
            int i = array2.GetLength(0);
            if (i >= 2 && i == array.GetLength(0)) {
                double num2 = Correlation(array2, array, i);
                return num2.ToString();
            }
        }

        return ErrorMessages[ahet];
    }

    /// <summary>
    /// Sorts the values and interpolates between neighbours spaced 1/(n-1) apart. With
    /// {10,20,30,40} and k=0.5, the step is 1/3, and i=1 is the first where (i+1)/3 &gt; 0.5. The
    /// fraction is (0.5-1/3)/(1/3)=0.5, so the result is 20+0.5*10=25.
    /// </summary>
    public string Percentile(string A_0) {
        double num;
        double[] array;
        int num2;
        string[] array2 = SplitArguments(A_0);
        int num3 = array2.GetLength(0);
        if (num3 != 2) {
            return ErrorMessages[ahet];
        }

        string s = ParseToken(array2[1]);
        // The parse result is not checked; text that does not parse leaves num at 0, which selects
        // the smallest value.
        double.TryParse(s, NumberStyles.Any, null, out num);
        if (num < 0.0 || num > 1.0) {
            return ErrorMessages[DefaultIndex];
        }

        array = ParseArgumentValues(array2[0]);
        num2 = array.GetLength(0);
        Array.Sort(array);
        double num4 = 1.0 / (double)(num2 - 1);
        // The largest value is kept when no step passes k, which is the case for k=1.
        double result = array[num2 - 1];
        for (int i = 0; i < num2 - 1; i++) {
            if ((double)(i + 1) * num4 > num) {
                num = (num - (double)i * num4) / num4;
                result = array[i] + num * (array[i + 1] - array[i]);
                break;
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Takes the values, a value x and an optional digit count that defaults to 3. The rank is
    /// formatted with the format text from RecordTableEnumerator.b followed by that many '#'
    /// characters.
    /// </summary>
    public string PercentRank(string A_0) {
        double num;
        double value;
        string s;
        double[] array;
        int num2;
        string[] array2 = SplitArguments(A_0);
        int num4 = array2.GetLength(0);
        if (num4 != 2 && num4 != 3) {
            return ErrorMessages[ahet];
        }

        num = 3.0;
        s = ParseToken(array2[1]);
        if (!double.TryParse(s, NumberStyles.Any, null, out value)) {
            return ErrorMessages[DefaultIndex];
        }

        if (num4 == 3) {
            s = ParseToken(array2[2]);
            // The digit count is parsed as an integer; a count below 1 returns the DefaultIndex
            // error.
            double.TryParse(s, NumberStyles.Integer, null, out num);
            if (num < 1.0) {
                return ErrorMessages[DefaultIndex];
            }
        }

        array = ParseArgumentValues(array2[0]);
        num2 = array.GetLength(0);
        Array.Sort(array);
        // A rank of 1 is returned when no sorted value exceeds x.
        double num5 = 1.0;
        // Stops at the first sorted value above x. If the value before it is below x, the rank is
        // interpolated between num3/(n-1) and the computed rank. With {1,2,3,4} and x=2.5, num3=2
        // gives 1/3 and 2/3, and a distance of 0.5 between 2 and 3 yields 0.5.
        for (int num3 = 0; num3 < num2; num3++) {
            if (!(array[num3] > value)) {
                continue;
            }

            int num6 = 0;
            while (num3 + num6 < num2 && array[num3 + num6] == value) {
                num6++;
            }

            num5 = (double)(num3 - 1) / (double)(num3 + num2 - num3 - num6 - 1);
            if (num3 > 0 && array[num3 - 1] < value) {
                double num9 = (double)num3 / (double)(num2 - 1);
                num5 = num9 +
                       (num5 - num9) * (1.0 - (value - array[num3 - 1]) / (array[num3] - array[num3 - 1]));
            }

            break;
        }

        return num5.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) +
                             new string('#', (int)num));
    }

    /// <summary>
    /// Multiplies the integers from n-k+1 up to n, which is n!/(n-k)!. Both inputs have 0.1 added
    /// before truncation, so 4.95 becomes 5. For n=5 and k=2 the result is 4*5=20. For k=0 the loop
    /// does not run and the result is 1.
    /// </summary>
    public string Product(string A_0) {
        double num;
        double d;
        double num2;
        int num3;
        int i;
        string[] array = SplitArguments(A_0);
        int num4 = array.GetLength(0);
        if (num4 != 2) {
            return ErrorMessages[DefaultIndex2];
        }

        if (!double.TryParse(ParseToken(array[0]), NumberStyles.Any, null, out num)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(ParseToken(array[1]), NumberStyles.Any, null, out d)) {
            return ErrorMessages[DefaultIndex];
        }

        int num5 = (int)(d + 0.1);
        num3 = (int)(num + 0.1);
        num2 = 1.0;
        i = num3 - num5 + 1;
        while (i <= num3) {
            num2 *= (double)i;
            i++;
        }

        return num2.ToString();
    }

    public string Pi(string A_0) {
        // ToString uses the current culture, so the decimal separator follows it.
        return 3.141592653589793.ToString();
    }

    /// <summary>
    /// Three required arguments (rate, period count and a third amount) are followed by an optional
    /// fourth amount (default 0) and an optional type flag. The flag becomes 1 when its magnitude
    /// exceeds 0.5, otherwise 0.
    /// </summary>
    public string PresentValue(string A_0) {
        double num;
        double num2;
        double num3;
        double result = 0.0;
        double rate = 0.0;
        string[] array = SplitArguments(A_0);
        int num4 = array.GetLength(0);
        if (num4 != 5 && num4 != 4 && num4 != 3) {
            return ErrorMessages[ahet];
        }

        for (int i = 0; i < num4; i++) {
            array[i] = ParseToken(array[i]);
        }

        if (!double.TryParse(array[0], NumberStyles.Any, null, out num)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(array[1], NumberStyles.Any, null, out num2)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(array[2], NumberStyles.Any, null, out num3)) {
            return ErrorMessages[DefaultIndex];
        }

        if (num4 > 3 && !double.TryParse(array[3], NumberStyles.Any, null, out result)) {
            return ErrorMessages[DefaultIndex];
        }

        if (num4 > 4 && !double.TryParse(array[4], NumberStyles.Any, null, out rate)) {
            return ErrorMessages[DefaultIndex];
        }

        if (Math.Abs(rate) > 0.5) {
            rate = 1.0;
        } else {
            rate = 0.0;
        }

        double num5 = Math.Pow(1.0 + num, num2);
        // For example, rate 0.1, periods 2, amount 100 and the rest 0 give 0.1*121/(1-1.21), about
        // -57.62. A rate of 0 makes the denominator 0, so the double division gives an infinity or
        // NaN rather than an error entry.
        double result2 = num * (result + num3 * num5) / ((1.0 + num * rate) * (1.0 - num5));
        return result2.ToString();
    }

    /// <summary>
    /// Arguments are x, the mean and a cumulative flag; x is truncated to an integer. A number that
    /// does not parse returns "0" instead of an error entry.
    /// </summary>
    public string Poisson(string A_0) {
        int num = 0;
        double num3;
        double num4 = 0.0;
        double num5;
        int num6;
        double num7;
        string[] array = SplitArguments(A_0);
        int num10 = array.GetLength(0);
        if (num10 != 3) {
            return ErrorMessages[ahet];
        }

        for (int i = 0; i < num10; i++) {
            array[i] = ParseToken(array[i]);
        }

        if (!double.TryParse(array[0], NumberStyles.Any, null, out num5)) {
            return num4.ToString();
        }

        if (!double.TryParse(array[1], NumberStyles.Any, null, out num3)) {
            return num4.ToString();
        }

        // The cumulative form applies only when the third token equals trueText exactly.
        if (array[2] == trueText) {
            num = 1;
        }

        num6 = (int)num5;
        // The cumulative form sums mean^k/k! for k=0..x and then scales the sum by e^-mean.
        // Otherwise it returns e^-mean*mean^x/x!. For example, x=2 and mean=1 give e^-1/2, about
        // 0.1839.
        if (num != 0) {
            num7 = 1.0;
            double num8 = 1.0;
            for (int num9 = 0; num9 <= num6; num9++) {
                num4 += num8 / num7;
                num7 *= (double)(num9 + 1);
                num8 *= num3;
            }

            num4 = Math.Exp(0.0 - num3) * num4;
        } else {
            num7 = 1.0;
            for (int num9 = 2; num9 <= num6; num9++) {
                num7 *= (double)num9;
            }

            num4 = Math.Exp(0.0 - num3) * Math.Pow(num3, (double)num6) / num7;
        }

        return num4.ToString();
    }

    public string Power(string A_0) {
        double num = 0.0;
        string s;
        string s2;
        double val;
        double val2;
        string[] array;
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands;
        // Text that is not empty, does not start with a letter, and has neither the list separator
        // nor ':' is rejected before ExpandRange runs.
        if (A_0.Length > 0 && !char.IsLetter(A_0[0]) && A_0.IndexOfAny(new char[] { ListSeparator(), ':' }) == -1) {
            return ErrorMessages[DefaultIndex2];
        }

        array = ExpandRange(A_0);
        if (array.GetLength(0) != 2) {
            return ErrorMessages[DefaultIndex2];
        }

        try {
            s = ParseToken(array[0]);
            s2 = ParseToken(array[1]);
        } catch (Exception ex) {
            if (rethrowErrors && LastError2() != null) {
                throw LastError2();
            }

            return ex.Message;
        }

        // If either token fails to parse under these styles, the result stays 0 instead of
        // becoming an error.
        if (double.TryParse(s, styles, null, out val) && double.TryParse(s2, styles, null, out val2)) {
            num = Math.Pow(val, val2);
        }

        return num.ToString();
    }

    /// <summary>
    /// Applies the same formula as PresentValue. The rate comes from the first argument and the
    /// exponent from the third. The fourth and optional fifth arguments take the roles that
    /// PresentValue gives its third and fourth, and the sixth is the type flag.
    /// </summary>
    public string YieldSpread(string A_0) {
        double num;
        double num2;
        double num3;
        double num4;
        double num5 = 0.0;
        double num6 = 0.0;
        string[] array = SplitArguments(A_0);
        int num8 = array.GetLength(0);
        if (num8 != 6 && num8 != 5 && num8 != 4) {
            return ErrorMessages[ahet];
        }

        for (int num7 = 0; num7 < num8; num7++) {
            array[num7] = ParseToken(array[num7]);
        }

        if (!double.TryParse(array[0], NumberStyles.Any, null, out num)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(array[1], NumberStyles.Any, null, out num2)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(array[2], NumberStyles.Any, null, out num3)) {
            return ErrorMessages[DefaultIndex];
        }

        if (!double.TryParse(array[3], NumberStyles.Any, null, out num4)) {
            return ErrorMessages[DefaultIndex];
        }

        if (num8 > 4 && !double.TryParse(array[4], NumberStyles.Any, null, out num5)) {
            return ErrorMessages[DefaultIndex];
        }

        if (num8 > 5 && !double.TryParse(array[5], NumberStyles.Any, null, out num6)) {
            return ErrorMessages[DefaultIndex];
        }

        if (Math.Abs(num6) > 0.5) {
            num6 = 1.0;
        } else {
            num6 = 0.0;
        }

        double num9 = Math.Pow(1.0 + num, num3);
        double num10 = num * (num5 + num4 * num9) / ((1.0 + num * num6) * (1.0 - num9));
        double num11 = 0.0;
        // ComputeAmortizedValue is called on the same raw argument text, and its result is
        // subtracted. If that result does not parse, num11 stays 0.
        double.TryParse(ComputeAmortizedValue(A_0), NumberStyles.Any, null, out num11);
        return (num10 - num11).ToString();
    }

    /// <summary>
    /// Sums array values whose partner in array2 lies in the inclusive range from the third
    /// argument to the fourth. Without a fourth argument the range is a single point.
    /// </summary>
    public string SumProduct(string A_0) {
        double val;
        double val2;
        double[] array;
        double[] array2;
        int num2;
        double result;
        double num3;
        string[] array3 = SplitArguments(A_0);
        int num5 = array3.GetLength(0);
        if (num5 != 3 && num5 != 4) {
            return ErrorMessages[ahet];
        }

        string s = ParseToken(array3[2]);
        if (!double.TryParse(s, NumberStyles.Any, null, out val)) {
            return ErrorMessages[DefaultIndex];
        }

        val2 = val;
        if (num5 == 4) {
            s = ParseToken(array3[3]);
            // A fourth argument that does not parse sets the upper bound to 0, as TryParse does on
            // failure.
            double.TryParse(s, NumberStyles.Any, null, out val2);
        }

        array = ParseArgumentValues(array3[1]);
        array2 = ParseArgumentValues(array3[1]);
        num2 = array2.GetLength(0);
        if (num2 != array.GetLength(0)) {
            return ErrorMessages[ahet];
        }

        result = 0.0;
        for (int num4 = 0; num4 < num2; num4++) {
            num3 = array2[num4];
            if (num3 >= val && num3 <= val2) {
                result += array[num4];
            }
        }

        return result.ToString();
    }
}
