/*
 * Turns formula operands, cell references and argument lists into text or numbers for a formula
 * engine, and converts dates into serial numbers. EvaluateOperand is the main dispatcher. It sends
 * literals back unchanged, sends expressions through ParseFormula and ExpandFormula, and resolves
 * plain references with EvaluateReference. Cell results are cached under string keys through
 * GetCellCache, and EvaluateCellText fills that cache for the cell named by aico. GetContext picks
 * which SheetContext supplies the engine prefixes that ResolveCellText and ResolveCellInteger
 * prepend or parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator4 : IDisposable
{

    /// <summary>
    /// Evaluates each comma-level token and returns the values as doubles, expanding any token with
    /// ':' into its cells first. Empty results are skipped. Text equal to trueText after
    /// upper-casing becomes 1, and other unparsable text becomes 0 because TryParse leaves 0 on
    /// failure. For example "TRUE", "abc" and "" give { 1, 0 } if trueText is "TRUE".
    /// </summary>
    private double[] ParseNumericArguments(string A_0)
    {
        string b = "";
        ArrayList arrayList = new ArrayList();
        NormalizeArguments(ref A_0);
        string[] tokens = this.SplitTokens(A_0);
        foreach (string text2 in tokens)
        {
            // Any colon marks a range, so each expanded cell contributes its own value instead of
            // the range text.
            if (text2.IndexOf(':') > -1)
            {
                string[] array2 = this.ExpandRangeCells(text2);
                foreach (string text6 in array2)
                {
                    // Evaluation errors are swallowed here, so a failing cell never aborts the
                    // whole argument list.
                    try
                    {
                        b = this.EvaluateOperand(text6);
                    }
                    catch
                    {
                    }
                    if (b.Length <= 0)
                    {
                        continue;
                    }
                    double num3 = 0.0;
                    if (b.ToUpper() == this.trueText)
                    {
                        num3 = 1.0;
                    }
                    else
                    {
                        double.TryParse(b, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, (IFormatProvider)null, out num3);
                    }
                    arrayList.Add(num3);
                }
            }
            else
            {
                try
                {
                    b = this.EvaluateOperand(text2);
                }
                catch { }
                if (b.Length <= 0)
                {
                    continue;
                }
                double num4 = 0.0;
                if (b.ToUpper() == this.trueText)
                {
                    num4 = 1.0;
                }
                else
                {
                    double.TryParse(b, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, (IFormatProvider)null, out num4);
                }
                arrayList.Add(num4);
            }
        }
        return (double[])arrayList.ToArray(typeof(double));
    }

    /// <summary>
    /// Builds the cache key from the column name and the row number and returns the cached value
    /// after FormatText. A cell that is not in the cache yields an empty string, not an error.
    /// </summary>
    public string ResolveCellText(IFormulaEngine A_0, int A_1, int A_2)
    {
        SheetContext context = GetContext(A_0);
        string key = Margins2.ToColumnName(A_2) + A_1.ToString();
        // When the context has a sheet lookup, keys carry the engine's prefix, so the same cell in
        // different engines gets distinct cache entries.
        if (context.sheetLookup != null)
        {
            string prefix = context.enginePrefixes[A_0] as string;
            key = prefix + key;
        }
        if (!this.GetCellCache().ContainsKey(key))
        {
            return "";
        }
        CalculatedCell cell = this.GetCellCache()[key] as CalculatedCell;
        string text = cell.GetValue();
        this.FormatText(ref text);
        return text;
    }

    /// <summary>
    /// Lets a subscriber on aihe rewrite the text in place; without a subscriber the text is left
    /// untouched.
    /// </summary>
    internal void FormatText(ref string A_0)
    {
        if (this.aihe != null)
        {
            TextEventArgs args = new TextEventArgs(A_0);
            this.aihe.Invoke(this, args);
            A_0 = args.GetText();
        }
    }

    /// <summary>
    /// Counts days from aidb with that date as serial 1. Years below 1900 are treated as offsets,
    /// so 95 becomes 1995. DateTime throws for an invalid day or month.
    /// </summary>
    private int DateToSerial(int A_0, int A_1, int A_2)
    {
        if (A_0 < 1900)
        {
            A_0 += 1900;
        }
        int val = 1;
        TimeSpan timeSpan = new DateTime(A_0, A_1, A_2, 0, 0, 0) - this.aidb;
        int num = val + timeSpan.Days;
        // With LeapBug1900Enabled, every serial above 59 moves up by one, so a date 59 days after
        // aidb gives 61 instead of 60.
        if (LeapBug1900Enabled && num > 59)
        {
            num++;
        }
        return num;
    }

    /// <summary>
    /// Same scheme as DateToSerial but keeps the time of day as a fraction, because it starts from
    /// the OLE Automation date minus aidc.
    /// </summary>
    private double DateTimeToSerial(DateTime A_0)
    {
        double num = 1.0 + A_0.ToOADate() - this.aidc;
        if (LeapBug1900Enabled)
        {
            if (num > 59.0)
            {
                num += 1.0;
            }
        }
        return num;
    }

    /// <summary>
    /// With a nonzero contextDepth, each engine gets its own lazily created context, keyed by the
    /// integer that aiey stores for it. The engine must already have an entry in aiey, because the
    /// result is unboxed to int. Otherwise all callers share the single aidd context.
    /// </summary>
    internal static SheetContext GetContext(IFormulaEngine A_0)
    {
        if (contextDepth != 0)
        {
            if (aify == null)
            {
                aify = new Hashtable();
            }
            int key = (int)aiey[A_0];
            if (aify[key] == null)
            {
                aify.Add(key, new SheetContext());
            }
            return aify[key] as SheetContext;
        }
        if (aidd == null)
        {
            aidd = new SheetContext();
        }
        return aidd;
    }

    /// <summary>
    /// Returns the engine prefix as a number once '$' signs are removed, for example "$12" gives
    /// 12, with fractions truncated. It returns -1 when there is no sheet lookup or the prefix is
    /// not numeric.
    /// </summary>
    public int ResolveCellInteger(IFormulaEngine A_0)
    {
        SheetContext context = GetContext(A_0);
        if (context.sheetLookup == null)
        {
            return -1;
        }
        string text = context.enginePrefixes[A_0] as string;
        text = text.Replace("$", "");
        if (double.TryParse(text, NumberStyles.Any, (IFormatProvider)null, out double num))
        {
            return (int)num;
        }
        return -1;
    }

    /// <summary>
    /// Extracts a leading "!name!" segment, for example "!Sheet2!A1" gives "!Sheet2!". A closing
    /// '!' is always appended, so "!abc" gives "!abc!". Input of two characters or fewer, or input
    /// not starting with '!', gives "".
    /// </summary>
    private string UnescapeBangs(string A_0)
    {
        string text = "";
        if (A_0.Length > 2 && A_0[0] == '!')
        {
            text = "!";
            for (int i = 1; i < A_0.Length && A_0[i] != '!'; i++)
            {
                text += A_0[i];
            }
            text += "!";
        }
        return text;
    }

    /// <summary>
    /// Splits on ArgumentSeparator except inside spans opened and closed by aigl[0], so quoted
    /// separators stay inside their argument. The final piece is always added, so "" gives one
    /// empty string, and with ',' as separator "a,b," gives "a", "b", "".
    /// </summary>
    public string[] SplitTopLevelArguments(string A_0)
    {
        List<string> list = new List<string>();
        int startIndex = 0;
        bool flag = false;
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_0[i] == this.aigl[0])
            {
                flag = !flag;
            }
            else if (!flag && A_0[i] == ArgumentSeparator())
            {
                list.Add(A_0.Substring(startIndex, i - startIndex));
                startIndex = i + 1;
            }
        }
        list.Add(A_0.Substring(startIndex));
        string[] array = new string[list.Count];
        list.CopyTo(array);
        return array;
    }

    /// <summary>
    /// Produces the display text for the current cell aico. A raw value that starts with
    /// FormulaCharacter and has no cached cell is parsed, resolved, stamped with aick and cached,
    /// and a dependency table is ensured for aico.
    /// </summary>
    private string EvaluateCellText(int A_0, int A_1, IFormulaEngine A_2)
    {
        string text;
        CalculatedCell cell = this.GetCellCache()[this.aico] as CalculatedCell;
        object value = A_2.GetCaculateValue(A_0, A_1);
        if (value != null)
        {
            text = value.ToString();
        }
        else
        {
            text = "";
        }
        if (text.Length > 0 && text[0] == FormulaEngine.FormulaCharacter && cell == null)
        {
            cell = new CalculatedCell();
            cell.SetFormula(value.ToString());
            if (!this.GetDependencies().ContainsKey(this.aico))
            {
                this.GetDependencies().Add(this.aico, new Hashtable());
            }
            bool parsed = true;
            try
            {
                cell.SetValue(this.ParseWithPrefixFlag(value.ToString()));
            }
            catch (Exception ex)
            {
                // With ignoreErrors the exception message becomes the returned text and nothing is
                // cached. Otherwise the message is stored as the cell's result, so later reads
                // return it.
                if (this.ignoreErrors)
                {
                    text = ex.Message;
                    cell = null;
                }
                else
                {
                    cell.SetResult(ex.Message);
                }
                parsed = false;
            }
            if (parsed)
            {
                cell.SetResult(this.ResolveReference(cell.GetFormula()));
            }
            if (cell != null)
            {
                cell.CalculationId = this.aick;
                this.GetCellCache().Add(this.aico, cell);
            }
        }
        if (cell != null)
        {
            // With ignoreErrors the formula is resolved again on every call. Otherwise the cached
            // result is reused.
            if (this.ignoreErrors)
            {
                text = this.ResolveReference(cell.GetFormula());
                cell.SetResult(text);
                cell.CalculationId = this.aick;
            }
            else
            {
                text = cell.GetResult() ?? "";
            }
        }
        if (text == null)
        {
            text = "";
        }
        double num;
        // A trailing "e" marks a percentage, so "12e" becomes 0.12.
        if (text.EndsWith("e") && double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Any, (IFormatProvider)null, out num))
        {
            text = (num / 100.0).ToString();
        }
        return text;
    }

    /// <summary>
    /// Classifies the operand by its leading characters and evaluates it. The order of checks
    /// matters, because quoted literals, prefixed formulas and numbers must be caught before the
    /// general expression and reference paths.
    /// </summary>
    public virtual string EvaluateOperand(string A_0)
    {
        double num = 0.0;
        string text = "";
        ArrayList arrayList = null;
        if (this.IsEmptyOperand(A_0))
        {
            return "";
        }
        if (A_0[0] == this.aigl[0])
        {
            return A_0;
        }
        if (A_0[0] == 146 || A_0[0] == 'q')
        {
            A_0 = A_0.Replace('{', '(');
            A_0 = A_0.Replace('}', ')');
            return this.ExpandFormula(A_0);
        }
        // For an "at" prefix, the operand after its first character is expanded. If that expansion
        // is numeric it is negated, so a remainder expanding to "5" returns "-5".
        if (A_0.Length > 1 && A_0.Substring(0, 2) == "at")
        {
            A_0 = A_0.Replace('{', '(');
            A_0 = A_0.Replace('}', ')');
            string string_ = A_0.Substring(1);
            string_ = this.ExpandFormula(string_);
            double num2 = 0.0;
            if (double.TryParse(string_, out num2))
            {
                num2 = -num2;
                return num2.ToString();
            }
            return this.ExpandFormula(A_0);
        }
        if (A_0.StartsWith(markerPrefix))
        {
            A_0 = emptyMarker + A_0.Substring(3);
        }
        else if (A_0.StartsWith("at"))
        {
            A_0 = "at" + A_0.Substring(2);
        }
        A_0 = A_0.Replace('u', '-');
        // Numeric literals may start with a digit, the decimal separator, '-' or an 'n' that is
        // dropped. PreserveNumberText decides whether the original spelling or the normalized
        // number is returned.
        if (!char.IsUpper(A_0[0]) && (char.IsDigit(A_0[0]) || A_0[0] == DecimalSeparator() || A_0[0] == '-' || A_0[0] == 'n'))
        {
            if (A_0[0] == 'n')
            {
                A_0 = A_0.Substring(1);
            }
            if (double.TryParse(A_0, NumberStyles.Float | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, (IFormatProvider)null, out num))
            {
                if (PreserveNumberText())
                {
                    return A_0;
                }
                return num.ToString();
            }
            if (A_0.StartsWith(this.trueText) || A_0.StartsWith(this.aidm))
            {
                return A_0;
            }
        }
        // Anything that contains an operator or does not start with an uppercase letter is parsed
        // as an expression, unless it starts with '!'.
        if (A_0.IndexOfAny(new char[] { '+', '-', '/', '*', ')', ')', '{' }) != -1 || !char.IsUpper(A_0[0]))
        {
            if (A_0[0] != '!')
            {
                A_0 = A_0.Replace('{', '(');
                A_0 = A_0.Replace('}', ')');
                A_0 = this.ParseFormula(A_0);
                if (A_0.EndsWith("e") && double.TryParse(A_0.Substring(0, A_0.Length - 1), NumberStyles.Any, (IFormatProvider)null, out num))
                {
                    A_0 = (num / 100.0).ToString();
                }
                if (A_0 == emptyMarker)
                {
                    return "";
                }
                return this.ExpandFormula(A_0);
            }
        }
        // An operand equal to the current cell is a self-reference. It is removed from the
        // reference lists and dependencies before the exception, so no stale links remain.
        if (A_0 == this.aico)
        {
            arrayList = (ArrayList)this.GetReferenceLists()[A_0];
            if (arrayList != null && arrayList.IndexOf(A_0) > -1)
            {
                arrayList.Remove(A_0);
            }
            this.RemoveDependencies(this.aico);
            throw new ArgumentException(this.aidp[this.ArgumentErrorCode] + A_0);
        }
        text = this.EvaluateReference(A_0);
        // Boolean words are neither normalized as numbers nor registered as references. Other
        // references have aigl stripped before the numeric test and are recorded with
        // RegisterReference.
        if (A_0 != this.trueText && A_0 != this.aidm)
        {
            if (!PreserveNumberText() && text.Length > 0 && double.TryParse(text.Replace(this.aigl, ""), NumberStyles.Any, (IFormatProvider)null, out num))
            {
                text = num.ToString();
            }
            this.RegisterReference(A_0);
        }
        return text;
    }
}
