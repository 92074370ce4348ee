/*
 * Evaluates several spreadsheet text and lookup functions by evaluating argument nodes with
 * EvaluateOperand2 and returning a number, a string, a resolved value or an ErrorValue. FindText,
 * LookupText, ReplaceText and ReadRangeValue first check the argument count and throw a
 * FormulaException whose message includes the worksheet name and cell address. Arguments are
 * evaluated in order, and most null or error results end evaluation early. FindText and LookupText
 * reduce a one-cell array, held as an array of row arrays, to its single value. ReadRangeValue
 * scans a lookup vector from its end and passes the matching row or column offset to
 * ResolveReferenceValue, which reads that position from a worksheet range or a nested array.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns the 1-based position of the first argument's text inside the second's as a double,
    /// or an ErrorValue; ignoreCase sends both the two- and three-argument forms to
    /// StringFunctions.Search instead of the ordinal IndexOf path.
    /// </summary>
    private object FindText(FormulaNode node, EvaluationContext context, bool ignoreCase)
    {
        object findValue = null;
        string findText = null;
        object withinValue = null;
        System.Array nested = null;
        string withinText = null;
        int position = 0;
        object startValue = null;
        int start = 0;
        int index = 0;
        // Arguments 0 and 1 are always read below, so fewer than two is a formula error rather
        // than a #VALUE result.
        if (node.GetArguments() == null || node.GetArguments().Count < 2)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, RecordTableEnumerator.GetString("艀艠艑艪色艳艛艭", 19) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.GetString("艸艹艮艅艇艆艂艊艍艉艌豠豸豐豃", 19) + context.GetAddress());
        }
        findValue = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (findValue == null)
        {
            // A missing or empty search text yields the integer 1, not a double, before the second
            // argument is evaluated.
            return 1;
        }
        if (findValue is ErrorValue)
        {
            return findValue;
        }
        findText = findValue.ToString();
        if (findText == "")
        {
            return 1;
        }
        withinValue = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (withinValue == null)
        {
            return ErrorValue.ValueError;
        }
        // Only a 1x1 array is accepted: the outer array may hold one row and that row one value,
        // which then replaces the array. Any larger shape gives #VALUE.
        if (withinValue is System.Array)
        {
            nested = (System.Array)withinValue;
            if (nested.Length > 1)
            {
                return ErrorValue.ValueError;
            }
            nested = (System.Array)nested.GetValue(0);
            if (nested.Length > 1)
            {
                return ErrorValue.ValueError;
            }
            withinValue = nested.GetValue(0);
            if (withinValue == null)
            {
                return ErrorValue.ValueError;
            }
        }
        if (withinValue is ErrorValue)
        {
            return withinValue;
        }
        withinText = withinValue.ToString();
        if (withinText == "")
        {
            return ErrorValue.ValueError;
        }
        if (node.GetArguments().Count == 2)
        {
            if (ignoreCase)
            {
                return ValueConverter.ToNumber(StringFunctions.Search(findText, withinText), false);
            }
            // Case-sensitive two-argument path, e.g. finding "b" in "abc" gives IndexOf 1,
            // returned as 2.0.
            position = withinText.IndexOf(findText);
            if (position == -1)
            {
                return ErrorValue.ValueError;
            }
            position += 1;
            return (double)position;
        }
        startValue = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
        if (startValue == null)
        {
            return ErrorValue.ValueError;
        }
        // The third argument is used as a 0-based start index here and converted to 1-based only
        // for Search, so start 2 on "abcabc" searching "a" gives IndexOf 3 and a result of 4.0.
        start = ValueConverter.ToInteger(Engine, startValue, true);
        if (start < 0)
        {
            return ErrorValue.ValueError;
        }
        if (ignoreCase)
        {
            return StringFunctions.Search(findText, withinText, start + 1);
        }
        // A start at or past the end can never match the non-empty search text, and IndexOf would
        // throw for a start beyond the length.
        if (start >= withinText.Length)
        {
            return ErrorValue.ValueError;
        }
        index = withinText.IndexOf(findText, start);
        if (index == -1)
        {
            return ErrorValue.ValueError;
        }
        index += 1;
        return (double)index;
    }

    /// <summary>
    /// Uppercases both texts and passes them, the optional third value and the engine settings to
    /// StringFunctions.Lookup; a jagged-array first argument goes to the array overload instead.
    /// </summary>
    private object LookupText(FormulaNode node, EvaluationContext context, bool exactMatch)
    {
        object firstValue = null;
        string firstText = null;
        object secondValue = null;
        System.Array nested = null;
        string secondText = null;
        object thirdValue = null;
        if (node.GetArguments() == null || node.GetArguments().Count < 2)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, RecordTableEnumerator.GetString("艀艠艑艪色艳艛艭", 12) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.GetString("艸艹艮艅艇艆艂艊艍艉艌豠豸豐豃", 12) + context.GetAddress());
        }
        firstValue = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (firstValue == null)
        {
            return 1;
        }
        if (firstValue is ErrorValue)
        {
            return firstValue;
        }
        // Both texts are uppercased with the current culture so the Lookup call receives them in
        // one case.
        firstText = firstValue.ToString().ToUpper();
        secondValue = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (secondValue == null)
        {
            return ErrorValue.ValueError;
        }
        if (secondValue is ErrorValue)
        {
            return secondValue;
        }
        if (secondValue is System.Array)
        {
            nested = (System.Array)secondValue;
            if (nested.Length > 1)
            {
                return ErrorValue.ValueError;
            }
            nested = (System.Array)nested.GetValue(0);
            if (nested.Length > 1)
            {
                return ErrorValue.ValueError;
            }
            secondValue = nested.GetValue(0);
            if (secondValue == null)
            {
                return ErrorValue.ValueError;
            }
        }
        // An array second argument reaches this point only after being reduced to its single value
        // above.
        secondText = secondValue.ToString().ToUpper();
        if (secondText == "")
        {
            return ErrorValue.ValueError;
        }
        // A two-argument call leaves the third value null; a supplied argument that evaluates to
        // null is rejected with #VALUE.
        thirdValue = null;
        if (node.GetArguments().Count > 2)
        {
            thirdValue = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
            if (thirdValue == null)
            {
                return ErrorValue.ValueError;
            }
        }
        // For a jagged array the uppercased ToString of the first value is not used; the array
        // itself is passed.
        if (!(firstValue is object[][]))
        {
            return StringFunctions.Lookup(firstText, secondText, thirdValue, exactMatch, Engine.GetSettings());
        }
        else
        {
            return StringFunctions.Lookup((object[][])firstValue, secondText, thirdValue, exactMatch, Engine.GetSettings());
        }
    }

    /// <summary>
    /// Replaces length characters of the source starting at a 0-based start with the replacement
    /// text; useTextFunction delegates to StringFunctions.Replace with a 1-based start.
    /// </summary>
    private object ReplaceText(FormulaNode node, EvaluationContext context, bool useTextFunction)
    {
        object sourceValue = null;
        string source = null;
        object startValue = null;
        int start = 0;
        object lengthValue = null;
        int length = 0;
        object replacementValue = null;
        string replacement = null;
        if (node.GetArguments() == null || node.GetArguments().Count != 4)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, RecordTableEnumerator.GetString("艀艠艑艪色艳艛艭", 16) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.GetString("艸艹艮艅艇艆艂艊艍艉艌豠豸豐豃", 16) + context.GetAddress());
        }
        sourceValue = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        // ToText yields either a string or an ErrorValue, so the cast after the error check relies
        // on that.
        sourceValue = ValueConverter.ToText(sourceValue);
        if (sourceValue is ErrorValue)
        {
            return sourceValue;
        }
        source = (string)sourceValue;
        startValue = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (startValue != null)
        {
            start = ValueConverter.ToInteger(Engine, startValue, true);
            if (start < 0)
            {
                return ErrorValue.ValueError;
            }
        }
        else
        {
            return ErrorValue.ValueError;
        }
        lengthValue = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
        if (lengthValue == null)
        {
            return ErrorValue.ValueError;
        }
        length = ValueConverter.ToInteger(Engine, lengthValue, false);
        if (length < 0)
        {
            return ErrorValue.ValueError;
        }
        replacementValue = EvaluateOperand2((FormulaNode)node.GetArguments()[3], context);
        replacementValue = ValueConverter.ToText(replacementValue);
        if (replacementValue is ErrorValue)
        {
            return replacementValue;
        }
        replacement = (string)replacementValue;
        if (useTextFunction)
        {
            return StringFunctions.Replace(source, start + 1, length, replacement);
        }
        // An empty source becomes the replacement whatever the start and length.
        if (source == "")
        {
            return replacement;
        }
        // A start past the end appends, e.g. "abc" with start 5 gives "abc" plus the replacement.
        if (start >= source.Length)
        {
            return source + replacement;
        }
        // An overrunning span keeps only the prefix, e.g. "abcdef" with start 4 and length 5 gives
        // "abcd" plus the replacement.
        if (start + length > source.Length)
        {
            return source.Substring(0, start) + replacement;
        }
        else
        {
            // In-range span, e.g. "abcdef", start 2, length 3 and "X" give "ab" + "X" + "f" =
            // "abXf".
            return source.Substring(0, start) + replacement + source.Substring(start + length);
        }
    }


    /// <summary>
    /// Reads the argument list without a count check, so at least one argument must be present. The
    /// result is the second argument's text when that argument exists and is non-null, otherwise
    /// the first's.
    /// </summary>
    private object JoinText(FormulaNode node, EvaluationContext context)
    {
        object value = null;
        string text = null;
        string result = null;
        value = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        if (value == null)
        {
            // A null first argument returns null before the second argument is evaluated.
            return null;
        }
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }
        text = (string)value;
        result = text;
        if (node.GetArguments().Count > 1)
        {
            value = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
            if (value != null)
            {
                value = ValueConverter.ToText(value);
                if (value is ErrorValue)
                {
                    return value;
                }
                result = (string)value;
            }
        }
        return result;
    }

    /// <summary>
    /// With two arguments the lookup is delegated to ArrayPathResolver. With three, the lookup
    /// vector is scanned from its last entry toward its first, and the first entry whose comparison
    /// with the lookup value is zero or more selects the result position.
    /// </summary>
    private object ReadRangeValue(FormulaNode node, EvaluationContext context)
    {
        object lookupValue = null, lookupVector = null, resultVector = null;
        LayoutEntry resultRange = null;
        System.Array rows = null, row = null;
        int column = 0;
        object cellValue = null, columnComparison = null;
        double columnResult = 0d;
        int rowIndex = 0;
        System.Array rowValues = null;
        object firstValue = null, rowComparison = null;
        double rowResult = 0d;
        if (node.GetArguments() == null || node.GetArguments().Count < 2)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, RecordTableEnumerator.GetString("艀艠艑艪色艳艛艭", 18) + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.GetString("艸艹艮艅艇艆艂艊艍艉艌豠豸豐豃", 18) + context.GetAddress());
        }
        lookupValue = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        lookupVector = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        if (node.GetArguments().Count == 2)
        {
            return ArrayPathResolver.ResolvePath(lookupValue, lookupVector, Engine.GetSettings().IsCaseSensitive());
        }
        // The result vector is evaluated before the lookup value is validated, so its evaluation
        // runs even when #N/A or #VALUE follows.
        resultVector = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
        if (lookupValue == null)
        {
            return ErrorValue.NotAvailable;
        }
        if (lookupValue is System.Array)
        {
            return ErrorValue.ValueError;
        }
        if (resultVector is LayoutEntry)
        {
            resultRange = (LayoutEntry)resultVector;
            // A result range that spans both several rows and several columns is rejected; a
            // single row or single column is accepted.
            if (resultRange.Area.FirstRow != resultRange.Area.LastRow && resultRange.Area.FirstColumn != resultRange.Area.LastColumn)
            {
                return ErrorValue.NotAvailable;
            }
        }
        if (!(lookupVector is System.Array))
        {
            return ErrorValue.NotAvailable;
        }
        rows = (System.Array)lookupVector;
        // A one-row vector is scanned by column, e.g. a row {1,3,7} is visited at columns 2, 1, 0,
        // and the result is read at row offset 0 of that column.
        if (rows.Length == 1)
        {
            row = (System.Array)rows.GetValue(0);
            for (column = row.Length - 1; column >= 0; column--)
            {
                cellValue = row.GetValue(column);
                if (cellValue == null)
                {
                    // Empty cells are skipped; error cells still reach CompareValues, and an error
                    // comparison is returned as the result.
                    continue;
                }
                columnComparison = CriteriaComparer.CompareValues(lookupValue, cellValue, Engine.GetSettings().IsCaseSensitive(), true);
                if (columnComparison is ErrorValue)
                {
                    return columnComparison;
                }
                columnResult = (double)columnComparison;
                if (columnResult >= 0d)
                {
                    return ResolveReferenceValue(resultVector, 0, column);
                }
            }
            return ErrorValue.NotAvailable;
        }
        // Multi-row vectors are scanned bottom-up on their first column only, and the result is
        // read at column offset 0 of the matching row.
        for (rowIndex = rows.Length - 1; rowIndex >= 0; rowIndex--)
        {
            rowValues = (System.Array)rows.GetValue(rowIndex);
            if (rowValues == null)
            {
                continue;
            }
            firstValue = rowValues.GetValue(0);
            // Unlike the one-row path, an error in the first column is skipped rather than
            // compared.
            if (firstValue == null || firstValue is ErrorValue)
            {
                continue;
            }
            rowComparison = CriteriaComparer.CompareValues(lookupValue, firstValue, Engine.GetSettings().IsCaseSensitive(), true);
            if (rowComparison is ErrorValue)
            {
                return rowComparison;
            }
            rowResult = (double)rowComparison;
            if (rowResult >= 0d)
            {
                return ResolveReferenceValue(resultVector, rowIndex, 0);
            }
        }
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Maps a row and column offset onto a worksheet range, a nested array or a single value,
    /// returning null for any position outside the source.
    /// </summary>
    private object ResolveReferenceValue(object value, int rowOffset, int columnOffset)
    {
        System.Array rows = null;
        object row = null;
        System.Array columns = null;
        LayoutEntry entry;
        int rowIndex, columnIndex;
        EvaluationContext cell;
        if (value is LayoutEntry)
        {
            entry = (LayoutEntry)value;
            // Offsets are relative to the range's top-left cell, e.g. a range starting at row 4,
            // column 2 with offsets (0, 3) reads row 4, column 5.
            rowIndex = entry.Area.FirstRow + rowOffset;
            columnIndex = entry.Area.FirstColumn + columnOffset;
            cell = Engine.GetWorksheets().GetSheet(entry.Sheet).GetCells().GetCell(rowIndex, columnIndex, false);
            return GetOrCreateEntry(cell);
        }
        if (value == null)
        {
            return null;
        }
        if (value is System.Array)
        {
            rows = (System.Array)value;
            if (rowOffset >= rows.Length)
            {
                return null;
            }
            row = rows.GetValue(rowOffset);
            // A row that is itself an array is indexed by column; a non-array row acts as a single
            // column, so only column offset 0 returns it.
            if (row is System.Array)
            {
                columns = (System.Array)row;
                if (columnOffset >= columns.Length)
                {
                    return null;
                }
                return columns.GetValue(columnOffset);
            }
            if (columnOffset != 0)
            {
                return null;
            }
            return row;
        }
        // A scalar behaves as a 1x1 source and is returned only for offsets (0, 0).
        if (rowOffset != 0)
        {
            return null;
        }
        if (columnOffset != 0)
        {
            return null;
        }
        return value;
    }
}
