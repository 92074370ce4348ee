internal partial class CodeTranslator
{
    /// <summary>
    /// Returns the run of decimal digits at the end of A_0 as an integer, or -1. The string is
    /// scanned from its last character backwards and stops at the first non-digit. For example,
    /// "AB12" collects "12" and returns 12. "12AB" stops at once, so no digit is found and the
    /// result is -1. Null and empty input also return -1.
    /// </summary>
    internal static int ParseTrailingNumber(string A_0)
    {
        // Stays -1 unless ParseInteger returns a value, so every failure path reports -1.
        int result = -1;
        try
        {
            if (A_0 == null || A_0.Length <= 0)
            {
                return -1;
            }
            bool flag = false;
            // The builder's capacity is the input length, which is the most digits the scan can
            // collect.
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(A_0.Length);
            for (int i = A_0.Length - 1; i >= 0; i--)
            {
                char c = A_0[i];
                // Only the ASCII digits '0' to '9' count. Any other character, including a sign or
                // a space, ends the run.
                if (c < '0' || c > '9')
                {
                    break;
                }
                flag = true;
                // Because the scan runs right to left, each digit is inserted at the front so the
                // builder keeps the input's order.
                stringBuilder.Insert(0, c);
            }
            // The flag marks whether at least one digit was seen; without it, ParseInteger would
            // be given an empty string.
            if (flag)
            {
                result = ParseInteger(stringBuilder.ToString());
            }
            return result;
        }
        catch
        {
            // Any exception, including one thrown by ParseInteger, lands here. The assignment to
            // result never completed, so -1 is returned.
            return result;
        }
    }
    /// <summary>
    /// Maps the CellKind values 1, 2, 4 and 8 each to its own string. Value 3 and every other value
    /// return null, so callers must handle a null result.
    /// </summary>
    internal static string FormatValueKind(CellKind A_0)
    {
        switch (A_0)
        {
        case (CellKind)1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case (CellKind)2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case (CellKind)3:
            return null;
        case (CellKind)4:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case (CellKind)8:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        default:
            return null;
        }
    }
    /// <summary>
    /// Inverse of FormatValueKind for the four named kinds. The string == operator is an ordinal,
    /// case-sensitive comparison, and the first matching test wins. Any string that matches none of
    /// them, including one that FormatValueKind would map to null, throws FormulaException with
    /// code 6.
    /// </summary>
    internal static CellKind ParseValueKind2(string A_0)
    {
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            return (CellKind)1;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            return (CellKind)4;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            return (CellKind)2;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        {
            return (CellKind)8;
        }
        throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
    }
    /// <summary>
    /// Maps BlockKind2 values 2 to 21 onto consecutive codes 4096 to 4115, so each code is 4096 +
    /// (kind - 2). For example, kind 19 gives 4096 + 17 = 4113. Kind 0, kind 1 and every unlisted
    /// value fall to 4117, and 4116 is never produced.
    /// </summary>
    internal static int GetBuiltInFormatCode(BlockKind2 A_0)
    {
        switch (A_0)
        {
        case (BlockKind2)19:
            return 4113;
        case (BlockKind2)10:
            return 4104;
        case (BlockKind2)9:
            return 4103;
        case (BlockKind2)3:
            return 4097;
        case (BlockKind2)21:
            return 4115;
        case (BlockKind2)4:
            return 4098;
        case (BlockKind2)7:
            return 4101;
        case (BlockKind2)11:
            return 4105;
        case (BlockKind2)13:
            return 4107;
        case (BlockKind2)14:
            return 4108;
        case (BlockKind2)12:
            return 4106;
        case (BlockKind2)15:
            return 4109;
        case (BlockKind2)2:
            return 4096;
        case (BlockKind2)17:
            return 4111;
        case (BlockKind2)20:
            return 4114;
        case (BlockKind2)16:
            return 4110;
        case (BlockKind2)5:
            return 4099;
        case (BlockKind2)6:
            return 4100;
        case (BlockKind2)8:
            return 4102;
        case (BlockKind2)18:
            return 4112;
        case (BlockKind2)0:
            return 4117;
        default:
            return 4117;
        }
    }
    /// <summary>
    /// Reverse of GetBuiltInFormatCode for codes 4096 to 4115, where kind = code - 4096 + 2. For
    /// example, 4113 gives 19. Code 4117 and every unknown code give kind 0. As a result, kind 1
    /// written through GetBuiltInFormatCode reads back as 0, not 1.
    /// </summary>
    internal static BlockKind2 ParseBuiltInFormat(int A_0)
    {
        switch (A_0)
        {
        case 4113:
            return (BlockKind2)19;
        case 4104:
            return (BlockKind2)10;
        case 4103:
            return (BlockKind2)9;
        case 4097:
            return (BlockKind2)3;
        case 4115:
            return (BlockKind2)21;
        case 4098:
            return (BlockKind2)4;
        case 4100:
            return (BlockKind2)6;
        case 4105:
            return (BlockKind2)11;
        case 4107:
            return (BlockKind2)13;
        case 4108:
            return (BlockKind2)14;
        case 4106:
            return (BlockKind2)12;
        case 4109:
            return (BlockKind2)15;
        case 4096:
            return (BlockKind2)2;
        case 4111:
            return (BlockKind2)17;
        case 4114:
            return (BlockKind2)20;
        case 4110:
            return (BlockKind2)16;
        case 4099:
            return (BlockKind2)5;
        case 4101:
            return (BlockKind2)7;
        case 4102:
            return (BlockKind2)8;
        case 4112:
            return (BlockKind2)18;
        case 4117:
            return (BlockKind2)0;
        default:
            return (BlockKind2)0;
        }
    }
    /// <summary>
    /// Maps the ContentKind2 values 1, 2, 4 and 8 to strings and returns null for any other value,
    /// including 0 and combinations such as 3.
    /// </summary>
    internal static string FormatFillPattern(ContentKind2 A_0)
    {
        switch (A_0)
        {
        case (ContentKind2)2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (ContentKind2)1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (ContentKind2)8:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (ContentKind2)4:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        default:
            return null;
        }
    }
    /// <summary>
    /// Accepts exactly four strings, each compared ordinally in turn, and returns 4, 1, 2 or 8 for
    /// them. Null or any other text throws FormulaException with code 6.
    /// </summary>
    internal static ContentKind2 ParseFillPattern(string A_0)
    {
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return (ContentKind2)4;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return (ContentKind2)1;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return (ContentKind2)2;
        }
        if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            return (ContentKind2)8;
        }
        throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    }
    /// <summary>
    /// Only single-bit BorderEdges2 values from 1 to 2048 have a string. Zero or a combination of
    /// bits such as 3 matches no case and returns null.
    /// </summary>
    internal static string FormatBorderEdges(BorderEdges2 A_0)
    {
        switch (A_0)
        {
        case (BorderEdges2)1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)4:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)8:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)16:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)32:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)64:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)128:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)256:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)512:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)1024:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        case (BorderEdges2)2048:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        default:
            return null;
        }
    }
    /// <summary>
    /// Converts a string to one BorderEdges2 bit through a name-to-index table that is shared and
    /// built once. Null is rejected before the lookup, because Dictionary.TryGetValue throws on a
    /// null key.
    /// </summary>
    internal static BorderEdges2 ParseBorderEdges(string A_0)
    {
        if (A_0 == null)
        {
            throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        // The table is built on the first call and stored in LookupTables.BorderEdgesMap, so later
        // calls reuse it instead of rebuilding fifteen entries.
        if (LookupTables.BorderEdgesMap == null)
        {
            // Dictionary.Add throws on a repeated key, so the fifteen strings must be distinct.
            // The table is published only after every Add succeeds, so if an Add fails the map
            // stays null.
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(15);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 10);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 12);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 13);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), 14);
            LookupTables.BorderEdgesMap = dictionary;
        }
        int value;
        // The lookup uses the default string comparer, so matching is exact and case-sensitive. A
        // name that is not in the table falls through to the throw at the end.
        if (LookupTables.BorderEdgesMap.TryGetValue(A_0, out value))
        {
            // The index is translated to a bit here, not stored in the table. Indices 0 to 10 each
            // give a different bit, while indices 11 to 14 all give bit 1. So four different
            // strings parse to the same edge value.
            switch (value)
            {
            case 0:
                return (BorderEdges2)8;
            case 1:
                return (BorderEdges2)4;
            case 2:
                return (BorderEdges2)128;
            case 3:
                return (BorderEdges2)16;
            case 4:
                return (BorderEdges2)32;
            case 5:
                return (BorderEdges2)64;
            case 6:
                return (BorderEdges2)256;
            case 7:
                return (BorderEdges2)512;
            case 8:
                return (BorderEdges2)2;
            case 9:
                return (BorderEdges2)1024;
            case 10:
                return (BorderEdges2)2048;
            case 11:
            case 12:
            case 13:
            case 14:
                return (BorderEdges2)1;
            }
        }
        // Reached for any string not in the table. It throws FormulaException with code 6, as the
        // other parsers in this class do.
        throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    }
    /// <summary>
    /// Maps AggregateKind values 1 to 10 to their own strings. Unlike the other Format methods, it
    /// never returns null: 0 and every unlisted value share the default string.
    /// </summary>
    internal static string FormatHorizontalAlignment(AggregateKind A_0)
    {
        switch (A_0)
        {
        case (AggregateKind)1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)5:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)8:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)9:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)10:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)6:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)4:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)3:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)7:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        case (AggregateKind)0:
        default:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
    }
    /// <summary>
    /// Works like ParseBorderEdges: it rejects null, lazily caches an eleven-entry table in
    /// LookupTables.HorizontalAlignmentMap, and throws FormulaException with code 6 for unknown
    /// text.
    /// </summary>
    internal static AggregateKind ParseHorizontalAlignment(string A_0)
    {
        if (A_0 == null)
        {
            throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        if (LookupTables.HorizontalAlignmentMap == null)
        {
            // Keys must be distinct for Add to succeed. The map is assigned only once all eleven
            // entries are in place.
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(11);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 8);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 10);
            LookupTables.HorizontalAlignmentMap = dictionary;
        }
        int value;
        if (LookupTables.HorizontalAlignmentMap.TryGetValue(A_0, out value))
        {
            // Table indices 0 to 10 map one-to-one onto AggregateKind values 0 to 10, in a
            // different order. For example, index 0 gives 2, index 2 gives 6 and index 10 gives 0.
            // Each kind therefore has exactly one accepted string.
            switch (value)
            {
            case 0:
                return (AggregateKind)2;
            case 1:
                return (AggregateKind)1;
            case 2:
                return (AggregateKind)6;
            case 3:
                return (AggregateKind)3;
            case 4:
                return (AggregateKind)4;
            case 5:
                return (AggregateKind)5;
            case 6:
                return (AggregateKind)7;
            case 7:
                return (AggregateKind)8;
            case 8:
                return (AggregateKind)9;
            case 9:
                return (AggregateKind)10;
            case 10:
                return (AggregateKind)0;
            }
        }
        throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
    }
}
