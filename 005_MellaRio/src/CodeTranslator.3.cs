/*
 * Converts between numbers, strings and ScriptArea values for the translator, using
 * culture-independent formatting and parsing. IndexToLabel, IsKnownName, ParseKind2 and FormatKind
 * get their strings from RecordTableEnumerator.b using fixed integer keys. IsKnownName and
 * ParseKind2 each build a name-to-index dictionary on their first call and cache it in a
 * LookupTables field, so later calls reuse it. ParseKind2 turns a name into a ScriptArea through
 * that cached index, and FormatKind goes the other way, from a ScriptArea to a string. Both throw
 * FormulaException when no mapping exists.
 */
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator {
    /// <summary>
    /// Returns a label for an index by passing a fixed key to RecordTableEnumerator.b. Several
    /// indices share a key: 0 and 31 both pass 12403, and 28, 29, 35 and others pass 12419. Each of
    /// those indices therefore gets whatever that one key yields.
    /// </summary>
    internal static string IndexToLabel(int index) {
        switch (index) {
            case 0:
                return RecordTableEnumerator.b("", 12403);
            case 1:
                return RecordTableEnumerator.b("", 12397);
            case 2:
                return RecordTableEnumerator.b("", 12389);
            case 3:
                return RecordTableEnumerator.b("", 12394);
            case 4:
                return RecordTableEnumerator.b("", 12417);
            case 5:
                return RecordTableEnumerator.b("", 12407);
            case 6:
                return RecordTableEnumerator.b("", 12385);
            case 7:
                return RecordTableEnumerator.b("", 12407);
            case 8:
                return RecordTableEnumerator.b("", 12394);
            case 9:
                return RecordTableEnumerator.b("", 12404);
            case 10:
                return RecordTableEnumerator.b("", 12412);
            case 11:
                return RecordTableEnumerator.b("", 12406);
            case 12:
                return RecordTableEnumerator.b("", 12418);
            case 13:
                return RecordTableEnumerator.b("", 12412);
            case 14:
                return RecordTableEnumerator.b("", 12392);
            case 15:
                return RecordTableEnumerator.b("", 12385);
            case 16:
                return RecordTableEnumerator.b("", 12408);
            case 17:
                return RecordTableEnumerator.b("", 12395);
            case 18:
                return RecordTableEnumerator.b("", 12402);
            case 19:
                return RecordTableEnumerator.b("", 12391);
            case 20:
                return RecordTableEnumerator.b("", 12423);
            case 21:
                return RecordTableEnumerator.b("", 12397);
            case 22:
                return RecordTableEnumerator.b("", 12401);
            case 27:
                return RecordTableEnumerator.b("", 12392);
            case 28:
                return RecordTableEnumerator.b("", 12419);
            case 29:
                return RecordTableEnumerator.b("", 12419);
            case 30:
                return RecordTableEnumerator.b("", 12385);
            case 31:
                return RecordTableEnumerator.b("", 12403);
            case 32:
                return RecordTableEnumerator.b("", 12396);
            case 33:
                return RecordTableEnumerator.b("", 12415);
            case 34:
                return RecordTableEnumerator.b("", 12412);
            case 35:
                return RecordTableEnumerator.b("", 12419);
            case 36:
                return RecordTableEnumerator.b("", 12392);
            case 37:
                return RecordTableEnumerator.b("", 12391);
            case 38:
                return RecordTableEnumerator.b("", 12408);
            case 39:
                return RecordTableEnumerator.b("", 12404);
            case 40:
                return RecordTableEnumerator.b("", 12385);
            case 41:
                return RecordTableEnumerator.b("", 12390);
            case 42:
                return RecordTableEnumerator.b("", 12408);
            case 43:
                return RecordTableEnumerator.b("", 12417);
            case 44:
                return RecordTableEnumerator.b("", 12388);
            case 45:
                return RecordTableEnumerator.b("", 12400);
            case 46:
                return RecordTableEnumerator.b("", 12417);
            case 47:
                return RecordTableEnumerator.b("", 12395);
            case 48:
                return RecordTableEnumerator.b("", 12404);
            case 49:
                return RecordTableEnumerator.b("", 12411);
            case 50:
                return RecordTableEnumerator.b("", 12392);
            case 51:
                return RecordTableEnumerator.b("", 12419);
            case 52:
                return RecordTableEnumerator.b("", 12392);
            case 53:
                return RecordTableEnumerator.b("", 12419);
            case 54:
                return RecordTableEnumerator.b("", 12419);
            case 55:
                return RecordTableEnumerator.b("", 12412);
            case 56:
                return RecordTableEnumerator.b("", 12419);
            case 57:
                return RecordTableEnumerator.b("", 12392);
            case 58:
                return RecordTableEnumerator.b("", 12419);
            // Indices 23 to 26 have no case of their own and go to the default. So do negative
            // indices and any index above 58. All of them get key 12405, so the method never
            // throws for an out-of-range index.
            case 23:
            case 24:
            case 25:
            case 26:
            default:
                return RecordTableEnumerator.b("", 12405);
        }
    }
    /// <summary>
    /// The invariant culture keeps the output the same whatever the thread's culture is. For
    /// example, 1.5 is written as "1.5" even where the current culture would write "1,5". The
    /// matching Parse methods below read it back the same way.
    /// </summary>
    internal static string ToInvariantString(double value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// With the invariant culture, negative values keep a plain leading '-', so ParseInt32 can read
    /// the text back.
    /// </summary>
    internal static string ToInvariantString(int value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// This is the unsigned overload, so the result never has a sign. ParseUInt32 is its
    /// counterpart.
    /// </summary>
    internal static string ToInvariantString(uint value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Uses the same invariant formatting as the double overload, so the decimal separator is
    /// always '.'.
    /// </summary>
    internal static string ToInvariantString(float value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Uses the invariant culture, the same as the other overloads. ParseInt16 reads the text back.
    /// </summary>
    internal static string ToInvariantString(short value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    internal static string ToInvariantString(byte value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Parses with the invariant culture, so "2.5" gives 2.5 on every machine. Null throws
    /// ArgumentNullException, and malformed text throws FormatException. The default styles accept
    /// invariant thousands separators, so "1,000" gives 1000.
    /// </summary>
    internal static double ParseDouble(string text) {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Accepts surrounding white space and a leading sign. Text outside the int range, such as
    /// "3000000000", throws OverflowException instead of wrapping around.
    /// </summary>
    internal static int ParseInt32(string text) {
        return int.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// A negative number such as "-1" cannot fit in uint, so it throws OverflowException.
    /// </summary>
    internal static uint ParseUInt32(string text) {
        return uint.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Values outside -32768 to 32767 throw OverflowException. For example, "40000" fails here even
    /// though ParseInt32 would accept it.
    /// </summary>
    internal static short ParseInt16(string text) {
        return short.Parse(text, CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Reports whether a name appears in the cached 18-entry table. A null name returns false
    /// before the table is touched.
    /// </summary>
    internal static bool IsKnownName(string name) {
        if (name == null) {
            return false;
        }
        // The table is built only when LookupTables.bcrt is still null and is then kept in that
        // field. The first non-null call pays the construction cost, and every later call just
        // does a lookup.
        if (LookupTables.bcrt == null) {
            // The capacity of 18 matches the number of entries added below, so the dictionary does
            // not grow while it is filled.
            Dictionary<string, int> table = new Dictionary<string, int>(18);
            table.Add(RecordTableEnumerator.b("", 19), 0);
            table.Add(RecordTableEnumerator.b("", 19), 1);
            table.Add(RecordTableEnumerator.b("", 19), 2);
            table.Add(RecordTableEnumerator.b("", 19), 3);
            table.Add(RecordTableEnumerator.b("", 19), 4);
            table.Add(RecordTableEnumerator.b("", 19), 5);
            table.Add(RecordTableEnumerator.b("", 19), 6);
            table.Add(RecordTableEnumerator.b("", 19), 7);
            table.Add(RecordTableEnumerator.b("", 19), 8);
            table.Add(RecordTableEnumerator.b("", 19), 9);
            table.Add(RecordTableEnumerator.b("", 19), 10);
            table.Add(RecordTableEnumerator.b("", 19), 11);
            table.Add(RecordTableEnumerator.b("", 19), 12);
            table.Add(RecordTableEnumerator.b("", 19), 13);
            table.Add(RecordTableEnumerator.b("", 19), 14);
            table.Add(RecordTableEnumerator.b("", 19), 15);
            table.Add(RecordTableEnumerator.b("", 19), 16);
            table.Add(RecordTableEnumerator.b("", 19), 17);
            LookupTables.bcrt = table;
        }
        int index;
        // The lookup uses the dictionary's default ordinal, case-sensitive comparison. Any name
        // that is not an exact key returns false.
        if (!LookupTables.bcrt.TryGetValue(name, out index)) {
            return false;
        }
        // The stored indices run from 0 to 17, and this range check is what finally decides the
        // answer.
        return index >= 0 && index <= 17;
    }
    /// <summary>
    /// Maps a name to a ScriptArea in two steps. First it finds the name's table index, then it
    /// maps that index to a kind in a switch. A null name, an unknown name, or an index the switch
    /// does not handle all fall through to the exception at the end.
    /// </summary>
    internal static ScriptArea ParseKind2(string name) {
        if (name != null) {
            // The table is built once and cached in LookupTables.bcru, separately from the
            // IsKnownName table. It is created only when a non-null name first arrives.
            if (LookupTables.bcru == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(18);
                table.Add(RecordTableEnumerator.b("", 7), 0);
                table.Add(RecordTableEnumerator.b("", 7), 1);
                table.Add(RecordTableEnumerator.b("", 7), 2);
                table.Add(RecordTableEnumerator.b("", 7), 3);
                table.Add(RecordTableEnumerator.b("", 7), 4);
                table.Add(RecordTableEnumerator.b("", 7), 5);
                table.Add(RecordTableEnumerator.b("", 7), 6);
                table.Add(RecordTableEnumerator.b("", 7), 7);
                table.Add(RecordTableEnumerator.b("", 7), 8);
                table.Add(RecordTableEnumerator.b("", 7), 9);
                table.Add(RecordTableEnumerator.b("", 7), 10);
                table.Add(RecordTableEnumerator.b("", 7), 11);
                table.Add(RecordTableEnumerator.b("", 7), 12);
                table.Add(RecordTableEnumerator.b("", 7), 13);
                table.Add(RecordTableEnumerator.b("", 7), 14);
                table.Add(RecordTableEnumerator.b("", 7), 15);
                table.Add(RecordTableEnumerator.b("", 7), 16);
                table.Add(RecordTableEnumerator.b("", 7), 17);
                LookupTables.bcru = table;
            }
            int index;
            if (LookupTables.bcru.TryGetValue(name, out index)) {
                // The index-to-kind order is not the identity. Indices 0 to 4 give Kind0 to Kind4,
                // but index 5 gives Kind17, 6 gives Kind10 and 16 gives Kind5. Adding a table
                // entry therefore also needs a matching case here.
                switch (index) {
                    case 0:
                        return ScriptArea.Kind0;
                    case 1:
                        return ScriptArea.Kind1;
                    case 2:
                        return ScriptArea.Kind2;
                    case 3:
                        return ScriptArea.Kind3;
                    case 4:
                        return ScriptArea.Kind4;
                    case 5:
                        return ScriptArea.Kind17;
                    case 6:
                        return ScriptArea.Kind10;
                    case 7:
                        return ScriptArea.Kind12;
                    case 8:
                        return ScriptArea.Kind14;
                    case 9:
                        return ScriptArea.Kind8;
                    case 10:
                        return ScriptArea.Kind7;
                    case 11:
                        return ScriptArea.Kind11;
                    case 12:
                        return ScriptArea.Kind13;
                    case 13:
                        return ScriptArea.Kind15;
                    case 14:
                        return ScriptArea.Kind9;
                    case 15:
                        return ScriptArea.Kind16;
                    case 16:
                        return ScriptArea.Kind5;
                    case 17:
                        return ScriptArea.Kind6;
                }
            }
        }
        // Every failure path ends here with ErrorCode3.ANIM_NONEXISTING_ENUM. Callers get an
        // exception rather than a default kind.
        throw new FormulaException(ErrorCode3.ANIM_NONEXISTING_ENUM, RecordTableEnumerator.b("", 7));
    }
    /// <summary>
    /// Maps each of the 18 named ScriptArea members to a string through a RecordTableEnumerator.b
    /// key. Some kinds share a key: Kind2, Kind10 and Kind11 all pass 12414, and Kind3 and Kind6
    /// both pass 12410.
    /// </summary>
    internal static string FormatKind(ScriptArea kind) {
        switch (kind) {
            case ScriptArea.Kind0:
                return RecordTableEnumerator.b("", 12413);
            case ScriptArea.Kind1:
                return RecordTableEnumerator.b("", 12416);
            case ScriptArea.Kind2:
                return RecordTableEnumerator.b("", 12414);
            case ScriptArea.Kind3:
                return RecordTableEnumerator.b("", 12410);
            case ScriptArea.Kind4:
                return RecordTableEnumerator.b("", 12398);
            case ScriptArea.Kind5:
                return RecordTableEnumerator.b("", 12400);
            case ScriptArea.Kind6:
                return RecordTableEnumerator.b("", 12410);
            case ScriptArea.Kind7:
                return RecordTableEnumerator.b("", 15428);
            case ScriptArea.Kind8:
                return RecordTableEnumerator.b("", 12408);
            case ScriptArea.Kind9:
                return RecordTableEnumerator.b("", 12388);
            case ScriptArea.Kind10:
                return RecordTableEnumerator.b("", 12414);
            case ScriptArea.Kind11:
                return RecordTableEnumerator.b("", 12414);
            case ScriptArea.Kind12:
                return RecordTableEnumerator.b("", 12404);
            case ScriptArea.Kind13:
                return RecordTableEnumerator.b("", 12416);
            case ScriptArea.Kind14:
                return RecordTableEnumerator.b("", 12400);
            case ScriptArea.Kind15:
                return RecordTableEnumerator.b("", 15429);
            case ScriptArea.Kind16:
                return RecordTableEnumerator.b("", 12408);
            case ScriptArea.Kind17:
                return RecordTableEnumerator.b("", 12398);
        }
        // This is reached only for a ScriptArea value outside Kind0 to Kind17, such as one made by
        // casting an integer. It throws instead of returning a fallback string, unlike
        // IndexToLabel's default.
        throw new FormulaException(ErrorCode3.ANIM_NONEXISTING_ENUM, RecordTableEnumerator.b("", 8));
    }
}
