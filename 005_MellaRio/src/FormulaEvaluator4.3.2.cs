/*
 * Implements spreadsheet-style functions that each take raw argument text and return their result
 * as a string. Most of them split the text with SplitTokens, check the argument count, resolve
 * each piece through EvaluateOperand, and parse it as a double with NumberStyles.Any and the
 * current culture before computing. A wrong argument count usually returns the aidp entry at
 * ResultIndex. Other failures return the aidp entry at aiec or the string form of an integer code,
 * some codes only when ShowErrors is set. Arguments containing ':' are read as ranges through
 * ParseNumericValues or ExpandRangeCells.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator4 : IDisposable
{
    public string ComputeModulus(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        // Stays 0 when either operand fails to parse, so an unparsable input yields "0" rather
        // than an error.
        double num3 = 0.0;
        double num;
        if (double.TryParse(this.EvaluateOperand(array[0]), NumberStyles.Any, null, out num))
        {
            double num2;
            if (double.TryParse(this.EvaluateOperand(array[1]), NumberStyles.Any, null, out num2))
            {
                // A zero first operand returns "0" before the sign test, so a zero second operand
                // is not reached in that case.
                if (num == 0.0)
                {
                    return num3.ToString();
                }
                // The product is zero or negative when the second operand is zero or the two
                // operands differ in sign, and both cases end here.
                if (num * num2 <= 0.0)
                {
                    if (!this.ShowErrors)
                    {
                        return this.aidp[this.aiec];
                    }
                    return 9.ToString();
                }
                // Takes the floor multiple of the second operand and then steps outward until it
                // is no longer short of the first operand. For 7 and 3, floor(2.33)*3 = 6, then 6
                // < 7 gives 9. For 6 and 3 the value stays 6, and for -7 and -3 it goes from -6 to
                // -9.
                num3 = Math.Floor(num / num2) * num2;
                if (num2 > 0.0)
                {
                    while (num3 < num)
                    {
                        num3 += num2;
                    }
                }
                else
                {
                    while (num3 > num)
                    {
                        num3 += num2;
                    }
                }
            }
        }
        return num3.ToString();
    }

    public string ParseAsciiChar(string A_0)
    {
        int i = 0;
        string arg = this.EvaluateOperand(A_0);
        char result;
        // Only codes 1 through 255 are converted. Zero, negatives, larger values and non-integers
        // all return "11".
        if (int.TryParse(arg, out i) && i <= 255 && i > 0)
        {
            result = (char)i;
            return result.ToString();
        }
        return 11.ToString();
    }

    public string ComputeComplementRatio(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        int num = array.GetLength(0);
        if (num != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        double p = 0.0;
        for (int i = 0; i < num; i++)
        {
            array[i] = this.EvaluateOperand(array[i]);
        }
        double num2;
        if (double.TryParse(array[0], NumberStyles.Any, null, out num2))
        {
            double num3;
            if (double.TryParse(array[1], NumberStyles.Any, null, out num3))
            {
                // A second argument below 1 is rejected before ChiSquareDistribution is called.
                if (num3 < 1.0)
                {
                    if (!this.ShowErrors)
                    {
                        return this.aidp[this.aiec];
                    }
                    return 12.ToString();
                }
                // The result is 1 minus ChiSquareDistribution evaluated at the two parsed
                // arguments. If either argument fails to parse, p stays 0.
                p = 1.0 - this.ChiSquareDistribution(num2, num3);
            }
        }
        return p.ToString();
    }

    public string ComputeCombinedValue(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        double p = 0.0;
        for (int i = 0; i < length; i++)
        {
            array[i] = this.EvaluateOperand(array[i]);
        }
        double num;
        if (double.TryParse(array[0], NumberStyles.Any, null, out num))
        {
            double num2;
            if (double.TryParse(array[1], NumberStyles.Any, null, out num2))
            {
                // CombineValues receives both parsed arguments in order. A parse failure on either
                // one returns "0".
                p = this.CombineValues(num, num2);
            }
        }
        return p.ToString();
    }

    public string ComputeChiSquare(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        if (array.GetLength(0) != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        string arg = array[0];
        // Without ShowErrors, a first argument that is not a range still goes on to
        // ParseNumericValues.
        if (arg.IndexOf(':') <= -1 && this.ShowErrors)
        {
            return 19.ToString();
        }
        // This fixed value is passed as the second argument of ChiSquareDistribution below.
        double num = 0.99555;
        double[] array2 = this.ParseNumericValues(array[0]);
        double[] array3 = this.ParseNumericValues(array[1]);
        int i = array3.GetLength(0);
        // Both ranges must be non-empty and of equal length, because values are paired by index.
        if (i <= 0 || i != array2.GetLength(0))
        {
            return this.aidp[this.ResultIndex];
        }
        double num3 = 0.0;
        int num4 = 0;
        while (num4 < i)
        {
            // Adds (first - second)^2 / second for each pair. For 10 and 8 that is 4 / 8 = 0.5.
            double num5 = array2[num4] - array3[num4];
            num3 += num5 * num5 / array3[num4];
            num4++;
        }
        double p = 1.0 - this.ChiSquareDistribution(num3, num);
        return p.ToString();
    }

    public string GetArgumentAt(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        if (array.Length >= 2)
        {
            int num;
            // The first argument is a 1-based index into the remaining arguments. For "2,a,b,c" it
            // selects b. An index outside 1 to count-1, or one that does not parse, returns "10".
            if (int.TryParse(this.EvaluateOperand(array[0]), out num) && num >= 1 && num <= array.Length - 1)
            {
                return this.EvaluateOperand(array[num]);
            }
            return 10.ToString();
        }
        return this.aidp[this.ResultIndex];
    }

    public string ResolveCellValue(string A_0)
    {
        // An empty or null argument falls back to aico, so ColumnNumber always receives some text.
        if (A_0 != null && A_0.Length != 0)
        {
            int value = this.ColumnNumber(A_0);
            return value.ToString();
        }
        int value2 = this.ColumnNumber(this.aico);
        return value2.ToString();
    }

    public string ComputeInterpolatedValue(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        if (array.GetLength(0) != 2)
        {
            return this.aidp[this.DefaultResultIndex];
        }
        double val;
        if (double.TryParse(this.EvaluateOperand(array[0]), NumberStyles.Any, null, out val))
        {
            double val2;
            if (double.TryParse(this.EvaluateOperand(array[1]), NumberStyles.Any, null, out val2))
            {
                // Adding 0.1 before truncating makes values just below a whole number, such as
                // 4.9999, count as that number (5).
                int num2 = (int)(val2 + 0.1);
                int num3 = (int)(val + 0.1);
                // The first argument must not be smaller than the second when ShowErrors is set.
                // Combinations takes the second argument first.
                if (num3 < num2 && this.ShowErrors)
                {
                    return 8.ToString();
                }
                double p = this.Combinations(num2, num3);
                return p.ToString();
            }
        }
        return this.aidp[this.aiec];
    }

    public string UnquoteSheetName(string A_0)
    {
        string text = "";
        StringBuilder stringBuilder = new StringBuilder(this.aigl);
        string[] array = this.HasBalancedQuotes(A_0) ? this.SplitTopLevelArguments(A_0) : this.SplitTokens(A_0);
        foreach (string item in array)
        {
            string value = item;
            // Pieces that already start with the first character of aigl are kept literally, and
            // all other pieces are evaluated first.
            if (item.Length == 0 || item[0] != this.aigl[0])
            {
                value = this.EvaluateOperand(item);
            }
            // Dropping the builder's trailing delimiter and the value's leading one joins the
            // pieces into one delimited string. With q as aigl[0], q + "qabq" + "qcdq" becomes
            // "qabcdq".
            if (stringBuilder.Length > 1 && stringBuilder[stringBuilder.Length - 1] == this.aigl[0])
            {
                stringBuilder.Length -= 1;
            }
            if (value.Length > 0 && value[0] == this.aigl[0])
            {
                stringBuilder.Append(value.Substring(1));
            }
            else
            {
                stringBuilder.Append(value);
            }
        }
        if (stringBuilder[stringBuilder.Length - 1] != this.aigl[0])
        {
            stringBuilder.Append(this.aigl);
        }
        text = stringBuilder.ToString();
        // If the joined text contains "12" anywhere, the whole result is replaced by "12".
        if (text.IndexOf(12.ToString()) > -1)
        {
            text = 12.ToString();
        }
        // Without ShowErrors, the text is returned with its surrounding delimiters.
        if (!this.ShowErrors)
        {
            return text;
        }
        return text.Substring(text.IndexOf(this.aigl) + 1, text.LastIndexOf(this.aigl) - 1);
    }

    public string ComputeTStatistic(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        int num = array.GetLength(0);
        if (num != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        double a = 0.0;
        for (int i = 0; i < num; i++)
        {
            array[i] = this.EvaluateOperand(array[i]);
        }
        double num2;
        double num3;
        double num4;
        if (double.TryParse(array[0], NumberStyles.Any, null, out num2)
            && double.TryParse(array[1], NumberStyles.Any, null, out num3)
            && double.TryParse(array[2], NumberStyles.Any, null, out num4))
        {
            if (this.UseInverseApproximation())
            {
                // 1 - p + p / 2 equals 1 - p / 2. For p = 0.05 that is 0.975.
                // UseInverseApproximation decides whether InverseStandardNormal or
                // SolveForNormalBound, with 0 and 1 as its extra arguments, produces the value.
                a = this.InverseStandardNormal(1.0 - num2 + num2 / 2.0);
            }
            else
            {
                a = this.SolveForNormalBound(1.0 - num2 + num2 / 2.0, 0.0, 1.0);
            }
            // The value is scaled by the second argument and divided by the square root of the
            // third. If any argument fails to parse, the result stays "0".
            a = a * num3 / Math.Sqrt(num4);
        }
        return a.ToString();
    }

    public string ComputeCorrelation(string A_0)
    {
        string[] array = this.SplitTokens(A_0);
        int num = array.GetLength(0);
        if (num == 2)
        {
            double[] array2 = this.ParseNumericValues(array[0]);
            double[] array3 = this.ParseNumericValues(array[1]);
            int num2 = array3.GetLength(0);
            if (num2 <= 0 || num2 != array2.GetLength(0))
            {
                return this.aidp[this.ResultIndex];
            }
            double num3 = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;
            double num7 = 0.0;
            double num8 = 0.0;
            double num9 = 0.0;
            // The first pass computes both means. The second pass sums the cross-products and the
            // squared deviations from those means.
            for (int i = 0; i < num2; i++)
            {
                num3 += array3[i];
                num4 += array2[i];
            }
            num3 /= num2;
            num4 /= num2;
            for (int j = 0; j < num2; j++)
            {
                num6 = array3[j] - num3;
                num7 = array2[j] - num4;
                num5 += num6 * num7;
                num8 += num6 * num6;
                num9 += num7 * num7;
            }
            // If either range is constant, its sum of squares is 0 and the division gives NaN.
            double p = num5 / Math.Sqrt(num8 * num9);
            return p.ToString();
        }
        return this.aidp[this.ResultIndex];
    }

    public string ComputeCosine(string A_0)
    {
        return this.EvaluateWithFunction(A_0, new DoubleFunction(Math.Cos)).ToString();
    }

    public string ComputeHyperbolicCosine(string A_0)
    {
        return this.EvaluateWithFunction(A_0, new DoubleFunction(Math.Cosh)).ToString();
    }

    public string CountNumericItems(string A_0)
    {
        int num = 0;
        // PrepareArguments may rewrite A_0 before it is split, because it is passed by reference.
        this.PrepareArguments(ref A_0);
        string[] array = this.SplitTokens(A_0);
        string[] array2 = array;
        foreach (string text in array2)
        {
            if (text.IndexOf(':') > -1)
            {
                // Each cell of the range is evaluated on its own. Cells that come back empty or
                // that do not parse as doubles are not counted.
                string[] array3 = this.ExpandRangeCells(text);
                for (int j = 0; j < array3.Length; j++)
                {
                    string s;
                    try
                    {
                        s = this.EvaluateOperand(array3[j]);
                    }
                    catch (Exception ex2)
                    {
                        // When aift is set and an error is pending, that error is rethrown.
                        // Otherwise the message of the caught exception is returned in place of a
                        // count.
                        if (this.aift && this.PendingError() != null)
                        {
                            throw this.PendingError();
                        }
                        return ex2.Message;
                    }
                    if (s.Length > 0)
                    {
                        double num2;
                        if (double.TryParse(s, NumberStyles.Any, null, out num2))
                        {
                            num++;
                        }
                    }
                }
            }
            else
            {
                string text2;
                try
                {
                    text2 = this.EvaluateOperand(text);
                }
                catch (Exception ex)
                {
                    if (this.aift && this.PendingError() != null)
                    {
                        throw this.PendingError();
                    }
                    return ex.Message;
                }
                // Applies the same empty-or-unparsable test to single arguments as to range cells.
                if (text2.Length > 0)
                {
                    double num2;
                    if (double.TryParse(text2, NumberStyles.Any, null, out num2))
                    {
                        num++;
                    }
                }
            }
        }
        return num.ToString();
    }
}
