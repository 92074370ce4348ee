/*
 * Evaluates text-search, text-replace, value-selection and lookup worksheet functions from a
 * parsed formula token. Each method takes its arguments from ptg.GetExpPtgs() and evaluates them
 * one at a time with Eval. Most bad input comes back as an ErrorPtg value rather than an
 * exception. FindText, MatchText, ReplaceText and LookupValue throw an xm only when the argument
 * list is absent or has the wrong size. LookupValue uses Search to turn a found position into the
 * value at the same position in its result argument.
 */
using System;
using MellaRio.Core.Spreadsheet.Calculate;
using MellaRio.Core.Spreadsheet.Formula;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class FormulaTextFunctions
    {
        private object FindText(Ptg ptg, SheetCalculateEngine cell, bool isArray)
        {
            // Too few argument tokens is a structural problem, so it throws instead of returning
            // an error value.
            if (ptg.GetExpPtgs() == null || ptg.GetExpPtgs().Count < 2)
                throw new xm(bsi.ᜅ, "" + cell.kdx().owl().ᜮ() + "" + cell.ᝀ());

            object findValue = Eval((Ptg)ptg.GetExpPtgs()[0], cell);

            // An empty or null search text counts as found at the first position, so 1 is returned
            // without evaluating the text to search in.
            if (findValue == null)
                return 1;

            if (findValue is ErrorPtg)
                return findValue;

            string findText = findValue.ToString();

            if (findText == "")
                return 1;

            object withinValue = Eval((Ptg)ptg.GetExpPtgs()[1], cell);

            if (withinValue == null)
                return ErrorPtg.Value;

            // A single-cell array result is unwrapped: the outer array must hold one row and that
            // row one element. For example, {{"abc"}} becomes "abc", while a two-element row gives
            // the value error.
            if (withinValue is System.Array)
            {
                System.Array values = (System.Array)withinValue;

                if (values.Length > 1)
                    return ErrorPtg.Value;

                values = (System.Array)values.GetValue(0);

                if (values.Length > 1)
                    return ErrorPtg.Value;

                withinValue = values.GetValue(0);

                if (withinValue == null)
                    return ErrorPtg.Value;
            }

            if (withinValue is ErrorPtg)
                return withinValue;

            string withinText = withinValue.ToString();

            if (withinText == "")
                return ErrorPtg.Value;

            // With only two arguments the search starts at offset 0, and the 0-based IndexOf
            // result is made 1-based. For example, finding "c" in "abc" gives index 2 and returns
            // 3.0.
            if (ptg.GetExpPtgs().Count == 2)
            {
                if (isArray)
                    return bbj.ᜁ(bbl.ᜀ(findText, withinText), false);

                int index = withinText.IndexOf(findText);
                if (index == -1)
                    return ErrorPtg.Value;
                index++;
                return (double)index;
            }

            object startValue = Eval((Ptg)ptg.GetExpPtgs()[2], cell);

            if (startValue == null)
                return ErrorPtg.Value;

            // The converted start is used below as a 0-based offset for IndexOf, while the array
            // path receives start + 1.
            int start = bbj.ᜀ(mrd, startValue, true);

            if (start < 0)
                return ErrorPtg.Value;

            if (isArray)
                return bbl.ᜀ(findText, withinText, start + 1);

            // IndexOf would throw for a start beyond the length, so such starts are rejected
            // first. For example, a start of 3 within "abc" gives the value error.
            if (start >= withinText.Length)
                return ErrorPtg.Value;

            // For example, finding "b" in "abcb" from start 2 gives index 3 and returns 4.0.
            int position = withinText.IndexOf(findText, start);
            if (position == -1)
                return ErrorPtg.Value;
            position++;
            return (double)position;
        }

        private object MatchText(Ptg ptg, SheetCalculateEngine cell, bool isArray)
        {
            if (ptg.GetExpPtgs() == null || ptg.GetExpPtgs().Count < 2)
                throw new xm(bsi.ᜅ, "" + cell.kdx().owl().ᜮ() + "" + cell.ᝀ());

            object source = Eval((Ptg)ptg.GetExpPtgs()[0], cell);

            if (source == null)
                return 1;

            if (source is ErrorPtg)
                return source;

            // The source and the pattern are both upper-cased with the current culture, which
            // removes case differences on the string path. An object[][] source is passed on
            // unchanged.
            string sourceText = source.ToString().ToUpper();
            object pattern = Eval((Ptg)ptg.GetExpPtgs()[1], cell);

            if (pattern == null)
                return ErrorPtg.Value;

            if (pattern is ErrorPtg)
                return pattern;

            // The same single-cell unwrapping as in FindText, applied here only to the pattern.
            if (pattern is System.Array)
            {
                System.Array values = (System.Array)pattern;

                if (values.Length > 1)
                    return ErrorPtg.Value;

                values = (System.Array)values.GetValue(0);

                if (values.Length > 1)
                    return ErrorPtg.Value;

                pattern = values.GetValue(0);

                if (pattern == null)
                    return ErrorPtg.Value;
            }

            string patternText = pattern.ToString().ToUpper();

            if (patternText == "")
                return ErrorPtg.Value;

            // A missing third argument stays null and is passed on, but a third argument that
            // evaluates to null is a value error.
            object option = null;

            if (ptg.GetExpPtgs().Count > 2)
            {
                option = Eval((Ptg)ptg.GetExpPtgs()[2], cell);

                if (option == null)
                    return ErrorPtg.Value;
            }

            if (source is object[][])
                return bbl.ᜀ((object[][])source, patternText, option, isArray, mrd.ᜧ());

            return bbl.ᜀ(sourceText, patternText, option, isArray, mrd.ᜧ());
        }

        private object ReplaceText(Ptg ptg, SheetCalculateEngine cell, bool isArray)
        {
            if (ptg.GetExpPtgs() == null || ptg.GetExpPtgs().Count != 4)
                throw new xm(bsi.ᜅ, "" + cell.kdx().owl().ᜮ() + "" + cell.ᝀ());

            object value = Eval((Ptg)ptg.GetExpPtgs()[0], cell);
            // The first and fourth arguments pass through bbj.ᜀ before being read as strings. An
            // ErrorPtg from the first is returned as the result.
            value = bbj.ᜀ(value);

            if (value is ErrorPtg)
                return value;

            string oldText = (string)value;
            object startValue = Eval((Ptg)ptg.GetExpPtgs()[1], cell);

            if (startValue == null)
                return ErrorPtg.Value;

            // The start is a 0-based offset in the splice below. For "abcdef" with start 1, count
            // 2 and "XY", the result is "a" + "XY" + "def" = "aXYdef".
            int start = bbj.ᜀ(mrd, startValue, true);

            if (start < 0)
                return ErrorPtg.Value;

            object countValue = Eval((Ptg)ptg.GetExpPtgs()[2], cell);

            if (countValue == null)
                return ErrorPtg.Value;

            int count = bbj.ᜀ(mrd, countValue, false);

            if (count < 0)
                return ErrorPtg.Value;

            object newValue = Eval((Ptg)ptg.GetExpPtgs()[3], cell);
            newValue = bbj.ᜀ(newValue);
            string newText = (string)newValue;

            if (isArray)
                return bbl.ᜀ(oldText, start + 1, count, newText);

            if (oldText == "")
                return newText;

            // A start at or past the end appends the new text to the old text.
            if (start >= oldText.Length)
                return oldText + newText;

            // A count that runs past the end drops the rest of the text. For "abc" with start 1,
            // count 5 and "Z", the result is "aZ".
            if (start + count <= oldText.Length)
                return oldText.Substring(0, start) + newText + oldText.Substring(start + count);
            else
                return oldText.Substring(0, start) + newText;
        }

        private object SelectText(Ptg ptg, SheetCalculateEngine cell)
        {
            // No argument-count check is made here; a null first value returns null at once.
            object value = Eval((Ptg)ptg.GetExpPtgs()[0], cell);

            if (value == null)
                return null;

            value = bbj.ᜀ(value);

            if (value is ErrorPtg)
                return value;

            string result = (string)value;

            // A non-null second argument replaces the first as the result, while a null one keeps
            // the first.
            if (ptg.GetExpPtgs().Count > 1)
            {
                value = Eval((Ptg)ptg.GetExpPtgs()[1], cell);

                if (value != null)
                {
                    value = bbj.ᜀ(value);

                    if (value is ErrorPtg)
                        return value;

                    result = (string)value;
                }
            }

            return result;
        }

        private object LookupValue(Ptg ptg, SheetCalculateEngine cell)
        {
            if (ptg.GetExpPtgs() == null || ptg.GetExpPtgs().Count < 2)
                throw new xm(bsi.ᜅ, "" + cell.kdx().owl().ᜮ() + "" + cell.ᝀ());

            // Both arguments are evaluated before the argument count is checked. The two-argument
            // form is delegated entirely and skips the null and shape checks below.
            object lookupValue = Eval((Ptg)ptg.GetExpPtgs()[0], cell);
            object lookupVector = Eval((Ptg)ptg.GetExpPtgs()[1], cell);

            if (ptg.GetExpPtgs().Count == 2)
                return sprⅻ.ᜀ(lookupValue, lookupVector, mrd.ᜧ().mem());

            object resultVector = Eval((Ptg)ptg.GetExpPtgs()[2], cell);

            if (lookupValue == null)
                return ErrorPtg.NotAvailable;

            // In Search, nxq and ᜂ act as the area's starting row and column. An area is refused
            // when nxq differs from ᜁ and ᜂ also differs from ᜃ.
            if (resultVector is sprᵘ)
            {
                sprᵘ area = (sprᵘ)resultVector;

                if (area.ᜃ.nxq != area.ᜃ.ᜁ && area.ᜃ.ᜂ != area.ᜃ.ᜃ)
                    return ErrorPtg.NotAvailable;
            }

            if (lookupValue is System.Array)
                return ErrorPtg.Value;

            if (!(lookupVector is System.Array))
                return ErrorPtg.NotAvailable;

            System.Array rows = (System.Array)lookupVector;

            // A single-row vector is scanned right to left, skipping nulls. The first item whose
            // comparison with the lookup value is non-negative gives the column, which is read
            // from row 0 of the result.
            if (rows.Length == 1)
            {
                System.Array row = (System.Array)rows.GetValue(0);

                for (int i = row.Length - 1; i >= 0; i--)
                {
                    object item = row.GetValue(i);

                    if (item == null)
                        continue;

                    object comparison = sprᩈ.ᜀ(lookupValue, item, mrd.ᜧ().mem(), true);

                    if (comparison is ErrorPtg)
                        return comparison;

                    if ((double)comparison >= 0d)
                        return Search(resultVector, 0, i);
                }

                return ErrorPtg.NotAvailable;
            }

            // Otherwise, the first element of each row is scanned bottom-up. Unlike the single-row
            // scan, error items are skipped here instead of being compared.
            for (int r = rows.Length - 1; r >= 0; r--)
            {
                object item = ((System.Array)rows.GetValue(r)).GetValue(0);

                if (item == null || item is ErrorPtg)
                    continue;

                object comparison = sprᩈ.ᜀ(lookupValue, item, mrd.ᜧ().mem(), true);

                if (comparison is ErrorPtg)
                    return comparison;

                if ((double)comparison >= 0d)
                    return Search(resultVector, r, 0);
            }

            return ErrorPtg.NotAvailable;
        }

        /// <summary>
        /// Search returns the element at row offset A_1 and column offset A_2, or null when that
        /// position lies outside the data.
        /// </summary>
        private object Search(object a, int A_1, int A_2)
        {
            if (a == null)
                return a;

            if (a is System.Array)
            {
                System.Array rows = (System.Array)a;

                if (A_1 >= rows.Length)
                    return null;

                object row = rows.GetValue(A_1);

                if (row is System.Array)
                {
                    System.Array columns = (System.Array)row;

                    if (A_2 >= columns.Length)
                        return null;

                    return columns.GetValue(A_2);
                }

                // A row that is not itself an array is treated as a single column, so only column
                // offset 0 exists.
                if (A_2 != 0)
                    return null;

                return row;
            }

            if (a is sprᵘ)
            {
                sprᵘ area = (sprᵘ)a;
                // For an area, the offsets are added to its starting row and column. The cell at
                // that position is then looked up and evaluated through ᜀ.
                int row = area.ᜃ.nxq + A_1;
                int column = area.ᜃ.ᜂ + A_2;
                SheetCalculateEngine target = mrd.omn().ᜊ(area.ᜁ).gxf().ᜄ(row, column, false);
                return ᜀ(target);
            }

            // A plain value behaves as a one-cell range, reachable only at offset (0, 0).
            if (A_1 != 0 || A_2 != 0)
                return null;

            return a;
        }
    }
}
