/*
 * Implements spreadsheet-style worksheet functions on a partial formula evaluator. Each public
 * method takes raw argument text, splits it with SplitTokens, ExpandRangeCells or
 * ParseNumericValues, and resolves operands through EvaluateOperand. It returns its result as a
 * string, with most errors returned as entries of the shared aidp table. When aift is set and
 * GetPendingException returns an exception, the catch blocks rethrow it; otherwise they return the
 * caught exception's message as the result. ExpandBracketedReferences counts its nesting depth in
 * aida, which goes up on entry and down in its finally block.
 */
using System;

internal partial class FormulaEvaluator4 : IDisposable {

    /// <summary>
    /// Takes sample successes, sample size, population successes and population size, in that
    /// order. The result is Combinations(k, j) times Combinations(l - k, i - j), divided by
    /// Combinations(l, i). For example, inputs 1, 2, 3, 5 give Combinations(1,3) *
    /// Combinations(1,2) / Combinations(2,5).
    /// </summary>
    public string HypergeometricProbability(string A_0) {
        double a;
        double b;
        double c;
        double d;
        double e = 0d;
        string[] f = SplitTokens(A_0);
        int g = f.GetLength(0);
        // Any argument count other than four returns the aidp[ResultIndex] error text.
        if (g != 4) {
            return aidp[ResultIndex];
        }
        a = 0d;
        b = 0d;
        c = 0d;
        d = 0d;
        e = 0d;
        int aj = 0;
        while (aj < g) {
            f[aj] = EvaluateOperand(f[aj]);
            aj++;
        }
        // NumberStyles.Integer rejects decimal text such as "2.5", so such an argument yields "0"
        // instead of an error entry.
        if (!double.TryParse(f[0], System.Globalization.NumberStyles.Integer, null, out c)) {
            return e.ToString();
        }
        if (!double.TryParse(f[1], System.Globalization.NumberStyles.Integer, null, out b)) {
            return e.ToString();
        }
        if (!double.TryParse(f[2], System.Globalization.NumberStyles.Integer, null, out d)) {
            return e.ToString();
        }
        if (!double.TryParse(f[3], System.Globalization.NumberStyles.Integer, null, out a)) {
            return e.ToString();
        }
        int k = (int)c;
        int l = (int)b;
        int j = (int)d;
        int i = (int)a;
        // Taken together, these checks require k ≥ 0, j ≥ 0, k ≤ l, j ≤ i, k ≤ j and l ≤ i.
        // Failing any of them returns aidp[aieh].
        if (k < 0) {
            return aidp[aieh];
        }
        if (l < k) {
            return aidp[aieh];
        }
        if (j < 0) {
            return aidp[aieh];
        }
        if (i < j) {
            return aidp[aieh];
        }
        if (k > j) {
            return aidp[aieh];
        }
        if (l > i) {
            return aidp[aieh];
        }
        e = Combinations(k, j) * Combinations(l - k, i - j) / Combinations(l, i);
        return e.ToString();
    }

    /// <summary>
    /// Acts as a conditional. A first part that equals trueText or a nonzero number returns the
    /// evaluated second part. A first part that is aidm, empty or zero returns the evaluated third
    /// part, or aidm when only two parts exist.
    /// </summary>
    public string ResolveSheetReference(string A_0) {
        string[] d;
        string b = "";
        // Non-empty text with neither the argument separator nor a colon holds a single argument,
        // so it is rejected.
        if (A_0.Length > 0 && A_0.IndexOfAny(new char[] { GetArgumentSeparator(), ':' }) == -1) {
            return aidp[aifi];
        }
        d = ExpandRangeCells(A_0);
        if (d.GetLength(0) < 2) {
            return aidp[aifi];
        }
        try {
            double c = 0;
            b = EvaluateOperand(d[0]);
            if (b == trueText || (double.TryParse(b, System.Globalization.NumberStyles.Any, null, out c) && c != 0)) {
                b = EvaluateOperand(d[1]);
                return b;
            }
            if (b == aidm || b.Length == 0 || (double.TryParse(b, System.Globalization.NumberStyles.Any, null, out c) && c == 0)) {
                string e;
                if (d.GetLength(0) == 3) {
                    e = EvaluateOperand(d[2]);
                }
                else {
                    e = aidm;
                }
                b = e;
                return b;
            }
            // A condition wrapped in aigl delimiters is unwrapped and compared with each aidp
            // entry, so a quoted error text is passed through unchanged. Anything else yields "".
            if (d[0].Contains(aigl)) {
                int f = d[0].IndexOf(aigl) + 1;
                int g = d[0].LastIndexOf(aigl) - 1;
                string h = d[0].Substring(f, g - f + 1);
                string[] i = aidp;
                int j = 0;
                while (j < i.Length) {
                    string k = i[j];
                    if (h.Equals(k)) {
                        return k;
                    }
                    j++;
                }
            }
            b = "";
            return b;
        }
        catch (Exception m) {
            if (aift && GetPendingException() != null) {
                throw GetPendingException();
            }
            return m.Message;
        }
    }

