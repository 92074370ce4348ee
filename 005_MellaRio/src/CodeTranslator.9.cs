/*
 * Converts between several enumerations used for spreadsheet formatting and their text forms,
 * pairing a Format method that turns an enum member into a string with a Parse method that turns a
 * string back into a member. Format methods switch on the member and return null for any member
 * they do not list. Parse methods for the larger enums build a string-to-position dictionary in a
 * LookupTables field on first use, look the input up, then switch the position to an enum member,
 * throwing FormulaException for null or unknown text. The two-valued parsers instead fall back to
 * a default member, and ClassifyFunctionKind groups PaletteIndex members into counts.
 */
using MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal partial class CodeTranslator
{
    /// <summary>
    /// Maps each of the 21 PaletteIndex members Index0 through Index20 to its text;
    /// ParseFunctionKind performs the reverse lookup. Any other value, such as an out-of-range
    /// integer cast to the enum, falls to the default branch and yields null rather than throwing.
    /// </summary>
    internal static string FormatFunctionKind(PaletteIndex value)
    {
        switch (value)
        {
            case PaletteIndex.Index0:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index1:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index2:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index3:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index4:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index5:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index6:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index7:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index8:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index9:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index10:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index11:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index12:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index13:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index14:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index15:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index16:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index17:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index18:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index19:
                return RecordTableEnumerator.b("", 14);
            case PaletteIndex.Index20:
                return RecordTableEnumerator.b("", 14);
            default:
                return null;
        }
    }

    /// <summary>
    /// Turns text back into a PaletteIndex in two steps: a dictionary lookup gives a position from
    /// 0 to 20, and the switch below converts that position to a member. Null input skips both
    /// steps and reaches the throw at the end, so callers get FormulaException rather than a
    /// null-reference error.
    /// </summary>
    internal static PaletteIndex ParseFunctionKind(string value)
    {
        int index;
        if (value != null)
        {
            // The map is built only while the shared field is null, so it is created on the first
            // non-null call and reused by every later call. The collection initializer calls Add
            // for each pair, so each key must differ from the others or construction throws
            // ArgumentException; capacity 21 matches the entry count.
            if (LookupTables.FunctionKindMap == null)
            {
                LookupTables.FunctionKindMap = new System.Collections.Generic.Dictionary<string, int>(21)
                {
                    { RecordTableEnumerator.b("", 9), 0 },
                    { RecordTableEnumerator.b("", 9), 1 },
                    { RecordTableEnumerator.b("", 9), 2 },
                    { RecordTableEnumerator.b("", 9), 3 },
                    { RecordTableEnumerator.b("", 9), 4 },
                    { RecordTableEnumerator.b("", 9), 5 },
                    { RecordTableEnumerator.b("", 9), 6 },
                    { RecordTableEnumerator.b("", 9), 7 },
                    { RecordTableEnumerator.b("", 9), 8 },
                    { RecordTableEnumerator.b("", 9), 9 },
                    { RecordTableEnumerator.b("", 9), 10 },
                    { RecordTableEnumerator.b("", 9), 11 },
                    { RecordTableEnumerator.b("", 9), 12 },
                    { RecordTableEnumerator.b("", 9), 13 },
                    { RecordTableEnumerator.b("", 9), 14 },
                    { RecordTableEnumerator.b("", 9), 15 },
                    { RecordTableEnumerator.b("", 9), 16 },
                    { RecordTableEnumerator.b("", 9), 17 },
                    { RecordTableEnumerator.b("", 9), 18 },
                    { RecordTableEnumerator.b("", 9), 19 },
                    { RecordTableEnumerator.b("", 9), 20 }
                };
            }
            // TryGetValue uses the default string comparer, which is ordinal and case-sensitive,
            // so text differing only in case is not found and falls through to the throw.
            if (LookupTables.FunctionKindMap.TryGetValue(value, out index))
            {
                // The dictionary position is not the enum number: position 1 gives Index8 and
                // position 3 gives Index1, while positions 17 to 20 match their members. Adding an
                // entry means adding both a dictionary pair and a case here for the same position.
                switch (index)
                {
                    case 0:
                        return PaletteIndex.Index0;
                    case 1:
                        return PaletteIndex.Index8;
                    case 2:
                        return PaletteIndex.Index13;
                    case 3:
                        return PaletteIndex.Index1;
                    case 4:
                        return PaletteIndex.Index9;
                    case 5:
                        return PaletteIndex.Index14;
                    case 6:
                        return PaletteIndex.Index2;
                    case 7:
                        return PaletteIndex.Index15;
                    case 8:
                        return PaletteIndex.Index10;
                    case 9:
                        return PaletteIndex.Index16;
                    case 10:
                        return PaletteIndex.Index11;
                    case 11:
                        return PaletteIndex.Index3;
                    case 12:
                        return PaletteIndex.Index4;
                    case 13:
                        return PaletteIndex.Index5;
                    case 14:
                        return PaletteIndex.Index6;
                    case 15:
                        return PaletteIndex.Index7;
                    case 16:
                        return PaletteIndex.Index12;
                    case 17:
                        return PaletteIndex.Index17;
                    case 18:
                        return PaletteIndex.Index18;
                    case 19:
                        return PaletteIndex.Index19;
                    case 20:
                        return PaletteIndex.Index20;
                }
            }
        }
        // Reached for null input, for text missing from the map, and for any position the switch
        // does not handle; all three report ErrorCode3.InvalidValue.
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 9));
    }

    /// <summary>
    /// Maps ShapeKind members Kind0 through Kind7 to text, with null for anything else;
    /// ParsePatternType2 is the reverse and, unlike ParseFunctionKind, uses positions equal to the
    /// member numbers.
    /// </summary>
    internal static string FormatPatternType(ShapeKind value)
    {
        switch (value)
        {
            case ShapeKind.Kind0:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind1:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind2:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind3:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind4:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind5:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind6:
                return RecordTableEnumerator.b("", 3);
            case ShapeKind.Kind7:
                return RecordTableEnumerator.b("", 3);
            default:
                return null;
        }
    }

    /// <summary>
    /// Parses one of two recognised strings into ProtectionKind.Kind1 or Kind2, checked in that
    /// order so the first match wins. Null or any other text returns Kind0 instead of throwing.
    /// </summary>
    internal static ProtectionKind ParseLookupResult(string value)
    {
        if (value != null)
        {
            if (value == RecordTableEnumerator.b("", 18))
            {
                return ProtectionKind.Kind1;
            }
            if (value == RecordTableEnumerator.b("", 18))
            {
                return ProtectionKind.Kind2;
            }
        }
        // Kind0 is also the member FormatLookupResult turns into null, so a null written by that
        // method reads back as Kind0.
        return ProtectionKind.Kind0;
    }

    /// <summary>
    /// Inverse of ParseLookupResult for Kind1 and Kind2; Kind0 and any unlisted value fall out of
    /// the switch and return null.
    /// </summary>
    internal static string FormatLookupResult(ProtectionKind value)
    {
        switch (value)
        {
            case ProtectionKind.Kind2:
                return RecordTableEnumerator.b("", 18);
            case ProtectionKind.Kind1:
                return RecordTableEnumerator.b("", 18);
        }
        return null;
    }

    /// <summary>
    /// Parses axis-position text: the first string checked yields DataBarAxisNone, the second
    /// DataBarAxisMidpoint, and null or anything else yields DataBarAxisAutomatic. String equality
    /// here is ordinal and case-sensitive, and no input throws.
    /// </summary>
    internal static MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition ParseAxisPosition(string value)
    {
        if (value != null)
        {
            if (value == RecordTableEnumerator.b("", 6))
            {
                return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisNone;
            }
            if (value == RecordTableEnumerator.b("", 6))
            {
                return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisMidpoint;
            }
        }
        return MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisAutomatic;
    }

    /// <summary>
    /// Returns text only for DataBarAxisMidpoint and DataBarAxisNone; DataBarAxisAutomatic gives
    /// null, which ParseAxisPosition maps back to DataBarAxisAutomatic, so the default member
    /// round-trips through null.
    /// </summary>
    internal static string FormatAxisPosition(MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition value)
    {
        switch (value)
        {
            case MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisMidpoint:
                return RecordTableEnumerator.b("", 10);
            case MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX.DataBarAxisPosition.DataBarAxisNone:
                return RecordTableEnumerator.b("", 10);
        }
        return null;
    }

    /// <summary>
    /// Reverse of FormatPatternType using the same lazily built dictionary scheme as
    /// ParseFunctionKind, with eight entries. Here the dictionary position equals the ShapeKind
    /// number, so position 5 gives Kind5.
    /// </summary>
    internal static ShapeKind ParsePatternType2(string value)
    {
        int index;
        if (value != null)
        {
            // Created on the first non-null call and kept in LookupTables.PatternTypeMap for
            // reuse; capacity 8 matches the entry count, and keys must be distinct for the
            // initializer's Add calls to succeed.
            if (LookupTables.PatternTypeMap == null)
            {
                LookupTables.PatternTypeMap = new System.Collections.Generic.Dictionary<string, int>(8)
                {
                    { RecordTableEnumerator.b("", 7), 0 },
                    { RecordTableEnumerator.b("", 7), 1 },
                    { RecordTableEnumerator.b("", 7), 2 },
                    { RecordTableEnumerator.b("", 7), 3 },
                    { RecordTableEnumerator.b("", 7), 4 },
                    { RecordTableEnumerator.b("", 7), 5 },
                    { RecordTableEnumerator.b("", 7), 6 },
                    { RecordTableEnumerator.b("", 7), 7 }
                };
            }
            if (LookupTables.PatternTypeMap.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return ShapeKind.Kind0;
                    case 1:
                        return ShapeKind.Kind1;
                    case 2:
                        return ShapeKind.Kind2;
                    case 3:
                        return ShapeKind.Kind3;
                    case 4:
                        return ShapeKind.Kind4;
                    case 5:
                        return ShapeKind.Kind5;
                    case 6:
                        return ShapeKind.Kind6;
                    case 7:
                        return ShapeKind.Kind7;
                }
            }
        }
        // Null, unknown text and unmatched positions all end here with ErrorCode3.InvalidValue.
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 7));
    }

    /// <summary>
    /// Maps the ten CellOption members Option0 through Option9 to text and returns null for any
    /// other value; ParseOrientation is the reverse.
    /// </summary>
    internal static string FormatOrientation(CellOption value)
    {
        switch (value)
        {
            case CellOption.Option0:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option1:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option2:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option3:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option4:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option5:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option6:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option7:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option8:
                return RecordTableEnumerator.b("", 15);
            case CellOption.Option9:
                return RecordTableEnumerator.b("", 15);
            default:
                return null;
        }
    }

    /// <summary>
    /// Same lookup-then-switch scheme as ParseFunctionKind, over ten entries held in
    /// LookupTables.OrientationMap, which is built on the first non-null call and kept for later
    /// ones.
    /// </summary>
    internal static CellOption ParseOrientation(string value)
    {
        int index;
        if (value != null)
        {
            if (LookupTables.OrientationMap == null)
            {
                LookupTables.OrientationMap = new System.Collections.Generic.Dictionary<string, int>(10)
                {
                    { RecordTableEnumerator.b("", 0), 0 },
                    { RecordTableEnumerator.b("", 0), 1 },
                    { RecordTableEnumerator.b("", 0), 2 },
                    { RecordTableEnumerator.b("", 0), 3 },
                    { RecordTableEnumerator.b("", 0), 4 },
                    { RecordTableEnumerator.b("", 0), 5 },
                    { RecordTableEnumerator.b("", 0), 6 },
                    { RecordTableEnumerator.b("", 0), 7 },
                    { RecordTableEnumerator.b("", 0), 8 },
                    { RecordTableEnumerator.b("", 0), 9 }
                };
            }
            if (LookupTables.OrientationMap.TryGetValue(value, out index))
            {
                // Positions are reordered relative to CellOption numbers: position 0 gives
                // Option3, position 7 gives Option0 and position 9 gives Option1. No position maps
                // to the member with its own number, so a new entry needs its dictionary pair and
                // its case added together.
                switch (index)
                {
                    case 0:
                        return CellOption.Option3;
                    case 1:
                        return CellOption.Option5;
                    case 2:
                        return CellOption.Option8;
                    case 3:
                        return CellOption.Option6;
                    case 4:
                        return CellOption.Option9;
                    case 5:
                        return CellOption.Option4;
                    case 6:
                        return CellOption.Option7;
                    case 7:
                        return CellOption.Option0;
                    case 8:
                        return CellOption.Option2;
                    case 9:
                        return CellOption.Option1;
                }
            }
        }
        // Throws for null, for text not in the map and for any position without a case.
        throw new FormulaException(ErrorCode3.InvalidValue, RecordTableEnumerator.b("", 0));
    }

    /// <summary>
    /// Sorts PaletteIndex members into three groups and returns the group's number: 3 for Index0 to
    /// Index7 plus Index17 and Index19, 4 for Index8 to Index12, and 5 for Index13 to Index16 plus
    /// Index18. For example Index9 gives 4 and Index18 gives 5.
    /// </summary>
    internal static int ClassifyFunctionKind(PaletteIndex value)
    {
        // Stays 0 for any member no case lists, so Index20 and any out-of-range value return 0.
        int count = 0;
        switch (value)
        {
            case PaletteIndex.Index0:
            case PaletteIndex.Index1:
            case PaletteIndex.Index2:
            case PaletteIndex.Index3:
            case PaletteIndex.Index4:
            case PaletteIndex.Index5:
            case PaletteIndex.Index6:
            case PaletteIndex.Index7:
            case PaletteIndex.Index17:
            case PaletteIndex.Index19:
                count = 3;
                break;
            case PaletteIndex.Index13:
            case PaletteIndex.Index14:
            case PaletteIndex.Index15:
            case PaletteIndex.Index16:
            case PaletteIndex.Index18:
                count = 5;
                break;
            case PaletteIndex.Index8:
            case PaletteIndex.Index9:
            case PaletteIndex.Index10:
            case PaletteIndex.Index11:
            case PaletteIndex.Index12:
                count = 4;
                break;
        }
        return count;
    }
}
