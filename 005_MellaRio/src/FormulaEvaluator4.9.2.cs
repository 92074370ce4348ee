/*
 * Formula functions for FormulaEvaluator4 that take a raw argument string and return their result
 * as a string. Most of them split the arguments with SplitTokens, run each piece through
 * EvaluateOperand, and parse it with double.TryParse. Errors come back as entries of aidp: a wrong
 * argument count gives aidp[ResultIndex], and an unparseable or out-of-range value gives
 * aidp[aiec]. Test-style functions answer with trueText or aidm. NormalizeToken rewrites a single
 * token in place according to what it starts with or parses as.
 */
using System;
using System.Collections;
using System.Collections.Generic;
internal partial class FormulaEvaluator4 : IDisposable

{
    void NormalizeToken(ref string str)
    {
        double tryTmp;
        // Negative numbers return from this branch, so they never receive the 'n' prefix that
        // other numbers get below.
        if (str.Length > 0 && str[0] == '-' && double.TryParse(str, out tryTmp))
        {
            str = '-' + str.Substring(1);
            return;
        }
        if (str.Length > 0)
        {
            if (str[0] == aigl[0])
            {
                return;
            }
            if (str[0] == '\u0092')
            {
                return;
            }
            if (str[0] == '#')
            {
                return;
            }
        }
        if (str.StartsWith(trueText))
        {
            return;
        }
        else if (str.StartsWith(aidm))
        {
            return;
        }
        else if (double.TryParse(str, out tryTmp))
        {
            str = string.Format("{0:R}", str);
            str = str.Replace(MellaRio.Calculation.FormulaEngine.ParseArgumentSeparator, ' ');
            str = 'n' + str;
        }
        else if (!IsValidSheetReference(str))
        {
            str = aigl + str + aigl;
        }
    }

    /// <summary>
    /// Takes rate, period, periods and present, plus optional future and type, which default to 0.
    /// It computes the level payment, then the balance after `period` and after `period - 1`, and
    /// returns payment - beforePeriod + atPeriod.
    /// </summary>
    public string CalculateCashFlowValue(string text)
    {
        string[] split = SplitTokens(text);
        int len = split.GetLength(0);
        if ((len == 4) || (len == 5) || (len == 6))
        {
            double rate = 0, period = 0, periods = 0, present = 0, future = 0, type = 0;
            for (int i = 0; i < len; i++)
            {
                split[i] = EvaluateOperand(split[i]);
            }

            if (double.TryParse(split[0], System.Globalization.NumberStyles.Any, null, out rate) == false)
                return aidp[aiec];

            if (double.TryParse(split[1], System.Globalization.NumberStyles.Any, null, out period) == false)
                return aidp[aiec];

            if (double.TryParse(split[2], System.Globalization.NumberStyles.Any, null, out periods) == false)
                return aidp[aiec];

            if (double.TryParse(split[3], System.Globalization.NumberStyles.Any, null, out present) == false)
                return aidp[aiec];

            if (len > 4 && double.TryParse(split[4], System.Globalization.NumberStyles.Any, null, out future) == false)
                return aidp[aiec];

            if (len > 5 && double.TryParse(split[5], System.Globalization.NumberStyles.Any, null, out type) == false)
                return aidp[aiec];

            // Snaps type to 0 or 1, so 0.4 counts as 0 and -0.7 counts as 1.
            if (Math.Abs(type) > 0.5)
            {
                type = 1;
            }
            else
            {
                type = 0;
            }

            double rn = Math.Pow(1 + rate, periods);
            double rp = Math.Pow(1 + rate, period);
            // Worked example with rate 0.1, period 1, periods 2 and present 100: rn = 1.21, so
            // payment = 12.1 / -0.21 ≈ -57.619. Then atPeriod ≈ -52.381 and beforePeriod = -100,
            // which gives a result of -10.
            double payment = rate * (future + present * rn) / ((1 + rate * type) * (1 - rn));
            double atPeriod = payment * (1 + rate * type) * (1 - rp) / rate - present * rp;
            double rb = Math.Pow(1 + rate, period - 1);
            double beforePeriod = payment * (1 + rate * type) * (1 - rb) / rate - present * rb;
            double n = payment - beforePeriod + atPeriod;
            return n.ToString();
        }

        return aidp[ResultIndex];
    }