    /// <summary>
    /// Returns one cell of a two-corner range, chosen by an optional 1-based row and column that
    /// both default to 1. The corners are separated by a space once aigl is removed from the range
    /// text.
    /// </summary>
    public string OffsetReference(string A_0) {
        string[] c = SplitTokens(A_0);
        int d = c.GetLength(0);
        int e = 3;
        int f;
        int g;
        double h;
        if (d > e || d == 0) {
            return aidp[ResultIndex];
        }
        string i = c[0];
        i = i.Replace(aigl, "");
        int n = i.IndexOf(" ");
        if (n == -1) {
            return aidp[aiec];
        }
        if (A_0.IndexOf("") > -1) {
            return "";
        }
        if (A_0.IndexOf(":") > -1) {
            return "";
        }
        string j = UnescapeBangs(i);
        // An unparsable row or column becomes -1, which makes the method return "" below.
        if (d == 1) {
            g = 1;
        }
        else if (double.TryParse(EvaluateOperand(c[1]), System.Globalization.NumberStyles.Integer, null, out h)) {
            g = (int)h;
        }
        else {
            g = -1;
        }
        if (d <= 2) {
            f = 1;
        }
        else if (double.TryParse(EvaluateOperand(c[2]), System.Globalization.NumberStyles.Integer, null, out h)) {
            f = (int)h;
        }
        else {
            f = -1;
        }
        if (g == -1 || f == -1) {
            return "";
        }
        int o = RowNumber(i.Substring(0, n));
        int p = RowNumber(i.Substring(n + 1));
        int q = ColumnNumber(i.Substring(0, n));
        int r = ColumnNumber(i.Substring(n + 1));
        // Positions beyond the range height or width return "". If the corners give rows 2 and 5
        // and columns 2 and 4, row 3 maps to 2+3-1 = 4 and column 2 maps to 2+2-1 = 3.
        if (g > p - o + 1) {
            return "";
        }
        if (f > r - q + 1) {
            return "";
        }
        g = RowNumber(i.Substring(0, n)) + g - 1;
        f = ColumnNumber(i.Substring(0, n)) + f - 1;
        return EvaluateOperand(string.Format("{0}{1}:{2}{3} {4}:{5}{6}", Margins2.ToColumnName(f), g, j));
    }

    public string NormalizeAddress(string A_0) {
        if (A_0[A_0.Length - 1] == '\u0092') {
            A_0 = EvaluateOperand(A_0);
        }
        string[] f = SplitTokens(A_0);
        if (f.Length == 0 || f.Length > 2) {
            throw new ArgumentException("");
        }
        // The text is uppercased and its sheet names are replaced. Any sheet prefix is removed and
        // kept in b, so it can be put back on resolved references.
        f[0] = f[0].ToUpper();
        ReplaceSheetNames(ref f[0]);
        string b = GetSheetPrefix(f[0].Replace(aigl, ""));
        if (!string.IsNullOrEmpty(b)) {
            f[0] = f[0].Replace(b, "");
        }
        // A second argument equal to aidm means the first argument is in R1C1 form. "R3C2" splits
        // on 'R' and 'C' into ["3","2"] and is rebuilt as ToColumnName(2) + "3". More than two
        // colon-separated parts return "". If the text was wrapped in aigl, g records this so the
        // wrapping can be restored.
        if (f.Length == 2 && f[1] == aidm) {
            bool g = f[0].StartsWith(aigl) && f[0].EndsWith(aigl);
            string[] h = f[0].ToUpper().Replace(aigl, "").Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            string[] j = h[0].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
            if (h.Length > 2) {
                return "";
            }
            f[0] = Margins2.ToColumnName(Convert.ToInt32(j[1])) + j[0];
            if (h.Length == 2) {
                string i = GetSheetPrefix(h[1]);
                if (!string.IsNullOrEmpty(i)) {
                    h[1] = h[1].Replace(i, "");
                }
                j = h[1].Split(new char[] { 'R', 'C' }, StringSplitOptions.RemoveEmptyEntries);
                f[0] = f[0] + "" + Margins2.ToColumnName(Convert.ToInt32(j[1])) + j[0];
            }
            if (g) {
                f[0] = aigl + f[0] + aigl;
            }
        }
        string e;
        string k;
        // Text wrapped in aigl is taken literally with the prefix added. Text that is not a valid
        // range goes on to the name lookup below.
        if (f[0].StartsWith(aigl)) {
            e = b + f[0].Replace(aigl, "");
        }
        else if (!IsValidRangeReference(f[0])) {
            e = f[0];
        }
        else {
            e = EvaluateOperand(b + f[0]);
            // The evaluated reference is looked up in the named ranges first and then through
            // TryResolveName. The prefix b is added back unless the resolved text starts with "!".
            if (GetNamedRanges().Contains(e.ToUpper())) {
                e = Convert.ToString(GetNamedRanges()[e.ToUpper()]);
                e = e.ToUpper();
                e = e.Replace("", "");
                ReplaceSheetNames(ref e);
                if (!e.StartsWith("!")) {
                    e = b + e;
                }
            }
            else if (TryResolveName(e.ToUpper(), out k)) {
                e = Convert.ToString(k);
                e = e.ToUpper();
                e = e.Replace("", "");
                ReplaceSheetNames(ref e);
                if (!e.StartsWith("!")) {
                    e = b + e;
                }
            }
            else if (!IsValidRangeReference(e)) {
                return e;
            }
            else {
                return EvaluateOperand(e);
            }
        }
        // Text that is still not a range must resolve as a name, or the method returns "".
        if (!IsValidRangeReference(e)) {
            if (GetNamedRanges().Contains(e.ToUpper())) {
                e = Convert.ToString(GetNamedRanges()[e.ToUpper()]);
                if (!e.StartsWith("!")) {
                    e = b + e;
                }
            }
            else if (TryResolveName(e.ToUpper(), out k)) {
                e = Convert.ToString(k);
                if (!e.StartsWith("!")) {
                    e = b + e;
                }
            }
            else {
                return "";
            }
        }
        if (!e.Contains("")) {
            return EvaluateOperand(e);
        }
        return e;
    }

