/*
 * Converts between strings and four enumerations: the Format overloads turn ValueType, ModeType,
 * CategoryType2 and OptionType values into strings, and ParseMode, ParseCategory2 and ParseOption
 * turn strings back into the last three. Every string on either side comes from
 * RecordTableEnumerator.b, called with one fixed key per method. Each parser builds its
 * string-to-index Dictionary on first call and stores it in a static field of LookupTables, so
 * later calls share it; a second switch then turns the index into an enum member. Null or
 * unmatched text yields one fixed default member per parser rather than an exception.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator
{
    /// <summary>
    /// Each of the 27 named members, Value0 through Value26, has its own case, and any other value,
    /// such as an integer cast to ValueType, reaches default; every branch, default included,
    /// passes the same key 18 to b and returns its result unchanged.
    /// </summary>
    internal static string Format(ValueType value)
    {
        const int key = 18;
        switch (value)
        {
            case ValueType.Value0:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value1:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value2:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value3:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value4:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value5:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value6:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value7:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value8:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value9:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value10:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value11:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value12:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value13:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value14:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value15:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value16:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value17:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value18:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value19:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value20:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value21:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value22:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value23:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value24:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value25:
                return RecordTableEnumerator.b("", key);

            case ValueType.Value26:
                return RecordTableEnumerator.b("", key);

            // Reached for any ValueType not listed above, so the method still returns a string
            // from b instead of throwing.
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Maps text to a ModeType in two steps: an exact lookup of text in the cached table gives an
    /// index from 0 to 7, and the switch below turns that index into a member. For example, text
    /// equal to the sixth string added gives index 5 and so Mode1.
    /// </summary>
    internal static ModeType ParseMode(string text)
    {
        const int key = 1;
        // Null is checked first because Dictionary.TryGetValue throws ArgumentNullException on a
        // null key; null gets the same Mode5 result as unmatched text.
        if (text == null)
        {
            return ModeType.Mode5;
        }

        // Built lazily on the first call and kept in LookupTables.bcsx for later calls; the
        // capacity of 8 equals the number of entries, so the table never has to grow.
        // Dictionary.Add throws ArgumentException on a repeated key, so the eight strings from b
        // must all differ for the build to finish.
        if (LookupTables.bcsx == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(RecordTableEnumerator.b("", key), 0);
            table.Add(RecordTableEnumerator.b("", key), 1);
            table.Add(RecordTableEnumerator.b("", key), 2);
            table.Add(RecordTableEnumerator.b("", key), 3);
            table.Add(RecordTableEnumerator.b("", key), 4);
            table.Add(RecordTableEnumerator.b("", key), 5);
            table.Add(RecordTableEnumerator.b("", key), 6);
            table.Add(RecordTableEnumerator.b("", key), 7);
            // Until this assignment the field stays null, so if any Add above throws, the next
            // call starts the whole build again.
            LookupTables.bcsx = table;
        }

        int index;
        // Matching uses the dictionary's default string comparer, which is ordinal and
        // case-sensitive, so text that differs only in case or in surrounding spaces is unmatched
        // and gives Mode5.
        if (!LookupTables.bcsx.TryGetValue(text, out index))
        {
            return ModeType.Mode5;
        }

        // Index order is not enum order: positions 0 to 7 go to Mode6, Mode5, Mode7, Mode3, Mode4,
        // Mode1, Mode0 and Mode2. Because index 1 also yields Mode5, the fallback, a caller cannot
        // tell that string apart from null or unmatched text.
        switch (index)
        {
            case 0:
                return ModeType.Mode6;

            case 1:
                return ModeType.Mode5;

            case 2:
                return ModeType.Mode7;

            case 3:
                return ModeType.Mode3;

            case 4:
                return ModeType.Mode4;

            case 5:
                return ModeType.Mode1;

            case 6:
                return ModeType.Mode0;

            case 7:
                return ModeType.Mode2;

            // Covers any index outside 0 to 7, falling back to Mode5 just like a failed lookup.
            default:
                return ModeType.Mode5;
        }
    }

    /// <summary>
    /// Every listed member and the default branch call b with key 7, a different key from the 1
    /// that ParseMode uses to build its table.
    /// </summary>
    internal static string Format(ModeType mode)
    {
        const int key = 7;
        switch (mode)
        {
            case ModeType.Mode0:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode1:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode2:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode3:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode4:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode5:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode6:
                return RecordTableEnumerator.b("", key);

            case ModeType.Mode7:
                return RecordTableEnumerator.b("", key);

            // Any value outside Mode0 to Mode7 still gets a string rather than an exception.
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Works like ParseMode, with a 15-entry table cached in LookupTables.bcsy and Category14 as
    /// the result for null, unmatched text and out-of-range indices. Index 7 also maps to
    /// Category14, so that one matched string is indistinguishable from a miss. For example, the
    /// eleventh string added gives index 10 and so Category1.
    /// </summary>
    internal static CategoryType2 ParseCategory2(string text)
    {
        const int key = 5;
        if (text == null)
        {
            return CategoryType2.Category14;
        }

        // Built once with key 5; the capacity of 15 matches the 15 entries, and the strings must
        // be distinct for every Dictionary.Add to succeed.
        if (LookupTables.bcsy == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(15);
            table.Add(RecordTableEnumerator.b("", key), 0);
            table.Add(RecordTableEnumerator.b("", key), 1);
            table.Add(RecordTableEnumerator.b("", key), 2);
            table.Add(RecordTableEnumerator.b("", key), 3);
            table.Add(RecordTableEnumerator.b("", key), 4);
            table.Add(RecordTableEnumerator.b("", key), 5);
            table.Add(RecordTableEnumerator.b("", key), 6);
            table.Add(RecordTableEnumerator.b("", key), 7);
            table.Add(RecordTableEnumerator.b("", key), 8);
            table.Add(RecordTableEnumerator.b("", key), 9);
            table.Add(RecordTableEnumerator.b("", key), 10);
            table.Add(RecordTableEnumerator.b("", key), 11);
            table.Add(RecordTableEnumerator.b("", key), 12);
            table.Add(RecordTableEnumerator.b("", key), 13);
            table.Add(RecordTableEnumerator.b("", key), 14);
            LookupTables.bcsy = table;
        }

        int index;
        // A miss returns Category14 at once, without reaching the switch.
        if (!LookupTables.bcsy.TryGetValue(text, out index))
        {
            return CategoryType2.Category14;
        }

        // Positions 0 to 14 map to a shuffled order of members, so table order cannot be read as
        // CategoryType2 order; changing the Add order or this switch without the other remaps
        // which string yields which member.
        switch (index)
        {
            case 0:
                return CategoryType2.Category3;

            case 1:
                return CategoryType2.Category5;

            case 2:
                return CategoryType2.Category4;

            case 3:
                return CategoryType2.Category6;

            case 4:
                return CategoryType2.Category7;

            case 5:
                return CategoryType2.Category9;

            case 6:
                return CategoryType2.Category8;

            case 7:
                return CategoryType2.Category14;

            case 8:
                return CategoryType2.Category13;

            case 9:
                return CategoryType2.Category10;

            case 10:
                return CategoryType2.Category1;

            case 11:
                return CategoryType2.Category11;

            case 12:
                return CategoryType2.Category0;

            case 13:
                return CategoryType2.Category2;

            case 14:
                return CategoryType2.Category12;

            default:
                return CategoryType2.Category14;
        }
    }

    /// <summary>
    /// Covers Category0 to Category14 plus default with key 4, the same key Format(OptionType)
    /// uses, while ParseCategory2 builds its table with key 5.
    /// </summary>
    internal static string Format(CategoryType2 category)
    {
        const int key = 4;
        switch (category)
        {
            case CategoryType2.Category0:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category1:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category2:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category3:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category4:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category5:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category6:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category7:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category8:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category9:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category10:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category11:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category12:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category13:
                return RecordTableEnumerator.b("", key);

            case CategoryType2.Category14:
                return RecordTableEnumerator.b("", key);

            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Same pattern with 12 entries cached in LookupTables.bcsz, key 16 and Option3 as the
    /// fallback; index 1 also maps to Option3. For example, index 5 gives Option12 and index 0
    /// gives Option9.
    /// </summary>
    internal static OptionType ParseOption(string text)
    {
        const int key = 16;
        if (text == null)
        {
            return OptionType.Option3;
        }

        // Built on the first call only; the capacity of 12 equals the entry count, and each of the
        // twelve strings must differ or Add throws.
        if (LookupTables.bcsz == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(12);
            table.Add(RecordTableEnumerator.b("", key), 0);
            table.Add(RecordTableEnumerator.b("", key), 1);
            table.Add(RecordTableEnumerator.b("", key), 2);
            table.Add(RecordTableEnumerator.b("", key), 3);
            table.Add(RecordTableEnumerator.b("", key), 4);
            table.Add(RecordTableEnumerator.b("", key), 5);
            table.Add(RecordTableEnumerator.b("", key), 6);
            table.Add(RecordTableEnumerator.b("", key), 7);
            table.Add(RecordTableEnumerator.b("", key), 8);
            table.Add(RecordTableEnumerator.b("", key), 9);
            table.Add(RecordTableEnumerator.b("", key), 10);
            table.Add(RecordTableEnumerator.b("", key), 11);
            LookupTables.bcsz = table;
        }

        int index;
        // Exact ordinal match again, so a miss, including text differing only in case, returns
        // Option3.
        if (!LookupTables.bcsz.TryGetValue(text, out index))
        {
            return OptionType.Option3;
        }

        switch (index)
        {
            case 0:
                return OptionType.Option9;

            case 1:
                return OptionType.Option3;

            case 2:
                return OptionType.Option11;

            case 3:
                return OptionType.Option6;

            case 4:
                return OptionType.Option1;

            case 5:
                return OptionType.Option12;

            case 6:
                return OptionType.Option4;

            case 7:
                return OptionType.Option5;

            case 8:
                return OptionType.Option7;

            case 9:
                return OptionType.Option10;

            case 10:
                return OptionType.Option8;

            case 11:
                return OptionType.Option2;

            default:
                return OptionType.Option3;
        }
    }

    /// <summary>
    /// Listed cases run from Option1 to Option12; any other OptionType value goes to default, which
    /// calls b with the same key 4 as every other branch.
    /// </summary>
    internal static string Format(OptionType option)
    {
        const int key = 4;
        switch (option)
        {
            case OptionType.Option1:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option2:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option3:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option4:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option5:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option6:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option7:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option8:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option9:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option10:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option11:
                return RecordTableEnumerator.b("", key);

            case OptionType.Option12:
                return RecordTableEnumerator.b("", key);

            default:
                return RecordTableEnumerator.b("", key);
        }
    }
}
