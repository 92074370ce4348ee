/*
 * Works out the 1-based position of a lookup value inside a one-row or one-column range, given a
 * lookup argument, a range argument and an optional match type. BuildValue evaluates the argument
 * nodes, turns the range into a jagged object array and hands it to Match. Match picks the search
 * direction and dispatches on the lookup value's type to MatchNumber or MatchString, which return
 * a 0-based position or an ErrorValue. ReadCell is the single cell reader both searches use, and
 * it writes evaluated cells back into the shared table.
 */
using System;

internal class ArrayFiller
{
    /// <summary>
    /// Evaluates argument nodes, reads cell areas into arrays and evaluates deferred cells found in
    /// the table.
    /// </summary>
    private sprᮦ evaluator;
    /// <summary>
    /// Supplies the sheets behind cell references and the setting passed to ValueConverter and
    /// DateConverter.
    /// </summary>
    private Workbook workbook;

    internal ArrayFiller(sprᮦ evaluator, Workbook workbook)
    {
        this.evaluator = evaluator;
        this.workbook = workbook;
    }

    /// <summary>
    /// Child 0 is the lookup value, child 1 the range and the optional child 2 the match type; any
    /// other child count uses match type 1.
    /// </summary>
    internal object BuildValue(FormulaNode node, EvaluationContext context)
    {
        object lookupValue = this.evaluator.ឫ((FormulaNode)node.ᜃ()[0], context);
        // An empty lookup argument is searched as the number 0.
        if (lookupValue == null)
            lookupValue = 0d;
        if (lookupValue is ErrorValue)
            return lookupValue;

        int matchType = 1;
        if (node.ᜃ().Count == 3)
        {
            // A match type that does not convert to a double is returned unchanged as the result.
            object typeValue = ValueConverter.ᜁ(this.evaluator.ឫ((FormulaNode)node.ᜃ()[2], context), this.workbook.ᜧ().mcx());
            if (!(typeValue is double))
                return typeValue;
            // The value is truncated before its sign is taken, so 2.7 becomes 1 and -0.5 truncates
            // to 0, giving an exact match.
            matchType = (int)(double)typeValue;
            if (matchType < 0)
                matchType = -1;
            else if (matchType > 0)
                matchType = 1;
        }

        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        object[][] table;
        object range = this.evaluator.ឫ((FormulaNode)node.ᜃ()[1], context);
        // A cell reference is read as a table of the referenced area; its bounds only give the
        // search length, since Match indexes the table from 0.
        if (range is CellReference)
        {
            CellReference reference = (CellReference)range;
            ArrayCursor sheet = this.workbook.oku().ᜊ(reference.ᜁ);
            firstRow = reference.ᜃ.nwb;
            firstColumn = reference.ᜃ.ᜂ;
            lastRow = reference.ᜃ.ᜁ;
            // The reference is rejected with an error before any cells are read when the sheet's
            // gvp().ᜃ() is -1.
            if (sheet.gvp().ᜃ() == -1)
                return ErrorValue.ᜂ;
            lastColumn = reference.ᜃ.ᜃ;
            table = (object[][])this.evaluator.ᜀ(sheet.gwm(), firstRow, firstColumn, lastRow, lastColumn, true, true).ᜅ;
        }
        else if (range is object[][])
        {
            // The column count of an in-memory array comes from its first row only.
            table = (object[][])range;
            firstRow = 0;
            lastRow = table.Length - 1;
            firstColumn = 0;
            lastColumn = table[0].Length - 1;
        }
        else
        {
            return ErrorValue.ᜂ;
        }
        return this.Match(lookupValue, table, firstRow, lastRow, firstColumn, lastColumn, matchType);
    }

    /// <summary>
    /// Returns true when every element from rangeStartIndex to rangeEndIndex inclusive is null, and
    /// also when the range is empty.
    /// </summary>
    private bool IsEmpty(object[] containerData, int rangeStartIndex, int rangeEndIndex)
    {
        for (int num = rangeStartIndex; num <= rangeEndIndex; num++)
        {
            if (containerData[num] != null)
                return false;
        }
        return true;
    }

    private object Match(object lookupValue, object[][] table, int firstRow, int lastRow, int firstColumn, int lastColumn, int matchType)
    {
        bool vertical = true;
        int index = 0;
        int start = 0;
        // By default the search runs down the first column (index 0) across rows 0 to end, so an
        // area of several rows and columns is searched only in its first column.
        int end = lastRow - firstRow;
        if (firstRow == lastRow)
        {
            // Only a single row of two or more cells is searched horizontally; a single cell stays
            // vertical.
            vertical = lastColumn == firstColumn;
            if (!vertical)
            {
                index = 0;
                start = 0;
                end = lastColumn - firstColumn;
            }
        }