    /// <summary>
    /// Internal Rate of Return: iterate on the rate
    /// </summary>
    public string EvaluateIterativeSeries(string text)
    {
        double guess = 0.1;
        string values = "";
        string[] split = SplitTokens(text);
        int len = split.GetLength(0);
        if (len == 1 || len == 2)
        {
            guess = 0.1;
            values = split[0];
            if (len == 2)
            {
                // If this TryParse fails, its out parameter leaves guess at 0 instead of the 0.1
                // default.
                double.TryParse(EvaluateOperand(split[1]), System.Globalization.NumberStyles.Any, null, out guess);
            }
            split = this.ExpandRangeCells(values);
            len = split.GetLength(0);

            double[] doubles = new double[len];
            int i = 0;
            // Cells that do not parse keep 0 but still hold their position, so later values are
            // discounted by the right power.
            foreach (string s in split)
            {
                double value = 0;
                if (double.TryParse(EvaluateOperand(s), System.Globalization.NumberStyles.Any, null, out value))
                {
                    doubles[i] = value;
                }
                i++;
            }

            double rr = 0, fr = 0;
            int it = 0;
            while (it < 20)
            {
                double npv = 0;
                fr = 0;
                // Each pass discounts the value at position i by rr^(i+1), so even the first value
                // is discounted one period. fr accumulates (i+1)*value/rr^(i+2), the derivative
                // term, and npv/fr becomes the Newton step that is added to guess.
                rr = Math.Abs(guess + 1);
                double rrPow = rr;
                for (int i1 = 0; i1 < len; i1++)
                {
                    double value = doubles[i1];

                    npv += value / rrPow;
                    rrPow *= rr;
                    fr += (i1 + 1) * value / rrPow;
                }
                npv = npv / fr;

                // Stops once the step is below 1e-5 relative to the current guess. Example: values
                // -100 and 110 with guess 0.1 give npv = -90.909 + 90.909 = 0, so 0.1 is returned
                // on the first pass. After 20 passes without converging, the result is aidp[aiec].
                if (Math.Abs(npv / guess) < 0.00001)
                {
                    guess += npv;
                    return guess.ToString();
                }
                guess += npv;
                it++;
            }

            return aidp[aiec];
        }
        return aidp[ResultIndex];
    }

    public string ToBooleanLiteral(string text)
    {
        // An empty evaluated operand gives trueText; anything else gives aidm.
        if (EvaluateOperand(text).Equals(string.Empty))
        {
            return trueText;
        }
        else
        {
            return aidm;
        }
    }

