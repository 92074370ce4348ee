/*
 * Converts between numeric codes, text tokens and the program's enums for cell kinds, error
 * values, line styles, condition value types, fill patterns, font script positions and tag kinds.
 * Most methods are switch tables that come in pairs, one for each direction, such as ByteToLevel
 * with LevelToInt and IntToMode with ModeToInt. The text lookups (LookupIndex, TryParseKind,
 * IsKnownKey, ParseKind, TryGetCode) share one pattern: reject text that is empty or does not
 * start with '#', build a string-to-position dictionary into a static field on the first call,
 * then turn the looked-up position into the result through a switch. Those five static
 * dictionaries are the only state the class keeps, and each is filled once and reused by later
 * calls. The string-producing methods and ParseTag take their strings from RecordTableEnumerator.b
 * with a per-method key value.
 */
using System.Collections.Generic;

internal partial class CodeConverter
{
    /// <summary>
    /// Null until LookupIndex first gets '#'-prefixed text; it then holds seven entries mapping to
    /// positions 0–6, which LookupIndex turns into numeric codes.
    /// </summary>
    private static Dictionary<string, int> errorCodeIndex;
    /// <summary>
    /// Built on TryParseKind's first '#'-prefixed call with eight entries at positions 0–7;
    /// position 7 is the only one that yields GettingData.
    /// </summary>
    private static Dictionary<string, int> errorKindIndex;
    /// <summary>
    /// Built by IsKnownKey on first use; only key membership is read, so the position values stored
    /// with each key are never consulted.
    /// </summary>
    private static Dictionary<string, int> knownKeyIndex;
    /// <summary>
    /// Built by ParseKind on first use with seven entries at positions 0–6, so unlike
    /// errorKindIndex it has no slot for GettingData.
    /// </summary>
    private static Dictionary<string, int> parseKindIndex;
    /// <summary>
    /// Built by TryGetCode on first use with eight entries; position 7 is the one that raises the
    /// caller's isSpecial flag.
    /// </summary>
    private static Dictionary<string, int> codeIndex;

    /// <summary>
    /// Maps a numeric cell-type value to CellKind: 2 gives Text, 4 gives Boolean and 8 gives Error,
    /// while 1, 3 and every other value, including 0 and negatives, fall back to Number.
    /// </summary>
    internal static CellKind ToFlagSet(int value)
    {
        switch (value)
        {
            case 1:
                return CellKind.Number;
            case 2:
                return CellKind.Text;
            case 3:
                return CellKind.Number;
            case 4:
                return CellKind.Boolean;
            case 8:
                return CellKind.Error;
            default:
                return CellKind.Number;
        }
    }

    /// <summary>
    /// Plain enum cast with no range check, so an int that matches no named CodeValue member still
    /// comes back as a CodeValue holding that number.
    /// </summary>
    internal static CodeValue ToCodeValue(int value)
    {
        return (CodeValue)value;
    }

    /// <summary>
    /// Inverse of ToCodeValue; casting back returns the underlying number unchanged, so any int
    /// round-trips through the pair.
    /// </summary>
    internal static int FromCodeValue(CodeValue value)
    {
        return (int)value;
    }

    /// <summary>
    /// Returns the numeric error code for recognised error text, or -1. Text must be non-null,
    /// since Length is read first; null throws before any lookup happens.
    /// </summary>
    internal static int LookupIndex(string text)
    {
        // The '#' check lets most ordinary strings return -1 without building or searching the
        // dictionary.
        if (text.Length == 0 || text[0] != '#')
            return -1;

        if (errorCodeIndex == null)
        {
            // The same key value is passed to every call that fills this table.
            int key = 8;
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            errorCodeIndex = table;
        }

        int index;
        // Dictionary<string,int> built without a comparer uses ordinal, case-sensitive matching,
        // so text has to match a key exactly.
        if (!errorCodeIndex.TryGetValue(text, out index))
            return -1;

        // The numbers returned here are the ones ByteToKind accepts: position 2 gives 29, which
        // ByteToKind turns into Name, the same kind that TryParseKind and ParseKind assign to
        // their own position 2. Likewise position 3 gives 0, which reads back as Null.
        switch (index)
        {
            case 0:
                return 7;
            case 1:
                return 42;
            case 2:
                return 29;
            case 3:
                return 0;
            case 4:
                return 36;
            case 5:
                return 23;
            case 6:
                return 15;
            // Unreachable while the table holds only positions 0–6, but it keeps -1 as the answer
            // for anything unexpected.
            default:
                return -1;
        }
    }

