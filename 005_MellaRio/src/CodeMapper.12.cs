internal partial class CodeMapper {
    /// <summary>
    /// Turns a BorderStyle3 member into its text form; each of the twenty-one named members Value0
    /// to Value20 has its own case, and every case returns whatever RecordTableEnumerator.b gives
    /// for its arguments.
    /// </summary>
    internal static string FormatSheetElementKind(BorderStyle3 value) {
        switch (value) {
            case BorderStyle3.Value0 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value1 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value2 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value3 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value4 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value5 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value6 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value7 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value8 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value9 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value10 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value11 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value12 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value13 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value14 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value15 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value16 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value17 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value18 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value19 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            case BorderStyle3.Value20 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
        }
        // Reached only by a BorderStyle3 value outside the named members, such as an integer cast
        // to the enum, so callers must be ready for null rather than an exception.
        return null;
    }
    /// <summary>
    /// Reverse of FormatSheetElementKind: looks the text up in a shared map to get an index, then
    /// turns the index into a BorderStyle3 member, and throws when there is no match.
    /// </summary>
    internal static BorderStyle3 ParseSheetElementKind(string value) {
        // A null value skips the lookup and reaches the throw at the end, so null is reported the
        // same way as unknown text and never returns a default member.
        if (value != null) {
            // The map is built on the first non-null call and kept in the static LookupTables
            // field, so later calls reuse it; any change to its entries takes effect only for a
            // map that has not yet been built.
            if (LookupTables.SheetElementKindMap == null) {
                // The capacity of 21 equals the number of entries. The collection initializer
                // calls Add for each pair, and Add throws on a repeated key, so every key in this
                // list must differ from the others or building the map fails on first use.
                LookupTables.SheetElementKindMap = new System.Collections.Generic.Dictionary<string, int>(21) { {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 1},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 2},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 3},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 4},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 5},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 6},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 7},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 8},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 9},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 10},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 11},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 12},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 13},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 14},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 15},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 16},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 17},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 18},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 19},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 20}
                };
            }
            int i;
            // TryGetValue compares keys with the dictionary's default string comparer, which is
            // ordinal and case-sensitive, so text that differs only in letter case finds no entry
            // and is treated as unknown.
            if (LookupTables.SheetElementKindMap.TryGetValue(value, out i)) {
                // The indexes do not follow enum order: for example index 1 gives Value8 and index
                // 2 gives Value13, while index 3 gives Value1. Each index in the map and its case
                // here form a pair, so reordering one side without the other silently changes
                // which member a given text returns.
                switch (i) {
                    case 0: {
                        return BorderStyle3.Value0;
                    }
                    case 1: {
                        return BorderStyle3.Value8;
                    }
                    case 2: {
                        return BorderStyle3.Value13;
                    }
                    case 3: {
                        return BorderStyle3.Value1;
                    }
                    case 4: {
                        return BorderStyle3.Value9;
                    }
                    case 5: {
                        return BorderStyle3.Value14;
                    }
                    case 6: {
                        return BorderStyle3.Value2;
                    }
                    case 7: {
                        return BorderStyle3.Value15;
                    }
                    case 8: {
                        return BorderStyle3.Value10;
                    }
                    case 9: {
                        return BorderStyle3.Value16;
                    }
                    case 10: {
                        return BorderStyle3.Value11;
                    }
                    case 11: {
                        return BorderStyle3.Value3;
                    }
                    case 12: {
                        return BorderStyle3.Value4;
                    }
                    case 13: {
                        return BorderStyle3.Value5;
                    }
                    case 14: {
                        return BorderStyle3.Value6;
                    }
                    case 15: {
                        return BorderStyle3.Value7;
                    }
                    case 16: {
                        return BorderStyle3.Value12;
                    }
                    case 17: {
                        return BorderStyle3.Value17;
                    }
                    case 18: {
                        return BorderStyle3.Value18;
                    }
                    case 19: {
                        return BorderStyle3.Value19;
                    }
                    case 20: {
                        return BorderStyle3.Value20;
                    }
                }
            }
        }
        // Both unmatched text and null end here with a FormulaException carrying
        // ErrorCode3.Value6, so a missing or misspelled value stops parsing instead of being
        // replaced by a default.
        throw new FormulaException(ErrorCode3.Value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    }
    /// <summary>
    /// Turns each of the eight named DataKind members into text through RecordTableEnumerator.b;
    /// ParseFormatKind is its counterpart.
    /// </summary>
    internal static string FormatFormatKind(DataKind value) {
        switch (value) {
            case DataKind.Value0 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value1 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value2 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value3 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value4 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value5 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value6 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            case DataKind.Value7 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
        }
        // Any DataKind value other than Value0 to Value7 gets null here and no exception.
        return null;
    }
    /// <summary>
    /// Reads a ColorMode from text by direct string comparison and never throws: a value equal to
    /// the first comparison gives Value1, one equal to the second gives Value2, and the first match
    /// wins.
    /// </summary>
    internal static ColorMode ParseFlagKind(string value) {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
            return ColorMode.Value1;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
            return ColorMode.Value2;
        }
        // Value0 is the fallback for any value that matches neither comparison. This is the
        // counterpart of FormatFlagKind, which returns null for Value0.
        return ColorMode.Value0;
    }
    /// <summary>
    /// Gives text only for Value1 and Value2. Value0 and any unnamed value fall through to null,
    /// which lets the caller leave the value out rather than write it.
    /// </summary>
    internal static string FormatFlagKind(ColorMode value) {
        switch (value) {
            case ColorMode.Value1 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            }
            case ColorMode.Value2 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            }
        }
        return null;
    }
    /// <summary>
    /// Reads a DataBarAxisPosition from text in the same way as ParseFlagKind: two equality checks
    /// in order, then a default, with no exception for unknown or missing text.
    /// </summary>
    internal static MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition ParseAxisPosition(string value) {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisNone;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisMidpoint;
        }
        // Automatic is returned for everything that matched neither check, which mirrors
        // FormatAxisPosition returning null for Automatic.
        return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisAutomatic;
    }
    /// <summary>
    /// Only Midpoint and None produce text. Automatic, and any value without a case, return null,
    /// so the default position is expressed by leaving the value out.
    /// </summary>
    internal static string FormatAxisPosition(MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition value) {
        switch (value) {
            case MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisMidpoint : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisNone : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
        }
        return null;
    }
    /// <summary>
    /// Parses a DataKind through a lazily built map of eight entries, with the same rules as
    /// ParseSheetElementKind: null or unknown text throws and is never given a default member.
    /// </summary>
    internal static DataKind ParseFormatKind(string value) {
        if (value != null) {
            // Created on the first non-null call and kept in LookupTables for all later calls.
            if (LookupTables.FormatKindMap == null) {
                // The capacity of 8 equals the number of entries. Keys must be distinct because
                // the initializer's Add throws on a repeated key.
                LookupTables.FormatKindMap = new System.Collections.Generic.Dictionary<string, int>(8) { {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 0},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 1},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 2},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 3},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 4},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 5},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 6},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), 7}
                };
            }
            int index;
            if (LookupTables.FormatKindMap.TryGetValue(value, out index)) {
                // Here each index maps straight to the member of the same number, for example
                // index 5 to Value5, unlike the shuffled mapping in ParseSheetElementKind and
                // ParseRoleKind.
                switch (index) {
                    case 0: {
                        return DataKind.Value0;
                    }
                    case 1: {
                        return DataKind.Value1;
                    }
                    case 2: {
                        return DataKind.Value2;
                    }
                    case 3: {
                        return DataKind.Value3;
                    }
                    case 4: {
                        return DataKind.Value4;
                    }
                    case 5: {
                        return DataKind.Value5;
                    }
                    case 6: {
                        return DataKind.Value6;
                    }
                    case 7: {
                        return DataKind.Value7;
                    }
                }
            }
        }
        // Null or unknown text reaches this throw with ErrorCode3.Value6, the same error code the
        // other map-based parsers use.
        throw new FormulaException(ErrorCode3.Value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    }
    /// <summary>
    /// Turns each of the ten named RecordCode2 members, Value0 to Value9, into text through
    /// RecordTableEnumerator.b; ParseRoleKind reads it back.
    /// </summary>
    internal static string FormatRoleKind(RecordCode2 value) {
        switch (value) {
            case RecordCode2.Value0 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value1 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value2 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value3 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value4 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value5 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value6 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value7 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value8 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
            case RecordCode2.Value9 : {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            }
        }
        // A RecordCode2 value outside the ten named members returns null here instead of throwing.
        return null;
    }
    /// <summary>
    /// Parses a RecordCode2 by finding the text's index in a lazily built map of ten entries and
    /// then choosing the member in the switch below. Null or unknown text throws.
    /// </summary>
    internal static RecordCode2 ParseRoleKind(string value) {
        if (value != null) {
            // Built once on the first non-null call and stored in the static LookupTables field.
            if (LookupTables.RoleKindMap == null) {
                // The capacity of 10 equals the number of entries. Every key must be unique, since
                // a repeated key makes the initializer's Add throw when the map is first built.
                LookupTables.RoleKindMap = new System.Collections.Generic.Dictionary<string, int>(10) { {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 0},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 1},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 2},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 3},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 4},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 5},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 6},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 7},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8},
                    {MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 9}
                };
            }
            int index;
            if (LookupTables.RoleKindMap.TryGetValue(value, out index)) {
                // The index-to-member pairing is shuffled: for example index 0 gives Value3, index
                // 7 gives Value0 and index 9 gives Value1. Each index is used only once and each
                // of the ten members appears only once, so any text that FormatRoleKind writes can
                // map back to one member. That holds only while the map keys and these cases stay
                // paired.
                switch (index) {
                    case 0: {
                        return RecordCode2.Value3;
                    }
                    case 1: {
                        return RecordCode2.Value5;
                    }
                    case 2: {
                        return RecordCode2.Value8;
                    }
                    case 3: {
                        return RecordCode2.Value6;
                    }
                    case 4: {
                        return RecordCode2.Value9;
                    }
                    case 5: {
                        return RecordCode2.Value4;
                    }
                    case 6: {
                        return RecordCode2.Value7;
                    }
                    case 7: {
                        return RecordCode2.Value0;
                    }
                    case 8: {
                        return RecordCode2.Value2;
                    }
                    case 9: {
                        return RecordCode2.Value1;
                    }
                }
            }
        }
        // Unmatched or null text raises a FormulaException with ErrorCode3.Value6 and no member is
        // chosen.
        throw new FormulaException(ErrorCode3.Value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    }
}
