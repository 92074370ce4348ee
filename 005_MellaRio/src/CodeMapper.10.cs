/*
 * Converts between text specifiers and RecordKind2 values, and from RecordKind2 and LineStyle2
 * values back to text. ResolveSpecifier picks a kind from a primary and secondary string and, in
 * key-table mode, from the position of a key that FindKeyIndex finds and SelectByKeyGroup sorts
 * into four groups. ResolveFlag and ResolveOrder turn a name plus a boolean into a kind, and
 * ParseResultToText and ParseResultToLabel map those kinds back to text. Unknown input makes the
 * flag, order and text methods throw FormulaException with ErrorCode3.Code6, while
 * ResolveSpecifier returns Kind6. All methods are static and share no state.
 */
using LanvoDex;

using System.Runtime.Versioning;

internal partial class CodeMapper
{
    /// <summary>
    /// Returns Kind6 for any secondary that no branch matches. Branches are tested in order and the
    /// first string match wins.
    /// </summary>
    internal static RecordKind2 ResolveSpecifier(string primary, string secondary, bool useKeyTable, string key)
    {
        // Computed once and used only in the ternaries below, to choose between two kind families
        // for the same key group.
        bool flag = primary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        if (useKeyTable)
        {
            if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                // Gives the key's position among eight candidates, 0 to 7, or -1 when the key is
                // null or matches none.
                int index = FindKeyIndex(key,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                // The only key-table branch where the result does not depend on flag.
                return SelectByKeyGroup(index,
                    RecordKind2.Kind17,
                    RecordKind2.Kind27,
                    RecordKind2.Kind34,
                    RecordKind2.Kind56);
            }
            if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                int index = FindKeyIndex(key,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                // For example, a key matching the third candidate gives index 2, which falls in
                // the second group: Kind21 when flag is true, Kind24 when false.
                return SelectByKeyGroup(index,
                    flag ? RecordKind2.Kind18 : RecordKind2.Kind9,
                    flag ? RecordKind2.Kind21 : RecordKind2.Kind24,
                    flag ? RecordKind2.Kind28 : RecordKind2.Kind31,
                    flag ? RecordKind2.Kind50 : RecordKind2.Kind53);
            }
            if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                int index = FindKeyIndex(key,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                return SelectByKeyGroup(index,
                    flag ? RecordKind2.Kind20 : RecordKind2.Kind11,
                    flag ? RecordKind2.Kind23 : RecordKind2.Kind26,
                    flag ? RecordKind2.Kind30 : RecordKind2.Kind33,
                    flag ? RecordKind2.Kind52 : RecordKind2.Kind55);
            }
            if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                int index = FindKeyIndex(key,
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                return SelectByKeyGroup(index,
                    flag ? RecordKind2.Kind19 : RecordKind2.Kind10,
                    flag ? RecordKind2.Kind22 : RecordKind2.Kind25,
                    flag ? RecordKind2.Kind29 : RecordKind2.Kind32,
                    flag ? RecordKind2.Kind51 : RecordKind2.Kind54);
            }
            // Key-table mode with an unmatched secondary returns the same Kind6 that
            // SelectByKeyGroup returns for an unmatched key.
            return RecordKind2.Kind6;
        }
        // Without the key table the key is never read, and each recognized secondary maps straight
        // to one pair of kinds chosen by flag.
        if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return flag ? RecordKind2.Kind14 : RecordKind2.Kind6;
        }
        if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return flag ? RecordKind2.Kind16 : RecordKind2.Kind8;
        }
        if (secondary == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            return flag ? RecordKind2.Kind15 : RecordKind2.Kind7;
        }
        return RecordKind2.Kind6;
    }

    /// <summary>
    /// Linear search using string ==, which is ordinal and case-sensitive. With duplicate
    /// candidates the lowest index wins. An empty candidate list gives -1.
    /// </summary>
    private static int FindKeyIndex(string key, params string[] candidates)
    {
        // A null key returns -1 without comparing, so it is never matched against a candidate.
        if (key == null)
        {
            return -1;
        }
        for (int i = 0; i < candidates.Length; i++)
        {
            if (candidates[i] == key)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sorts the eight candidate positions into groups of sizes 1, 3, 1 and 3, in candidate order.
    /// </summary>
    private static RecordKind2 SelectByKeyGroup(int index, RecordKind2 first, RecordKind2 second, RecordKind2 third, RecordKind2 fourth)
    {
        // For example, index 0 gives first, index 6 gives fourth, and -1 or any value of 8 or more
        // gives Kind6.
        switch (index)
        {
            case 0:
                return first;
            case 1:
            case 2:
            case 3:
                return second;
            case 4:
                return third;
            case 5:
            case 6:
            case 7:
                return fourth;
            default:
                return RecordKind2.Kind6;
        }
    }

    /// <summary>
    /// Reverses ResolveFlag. Each case groups the two kinds that one name produces under false and
    /// true, so the flag is not kept when converting to text and back.
    /// </summary>
    internal static string ParseResultToText(RecordKind2 kind)
    {
        switch (kind)
        {
            case RecordKind2.Kind0:
            case RecordKind2.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case RecordKind2.Kind1:
            case RecordKind2.Kind4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case RecordKind2.Kind2:
            case RecordKind2.Kind5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            // Any kind outside Kind0 to Kind5 is rejected rather than mapped to a default string.
            default:
                throw new FormulaException(ErrorCode3.Code6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
    }

    /// <summary>
    /// The name picks a base kind from Kind0 to Kind2, and a true flag gives the matching kind
    /// three places later. For example, a match on the second name with flag true gives Kind4.
    /// </summary>
    internal static RecordKind2 ResolveFlag(string name, bool flag)
    {
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return flag ? RecordKind2.Kind3 : RecordKind2.Kind0;
        }
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return flag ? RecordKind2.Kind4 : RecordKind2.Kind1;
        }
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return flag ? RecordKind2.Kind5 : RecordKind2.Kind2;
        }
        // Reached only when no name matches, so the caller gets an error, not a default kind.
        throw new FormulaException(ErrorCode3.Code6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    }

    /// <summary>
    /// Reverses ResolveOrder by grouping each kind from the non-alternate set with its alternate
    /// counterpart. Kind43 also maps to the first label, although ResolveOrder never returns it.
    /// </summary>
    internal static string ParseResultToLabel(RecordKind2 kind)
    {
        switch (kind)
        {
            case RecordKind2.Kind37:
            case RecordKind2.Kind40:
            case RecordKind2.Kind43:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case RecordKind2.Kind38:
            case RecordKind2.Kind41:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case RecordKind2.Kind39:
            case RecordKind2.Kind42:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            // Kinds outside the seven listed cases throw instead of falling back.
            default:
                throw new FormulaException(ErrorCode3.Code6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
    }

    /// <summary>
    /// alternate chooses the set Kind40 to Kind42, otherwise Kind37 to Kind39. Within each set the
    /// name picks the position, tested in order.
    /// </summary>
    internal static RecordKind2 ResolveOrder(bool alternate, string name)
    {
        if (alternate)
        {
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind40;
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind41;
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind42;
            }
        }
        else
        {
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind37;
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind38;
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
            {
                return RecordKind2.Kind39;
            }
        }
        // Shared by both branches: any name that no comparison matches falls through to this
        // throw.
        throw new FormulaException(ErrorCode3.Code6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Each of Style1 to Style10 has its own string case. Any other LineStyle2 value, including
    /// ones outside these ten, throws FormulaException.
    /// </summary>
    internal static string TokenKindToText(LineStyle2 style)
    {
        switch (style)
        {
            case LineStyle2.Style1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case LineStyle2.Style10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            default:
                throw new FormulaException(ErrorCode3.Code6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
    }
}
