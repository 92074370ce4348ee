/*
 * Converts popped stack operands to numbers or text, scans cell and range tokens out of formula
 * strings, rewrites sheet names into internal sheet keys, and recalculates cells and their
 * dependents. ResolveReference2 and SetValueAt point aier (and ResolveReference2 also CurrentKey)
 * at the target sheet, then either recalculate a cell that has an entry in aiio or aija or write
 * its aiqi text back to the engine, and finally restore the saved values. RecalculateSheet walks
 * dependent lists recursively, sharing recursionDepth and visitedRefs across calls so that each
 * dependent is refreshed once per outer pass. RecalculateRange drives that walk over a rectangle.
 */
using MellaRio.Core;
internal partial class FormulaEvaluator5 : System.IDisposable
{
    /// <summary>
    /// Computes the Pearson correlation of the first count items. The first pass gets the means,
    /// and the second sums the centred products. For X={1,2,3} and Y={2,4,6}, the means are 2 and
    /// 4, sumXY=4, sumXX=2 and sumYY=8, so 4/sqrt(16)=1. A constant series makes both sumXY and the
    /// root zero, which yields NaN.
    /// </summary>
    private double ComputeCorrelation(double[] valuesX, double[] valuesY, int count)
    {
        double meanX = 0.0D;
        double meanY = 0.0D;
        for (int i = 0x0; i < count; i++)
        {
            meanX += valuesX[i];
            meanY += valuesY[i];
        }
        meanX /= count;
        meanY /= count;
        double sumXY = 0.0D;
        double sumXX = 0.0D;
        double sumYY = 0.0D;
        for (int i = 0x0; i < count; i++)
        {
            double deltaX = valuesX[i] - meanX;
            double deltaY = valuesY[i] - meanY;
            sumXY += deltaX * deltaY;
            sumXX += deltaX * deltaX;
            sumYY += deltaY * deltaY;
        }
        return sumXY / System.Math.Sqrt(sumXX * sumYY);
    }

    /// <summary>
    /// Replaces each span running from closeChar through the next ListSeparator with the nameTable
    /// value for the lowercased, trimmed text between them. It rescans from the start after each
    /// splice, so a replacement containing closeChar is expanded again. A missing separator or an
    /// unknown name makes the whole result an empty string.
    /// </summary>
    public string ExpandNames(string text)
    {
        int index = text.IndexOf(closeChar);
        while (index > -1)
        {
            int num = text.IndexOf(ListSeparator, index);
            if (num <= -1)
            {
                return "";
            }
            string name = text.Substring(index + 0x1, num - 0x1).ToLower().Trim();
            object found = nameTable[name];
            if (found == null)
            {
                return "";
            }
            name = found.ToString();
            string rest = "";
            // When the separator is the last character, rest stays empty.
            if (num < text.Length - 0x1)
            {
                rest = text.Substring(num + 0x1);
            }
            if (index <= 0x0)
            {
                text = name + rest;
            }
            else
            {
                text = text.Substring(0x0, index) + name + rest;
            }
            index = text.IndexOf(closeChar);
        }
        return text;
    }

