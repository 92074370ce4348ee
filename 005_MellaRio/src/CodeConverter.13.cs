/*
 * Converts between enum members and their text forms. Each Format method switches over an enum and
 * returns the string that LookupTables.abwi gives for a fixed number, or what
 * RecordTableEnumerator.b gives for a few cases. Each Parse method goes the other way for column,
 * function and shape kinds. It builds a string-to-index dictionary on first use, stores it in a
 * static field of LookupTables so later calls reuse it, and maps the index to a member with a
 * switch. Parse keys and Format outputs come from different abwi numbers, so the code itself does
 * not make one method the inverse of the other.
 */
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

internal partial class CodeConverter
{
    /// <summary>
    /// Maps a RecordKind2 member to text by a fixed abwi number per member; three cases share the
    /// RecordTableEnumerator.b fallback instead of an abwi string.
    /// </summary>
    internal static string FormatRecordType(RecordKind2 kind)
    {
        // The initial empty string is always overwritten, because every case including default
        // assigns result before the break.
        string result = "";
        switch (kind)
        {
        case RecordKind2.bekg:
            result = LookupTables.abwi(13029);
            break;
        case RecordKind2.bekh:
            result = LookupTables.abwi(13043);
            break;
        case RecordKind2.beki:
            // This member, belg and any unlisted value all get the same
            // RecordTableEnumerator.b("", 15) result, so they cannot be told apart from the
            // returned text.
            result = RecordTableEnumerator.b("", 15);
            break;
        case RecordKind2.bekj:
            result = LookupTables.abwi(13058);
            break;
        case RecordKind2.bekk:
            result = LookupTables.abwi(13073);
            break;
        case RecordKind2.bekl:
            result = LookupTables.abwi(13085);
            break;
        case RecordKind2.bekm:
            result = LookupTables.abwi(13099);
            break;
        case RecordKind2.bekn:
            result = LookupTables.abwi(13114);
            break;
        case RecordKind2.beko:
            result = LookupTables.abwi(13126);
            break;
        case RecordKind2.bekp:
            result = LookupTables.abwi(13140);
            break;
        case RecordKind2.bekq:
            result = LookupTables.abwi(13141);
            break;
        case RecordKind2.bekr:
            result = LookupTables.abwi(13144);
            break;
        case RecordKind2.beks:
            result = LookupTables.abwi(13147);
            break;
        case RecordKind2.bekt:
            result = LookupTables.abwi(13154);
            break;
        case RecordKind2.beku:
            result = LookupTables.abwi(13158);
            break;
        case RecordKind2.bekv:
            result = LookupTables.abwi(13173);
            break;
        case RecordKind2.bekw:
            result = LookupTables.abwi(13184);
            break;
        case RecordKind2.bekx:
            result = LookupTables.abwi(13193);
            break;
        case RecordKind2.beky:
            result = LookupTables.abwi(13202);
            break;
        case RecordKind2.bekz:
            result = LookupTables.abwi(13211);
            break;
        case RecordKind2.bela:
            result = LookupTables.abwi(13219);
            break;
        case RecordKind2.belb:
            result = LookupTables.abwi(13245);
            break;
        case RecordKind2.belc:
            result = LookupTables.abwi(13256);
            break;
        case RecordKind2.beld:
            result = LookupTables.abwi(13270);
            break;
        case RecordKind2.bele:
            result = LookupTables.abwi(13283);
            break;
        case RecordKind2.belf:
            result = LookupTables.abwi(13297);
            break;
        case RecordKind2.belg:
            result = RecordTableEnumerator.b("", 15);
            break;
        default:
            result = RecordTableEnumerator.b("", 15);
            break;
        }
        return result;
    }

