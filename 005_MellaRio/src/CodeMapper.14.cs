/*
 * Converts between text and the enum types CodeKind, FieldType and ValueKind3, and between symbol
 * text and small integer indices. Each parse method builds a static string-to-index dictionary on
 * its first non-null call, looks the text up, and turns the index into an enum value through a
 * switch. The matching format methods go the other way with a switch over the enum. Symbol text is
 * handled in three steps: FindSymbolIndex maps text to 0..11, GetSymbolName maps an index back to
 * text, and NormalizeSymbol rewrites a few names, which GetNormalizedSymbolName applies after
 * GetSymbolName.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
    /// <summary>
    /// Cache for ParseTokenKind2, mapping key text to a position 0..10. It stays null until the
    /// first non-null parse, and this code only assigns it while it is null.
    /// </summary>
    private static Dictionary<string, int> tokenKindLookup;

    /// <summary>
    /// Cache for ParseFieldType, mapping key text to a position 0..14. It is built once, the same
    /// way as tokenKindLookup.
    /// </summary>
    private static Dictionary<string, int> fieldTypeLookup;

    /// <summary>
    /// Cache for ParseErrorType, mapping key text to a position 0..6. It is built once, the same
    /// way as the other caches.
    /// </summary>
    private static Dictionary<string, int> errorTypeLookup;

    internal static CodeKind ParseTokenKind2(string text)
    {
        const int key = 1;
        int index;
        // A null text skips both the cache build and the lookup and goes straight to the throw
        // below.
        if (text != null)
        {
            if (tokenKindLookup == null)
            {
                // The capacity equals the entry count, so filling the dictionary needs no resize.
                // Every key must be distinct, because Dictionary.Add throws ArgumentException on a
                // duplicate.
                Dictionary<string, int> lookup = new Dictionary<string, int>(11);
                lookup.Add(RecordTableEnumerator.b("", key), 0);
                lookup.Add(RecordTableEnumerator.b("", key), 1);
                lookup.Add(RecordTableEnumerator.b("", key), 2);
                lookup.Add(RecordTableEnumerator.b("", key), 3);
                lookup.Add(RecordTableEnumerator.b("", key), 4);
                lookup.Add(RecordTableEnumerator.b("", key), 5);
                lookup.Add(RecordTableEnumerator.b("", key), 6);
                lookup.Add(RecordTableEnumerator.b("", key), 7);
                lookup.Add(RecordTableEnumerator.b("", key), 8);
                lookup.Add(RecordTableEnumerator.b("", key), 9);
                lookup.Add(RecordTableEnumerator.b("", key), 10);
                // The field is assigned only after every Add succeeds. If an Add throws, the field
                // stays null and the next call tries the build again.
                tokenKindLookup = lookup;
            }
            // The lookup uses the dictionary's default comparer, so the match is exact and
            // case-sensitive.
            if (tokenKindLookup.TryGetValue(text, out index))
            {
                // The position is not the enum value itself. For example, position 0 gives
                // CodeKind 2, position 2 gives 6, and position 10 gives 0, so the order of the Add
                // calls above must stay in step with these cases.
                switch (index)
                {
                    case 0:
                        return (CodeKind)2;
                    case 1:
                        return (CodeKind)1;
                    case 2:
                        return (CodeKind)6;
                    case 3:
                        return (CodeKind)3;
                    case 4:
                        return (CodeKind)4;
                    case 5:
                        return (CodeKind)5;
                    case 6:
                        return (CodeKind)7;
                    case 7:
                        return (CodeKind)8;
                    case 8:
                        return (CodeKind)9;
                    case 9:
                        return (CodeKind)10;
                    case 10:
                        return (CodeKind)0;
                }
            }
        }
        // Null text and text not in the table both end here. Callers get a FormulaException
        // instead of a default value.
        throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", key));
    }

    internal static string FormatFieldType(FieldType fieldType)
    {
        const int key = 8;
        // Values 0 through 14 each have their own case. Any other value, such as an unnamed cast,
        // falls to the default text instead of failing.
        switch (fieldType)
        {
            case (FieldType)0:
                return RecordTableEnumerator.b("", key);
            case (FieldType)1:
                return RecordTableEnumerator.b("", key);
            case (FieldType)2:
                return RecordTableEnumerator.b("", key);
            case (FieldType)3:
                return RecordTableEnumerator.b("", key);
            case (FieldType)4:
                return RecordTableEnumerator.b("", key);
            case (FieldType)5:
                return RecordTableEnumerator.b("", key);
            case (FieldType)6:
                return RecordTableEnumerator.b("", key);
            case (FieldType)7:
                return RecordTableEnumerator.b("", key);
            case (FieldType)8:
                return RecordTableEnumerator.b("", key);
            case (FieldType)9:
                return RecordTableEnumerator.b("", key);
            case (FieldType)10:
                return RecordTableEnumerator.b("", key);
            case (FieldType)11:
                return RecordTableEnumerator.b("", key);
            case (FieldType)12:
                return RecordTableEnumerator.b("", key);
            case (FieldType)13:
                return RecordTableEnumerator.b("", key);
            case (FieldType)14:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static FieldType ParseFieldType(string text)
    {
        const int key = 15;
        int index;
        if (text != null)
        {
            // Built lazily on the first non-null call, with the same retry-on-failure behaviour as
            // the token kind table.
            if (fieldTypeLookup == null)
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(15);
                lookup.Add(RecordTableEnumerator.b("", key), 0);
                lookup.Add(RecordTableEnumerator.b("", key), 1);
                lookup.Add(RecordTableEnumerator.b("", key), 2);
                lookup.Add(RecordTableEnumerator.b("", key), 3);
                lookup.Add(RecordTableEnumerator.b("", key), 4);
                lookup.Add(RecordTableEnumerator.b("", key), 5);
                lookup.Add(RecordTableEnumerator.b("", key), 6);
                lookup.Add(RecordTableEnumerator.b("", key), 7);
                lookup.Add(RecordTableEnumerator.b("", key), 8);
                lookup.Add(RecordTableEnumerator.b("", key), 9);
                lookup.Add(RecordTableEnumerator.b("", key), 10);
                lookup.Add(RecordTableEnumerator.b("", key), 11);
                lookup.Add(RecordTableEnumerator.b("", key), 12);
                lookup.Add(RecordTableEnumerator.b("", key), 13);
                lookup.Add(RecordTableEnumerator.b("", key), 14);
                fieldTypeLookup = lookup;
            }
            if (fieldTypeLookup.TryGetValue(text, out index))
            {
                // The mapping is a permutation of FieldType 0..14. For example, position 0 gives
                // 1, position 2 gives 0, and position 14 gives 12, so every value FormatFieldType
                // names by case can come back from parsing.
                switch (index)
                {
                    case 0:
                        return (FieldType)1;
                    case 1:
                        return (FieldType)8;
                    case 2:
                        return (FieldType)0;
                    case 3:
                        return (FieldType)3;
                    case 4:
                        return (FieldType)2;
                    case 5:
                        return (FieldType)6;
                    case 6:
                        return (FieldType)5;
                    case 7:
                        return (FieldType)7;
                    case 8:
                        return (FieldType)4;
                    case 9:
                        return (FieldType)9;
                    case 10:
                        return (FieldType)10;
                    case 11:
                        return (FieldType)11;
                    case 12:
                        return (FieldType)13;
                    case 13:
                        return (FieldType)14;
                    case 14:
                        return (FieldType)12;
                }
            }
        }
        // Null or unknown text throws, just as ParseTokenKind2 does.
        throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", key));
    }

    internal static string FormatErrorType(ValueKind3 errorType)
    {
        const int key = 14;
        // Only the values 0, 1, 3, 6, 7, 8 and 9 have text. These are the same seven values that
        // ParseErrorType can return from its table.
        switch (errorType)
        {
            case (ValueKind3)0:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)1:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)3:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)6:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)7:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)8:
                return RecordTableEnumerator.b("", key);
            case (ValueKind3)9:
                return RecordTableEnumerator.b("", key);
            // Every other value, including the 5 that ParseErrorType falls back to, yields null,
            // so callers must handle a null result.
            default:
                return null;
        }
    }

    internal static ValueKind3 ParseErrorType(string text)
    {
        const int key = 0;
        int index;
        if (text != null)
        {
            if (errorTypeLookup == null)
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(7);
                lookup.Add(RecordTableEnumerator.b("", key), 0);
                lookup.Add(RecordTableEnumerator.b("", key), 1);
                lookup.Add(RecordTableEnumerator.b("", key), 2);
                lookup.Add(RecordTableEnumerator.b("", key), 3);
                lookup.Add(RecordTableEnumerator.b("", key), 4);
                lookup.Add(RecordTableEnumerator.b("", key), 5);
                lookup.Add(RecordTableEnumerator.b("", key), 6);
                errorTypeLookup = lookup;
            }
            if (errorTypeLookup.TryGetValue(text, out index))
            {
                // For example, position 0 gives ValueKind3 7 and position 6 gives 0. The cases
                // cover each of the seven table entries exactly once.
                switch (index)
                {
                    case 0:
                        return (ValueKind3)7;
                    case 1:
                        return (ValueKind3)1;
                    case 2:
                        return (ValueKind3)8;
                    case 3:
                        return (ValueKind3)6;
                    case 4:
                        return (ValueKind3)3;
                    case 5:
                        return (ValueKind3)9;
                    case 6:
                        return (ValueKind3)0;
                }
            }
        }
        // Unlike the other parse methods, a null or unmatched text does not throw here. It returns
        // ValueKind3 5, which FormatErrorType turns into null.
        return (ValueKind3)5;
    }

    /// <summary>
    /// A null symbol throws NullReferenceException at the first Equals call, because Equals is
    /// called on the symbol instance.
    /// </summary>
    internal static int FindSymbolIndex(string symbol)
    {
        const int key = 1;
        // string.Equals compares ordinally and is case-sensitive. The first four indices each
        // accept either of two spellings, and the tests run top to bottom, so the first match
        // wins.
        if (symbol.Equals(RecordTableEnumerator.b("", key)) || symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 0;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)) || symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 1;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)) || symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 2;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)) || symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 3;
        }
        // From index 4 to index 10, each index accepts a single spelling.
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 4;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 5;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 6;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 7;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 8;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 9;
        }
        if (symbol.Equals(RecordTableEnumerator.b("", key)))
        {
            return 10;
        }
        // Any text that matches none of the tests gets 11, the index just past the named symbols.
        return 11;
    }

    internal static string GetSymbolName(int index)
    {
        const int key = 18;
        // Indices 0 through 11 have their own text. Negative or larger indices take the default
        // text instead of failing.
        switch (index)
        {
            case 0:
                return RecordTableEnumerator.b("", key);
            case 1:
                return RecordTableEnumerator.b("", key);
            case 2:
                return RecordTableEnumerator.b("", key);
            case 3:
                return RecordTableEnumerator.b("", key);
            case 4:
                return RecordTableEnumerator.b("", key);
            case 5:
                return RecordTableEnumerator.b("", key);
            case 6:
                return RecordTableEnumerator.b("", key);
            case 7:
                return RecordTableEnumerator.b("", key);
            case 8:
                return RecordTableEnumerator.b("", key);
            case 9:
                return RecordTableEnumerator.b("", key);
            case 10:
                return RecordTableEnumerator.b("", key);
            case 11:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    internal static string GetNormalizedSymbolName(int index)
    {
        // The result is the name returned by GetSymbolName, passed through NormalizeSymbol, so
        // only the four names NormalizeSymbol checks come out changed.
        string name = GetSymbolName(index);
        return NormalizeSymbol(name);
    }

    internal static string NormalizeSymbol(string symbol)
    {
        const int key = 10;
        // The == operator on strings compares ordinally. Four specific names are each replaced by
        // a fixed substitute, and the first match returns.
        if (symbol == RecordTableEnumerator.b("", key))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (symbol == RecordTableEnumerator.b("", key))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (symbol == RecordTableEnumerator.b("", key))
        {
            return RecordTableEnumerator.b("", key);
        }
        if (symbol == RecordTableEnumerator.b("", key))
        {
            return RecordTableEnumerator.b("", key);
        }
        // Any other symbol is returned unchanged, so calling this on text it does not recognize is
        // harmless.
        return symbol;
    }
}