    /// <summary>
    /// Returns the error kind for the text and sets isKnown to report whether it was recognised. On
    /// failure it sets isKnown to false and returns None, so callers can tell unrecognised text
    /// apart from a real kind.
    /// </summary>
    internal static ErrorValue TryParseKind(string text, out bool isKnown)
    {
        // Starts as true so each success path can return directly; each failure path below clears
        // it before returning None.
        isKnown = true;
        if (text.Length == 0 || text[0] != '#')
        {
            isKnown = false;
            return ErrorValue.None;
        }

        if (errorKindIndex == null)
        {
            int key = 10;
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            errorKindIndex = table;
        }

        int index;
        // A found position outside 0–7 cannot arise from the table as built; it would fall out of
        // the switch into the shared failure path below.
        if (errorKindIndex.TryGetValue(text, out index))
        {
            switch (index)
            {
                case 0:
                    return ErrorValue.Div0;
                case 1:
                    return ErrorValue.NA;
                case 2:
                    return ErrorValue.Name;
                case 3:
                    return ErrorValue.Null;
                case 4:
                    return ErrorValue.Num;
                case 5:
                    return ErrorValue.Ref;
                case 6:
                    return ErrorValue.Value;
                case 7:
                    return ErrorValue.GettingData;
            }
        }

        isKnown = false;
        return ErrorValue.None;
    }

    /// <summary>
    /// Produces the display string for an error kind; None and any value not listed return null
    /// rather than a string, so callers must check before using the result.
    /// </summary>
    internal static string FormatKind(ErrorValue value)
    {
        int key = 2;
        switch (value)
        {
            case ErrorValue.Div0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.NA:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.Name:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.Null:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.Num:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.Ref:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.GettingData:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case ErrorValue.Value:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return null;
        }
    }

    /// <summary>
    /// Decodes a stored error byte into ErrorValue; the seven accepted bytes are exactly the codes
    /// LookupIndex can return, and any other byte, 8 for example, gives None. GettingData has no
    /// byte here.
    /// </summary>
    internal static ErrorValue ByteToKind(byte code)
    {
        switch (code)
        {
            case 0:
                return ErrorValue.Null;
            case 7:
                return ErrorValue.Div0;
            case 15:
                return ErrorValue.Value;
            case 23:
                return ErrorValue.Ref;
            case 29:
                return ErrorValue.Name;
            case 36:
                return ErrorValue.Num;
            case 42:
                return ErrorValue.NA;
            default:
                return ErrorValue.None;
        }
    }

