/*
 * Spreadsheet-style worksheet functions, each taking the raw argument text of one call and
 * returning its result as a string. Most split the text with SplitArguments, resolve each piece
 * through ParseToken, and read numbers with double.TryParse under the current culture before
 * handing them to helpers such as IntegrateGaussian, FindRoot, ProductRange or ApplyFunction.
 * Failures also come back as strings: an ErrorMessages entry, "0", or a value from
 * RecordTableEnumerator.b, with the shared IgnoreErrors flag often choosing which. Arguments
 * containing ':' are treated as ranges and go through ExpandRange or ParseArgumentValues.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Rounds the first argument away from zero to a multiple of the second. An unparsable argument
    /// gives "0", not an error.
    /// </summary>
    public string ComputeFloor(string A_0)
    {
        double c, d;
        double e;
        string[] a = SplitArguments(A_0);
        int b = a.GetLength(0);
        if (b != 2)
        {
            return ErrorMessages[ahet];
        }
        e = 0;
        if (!double.TryParse(ParseToken(a[0]), NumberStyles.Any, null, out c))
        {
            return e.ToString();
        }
        if (!double.TryParse(ParseToken(a[1]), NumberStyles.Any, null, out d))
        {
            return e.ToString();
        }
        // A zero value returns 0 before the sign check, so a zero value with any step is not an
        // error.
        if (c == 0)
        {
            return e.ToString();
        }
        // A product of zero or less means opposite signs or a zero step, which the search loops
        // below cannot handle.
        if (c * d <= 0)
        {
            if (!IgnoreErrors)
            {
                return ErrorMessages[DefaultIndex];
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }
        // For c=7, d=3: Floor(2.33)*3 = 6, and the loop adds 3 once because 6 < 7, giving 9. For
        // c=-7, d=-3: Floor(2.33)*-3 = -6, and the other loop steps to -9. The loops also absorb
        // floating-point error in the first estimate.
        e = Math.Floor(c / d) * d;
        if (d > 0)
        {
            while (e < c)
            {
                e += d;
            }
        }
        else
        {
            while (e > c)
            {
                e += d;
            }
        }
        return e.ToString();
    }

    /// <summary>
    /// Accepts only integer codes from 1 to 255 and returns that single character; for example, 65
    /// gives "A".
    /// </summary>
    public string CharFromCode(string A_0)
    {
        int a;

        string c = ParseToken(A_0);

        if (!int.TryParse(c, out a))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }

        if (a <= 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }

        if (a >= 0x100)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }

        char b = (char)a;

        return b.ToString();
    }

    public string ComputeComplement(string A_0)
    {
        double c, d;
        double e;
        string[] a = SplitArguments(A_0);
        int b = a.GetLength(0);
        if (b != 2)
        {
            return ErrorMessages[ahet];
        }
        e = 0;
        for (int g = 0; g < b; ++g)
        {
            a[g] = ParseToken(a[g]);
        }
        if (!double.TryParse(a[0], NumberStyles.Any, null, out c))
        {
            return e.ToString();
        }
        if (!double.TryParse(a[1], NumberStyles.Any, null, out d))
        {
            return e.ToString();
        }
        // A second argument below 1 is rejected before IntegrateGaussian is called.
        if (d < 1)
        {
            if (!IgnoreErrors)
            {
                return ErrorMessages[DefaultIndex];
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        }
        e = 1 - IntegrateGaussian(c, d);
        return e.ToString();
    }

    public string ComputeDistance(string A_0)
    {
        double c, d;
        double e;
        string[] a = SplitArguments(A_0);
        int b = a.GetLength(0);
        if (b != 2)
        {
            return ErrorMessages[ahet];
        }
        e = 0;
        for (int g = 0; g < b; ++g)
        {
            a[g] = ParseToken(a[g]);
        }
        if (!double.TryParse(a[0], NumberStyles.Any, null, out c))
        {
            return e.ToString();
        }
        if (!double.TryParse(a[1], NumberStyles.Any, null, out d))
        {
            return e.ToString();
        }
        e = FindRoot(c, d);
        return e.ToString();
    }

    /// <summary>
    /// Sums (observed - expected)^2 / expected, with the first argument as observed and the second
    /// as expected. For {10,20} against {15,15}, that is 25/15 + 25/15 = 3.33. The result is one
    /// minus IntegrateGaussian(chi, 0.99555).
    /// </summary>
    public string ChiSquareTest(string A_0)
    {
        double chi;
        string[] p;
        p = SplitArguments(A_0);
        int lp = p.GetLength(0);
        if (lp != 2)
        {
            return ErrorMessages[ahet];
        }
        // When IgnoreErrors is set, a first argument that is not a range returns early, before its
        // values are read.
        if (p[0].IndexOf(':') <= -1 && IgnoreErrors)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
        double df = 0.99555;
        double[] a = ParseArgumentValues(p[0]);
        double[] e = ParseArgumentValues(p[1]);
        int k = e.GetLength(0);
        if (k <= 0)
        {
            return ErrorMessages[ahet];
        }
        if (k != a.GetLength(0))
        {
            return ErrorMessages[ahet];
        }
        chi = 0;
        double c;
        for (int i = 0; i < k; ++i)
        {
            c = a[i] - e[i];
            chi += c * c / e[i];
        }
        double prb = 1 - IntegrateGaussian(chi, df);
        return prb.ToString();
    }

    /// <summary>
    /// The first argument is a 1-based index into the arguments after it. For "2,a,b,c", i is 2 and
    /// the token "b" is returned.
    /// </summary>
    public string ChooseArgument(string A_0)
    {
        string a;
        string[] p;
        int i;

        p = SplitArguments(A_0);

        if (p.Length < 2)
        {
            return ErrorMessages[ahet];
        }

        a = ParseToken(p[0]);
        if (!int.TryParse(a, out i))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        if (i <= 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        // i can be at most the count of choice arguments, so p[i] stays inside the array.
        if (i > p.Length - 0x1)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        return ParseToken(p[i]);
    }

    public string ReadColumnIndex(string A_0)
    {
        // Empty or null input falls back to the column index of ahag.
        if (A_0 == null || A_0.Length == 0)
        {
            return ParseColumnIndex(ahag).ToString();
        }

        int c = ParseColumnIndex(A_0);

        return c.ToString();
    }

    public string ComputeRoundedQuotient(string A_0)
    {
        double c, d;
        double e;
        string[] a = SplitArguments(A_0);
        int b = a.GetLength(0);
        if (b != 2)
        {
            return ErrorMessages[DefaultIndex2];
        }
        e = 0;
        if (!double.TryParse(ParseToken(a[0]), NumberStyles.Any, null, out c))
        {
            return ErrorMessages[DefaultIndex];
        }
        if (!double.TryParse(ParseToken(a[1]), NumberStyles.Any, null, out d))
        {
            return ErrorMessages[DefaultIndex];
        }
        // The 0.1 nudge stops a non-negative value such as 4.9999999 from truncating to 4. For
        // inputs 5 and 2, ProductRange gets g=2 and i=5.
        int g = (int)(d + 0.1);
        int i = (int)(c + 0.1);
        if (i < g && IgnoreErrors)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }
        e = ProductRange(g, i);
        return e.ToString();
    }

    /// <summary>
    /// Joins the arguments into one text delimited by ahed. The builder starts with ahed. When a
    /// quoted piece follows, the trailing delimiter is removed and the piece's leading one is
    /// skipped, so neighbouring quoted pieces merge into one.
    /// </summary>
    public string ExtractQuotedText(string A_0)
    {
        string a = "";
        StringBuilder b = new StringBuilder(ahed);
        string[] p;
        if (ContainsToken(A_0))
        {
            p = SplitArguments2(A_0);
        }
        else
        {
            p = SplitArguments(A_0);
        }
        for (int l = 0; l < p.Length; ++l)
        {
            string d = p[l];
            string e = d;
            // Pieces that already begin with the delimiter are used as they are. All other pieces
            // are resolved through ParseToken first.
            if (d.Length == 0 || d[0] != ahed[0])
            {
                e = ParseToken(d);
            }
            // The Length > 1 test keeps the opening delimiter.
            if (b.Length > 1 && b[b.Length - 1] == ahed[0])
            {
                b.Length -= 1;
            }
            if (e.Length > 0 && e[0] == ahed[0])
            {
                b.Append(e.Substring(1));
            }
            else
            {
                b.Append(e);
            }
        }
        if (b[b.Length - 1] != ahed[0])
        {
            b.Append(ahed);
        }
        a = b.ToString();
        string error = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        // If the error text appears anywhere in the result, the whole result is replaced by it.
        if (a.IndexOf(error) > -1)
        {
            a = error;
        }
        if (!IgnoreErrors)
        {
            return a;
        }
        // The builder starts with ahed, so IndexOf is 0 and the length LastIndexOf - 1 takes
        // exactly the characters between the outer delimiters.
        return a.Substring(a.IndexOf(ahed) + 1, a.LastIndexOf(ahed) - 1);
    }

    public string ComputeZScore(string A_0)
    {
        double c, d, e;
        double g;
        string[] a = SplitArguments(A_0);
        int b = a.GetLength(0);
        if (b != 3)
        {
            return ErrorMessages[ahet];
        }
        g = 0;
        for (int i = 0; i < b; ++i)
        {
            a[i] = ParseToken(a[i]);
        }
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
        if (UseStandardNormal())
        {
            // 1 - c + c/2 equals 1 - c/2, so c=0.05 asks for the 0.975 point.
            g = InverseStandardNormal(1 - c + c / 2);
        }
        else
        {
            g = InverseNormal(1 - c + c / 2, 0, 1);
        }
        // Scales by d/sqrt(e). An inverse value of 2 with d=3 and e=9 gives 2.
        g = g * d / Math.Sqrt(e);
        return g.ToString();
    }

    /// <summary>
    /// Pearson correlation of the two equal-length value lists. For x={1,2,3} and y={2,4,6}, the
    /// deviations give r=4, m=8 and n=2, so 4/sqrt(16) = 1.
    /// </summary>
    public string ComputeCorrelation(string A_0)
    {
        double[] x, y;
        double d, z, mx = 0x0, my = 0x0;
        int p;
        string[] q;
        double r = 0x0, m = 0x0, n = 0x0;
        double w;
        q = SplitArguments(A_0);
        if (q.GetLength(0x0) != 0x2)
        {
            return ErrorMessages[ahet];
        }
        x = ParseArgumentValues(q[0]);
        y = ParseArgumentValues(q[1]);
        p = y.GetLength(0x0);
        if (p <= 0)
        {
            return ErrorMessages[ahet];
        }
        if (p != x.GetLength(0x0))
        {
            return ErrorMessages[ahet];
        }
        for (int i = 0; i < p; ++i)
        {
            my += y[i];
            mx += x[i];
        }
        my /= p;
        mx /= p;
        for (int i = 0; i < p; ++i)
        {
            d = y[i] - my;
            z = x[i] - mx;
            r = r + (d * z);
            m = m + (d * d);
            n = n + (z * z);
        }
        w = r / Math.Sqrt(m * n);
        return w.ToString();
    }

    /// <summary>
    /// ApplyFunction receives the argument text together with the Math function as a MathFunction
    /// delegate.
    /// </summary>
    public string ComputeCosine(string A_0)
    {
        return ApplyFunction(A_0, new FormulaEvaluator5.MathFunction(Math.Cos)).ToString();
    }

    public string ComputeHyperbolicCosine(string A_0)
    {
        return ApplyFunction(A_0, new FormulaEvaluator5.MathFunction(Math.Cosh)).ToString();
    }

    /// <summary>
    /// Counts the arguments, or cells inside ranges, whose resolved token is non-empty and parses
    /// as a number. It does not add them. For example, "1,x,3" gives 2.
    /// </summary>
    public string ComputeSumOfValues(string A_0)
    {
        int a = 0x0;
        double v;
        string b;
        string[] p;
        // NormalizeName may rewrite A_0 through its ref parameter before the split.
        NormalizeName(ref A_0);
        p = SplitArguments(A_0);
        for (int i = 0; i < p.Length; ++i)
        {
            string e = p[i];
            if (e.IndexOf(':') > -1)
            {
                string[] s = ExpandRange(e);
                for (int t = 0; t < s.Length; ++t)
                {
                    try
                    {
                        b = ParseToken(s[t]);
                    }
                    catch (Exception excep)
                    {
                        // With rethrowErrors set, the error from LastError2 is thrown when there
                        // is one. Otherwise the exception message becomes the function's result
                        // and counting stops.
                        if (rethrowErrors && LastError2() != null) throw LastError2();
                        return excep.Message;
                    }
                    if (b.Length > 0 && double.TryParse(b, NumberStyles.Any, null, out v))
                    {
                        ++a;
                    }
                }
            }
            else
            {
                try
                {
                    b = ParseToken(e);
                }
                catch (Exception excep)
                {
                    if (rethrowErrors && LastError2() != null) throw LastError2();
                    return excep.Message;
                }
                if (b.Length > 0 && double.TryParse(b, NumberStyles.Any, null, out v))
                {
                    ++a;
                }
            }
        }
        return a.ToString();
    }
}
