/*
 * Prepares and evaluates formula strings in stages. Numeric tokens are rewritten to marker
 * strings. Conditional expressions are collapsed to the chosen branch or passed to the handler
 * registered under "H". Sheet spans written as first:last before '!' are expanded into one
 * reference per sheet. Cell updates loop on the formula resolver, writing each intermediate value
 * into the value cache under CurrentKey so later passes can read it, and stop once two successive
 * numeric values converge. Resolution recurses for nested prefixed expressions, and numeric
 * results come back without a minus sign.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Makes three passes, one each for ClosingToken, SeparatorToken and OpeningToken. An
    /// occurrence is replaced only when IsQuoteBalanced holds at it, it is preceded by a run of
    /// digits or decimal separators that does not follow an uppercase letter, and at least one
    /// digit follows it. For example "2&lt;token&gt;5" is rewritten, while "A2&lt;token&gt;5" is
    /// kept because the run "2" follows the uppercase A.
    /// </summary>
    private string NormalizeFormula(string formula)
    {
        int index = 0;
        while ((index = formula.IndexOf(ClosingToken, index)) > -1)
        {
            if (IsQuoteBalanced(formula, index))
            {
                int start = index;
                // Walks left over the number before the token; start == index afterwards means
                // nothing numeric precedes it.
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + ClosingToken.Length;
                    // Counts only digits after the token, so a decimal separator right after it
                    // does not qualify.
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }
                    if (end != index + ClosingToken.Length)
                    {
                        // index is still incremented afterwards, so the search continues past the
                        // replaced position even when the marker length differs from the token.
                        formula = formula.Substring(0, index) + SecondMarker + formula.Substring(index + ClosingToken.Length);
                    }
                }
            }
            index++;
        }

        index = 0;
        // Same test as the first pass, with SeparatorToken rewritten to FirstMarker.
        while ((index = formula.IndexOf(SeparatorToken, index)) > -1)
        {
            if (IsQuoteBalanced(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + SeparatorToken.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }
                    if (end != index + SeparatorToken.Length)
                    {
                        formula = formula.Substring(0, index) + FirstMarker + formula.Substring(index + SeparatorToken.Length);
                    }
                }
            }
            index++;
        }

        index = 0;
        while ((index = formula.IndexOf(OpeningToken, index)) > -1)
        {
            if (formula[0] == '\u0092')
            {
                return formula;
            }
            if (IsQuoteBalanced(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + OpeningToken.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }
                    if (end != index + OpeningToken.Length && !char.IsUpper(formula[start]))
                    {
                        formula = formula.Substring(0, index) + SecondMarker + formula.Substring(index + OpeningToken.Length);
                    }
                }
            }
            index++;
        }
        return formula;
    }

    /// <summary>
    /// TryFindArgumentEnd moves the index past each argument, and TryFindClosingBracket finds the
    /// end of the last one. When no handlers are in use, the condition is evaluated here and one
    /// branch is kept. Otherwise the whole argument text goes to the "H" handler.
    /// </summary>
    private string ResolveFormula(string formula)
    {
        int conditionEnd = Prefix.Length;
        int branchEnd = conditionEnd + 1;
        double number = 0.0;
        if (!UseFunctionHandlers())
        {
            if (!TryFindArgumentEnd(formula, ref conditionEnd))
            {
                return formula;
            }
            branchEnd = conditionEnd + 1;
            // With no end found for the second argument, ListSeparator() and falseText are
            // inserted at the next OpenBracket after the condition, and branchEnd then points at
            // the inserted separator.
            if (!TryFindArgumentEnd(formula, ref branchEnd))
            {
                branchEnd = formula.IndexOf(OpenBracket, conditionEnd);
                if (branchEnd > -1)
                {
                    formula = formula.Substring(0, branchEnd) + ListSeparator() + falseText + formula.Substring(branchEnd);
                }
            }
            string condition = EvaluateExpression(formula.Substring(Prefix.Length, conditionEnd - Prefix.Length));
            // The condition counts as true when it equals trueText or parses as a nonzero number,
            // so "0" and unparsable text choose the else branch.
            if (condition == trueText || (double.TryParse(condition, NumberStyles.Any, null, out number) && number != 0.0))
            {
                formula = formula.Substring(conditionEnd + 1, branchEnd - conditionEnd - 1);
            }
            else
            {
                int elseEnd = branchEnd + 1;
                // If no closing bracket is found, the formula is left whole rather than cut to the
                // else branch.
                if (TryFindClosingBracket(formula, ref elseEnd))
                {
                    formula = formula.Substring(branchEnd + 1, elseEnd - branchEnd - 1);
                }
            }
            // A numeric result is returned as its absolute value: "-4" becomes "4".
            if (double.TryParse(formula, out number))
            {
                formula = number < 0.0 ? "" + (-number).ToString() : "" + number.ToString();
            }
            return formula;
        }

        if (!TryFindArgumentEnd(formula, ref conditionEnd))
        {
            return formula;
        }
        branchEnd = conditionEnd + 1;
        // The return value is ignored; branchEnd itself is checked for a negative position
        // instead.
        TryFindClosingBracket(formula, ref branchEnd);
        if (branchEnd <= -1)
        {
            return formula;
        }
        FunctionHandler handler = (FunctionHandler)FunctionHandlers()["H"];
        if (handler == null)
        {
            return formula;
        }
        // Text after Prefix up to the closing bracket is what the handler receives.
        string arguments = formula.Substring(Prefix.Length, branchEnd - Prefix.Length);
        int nested = arguments.IndexOf(Prefix);
        // Each nested Prefix occurrence is resolved recursively. Its text, up to the position
        // IndexOfTopLevelDelimiter returns plus one character, is replaced by the result, and the
        // search then restarts from the beginning.
        while (nested > -1)
        {
            int length = IndexOfTopLevelDelimiter(arguments.Substring(nested));
            if (length > -1)
            {
                arguments = arguments.Substring(0, nested) + ResolveFormula(arguments.Substring(nested)) + arguments.Substring(nested + length + 1);
            }
            nested = arguments.IndexOf(Prefix);
        }
        string result = handler(arguments);
        if (double.TryParse(result, out number))
        {
            result = number < 0.0 ? "" + (-number).ToString() : "" + number.ToString();
        }
        return result;
    }

    /// <summary>
    /// Re-resolves the cell's formula through ResolveCachedValue until HasConverged accepts the
    /// last two parsed values or iteration reaches MaxRange, giving at most MaxRange - 1 passes.
    /// Before each pass, the cell's value is put into ValueCache under CurrentKey, with the key
    /// added first when absent, so the resolver sees the previous result. The value is stored once
    /// more after the loop. ahea is true for the whole update.
    /// </summary>
    private void UpdateCell(CellEntry2 cell)
    {
        ahea = true;
        double previous = 0.0;
        double current = 0.0;
        int iteration = 1;
        bool first = true;
        while (iteration < MaxRange)
        {
            // The check is skipped on the first pass, when previous and current are both still 0.
            if (!first && HasConverged(current, previous))
            {
                break;
            }
            first = false;
            if (!ValueCache().ContainsKey(CurrentKey))
            {
                ValueCache().Add(CurrentKey, "");
            }
            ValueCache()[CurrentKey] = cell.ValueText().Length == 0 ? "" : cell.ValueText();
            cell.FormulaText(ResolveCachedValue(cell.FormulaText()));
            previous = current;
            // An unparsable value leaves current at 0.
            double.TryParse(cell.ValueText(), NumberStyles.Any, null, out current);
            iteration++;
        }
        ValueCache()[CurrentKey] = cell.ValueText().Length == 0 ? "" : cell.ValueText();
        ahea = false;
    }

    /// <summary>
    /// Handles each '!' in turn. When the text between the last ':' and the '!', and the text
    /// between a preceding aher character and the ':', both name sheets in registry.SheetIndexes
    /// (after upper-casing and removing '$'), first:last!cell is replaced by one sheet!cell entry
    /// for every sheet whose index lies between the two, joined by ListSeparator(). With indexes
    /// S1=1, S2=2, S3=3, "(S1:S3!A1)" becomes "(S1!A1,S2!A1,S3!A1)" if '(' and ')' are in aher and
    /// the separator is ','.
    /// </summary>
    private void ExpandSheetRanges(ref string formula, SheetRegistry registry)
    {
        int offset = formula.IndexOf('!');
        int start = 0;
        // offset is measured from start; it becomes 0 when no further '!' exists, since IndexOf's
        // -1 plus one ends the loop.
        while (offset > 0)
        {
            int colon = formula.Substring(start, offset).LastIndexOf(':');
            if (colon > -1)
            {
                string lastSheet = formula.Substring(start + colon + 1, offset - colon - 1).ToUpper().Replace("$", "");
                if (registry.SheetIndexes.ContainsKey(lastSheet.Trim()))
                {
                    int sheetStart = start + colon - 1;
                    while (sheetStart > 0 && aher.IndexOf(formula[sheetStart]) == -1)
                    {
                        sheetStart--;
                    }
                    string firstSheet = formula.Substring(sheetStart + 1, colon - sheetStart + start - 1).ToUpper().Replace("$", "");
                    if (registry.SheetIndexes.ContainsKey(firstSheet.Trim()))
                    {
                        int cellEnd = offset + start + 1;
                        while (cellEnd < formula.Length && aher.IndexOf(formula[cellEnd]) == -1)
                        {
                            cellEnd++;
                        }
                        string cell = formula.Substring(start + offset + 1, cellEnd - start - offset - 1);
                        string firstIndex = registry.SheetIndexes[firstSheet.Trim()].ToString();
                        string lastIndex = registry.SheetIndexes[lastSheet.Trim()].ToString();
                        // The indexes are swapped by string comparison so the span may be written
                        // in either order; the range test below parses them as integers.
                        if (lastIndex.CompareTo(firstIndex) == -1)
                        {
                            string swap = firstIndex;
                            firstIndex = lastIndex;
                            lastIndex = swap;
                        }
                        string expanded = "";
                        foreach (string sheetName in SheetNames())
                        {
                            string sheetIndex = registry.SheetIndexes[sheetName].ToString();
                            int index = int.Parse(sheetIndex.Replace("$", string.Empty));
                            int low = int.Parse(firstIndex.Replace("$", string.Empty));
                            int high = int.Parse(lastIndex.Replace("$", string.Empty));
                            if (index.CompareTo(low) < 0 || index.CompareTo(high) > 0)
                            {
                                continue;
                            }
                            if (expanded.Length > 0)
                            {
                                expanded = expanded + ListSeparator();
                            }
                            expanded = expanded + sheetName + '\u0083' + cell;
                        }
                        formula = formula.Substring(0, sheetStart + 1) + expanded + formula.Substring(cellEnd);
                        // The scan resumes at the new formula length minus the old cellEnd.
                        start = formula.Length - cellEnd;
                        offset = formula.Substring(start + 1).IndexOf('!') + 1;
                        continue;
                    }
                }
            }
            start = offset + start;
            offset = formula.Substring(start + 1).IndexOf('!') + 1;
        }
        formula = formula.Replace('\u0083', '!');
    }
}