    /// <summary>
    /// Formats the same seven error bytes that ByteToKind accepts, returning null for any other
    /// byte.
    /// </summary>
    internal static string FormatByteKind(byte code)
    {
        int key = 11;
        switch (code)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 23:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 29:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 36:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 42:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return null;
        }
    }

    /// <summary>
    /// Reports only whether the '#'-prefixed text is a key in knownKeyIndex; empty text or text
    /// without '#' is rejected before the table is built.
    /// </summary>
    internal static bool IsKnownKey(string text)
    {
        if (text.Length == 0 || text[0] != '#')
            return false;

        if (knownKeyIndex == null)
        {
            int key = 10;
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            knownKeyIndex = table;
        }

        return knownKeyIndex.ContainsKey(text);
    }

    /// <summary>
    /// Passes the name straight to ExcelDateHelper.IsBuiltInFormatCode and returns its answer
    /// unchanged.
    /// </summary>
    internal static bool IsValidName(string name)
    {
        return ExcelDateHelper.IsBuiltInFormatCode(name);
    }

    /// <summary>
    /// Same lookup as TryParseKind but with no isKnown flag: None is the only signal of failure,
    /// and GettingData can never be returned because its table has just seven positions.
    /// </summary>
    internal static ErrorValue ParseKind(string text)
    {
        if (text.Length == 0 || text[0] != '#')
            return ErrorValue.None;

        if (parseKindIndex == null)
        {
            int key = 13;
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            parseKindIndex = table;
        }

        int index;
        if (!parseKindIndex.TryGetValue(text, out index))
            return ErrorValue.None;

        switch (index)
        {
            case 0:
                return ErrorValue.Div0;
            case 1:
                return ErrorValue.NA;
            case 2:
                return ErrorValue.Name;
            case 3:
                return ErrorValue.Null;
            case 4:
                return ErrorValue.Num;
            case 5:
                return ErrorValue.Ref;
            case 6:
                return ErrorValue.Value;
            default:
                return ErrorValue.None;
        }
    }

    /// <summary>
    /// Returns true when the '#'-prefixed text is in codeIndex. isSpecial is passed by ref and only
    /// ever set to true, never cleared, so the caller's initial value survives every other outcome.
    /// </summary>
    internal static bool TryGetCode(string text, ref bool isSpecial)
    {
        if (text.Length == 0 || text[0] != '#')
            return false;

        if (codeIndex == null)
        {
            int key = 17;
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            codeIndex = table;
        }

        int index;
        if (!codeIndex.TryGetValue(text, out index))
            return false;

        // Only the last table entry, position 7, sets the flag; a match at positions 0–6 leaves
        // isSpecial as the caller passed it.
        if (index == 7)
            isSpecial = true;
        return true;
    }

    /// <summary>
    /// Maps a numeric style value to LineStyle3 with two separate tables chosen by alternate. In
    /// alternate mode 0–4 are valid and 0 reads as RoundDot; otherwise 0–7 are valid and 0 reads as
    /// None. Values outside the chosen range give None.
    /// </summary>
    internal static LineStyle3 ToRecordType(int value, bool alternate)
    {
        if (alternate)
        {
            switch (value)
            {
                case 0:
                    return LineStyle3.RoundDot;
                case 1:
                    return LineStyle3.Dash;
                case 2:
                    return LineStyle3.Solid;
                case 3:
                    return LineStyle3.DarkGray;
                case 4:
                    return LineStyle3.DashDot;
                default:
                    return LineStyle3.None;
            }
        }

        switch (value)
        {
            case 0:
                return LineStyle3.None;
            case 1:
                return LineStyle3.MediumGray;
            case 2:
                return LineStyle3.Dash;
            case 3:
                return LineStyle3.LightGray;
            case 4:
                return LineStyle3.DashDotDot;
            case 5:
                return LineStyle3.DarkGray;
            case 6:
                return LineStyle3.Dot;
            case 7:
                return LineStyle3.DashDot;
            default:
                return LineStyle3.None;
        }
    }

    /// <summary>
    /// Reverses ToRecordType for the chosen table. In alternate mode RoundDot is not listed, so it
    /// falls to the default 0, which ToRecordType reads back as RoundDot; None goes to 0 as well.
    /// Example: DashDot gives 4 in alternate mode but 7 otherwise.
    /// </summary>
    internal static int RecordTypeToInt(LineStyle3 style, bool alternate)
    {
        if (alternate)
        {
            switch (style)
            {
                case LineStyle3.Solid:
                    return 2;
                case LineStyle3.Dash:
                    return 1;
                case LineStyle3.DashDot:
                    return 4;
                case LineStyle3.DarkGray:
                    return 3;
                default:
                    return 0;
            }
        }

        // Every value 0–7 that ToRecordType's non-alternate table produces maps back to the same
        // number here, so that mode round-trips exactly.
        switch (style)
        {
            case LineStyle3.Dash:
                return 2;
            case LineStyle3.Dot:
                return 6;
            case LineStyle3.DashDot:
                return 7;
            case LineStyle3.DashDotDot:
                return 4;
            case LineStyle3.None:
                return 0;
            case LineStyle3.DarkGray:
                return 5;
            case LineStyle3.MediumGray:
                return 1;
            case LineStyle3.LightGray:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Decodes a condition value type byte in the range 1–8; 0 and any byte above 8 give None,
    /// which LevelToInt turns back into 0.
    /// </summary>
    internal static MellaRio.ConditionValueType ByteToLevel(byte code)
    {
        switch (code)
        {
            case 1:
                return MellaRio.ConditionValueType.Number;
            case 2:
                return MellaRio.ConditionValueType.Lowest;
            case 3:
                return MellaRio.ConditionValueType.Highest;
            case 4:
                return MellaRio.ConditionValueType.Percent;
            case 5:
                return MellaRio.ConditionValueType.Percentile;
            case 6:
                return MellaRio.ConditionValueType.AutoMax;
            case 7:
                return MellaRio.ConditionValueType.Formula;
            case 8:
                return MellaRio.ConditionValueType.AutoMin;
            default:
                return MellaRio.ConditionValueType.None;
        }
    }

    /// <summary>
    /// Inverse of ByteToLevel: each of the nine listed kinds returns the byte ByteToLevel maps to
    /// it. Example: AutoMax gives 6, and 6 reads back as AutoMax.
    /// </summary>
    internal static int LevelToInt(MellaRio.ConditionValueType kind)
    {
        switch (kind)
        {
            case MellaRio.ConditionValueType.Number:
                return 1;
            case MellaRio.ConditionValueType.Highest:
                return 3;
            case MellaRio.ConditionValueType.Percentile:
                return 5;
            case MellaRio.ConditionValueType.Formula:
                return 7;
            case MellaRio.ConditionValueType.AutoMax:
                return 6;
            case MellaRio.ConditionValueType.AutoMin:
                return 8;
            case MellaRio.ConditionValueType.None:
                return 0;
            case MellaRio.ConditionValueType.Lowest:
                return 2;
            case MellaRio.ConditionValueType.Percent:
                return 4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Decodes a fill pattern number 0–16 into PaletteIndex; anything outside that range becomes
    /// None, which encodes back to 0.
    /// </summary>
    internal static PaletteIndex IntToMode(int value)
    {
        switch (value)
        {
            case 0:
                return PaletteIndex.None;
            case 1:
                return PaletteIndex.Solid;
            case 2:
                return PaletteIndex.Gray50;
            case 3:
                return PaletteIndex.VerticalStripe;
            case 4:
                return PaletteIndex.ReverseDiagonalStripe;
            case 5:
                return PaletteIndex.Gray75;
            case 6:
                return PaletteIndex.Gray25;
            case 7:
                return PaletteIndex.HorizontalStripe;
            case 8:
                return PaletteIndex.DiagonalStripe;
            case 9:
                return PaletteIndex.DiagonalCrosshatch;
            case 10:
                return PaletteIndex.ThinHorizontalStripe;
            case 11:
                return PaletteIndex.ThickDiagonalCrosshatch;
            case 12:
                return PaletteIndex.ThinVerticalStripe;
            case 13:
                return PaletteIndex.ThinReverseDiagonalStripe;
            case 14:
                return PaletteIndex.ThinDiagonalStripe;
            case 15:
                return PaletteIndex.ThinDiagonalCrosshatch;
            case 16:
                return PaletteIndex.ThinHorizontalCrosshatch;
            default:
                return PaletteIndex.None;
        }
    }

    /// <summary>
    /// Inverse of IntToMode for all seventeen listed patterns. The cases are not in numeric order,
    /// e.g. Gray75 gives 5 while VerticalStripe gives 3, so check IntToMode when adding a pattern.
    /// </summary>
    internal static int ModeToInt(PaletteIndex mode)
    {
        switch (mode)
        {
            case PaletteIndex.None:
                return 0;
            case PaletteIndex.Solid:
                return 1;
            case PaletteIndex.Gray50:
                return 2;
            case PaletteIndex.Gray75:
                return 5;
            case PaletteIndex.Gray25:
                return 6;
            case PaletteIndex.HorizontalStripe:
                return 7;
            case PaletteIndex.VerticalStripe:
                return 3;
            case PaletteIndex.ReverseDiagonalStripe:
                return 4;
            case PaletteIndex.DiagonalStripe:
                return 8;
            case PaletteIndex.DiagonalCrosshatch:
                return 9;
            case PaletteIndex.ThickDiagonalCrosshatch:
                return 11;
            case PaletteIndex.ThinHorizontalStripe:
                return 10;
            case PaletteIndex.ThinVerticalStripe:
                return 12;
            case PaletteIndex.ThinReverseDiagonalStripe:
                return 13;
            case PaletteIndex.ThinDiagonalStripe:
                return 14;
            case PaletteIndex.ThinHorizontalCrosshatch:
                return 16;
            case PaletteIndex.ThinDiagonalCrosshatch:
                return 15;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Decodes a script position 0–5; any other number gives Unknown.
    /// </summary>
    internal static FontScript IntToState(int value)
    {
        switch (value)
        {
            case 0:
                return FontScript.Baseline;
            case 1:
                return FontScript.Superscript;
            case 2:
                return FontScript.Subscript;
            case 3:
                return FontScript.Raised;
            case 4:
                return FontScript.Lowered;
            case 5:
                return FontScript.Custom;
            default:
                return FontScript.Unknown;
        }
    }

    /// <summary>
    /// Inverse of IntToState for 0–5. Unknown and any unlisted value also give 5, so they read back
    /// as Custom rather than Unknown.
    /// </summary>
    internal static int StateToInt(FontScript script)
    {
        switch (script)
        {
            case FontScript.Baseline:
                return 0;
            case FontScript.Superscript:
                return 1;
            case FontScript.Subscript:
                return 2;
            case FontScript.Raised:
                return 3;
            case FontScript.Lowered:
                return 4;
            case FontScript.Custom:
                return 5;
            default:
                return 5;
        }
    }

    /// <summary>
    /// Compares the text against each candidate string in turn using string equality, which is
    /// ordinal and case-sensitive; the first match wins and anything else, including null text,
    /// gives None.
    /// </summary>
    internal static TagKind ParseTag(string text)
    {
        int key = 13;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return TagKind.Element;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return TagKind.Attribute;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return TagKind.Comment;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return TagKind.ProcessingInstruction;
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            return TagKind.CData;
        return TagKind.None;
    }

    /// <summary>
    /// Builds the tag string for a kind; result is given a value up front so that None or any
    /// unlisted kind still returns that initial string instead of null.
    /// </summary>
    internal static string FormatTag(TagKind kind)
    {
        int key = 2;
        string result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        switch (kind)
        {
            case TagKind.Element:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
            case TagKind.Attribute:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
            case TagKind.Comment:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
            case TagKind.ProcessingInstruction:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
            case TagKind.CData:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
        }
        return result;
    }
}