    /// <summary>
    /// Result is sign times Math.Floor(c + |a|), where c is 1 for negatives and 0 otherwise. So 2.7
    /// gives "2" and -2.3 gives floor(3.3) = 3, formatted as "-3". Unparsable input returns "".
    /// </summary>
    public string RoundToMultiple(string A_0) {
        double a;
        double b;
        A_0 = EvaluateOperand(A_0);
        if (double.TryParse(A_0, System.Globalization.NumberStyles.Any, null, out a)) {
            int c;
            int d;
            if (a < 0) {
                d = -1;
            }
            else {
                d = 1;
            }
            b = d;
            if (a < 0) {
                c = 1;
            }
            else {
                c = 0;
            }
            b *= Math.Floor(c + Math.Abs(a));
            return b.ToString("##0");
        }
        return "";
    }

    /// <summary>
    /// Least-squares intercept: the first argument holds the y values and the second the x values.
    /// Both lists need the same non-zero count. The intercept is mean(y) minus slope times mean(x),
    /// where the slope is Σ(dx·dy)/Σ(dx²). For x = 1,2,3 and y = 2,4,6, the slope is 4/2 = 2 and
    /// the intercept is 4 - 2·2 = 0.
    /// </summary>
    public string CalculateLinearIntercept(string A_0) {
        string[] f = SplitTokens(A_0);
        int g = f.GetLength(0);
        if (g != 2) {
            return aidp[ResultIndex];
        }
        double[] s = ParseNumericValues(f[0]);
        double[] t = ParseNumericValues(f[1]);
        int u = t.GetLength(0);
        double h = 0d;
        double i = 0d;
        if (u <= 0) {
            return aidp[ResultIndex];
        }
        if (u != s.GetLength(0)) {
            return aidp[ResultIndex];
        }
        h = 0d;
        i = 0d;
        int q;
        for (q = 0; q < u; q++) {
            h += t[q];
            i += s[q];
        }
        h /= u;
        i /= u;
        double m = 0d;
        double n = 0d;
        for (q = 0; q < u; q++) {
            double c = t[q] - h;
            m += c * (s[q] - i);
            n += c * c;
        }
        double r = i - m / n * h;
        return r.ToString();
    }

    /// <summary>
    /// Repeatedly finds an opening delimiter and the next aifu after it. It expands and normalizes
    /// that segment, including the closer, and splices the segment back into the text. The position
    /// is searched again after each splice, because the text length changes.
    /// </summary>
    internal string ExpandBracketedReferences(string A_0) {
        try {
            if (IsSimpleExpression(A_0)) {
                string p = A_0;
                return p;
            }
            aida++;
            int l = LocateOpenDelimiter(A_0);
            int m;
            while (l > 0) {
                m = A_0.Substring(l).IndexOf(aifu);
                // An opening delimiter with no aifu after it returns the aidp[aicd] error text.
                if (m == -1) {
                    string n = aidp[aicd];
                    return n;
                }
                string k = A_0.Substring(l, m + 1);
                k = ExpandFormula(k);
                NormalizeToken(ref k);
                A_0 = A_0.Substring(0, l) + k + A_0.Substring(l + m + 1);
                l = LocateOpenDelimiter(A_0);
            }
            return A_0;
        }
        catch (Exception j) {
            if (aift && GetPendingException() != null) {
                throw GetPendingException();
            }
            return j.Message;
        }
        finally {
            aida--;
        }
    }
}