    public string ClassifyPrefixedToken(string text)
    {
        text = EvaluateOperand(text).ToUpper().Replace(aigl, "");

        // The text is upper-cased and stripped of aigl before the prefix checks. Text matching one
        // of the six prefixes still yields aidm if it also starts with Data.aim[56].
        if (text.StartsWith(Data.aim[51]) || text.StartsWith(Data.aim[9342]) || text.StartsWith(Data.aim[52])
            || text.StartsWith(Data.aim[53]) || text.StartsWith(Data.aim[54]) || text.StartsWith(Data.aim[55]))
        {
            if (text.StartsWith(Data.aim[56]))
            {
                return aidm;
            }
            return trueText;
        }
        else
            return aidm;
    }
    public string ClassifyLeadingToken(string text)
    {
        // Text that is empty or starts with Data.aim[62] is not evaluated and is matched as it was
        // written.
        if (text.Length > 0 && !text.StartsWith(Data.aim[62]))
        {
            text = EvaluateOperand(text);
        }

        text = text.ToUpper().Replace(aigl, "");
        if (text.StartsWith(Data.aim[0]) || text.StartsWith(Data.aim[462]) || text.StartsWith(Data.aim[45])
            || text.StartsWith(Data.aim[1007]) || text.StartsWith(Data.aim[1461]) || text.StartsWith(Data.aim[1409]))
        {
            return trueText;
        }
        return aidm;
    }
    public string MatchLiteralValue(string text)
    {
        // The comparison is made after upper-casing, so it matches only when the upper-cased
        // operand equals aidm or trueText exactly. Both matches return trueText.
        text = EvaluateOperand(text).ToUpper();
        if (text == aidm)
        {
            return trueText;
        }
        else if (text == trueText)
        {
            return trueText;
        }
        return aidm;
    }
    public string IsPrefixedLiteral(string text)
    {
        text = EvaluateOperand(text).ToUpper();
        if (text.StartsWith(Data.aim[64]))
        {
            return trueText;
        }

        return aidm;
    }
    public string ValidateTokenFlag(string text)
    {
        // Returns the opposite of CheckNumericToken: trueText for an empty or numeric operand,
        // aidm otherwise.
        if (CheckNumericToken(text) == trueText)
        {
            return aidm;
        }

        return trueText;
    }
    public string IsNumericLiteral(string text)
    {
        text = EvaluateOperand(text);

        double re;
        // Any number style is accepted; the null provider means the current culture's separators
        // apply.
        if (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out re))
        {
            return trueText;
        }
        return aidm;
    }
    public string CalculateDiscountedAmount(string text)
    {
        // Needs exactly four arguments and returns -a*d*(c-b)/c for arguments a, b, c, d. Example:
        // 0.1, 2, 10, 100 gives -0.1*100*8/10 = -8.
        double rate = 0, rr = 0, fv = 0, result = 0;

        string[] split = SplitTokens(text);
        int len = split.GetLength(0);
        if (len != 4)
        {
            return aidp[ResultIndex];
        }
        else
        {
            for (int i = 0; i < len; i++)
            {
                split[i] = EvaluateOperand(split[i]);
            }

            if (double.TryParse(split[0], System.Globalization.NumberStyles.Any, null, out rate) == false)
                return aidp[aiec];

            if (double.TryParse(split[1], System.Globalization.NumberStyles.Any, null, out rr) == false)
                return aidp[aiec];

            if (double.TryParse(split[2], System.Globalization.NumberStyles.Any, null, out fv) == false)
                return aidp[aiec];

            if (double.TryParse(split[3], System.Globalization.NumberStyles.Any, null, out result) == false)
                return aidp[aiec];
            result = -rate * result * (fv - rr) / fv;
        }
        return result.ToString();
    }
    public string CheckNumericToken(string text)
    {
        string result = EvaluateOperand(text);
        // An empty result and a numeric result both give aidm; only non-empty, non-numeric text
        // gives trueText.
        if (result.Length <= 0)
        {
            return aidm;
        }
        double n;
        if (double.TryParse(result, System.Globalization.NumberStyles.Any, null, out n))
        {
            return aidm;
        }
        return trueText;
    }

    public string CalculateExcessKurtosis(string text)
    {
        //Calculate kur

        double mean = 0;
        double result = 0;
        double[] values = ParseNumericValues(text);
        int len = values.GetLength(0);

        // Fewer than four values would make (len - 3) zero or negative in the denominator below,
        // so they return aidp[ResultIndex].
        if (len < 4)
            return aidp[ResultIndex];
        //Reduce the times of getting the square of sig
        double sig = Math.Pow(ComputeVariance(values), 2);
        //Get the average value for the values
        mean = 0;

        for (int i = 0; i < len; i++)
        {
            mean += values[i];
        }
        mean = mean / len;

        for (int i = 0; i < len; i++)
        {
            result += Math.Pow(values[i] - mean, 4);
        }
        // len*(len+1) is computed in int before being divided by the double denominator. For len =
        // 4, the subtracted term is 3*9/(2*1) = 13.5.
        result = len * (len + 1) / ((len - 1) * (len - 2) * (len - 3) * sig) * result - 3.0 * (len - 1) * (len - 1) / ((len - 2) * (len - 3));
        return result.ToString();
    }
    public string CalculatePercentileValue(string text)
    {
        string[] split = SplitTokens(text);
        int len = split.GetLength(0);

        string num = "";
        if (len != 2)
        {
            return aidp[ResultIndex];
        }

        num = EvaluateOperand(split[1]);

        double n = 0;
        // Only integer text is accepted here; "2.5" fails to parse and returns aidp[aiec].
        if (double.TryParse(num, System.Globalization.NumberStyles.Integer, null, out n) == false)
        {
            return aidp[aiec];
        }
        int no = (int)n;
        double[] v = ParseNumericValues(split[0]);
        int len2 = v.GetLength(0);
        // The rank must lie from 1 to the number of values, so an empty value list always returns
        // aidp[aiec].
        if (no < 1 || no > len2)
        {
            return aidp[aiec];
        }
        // Sorting ascending and reading index len2 - no picks the no-th largest value. For values
        // 3, 1, 2 with no = 1, the result is 3; with no = 2, it is 2.
        Array.Sort(v);
        return v[len2 - no].ToString();
    }
    public string BuildQuotedToken(string text)
    {
        string[] split = SplitTokens(text);
        int len = split.GetLength(0);

        if (len != 2 && len != 1)
        {
            return aidp[ResultIndex];
        }
        string v = "";
        v = split[0];
        v = EvaluateOperand(v);
        bool fon = false;
        // fon is true only when the evaluated value both starts and ends with aigl.
        if (v.StartsWith(aigl))
        {
            fon = v.EndsWith(aigl);
        }

        string times = "";
        if (len == 2)
        {
            times = split[1];
        }

        times = ExpandFormula(times);
        // Adds one to the count to cover the leading aigl, and the count is capped at the value's
        // length. With a one-character aigl around "hello" and a count of 3, Substring keeps
        // aigl+"hel", and the closing aigl is appended below.
        int tem = int.Parse(times) + (fon ? 1 : 0);
        if (v.Length < tem)
        {
            tem = v.Length;
        }
        v = v.Substring(0, tem);
        if (fon && !v.EndsWith(aigl))
        {
            v += aigl;
        }
        return v;
    }

    //Split the string
    public string[] SplitTokens(string text)
    {
        // The text is split only after MaskQuotedSegments has rewritten it by reference, and each
        // piece is restored from the returned table. Without aigl in the text, it is split
        // directly.
        if (text.IndexOf(aigl) != -1)
        {
            Hashtable yin = MaskQuotedSegments(ref text);
            string[] strings = text.Split(GetArgumentSeparator());
            List<string> list = new List<string>();
            foreach (string s in strings)
            {
                string ts = s;
                RestoreQuotedSegments(ref ts, yin);
                list.Add(ts);
            }
            return list.ToArray();
        }
        else
            return text.Split(GetArgumentSeparator());
    }
}
