/*
 * Evaluates spreadsheet text-position, text-replacement and lookup functions for a formula node,
 * against the cell that holds the formula. Each method evaluates its argument nodes through ឫ and
 * checks each result for null, an error value (bfh) or a single-cell array before doing any string
 * or range work. Errors are returned as values, except that a wrong argument count throws xf.
 * Byte-oriented variants are handed to bbd helpers, while character variants work inline on .NET
 * strings. The lookup method uses GetValueAt to read the matched position from either an evaluated
 * array or a referenced range.
 */
using System;
using s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns the 1-based, case-sensitive position of the first argument within the second as a
    /// double, or an error value. Example: finding "lo" in "hello" gives IndexOf 3, which is
    /// returned as 4.
    /// </summary>
    private object CalculateFind(wn node, abl cell, bool isByteVersion)
    {
        int messageKey = 11;
        // A missing or too short argument list is a malformed formula, so this throws instead of
        // returning an error value.
        if (node.ᜃ() == null || node.ᜃ().Count < 2)
        {
            throw new xf(bsc.ᜅ, s.b("", messageKey) + cell.kco().ouz().ᜮ() + s.b("", messageKey) + cell.ᝀ());
        }

        object findValue = ឫ((wn)node.ᜃ()[0], cell);
        // A null or empty search text yields 1 as a boxed int, unlike the double results returned
        // below.
        if (findValue == null)
            return 1;
        if (findValue is bfh)
            return findValue;
        string findText = findValue.ToString();
        if (findText == "")
            return 1;

        object withinValue = ឫ((wn)node.ᜃ()[1], cell);
        if (withinValue == null)
            return bfh.ᜈ;
        // A range is accepted only when it holds exactly one cell, meaning an outer array of
        // length 1 whose single row also has length 1. That cell's value is then used as the text.
        if (withinValue is Array)
        {
            Array values = (Array)withinValue;
            if (values.Length > 1)
                return bfh.ᜈ;
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
                return bfh.ᜈ;
            withinValue = values.GetValue(0);
            if (withinValue == null)
                return bfh.ᜈ;
        }
        if (withinValue is bfh)
            return withinValue;
        string withinText = withinValue.ToString();
        if (withinText == "")
            return bfh.ᜈ;

        if (node.ᜃ().Count == 2)
        {
            // With two arguments, the byte variant's result from bbd.ᜀ is passed through bbc.ᜁ
            // with false.
            if (isByteVersion)
                return bbc.ᜁ(bbd.ᜀ(findText, withinText), false);
            int index = withinText.IndexOf(findText);
            if (index == -1)
                return bfh.ᜈ;
            index++;
            return (double)index;
        }

        object startValue = ឫ((wn)node.ᜃ()[2], cell);
        if (startValue == null)
            return bfh.ᜈ;
        // The character path uses the converted start directly as a 0-based IndexOf offset, while
        // the byte path receives start + 1. Example: a converted start of 2 with "c" in "abcabc"
        // gives IndexOf 2, which is returned as 3.
        int start = bbc.ᜀ(mpu, startValue, true);
        if (start < 0)
            return bfh.ᜈ;
        if (isByteVersion)
            return bbd.ᜀ(findText, withinText, start + 1);
        // Rejecting a start at or beyond the length returns an error value where IndexOf would
        // throw for a start past the end.
        if (start >= withinText.Length)
            return bfh.ᜈ;
        int position = withinText.IndexOf(findText, start);
        if (position == -1)
            return bfh.ᜈ;
        position++;
        return (double)position;
    }

    /// <summary>
    /// Compares case-insensitively by upper-casing both texts, then leaves the start handling and
    /// the matching to bbd.ᜀ with mpu.ᜧ(). Unlike the case-sensitive method, an empty search text
    /// is not special-cased, and an error in the second argument is checked before array
    /// unwrapping.
    /// </summary>
    private object CalculateSearch(wn node, abl cell, bool isByteVersion)
    {
        int messageKey = 11;
        if (node.ᜃ() == null || node.ᜃ().Count < 2)
        {
            throw new xf(bsc.ᜅ, s.b("", messageKey) + cell.kco().ouz().ᜮ() + s.b("", messageKey) + cell.ᝀ());
        }

        object findValue = ឫ((wn)node.ᜃ()[0], cell);
        if (findValue == null)
            return 1;
        if (findValue is bfh)
            return findValue;
        string findText = findValue.ToString().ToUpper();

        object withinValue = ឫ((wn)node.ᜃ()[1], cell);
        if (withinValue == null)
            return bfh.ᜈ;
        if (withinValue is bfh)
            return withinValue;
        if (withinValue is Array)
        {
            Array values = (Array)withinValue;
            if (values.Length > 1)
                return bfh.ᜈ;
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
                return bfh.ᜈ;
            withinValue = values.GetValue(0);
            if (withinValue == null)
                return bfh.ᜈ;
        }
        string withinText = withinValue.ToString().ToUpper();
        if (withinText == "")
            return bfh.ᜈ;

        object startValue = null;
        if (node.ᜃ().Count > 2)
        {
            startValue = ឫ((wn)node.ᜃ()[2], cell);
            if (startValue == null)
                return bfh.ᜈ;
        }

        // A jagged-array first argument is passed as the array itself rather than as its ToString
        // text.
        if (findValue is object[][])
            return bbd.ᜀ((object[][])findValue, withinText, startValue, isByteVersion, mpu.ᜧ());
        return bbd.ᜀ(findText, withinText, startValue, isByteVersion, mpu.ᜧ());
    }

    /// <summary>
    /// Requires exactly four arguments: text, start, count and new text. In the character path the
    /// converted start is a 0-based Substring index. Example: "abcdef" with start 1, count 2 and
    /// "XY" gives "a" + "XY" + "def" = "aXYdef".
    /// </summary>
    private object CalculateReplace(wn node, abl cell, bool isByteVersion)
    {
        int messageKey = 8;
        if (node.ᜃ() == null || node.ᜃ().Count != 4)
        {
            throw new xf(bsc.ᜅ, s.b("", messageKey) + cell.kco().ouz().ᜮ() + s.b("", messageKey) + cell.ᝀ());
        }

        object textValue = ឫ((wn)node.ᜃ()[0], cell);
        textValue = bbc.ᜀ(textValue);
        if (textValue is bfh)
            return textValue;
        string text = (string)textValue;

        object startValue = ឫ((wn)node.ᜃ()[1], cell);
        if (startValue == null)
            return bfh.ᜈ;
        int start = bbc.ᜀ(mpu, startValue, true);
        if (start < 0)
            return bfh.ᜈ;

        object countValue = ឫ((wn)node.ᜃ()[2], cell);
        if (countValue == null)
            return bfh.ᜈ;
        int count = bbc.ᜀ(mpu, countValue, false);
        if (count < 0)
            return bfh.ᜈ;

        object newValue = ឫ((wn)node.ᜃ()[3], cell);
        newValue = bbc.ᜀ(newValue);
        string newText = (string)newValue;

        if (isByteVersion)
            return bbd.ᜀ(text, start + 1, count, newText);
        if (text == "")
            return newText;
        // A start past the end appends the new text, and a count running past the end drops the
        // whole tail.
        if (start >= text.Length)
            return text + newText;
        if (start + count > text.Length)
            return text.Substring(0, start) + newText;
        return text.Substring(0, start) + newText + text.Substring(start + count);
    }

    /// <summary>
    /// Returns the second argument's text when there is one and it is not null, otherwise the first
    /// argument's text. An error from either argument is returned as it is, and a null first
    /// argument yields null.
    /// </summary>
    private object SelectTextArgument(wn node, abl cell)
    {
        string result = null;
        object value = ឫ((wn)node.ᜃ()[0], cell);
        if (value == null)
            return null;
        value = bbc.ᜀ(value);
        if (value is bfh)
            return value;
        result = (string)value;

        if (node.ᜃ().Count <= 1)
            return result;
        value = ឫ((wn)node.ᜃ()[1], cell);
        if (value == null)
            return result;
        value = bbc.ᜀ(value);
        if (value is bfh)
            return value;
        result = (string)value;
        return result;
    }

    /// <summary>
    /// The two-argument form is delegated to sprⅻ.ᜀ. The three-argument form scans the lookup
    /// vector from its last item to its first and returns the result-vector value at the first
    /// offset where sprᩊ.ᜀ compares as non-negative.
    /// </summary>
    private object CalculateLookup(wn node, abl cell)
    {
        int messageKey = 15;
        if (node.ᜃ() == null || node.ᜃ().Count < 2)
        {
            throw new xf(bsc.ᜅ, s.b("", messageKey) + cell.kco().ouz().ᜮ() + s.b("", messageKey) + cell.ᝀ());
        }

        object lookupValue = ឫ((wn)node.ᜃ()[0], cell);
        object lookupVector = ឫ((wn)node.ᜃ()[1], cell);
        if (node.ᜃ().Count == 2)
            return sprⅻ.ᜀ(lookupValue, lookupVector, mpu.ᜧ().mdd());

        object resultVector = ឫ((wn)node.ᜃ()[2], cell);
        if (lookupValue == null)
            return bfh.ᜂ;
        if (resultVector is sprᵚ)
        {
            sprᵚ range = (sprᵚ)resultVector;
            // The result range is refused only when its nwh differs from ᜁ and its ᜂ also differs
            // from ᜃ, so it must stay within a single row or a single column.
            if (range.ᜃ.nwh != range.ᜃ.ᜁ && range.ᜃ.ᜂ != range.ᜃ.ᜃ)
                return bfh.ᜂ;
        }
        if (lookupValue is Array)
            return bfh.ᜈ;
        if (!(lookupVector is Array))
            return bfh.ᜂ;

        Array rows = (Array)lookupVector;
        // A single-row vector is scanned by column, while any other vector is scanned down the
        // first item of each row. Null items are skipped, and in the row scan error items are
        // skipped as well.
        if (rows.Length == 1)
        {
            Array items = (Array)rows.GetValue(0);
            for (int column = items.Length - 1; column >= 0; column--)
            {
                object item = items.GetValue(column);
                if (item == null)
                    continue;
                object comparison = sprᩊ.ᜀ(lookupValue, item, mpu.ᜧ().mdd(), true);
                if (comparison is bfh)
                    return comparison;
                if ((double)comparison >= 0d)
                    return GetValueAt(resultVector, 0, column);
            }
            return bfh.ᜂ;
        }

        for (int row = rows.Length - 1; row >= 0; row--)
        {
            Array rowItems = (Array)rows.GetValue(row);
            object item = rowItems.GetValue(0);
            if (item == null || item is bfh)
                continue;
            object comparison = sprᩊ.ᜀ(lookupValue, item, mpu.ᜧ().mdd(), true);
            if (comparison is bfh)
                return comparison;
            if ((double)comparison >= 0d)
                return GetValueAt(resultVector, row, 0);
        }
        return bfh.ᜂ;
    }

    /// <summary>
    /// Returns null for offsets outside an array, reads flat arrays only at column 0, and returns a
    /// scalar source only at offset (0,0).
    /// </summary>
    private object GetValueAt(object source, int rowOffset, int columnOffset)
    {
        if (source == null)
            return source;

        if (source is Array)
        {
            Array rows = (Array)source;
            if (rowOffset >= rows.Length)
                return null;
            object rowValue = rows.GetValue(rowOffset);
            if (rowValue is Array)
            {
                Array items = (Array)rowValue;
                if (columnOffset >= items.Length)
                    return null;
                return items.GetValue(columnOffset);
            }
            if (columnOffset != 0)
                return null;
            return rowValue;
        }

        if (source is sprᵚ)
        {
            sprᵚ range = (sprᵚ)source;
            // Offsets are relative to the range's first row nwh and first column ᜂ. Example: a
            // range starting at row 4, column 2, read at offsets (0,3) reads the cell at row 4,
            // column 5.
            int row = range.ᜃ.nwh + rowOffset;
            int column = range.ᜃ.ᜂ + columnOffset;
            abl target = mpu.ola().ᜊ(range.ᜁ).gvx().ᜄ(row, column, false);
            return ᜀ(target);
        }

        if (rowOffset != 0 || columnOffset != 0)
            return null;
        return source;
    }
}