        object result = ErrorValue.ᜈ;
        switch (Type.GetTypeCode(lookupValue.GetType()))
        {
            case TypeCode.Double:
                result = this.MatchNumber((double)lookupValue, table, start, end, index, vertical, matchType);
                break;
            case TypeCode.DateTime:
                // Dates are converted to their numeric form and matched as numbers.
                result = this.MatchNumber(DateConverter.ᜀ((DateTime)lookupValue, this.workbook.ᜧ().mcx()), table, start, end, index, vertical, matchType);
                break;
            case TypeCode.String:
                result = this.MatchString((string)lookupValue, table, start, end, index, vertical, matchType);
                break;
            default:
                // An array lookup value yields an array of the same shape holding a 1-based
                // position for each element; null rows and null items stay null.
                if (lookupValue is Array)
                {
                    Array values = (Array)lookupValue;
                    object[][] results = new object[values.Length][];
                    for (int row = 0; row < values.Length; row++)
                    {
                        Array rowValues = (Array)values.GetValue(row);
                        if (rowValues == null)
                            continue;
                        results[row] = new object[rowValues.Length];
                        for (int column = 0; column < rowValues.Length; column++)
                        {
                            object item = rowValues.GetValue(column);
                            if (item == null)
                                continue;
                            switch (Type.GetTypeCode(item.GetType()))
                            {
                                case TypeCode.Double:
                                    result = this.MatchNumber((double)item, table, start, end, index, vertical, matchType);
                                    break;
                                case TypeCode.DateTime:
                                    result = this.MatchNumber(DateConverter.ᜀ((DateTime)item, this.workbook.ᜧ().mcx()), table, start, end, index, vertical, matchType);
                                    break;
                                case TypeCode.String:
                                    result = this.MatchString((string)item, table, start, end, index, vertical, matchType);
                                    break;
                                default:
                                    result = this.MatchString(item.ToString(), table, start, end, index, vertical, matchType);
                                    break;
                            }
                            // The first element that does not match ends the whole call with that
                            // error instead of an array.
                            if (!(result is double))
                                return result;
                            results[row][column] = (double)result + 1d;
                        }
                    }
                    return results;
                }
                result = this.MatchString(lookupValue.ToString(), table, start, end, index, vertical, matchType);
                break;
        }
        // The searches return 0-based positions, so a match at position 2 is reported as 3.
        if (result is double)
            return (double)result + 1d;
        return result;
    }

    private object ReadCell(object[][] table, int position, int index, bool vertical)
    {
        // Vertical searches move along rows and read column index; horizontal searches read row
        // index and move along its columns. A missing row reads as null.
        object[] line = vertical ? table[position] : table[index];
        if (line == null)
            return null;
        int offset = vertical ? index : position;
        object value = line[offset];
        // A deferred cell is evaluated once and its value stored back into the table, so later
        // reads of the same cell reuse it.
        if (value is EvaluationContext)
        {
            value = this.evaluator.ᜀ((EvaluationContext)value);
            line[offset] = value;
        }
        return value;
    }

