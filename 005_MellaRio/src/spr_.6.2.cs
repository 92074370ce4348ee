/*
 * Filters a table of records with a table of criteria and reduces one column of the matching
 * records to a single value; a second method combines one number with an array of numbers. In ᜊ,
 * row 0 of the table array holds the headers and the field argument picks a column, either by a
 * 1-based number or by header text compared in upper case. Criteria headers are matched to table
 * columns, each criteria cell is rewritten in place into a two-item array, and every record is
 * tested against those arrays through sprᩈ.ᜁ. What is returned depends on up to three lookups
 * keyed by node.ᜀ(); their dictionaries are built on first use and kept in static fields of sprὍ
 * for later calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Imaging;
using System.Web;
using Spire.License;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
{
    private object ᜊ(wu node, abp context, bool countNonEmpty)
    {
        // The same value goes with each string passed to RecordTableEnumerator.b below.
        int key = 17;

        // A null or non-array table gives bfq.ᜈ, and a bfq value is handed straight back. The same
        // three checks are repeated for the criteria argument.
        object database = ឫ((wu)node.ᜃ()[0], context);
        if (database == null)
        {
            return bfq.ᜈ;
        }
        if (database is bfq)
        {
            return database;
        }
        if (!(database is System.Array))
        {
            return bfq.ᜈ;
        }
        // Row 0 holds the headers and each later row is one record, so the record loops below
        // start at 1.
        object[][] rows = (object[][])database;

        object field = ឫ((wu)node.ᜃ()[1], context);
        if (field == null)
        {
            return bfq.ᜈ;
        }
        if (field is bfq)
        {
            return field;
        }

        int column = -1;
        bool found = false;
        // Holds the upper-cased table headers; null header cells stay null. Both branches fill it,
        // because the criteria headers are matched against it later.
        string[] headers = new string[rows[0].Length];
        if (field is double)
        {
            // A numeric field is 1-based, so 3 selects column index 2. A value of 0, or one past
            // the header width, gives bfq.ᜈ.
            column = (int)hs.ᜃ(field) - 1;
            if (column < 0 || column >= rows[0].Length)
            {
                return bfq.ᜈ;
            }
            for (int i = 0; i < rows[0].Length; i++)
            {
                if (rows[0][i] != null)
                {
                    headers[i] = rows[0][i].ToString().ToUpper();
                }
            }
        }
        else
        {
            // Matching ignores case because both sides are upper-cased. The first equal header
            // wins, but the loop keeps going so that headers is filled completely.
            string fieldName = field.ToString().ToUpper();
            for (int n = 0; n < rows[0].Length; n++)
            {
                if (rows[0][n] == null)
                {
                    continue;
                }
                headers[n] = rows[0][n].ToString().ToUpper();
                if (!found && headers[n] == fieldName)
                {
                    found = true;
                    column = n;
                }
            }
            if (!found)
            {
                return bfq.ᜈ;
            }
        }

        object criteria = ឫ((wu)node.ᜃ()[2], context);
        if (criteria == null)
        {
            return bfq.ᜈ;
        }
        if (criteria is bfq)
        {
            return criteria;
        }
        if (!(criteria is System.Array))
        {
            return bfq.ᜈ;
        }
        // Row 0 of criteriaRows holds the criteria headers and each later row is one set of
        // conditions.
        object[][] criteriaRows = atf.ᜀ((object[][])criteria);
        int[] criteriaColumns = new int[criteriaRows[0].Length];

        // Maps each criteria column to the first table column whose upper-cased header is equal. A
        // null criteria header is skipped and its entry stays 0.
        for (int t = 0; t < criteriaRows[0].Length; t++)
        {
            if (criteriaRows[0][t] == null)
            {
                continue;
            }
            string header = criteriaRows[0][t].ToString().ToUpper();
            bool matched = false;
            for (int y = 0; y < headers.Length; y++)
            {
                if (headers[y] == header)
                {
                    criteriaColumns[t] = y;
                    matched = true;
                    break;
                }
            }
            // An unmatched criteria header ends the call, and the result depends on node.ᜀ(). A
            // null or unlisted name gives 0d, kind 0 gives bfq.ᜈ and kinds 1 to 5 give bfq.ᜀ.
            if (!matched)
            {
                string name = node.ᜀ();
                if (name == null)
                {
                    return 0d;
                }
                // Built only once, on first need, and then reused by every later call.
                if (sprὍ.ᡅ == null)
                {
                    System.Collections.Generic.Dictionary<string, int> missingHeaderKinds = new System.Collections.Generic.Dictionary<string, int>(6);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                    missingHeaderKinds.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
                    sprὍ.ᡅ = missingHeaderKinds;
                }
                int kind;
                if (!sprὍ.ᡅ.TryGetValue(name, out kind))
                {
                    return 0d;
                }
                switch (kind)
                {
                    case 0:
                        return bfq.ᜈ;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        return bfq.ᜀ;
                    default:
                        return 0d;
                }
            }
        }

        // Rewrites each non-null criteria cell in place into an object[] whose item 0 is read as a
        // string and item 1 as the value to compare. Text starting with '=', '<' or '>' is turned
        // into that array by sprᩈ.ᜀ.
        for (int row = 1; row < criteriaRows.Length; row++)
        {
            object[] cells = criteriaRows[row];
            for (int cell = 0; cell < cells.Length; cell++)
            {
                if (criteriaRows[row][cell] == null)
                {
                    continue;
                }
                string text = criteriaRows[row][cell].ToString();
                if (text[0] == '=' || text[0] == '<' || text[0] == '>')
                {
                    object[] condition = sprᩈ.ᜀ(text);
                    criteriaRows[row][cell] = condition;
                    continue;
                }
                // Other strings are replaced by the result of sprᩈ.ᜁ, unless that result is null
                // or bfq, in which case the original text stays.
                if (criteriaRows[row][cell] is string)
                {
                    object parsed = sprᩈ.ᜁ((string)criteriaRows[row][cell]);
                    if (parsed != null && !(parsed is bfq))
                    {
                        criteriaRows[row][cell] = parsed;
                    }
                }
                // Cells without a leading operator get a fixed first item from
                // RecordTableEnumerator.b and keep their own value as the second. For example, a
                // cell holding 5 becomes that string paired with 5.
                object[] equality = new object[2];
                equality[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                equality[1] = criteriaRows[row][cell];
                criteriaRows[row][cell] = equality;
            }
        }

        // values collects the accepted column values. nonEmptyCount counts them only when
        // countNonEmpty is true.
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        int nonEmptyCount = 0;
        for (int index = 1; index < rows.Length; index++)
        {
            object[] record = rows[index];
            bool matches = true;
            // Conditions in one criteria row must all hold, and any one row that holds accepts the
            // record. For example, rows {A>1} and {B=x} accept a record where A>1 or where B=x.
            // With only a header row, this loop never runs and every record matches.
            for (int criteriaRow = 1; criteriaRow < criteriaRows.Length; criteriaRow++)
            {
                object[] conditions = criteriaRows[criteriaRow];
                matches = true;
                for (int condition = 0; condition < conditions.Length; condition++)
                {
                    if (conditions[condition] == null)
                    {
                        continue;
                    }
                    object[] test = (object[])conditions[condition];
                    // The record cell is read from the table column mapped for this criteria
                    // column. A bfq result aborts the whole evaluation; any other result is cast
                    // to bool.
                    object result = sprᩈ.ᜁ(rows[index][criteriaColumns[condition]], test[1], (string)test[0], mrd.ᜧ().mem());
                    if (result is bfq)
                    {
                        return result;
                    }
                    if (!(bool)result)
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    break;
                }
            }
            if (!matches)
            {
                continue;
            }

            // Null cells in the field column are skipped and are not counted.
            object value = record[column];
            if (value == null)
            {
                continue;
            }
            if (countNonEmpty)
            {
                nonEmptyCount++;
            }
            // For this one name, raw values are kept, and a second match returns bfq.ᜅ at once.
            // For other names, each value passes through bbj.ᜁ and is dropped if that yields a
            // bfq.
            if (node.ᜀ() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                values.Add(value);
                if (values.Count > 1)
                {
                    return bfq.ᜅ;
                }
            }
            else
            {
                value = bbj.ᜁ(value, mrd.ᜧ().mem());
                if (!(value is bfq))
                {
                    values.Add(value);
                }
            }
        }

        // Kind 0 returns the number of kept values and kind 1 returns nonEmptyCount. Kind 2
        // requires exactly one value: none gives bfq.ᜈ and more than one gives bfq.ᜅ. Kinds 3 to 7
        // give bfq.ᜀ when nothing was kept, and otherwise fall through to the numeric step.
        string function = node.ᜀ();
        if (function != null)
        {
            if (sprὍ.ᡆ == null)
            {
                System.Collections.Generic.Dictionary<string, int> ame = new System.Collections.Generic.Dictionary<string, int>(8);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 0);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 2);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 3);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 5);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 6);
                ame.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__________________________________", key), 7);
                sprὍ.ᡆ = ame;
            }
            int kind;
            if (sprὍ.ᡆ.TryGetValue(function, out kind))
            {
                switch (kind)
                {
                    case 0:
                        return (double)values.Count;
                    case 1:
                        return (double)nonEmptyCount;
                    case 2:
                        if (values.Count == 0)
                        {
                            return bfq.ᜈ;
                        }
                        if (values.Count > 1)
                        {
                            return bfq.ᜅ;
                        }
                        return values[0];
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        if (values.Count == 0)
                        {
                            return bfq.ᜀ;
                        }
                        break;
                }
            }
        }

        // Any other name with no kept values gives 0d.
        if (values.Count == 0)
        {
            return 0d;
        }

        double[] numbers = new double[values.Count];
        for (int i = 0; i < values.Count; i++)
        {
            // Each kept value is unboxed as a double for the sprᲡ methods.
            numbers[i] = (double)values[i];
        }

        // The third lookup picks the sprᲡ method applied to the numbers; a null or unlisted name
        // returns null. Case 0 also passes 1 and the count, for example 1 and 4 for four numbers.
        string aggregate = node.ᜀ();
        if (aggregate == null)
        {
            return null;
        }
        if (sprὍ.ᡇ == null)
        {
            System.Collections.Generic.Dictionary<string, int> aggregates = new System.Collections.Generic.Dictionary<string, int>(9);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            aggregates.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            sprὍ.ᡇ = aggregates;
        }
        int operation;
        if (!sprὍ.ᡇ.TryGetValue(aggregate, out operation))
        {
            return null;
        }
        switch (operation)
        {
            case 0:
                return sprᲡ.ᜁ(numbers, 1, numbers.Length);
            case 1:
                return sprᲡ.ᜋ(numbers);
            case 2:
                return sprᲡ.ᜌ(numbers);
            case 3:
                return sprᲡ.ᜊ(numbers);
            case 4:
                return sprᲡ.ᜉ(numbers);
            case 5:
                return sprᲡ.ᜇ(numbers);
            case 6:
                return sprᲡ.ᜅ(numbers);
            case 7:
                return sprᲡ.ᜈ(numbers);
            case 8:
                return sprᲡ.ᜆ(numbers);
            default:
                return null;
        }
    }

    private object ឝ(wu node, abp context)
    {
        // The result of ដ for the first child is returned at once if it is a bfq. Otherwise it is
        // later cast to double.
        object first = ដ((wu)node.ᜃ()[0], context);
        if (first is bfq)
        {
            return first;
        }
        wu second = (wu)node.ᜃ()[1];
        object values = ឫ(second, context);
        // The second child's value passes through bbj.ᜀ with true as the last argument. A bfq
        // result is returned; any other result is cast to double[] and given to sprᦙ.ᜁ after the
        // first value.
        values = bbj.ᜀ(values, context, mrd.ᜧ().mem(), true);
        if (values is bfq)
        {
            return values;
        }
        double[] numbers = (double[])values;
        return sprᦙ.ᜁ((double)first, numbers);
    }
}