    /// <summary>
    /// Returns the ColumnKind whose key string matches text exactly, or ColumnKind.bcbp for null or
    /// unknown text.
    /// </summary>
    internal static ColumnKind ParseColumnKind(string text)
    {
        ColumnKind result;
        int value;
        // A null check is needed first because Dictionary.TryGetValue throws on a null key.
        if (text == null)
        {
            result = ColumnKind.bcbp;
        }
        else
        {
            // The table is built only when the shared static field is still null, so every later
            // call skips straight to the lookup.
            if (LookupTables.bbgl == null)
            {
                // The capacity of 8 equals the number of entries added. The keys must be distinct,
                // because Dictionary.Add throws on a duplicate key.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                dictionary.Add(LookupTables.abwi(13311), 0);
                dictionary.Add(LookupTables.abwi(13319), 1);
                dictionary.Add(LookupTables.abwi(13329), 2);
                dictionary.Add(LookupTables.abwi(13340), 3);
                dictionary.Add(LookupTables.abwi(13347), 4);
                dictionary.Add(LookupTables.abwi(13353), 5);
                dictionary.Add(LookupTables.abwi(13361), 6);
                dictionary.Add(LookupTables.abwi(13365), 7);
                LookupTables.bbgl = dictionary;
            }
            // The default dictionary comparer is ordinal and case-sensitive, so text must match a
            // key character for character. For example, text equal to abwi(13329) yields 2, which
            // returns ColumnKind.bcbr.
            if (LookupTables.bbgl.TryGetValue(text, out value))
            {
                switch (value)
                {
                case 0:
                    return ColumnKind.bcbq;
                case 1:
                    // Index 1 returns the same member as the fallback below, so a match on this
                    // key and a miss give the same result.
                    return ColumnKind.bcbp;
                case 2:
                    return ColumnKind.bcbr;
                case 3:
                    return ColumnKind.bcbn;
                case 4:
                    return ColumnKind.bcbo;
                case 5:
                    return ColumnKind.bcbl;
                case 6:
                    return ColumnKind.bcbk;
                case 7:
                    return ColumnKind.bcbm;
                }
            }
            // Reached only when the lookup misses, since the dictionary built above holds only the
            // indices 0 to 7 and each of them returns inside the switch.
            result = ColumnKind.bcbp;
        }
        return result;
    }

    /// <summary>
    /// Maps a ColumnKind member to text. The eight listed members each get their own abwi string,
    /// and any other value gets the RecordTableEnumerator.b fallback.
    /// </summary>
    internal static string FormatColumnKind(ColumnKind kind)
    {
        string result = "";
        switch (kind)
        {
        case ColumnKind.bcbk:
            result = LookupTables.abwi(13370);
            break;
        case ColumnKind.bcbl:
            result = LookupTables.abwi(13380);
            break;
        case ColumnKind.bcbm:
            result = LookupTables.abwi(13390);
            break;
        case ColumnKind.bcbn:
            result = LookupTables.abwi(13397);
            break;
        case ColumnKind.bcbo:
            result = LookupTables.abwi(13410);
            break;
        case ColumnKind.bcbp:
            result = LookupTables.abwi(13417);
            break;
        case ColumnKind.bcbq:
            result = LookupTables.abwi(13428);
            break;
        case ColumnKind.bcbr:
            result = LookupTables.abwi(13445);
            break;
        default:
            result = RecordTableEnumerator.b("", 15);
            break;
        }
        return result;
    }

