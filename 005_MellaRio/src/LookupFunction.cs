/*
 * Finds where a value sits within one row or column of a range or array and returns its 1-based
 * position, or an error value when nothing qualifies. Evaluate reads the arguments from the
 * formula node: the value to find, the range or array to search, and an optional match type
 * clamped to -1, 0 or 1. It turns the second argument into a jagged object array. FindMatch then
 * picks the scan direction and dispatches by value type: numbers and dates go to MatchNumber,
 * which scans linearly, and everything else goes to MatchText, which binary-searches for -1 and 1
 * and scans with wildcards for 0. Both helpers return 0-based offsets, and FindMatch adds one.
 * Cell objects met in the array are resolved through the evaluator and written back into it, so
 * the array is modified as a side effect.
 */
using System;

internal class LookupFunction
{
    /// <summary>
    /// The evaluator evaluates argument nodes, builds range arrays and resolves Cell entries. The
    /// workbook supplies sheets and the options used when converting numbers and dates.
    /// </summary>
    private FormulaEvaluator evaluator;
    private Workbook2 workbook;
    internal LookupFunction(FormulaEvaluator evaluator, Workbook2 workbook)
    {
        this.evaluator = evaluator;
        this.workbook = workbook;
    }
    /// <summary>
    /// Arguments are read by index: 0 is the value to find, 1 is the range or array to search, and
    /// the optional 2 is the match type. Error values from any of them are returned as the result.
    /// </summary>
    internal object Evaluate(FormulaNode node, Cell cell)
    {
        object lookupValue = this.evaluator.Evaluate((FormulaNode)node.method_8()[0], cell);
        // A blank lookup value becomes 0. This also guarantees FindMatch can call GetType on it
        // without meeting null.
        if (lookupValue == null)
        {
            lookupValue = (double)0;
        }
        if (lookupValue is FormulaError)
        {
            return lookupValue;
        }
        // With only two arguments the match type stays 1, the ascending approximate search.
        int matchType = 1;
        if (node.method_8().Count == 3)
        {
            // The match-type argument is converted with the workbook options, and any result that
            // is not a double, such as an error, is returned as it stands.
            object typeValue = ValueConverter.smethod_31(this.evaluator.Evaluate((FormulaNode)node.method_8()[2], cell), this.workbook.Options().method_1());
            if (!(typeValue is double))
            {
                return typeValue;
            }
            // The cast truncates toward zero before the sign is clamped. So 2.9 becomes 2 and then
            // 1, -0.5 becomes 0 (exact match), and -3 becomes -1; only -1, 0 and 1 ever reach the
            // helpers.
            matchType = (int)((double)typeValue);
            if (matchType < 0)
            {
                matchType = -1;
            }
            else if (matchType > 0)
            {
                matchType = 1;
            }
        }
        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        Worksheet4 sheet = null;
        object lookupArray = this.evaluator.Evaluate((FormulaNode)node.method_8()[1], cell);
        object[][] values = null;
        // A range reference is turned into values by asking the evaluator for that sheet's cells
        // within the reference's row and column bounds.
        if (lookupArray is ViewState2)
        {
            ViewState2 range = (ViewState2)lookupArray;
            sheet = this.workbook.Sheets().method_35(range.Y);
            firstRow = range.struct80_0.int_0;
            firstColumn = range.struct80_0.int_2;
            lastRow = range.struct80_0.int_1;
            // When the sheet's method_10().method_140() reports -1, the lookup fails with const_2
            // before any range is built.
            if (sheet.method_10().method_140() == -1)
            {
                return FormulaError.const_2;
            }
            lastColumn = range.struct80_0.int_3;
            int sheetIndex = sheet.method_127();
            // The absolute bounds are kept so that FindMatch can derive the searched length from
            // them. The returned values are indexed from zero, however.
            values = (object[][])this.evaluator.FindOrBuildRange(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, true, true).object_0;
        }
        else
        {
            // Anything other than a range or a jagged array, such as a single number, cannot be
            // searched and yields const_2.
            if (!(lookupArray is object[][]))
            {
                return FormulaError.const_2;
            }
            values = (object[][])lookupArray;
            firstRow = 0;
            lastRow = values.Length - 1;
            firstColumn = 0;
            // For an in-memory array the width is taken from its first row.
            lastColumn = values[0].Length - 1;
        }
        return this.FindMatch(lookupValue, values, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }
    /// <summary>
    /// The bounds are used only to work out the searched length. Every offset into values, and
    /// every returned offset, counts from zero.
    /// </summary>
    private object FindMatch(object lookupValue, object[][] values, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
    {
        // By default the first column is scanned down the rows. A range of rows 3 to 7 and columns
        // 2 to 4 gives vertical = true, line = 0 and end = 4, so columns 3 and 4 are never
        // examined.
        bool vertical = true;
        int line = 0;
        int start = 0;
        int end = lastRow - firstRow;
        // Only a single row with more than one column is scanned across. A single cell stays
        // vertical with end = 0.
        if (firstRow == lastRow)
        {
            vertical = lastColumn == firstColumn;
            if (!vertical)
            {
                line = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }
        object result = FormulaError.const_8;
        switch (System.Type.GetTypeCode(lookupValue.GetType()))
        {
            case System.TypeCode.Double:
                result = this.MatchNumber((double)lookupValue, values, start, end, line, vertical, matchType);
                break;

            // A date is converted to a number under the workbook options, so it can be compared
            // with numeric items.
            case System.TypeCode.DateTime:
                result = this.MatchNumber(DateConverter.smethod_15((DateTime)lookupValue, this.workbook.Options().method_1()), values, start, end, line, vertical, matchType);
                break;

            case System.TypeCode.String:
                result = this.MatchText((string)lookupValue, values, start, end, line, vertical, matchType);
                break;

            // The default branch covers arrays and also types such as bool. Those are matched as
            // their ToString text, for example "True".
            default:
                // An array of lookup values is matched element by element, giving a jagged array
                // of 1-based positions in the same shape.
                if (lookupValue is Array)
                {
                    Array outer = (Array)lookupValue;
                    object[][] matches = new object[outer.Length][];
                    for (int i = 0; i < outer.Length; i++)
                    {
                        Array inner = (Array)outer.GetValue(i);
                        // A null inner row leaves its slot in matches null, and a null element
                        // leaves its position null.
                        if (inner != null)
                        {
                            matches[i] = new object[inner.Length];
                            for (int j = 0; j < inner.Length; j++)
                            {
                                lookupValue = inner.GetValue(j);
                                if (lookupValue != null)
                                {
                                    switch (System.Type.GetTypeCode(lookupValue.GetType()))
                                    {
                                        case System.TypeCode.Double:
                                            result = this.MatchNumber((double)lookupValue, values, start, end, line, vertical, matchType);
                                            break;

                                        case System.TypeCode.DateTime:
                                            result = this.MatchNumber(DateConverter.smethod_15((DateTime)lookupValue, this.workbook.Options().method_1()), values, start, end, line, vertical, matchType);
                                            break;

                                        case System.TypeCode.String:
                                            result = this.MatchText((string)lookupValue, values, start, end, line, vertical, matchType);
                                            break;

                                        default:
                                            result = this.MatchText(lookupValue.ToString(), values, start, end, line, vertical, matchType);
                                            break;
                                    }
                                    // The first element that finds no match ends the whole call,
                                    // and its error replaces the array of positions.
                                    if (!(result is double))
                                    {
                                        return result;
                                    }
                                    matches[i][j] = ((double)result) + 1.0;
                                }
                            }
                        }
                    }
                    return matches;
                }
                result = this.MatchText(lookupValue.ToString(), values, start, end, line, vertical, matchType);
                break;
        }
        // The helpers return 0-based offsets, so an offset of 2 becomes position 3. Error values
        // pass through unchanged.
        if (result is double)
        {
            return (((double)result) + 1.0);
        }
        return result;
    }
    /// <summary>
    /// Returns the 0-based offset as a double, or const_2. The -1 and 1 searches compare
    /// upper-cased text and assume the items are sorted; the 0 search does not.
    /// </summary>
    private object MatchText(string lookupText, object[][] values, int start, int end, int line, bool vertical, int matchType)
    {
        int position = -1;
        string upperText = lookupText;
        // Upper-casing once here means every comparison below is between upper-cased strings, so
        // case is ignored.
        upperText = upperText.ToUpper();
        switch (matchType)
        {
            // This is a binary search over items sorted in descending order, and it finds the
            // smallest item that is not less than the lookup. For "E","C","A" and lookup "D", "C"
            // is probed first, then "E", which becomes the candidate; offset 0 is returned.
            case -1:
            {
                int middle = -1;
                while (start <= end)
                {
                    middle = (start + end) / 2;
                    object item = null;
                    if (vertical)
                    {
                        if ((values[middle] != null) && (values[middle][line] != null))
                        {
                            item = values[middle][line];
                            if (item is Cell)
                            {
                                item = this.evaluator.method_214((Cell)item);
                                // The resolved value replaces the Cell in the array, so later
                                // probes and later lookups on the same array skip resolution.
                                values[middle][line] = item;
                            }
                        }
                    }
                    else if ((values[line] != null) && (values[line][middle] != null))
                    {
                        item = values[line][middle];
                        if (item is Cell)
                        {
                            item = this.evaluator.method_214((Cell)item);
                            values[line][middle] = item;
                        }
                    }
                    // A blank midpoint gives no ordering to follow. So the right half is searched
                    // recursively, then the left half, and the best candidate found so far is the
                    // fallback when both fail. Each recursive call starts with its own position of
                    // -1.
                    if (item == null)
                    {
                        object found = this.MatchText(upperText, values, middle + 1, end, line, vertical, matchType);
                        if (found is FormulaError)
                        {
                            found = this.MatchText(upperText, values, start, middle - 1, line, vertical, matchType);
                        }
                        if (found is FormulaError && position != -1)
                        {
                            return (double)position;
                        }
                        return found;
                    }
                    string itemText = item.ToString().ToUpper();
                    // String.CompareTo uses a culture-sensitive ordering, so the assumed sort
                    // order must follow that ordering.
                    int comparison = upperText.CompareTo(itemText);
                    if (comparison == 0)
                    {
                        position = middle;
                        // On an exact hit the walk moves backward to the earliest item in the run
                        // of equal items. It skips blanks and stops at the first item that
                        // differs; the walk runs down to index 0 rather than to start.
                        for (int index = middle; index >= 0; index--)
                        {
                            item = null;
                            if (vertical)
                            {
                                if ((values[index] != null) && (values[index][line] != null))
                                {
                                    item = values[index][line];
                                    if (item is Cell)
                                    {
                                        item = this.evaluator.method_214((Cell)item);
                                        values[index][line] = item;
                                    }
                                }
                            }
                            else if ((values[line] != null) && (values[line][index] != null))
                            {
                                item = values[line][index];
                                if (item is Cell)
                                {
                                    item = this.evaluator.method_214((Cell)item);
                                    values[line][index] = item;
                                }
                            }
                            if (item != null)
                            {
                                itemText = item.ToString().ToUpper();
                                if (itemText != upperText)
                                {
                                    break;
                                }
                                position = index;
                            }
                        }
                        return (double)position;
                    }
                    // A negative comparison means the item is larger than the lookup, so it
                    // becomes the candidate. The search then moves right, toward smaller items in
                    // a descending list.
                    if (comparison < 0)
                    {
                        position = middle;
                        start = middle + 1;
                        continue;
                    }
                    end = middle - 1;
                }
                if (position != -1)
                {
                    return (double)position;
                }
                return FormulaError.const_2;
            }
            // This exact search is linear and needs no sort order. It compares the original, not
            // upper-cased, text through TextUtilities.CompareWildcard, returns the first item that
            // matches, and skips blanks.
            case 0:
            {
                for (int index = start; index <= end; index++)
                {
                    object item = null;
                    if (vertical)
                    {
                        if ((values[index] != null) && (values[index][line] != null))
                        {
                            item = values[index][line];
                            if (item is Cell)
                            {
                                item = this.evaluator.method_214((Cell)item);
                                values[index][line] = item;
                            }
                        }
                    }
                    else if ((values[line] != null) && (values[line][index] != null))
                    {
                        item = values[line][index];
                        if (item is Cell)
                        {
                            item = this.evaluator.method_214((Cell)item);
                            values[line][index] = item;
                        }
                    }
                    if (item != null)
                    {
                        string itemText = item.ToString();
                        if (TextUtilities.CompareWildcard(lookupText, itemText, true) == 0)
                        {
                            return (double)index;
                        }
                    }
                }
                return FormulaError.const_2;
            }
            // This is a binary search over items sorted in ascending order, and it finds the
            // largest item not greater than the lookup. For "A","C","E" and lookup "D", "C" at
            // offset 1 becomes the candidate, "E" narrows end to 1, and offset 1 is returned.
            case 1:
            {
                int middle = -1;
                while (start <= end)
                {
                    middle = (start + end) / 2;
                    object item = null;
                    if (vertical)
                    {
                        if ((values[middle] != null) && (values[middle][line] != null))
                        {
                            item = values[middle][line];
                            if (item is Cell)
                            {
                                item = this.evaluator.method_214((Cell)item);
                                values[middle][line] = item;
                            }
                        }
                    }
                    else if ((values[line] != null) && (values[line][middle] != null))
                    {
                        item = values[line][middle];
                        if (item is Cell)
                        {
                            item = this.evaluator.method_214((Cell)item);
                            values[line][middle] = item;
                        }
                    }
                    if (item == null)
                    {
                        object found = this.MatchText(upperText, values, middle + 1, end, line, vertical, matchType);
                        if (found is FormulaError)
                        {
                            found = this.MatchText(upperText, values, start, middle - 1, line, vertical, matchType);
                        }
                        if (found is FormulaError && position != -1)
                        {
                            return (double)position;
                        }
                        return found;
                    }
                    string itemText = item.ToString().ToUpper();
                    int comparison = upperText.CompareTo(itemText);
                    if (comparison == 0)
                    {
                        position = middle;
                        // On an exact hit the walk moves forward, no further than end, to the last
                        // item in the run of equal items, skipping blanks.
                        for (int index = middle + 1; index <= end; index++)
                        {
                            item = null;
                            if (vertical)
                            {
                                if ((values[index] != null) && (values[index][line] != null))
                                {
                                    item = values[index][line];
                                    if (item is Cell)
                                    {
                                        item = this.evaluator.method_214((Cell)item);
                                        values[index][line] = item;
                                    }
                                }
                            }
                            else if ((values[line] != null) && (values[line][index] != null))
                            {
                                item = values[line][index];
                                if (item is Cell)
                                {
                                    item = this.evaluator.method_214((Cell)item);
                                    values[line][index] = item;
                                }
                            }
                            if (item != null)
                            {
                                itemText = item.ToString().ToUpper();
                                if (itemText != upperText)
                                {
                                    break;
                                }
                                position = index;
                            }
                        }
                        return (double)position;
                    }
                    // A positive comparison means the item sorts below the lookup, so it is a
                    // candidate and larger items lie to the right.
                    if (comparison > 0)
                    {
                        position = middle;
                        start = middle + 1;
                        continue;
                    }
                    end = middle - 1;
                }
                if (position != -1)
                {
                    return (double)position;
                }
                return FormulaError.const_2;
            }
        }
        // Because the match type was clamped, this return is reached only when a switch case
        // produces no result of its own.
        return FormulaError.const_2;
    }
    /// <summary>
    /// Scans linearly for every match type and considers only items that are doubles. For -1 and 1
    /// it relies on sorted data and stops at the first item that breaks the bound.
    /// </summary>
    private object MatchNumber(double lookupNumber, object[][] values, int start, int end, int line, bool vertical, int matchType)
    {
        int position = -1;
        for (int i = start; i <= end; i++)
        {
            object item = null;
            if (vertical)
            {
                if ((values[i] != null) && (values[i][line] != null))
                {
                    item = values[i][line];
                    if (item is Cell)
                    {
                        item = this.evaluator.method_214((Cell)item);
                        values[i][line] = item;
                    }
                }
            }
            else if ((values[line] != null) && (values[line][i] != null))
            {
                item = values[line][i];
                if (item is Cell)
                {
                    item = this.evaluator.method_214((Cell)item);
                    values[line][i] = item;
                }
            }
            // Non-numeric items such as text are skipped entirely. They neither match nor end an
            // approximate scan.
            if ((item != null) && (item is double))
            {
                double number = (double)item;
                // Comparing the difference with double.Epsilon, the smallest positive double,
                // amounts to exact equality.
                if (Math.Abs(lookupNumber - number) < double.Epsilon)
                {
                    // For match types 0 and -1 the first equal item wins. For 1 the scan extends
                    // to the last item in the following run of equal numbers, skipping non-numeric
                    // items.
                    if (matchType != 1)
                    {
                        return (double)i;
                    }
                    position = i;
                    for (int next = i + 1; next <= end; next++)
                    {
                        item = null;
                        if (vertical)
                        {
                            if ((values[next] != null) && (values[next][line] != null))
                            {
                                item = values[next][line];
                                if (item is Cell)
                                {
                                    item = this.evaluator.method_214((Cell)item);
                                    values[next][line] = item;
                                }
                            }
                        }
                        else if ((values[line] != null) && (values[line][next] != null))
                        {
                            item = values[line][next];
                            if (item is Cell)
                            {
                                item = this.evaluator.method_214((Cell)item);
                                values[line][next] = item;
                            }
                        }
                        if ((item != null) && (item is double))
                        {
                            number = (double)item;
                            if (!(Math.Abs(lookupNumber - number) < double.Epsilon))
                            {
                                break;
                            }
                            position = next;
                        }
                    }
                    return (double)position;
                }
                if (matchType == -1)
                {
                    // In a descending list the scan stops at the first item smaller than the
                    // lookup. For 30, 20, 10 and lookup 25, offset 0 is kept and 20 ends the scan,
                    // returning 0.
                    if (!(lookupNumber <= number))
                    {
                        if (position == -1)
                        {
                            return FormulaError.const_2;
                        }
                        return (double)position;
                    }
                    position = i;
                }
                else if (matchType == 1)
                {
                    // In an ascending list the scan stops at the first item larger than the
                    // lookup. For 10, 20, 30 and lookup 25, offsets 0 and 1 are kept and 30 ends
                    // the scan, returning 1.
                    if (!(lookupNumber >= number))
                    {
                        if (position == -1)
                        {
                            return FormulaError.const_2;
                        }
                        return (double)position;
                    }
                    position = i;
                }
            }
        }
        // When the scan runs off the end, an approximate search returns its last candidate: for
        // 10, 20, 30 and lookup 99 that is offset 2. An exact search that found nothing returns
        // const_2.
        if (matchType != 0)
        {
            if (position != -1)
            {
                return (double)position;
            }
            return FormulaError.const_2;
        }
        return FormulaError.const_2;
    }
}
