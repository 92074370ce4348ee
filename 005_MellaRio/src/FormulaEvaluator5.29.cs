/*
 * Partial evaluator code that turns operands and references into values and pushes recalculated
 * results into a per-sheet formula engine. Operand helpers pop values off an evaluation stack and
 * coerce them to numbers or text, using the parse flags and the true and false texts. The
 * reference methods temporarily switch formulaEngine and ahag to the sheet named in the reference,
 * looked up through the thread's EngineRegistry maps ahny and ahnz, and restore both when they
 * finish. RecalculateReference walks the dependents listed in ahfp() recursively, sharing
 * recalcCounter and visitedSheets so that each cell is revisited only once per top-level call.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Pearson correlation over the first count elements, with two passes: means first, then
    /// centred sums. With count 0 the means become 0/0 = NaN, so the result is NaN. If either
    /// series is constant, its centred sum and sumXY are both 0, so the result is 0/0 = NaN.
    /// </summary>
    private double Correlation(double[] x, double[] y, int count)
    {
        double sumXY = 0.0;
        double sumXX = 0.0;
        double sumYY = 0.0;
        double meanX = 0.0;
        double meanY = 0.0;
        double dx = 0.0;
        for (int i = 0; i < count; i++)
        {
            meanX += x[i];
            meanY += y[i];
        }
        meanX /= count;
        meanY /= count;
        for (int i = 0; i < count; i++)
        {
            dx = x[i] - meanX;
            double dy = y[i] - meanY;
            sumXY += dx * dy;
            sumXX += dx * dx;
            sumYY += dy * dy;
        }
        return sumXY / Math.Sqrt(sumXX * sumYY);
    }

    /// <summary>
    /// Repeatedly replaces the span from CloseMarker to the next CloseParenReplacement, markers
    /// included, with NameToToken's value for the lower-cased, trimmed text between them. The
    /// search restarts from the beginning after each replacement, so a replacement that itself
    /// contains CloseMarker is expanded again.
    /// </summary>
    public string ExpandNamedReferences(string formula)
    {
        int start = formula.IndexOf(this.CloseMarker);
        while (start > -1)
        {
            int end = formula.IndexOf(this.CloseParenReplacement, start);
            // A marker with no closing counterpart aborts the whole expansion with an empty string
            // rather than a partial result.
            if (end <= -1)
            {
                return "";
            }
            string name = formula.Substring(start + 1, end - start - 1);
            name = name.ToLower().Trim();
            object token = this.NameToToken[name];
            if (token == null)
            {
                return "";
            }
            string replacement = token.ToString();
            string rest = "";
            // When the closing marker is the last character there is no tail, and Substring(end +
            // 1) is skipped.
            if (end < formula.Length - 1)
            {
                rest = formula.Substring(end + 1);
            }
            if (start > 0)
            {
                formula = formula.Substring(0, start) + replacement + rest;
            }
            else
            {
                formula = replacement + rest;
            }
            start = formula.IndexOf(this.CloseMarker);
        }
        return formula;
    }

    /// <summary>
    /// Pops one operand and coerces it to a double. For example, text "12.5" returns 12.5 via
    /// TryParse, trueText returns 1 and empty text returns 0. Text that no branch accepts falls
    /// through to the checks after the block.
    /// </summary>
    private double EvaluateStack(Stack stack)
    {
        object value = stack.Pop();
        if (value != null)
        {
            // All occurrences of ahed are stripped before any comparison, so the true/false and
            // number checks see the cleaned text.
            string text = value.ToString().Replace(this.ahed, "");
            if (text.StartsWith(RecordTableEnumerator.b("", 2)))
            {
                return 0;
            }
            if (text.Length == 0)
            {
                return 0;
            }

            double number;

            if (text == trueText)
            {
                return 1;
            }
            else if (text == falseText)
            {
                return 0;
            }
            else if (double.TryParse(text, NumberStyles.Any, null, out number))
            {
                return number;
            }
            else if (ahel)
            {
                DateTime date;
                if (this.TryParseDate(value, out date))
                {
                    return this.ToSerialNumber(date);
                }
                return 0;
            }
        }
        // Reached for null values and for unparseable text when ahel is false. With AutoCalculate
        // on, these yield 0. Otherwise only null or empty text yields 0 and anything else is NaN.
        if (autoCalcEnabled)
        {
            return 0;
        }
        if (value == null || value.ToString().Length <= 0)
        {
            return 0;
        }
        return double.NaN;
    }

    /// <summary>
    /// Read by EvaluateStack, where true turns unparseable operands into 0 instead of NaN.
    /// </summary>
    public bool AutoCalculate
    {
        get
        {
            return autoCalcEnabled;
        }
        set
        {
            autoCalcEnabled = value;
        }
    }

    /// <summary>
    /// Pops one operand as text. Null becomes "", and when ahel is set a parseable date is returned
    /// as its serial number written with double.ToString.
    /// </summary>
    private string PopOperandText(Stack stack)
    {
        object value = stack.Pop();
        if (value == null)
        {
            value = "";
        }
        DateTime date;
        if (ahel && this.TryParseDate(value, out date))
        {
            double serial = this.ToSerialNumber(date);
            return serial.ToString();
        }
        return UnwrapToken(value.ToString());
    }

    /// <summary>
    /// Reads a cell reference starting at position and advances position past it by ref. Upper-case
    /// letters are read first, then digits, so "B12+1" yields "B12" and leaves position on '+'. The
    /// caller's prefix is prepended and then cleared on both paths, so it is consumed exactly once.
    /// </summary>
    private string ParseToken(ref string formula, ref int position, ref string prefix)
    {
        string result = "";
        while (position < formula.Length && char.IsUpper(formula[position]))
        {
            result += formula[position++];
        }
        while (position < formula.Length && char.IsDigit(formula[position]))
        {
            result += formula[position++];
        }
        // Only with ValidateQuotes does a following ':' extend the token into a range such as
        // "A1:B5", which is then passed through FormatAdjacentRange.
        if (ValidateQuotes && position < formula.Length && formula[position] == ':')
        {
            result += formula[position++];
            if (position < formula.Length && formula[position] == '!')
            {
                result += formula[position++];
                while (position < formula.Length && formula[position] != '!')
                {
                    result += formula[position++];
                }
            }
            while (position < formula.Length && char.IsUpper(formula[position]))
            {
                result += formula[position++];
            }
            while (position < formula.Length && char.IsDigit(formula[position]))
            {
                result += formula[position++];
            }
            result = prefix + result;
            prefix = "";
            result = this.FormatAdjacentRange(result);
            return result;
        }
        result = prefix + result;
        prefix = "";
        return result;
    }

    /// <summary>
    /// Resolves a reference to its value in the context of the sheet it names. errorsAsText,
    /// formulaEngine and ahag are changed for the duration and reset before returning.
    /// </summary>
    public string ResolveReference2(string reference)
    {
        errorsAsText = true;
        IFormulaEngine previousEngine = this.formulaEngine;
        string previousCell = this.ahag;
        EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
        string key = reference.ToUpper();
        int index = key.IndexOf('!');
        string result = null;

        // A reference without '!' inherits the sheet prefix of the current cell ahag: everything
        // up to and including the first '!' found from index 1.
        if (index == -1 && this.ahag != string.Empty)
        {
            index = this.ahag.IndexOf('!', 1);
            if (index > -1 && registry.ahnz != null)
            {
                key = this.ahag.Substring(0, index + 1) + key;
                this.formulaEngine = (IFormulaEngine)registry.ahnz[this.ahag.Substring(0, index + 1)];
            }
        }
        else if (index > 0 && registry.ahny != null && registry.ahnz != null)
        {
            // For "Sheet2!b3" the key is "SHEET2!B3" with index 6. The key becomes the
            // registry.ahny entry for "SHEET2" followed by "B3", and that entry also selects the
            // engine from ahnz.
            string sheetName = registry.ahny[key.Substring(0, index)] as string;

            key = sheetName + key.Substring(index + 1);
            this.formulaEngine = (IFormulaEngine)registry.ahnz[sheetName];
            this.ahag = key;
        }

        this.AdvanceGeneration();
        // Cells known to ahfj() or Cache() are recalculated, with PendingNames cleared before and
        // after so that no stale names affect or leak from Recalculate. Other cells are resolved
        // and written straight into the engine.
        if (this.ahfj().ContainsKey(key) || this.Cache().ContainsKey(key))
        {
            PendingNames.Clear();
            this.Recalculate(key);
            PendingNames.Clear();
            result = this.ResolveReference(key);
        }
        else
        {
            result = this.ResolveReference(key);
            bool calculating = IsCalculating;
            // IsCalculating is held true around the engine writes and then set back to its
            // previous value.
            IsCalculating = true;
            int row = this.ParseTokenIndex(key);
            int column = this.ParseColumnIndex(key);
            if (this.IsFinalized())
            {
                string prefix = this.ExtractLeadingToken(reference);
                if (prefix.Equals(string.Empty))
                {
                    // With IsFinalized and no leading token, the value written comes from the
                    // cached ValueHolder stored under "{n}" + key, where n is the engine's int
                    // value, instead of the freshly resolved result.
                    prefix = "{" + this.GetCellIntValue(this.formulaEngine) + "}";
                    ValueHolder holder = this.Cache()[prefix + key] as ValueHolder;
                    this.formulaEngine.SetCaculateValue(holder.FirstValue, row, column);
                }
                else
                {
                    this.formulaEngine.SetCaculateValue(result, row, column);
                }
            }
            else
            {
                this.formulaEngine.SetCaculateValue(result, row, column);
            }
            IsCalculating = calculating;
        }

        this.formulaEngine = previousEngine;
        this.ahag = previousCell;
        errorsAsText = false;
        return result;
    }

    /// <summary>
    /// Recomputes one cell addressed by sheet index, row and column. The key has the form "!" +
    /// index + "!" + column text from CellLabel.agxr + row, so sheet 2, row 5 gives "!2!" + agxr(3)
    /// + "5" for column 3. Unlike ResolveReference2, it leaves ahag untouched and returns nothing.
    /// </summary>
    public void SetCellValue(int sheetIndex, int row, int column)
    {
        IFormulaEngine tempFormulaEngine;
        string sheetKey;
        string cellKey;
        string value;
        bool calculating;
        tempFormulaEngine = this.formulaEngine;
        EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
        sheetKey = "!" + sheetIndex.ToString() + "!";
        this.formulaEngine = registry.ahnz[sheetKey] as IFormulaEngine;
        errorsAsText = true;
        cellKey = sheetKey + CellLabel.agxr(column) + row.ToString();
        this.AdvanceGeneration();
        if (ahfj().ContainsKey(cellKey) || Cache().ContainsKey(cellKey))
        {
            PendingNames.Clear();
            Recalculate(cellKey);
            PendingNames.Clear();
        }
        else
        {
            value = ResolveReference(cellKey);

            calculating = IsCalculating;
            IsCalculating = true;
            this.formulaEngine.SetCaculateValue(value, row, column);
            IsCalculating = calculating;
        }
        this.formulaEngine = tempFormulaEngine;
        errorsAsText = false;
    }

    /// <summary>
    /// Rewrites "NAME!" sheet prefixes in the formula to the strings registry.ahny holds for those
    /// names.
    /// </summary>
    public void UpperCaseSheetNames(ref string formula)
    {
        EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
        if (this.IsComplete())
        {
            this.ExpandRangeReference(ref formula, registry);
        }
        if (this.GetSortedKeys() != null)
        {
            string sheetName;
            string replacement;
            string pattern;
            foreach (string key in this.GetSortedKeys())
            {
                sheetName = key;
                replacement = (string)registry.ahny[sheetName];
                // The replacement's '!' is temporarily swapped for placeholderChar so that later
                // keys' "NAME!" patterns cannot match inside text already substituted. The last
                // line turns the placeholders back into '!'.
                replacement = replacement.Replace('!', placeholderChar);
                pattern = RecordTableEnumerator.b("", 19) + sheetName.ToUpper() + RecordTableEnumerator.b("", 19) + '!';
                // The wrapped form of the name is preferred, and the bare "NAME!" is used only
                // when the wrapped form does not occur.
                if (formula.IndexOf(pattern) == -1)
                {
                    pattern = sheetName.ToUpper() + '!';
                }
                formula = formula.Replace(pattern, replacement);
            }
        }
        formula = formula.Replace(placeholderChar, '!');
    }

    /// <summary>
    /// Writes each cell in the inclusive rectangle back to itself. ignoreChanges is set for the
    /// duration.
    /// </summary>
    internal void CopyRangeValues(CellLabel range, IFormulaEngine engine)
    {
        ignoreChanges = true;
        for (int i = range.agxs(); i <= range.agxr(); i++)
        {
            for (int j = range.agxt(); j <= range.agxu(); j++)
            {
                engine.SetCaculateValue(engine.GetCaculateValue(i, j), i, j);
            }
        }
        ignoreChanges = false;
    }

    /// <summary>
    /// Pushes new values to every dependent of reference listed in ahfp(), then recurses into each
    /// dependent. visitedSheets holds the cells already handled, so cycles such as A1→B1→A1 stop
    /// after one visit.
    /// </summary>
    public void RecalculateReference(string reference)
    {
        if (this.ahfk())
        {
            return;
        }
        // Only the outermost call, with recalcCounter at 0, starts from an empty visited set.
        // Nested calls share it.
        if (recalcCounter == 0)
        {
            visitedSheets.Clear();
        }
        if (!ahfp().ContainsKey(reference) || ahfp()[reference] == null)
        {
            return;
        }
        recalcCounter++;
        try
        {
            EngineRegistry registry = this.GetThreadContext(this.formulaEngine);
            ArrayList dependents = (ArrayList)ahfp()[reference];
            bool suspended = IsSuspended;
            IsSuspended = true;
            foreach (object item in dependents)
            {
                string cellName = item as string;
                if (cellName == null)
                {
                    continue;
                }
                IFormulaEngine tempFormulaEngine = this.formulaEngine;
                string sheetToken = this.ExtractLeadingToken(cellName);
                if (sheetToken.Length > 0)
                {
                    this.formulaEngine = registry.ahnz[sheetToken] as IFormulaEngine;
                }
                int row = this.ParseTokenIndex(cellName);
                int column = this.ParseColumnIndex(cellName);
                ValueHolder holder = Cache()[cellName] as ValueHolder;
                if (holder != null)
                {
                    string previousCell = ahag;
                    ahag = cellName;
                    // The cached SecondValue is reused only while its Sentinel matches ahac and it
                    // is non-empty, unless ahfi() forces re-resolution from ThirdValue.
                    if (this.ahfi() || holder.Sentinel != ahac || holder.SecondValue.Length == 0)
                    {
                        holder.SecondValue = this.ResolveCachedValue(holder.ThirdValue);
                    }
                    holder.Sentinel = ahac;
                    ahag = previousCell;
                    bool calculating = IsCalculating;
                    IsCalculating = true;
                    this.formulaEngine.SetCaculateValue(holder.SecondValue, row, column);
                    IsCalculating = calculating;
                    if (!visitedSheets.ContainsKey(cellName))
                    {
                        visitedSheets.Add(cellName, 0);
                        this.RecalculateReference(cellName);
                    }
                }
                this.formulaEngine = tempFormulaEngine;
            }
            IsSuspended = suspended;
        }
        finally
        {
            // The reference is marked visited even if an exception occurs. When the counter
            // returns to 0, the set is cleared for the next top-level call.
            if (!visitedSheets.ContainsKey(reference))
            {
                visitedSheets.Add(reference, 0);
            }
            recalcCounter--;
            if (recalcCounter == 0)
            {
                visitedSheets.Clear();
            }
        }
    }

    /// <summary>
    /// Recalculates every cell in the inclusive range using plain column-and-row names without a
    /// sheet prefix. Resetting recalcCounter before each cell makes every call start with a fresh
    /// visited set.
    /// </summary>
    internal void RecalculateRange(CellLabel range)
    {
        string str = "";
        for (int i = range.agxs(); i <= range.agxr(); i++)
        {
            for (int j = range.agxt(); j <= range.agxu(); j++)
            {
                str = CellLabel.agxr(j) + i.ToString();
                recalcCounter = 0;
                this.RecalculateReference(str);
            }
        }
    }
}