    /// <summary>
    /// Works like ParseColumnKind but with its own 15-entry table cached in LookupTables.bbgm. Null
    /// or unknown text gives FunctionKind.belu.
    /// </summary>
    internal static FunctionKind ParseFunctionKind(string text)
    {
        FunctionKind result;
        if (text == null)
        {
            result = FunctionKind.belu;
        }
        else
        {
            // This table is built once and kept in a separate static field from the column and
            // shape tables, so the three lookups never share keys.
            if (LookupTables.bbgm == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                dictionary.Add(LookupTables.abwi(13449), 0);
                dictionary.Add(LookupTables.abwi(13461), 1);
                dictionary.Add(LookupTables.abwi(13469), 2);
                dictionary.Add(LookupTables.abwi(13477), 3);
                dictionary.Add(LookupTables.abwi(13491), 4);
                dictionary.Add(LookupTables.abwi(13505), 5);
                dictionary.Add(LookupTables.abwi(13519), 6);
                dictionary.Add(LookupTables.abwi(13533), 7);
                dictionary.Add(LookupTables.abwi(13547), 8);
                dictionary.Add(LookupTables.abwi(13561), 9);
                dictionary.Add(LookupTables.abwi(13575), 10);
                dictionary.Add(LookupTables.abwi(13589), 11);
                dictionary.Add(LookupTables.abwi(13603), 12);
                dictionary.Add(LookupTables.abwi(13623), 13);
                dictionary.Add(LookupTables.abwi(13673), 14);
                LookupTables.bbgm = dictionary;
            }
            int value;
            // For example, text equal to abwi(13547) gives index 8, which returns
            // FunctionKind.belt. Any text not among the 15 keys falls through to the default
            // below.
            if (LookupTables.bbgm.TryGetValue(text, out value))
            {
                switch (value)
                {
                case 0:
                    return FunctionKind.belj;
                case 1:
                    return FunctionKind.bell;
                case 2:
                    return FunctionKind.belk;
                case 3:
                    return FunctionKind.belm;
                case 4:
                    return FunctionKind.beln;
                case 5:
                    return FunctionKind.belp;
                case 6:
                    return FunctionKind.belo;
                case 7:
                    // Index 7 returns belu, the same member used for null and unmatched text.
                    return FunctionKind.belu;
                case 8:
                    return FunctionKind.belt;
                case 9:
                    return FunctionKind.belq;
                case 10:
                    return FunctionKind.belh;
                case 11:
                    return FunctionKind.belr;
                case 12:
                    return FunctionKind.belg;
                case 13:
                    return FunctionKind.beli;
                case 14:
                    return FunctionKind.bels;
                }
            }
            // Reached on a lookup miss. The switch above covers all 15 indices the table was built
            // with.
            result = FunctionKind.belu;
        }
        return result;
    }

    /// <summary>
    /// Maps a FunctionKind member to text. Unlike the other Format methods, the default case also
    /// uses an abwi string rather than RecordTableEnumerator.b.
    /// </summary>
    internal static string FormatFunctionKind(FunctionKind kind)
    {
        string result = "";
        switch (kind)
        {
        case FunctionKind.belg:
            result = LookupTables.abwi(13690);
            break;
        case FunctionKind.belh:
            result = LookupTables.abwi(13696);
            break;
        case FunctionKind.beli:
            result = LookupTables.abwi(13705);
            break;
        case FunctionKind.belj:
            result = LookupTables.abwi(13715);
            break;
        case FunctionKind.belk:
            result = LookupTables.abwi(13726);
            break;
        case FunctionKind.bell:
            result = LookupTables.abwi(13739);
            break;
        case FunctionKind.belm:
            result = LookupTables.abwi(13749);
            break;
        case FunctionKind.beln:
            result = LookupTables.abwi(13760);
            break;
        case FunctionKind.belo:
            result = LookupTables.abwi(13768);
            break;
        case FunctionKind.belp:
            result = LookupTables.abwi(13780);
            break;
        case FunctionKind.belq:
            result = LookupTables.abwi(13793);
            break;
        case FunctionKind.belr:
            result = LookupTables.abwi(13805);
            break;
        case FunctionKind.bels:
            result = LookupTables.abwi(13817);
            break;
        case FunctionKind.belt:
            result = LookupTables.abwi(13831);
            break;
        case FunctionKind.belu:
            result = LookupTables.abwi(13844);
            break;
        default:
            // Any value outside the 15 listed members, such as an integer cast to FunctionKind,
            // gets this string.
            result = LookupTables.abwi(13858);
            break;
        }
        return result;
    }

