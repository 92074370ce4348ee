/*
 * Converts stack operands and reference text for a formula evaluator, computes a Pearson
 * correlation, and drives recalculation of single cells, ranges and their dependents.
 * CalculateFormula and SetCellValue temporarily point the shared formulaEngine field at the target
 * sheet's engine taken from sheetRegistry.ahqh. They then either rerun a known formula through
 * RecalculateReference or write the resolved value with SetCaculateValue, and finally restore the
 * previous engine. RecalculateDependents walks GetDependencyMap recursively, using recursionDepth
 * and visitedNames so each dependent recurses once per outermost call. CalculationActive is saved
 * and restored around every engine write.
 */
using System;
using System.Collections;
using System.Globalization;

using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Pearson correlation over the first A_2 elements: the covariance sum divided by the square
    /// root of the product of both squared-deviation sums. Example: {1,2,3} and {2,4,6} have means
    /// 2 and 4, giving num5=4, num6=2, num7=8 and 4/sqrt(16)=1. A constant array makes the
    /// denominator zero, and the result is then NaN.
    /// </summary>
    private double ComputeCorrelation(double[] A_0, double[] A_1, int A_2)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        double num4 = 0.0;
        for (int i = 0; i < A_2; i++)
        {
            num4 += A_0[i];
            num3 += A_1[i];
        }
        num4 /= A_2;
        num3 /= A_2;
        double num5 = 0.0;
        double num6 = 0.0;
        double num7 = 0.0;
        for (int j = 0; j < A_2; j++)
        {
            double num8 = A_0[j] - num4;
            double num9 = A_1[j] - num3;
            num5 += num8 * num9;
            num6 += num8 * num8;
            num7 += num9 * num9;
        }
        return num5 / Math.Sqrt(num6 * num7);
    }

    /// <summary>
    /// Each pass finds closeDelimiter, then the next OpenBracket, and replaces both together with
    /// the text between them by the value NameToKey holds for that lowercased, trimmed text. Any
    /// unmatched delimiter or unknown name makes the whole result "".
    /// </summary>
    public string ResolveBracketNames(string A_0)
    {
        int num = A_0.IndexOf(this.closeDelimiter);
        while (num > -1)
        {
            int num3 = A_0.IndexOf(this.OpenBracket, num);
            if (num3 <= -1)
            {
                return "";
            }
            string text = A_0.Substring(num + 1, num3 - num - 1).ToLower().Trim();
            object value = this.NameToKey[text];
            text = value == null ? null : value.ToString();
            if (text == null)
            {
                return "";
            }
            string str2 = "";
            if (num3 < A_0.Length - 1)
            {
                str2 = A_0.Substring(num3 + 1);
            }
            // A delimiter at index 0 has nothing before it to keep.
            if (num <= 0)
            {
                A_0 = text + str2;
            }
            else
            {
                A_0 = A_0.Substring(0, num) + text + str2;
            }
            // Searching again from the start means a substituted key that contains closeDelimiter
            // is itself processed on the next pass.
            num = A_0.IndexOf(this.closeDelimiter);
        }
        return A_0;
    }

    /// <summary>
    /// Pops one operand and maps it to a number. Quote marks are stripped first; empty text gives
    /// 0, trueText gives 1 and falseText gives 0. Text accepted by double.TryParse in the current
    /// culture is returned as parsed. Otherwise, when preferNumeric is set, a date becomes its
    /// DateToNumber value and anything else gives 0.
    /// </summary>
    private double EvaluateToNumber(Stack A_0)
    {
        object obj = A_0.Pop();
        if (obj != null)
        {
            string text = obj.ToString().Replace(this.quoteMark, "");
            // Text that starts with the string RecordTableEnumerator.b returns here also counts as
            // zero.
            if (text.StartsWith(RecordTableEnumerator.b("", 11)) || text.Length == 0)
            {
                return 0.0;
            }
            if (text == this.trueText)
            {
                return 1.0;
            }
            if (text == this.falseText)
            {
                return 0.0;
            }
            double result;
            if (double.TryParse(text, NumberStyles.Any, null, out result))
            {
                return result;
            }
            if (this.preferNumeric)
            {
                DateTime dateTime;
                if (!this.TryParseDate(obj, out dateTime))
                {
                    return 0.0;
                }
                return this.DateToNumber(dateTime);
            }
        }
        // Reached for a null operand, or for unparsed text when preferNumeric is off. Example:
        // "abc" gives NaN, unless AutoCalculate is on, in which case it gives 0.
        if (this.autoCalculate)
        {
            return 0.0;
        }
        if (obj == null)
        {
            return 0.0;
        }
        if (obj.ToString().Length <= 0)
        {
            return 0.0;
        }
        return double.NaN;
    }

    /// <summary>
    /// When true, EvaluateToNumber turns unparsable operands into 0 instead of NaN.
    /// </summary>
    public bool AutoCalculate
    {
        get
        {
            return this.autoCalculate;
        }
        set
        {
            this.autoCalculate = value;
        }
    }

    /// <summary>
    /// A null operand becomes empty text. With preferNumeric set, a date operand comes back as its
    /// numeric value formatted in the current culture; otherwise the quotes are removed.
    /// </summary>
    private string PopAsText(Stack A_0)
    {
        object obj = A_0.Pop();
        if (obj == null)
        {
            obj = "";
        }
        DateTime dateTime;
        if (!this.preferNumeric || !this.TryParseDate(obj, out dateTime))
        {
            return Unquote(obj.ToString());
        }
        double num = this.DateToNumber(dateTime);
        return num.ToString();
    }

    /// <summary>
    /// A_1 is a cursor into A_0 that is advanced past every consumed character, and A_2 is a prefix
    /// that is prepended and then cleared. The method reads uppercase letters and then digits, for
    /// example "B12".
    /// </summary>
    private string ReadToken(ref string A_0, ref int A_1, ref string A_2)
    {
        string text = "";
        while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
        {
            text = text + A_0[A_1];
            A_1++;
        }
        while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
        {
            text = text + A_0[A_1];
            A_1++;
        }
        // Only when isCaseSensitive is set and a ':' follows does the second half of a range get
        // read. Otherwise the single reference is returned without NormalizeReference.
        if (!this.isCaseSensitive || A_1 >= A_0.Length || A_0[A_1] != ':')
        {
            text = A_2 + text;
            A_2 = "";
            return text;
        }
        text = text + A_0[A_1];
        A_1++;
        // A '!' after the colon starts a segment that is copied up to the next '!'.
        if (A_1 < A_0.Length && A_0[A_1] == '!')
        {
            text = text + A_0[A_1];
            A_1++;
            while (A_1 < A_0.Length && A_0[A_1] != '!')
            {
                text = text + A_0[A_1];
                A_1++;
            }
        }
        while (A_1 < A_0.Length && char.IsUpper(A_0[A_1]))
        {
            text = text + A_0[A_1];
            A_1++;
        }
        while (A_1 < A_0.Length && char.IsDigit(A_0[A_1]))
        {
            text = text + A_0[A_1];
            A_1++;
        }
        // Example: A_0 "A1:B5" with A_1 at 0 yields "A1:B5" for NormalizeReference and leaves A_1
        // at 5.
        text = A_2 + text;
        A_2 = "";
        return this.NormalizeReference(text);
    }

    /// <summary>
    /// Qualifies A_0 with a sheet key and switches formulaEngine to that sheet's engine. The
    /// address is then either recalculated or resolved and written, and the resolved text is
    /// returned. formulaEngine and CurrentKey are restored at the end, but IsStrict is set to
    /// false, not restored.
    /// </summary>
    public string CalculateFormula(string A_0)
    {
        IsStrict = true;
        IFormulaEngine engine = formulaEngine;
        string currentKey = this.CurrentKey;
        SheetRegistry sheetRegistry = GetSheetRegistry(this.formulaEngine);
        string key = A_0.ToUpper();
        int num = key.IndexOf('!');
        if (num == -1)
        {
            if (this.CurrentKey != string.Empty)
            {
                // The search starts at index 1 so a leading '!' is skipped. Example: CurrentKey
                // "!2!C4" with A_0 "b1" gives key "!2!B1" and the engine stored under "!2!".
                num = this.CurrentKey.IndexOf('!', 1);
                if (num > -1 && sheetRegistry.ahqh != null)
                {
                    key = this.CurrentKey.Substring(0, num + 1) + key;
                    formulaEngine = (IFormulaEngine)sheetRegistry.ahqh[this.CurrentKey.Substring(0, num + 1)];
                }
            }
        }
        else if (num > 0 && sheetRegistry.ahqg != null && sheetRegistry.ahqh != null)
        {
            // A prefix before '!' is mapped through ahqg to a sheet key that replaces it. A '!' at
            // index 0 leaves the key unchanged.
            string sheetKey = sheetRegistry.ahqg[key.Substring(0, num)] as string;
            key = sheetKey + key.Substring(num + 1);
            formulaEngine = (IFormulaEngine)sheetRegistry.ahqh[sheetKey];
            this.CurrentKey = key;
        }
        this.IncrementRevision();
        string text;
        if (GetFormulaTable().ContainsKey(key) || GetCellCache().ContainsKey(key))
        {
            // pendingNames is cleared both before and after so no names carry into or out of this
            // recalculation.
            this.pendingNames.Clear();
            this.RecalculateReference(key);
            this.pendingNames.Clear();
            text = this.ResolveAddress(key);
        }
        else
        {
            text = this.ResolveAddress(key);
            bool calculationActive = CalculationActive;
            CalculationActive = true;
            int row = this.ParseTrailingNumber(key);
            int column = this.ParseColumnIndex(key);
            if (this.IsSheetScoped() && this.ExtractFirstToken(A_0).Equals(string.Empty))
            {
                // When the evaluator is sheet-scoped and A_0 has no leading token, the value is
                // taken from the cell-cache entry stored under the engine key wrapped in
                // RecordTableEnumerator.b text.
                string prefix = RecordTableEnumerator.b("", 18) + this.GetEngineKey(formulaEngine) + RecordTableEnumerator.b("", 18);
                CellEntry2 entry = GetCellCache()[prefix + key] as CellEntry2;
                formulaEngine.SetCaculateValue(entry.agzs(), row, column);
            }
            else
            {
                formulaEngine.SetCaculateValue(text, row, column);
            }
            CalculationActive = calculationActive;
        }
        formulaEngine = engine;
        this.CurrentKey = currentKey;
        this.IsStrict = false;
        return text;
    }

    /// <summary>
    /// Builds the key from the sheet index, for example A_0=2 gives "!2!", followed by
    /// CellAddressFormatter2.agzz(A_2) and row A_1. It then does the same recalculate-or-write step
    /// as CalculateFormula, without returning text.
    /// </summary>
    public void SetCellValue(int A_0, int A_1, int A_2)
    {
        IFormulaEngine engine = formulaEngine;
        SheetRegistry sheetRegistry = GetSheetRegistry(formulaEngine);
        string text = '!' + A_0.ToString() + '!';
        formulaEngine = sheetRegistry.ahqh[text] as IFormulaEngine;
        this.IsStrict = true;
        string text2 = text + CellAddressFormatter2.agzz(A_2) + A_1.ToString();
        this.IncrementRevision();
        if (GetFormulaTable().ContainsKey(text2) || GetCellCache().ContainsKey(text2))
        {
            this.pendingNames.Clear();
            this.RecalculateReference(text2);
            this.pendingNames.Clear();
        }
        else
        {
            string val = this.ResolveAddress(text2);
            bool flag = CalculationActive;
            CalculationActive = true;
            formulaEngine.SetCaculateValue(val, A_1, A_2);
            CalculationActive = flag;
        }
        formulaEngine = engine;
        IsStrict = false;
    }

    /// <summary>
    /// Sheet ranges are expanded first. Then each sheet name followed by '!', with or without the
    /// surrounding RecordTableEnumerator.b text, is replaced by its ahqg key.
    /// </summary>
    public void ReplaceSheetNames(ref string A_0)
    {
        SheetRegistry sheetRegistry = GetSheetRegistry(formulaEngine);
        if (this.HasSheetRanges())
        {
            this.ExpandSheetRanges(ref A_0, sheetRegistry);
        }
        if (this.GetSheetNames() != null)
        {
            foreach (string name in this.GetSheetNames())
            {
                string replacement = (string)sheetRegistry.ahqg[name];
                // The '!' characters in the inserted key become escapeChar so that later name
                // patterns, which all end in '!', cannot match inside keys already inserted. They
                // are turned back into '!' at the end.
                replacement = replacement.Replace('!', this.escapeChar);
                string pattern = RecordTableEnumerator.b("", 0) + name.ToUpper() + RecordTableEnumerator.b("", 0) + '!';
                if (A_0.IndexOf(pattern) == -1)
                {
                    pattern = name.ToUpper() + '!';
                }
                A_0 = A_0.Replace(pattern, replacement);
            }
        }
        A_0 = A_0.Replace(this.escapeChar, '!');
    }

    /// <summary>
    /// Writes each cell's current value back to itself through A_1, over ahaa..agzz for the first
    /// index and ahab..ahac for the second, with IsSuspended set throughout.
    /// </summary>
    internal void FillRange(CellAddressFormatter2 A_0, IFormulaEngine A_1)
    {
        IsSuspended = true;
        for (int i2 = A_0.ahaa(); i2 <= A_0.agzz(); i2++)
        {
            for (int i = A_0.ahab(); i <= A_0.ahac(); i++)
            {
                A_1.SetCaculateValue(A_1.GetCaculateValue(i2, i), i2, i);
            }
        }
        IsSuspended = false;
    }

    /// <summary>
    /// For each dependent in A_0's list, the method switches to the dependent's sheet engine and
    /// recomputes its cached value when forced, when its stamp differs from FormulaVersion, or when
    /// its agzt text is empty. It then stamps the entry and writes agzt to the engine.
    /// </summary>
    public void RecalculateDependents(string A_0)
    {
        if (this.IsRecalculationBlocked())
        {
            return;
        }
        // visitedNames is cleared only at the outermost call, so names visited deeper in the walk
        // stay recorded until it finishes.
        if (this.recursionDepth == 0)
        {
            this.visitedNames.Clear();
        }
        if (!this.GetDependencyMap().ContainsKey(A_0) || this.GetDependencyMap()[A_0] == null)
        {
            return;
        }
        this.recursionDepth++;
        try
        {
            SheetRegistry sheetRegistry = GetSheetRegistry(formulaEngine);
            ArrayList arrayList = (ArrayList)this.GetDependencyMap()[A_0];
            bool flag = isCollectingDependents;
            isCollectingDependents = true;
            foreach (object current in arrayList)
            {
                string text = current as string;
                if (text == null)
                {
                    continue;
                }
                IFormulaEngine engine = formulaEngine;
                string sheetName = this.ExtractFirstToken(text);
                if (sheetName.Length > 0)
                {
                    formulaEngine = sheetRegistry.ahqh[sheetName] as IFormulaEngine;
                }
                int row = this.ParseTrailingNumber(text);
                int column = this.ParseColumnIndex(text);
                CellEntry2 entry = GetCellCache()[text] as CellEntry2;
                if (entry != null)
                {
                    string currentKey = this.CurrentKey;
                    this.CurrentKey = text;
                    if (this.IsForcedRecalculation() || entry.agzr != this.FormulaVersion || entry.agzt().Length == 0)
                    {
                        entry.agzu(this.ResolveCachedValue(entry.agzu()));
                    }
                    entry.agzr = this.FormulaVersion;
                    this.CurrentKey = currentKey;
                    bool flag2 = CalculationActive;
                    CalculationActive = true;
                    formulaEngine.SetCaculateValue(entry.agzt(), row, column);
                    CalculationActive = flag2;
                    // Each name recurses at most once per outermost walk, which stops cycles in
                    // the dependency map from recursing forever.
                    if (!visitedNames.ContainsKey(text))
                    {
                        visitedNames.Add(text, 0);
                        RecalculateDependents(text);
                    }
                }
                formulaEngine = engine;
            }
            isCollectingDependents = flag;
        }
        finally
        {
            // The finally block runs even when an exception is thrown, so recursionDepth always
            // comes back down and the last exit clears visitedNames.
            if (!visitedNames.ContainsKey(A_0))
            {
                visitedNames.Add(A_0, 0);
            }
            recursionDepth--;
            if (recursionDepth == 0)
            {
                visitedNames.Clear();
            }
        }
    }

    /// <summary>
    /// Each cell address is built as CellAddressFormatter2.agzz(column) followed by the row number.
    /// </summary>
    internal void RecalculateRange(CellAddressFormatter2 A_0)
    {
        for (int num = A_0.ahaa(); num <= A_0.agzz(); num++)
        {
            for (int i = A_0.ahab(); i <= A_0.ahac(); i++)
            {
                string text = CellAddressFormatter2.agzz(i) + num.ToString();
                // Resetting recursionDepth to 0 makes every cell start a fresh walk with
                // visitedNames cleared, so a dependent shared by several cells in the range is
                // recalculated once for each of them.
                recursionDepth = 0;
                RecalculateDependents(text);
            }
        }
    }
}
