/*
 * Implements spreadsheet-style functions that each take one raw argument string and return their
 * result as text. Most of them split the arguments with SplitArguments2, resolve cell values with
 * NormalizeToken and expand "from:to" ranges with ExpandCellRange. Bad input is reported by
 * returning an entry of aiek rather than by throwing; the exception is the counting functions,
 * which rethrow aijh() when aigo is set. The date functions convert between serial numbers and
 * DateTime through ToSerialDate, DateToSerial and the base date aidw.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable
{

    //Count Cells 
    public string CountValidEntries(string A_0)
    {
        string A_1, A_2;
        string[] c;

        // Counts each argument that yields a value: a range adds one per cell whose normalized
        // text is non-empty, and a plain argument counts through the branches below, so "A1:A3,5"
        // with one empty cell in the range returns "3".
        int A_3 = 0;
        // aiiy rewrites the raw argument text in place before it is split.
        aiiy(ref A_0);
        c = SplitArguments2(A_0);
        foreach (string A_4 in c)
        {
            A_2 = A_4;
            if (A_2.IndexOf(':') > -1)
            {
                string[] A_5 = ExpandCellRange(A_2);
                foreach (string A_6 in A_5)
                {
                    try
                    {
                        A_1 = NormalizeToken(A_6);
                    }
                    catch (Exception ex)
                    {
                        // When aigo is set and aijh() has a value, that value is thrown; otherwise
                        // the exception message becomes the function's result and counting stops.
                        if (aigo && (aijh() != null))
                        {
                            throw aijh();
                        }
                        else
                        {
                            return ex.Message;
                        }
                    }
                    if (A_1.Length > 0)
                    {
                        ++A_3;
                    }
                }
            }
            else if (A_2.Equals(string.Empty) && EmptyAsZero)
            {
                // An empty argument counts only when EmptyAsZero is set.
                ++A_3;
            }
            else if (A_2.Length > 0 && char.IsLetter(A_2, 0) && EmptyAsZero)
            {
                // With EmptyAsZero set, a token starting with a letter is resolved and counts only
                // if its text is non-empty; this call sits outside any try, so its exceptions
                // propagate to the caller.
                A_1 = NormalizeToken(A_2);
                if (A_1.Length > 0)
                {
                    ++A_3;
                }
            }
            else if (A_2.Length > 0)
            {
                // Any other non-empty token counts as written, including tokens that start with a
                // letter when EmptyAsZero is off.
                ++A_3;
            }
        }
        return A_3.ToString();
    }


    public string CountMatchingNames(string A_0)
    {
        string A_1, A_2, A_4;
        string[] c;

        // Counts blank entries, meaning those whose normalized text is empty or is exactly two
        // QuoteText strings, in the same way for range cells and single arguments.
        int A_3 = 0;
        A_4 = QuoteText + QuoteText;
        aiiy(ref A_0);
        c = SplitArguments2(A_0);
        foreach (string A_5 in c)
        {
            A_2 = A_5;
            if (A_2.IndexOf(':') > -1)
            {
                string[] A_6 = ExpandCellRange(A_2);
                foreach (string A_7 in A_6)
                {
                    A_2 = A_7;
                    try
                    {
                        A_1 = NormalizeToken(A_2);
                    }
                    catch (Exception ex)
                    {
                        if (aigo && (aijh() != null))
                        {
                            throw aijh();
                        }
                        return ex.Message;
                    }
                    if (A_1.Length == 0 || A_1 == A_4)
                    {
                        ++A_3;
                    }
                }
            }
            else
            {
                try
                {
                    A_1 = NormalizeToken(A_2);
                }
                catch (Exception ex)
                {
                    if (aigo && (aijh() != null))
                    {
                        throw aijh();
                    }
                    else
                    {
                        return ex.Message;
                    }
                }
                if (A_1.Length == 0 || A_1 == A_4)
                {
                    ++A_3;
                }
            }
        }
        return A_3.ToString();
    }


    public string FindLookupPosition(string A_0)
    {
        string A_1, A_2, A_3;

        string[] a, c;
        int n, b, i;
        int g = 0;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        // Needs exactly a range and a criterion; any other argument count returns aiek at
        // DefaultIndex.
        if (b == 2)
        {
            A_2 = a[0];
            A_3 = a[1];
        }
        else
        {
            return aiek[DefaultIndex];
        }

        // A criterion longer than one character that starts with the quote character, and whose
        // second character is not in the text from RecordTableEnumerator.b("", 17), gets that text
        // prefixed; every other criterion has all QuoteText occurrences removed.
        if (A_3.Length > 1 && A_3[0] == QuoteText[0]
            && MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17).IndexOf(A_3[1]) == -1)
        {
            A_3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + A_3;
        }
        else
        {
            A_3 = A_3.Replace(QuoteText, "");
        }

        c = ExpandCellRange(A_2);
        i = c.GetLength(0);

        // Each cell reference is joined with the criterion and evaluated as a formula, and only
        // results equal to TrueText are counted; for range "A1:A3" and criterion ">5" the formulas
        // are "A1>5", "A2>5" and "A3>5".
        for (n = 0; n < i; ++n)
        {
            A_1 = c[n] + A_3;
            A_1 = PrepareFormula(A_1);
            A_1 = ExpandFormulas(A_1);
            if (A_1 == TrueText)
            {
                ++g;
            }
        }

        return g.ToString();
    }


    public string Covariance(string A_0)
    {
        double[] c, d;
        string[] a;
        int b, e;
        double g, i, o;
        int l;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b == 2)
        {
            c = ParseNumericList(a[0]);
            d = ParseNumericList(a[1]);
            e = d.GetLength(0);
            // Both lists must be non-empty and of equal length; otherwise aiek at DefaultIndex is
            // returned.
            if (e <= 0)
            {
                return aiek[DefaultIndex];
            }
            if (e != c.GetLength(0))
            {
                return aiek[DefaultIndex];
            }
            g = 0;
            i = 0;
            for (l = 0; l < e; ++l)
            {
                g = g + d[l];
                i = i + c[l];
            }

            g = g / e;
            i = i / e;
            o = 0;
            // The summed products of deviations are divided by the count, not the count minus one;
            // for [1,2,3] and [2,4,6] the means are 2 and 4, the products sum to 4, and the result
            // is 4/3.
            for (int A_2 = 0; A_2 < e; ++A_2)
            {
                o = o + (d[A_2] - g) * (c[A_2] - i);
            }

            return (o / e).ToString();
        }
        else
        {
            return aiek[DefaultIndex];
        }
    }


    public string ComputeDateSerial(string A_0)
    {
        double c, d, e;
        int i, g;
        string[] a;
        int b;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b == 3)
        {
            e = 0;
            g = 0;
            for (i = 0; i < b; ++i)
            {
                a[i] = NormalizeToken(a[i]);
            }
            // A non-numeric argument returns "0", not an error entry.
            if (!double.TryParse(a[0], NumberStyles.Any, null, out c))
            {
                return g.ToString();
            }
            if (!double.TryParse(a[1], NumberStyles.Any, null, out d))
            {
                return g.ToString();
            }
            if (!double.TryParse(a[2], NumberStyles.Any, null, out e))
            {
                return g.ToString();
            }
        }
        else
        {
            return aiek[DefaultIndex];
        }

        // The second and third values must both lie strictly between 0 and 1, else aiek at aiex is
        // returned; the first value is truncated to int for the search, and a result of
        // int.MaxValue maps to aiek at aidg.
        if (!(d > 0) || !(d < 1) || !(e > 0) || !(e < 1))
        {
            return aiek[aiex];
        }
        g = FindIndexByBisection((int)c, d, e);
        if (g == int.MaxValue)
        {
            return aiek[aidg];
        }
        return g.ToString();
    }


    public string BuildDateText(string A_0)
    {
        double c, d, e;
        int i, g;
        DateTime l;
        string A_1;
        string[] a, n;
        int b;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b == 3)
        {
            d = 0;
            e = 0;
            g = 0;
            for (i = 0; i < b; ++i)
            {
                a[i] = NormalizeToken(a[i]);
            }
        }
        else
        {
            return aiek[DefaultIndex];
        }

        // If a value fails to parse, g stays 0 and, because of short-circuiting, the values after
        // it stay 0.
        if (double.TryParse(a[0], NumberStyles.Any, null, out c)
            && double.TryParse(a[1], NumberStyles.Any, null, out d)
            && double.TryParse(a[2], NumberStyles.Any, null, out e))
        {
            // Months above 12 roll into later years, so year 2020 with month 14 becomes year 2021,
            // month 2; all three values are truncated to int before DateToSerial.
            while (d > 12)
            {
                d = d - 12;
                ++c;
            }
            g = DateToSerial((int)c, (int)d, (int)e);
        }
        // With EmptyAsZero set, the three values, using the rolled-over month, are joined with the
        // separator text from RecordTableEnumerator.b("", 12); if DateTime.TryParse accepts the
        // result, its short date string is returned instead of the serial.
        if (EmptyAsZero)
        {
            n = new string[]{c.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), d.ToString(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), e.ToString()};
            A_1 = string.Concat(n);
            if (DateTime.TryParse(A_1, out l))
            {
                return l.ToShortDateString();
            }
        }
        return g.ToString();
    }


    public string CountDaysSinceBase(string A_0)
    {
        int b;
        DateTime a;

        // All QuoteText occurrences are stripped before parsing, and an unparsable date returns
        // aiek at aiex.
        A_0 = A_0.Replace(QuoteText, "");
        try
        {
            a = DateTime.Parse(A_0);
        }
        catch
        {
            return aiek[aiex];
        }
        // The count is one-based from aidw, so aidw itself gives 1; with StrictDateParsing set,
        // counts above 59 gain one more, so 61 becomes 62.
        b = 1;
        b = b + (a - aidw).Days;
        if (StrictDateParsing == true && b > 59)
        {
            b++;
        }
        return b.ToString();
    }


    public string ExtractDayOfMonth(string A_0)
    {
        double A_1;
        DateTime A_2;
        double a;
        string c;
        A_1 = 1;
        c = NormalizeToken(A_0);
        // Text that parses as a date gives its day. Otherwise a number below 1 gives 0, and any
        // other number is truncated and converted through ToSerialDate. Anything else returns aiek
        // at aiex.
        if (DateTime.TryParse(c.Replace(QuoteText, ""), out A_2))
        {
            A_1 = A_2.Day;
        }
        else if (double.TryParse(NormalizeToken(A_0), NumberStyles.Any, null, out a))
        {
            if (a < 1)
            {
                A_1 = 0;
            }
            else
            {
                A_2 = ToSerialDate((int)a);
                A_1 = A_2.Day;
            }
        }
        else
        {
            return aiek[aiex];
        }
        return A_1.ToString();
    }


    public string DaysBetween360(string A_0)
    {
        double c, d;
        bool e, n;
        int g;
        string[] a;
        int b;
        DateTime i, l, A_1;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b == 2 || b == 3)
        {
            e = false;
            g = 0;
            if (!double.TryParse(NormalizeToken(a[0]), NumberStyles.Any, null, out c))
            {
                return aiek[aiex];
            }
            if (!double.TryParse(NormalizeToken(a[1]), NumberStyles.Any, null, out d))
            {
                return aiek[aiex];
            }
            // A third argument is accepted only when it equals TrueText; any other value returns
            // aiek at aiex.
            if (b != 2)
            {
                e = a[2] == TrueText;
                if (!e)
                {
                    return aiek[aiex];
                }
            }
        }
        else
        {
            return aiek[DefaultIndex];
        }

        i = ToSerialDate((int)c);
        l = ToSerialDate((int)d);
        n = false;
        // A start on day 31 moves back to day 30. An end on day 31 moves back one day when the
        // third argument was given or the start day is 30 or later; otherwise it moves forward one
        // day into the next month.
        if (i.Day == 31)
        {
            i = i.AddDays(-1);
        }
        if (l.Day == 31)
        {
            if (e || i.Day >= 30)
            {
                l = l.AddDays(-1);
            }
            else
            {
                l = l.AddDays(1);
            }
        }

        // The dates are swapped so that the formula always counts forward, and the sign is
        // restored afterwards.
        if (l < i)
        {
            A_1 = i;
            i = l;
            l = A_1;
            n = true;
        }

        // Each month counts as 30 days and each year as 360; start 31 Jan 2020 and end 31 Mar 2020
        // become 30 Jan and 30 Mar, giving 0 + 30 * 2 = 60.
        g = l.Day - i.Day + 30 * (l.Month - i.Month) + 360 * (l.Year - i.Year);
        if (n)
        {
            g = -g;
        }
        return g.ToString();
    }


    public string CalculateAmortization(string A_0)
    {
        double c, d, e, g, i, l;
        int n;
        double b, a2;
        int a1;
        string[] a0;
        int a;
        a0 = SplitArguments2(A_0);
        a = a0.GetLength(0);
        if (a == 5 || a == 4)
        {
            // The fifth argument defaults to 12 when only four are given.
            i = 12;
            l = 0;
            n = 0;
            while (n < a)
            {
                a0[n] = NormalizeToken(a0[n]);
                ++n;
            }
            if (!double.TryParse(a0[0], NumberStyles.Any, null, out c))
            {
                return aiek[aiex];
            }
            if (!double.TryParse(a0[1], NumberStyles.Any, null, out d))
            {
                return aiek[aiex];
            }
            if (!double.TryParse(a0[2], NumberStyles.Any, null, out e))
            {
                return aiek[aiex];
            }
            if (!double.TryParse(a0[3], NumberStyles.Any, null, out g))
            {
                return aiek[aiex];
            }
            if (a != 4)
            {
                if (!double.TryParse(a0[4], NumberStyles.Any, null, out i))
                {
                    return aiek[aiex];
                }
            }
        }
        else
        {
            return aiek[DefaultIndex];
        }

        // The per-period rate is 1 minus the third-argument root of the second value over the
        // first, rounded to three decimals; for 1000, 100 and 3 that is 1 - 0.1^(1/3), about
        // 0.536.
        b = Math.Round(1 - Math.Pow(d / c, 1 / e), 3);
        a2 = 0;
        a1 = 1;
        // Each period up to the fourth argument applies the rate to the first value less the
        // running total a2, and only the last period's amount is returned; a fourth argument below
        // 1 skips the loop and returns "0".
        while (a1 <= g)
        {
            // The first period is scaled by the fifth argument over 12, and periods past the third
            // argument by the remaining months over 12; with 1000, rate 0.536 and 12 months,
            // period one is 536 and period two is 464 * 0.536 = 248.704.
            if (a1 == 1)
            {
                l = c * b * i / 12;
            }
            else if (a1 > e)
            {
                l = (c - a2) * b * (12 - i) / 12;
            }
            else
            {
                l = (c - a2) * b;
            }
            a2 = a2 + l;
            ++a1;
        }

        return l.ToString();
    }

}
