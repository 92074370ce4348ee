/*
 * These are spreadsheet worksheet functions. Each takes its raw argument text, splits it with
 * SplitTokens, resolves operands through EvaluateOperand and returns its result as a string. A
 * wrong argument count usually returns the aidp entry at ResultIndex, and most unparsable numbers
 * return the entry at aiec. SolveRate inverts the same annuity expression that CalculatePayment
 * evaluates, using Newton steps. The rounding helpers either call Math.Round directly or hand
 * rebuilt text to RoundToDigits. The aiff field holds a Random that is created on first use and
 * kept for later calls.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
    /// <summary>
    /// Takes three to five arguments (r, n, a3, optional a4, optional flag) and returns
    /// (a3·(1+r·flag)·(1−(1+r)^n) − r·a4)/(r·(1+r)^n); e.g. r=0.1, n=2, a3=100 gives
    /// (100·(1−1.21))/(0.1·1.21) ≈ −173.55.
    /// </summary>
    public string CalculatePayment(string A_0)
    {
        double d = 0.0;
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        double d2 = 0.0;
        double num4 = 0.0;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 5 && length != 4 && length != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        // The optional fourth and fifth values default to zero when those arguments are absent.
        num2 = 0.0;
        num3 = 0.0;
        d2 = 0.0;
        num4 = 0.0;
        int num5 = 0;
        while (num5 < length)
        {
            // Each slot is replaced by its evaluated text before any parsing, so the TryParse
            // calls below read results rather than raw operands.
            array[num5] = this.EvaluateOperand(array[num5]);
            num5++;
        }
        // NumberStyles.Any with a null provider parses using the current culture, so separators
        // follow that culture.
        if (!double.TryParse(array[0], NumberStyles.Any, null, out d))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(array[1], NumberStyles.Any, null, out num))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(array[2], NumberStyles.Any, null, out num2))
        {
            return this.aidp[this.aiec];
        }
        if (length != 3)
        {
            if (!double.TryParse(array[3], NumberStyles.Any, null, out num3))
            {
                return this.aidp[this.aiec];
            }
        }
        if (length == 5)
        {
            if (!double.TryParse(array[4], NumberStyles.Any, null, out d2))
            {
                return this.aidp[this.aiec];
            }
            // The fifth argument is reduced to a 0/1 flag: a magnitude above 0.5 counts as 1, so
            // 0.7 gives 1 and −0.3 gives 0.
            if (Math.Abs(d2) > 0.5)
            {
                d2 = 1.0;
            }
            else
            {
                d2 = 0.0;
            }
        }
        // With r = 0 both the numerator and the denominator are zero, so the returned text is NaN.
        double num6 = Math.Pow(1.0 + d, num);
        num4 = (num2 * (1.0 + d * d2) * (1.0 - num6) - d * num3) / (d * num6);
        return num4.ToString();
    }

    /// <summary>
    /// Keeps the first argument unevaluated and requires the second to be a whole number from 0 to
    /// 4, then forwards "first, k·0.25" to CalculatePercentile; k=3 sends 0.75.
    /// </summary>
    public string BuildCompositeText(string A_0)
    {
        double d = 0.0;
        double num = 0.0;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        string text = array[0];
        string text2 = this.EvaluateOperand(array[1]);
        // NumberStyles.Integer rejects fractional text such as "1.5", which then takes the error
        // result.
        if (!double.TryParse(text2, NumberStyles.Integer, null, out d))
        {
            return this.aidp[this.aiec];
        }
        if (d < 0.0 || d > 4.0)
        {
            return this.aidp[this.aiec];
        }
        text += this.GetArgumentSeparator();
        num = d * 0.25;
        // The fraction is appended with default double formatting, so 0.25 steps become text like
        // 0.5 or 0.75.
        return this.CalculatePercentile(text + num);
    }

    /// <summary>
    /// Multiplies by π/180, so 180 returns π and 90 returns about 1.5708.
    /// </summary>
    public string RadiansFromDegrees(string A_0)
    {
        double num = 0.0;
        if (double.TryParse(this.EvaluateOperand(A_0), NumberStyles.Any, null, out num))
        {
            return (3.1415926535897931 * num / 180.0).ToString();
        }
        return this.aidp[this.aiec];
    }

    /// <summary>
    /// Ignores its argument; the one Random in aiff is reused so repeated calls continue the same
    /// sequence.
    /// </summary>
    public string GenerateRandomNumber(string A_0)
    {
        if (this.aiff == null)
        {
            this.aiff = new Random();
        }
        return this.aiff.NextDouble().ToString(RecordTableEnumerator.b("", 15));
    }

    /// <summary>
    /// Ranks a target among the numeric cells of a range. It counts the cells beyond the target
    /// (greater by default, smaller when the order argument is exactly 1) and adds one if any cell
    /// equals it; target 5 among 7, 5, 8, 3 in the default order gives 2 + 1 = 3.
    /// </summary>
    public string FindMatchingValue(string A_0)
    {
        int num = 0;
        double num2 = 0.0;
        string text = null;
        double num3 = 0.0;
        string text2 = null;
        double num4 = 0.0;
        bool flag = false;
        string s = null;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 2 && length != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        num = 0;
        text = this.EvaluateOperand(array[0]);
        // A non-numeric target returns "0", not the error entry.
        if (!double.TryParse(text, NumberStyles.Any, null, out num2))
        {
            return num.ToString();
        }
        num3 = 0.0;
        if (length == 3)
        {
            text = this.EvaluateOperand(array[2]);
            // An unparsable order leaves 0, and any order other than exactly 1 uses the
            // greater-than count.
            double.TryParse(text, NumberStyles.Integer, null, out num3);
        }
        text2 = array[1];
        num4 = 0.0;
        flag = false;
        // The range argument is used unevaluated and must contain ':'; otherwise the result is
        // "0".
        if (text2.IndexOf(':') <= -1)
        {
            return num.ToString();
        }
        string[] array2 = this.ExpandRangeCells(text2);
        for (int num5 = 0; num5 < array2.Length; num5++)
        {
            s = array2[num5];
            try
            {
                // A failing cell stops the scan: a pending exception is rethrown when aift is set,
                // and otherwise the exception message itself becomes the result.
                text = this.EvaluateOperand(s);
            }
            catch (Exception ex)
            {
                if (this.aift && this.GetPendingException() != null)
                {
                    throw this.GetPendingException();
                }
                string message = ex.Message;
                return message;
            }
            // Cells whose evaluated text is not numeric are skipped rather than treated as errors.
            if (!double.TryParse(text, NumberStyles.Any, null, out num4))
            {
                continue;
            }
            if (num3 == 1.0)
            {
                if (num4 < num2)
                {
                    num++;
                }
                else if (num4 == num2)
                {
                    flag = true;
                }
            }
            else if (num4 > num2)
            {
                num++;
            }
            else if (num4 == num2)
            {
                flag = true;
            }
        }
        // Duplicates of the target add only one in total; a target absent from the range gets no
        // extra one.
        if (flag)
        {
            num++;
        }
        return num.ToString();
    }

    /// <summary>
    /// Finds the rate r at which a2 = r·(a4 + a3·(1+r)^n)/((1+r·flag)·(1−(1+r)^n)) by Newton's
    /// method. Arguments are n, a2, a3, an optional a4, an optional flag and an optional starting
    /// guess.
    /// </summary>
    public string SolveRate(string A_0)
    {
        double d = 0.0;
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        double d2 = 0.0;
        int num5 = 0;
        double num6 = 0.0;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length != 6 && length != 5 && length != 4 && length != 3)
        {
            return this.aidp[this.ResultIndex];
        }
        num3 = 0.0;
        d2 = 0.0;
        // The starting guess is 0.1 unless a sixth argument supplies one.
        num4 = 0.1;
        num5 = 0;
        while (num5 < length)
        {
            array[num5] = this.EvaluateOperand(array[num5]);
            num5++;
        }
        if (!double.TryParse(array[0], NumberStyles.Any, null, out d))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(array[1], NumberStyles.Any, null, out num))
        {
            return this.aidp[this.aiec];
        }
        if (!double.TryParse(array[2], NumberStyles.Any, null, out num2))
        {
            return this.aidp[this.aiec];
        }
        if (length != 3)
        {
            if (!double.TryParse(array[3], NumberStyles.Any, null, out num3))
            {
                return this.aidp[this.aiec];
            }
        }
        if (length > 4)
        {
            if (!double.TryParse(array[4], NumberStyles.Any, null, out d2))
            {
                return this.aidp[this.aiec];
            }
        }
        if (length > 5)
        {
            if (!double.TryParse(array[5], NumberStyles.Any, null, out num4))
            {
                return this.aidp[this.aiec];
            }
        }
        if (Math.Abs(d2) > 0.5)
        {
            d2 = 1.0;
        }
        else
        {
            d2 = 0.0;
        }
        num5 = 0;
        // At most 20 Newton steps are taken; if no step falls below 1e-7 the error entry is
        // returned.
        while (num5 < 20)
        {
            // Taking the absolute value keeps the base of Math.Pow non-negative, so fractional n
            // does not yield NaN when r drops below −1.
            double num7 = Math.Abs(num4 + 1.0);
            double num8 = Math.Pow(num7, d);
            double num9 = Math.Pow(num7, d - 1.0);
            double num10 = num4 * (num3 + num2 * num8);
            double num11 = (1.0 + num4 * d2) * (1.0 - num8);
            double d3 = num3 + num2 * (num8 + num4 * d * num9);
            double d4 = (1.0 + num4 * d2) * -d * num9 + (1.0 - num8) * d2;
            // Quotient-rule derivative of the ratio, built from d3 and d4, the derivatives of its
            // numerator and denominator.
            double num12 = (d3 * num11 - num10 * d4) / (num11 * num11);
            double num13 = num - num10 / num11;
            // The ratio's derivative is the negative of the residual's derivative, so adding
            // residual/derivative is the Newton update.
            num6 = num13 / num12;
            if (Math.Abs(num6) < 1E-07)
            {
                num4 += num6;
                return num4.ToString();
            }
            num4 += num6;
            num5++;
        }
        return this.aidp[this.aiec];
    }

    /// <summary>
    /// Returns the last k characters of the evaluated first argument; "abcdef" with k=2 gives "ef",
    /// and text shorter than k is returned whole.
    /// </summary>
    public string TrimDelimiter(string A_0)
    {
        string text = null;
        bool flag = false;
        string text2 = null;
        int num = 0;
        string[] array = this.SplitTokens(A_0);
        int num2 = array.GetLength(0);
        if (num2 != 1 && num2 != 2)
        {
            return this.aidp[this.ResultIndex];
        }
        text = array[0];
        text = this.EvaluateOperand(text);
        if (text.StartsWith(this.aigl))
        {
            // Text that both starts and ends with aigl counts one extra character, and aigl is
            // restored at the front if the cut removes it.
            flag = text.EndsWith(this.aigl);
        }
        else
        {
            flag = false;
        }
        if (num2 == 2)
        {
            text2 = array[1];
        }
        else
        {
            text2 = RecordTableEnumerator.b("", 13);
        }
        // With a single argument the second slot holds this same string, so this check always
        // matches and that string is returned.
        if (text2.IndexOf(RecordTableEnumerator.b("", 13)) > -1)
        {
            return RecordTableEnumerator.b("", 13);
        }
        text2 = this.ExpandFormula(text2);
        // int.Parse throws on non-integer text; the exception is not caught here.
        num = int.Parse(text2) + (flag ? 1 : 0);
        int num3 = text.Length;
        if (num3 >= num)
        {
            int num4 = num3 - num;
            text = text.Substring(num4);
        }
        if (flag && !text.StartsWith(this.aigl))
        {
            text = this.aigl + text;
        }
        return text;
    }

    /// <summary>
    /// With one argument, rounding goes through EvaluateWithFunction using Math.Round(double),
    /// whose midpoint default is to-even.
    /// </summary>
    public string RoundToDigits(string A_0)
    {
        double d = 0.0;
        double num = 0.0;
        double num2 = 0.0;
        string text = null;
        string text2 = null;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length == 1)
        {
            return this.EvaluateWithFunction(A_0, new DoubleFunction(Math.Round)).ToString();
        }
        if (length != 2)
        {
            return this.aidp[this.aiec];
        }
        d = 0.0;
        num = 0.0;
        num2 = 0.0;
        text = this.EvaluateOperand(array[0]);
        text2 = this.EvaluateOperand(array[1]);
        // An empty operand counts as 0 instead of an error.
        if (text.Length == 0)
        {
            d = 0.0;
        }
        else if (!double.TryParse(text, NumberStyles.Any, null, out d))
        {
            return this.aidp[this.aiec];
        }
        if (text2.Length == 0)
        {
            num = 0.0;
        }
        else if (!double.TryParse(text2, NumberStyles.Any, null, out num))
        {
            return this.aidp[this.aiec];
        }
        // Positive digit counts round in decimal, so 2.345 to 2 digits gives 2.35 without binary
        // drift. The digit count is truncated by the int cast, and values outside the decimal
        // range throw on conversion.
        if (num > 0.0)
        {
            decimal value = new decimal(0);
            decimal num4 = (decimal)d;
            value = Math.Round(num4, (int)num, MidpointRounding.AwayFromZero);
            num2 = decimal.ToDouble(value);
        }
        else
        {
            // Zero or negative digits scale instead: 1250 with −2 divides by 100, rounds 12.5 away
            // from zero to 13, then gives 1300.
            double d2 = Math.Pow(10.0, -num);
            num2 = Math.Round(d / d2, MidpointRounding.AwayFromZero) * d2;
        }
        return num2.ToString();
    }

    /// <summary>
    /// Moves the value just under half a unit toward zero, then rounds it through RoundToDigits.
    /// For example, 2.7 becomes 2.2000000001, so rounding to the nearest value gives 2.
    /// </summary>
    public string RoundTowardZero(string A_0)
    {
        double num = 0.0;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length == 1)
        {
            // Unparsable operands leave 0 here instead of returning an error.
            double.TryParse(this.EvaluateOperand(A_0), NumberStyles.Any, null, out num);
            num -= 0.4999999999 * Math.Sign(num);
            return this.RoundToDigits(string.Format("INT({0})", num));
        }
        if (length != 2)
        {
            return this.aidp[this.aiec];
        }
        double num2 = 0.0;
        double.TryParse(this.EvaluateOperand(array[0]), NumberStyles.Any, null, out num);
        double.TryParse(this.EvaluateOperand(array[1]), NumberStyles.Any, null, out num2);
        // With 2 digits, 3.146 is shifted by about 0.005 to 3.141000000001 before it is rebuilt as
        // MROUND text.
        num -= 0.4999999999 * Math.Pow(10.0, -num2) * Math.Sign(num);
        return this.RoundToDigits(string.Format("MROUND({0}{1}{2})", num, this.GetArgumentSeparator(), num2));
    }

    /// <summary>
    /// Pushes the value away from zero by just under half a unit before rounding, so 2.1 gives 3
    /// while 2.0 stays 2. With one argument it returns the text INT(n), not a bare number.
    /// </summary>
    public string RoundByMode(string A_0)
    {
        double d = 0.0;
        string[] array = this.SplitTokens(A_0);
        int length = array.GetLength(0);
        if (length == 1)
        {
            double.TryParse(this.EvaluateOperand(A_0), NumberStyles.Any, null, out d);
            if (d > 0.0)
            {
                d += 0.4999999999;
            }
            else if (d < 0.0)
            {
                d -= 0.4999999999;
            }
            d = Math.Round(d, 0, MidpointRounding.AwayFromZero);
            return string.Format("INT({0})", d);
        }
        if (length != 2)
        {
            return this.aidp[this.aiec];
        }
        double num = 0.0;
        double.TryParse(this.EvaluateOperand(array[0]), NumberStyles.Any, null, out d);
        double.TryParse(this.EvaluateOperand(array[1]), NumberStyles.Any, null, out num);
        // Fractional digit counts are raised with Ceiling, so 1.5 behaves as 2. Math.Round(double,
        // int) throws for counts above 15.
        num = Math.Ceiling(num);
        if (num >= 0.0)
        {
            if (d > 0.0)
            {
                d += 0.4999999999 / Math.Pow(10.0, num);
            }
            else if (d < 0.0)
            {
                d -= 0.4999999999 / Math.Pow(10.0, num);
            }
            // 3.141 to 2 digits becomes 3.145999999999 and then 3.15.
            d = Math.Round(d, (int)num, MidpointRounding.AwayFromZero);
        }
        else
        {
            if (d > 0.0)
            {
                // 1234 with −2 becomes 12.34 + 0.49999, rounds to 13, and scales back to 1300.
                d = d / Math.Pow(10.0, -num) + 0.49999;
            }
            else if (d < 0.0)
            {
                d = d / Math.Pow(10.0, -num) - 0.49999;
            }
            d = Math.Round(d, 0, MidpointRounding.AwayFromZero) * Math.Pow(10.0, -num);
        }
        return string.Format("{0}", d);
    }

    /// <summary>
    /// Squares the numeric result of ComputeRangeRate; 3 gives 9, and non-numeric text gives "0"
    /// because a failed TryParse leaves num at zero.
    /// </summary>
    public string SquareValue(string A_0)
    {
        string text = this.ComputeRangeRate(A_0);
        double num = 0.0;
        if (double.TryParse(text, NumberStyles.Any, null, out num))
        {
            num *= num;
            return num.ToString();
        }
        return num.ToString();
    }
}
