/*
 * Implements a set of spreadsheet worksheet functions (median, substring, minimum, minute, MIRR,
 * modulo, mode, month, negative binomial and normal distributions), each taking the raw argument
 * text and returning its result as a string. Most split the text with SplitArguments2 and turn
 * each piece into a value with NormalizeToken, expanding colon ranges through ExpandCellRange;
 * Median and Mode instead read a numeric list through ParseNumericList. Bad argument counts and
 * bad values are mostly reported by returning entries of the aiek table or strings from
 * RecordTableEnumerator.b, though several int.Parse and DateTime.Parse calls can still throw.
 * Numbers are parsed and formatted under the current culture.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    #region 函数
    /// <summary>
    /// 中值
    /// 排序后，取位于中间的数为中值
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Median(string A_0)
    {
        string __v_ret_value = "";
        // The do/while(false) block gives break a target, so the odd-count case leaves early and
        // only an even count reaches the averaging step.
        do
        {
            double[] __v_arr0 = ParseNumericList(A_0);
            Array.Sort(__v_arr0);
            // Example: sorted {1,2,3,4} gives pos 2 and an even count, so the result is (3+2)/2 =
            // 2.5; sorted {1,2,3} gives pos 1 and returns 2 directly.
            int __v_pos = (__v_arr0.GetLength(0) / 2);
            if (__v_arr0.GetLength(0) % 2 == 1)
            {
                __v_ret_value = __v_arr0[__v_pos].ToString();
                break;
            }
            double __v_tmp = (__v_arr0[__v_pos] + __v_arr0[__v_pos - 1]) / 2;
            __v_ret_value = __v_tmp.ToString();
        } while (false);
        return __v_ret_value;
    }

    /// <summary>
    /// Mid
    /// 中间截取
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Mid(string A_0)
    {
        string sRet = "";
        // Exactly three arguments are required (text, 1-based start, length); any other count
        // returns the default error entry of aiek.
        String[] pams = SplitArguments2(A_0);
        int size = pams.GetLength(0);
        if (size != 3)
        {
            return aiek[DefaultIndex];
        }
        sRet = pams[0];
        sRet = NormalizeToken(sRet);
        // b records whether the text is a quoted literal; it shifts the start index below and
        // decides whether quotes are restored on the result.
        bool b = sRet.StartsWith(QuoteText) && sRet.EndsWith(QuoteText);
        string sLength = NormalizeToken(pams[2]);
        // int.Parse throws for non-integer length text, and nothing here catches it.
        int iLength = int.Parse(sLength);
        // If the start argument contains this marker string, the same string is returned before
        // the start is parsed.
        if (pams[1].IndexOf(RecordTableEnumerator.b("", 10)) > -1)
        {
            return RecordTableEnumerator.b("", 10);
        }
        string sStart = NormalizeToken(pams[1]);
        // Unquoted text converts the 1-based start to a 0-based index (start 2, length 3 on hello
        // gives index 1 and ell); quoted text keeps the start as is because the opening quote sits
        // in front of the characters.
        int iLeft = int.Parse(sStart) + (b ? 0 : -1);
        // A slice running past the end returns the aiek[aiex] entry instead of reaching Substring.
        if (iLeft + iLength > sRet.Length)
        {
            return aiek[aiex];
        }
        sRet = sRet.Substring(iLeft, iLength);
        // For quoted input the slice is re-wrapped so the result stays a quoted literal; each
        // quote is added only when the slice lacks it.
        if (b)
        {
            if (sRet.StartsWith(QuoteText) == false)
            {
                sRet = QuoteText + sRet;
            }
        }
        if (b)
        {
            if (sRet.EndsWith(QuoteText) == false)
            {
                sRet += QuoteText;
            }
        }
        return sRet;
    }

    /// <summary>
    /// 最小值
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Min(string A_0)
    {
        // double.MaxValue is the nothing-seen sentinel, compared again at the end to decide
        // whether to return an empty string.
        double dblRet = double.MaxValue;
        // References in the argument text are resolved in place before splitting, so the split
        // works on the rewritten text.
        ResolveArgumentReferences(ref A_0);
        String[] pams = SplitArguments2(A_0);
        foreach (string ss in pams)
        {
            string sTmp;
            // An argument containing a colon is a range, and each expanded cell is normalized and
            // compared on its own.
            if (ss.IndexOf(':') > -1)
            {
                String[] ranges = ExpandCellRange(ss);
                foreach (string range in ranges)
                {
                    try
                    {
                        sTmp = NormalizeToken(range);
                    }
                    catch (Exception e)
                    {
                        // With aigo set and a pending exception present, that exception is
                        // rethrown; otherwise the caught exception's message becomes the
                        // function's result.
                        if (aigo && GetPendingException() != null)
                        {
                            throw GetPendingException();
                        }
                        string sErr = e.Message;
                        return sErr;
                    }
                    // Empty cells and text that does not parse as a number are skipped, so they
                    // never affect the minimum.
                    if (sTmp.Length <= 0)
                    {
                        continue;
                    }
                    double dblTmp = 0;
                    if (false == double.TryParse(sTmp, NumberStyles.Number | NumberStyles.AllowExponent, null, out dblTmp))
                    {
                        continue;
                    }
                    dblRet = Math.Min(dblRet, dblTmp);
                }
                continue;
            }

            try
            {
                // An empty argument is replaced by the marker string before normalizing.
                if (ss == "")
                {
                    sTmp = RecordTableEnumerator.b("", 5);
                }
                else
                {
                    sTmp = NormalizeToken(ss);
                }
            }
            catch (Exception e)
            {
                if (aigo && GetPendingException() != null)
                {
                    throw GetPendingException();
                }
                string sErr = e.Message;
                return sErr;
            }
            if (sTmp.Length <= 0)
            {
                continue;
            }
            double dblTmp1 = 0;
            if (false == double.TryParse(sTmp, NumberStyles.Number | NumberStyles.AllowExponent, null, out dblTmp1))
            {
                continue;
            }
            dblRet = Math.Min(dblRet, dblTmp1);
        }
        // No numeric value was seen (or every value was exactly double.MaxValue), so the result is
        // an empty string.
        if (dblRet == double.MaxValue)
        {
            return "";
        }
        return dblRet.ToString();
    }

    /// <summary>
    /// 最小值（逻辑值和文本参与计算）
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string MinA(string A_0)
    {
        double dblRet = double.MaxValue;
        ResolveArgumentReferences(ref A_0);
        String[] pams = SplitArguments2(A_0);
        foreach (string ss in pams)
        {
            string sTmp;
            // Unlike Min, the single-value branch comes first; both branches convert values the
            // same way.
            if (ss.IndexOf(':') <= -1)
            {
                string sErr;
                try
                {
                    sTmp = NormalizeToken(ss);
                }
                catch (Exception e)
                {
                    if (aigo)
                    {
                        if (GetPendingException() != null)
                        {
                            throw GetPendingException();
                        }
                    }
                    sErr = e.Message;
                    return sErr;
                }
                if (sTmp.Length <= 0)
                {
                    continue;
                }
                double dblTmp = 0;
                // Text equal to TrueText after upper-casing counts as 1; anything else goes
                // through TryParse, which leaves 0 on failure, so FALSE and non-numeric text count
                // as 0. Example: {5, TRUE, abc} gives 0.
                if (sTmp.ToUpper() == TrueText)
                {
                    dblTmp = 1;
                }
                else
                {
                    double.TryParse(sTmp, NumberStyles.Number | NumberStyles.AllowExponent, null, out dblTmp);
                }
                dblRet = Math.Min(dblRet, dblTmp);
                continue;
            }

            String[] ranges = ExpandCellRange(ss);
            foreach (string range in ranges)
            {
                try
                {
                    sTmp = NormalizeToken(range);
                }
                catch (Exception e)
                {
                    if (aigo)
                    {
                        if (GetPendingException() != null)
                        {
                            throw GetPendingException();
                        }
                    }
                    string sErr = e.Message;
                    return sErr;
                }
                if (sTmp.Length <= 0)
                {
                    continue;
                }
                double dblTmp = 0;
                if (sTmp.ToUpper() == TrueText)
                {
                    dblTmp = 1;
                }
                else
                {
                    double.TryParse(sTmp, NumberStyles.Number | NumberStyles.AllowExponent, null, out dblTmp);
                }
                dblRet = Math.Min(dblRet, dblTmp);
            }
        }
        if (dblRet == double.MaxValue)
        {
            return "";
        }
        return dblRet.ToString();
    }

    /// <summary>
    /// 获取当前时间的“分"
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Minute(string A_0)
    {
        double dbl;
        int iRet;
        // DateTime.Now is the fallback, so unquoted input that parses neither as a date nor as a
        // number returns the current minute.
        DateTime dtRet = DateTime.Now;
        A_0 = NormalizeToken(A_0);
        // Quoted input has its quotes stripped and goes straight to DateTime.Parse, whose
        // exception on bad text is not caught here.
        if (A_0.IndexOf(QuoteText) > -1)
        {
            A_0 = A_0.Replace(QuoteText, "");
            dtRet = DateTime.Parse(A_0);
        }
        else
        {
            try
            {
                dtRet = DateTime.Parse(A_0);
            }
            catch
            {
                // Unquoted text that is not a date is read as an OLE Automation serial whose
                // fraction is the time of day, so 0.75 means 18:00 and gives minute 0.
                if (double.TryParse(A_0, NumberStyles.Any, null, out dbl))
                {
                    dtRet = DateTime.FromOADate(dbl);
                }
            }
        }
        iRet = dtRet.Minute;
        return iRet.ToString();
    }

    /// <summary>
    /// MIRR函数修正内部收益率
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Mirr(string A_0)
    {
        double dblRet = 0;
        // Three arguments: a cell range of cash flows, the rate applied to negative flows (min)
        // and the rate applied to positive flows (max).
        String[] pams = SplitArguments2(A_0);
        int Count = pams.GetLength(0);
        if (Count != 3)
        {
            return aiek[DefaultIndex];
        }
        double min = 0.1;
        double max = 0.1;
        // TryParse writes 0 on failure, so an unparsable rate becomes 0, not the 0.1 set above.
        double.TryParse(NormalizeToken(pams[1]), NumberStyles.Any, null, out min);
        double.TryParse(NormalizeToken(pams[2]), NumberStyles.Any, null, out max);
        string sRange = pams[0];
        pams = ExpandCellRange(sRange);
        Count = pams.GetLength(0);
        double[] doubles = new double[Count];
        for (int i = 0; i < Count; i += 1)
        {
            string s = NormalizeToken(pams[i]);
            double.TryParse(s, NumberStyles.Any, null, out doubles[i]);
        }
        // dblPos starts at 1+min and dblPow is multiplied before use, so in period i negatives are
        // divided by (1+min)^(i+1) and positives by (1+max)^(i+1); zero flows take the negative
        // branch and add nothing.
        double dblX = 0, dblNeg = 0, dblPow = 1, dblPos = 1 + min;
        for (int i = 0; i < Count; i += 1)
        {
            dblPow *= 1 + max;
            if (doubles[i] > 0)
            {
                dblX += doubles[i] / dblPow;
            }
            else
            {
                dblNeg += doubles[i] / dblPos;
            }
            dblPos *= 1 + min;
        }

        // Multiplying back turns the positive sum into its value at the last period (negated), and
        // multiplying dblNeg by 1+min makes it a present value at period 0; both are negative, so
        // their ratio is positive.
        dblX = -dblX * dblPow;
        dblNeg *= 1 + min;
        // Example: flows {-100, 121} with both rates 0.1 give dblX = -121 and dblNeg = -100, so
        // 1.21^(1/1) - 1 = 0.21.
        dblRet = Math.Pow(dblX / dblNeg, 1 / (Count - 1d)) - 1;
        return dblRet.ToString();
    }

    /// <summary>
    /// 获取余数, Mod
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Mod(string A_0)
    {
        String[] pams = SplitArguments2(A_0);
        String s1 = pams[0];
        String s2 = pams[1];
        s1 = NormalizeToken(s1);
        s2 = NormalizeToken(s2);
        // Both operands must parse as int, otherwise int.Parse throws; a divisor of zero throws
        // DivideByZeroException.
        int a = int.Parse(s1);
        int b = int.Parse(s2);
        // C# % takes the sign of the dividend: -7 mod 3 gives -1 and 7 mod -3 gives 1.
        int iRet = a % b;
        return iRet.ToString();
    }

    /// <summary>
    /// 获取高出现概率数
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Mode(string A_0)
    {
        double[] doubles = ParseNumericList(A_0);
        // The unsorted copy keeps input order, used below to break ties between equally frequent
        // values.
        double[] dblArr = doubles.Clone() as double[];
        int __l_size = doubles.GetLength(0);
        // Fewer than two values cannot repeat, so the marker string is returned.
        if (__l_size <= 1)
        {
            return RecordTableEnumerator.b("", 15);
        }
        Array.Sort(doubles);
        ArrayList list = new ArrayList();
        double dblResult = double.NaN;
        // iCount counts repeats beyond the first element of the current run (a run of three equal
        // values gives 2); iMax holds the best run so far and list holds every value with that
        // count.
        int iCount = 0, iMax = 0;
        for (int i = 1; i < __l_size; i += 1)
        {
            if (doubles[i] == doubles[i - 1])
            {
                iCount += 1;
                continue;
            }
            // When a run ends, a longer run replaces the candidates and an equal run joins them.
            if (iCount > iMax)
            {
                iMax = iCount;
                dblResult = doubles[i - 1];
                list.Clear();
                list.Add(dblResult);
            }
            else if (iCount == iMax)
            {
                list.Add(doubles[i - 1]);
            }
            iCount = 0;
        }
        // The last run never meets a differing neighbour inside the loop, so it is compared here.
        if (iCount > iMax)
        {
            iMax = iCount;
            dblResult = doubles[__l_size - 1];
            list.Clear();
            list.Add(dblResult);
        }
        // iMax of 0 means no value repeats, which returns the marker string.
        if (iMax <= 0)
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (iCount == iMax)
        {
            list.Add(doubles[__l_size - 1]);
        }
        if (list.Count <= 1)
        {
            return dblResult.ToString();
        }
        // Ties resolve to the candidate appearing first in the input. Example: {2,5,5,2,7} sorts
        // to {2,2,5,5,7}; 2 and 5 each repeat once and 2 comes first, so 2 is returned.
        for (int j = 0; j < dblArr.Length; j += 1)
        {
            double dblNumber = (double)dblArr[j];
            if (list.IndexOf(dblNumber) <= -1)
            {
                continue;
            }
            dblResult = dblNumber;
            break;
        }
        return dblResult.ToString();
    }

    /// <summary>
    /// 获取字符串的日期格式中的月份（MONTH）
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string Month(string A_0)
    {
        DateTime dtValue;
        double dblRet = 1;
        double dblTemp;
        string s = NormalizeToken(A_0);
        // Text that parses as a date once quotes are removed yields its month directly.
        if (DateTime.TryParse(s.Replace(QuoteText, ""), out dtValue))
        {
            dblRet = dtValue.Month;
            return dblRet.ToString();
        }
        if (double.TryParse(NormalizeToken(A_0), NumberStyles.Any, null, out dblTemp) == false)
        {
            return aiek[aiex];
        }
        // Numbers of 1 or more are truncated to a whole-day serial for ToSerialDate, so 45.7 uses
        // serial 45.
        if (dblTemp >= 1)
        {
            dtValue = ToSerialDate((int)dblTemp);
            dblRet = dtValue.Month;
            return dblRet.ToString();
        }
        // Numeric values below 1, zero and negatives included, give month 1.
        dblRet = 1;
        return dblRet.ToString();
    }

    /// <summary>
    /// NegBinomDist
    /// 负二项式分布
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string NegBinomDist(string A_0)
    {
        double dblFailures = 0;
        double dblSuccesses = 0;
        double dblProbability = 0;

        double dblRet = 0;
        String[] pams = SplitArguments2(A_0);
        int Count = pams.GetLength(0);
        if (Count != 3)
        {
            return aiek[DefaultIndex];
        }
        for (int i = 0; i < Count; i += 1)
        {
            pams[i] = NormalizeToken(pams[i]);
        }
        // A parse failure in any argument returns 0 rather than an error entry.
        if (false == double.TryParse(pams[0], NumberStyles.Any, null, out dblFailures))
        {
            return dblRet.ToString();
        }
        if (false == double.TryParse(pams[1], NumberStyles.Any, null, out dblSuccesses))
        {
            return dblRet.ToString();
        }
        if (false == double.TryParse(pams[2], NumberStyles.Any, null, out dblProbability))
        {
            return dblRet.ToString();
        }
        // Failures and successes are truncated to int before the call, so 2.9 becomes 2; the
        // probability passes unchanged.
        dblRet = this.BinomialProbability((int)dblFailures, (int)dblSuccesses, dblProbability);
        return dblRet.ToString();
    }

    /// <summary>
    /// NormDist
    /// 正态分布，累积时返回分布函数值，否则返回概率密度
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    public string NormDist(string A_0)
    {
        double dblMin = 0, dblMax = 0, dblIrr = 0;
        String[] pams = SplitArguments2(A_0);
        int Count = pams.GetLength(0);
        // Three or four arguments are accepted; without a fourth the non-cumulative path is taken.
        if (Count != 4 && Count != 3)
        {
            return aiek[DefaultIndex];
        }
        for (int i = 0; i < Count; i += 1)
        {
            pams[i] = NormalizeToken(pams[i]);
        }
        double dblRet;
        // The first argument is parsed into dblRet and passed as the first input to both
        // calculations; dblIrr, still 0, is returned on any parse failure.
        if (false == double.TryParse(pams[0], NumberStyles.Any, null, out dblRet))
        {
            return dblIrr.ToString();
        }
        if (false == double.TryParse(pams[1], NumberStyles.Any, null, out dblMin))
        {
            return dblIrr.ToString();
        }
        if (false == double.TryParse(pams[2], NumberStyles.Any, null, out dblMax))
        {
            return dblIrr.ToString();
        }
        bool bCumulative = false;
        if (Count == 4)
        {
            String sGoal = pams[3];
            // This match against TrueText is exact and case-sensitive, unlike MinA, which
            // upper-cases first.
            bCumulative = sGoal == TrueText;
        }
        if (bCumulative)
        {
            dblIrr = this.AdaptiveSimpson(dblRet, dblMin, dblMax);
        }
        else
        {
            dblIrr = this.NormalDensity(dblRet, dblMin, dblMax);
        }
        return dblIrr.ToString();
    }
    #endregion

}