    private object MatchString(string lookupText, object[][] table, int low, int high, int index, bool vertical, int matchType)
    {
        int found = -1;
        // The text is uppercased once; recursive calls receive the uppercased text, and
        // comparisons use the current culture.
        string upperText = lookupText.ToUpper();
        switch (matchType)
        {
            // Binary search for a range sorted in descending order: it keeps the last position
            // whose value is greater than the lookup text.
            case -1:
                while (low <= high)
                {
                    int middle = (low + high) / 2;
                    object value = this.ReadCell(table, middle, index, vertical);
                    // An empty middle cell gives no direction, so the upper half is searched
                    // first, then the lower half, falling back to any candidate already found.
                    if (value == null)
                    {
                        object result = this.MatchString(upperText, table, middle + 1, high, index, vertical, matchType);
                        if (result is ErrorValue)
                            result = this.MatchString(upperText, table, low, middle - 1, index, vertical, matchType);
                        if (result is ErrorValue && found != -1)
                            return (double)found;
                        return result;
                    }
                    int comparison = upperText.CompareTo(value.ToString().ToUpper());
                    if (comparison == 0)
                    {
                        found = middle;
                        // On an exact hit the scan moves forward over equal values, skipping empty
                        // cells, and returns the last of the run.
                        for (int next = middle + 1; next <= high; next++)
                        {
                            object nextValue = this.ReadCell(table, next, index, vertical);
                            if (nextValue == null)
                                continue;
                            if (nextValue.ToString().ToUpper() != upperText)
                                return (double)found;
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison > 0)
                    {
                        high = middle - 1;
                    }
                    else
                    {
                        found = middle;
                        low = middle + 1;
                    }
                }
                if (found == -1)
                    return ErrorValue.ᜂ;
                return (double)found;
            // Linear scan that returns the first cell for which TextComparer.ᜁ reports zero; the
            // range need not be sorted.
            case 0:
                for (int position = low; position <= high; position++)
                {
                    object value = this.ReadCell(table, position, index, vertical);
                    if (value == null)
                        continue;
                    if (TextComparer.ᜁ(lookupText, value.ToString(), true) == 0)
                        return (double)position;
                }
                return ErrorValue.ᜂ;
            // Binary search for an ascending range, keeping the last value below the lookup; for
            // APPLE, BANANA, CHERRY and lookup BLUE, BANANA at 1 becomes the candidate, CHERRY
            // lowers high, and 1 is returned.
            case 1:
                while (low <= high)
                {
                    int middle = (low + high) / 2;
                    object value = this.ReadCell(table, middle, index, vertical);
                    if (value == null)
                    {
                        object result = this.MatchString(upperText, table, middle + 1, high, index, vertical, matchType);
                        if (result is ErrorValue)
                            result = this.MatchString(upperText, table, low, middle - 1, index, vertical, matchType);
                        if (result is ErrorValue && found != -1)
                            return (double)found;
                        return result;
                    }
                    int comparison = upperText.CompareTo(value.ToString().ToUpper());
                    if (comparison == 0)
                    {
                        found = middle;
                        for (int next = middle + 1; next <= high; next++)
                        {
                            object nextValue = this.ReadCell(table, next, index, vertical);
                            if (nextValue == null)
                                continue;
                            if (nextValue.ToString().ToUpper() != upperText)
                                return (double)found;
                            found = next;
                        }
                        return (double)found;
                    }
                    if (comparison > 0)
                    {
                        found = middle;
                        low = middle + 1;
                    }
                    else
                    {
                        high = middle - 1;
                    }
                }
                if (found == -1)
                    return ErrorValue.ᜂ;
                return (double)found;
            default:
                return ErrorValue.ᜂ;
        }
    }

    /// <summary>
    /// Linear scan for every match type; cells that are not doubles are skipped, so text in a range
    /// never matches a number.
    /// </summary>
    private object MatchNumber(double lookupNumber, object[][] table, int low, int high, int index, bool vertical, int matchType)
    {
        int found = -1;
        int position = low;
        while (position <= high)
        {
            object value = this.ReadCell(table, position, index, vertical);
            if (value is double)
            {
                double number = (double)value;
                // No positive difference is smaller than double.Epsilon, so this test only passes
                // when the two numbers are equal.
                if (Math.Abs(lookupNumber - number) < double.Epsilon)
                {
                    // Match types 0 and -1 return the first equal cell; type 1 continues over
                    // further equal numbers and returns the last.
                    if (matchType != 1)
                        return (double)position;
                    found = position;
                    for (position++; position <= high; position++)
                    {
                        value = this.ReadCell(table, position, index, vertical);
                        if (!(value is double))
                            continue;
                        if (!(Math.Abs(lookupNumber - (double)value) < double.Epsilon))
                            return (double)found;
                        found = position;
                    }
                    return (double)found;
                }
                // Descending search: the first number smaller than the lookup ends it, returning
                // the last larger number, or an error if there was none.
                if (matchType == -1)
                {
                    if (lookupNumber > number)
                    {
                        if (found == -1)
                            return ErrorValue.ᜂ;
                        return (double)found;
                    }
                    found = position;
                }
                else if (matchType == 1)
                {
                    // Ascending search: for 10, 20, 30 and lookup 25, positions 0 and 1 become
                    // candidates, 30 stops the scan and 1 is returned.
                    if (lookupNumber < number)
                    {
                        if (found == -1)
                            return ErrorValue.ᜂ;
                        return (double)found;
                    }
                    found = position;
                }
            }
            position++;
        }
        // Reaching the end with no equal cell is an error for match type 0; the other types return
        // their last candidate if they found one.
        if (matchType == 0 || found == -1)
            return ErrorValue.ᜂ;
        return (double)found;
    }
}
