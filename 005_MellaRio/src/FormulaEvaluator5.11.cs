/*
 * Spreadsheet-style functions that each take the raw argument text, split it with SplitArguments2,
 * clean every token with NormalizeToken, parse numbers with NumberStyles.Any and return the result
 * as a string. Most methods return aiek[DefaultIndex] for a wrong argument count and aiek[aiex]
 * for text that does not parse, so callers only ever get a string back. Some functions build
 * argument text and call other functions: FormatScaledValue calls ComputePercentile, and
 * RoundHalfUp calls RoundToDigits. RandomValue keeps one Random instance in aiga that lasts across
 * calls.
 */
using System;

internal partial class FormulaEvaluator5 : System.IDisposable {
    /// <summary>
    /// Arguments are rate, periods, payment, optional future value and optional type, and the
    /// result is the present-value formula; e.g. 0.1, 2, 100 gives o = 1.21 and (100 * -0.21) /
    /// 0.121 ≈ -173.55.
    /// </summary>
    public string CalculatePayment(string A_0) {
        double c = default, d = default, e = default, g = default, i = default, l = default;
        int n = default;
        string[] a;
        int b;
        double o;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if ((b == 5) || (b == 4) || (b == 3)) {
            // Defaults used when the fourth or fifth argument is absent.
            e = 0d;
            g = 0d;
            i = 0d;
            l = 0d;
            n = 0;
            while (n < b) {
                a[n] = NormalizeToken(a[n]);
                n++;
            }
            if (!double.TryParse(a[0], System.Globalization.NumberStyles.Any, null, out c)) {
                return aiek[aiex];
            }
            if (!double.TryParse(a[1], System.Globalization.NumberStyles.Any, null, out d)) {
                return aiek[aiex];
            }
            if (!double.TryParse(a[2], System.Globalization.NumberStyles.Any, null, out e)) {
                return aiek[aiex];
            }
            if (b != 3) {
                if (!double.TryParse(a[3], System.Globalization.NumberStyles.Any, null, out g)) {
                    return aiek[aiex];
                }
            }
            if (b > 4) {
                if (!double.TryParse(a[4], System.Globalization.NumberStyles.Any, null, out i)) {
                    return aiek[aiex];
                }
            }
            // The type argument becomes a strict 0 or 1, so any magnitude above 0.5 counts as
            // payment at the start of each period.
            if (Math.Abs(i) > 0.5) {
                i = 1d;
            }
            else {
                i = 0d;
            }
            o = Math.Pow(1d + c, d);
            l = (e * (1d + c * i) * (1d - o) - c * g) / (c * o);
            return l.ToString();
        }
        else {
            return aiek[DefaultIndex];
        }
    }
    /// <summary>
    /// Needs exactly two arguments, the second a whole number from 0 to 4, which is scaled by 0.25
    /// (e.g. 3 gives 0.75); NumberStyles.Integer rejects text such as "2.5".
    /// </summary>
    public string FormatScaledValue(string A_0) {
        double c = default;
        string d = default;
        string[] a;
        int b;
        double e;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b != 2) {
            return aiek[DefaultIndex];
        }
        if (double.TryParse(d = NormalizeToken(a[1]), System.Globalization.NumberStyles.Integer, null, out c) && (c >= 0d) && (c <= 4d)) {
            e = c * 0.25;
            // Builds new argument text from the first argument, the text from aijc() and the
            // fraction, and returns whatever ComputePercentile gives for it.
            return ComputePercentile(string.Concat(a[0], aijc(), e.ToString()));
        }
        else {
            return aiek[aiex];
        }
    }
    public string ToRadians(string A_0) {
        double b = default;
        double a;
        if (double.TryParse(NormalizeToken(A_0), System.Globalization.NumberStyles.Any, null, out b)) {
            // Degrees times pi over 180, e.g. 180 gives 3.141592653589793.
            a = 3.141592653589793 * b / 180d;
            return a.ToString();
        }
        else {
            return aiek[aiex];
        }
    }
    public string RandomValue(string A_0) {
        double a;
        // The generator is created on first use and then reused, so later calls continue one
        // sequence instead of reseeding.
        if (aiga == null) {
            aiga = new System.Random();
        }
        a = aiga.NextDouble();
        return a.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
    }
    /// <summary>
    /// With value d, range a[1] and an optional order g, counts range cells strictly above d (or
    /// strictly below when g is 1) and then adds one if any cell equals d. Range 5, 3, 3 with d = 3
    /// gives 1 + 1 = 2, because equal cells add only once.
    /// </summary>
    public string CountInRange(string A_0) {
        int c = default;
        double d = default;
        string e = default;
        double g = default;
        string i = default;
        double l = default;
        bool n = default;
        string o = default;
        string[] t = default;
        int w = default;
        string[] a;
        int b;
        string s;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if ((b == 3) || (b == 2)) {
            c = 0;
            e = NormalizeToken(a[0]);
            // If the value does not parse, the count of 0 is returned rather than an error entry.
            if (!double.TryParse(e, System.Globalization.NumberStyles.Any, null, out d)) {
                return c.ToString();
            }
            else {
                g = 0d;
                if (b == 3) {
                    e = NormalizeToken(a[2]);
                    // A failed parse leaves g at 0, so any order other than exactly 1 counts cells
                    // above the value.
                    double.TryParse(e, System.Globalization.NumberStyles.Integer, null, out g);
                }
                i = a[1];
                l = 0d;
                n = false;
                // Without a colon the range is not expanded, so the result is "0".
                if (i.IndexOf(':') > -1) {
                    t = ExpandCellRange(i);
                    for (w = 0; w < t.Length; w++) {
                        o = t[w];
                        try {
                            e = NormalizeToken(o);
                        } catch (System.Exception r) {
                            // When aigo is set and aijh() has an exception it is rethrown;
                            // otherwise the exception message becomes the function's result.
                            if (aigo && (aijh() != null)) {
                                throw aijh();
                            }
                            s = r.Message;
                            return s;
                        }
                        // Cells that are not numeric are skipped and do not count.
                        if (!double.TryParse(e, System.Globalization.NumberStyles.Any, null, out l)) {
                            continue;
                        }
                        if (g != 1d) {
                            if (l > d) {
                                c++;
                            }
                            else if (l == d) {
                                n = true;
                            }
                        }
                        else {
                            if (l < d) {
                                c++;
                            }
                            else if (l == d) {
                                n = true;
                            }
                        }
                    }
                    if (n) {
                        c++;
                    }
                }
                return c.ToString();
            }
        }
        else {
            return aiek[DefaultIndex];
        }
    }
    /// <summary>
    /// Arguments are periods, payment, present value, optional future value, optional type and
    /// optional guess (default 0.1). Newton's method adjusts the rate l until the payment implied
    /// by l matches the given one.
    /// </summary>
    public string SolveRate(string A_0) {
        double c = default, d = default, e = default, g = default, i = default, l = default;
        int n = default, o = default;
        double @do = default;
        string[] a;
        int b;
        double r, s, t, w, x, y, @as, by, cr;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if ((b == 6) || (b == 5) || (b == 4) || (b == 3)) {
            g = 0d;
            i = 0d;
            l = 0.1;
            n = 0;
            while (n < b) {
                a[n] = NormalizeToken(a[n]);
                n++;
            }
            if (!double.TryParse(a[0], System.Globalization.NumberStyles.Any, null, out c)) {
                return aiek[aiex];
            }
            if (!double.TryParse(a[1], System.Globalization.NumberStyles.Any, null, out d)) {
                return aiek[aiex];
            }
            if (!double.TryParse(a[2], System.Globalization.NumberStyles.Any, null, out e)) {
                return aiek[aiex];
            }
            if (b != 3) {
                if (!double.TryParse(a[3], System.Globalization.NumberStyles.Any, null, out g)) {
                    return aiek[aiex];
                }
            }
            if (b > 4) {
                if (!double.TryParse(a[4], System.Globalization.NumberStyles.Any, null, out i)) {
                    return aiek[aiex];
                }
            }
            if (b > 5) {
                if (!double.TryParse(a[5], System.Globalization.NumberStyles.Any, null, out l)) {
                    return aiek[aiex];
                }
            }
            if (Math.Abs(i) > 0.5) {
                i = 1d;
            }
            else {
                i = 0d;
            }
            o = 0;
            // Runs at most 20 Newton steps and stops once a step is smaller than 1e-7.
            while (o < 20) {
                // Taking the absolute value keeps the power's base non-negative, so a fractional
                // period count does not yield NaN when l falls below -1.
                @as = Math.Abs(l + 1d);
                by = Math.Pow(@as, c);
                cr = Math.Pow(@as, c - 1d);
                // r / s is the payment implied by rate l. t and w are the derivatives of r and s,
                // so y is the derivative of r / s by the quotient rule.
                r = l * (g + e * by);
                s = (1d + l * i) * (1d - by);
                t = g + e * (by + l * c * cr);
                w = (1d + l * i) * -c * cr + (1d - by) * i;
                y = (t * s - r * w) / (s * s);
                // x is the given payment minus the implied one; adding x / y is the Newton step
                // for that difference.
                x = d - r / s;
                @do = x / y;
                l += @do;
                if (Math.Abs(@do) < 1e-07) {
                    break;
                }
                o++;
            }
            // Only reached with o at 20 when no step was small enough; a break on the last pass
            // leaves o at 19 and returns the rate.
            if (o >= 20) {
                return aiek[aiex];
            }
            return l.ToString();
        }
        else {
            return aiek[DefaultIndex];
        }
    }
    /// <summary>
    /// Keeps the last characters of the first argument, with the count taken from the second
    /// argument. The count is increased by one when the text both starts and ends with QuoteText,
    /// and QuoteText is put back in front if the cut removed it.
    /// </summary>
    public string ApplyPrefix(string A_0) {
        string c = default;
        bool d = default;
        string e = default;
        int g = default;
        string[] a;
        int b, i;
        int n = 1;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if ((b == 1) || (b == 2)) {
            int o;
            string s;
            bool t;
            int y;
            c = a[0];
            c = NormalizeToken(c);
            if (c.StartsWith(QuoteText)) {
                t = c.EndsWith(QuoteText);
            }
            else {
                t = false;
            }
            d = t;
            if (b == 2) {
                s = a[1];
            }
            else {
                s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n);
            }
            e = s;
            // If the count text contains the string from RecordTableEnumerator.b with the same
            // arguments, that string is returned without cutting.
            if (e.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n)) > -1) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n);
            }
            e = ExpandFormulas(e);
            // int.Parse throws a FormatException when the expanded count is not an integer.
            o = int.Parse(e);
            if (d) {
                g = o + 1;
            }
            else {
                g = o;
            }
            // A count larger than the text keeps the whole text; e.g. "hello" with 3 starts at
            // index 2 and gives "llo".
            if (c.Length >= g) {
                y = c.Length - g;
            }
            else {
                y = 0;
            }
            i = y;
            c = c.Substring(i);
            if (d && !c.StartsWith(QuoteText)) {
                c = QuoteText + c;
            }
        }
        else {
            return aiek[DefaultIndex];
        }
        return c;
    }
    /// <summary>
    /// With one argument it delegates to ApplyFunction with Math.Round, which rounds halves to
    /// even. With two arguments, empty tokens count as 0.
    /// </summary>
    public string RoundToDigits(string A_0) {
        double c = default, d = default, e = default;
        string g = default, i = default;
        string[] a;
        int b;
        decimal l, n;
        double o;
        a = SplitArguments2(A_0);
        b = a.GetLength(0);
        if (b == 1) {
            return ApplyFunction(A_0, new DoubleFunction(Math.Round)).ToString();
        }
        else if (b == 2) {
            c = 0d;
            d = 0d;
            e = 0d;
            g = NormalizeToken(a[0]);
            i = NormalizeToken(a[1]);
            if (g.Length != 0) {
                if (!double.TryParse(g, System.Globalization.NumberStyles.Any, null, out c)) {
                    return aiek[aiex];
                }
            }
            if (i.Length != 0) {
                if (!double.TryParse(i, System.Globalization.NumberStyles.Any, null, out d)) {
                    return aiek[aiex];
                }
            }
            // Positive digit counts round in decimal, away from zero, so 2.345 with 2 gives 2.35;
            // (int)d drops any fraction of the digit count.
            if (d > 0d) {
                l = new decimal(0);
                n = (decimal)c;
                l = Math.Round(n, (int)d, System.MidpointRounding.AwayFromZero);
                e = decimal.ToDouble(l);
                return e.ToString();
            }
            // Zero or negative digits round to a power of ten, e.g. 1234 with -2 uses o = 100 and
            // gives 12 * 100 = 1200; here halves round to even.
            o = Math.Pow(10d, -d);
            e = Math.Round(c / o) * o;
            return e.ToString();
        }
        else {
            // A wrong argument count here returns aiek[aiex], not aiek[DefaultIndex].
            return aiek[aiex];
        }
    }
    /// <summary>
    /// Moves the value toward zero by just under half a unit before rounding, so the rounding lands
    /// on the truncated value; e.g. 2.7 becomes 2.2000000001 and rounds to 2. Parse failures
    /// silently give 0.
    /// </summary>
    public string RoundHalfUp(string A_0) {
        double a;
        string[] b;
        int c;
        double d;
        b = SplitArguments2(A_0);
        c = b.GetLength(0);
        a = 0d;
        if (c == 1) {
            double.TryParse(NormalizeToken(A_0), System.Globalization.NumberStyles.Any, null, out a);
            a -= 0.4999999999 * Math.Sign(a);
            // The value is formatted with the pattern from RecordTableEnumerator.b and rounded
            // again by RoundToDigits.
            return RoundToDigits(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), a));
        }
        else if (c == 2) {
            d = 0d;
            double.TryParse(NormalizeToken(b[0]), System.Globalization.NumberStyles.Any, null, out a);
            double.TryParse(NormalizeToken(b[1]), System.Globalization.NumberStyles.Any, null, out d);
            // With a digit count the shift is scaled by 10^-d, e.g. half of 0.01 for d = 2.
            a -= 0.4999999999 * Math.Pow(10d, -d) * Math.Sign(a);
            return RoundToDigits(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), a, aijc(), d));
        }
        else {
            return aiek[aiex];
        }
    }
    /// <summary>
    /// Pushes the value away from zero by just under half a unit and then rounds, so any nonzero
    /// fraction rounds away from zero: 2.1 gives 3, -2.1 gives -3, and 2.0 stays 2.
    /// </summary>
    public string RoundDirectional(string A_0) {
        double d = default;
        double a;
        string[] b;
        int c;
        b = SplitArguments2(A_0);
        c = b.GetLength(0);
        if (c == 1) {
            double.TryParse(NormalizeToken(A_0), System.Globalization.NumberStyles.Any, null, out a);
            if (a > 0d) {
                a += 0.4999999999;
            }
            else if (a < 0d) {
                a -= 0.4999999999;
            }
            a = Math.Round(a, 0, System.MidpointRounding.AwayFromZero);
            return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), a);
        }
        else if (c == 2) {
            d = 0d;
            double.TryParse(NormalizeToken(b[0]), System.Globalization.NumberStyles.Any, null, out a);
            double.TryParse(NormalizeToken(b[1]), System.Globalization.NumberStyles.Any, null, out d);
            // Fractional digit counts are raised to the next integer before use.
            d = Math.Ceiling(d);
            if (d >= 0d) {
                if (a > 0d) {
                    a += 0.4999999999 / Math.Pow(10d, d);
                }
                else if (a < 0d) {
                    a -= 0.4999999999 / Math.Pow(10d, d);
                }
                // Math.Round takes only 0 to 15 digits and throws ArgumentOutOfRangeException
                // above that; e.g. 1.231 with 2 becomes 1.236 and then 1.24.
                a = Math.Round(a, (int)d, System.MidpointRounding.AwayFromZero);
            }
            else {
                if (a > 0d) {
                    // Negative digits scale down, shift with the smaller 0.49999, round and scale
                    // back; e.g. 1234 with -2 gives 12.83999, then 13, then 1300.
                    a = a / Math.Pow(10d, -d) + 0.49999;
                }
                else if (a < 0d) {
                    a = a / Math.Pow(10d, -d) - 0.49999;
                }
                a = Math.Round(a, 0, System.MidpointRounding.AwayFromZero) * Math.Pow(10d, -d);
            }
            return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), a);
        }
        else {
            return aiek[aiex];
        }
    }
    public string Square(string A_0) {
        string a;
        double b;
        a = InterpolateSeriesValue(A_0);
        // A result that does not parse leaves b at 0, so the method returns "0".
        if (double.TryParse(a, System.Globalization.NumberStyles.Any, null, out b)) {
            b *= b;
        }
        return b.ToString();
    }
}
