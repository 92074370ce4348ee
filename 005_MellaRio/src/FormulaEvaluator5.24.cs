/*
 * Rewrites and evaluates formula text for FormulaEvaluator5. NormalizeReferences swaps row, column
 * and sheet markers that sit between numbers for other tokens. ResolveFormula handles a group that
 * opens with ExpressionPrefix in one of two ways, chosen by HasChanges(): it either passes the
 * argument to an Evaluator from Bindings, after resolving nested groups by recursion, or picks a
 * branch of a condition through Evaluate. StoreCellValues recomputes a holder's value until it
 * settles, and ExpandRangeReference turns a "first:last!cell" sheet range into one reference per
 * sheet.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : System.IDisposable
{
    /// <summary>
    /// Runs three passes, one for each marker. A match is replaced only if it is outside quotes,
    /// comes after at least one digit or decimal separator, and is followed by at least one digit.
    /// The run of digits before it must not come right after an uppercase letter. For example, "2"
    /// + RowMarker + "5" is rewritten, but "A2" + RowMarker + "5" is left alone.
    /// </summary>
    private string NormalizeReferences(string formula)
    {
        int index = 0;
        while ((index = formula.IndexOf(RowMarker, index)) > -1)
        {
            if (IsOutsideQuotes(formula, index))
            {
                int start = index;
                // Walks back over the number that ends at the marker, so start lands on its first
                // digit.
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }

                // start != index means at least one digit came before the marker; the uppercase
                // test keeps cell-style names such as "B12" out.
                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + RowMarker.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }

                    if (end != index + RowMarker.Length)
                    {
                        // The string is rebuilt with the replacement, and the search then goes on
                        // from the next position.
                        formula = formula.Substring(0, index) + ahak + formula.Substring(index + RowMarker.Length);
                    }
                }
            }

            index++;
        }

        index = 0;
        while ((index = formula.IndexOf(ColumnMarker, index)) > -1)
        {
            if (IsOutsideQuotes(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }

                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + ColumnMarker.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }

                    if (end != index + ColumnMarker.Length)
                    {
                        formula = formula.Substring(0, index) + ClosingDelimiterChar + formula.Substring(index + ColumnMarker.Length);
                    }
                }
            }

            index++;
        }

        index = 0;
        while ((index = formula.IndexOf(SheetMarker, index)) > -1)
        {
            if (formula[0] == '\u0092')
            {
                return formula;
            }

            if (IsOutsideQuotes(formula, index))
            {
                int start = index;
                while (start > 0 && (char.IsDigit(formula[start - 1]) || formula[start - 1] == DecimalSeparator()))
                {
                    start--;
                }

                if (start != index && (start == 0 || !char.IsUpper(formula[start - 1])))
                {
                    int end = index + SheetMarker.Length;
                    while (end < formula.Length && char.IsDigit(formula[end]))
                    {
                        end++;
                    }

                    // Unlike the other two passes, this one also requires that the first character
                    // of the number run is not uppercase.
                    if (end != index + SheetMarker.Length && !char.IsUpper(formula[start]))
                    {
                        formula = formula.Substring(0, index) + ahak + formula.Substring(index + SheetMarker.Length);
                    }
                }
            }

            index++;
        }

        return formula;
    }

    /// <summary>
    /// In the HasChanges() branch, the text after the prefix goes to an external evaluator.
    /// Otherwise the text is read as "condition, true part, false part" and one part is kept. If
    /// any scan fails, the formula comes back unchanged.
    /// </summary>
    private string ResolveFormula(string formula)
    {
        // openIndex starts just after the prefix. ScanBalancedGroup moves it by reference to the
        // end of the first group.
        int openIndex = ExpressionPrefix.Length;
        int closeIndex = openIndex + 1;
        double number = 0;

        if (HasChanges())
        {
            if (!ScanBalancedGroup(formula, ref openIndex))
            {
                return formula;
            }

            closeIndex = openIndex + 1;
            ScanQuotedGroup(formula, ref closeIndex);
            // ScanQuotedGroup can leave closeIndex negative, which means no closing group was
            // found.
            if (closeIndex <= -1)
            {
                return formula;
            }

            // The evaluator comes from Bindings(), and without one the formula is returned as is.
            Evaluator evaluator = (Evaluator)Bindings()[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)];
            if (evaluator == null)
            {
                return formula;
            }

            // The argument is the text from the end of the prefix up to closeIndex.
            string argument = formula.Substring(ExpressionPrefix.Length, closeIndex - ExpressionPrefix.Length);
            int nestedIndex = argument.IndexOf(ExpressionPrefix);
            // Each nested prefixed group is replaced by its own resolved text. The search then
            // restarts from the beginning of the rebuilt argument, so inner groups are resolved
            // before the outer one is evaluated.
            while (nestedIndex > -1)
            {
                int nestedLength = FindGroupEnd(argument.Substring(nestedIndex));
                if (nestedLength > -1)
                {
                    argument = argument.Substring(0, nestedIndex) + ResolveFormula(argument.Substring(nestedIndex)) + argument.Substring(nestedIndex + nestedLength + 1);
                }

                nestedIndex = argument.IndexOf(ExpressionPrefix);
            }

            string result = evaluator(argument);
            // A non-numeric evaluator result is returned unchanged. A numeric one is reformatted
            // with ToString after the text from b("", 15).
            if (double.TryParse(result, out number))
            {
                if (number < 0)
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + (-number).ToString();
                }
                else
                {
                    result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + number.ToString();
                }
            }

            formula = result;
            return formula;
        }

        // In conditional mode, openIndex ends the condition and closeIndex ends the true part.
        if (!ScanBalancedGroup(formula, ref openIndex))
        {
            return formula;
        }

        closeIndex = openIndex + 1;
        // If there is no second balanced group, ListSeparator() and falseText are inserted before
        // the first CloseParenReplacement after the condition. This supplies a default false part,
        // and closeIndex now marks where the true part ends.
        if (!ScanBalancedGroup(formula, ref closeIndex))
        {
            closeIndex = formula.IndexOf(CloseParenReplacement, openIndex);
            if (closeIndex > -1)
            {
                formula = formula.Substring(0, closeIndex) + ListSeparator() + falseText + formula.Substring(closeIndex);
            }
        }

        string condition = Evaluate(formula.Substring(ExpressionPrefix.Length, openIndex - ExpressionPrefix.Length));
        // The condition counts as true if it equals trueText or parses as a nonzero number in any
        // NumberStyles. For example, "0" picks the false part and "2.5" picks the true part.
        if (condition == trueText
            || (double.TryParse(condition, NumberStyles.Any, (IFormatProvider)null, out number) && number != 0))
        {
            formula = formula.Substring(openIndex + 1, closeIndex - openIndex - 1);
        }
        else
        {
            // The false part runs from just after closeIndex to the end that ScanQuotedGroup
            // finds. If that scan fails, the whole formula goes on to the numeric check.
            int endIndex = closeIndex + 1;
            if (ScanQuotedGroup(formula, ref endIndex))
            {
                formula = formula.Substring(closeIndex + 1, endIndex - closeIndex - 1);
            }
        }

        // A branch that is not a number is returned as text. A numeric branch is reformatted as in
        // the evaluator path.
        if (!double.TryParse(formula, out number))
        {
            return formula;
        }

        if (number < 0)
        {
            formula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + (-number).ToString();
        }
        else
        {
            formula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + number.ToString();
        }

        return formula;
    }

    /// <summary>
    /// Iterates to a fixed point. Each pass stores the holder's current SecondValue under ahag,
    /// then recomputes SecondValue from ThirdValue, so a value that refers to itself sees the
    /// result of the pass before.
    /// </summary>
    private void StoreCellValues(ValueHolder holder)
    {
        IsEvaluating = true;

        double previous = 0;
        double current = 0;
        int iteration = 1;
        bool first = true;

        // The loop always makes one pass when CellCount > 1, and at most CellCount - 1 passes in
        // all. For example, CellCount 5 allows iterations 1 to 4, and the loop stops early once
        // two results in a row are approximately equal.
        while (iteration < CellCount && (first || !IsApproximatelyEqual(current, previous)))
        {
            first = false;

            if (!GetLookupTable().ContainsKey(ahag))
            {
                GetLookupTable().Add(ahag, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }

            // An empty SecondValue is stored as the text from b("", 9), never as an empty string.
            GetLookupTable()[ahag] = holder.SecondValue.Length == 0
                ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)
                : holder.SecondValue;
            holder.SecondValue = ResolveCachedValue(holder.ThirdValue);
            previous = current;
            // A result that does not parse sets current to 0, because TryParse writes 0 when it
            // fails.
            double.TryParse(holder.SecondValue, NumberStyles.Any, (IFormatProvider)null, out current);
            iteration++;
        }

        // Stores the last result, so the table ends up matching holder.SecondValue.
        GetLookupTable()[ahag] = holder.SecondValue.Length == 0
            ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)
            : holder.SecondValue;

        IsEvaluating = false;
    }

    /// <summary>
    /// For each '!', looks back for a ':' to find a range of two sheet names. If both names,
    /// uppercased, stripped of the b("", 18) text and trimmed, are keys in registry.SheetIndexes,
    /// the range is replaced by a ListSeparator-joined list of "key!cell" entries, one for each
    /// sheet whose index lies between the two.
    /// </summary>
    private void ExpandRangeReference(ref string formula, EngineRegistry registry)
    {
        int offset = formula.IndexOf('!');
        int start = 0;

        while (offset > 0)
        {
            int colon = formula.Substring(start, offset).LastIndexOf(':');
            if (colon > -1)
            {
                string lastSheet = formula.Substring(start + colon + 1, offset - colon - 1).ToUpper().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), "");
                if (registry.SheetIndexes.ContainsKey(lastSheet.Trim()))
                {
                    int firstStart = start + colon - 1;
                    // Moves left to the first character that is in ValidCharacters, or to position
                    // 0; the first sheet name starts after it.
                    while (firstStart > 0 && ValidCharacters.IndexOf(formula[firstStart]) == -1)
                    {
                        firstStart--;
                    }

                    string firstSheet = formula.Substring(firstStart + 1, colon - firstStart + start - 1).ToUpper().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), "");
                    if (registry.SheetIndexes.ContainsKey(firstSheet.Trim()))
                    {
                        int cellEnd = offset + start + 1;
                        // The cell part runs from just after '!' up to the next character in
                        // ValidCharacters.
                        while (cellEnd < formula.Length && ValidCharacters.IndexOf(formula[cellEnd]) == -1)
                        {
                            cellEnd++;
                        }

                        string cell = formula.Substring(start + offset + 1, cellEnd - start - offset - 1);
                        string firstIndex = registry.SheetIndexes[firstSheet.Trim()].ToString();
                        string lastIndex = registry.SheetIndexes[lastSheet.Trim()].ToString();
                        // Orders the two indexes so that a range written last-to-first still
                        // expands.
                        if (lastIndex.CompareTo(firstIndex) == -1)
                        {
                            string swap = firstIndex;
                            firstIndex = lastIndex;
                            lastIndex = swap;
                        }

                        string expanded = "";
                        foreach (string key in GetSortedKeys())
                        {
                            string value = registry.SheetIndexes[key].ToString();
                            int index = int.Parse(value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), string.Empty));
                            int low = int.Parse(firstIndex.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), string.Empty));
                            int high = int.Parse(lastIndex.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), string.Empty));
                            // Both bounds are inclusive. For example, indexes 2 and 4 take in the
                            // sheets at 2, 3 and 4, in the order that GetSortedKeys() gives.
                            if (index.CompareTo(low) >= 0 && index.CompareTo(high) <= 0)
                            {
                                if (expanded.Length > 0)
                                {
                                    expanded = expanded + ListSeparator();
                                }

                                expanded = expanded + key + '\u0083' + cell;
                            }
                        }

                        formula = formula.Substring(0, firstStart + 1) + expanded + formula.Substring(cellEnd);
                        start = formula.Length - cellEnd;
                    }
                    else
                    {
                        start = offset + start;
                    }
                }
                else
                {
                    start = offset + start;
                }
            }
            else
            {
                start = offset + start;
            }

            // IndexOf returns -1 when no '!' remains, so offset becomes 0 and the loop ends.
            // Otherwise the +1 makes offset relative to start.
            offset = formula.Substring(start + 1).IndexOf('!') + 1;
        }

        // Turns the temporary separators back into '!' after all ranges have been expanded.
        formula = formula.Replace('\u0083', '!');
    }
}
