/*
 * Converts between spreadsheet enum values and their text names, using strings produced at run
 * time by RecordTableEnumerator.DecodeString rather than literals. FormatKind and FormatRecordType
 * turn an enum value into its name. ParseRecordType goes the other way, matching a name against a
 * lookup map kept in LookupTables.RecordTypeMap that is built on first use and then reused by
 * later calls. NormalizeReference rewrites a reference string by dropping a leading slash or
 * replacing its first three characters with a decoded prefix.
 */
#region Using directives
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

#endregion

internal partial class CodeTranslator
{
    /// <summary>
    /// Gives the name for an AlignKind2 value. Entire_Row and Entire_Column each have their own
    /// case, and any other value goes to the default branch, so this method never throws for an
    /// unexpected kind.
    /// </summary>
    internal static string FormatKind(AlignKind2 kind)
    {
        switch (kind)
        {
            case AlignKind2.Entire_Row:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case AlignKind2.Entire_Column:
                return RecordTableEnumerator.DecodeString("溶", 18);
            default:
                return RecordTableEnumerator.DecodeString("溶", 18);
        }
    }

    /// <summary>
    /// Turns a name into a BindingKey in two steps: a dictionary lookup from the string to an index
    /// from 0 to 27, then a switch from that index to the enum value. The indexes do not follow the
    /// enum order; for example, 0 maps to Column and 27 maps to None.
    /// </summary>
    internal static BindingKey ParseRecordType(string value)
    {
        // A null value skips both the map setup and the lookup and goes straight to the exception
        // at the end.
        if (value != null)
        {
            // The map is shared and built only once. Later calls find the field already set and
            // reuse it.
            if (LookupTables.RecordTypeMap == null)
            {
                // The capacity of 28 matches the 28 entries added below, so the dictionary never
                // has to grow while it is filled.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(28);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 0);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 1);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 2);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 3);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 4);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 5);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 6);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 7);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 8);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 9);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 10);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 11);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 12);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 13);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 14);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 15);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 16);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 17);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 18);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 19);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 20);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 21);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 22);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 23);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 24);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 25);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 26);
                dictionary.Add(RecordTableEnumerator.DecodeString("溶", 2), 27);
                // The field is assigned only after every entry has been added, so this method
                // never publishes a partly filled map.
                LookupTables.RecordTypeMap = dictionary;
            }

            int index;
            // A name that is not in the map leaves TryGetValue false and falls through to the
            // throw. Every value stored in the map lies between 0 and 27, and each has a case
            // below. For example, a name stored with index 3 returns Workbook.
            if (LookupTables.RecordTypeMap.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return BindingKey.Column;
                    case 1:
                        return BindingKey.Currency;
                    case 2:
                        return BindingKey.Boolean;
                    case 3:
                        return BindingKey.Workbook;
                    case 4:
                        return BindingKey.Error;
                    case 5:
                        return BindingKey.Time;
                    case 6:
                        return BindingKey.Shape;
                    case 7:
                        return BindingKey.Name;
                    case 8:
                        return BindingKey.Row;
                    case 9:
                        return BindingKey.Reference;
                    case 10:
                        return BindingKey.Fraction;
                    case 11:
                        return BindingKey.Percent;
                    case 12:
                        return BindingKey.Formula;
                    case 13:
                        return BindingKey.Range;
                    case 14:
                        return BindingKey.Text;
                    case 15:
                        return BindingKey.Number;
                    case 16:
                        return BindingKey.Date;
                    case 17:
                        return BindingKey.Chart;
                    case 18:
                        return BindingKey.DateTime;
                    case 19:
                        return BindingKey.Comment;
                    case 20:
                        return BindingKey.Array;
                    case 21:
                        return BindingKey.Cell;
                    case 22:
                        return BindingKey.Image;
                    case 23:
                        return BindingKey.Hyperlink;
                    case 24:
                        return BindingKey.Table;
                    case 25:
                        return BindingKey.Sheet;
                    case 26:
                        return BindingKey.Scientific;
                    case 27:
                        return BindingKey.None;
                }
            }
        }
        // Reached for a null value or an unknown name. Both are reported as FormulaException with
        // InvalidArgument.
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.DecodeString("溶", 2));
    }

    /// <summary>
    /// The reverse of ParseRecordType. It has a case for each of the 28 BindingKey values that
    /// ParseRecordType can return, and each case yields a decoded name.
    /// </summary>
    internal static string FormatRecordType(BindingKey key)
    {
        switch (key)
        {
            case BindingKey.None:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Text:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Number:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Boolean:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Date:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Time:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.DateTime:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Percent:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Currency:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Fraction:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Scientific:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Error:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Formula:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Reference:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Range:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Name:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Array:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Table:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Column:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Row:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Cell:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Sheet:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Workbook:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Chart:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Image:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Shape:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Comment:
                return RecordTableEnumerator.DecodeString("溶", 18);
            case BindingKey.Hyperlink:
                return RecordTableEnumerator.DecodeString("溶", 18);
        }
        // Only values outside the 28 named cases get here, such as an integer cast to BindingKey.
        // They raise the same InvalidArgument error that ParseRecordType uses.
        throw new FormulaException(ErrorCode3.InvalidArgument, RecordTableEnumerator.DecodeString("溶", 18));
    }

    /// <summary>
    /// The input must be non-null and non-empty, because reference[0] is read first.
    /// </summary>
    internal static string NormalizeReference(string reference)
    {
        // A leading slash is simply removed: "/abc" becomes "abc".
        if (reference[0] == '/')
        {
            return reference.Substring(1);
        }
        // Any other input loses its first three characters, which are replaced by a decoded
        // prefix. For example, "xyzAB" becomes the prefix followed by "AB", and a three-character
        // input becomes just the prefix. An input shorter than three characters that does not
        // start with '/' makes Substring(3) throw ArgumentOutOfRangeException.
        return RecordTableEnumerator.DecodeString("溶", 1) + reference.Substring(3);
    }
}