    /// <summary>
    /// Works like the other Parse methods with a 12-entry table cached in LookupTables.bbgn. Null
    /// or unknown text gives ShapeKind.bcgk.
    /// </summary>
    internal static ShapeKind ParseShapeKind(string text)
    {
        ShapeKind result;
        if (text == null)
        {
            result = ShapeKind.bcgk;
        }
        else
        {
            // The capacity of 12 matches the twelve Add calls. The table is assigned to the static
            // field only after it is fully filled.
            if (LookupTables.bbgn == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                dictionary.Add(LookupTables.abwi(13874), 0);
                dictionary.Add(LookupTables.abwi(13893), 1);
                dictionary.Add(LookupTables.abwi(13907), 2);
                dictionary.Add(LookupTables.abwi(13917), 3);
                dictionary.Add(LookupTables.abwi(13927), 4);
                dictionary.Add(LookupTables.abwi(13938), 5);
                dictionary.Add(LookupTables.abwi(13950), 6);
                dictionary.Add(LookupTables.abwi(13959), 7);
                dictionary.Add(LookupTables.abwi(13978), 8);
                dictionary.Add(LookupTables.abwi(13993), 9);
                dictionary.Add(LookupTables.abwi(14007), 10);
                dictionary.Add(LookupTables.abwi(14020), 11);
                LookupTables.bbgn = dictionary;
            }
            int value;
            // For example, text equal to abwi(13927) gives index 4, which returns ShapeKind.bcgi.
            if (LookupTables.bbgn.TryGetValue(text, out value))
            {
                switch (value)
                {
                case 0:
                    return ShapeKind.bcgq;
                case 1:
                    // Index 1 returns bcgk, the same member used for null and unmatched text.
                    return ShapeKind.bcgk;
                case 2:
                    return ShapeKind.bcgs;
                case 3:
                    return ShapeKind.bcgn;
                case 4:
                    return ShapeKind.bcgi;
                case 5:
                    return ShapeKind.bcgt;
                case 6:
                    return ShapeKind.bcgl;
                case 7:
                    return ShapeKind.bcgm;
                case 8:
                    return ShapeKind.bcgo;
                case 9:
                    return ShapeKind.bcgr;
                case 10:
                    return ShapeKind.bcgp;
                case 11:
                    return ShapeKind.bcgj;
                }
            }
            // Reached when the text is not a key, since indices 0 to 11 all return inside the
            // switch.
            result = ShapeKind.bcgk;
        }
        return result;
    }

    /// <summary>
    /// Maps a ShapeKind member to text. Each of the twelve listed members has its own abwi number.
    /// </summary>
    internal static string FormatShapeKind(ShapeKind kind)
    {
        string result = "";
        switch (kind)
        {
        case ShapeKind.bcgi:
            result = LookupTables.abwi(14033);
            break;
        case ShapeKind.bcgj:
            result = LookupTables.abwi(14042);
            break;
        case ShapeKind.bcgk:
            result = LookupTables.abwi(14061);
            break;
        case ShapeKind.bcgl:
            result = LookupTables.abwi(14086);
            break;
        case ShapeKind.bcgm:
            result = LookupTables.abwi(14115);
            break;
        case ShapeKind.bcgn:
            result = LookupTables.abwi(14130);
            break;
        case ShapeKind.bcgo:
            result = LookupTables.abwi(14143);
            break;
        case ShapeKind.bcgp:
            result = LookupTables.abwi(14155);
            break;
        case ShapeKind.bcgq:
            result = LookupTables.abwi(14166);
            break;
        case ShapeKind.bcgr:
            result = LookupTables.abwi(14182);
            break;
        case ShapeKind.bcgs:
            result = LookupTables.abwi(14203);
            break;
        case ShapeKind.bcgt:
            result = LookupTables.abwi(14218);
            break;
        default:
            // This fallback passes 9 rather than the 15 used by the record and column fallbacks,
            // so its result can differ from theirs.
            result = RecordTableEnumerator.b("", 9);
            break;
        }
        return result;
    }
}