    /// <summary>
    /// Pops one operand and turns it into a double. The checks run in this order: after QuoteText
    /// is stripped, the prefixed or empty text, TrueText, aieh, and then a numeric parse with
    /// NumberStyles.Any under the current culture. With treatBlankAsZero set, a value that parses
    /// as a date becomes its serial number, and any other text becomes 0.
    /// </summary>
    private double EvaluateStackValue(System.Collections.Stack stack)
    {
        object obj = stack.Pop();
        if (obj != null)
        {
            string source = obj.ToString().Replace(QuoteText, "");
            if (source.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) || source.Length == 0x0)
            {
                return 0.0D;
            }
            if (source == TrueText)
            {
                return 1.0D;
            }
            if (source == aieh)
            {
                return 0.0D;
            }
            double result;
            if (double.TryParse(source, System.Globalization.NumberStyles.Any, null, out result))
            {
                return result;
            }
            if (treatBlankAsZero)
            {
                System.DateTime date;
                if (this.TryParseDate(obj, out date))
                {
                    return this.ToSerialNumber(date);
                }
                return 0.0D;
            }
        }
        // Reached for a null operand, or for unparsed text when treatBlankAsZero is off. Enabling
        // recalculation turns these into 0, and otherwise only null or empty text gives 0 while
        // other text gives NaN.
        if (recalcEnabled)
        {
            return 0.0D;
        }
        if (obj == null || obj.ToString().Length <= 0x0)
        {
            return 0.0D;
        }
        return double.NaN;
    }

    /// <summary>
    /// When true, EvaluateStackValue returns 0 rather than NaN for text it cannot convert.
    /// </summary>
    public bool IsRecalcEnabled
    {
        get
        {
            return recalcEnabled;
        }
        set
        {
            recalcEnabled = value;
        }
    }

    /// <summary>
    /// Pops one operand as text, with null treated as empty. Under treatBlankAsZero, a date-like
    /// value becomes its serial number formatted with the current culture, and any other value is
    /// passed through TrimDelimiters.
    /// </summary>
    private string StackToText(System.Collections.Stack stack)
    {
        object obj = stack.Pop();
        if (obj == null)
        {
            obj = "";
        }
        System.DateTime date;
        if (treatBlankAsZero && this.TryParseDate(obj, out date))
        {
            double num = this.ToSerialNumber(date);
            return num.ToString();
        }
        return TrimDelimiters(obj.ToString());
    }

    /// <summary>
    /// Reads uppercase letters and then digits starting at position, advancing the caller's
    /// position. Any pending prefix is prepended and then cleared. A second corner after ':' is
    /// read only when IsResultCached is true. For "A1:B2" from position 0, the result is
    /// FormatRangeReference("A1:B2") and position ends at 5.
    /// </summary>
    private string ParseToken(ref string formula, ref int position, ref string prefix)
    {
        string text = "";
        while (position < formula.Length && char.IsUpper(formula[position]))
        {
            text += formula[position++];
        }
        while (position < formula.Length && char.IsDigit(formula[position]))
        {
            text += formula[position++];
        }
        if (!IsResultCached || position >= formula.Length || formula[position] != ':')
        {
            text = prefix + text;
            prefix = "";
            return text;
        }
        text += formula[position++];
        // An optional sheet segment after the colon is copied from its opening '!' up to the next
        // '!', and that second '!' is left at position.
        if (position < formula.Length && formula[position] == '!')
        {
            text += formula[position++];
            while (position < formula.Length && formula[position] != '!')
            {
                text += formula[position++];
            }
        }
        while (position < formula.Length && char.IsUpper(formula[position]))
        {
            text += formula[position++];
        }
        while (position < formula.Length && char.IsDigit(formula[position]))
        {
            text += formula[position++];
        }
        text = prefix + text;
        prefix = "";
        text = FormatRangeReference(text);
        return text;
    }

    /// <summary>
    /// Returns the text for a reference and, as a side effect, either recalculates the cell or
    /// stores its text into the engine. ignoreErrors stays true for the duration, and aier and
    /// CurrentKey are restored at the end.
    /// </summary>
    public string ResolveReference2(string reference)
    {
        this.ignoreErrors = true;
        MellaRio.Calculation.IFormulaEngine iFormulaEngine = this.aier;
        string value = this.CurrentKey;
        WorkbookContext property = this.GetThreadContext(this.aier);
        string parseValue = reference.ToUpper();
        int index = parseValue.IndexOf('!');
        if (index != -1)
        {
            // The sheet part before '!' is mapped through formulaCache to the internal sheet key,
            // and that key selects the engine in airc.
            if (index > 0x0 && property.formulaCache != null && property.airc != null)
            {
                string sheetName = property.formulaCache[parseValue.Substring(0x0, index)] as string;
                parseValue = sheetName + parseValue.Substring(index + 0x1);
                this.aier = (MellaRio.Calculation.IFormulaEngine)property.airc[sheetName];
                this.CurrentKey = parseValue;
            }
        }
        else if (this.CurrentKey != string.Empty)
        {
            // Without an explicit sheet, the current cell's sheet prefix is borrowed. For
            // CurrentKey "!0!A1", the '!' searched from index 1 is at 2, so "B2" becomes "!0!B2".
            index = this.CurrentKey.IndexOf('!', 0x1);
            if (index > -1 && property.airc != null)
            {
                parseValue = this.CurrentKey.Substring(0x0, index + 0x1) + parseValue;
                this.aier = (MellaRio.Calculation.IFormulaEngine)property.airc[this.CurrentKey.Substring(0x0, index + 0x1)];
            }
        }
        this.NextSequence();
        string text;
        // pendingNames is cleared both before and after Recalculate, so names gathered during this
        // recalculation do not leak into later calls.
        if (this.aiio().ContainsKey(parseValue) || this.aija().ContainsKey(parseValue))
        {
            this.pendingNames.Clear();
            this.Recalculate(parseValue);
            this.pendingNames.Clear();
            text = this.aiqi(parseValue);
        }
        else
        {
            text = this.aiqi(parseValue);
            bool needSet = this.aies;
            // aies is forced true only around the write and then restored, so nested code sees the
            // caller's value again.
            this.aies = true;
            int intRow = this.ParseTokenId(parseValue);
            int intCol = this.ColumnLetterToNumber(parseValue);
            // In this case the stored value is the Name of the aija record whose key is
            // ReadIntegerValue(aier) wrapped in the same delimiter on both sides, followed by
            // parseValue.
            if (this.aijy() && this.ExtractLeadingToken(reference).Equals(string.Empty))
            {
                string text3 = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), this.ReadIntegerValue(this.aier), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                TextRecord2 valueObject = this.aija()[text3 + parseValue] as TextRecord2;
                this.aier.SetCaculateValue(valueObject.Name, intRow, intCol);
            }
            else
            {
                this.aier.SetCaculateValue(text, intRow, intCol);
            }
            this.aies = needSet;
        }
        this.aier = iFormulaEngine;
        this.CurrentKey = value;
        this.ignoreErrors = false;
        return text;
    }

    /// <summary>
    /// Refreshes one cell addressed by sheet index. For sheetIndex 2, the key is "!2!" followed by
    /// Rectangle2.ToColumnName(column) and the row. Unlike ResolveReference2, it leaves CurrentKey
    /// untouched and returns nothing.
    /// </summary>
    public void SetValueAt(int sheetIndex, int row, int column)
    {
        MellaRio.Calculation.IFormulaEngine iFormulaEngine = this.aier;
        WorkbookContext property = this.GetThreadContext(this.aier);
        string sheetKey = "!" + sheetIndex.ToString() + "!";
        this.aier = property.airc[sheetKey] as MellaRio.Calculation.IFormulaEngine;
        this.ignoreErrors = true;
        string parseValue = sheetKey + Rectangle2.ToColumnName(column) + row.ToString();
        this.NextSequence();
        if (this.aiio().ContainsKey(parseValue) || this.aija().ContainsKey(parseValue))
        {
            this.pendingNames.Clear();
            this.Recalculate(parseValue);
            this.pendingNames.Clear();
        }
        else
        {
            string text = this.aiqi(parseValue);
            bool needSet = this.aies;
            this.aies = true;
            this.aier.SetCaculateValue(text, row, column);
            this.aies = needSet;
        }
        this.aier = iFormulaEngine;
        this.ignoreErrors = false;
    }

    /// <summary>
    /// Rewrites each sheet name listed by aiis into its formulaCache key. The quoted form is tried
    /// first and plain "NAME!" is used only if the quoted form is absent. Inserted keys carry aihe
    /// in place of '!', so later searches ending in '!' cannot match inside them. The last step
    /// restores every aihe to '!'.
    /// </summary>
    public void NormalizeSheetRefs(ref string formula)
    {
        WorkbookContext property = this.GetThreadContext(this.aier);
        if (this.aijs())
        {
            this.ExpandReferences(ref formula, property);
        }
        if (this.aiis() != null)
        {
            foreach (string sheetName in this.aiis())
            {
                string replacement = (string)property.formulaCache[sheetName];
                replacement = replacement.Replace('!', aihe);
                string search = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + sheetName.ToUpper() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + '!';
                if (formula.IndexOf(search) == -1)
                {
                    search = sheetName.ToUpper() + '!';
                }
                formula = formula.Replace(search, replacement);
            }
        }
        formula = formula.Replace(aihe, '!');
    }

    /// <summary>
    /// Writes each cell's current value back onto itself, with aiew raised for the duration. Rows
    /// run from range.Left to range.Right and columns from range.Top to range.Bottom.
    /// </summary>
    internal void CopyRangeValues(Rectangle2 range, MellaRio.Calculation.IFormulaEngine engine)
    {
        aiew = true;
        for (int row = range.Left; row <= range.Right; row++)
        {
            for (int column = range.Top; column <= range.Bottom; column++)
            {
                engine.SetCaculateValue(engine.GetCaculateValue(row, column), row, column);
            }
        }
        aiew = false;
    }

    /// <summary>
    /// Refreshes every dependent listed under cellKey in aiit and recurses into each dependent not
    /// yet visited. The outermost call, at recursionDepth 0, starts and ends with an empty
    /// visitedRefs, which breaks cycles within one pass.
    /// </summary>
    public void RecalculateSheet(string cellKey)
    {
        if (this.aiin())
        {
            return;
        }
        if (recursionDepth == 0x0)
        {
            visitedRefs.Clear();
        }
        if (!this.aiit().ContainsKey(cellKey) || this.aiit()[cellKey] == null)
        {
            return;
        }
        recursionDepth++;
        try
        {
            WorkbookContext property = this.GetThreadContext(this.aier);
            System.Collections.ArrayList dependents = (System.Collections.ArrayList)this.aiit()[cellKey];
            bool wasDirty = isDirty;
            isDirty = true;
            foreach (object item in dependents)
            {
                string dependentKey = item as string;
                if (dependentKey == null)
                {
                    continue;
                }
                MellaRio.Calculation.IFormulaEngine savedEngine = this.aier;
                // A dependent with a leading sheet token is evaluated on that sheet's engine, and
                // the previous engine is restored after each item.
                string sheetName = this.ExtractLeadingToken(dependentKey);
                if (sheetName.Length > 0x0)
                {
                    this.aier = property.airc[sheetName] as MellaRio.Calculation.IFormulaEngine;
                }
                int intRow = this.ParseTokenId(dependentKey);
                int intCol = this.ColumnLetterToNumber(dependentKey);
                TextRecord2 record = this.aija()[dependentKey] as TextRecord2;
                if (record != null)
                {
                    string savedKey = this.CurrentKey;
                    this.CurrentKey = dependentKey;
                    // The Title is recomputed from Category only when aiil is set, the record's
                    // aiam stamp differs from aidf, or no Title exists yet. Otherwise the cached
                    // Title is reused.
                    if (this.aiil() || record.aiam != aidf || record.Title.Length == 0x0)
                    {
                        record.Title = this.ResolveNamedValue(record.Category);
                    }
                    record.aiam = aidf;
                    this.CurrentKey = savedKey;
                    bool needSet = this.aies;
                    this.aies = true;
                    this.aier.SetCaculateValue(record.Title, intRow, intCol);
                    this.aies = needSet;
                    if (!visitedRefs.ContainsKey(dependentKey))
                    {
                        visitedRefs.Add(dependentKey, 0x0);
                        this.RecalculateSheet(dependentKey);
                    }
                }
                this.aier = savedEngine;
            }
            isDirty = wasDirty;
        }
        finally
        {
            // cellKey is marked visited even when an exception unwinds, and depth is decremented
            // on every exit so that the outermost call can reset visitedRefs.
            if (!visitedRefs.ContainsKey(cellKey))
            {
                visitedRefs.Add(cellKey, 0x0);
            }
            recursionDepth--;
            if (recursionDepth == 0x0)
            {
                visitedRefs.Clear();
            }
        }
    }

    /// <summary>
    /// Resetting recursionDepth before each cell makes every cell start its own pass with a cleared
    /// visitedRefs. Keys carry no sheet prefix, and rows run from Left to Right while columns run
    /// from Top to Bottom.
    /// </summary>
    internal void RecalculateRange(Rectangle2 range)
    {
        for (int row = range.Left; row <= range.Right; row++)
        {
            for (int column = range.Top; column <= range.Bottom; column++)
            {
                string cellKey = Rectangle2.ToColumnName(column) + row.ToString();
                recursionDepth = 0x0;
                this.RecalculateSheet(cellKey);
            }
        }
    }
}
