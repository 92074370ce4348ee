/*
 * Converts between text and enum values (LineStyle2, CellMode, RecordKind2) and checks strings
 * against fixed key sets, raising FormulaException with ErrorCode3.value6 when a value has no
 * mapping. Most parsers build a string-to-index Dictionary on first use, keep it in a static
 * LookupTables field for later calls, and then turn the index into an enum value with a switch.
 * The text parsers and text writers are separate methods that work in opposite directions for the
 * same enum families. CollectItems finds a matching FontInfo2 in a RowCollection's list or appends
 * a new one with a number assigned through wug, and CollectItemsFrom builds that FontInfo2 from a
 * FontInfo3 first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml.Serialization;
using MellaRio.Core;
using System.Security;

internal partial class CodeMapper
{
    /// <summary>
    /// Parses enumeration value from string value.
    /// </summary>
    internal static LineStyle2 ParseOperandKind(string text)
    {
        // A null text skips the lookup and falls through to the throw, so null fails the same way
        // as an unknown string.
        if (text != null)
        {
            // The table is built only when LookupTables.bbgw is still null; later calls reuse it.
            // Dictionary.Add throws ArgumentException if two of the keys from
            // RecordTableEnumerator.b were equal, so the keys must stay distinct.
            if (LookupTables.bbgw == null)
            {
                // The capacity of 12 matches the number of entries added below, so the dictionary
                // does not need to grow while it is filled.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 11);
                LookupTables.bbgw = dictionary;
            }
            int index;
            // The lookup uses the default string comparer, which is ordinal and case-sensitive, so
            // text must match a key exactly.
            if (LookupTables.bbgw.TryGetValue(text, out index))
            {
                // The stored index is a position in the table, not the enum value. The switch maps
                // it to LineStyle2; for example, index 0 gives value7 and index 10 gives value0.
                // Across indices 0 to 11, each of value0 to value11 is returned exactly once.
                switch (index)
                {
                case 0:
                    return LineStyle2.value7;
                case 1:
                    return LineStyle2.value3;
                case 2:
                    return LineStyle2.value9;
                case 3:
                    return LineStyle2.value10;
                case 4:
                    return LineStyle2.value8;
                case 5:
                    return LineStyle2.value4;
                case 6:
                    return LineStyle2.value2;
                case 7:
                    return LineStyle2.value1;
                case 8:
                    return LineStyle2.value6;
                case 9:
                    return LineStyle2.value5;
                case 10:
                    return LineStyle2.value0;
                case 11:
                    return LineStyle2.value11;
                }
            }
        }
        // This is reached for null text, for a string that is not a key, and for an index outside
        // the switch.
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }

    /// <summary>
    /// Looks in the collection's stb list for the first FontInfo2 whose wuf accepts fontInfo and
    /// returns that item's wuy. Only when no item matches is fontInfo numbered and added.
    /// </summary>
    internal static int CollectItems(FontInfo2 fontInfo, RowCollection collection)
    {
        ArrayList arrayList = collection.stb();
        // The search is linear and stops at the first match, so earlier entries take precedence
        // over later ones that would also match.
        for (int i = 0; i < arrayList.Count; i++)
        {
            FontInfo2 item = (FontInfo2)arrayList[i];
            if (item.wuf(fontInfo))
            {
                return item.wuy();
            }
        }
        // The number passed to wug skips one value once the list holds more than three items. With
        // 3 items, wug gets 3. With 4 items, wug gets 5, so the value 4 is never passed.
        if (arrayList.Count > 3)
        {
            fontInfo.wug(arrayList.Count + 1);
        }
        else
        {
            fontInfo.wug(arrayList.Count);
        }
        // The return value is the list count after the add, which is the old count plus one. With
        // 3 items, wug gets 3 and the method returns 4. With 4 items, wug gets 5 and the method
        // returns 5.
        arrayList.Add(fontInfo);
        return arrayList.Count;
    }

    /// <summary>
    /// Creates a FontInfo2 tied to the collection and passes it to source.xuz before the lookup.
    /// CollectItems therefore matches or stores the item as it is after that call, and a new
    /// FontInfo2 is created even when an existing entry matches.
    /// </summary>
    internal static int CollectItemsFrom(FontInfo3 source, RowCollection collection)
    {
        FontInfo2 item = new FontInfo2(collection, null, false);
        source.xuz(item);
        return CodeMapper.CollectItems(item, collection);
    }

    /// <summary>
    /// Handles the four CellMode values value0 to value3. Any other value, such as an undefined
    /// numeric cast, throws FormulaException instead of returning a default.
    /// </summary>
    internal static string CellModeToText(CellMode mode)
    {
        switch (mode)
        {
        case CellMode.value0:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case CellMode.value1:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case CellMode.value2:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        case CellMode.value3:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
    }

    /// <summary>
    /// Parses enumeration value from string value.
    /// </summary>
    internal static CellMode ParseCellMode(string text)
    {
        // The strings are compared one after another with ordinal ==, and the first match wins.
        // Because no table is cached, every call may repeat the RecordTableEnumerator.b calls.
        // Five checks lead to four modes, and both the first and the fourth return value0.
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return CellMode.value0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return CellMode.value3;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return CellMode.value2;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return CellMode.value0;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return CellMode.value1;
            }
        }
        // Null text or a string matching none of the checks ends here.
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    }

    internal static bool IsEmptyOperator(RecordKind2 kind)
    {
        return true;
    }

    /// <summary>
    /// Walks the RenderState from renderer in index order and stops with false at the first CellKey
    /// whose ajqt kind fails IsEmptyOperator. An empty state returns true because the loop never
    /// runs.
    /// </summary>
    internal static bool AllOperatorsEmpty(SheetRenderer2 renderer)
    {
        RenderState renderState = renderer.RenderStateValue();
        for (int i = 0; i < renderState.Count; i++)
        {
            CellKey cellKey = renderState.mbt(i);
            RecordKind2 kind = cellKey.ajqt();
            if (!CodeMapper.IsEmptyOperator(kind))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Answers only whether text is a key of the cached table; the stored index is never read. Null
    /// returns false instead of throwing, unlike the parsers.
    /// </summary>
    internal static bool ContainsReference(string text)
    {
        if (text != null)
        {
            // The table is created lazily in LookupTables.bbgx with capacity 16, which matches its
            // 16 entries, and is shared by all later calls.
            if (LookupTables.bbgx == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 12);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 13);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 14);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 15);
                LookupTables.bbgx = dictionary;
            }
            int index;
            if (LookupTables.bbgx.TryGetValue(text, out index))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works like ContainsReference with its own 16-entry table in LookupTables.bbgy. Every index
    /// added is between 0 and 15, and the switch returns true for each of them, so any key hit
    /// returns true. Null text or a missing key returns false.
    /// </summary>
    internal static bool ContainsFlag(string text)
    {
        if (text != null)
        {
            if (LookupTables.bbgy == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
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
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 12);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 13);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 14);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), 15);
                LookupTables.bbgy = dictionary;
            }
            int index;
            if (LookupTables.bbgy.TryGetValue(text, out index))
            {
                switch (index)
                {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Covers the five kinds value60 to value64, the same kinds ParseOperator can return. Any other
    /// RecordKind2 throws FormulaException.
    /// </summary>
    internal static string OperatorToText(RecordKind2 kind)
    {
        switch (kind)
        {
        case RecordKind2.value60:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        case RecordKind2.value61:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        case RecordKind2.value62:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        case RecordKind2.value63:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        case RecordKind2.value64:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
    }

    /// <summary>
    /// Six keys map onto five RecordKind2 values; indices 1 and 2 both give value63. The table is
    /// cached in LookupTables.bbgz with capacity 6, which matches its six entries.
    /// </summary>
    internal static RecordKind2 ParseOperator(string text)
    {
        if (text != null)
        {
            if (LookupTables.bbgz == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 5);
                LookupTables.bbgz = dictionary;
            }
            int index;
            if (LookupTables.bbgz.TryGetValue(text, out index))
            {
                switch (index)
                {
                case 0:
                    return RecordKind2.value60;
                case 1:
                    return RecordKind2.value63;
                case 2:
                    return RecordKind2.value63;
                case 3:
                    return RecordKind2.value64;
                case 4:
                    return RecordKind2.value61;
                case 5:
                    return RecordKind2.value62;
                }
            }
        }
        // Null text or an unknown key throws FormulaException with ErrorCode3.value6, like the
        // other parsers.
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }

    /// <summary>
    /// Accepts exactly value57, value58 and value59. These are the kinds OperatorToSymbol can
    /// convert, so checking this first lets a caller avoid that method's exception.
    /// </summary>
    internal static bool IsBinaryOperand(RecordKind2 kind)
    {
        return kind == RecordKind2.value57 || kind == RecordKind2.value59 || kind == RecordKind2.value58;
    }

    /// <summary>
    /// Handles only value57, value58 and value59; any other kind throws FormulaException.
    /// </summary>
    internal static string OperatorToSymbol(RecordKind2 kind)
    {
        switch (kind)
        {
        case RecordKind2.value57:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case RecordKind2.value58:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        case RecordKind2.value59:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// Uses the same uncached, first-match ordinal comparisons as ParseCellMode. The three checks
    /// return value58, value57 and value59 in that order, the kinds that OperatorToSymbol accepts.
    /// </summary>
    internal static RecordKind2 ParseOperatorSymbol(string text)
    {
        if (text != null)
        {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                return RecordKind2.value58;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                return RecordKind2.value57;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
            {
                return RecordKind2.value59;
            }
        }
        // Null text or a string matching none of the three checks throws FormulaException with
        // ErrorCode3.value6.
        throw new FormulaException(ErrorCode3.value6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
    }
}
