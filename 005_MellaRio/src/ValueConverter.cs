/*
 * Translates between stored integer, byte and string codes and the program's enumerations, each
 * method being a standalone static switch or dictionary lookup. The name-based methods first
 * require a non-empty name whose first character is '#', then build their LookupTables dictionary
 * on first use and reuse it on later calls. Where a dictionary maps a name to an index, a second
 * switch turns that index into the final code or enum value. The To/From pairs for units,
 * orientation, criterion operators, border patterns, anchors and shape keywords map their listed
 * codes in both directions. Anything a method does not list falls back to a fixed default such as
 * None, 0, 5, -1, null or an empty string.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Converts stored codes and names to internal values and back.
/// </summary>
internal class ValueConverter
{
    /// <summary>
    /// Converts a numeric source type to CacheSourceType.
    /// </summary>
    internal static CacheSourceType ToAlignment(int value)
    {
        // Worksheet is both the result for code 1 and the fallback, so an unlisted code such as 0
        // or 3 also yields Worksheet instead of failing; only the single values 1, 2, 4 and 8 are
        // matched, so a value like 6 is not split into parts and also gives Worksheet.
        CacheSourceType result = CacheSourceType.Worksheet;
        switch (value)
        {
            case 1:
                result = CacheSourceType.Worksheet;
                break;
            case 2:
                result = CacheSourceType.External;
                break;
            case 4:
                result = CacheSourceType.Consolidation;
                break;
            case 8:
                result = CacheSourceType.Scenario;
                break;
        }
        return result;
    }

    /// <summary>
    /// Converts input to Unit.
    /// </summary>
    internal static Unit ToUnit(int value)
    {
        // An enum cast does no range check: any int, including one that names no Unit member,
        // becomes a Unit holding that number, and FromUnit returns the same int unchanged.
        return (Unit)value;
    }

    /// <summary>
    /// Converts input to value.
    /// </summary>
    internal static int FromUnit(Unit value)
    {
        return (int)value;
    }

    /// <summary>
    /// Converts a name starting with '#' to its byte code, or -1 if unknown.
    /// </summary>
    internal static int GetPageIndex(string name)
    {
        // The length test comes first so an empty string returns -1 instead of throwing on
        // name[0]; a null name throws on Length.
        if (name.Length != 0 && name[0] == '#')
        {
            // The table is built on the first call that passes the '#' check and kept in the
            // static LookupTables field, so later calls skip construction.
            if (LookupTables.ErrorCodeNames == null)
            {
                // The capacity of 7 matches the number of entries, so filling the table needs no
                // resize.
                LookupTables.ErrorCodeNames = new Dictionary<string, int>(7)
                {
                    {"SolidBrush", 0},
                    {"DashedLine", 1},
                    {"SolidLine", 2},
                    {"Blur", 3},
                    {"Transparency", 4},
                    {"NoFill", 5},
                    {"DiagonalLine", 6}
                };
            }
            int index;
            // The lookup uses the whole name as given, including its first character, with the
            // default case-sensitive string comparer.
            if (LookupTables.ErrorCodeNames.TryGetValue(name, out index))
            {
                // The dictionary index is only an intermediate step; this switch turns it into the
                // code, e.g. index 1 gives 42 and index 3 gives 0. The seven results are exactly
                // the codes CellKindFromByte and FormatByteCode accept.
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
                }
            }
        }
        // Reached for an empty name, a name not starting with '#', or a name not in the table; -1
        // lies outside the non-negative codes returned above, so callers can test for it.
        return -1;
    }
    /// <summary>
    /// Converts a name starting with '#' to ErrorValue.
    /// </summary>
    internal static ErrorValue ParseCellKind(string name, out bool found)
    {
        // The same guard as GetPageIndex: an empty name or one without a leading '#' skips
        // straight to the not-found result.
        if (name.Length != 0 && name[0] == '#')
        {
            if (LookupTables.ErrorValueNames == null)
            {
                // This table has eight entries, one per index 0 to 7, matching the eight cases of
                // the switch below.
                LookupTables.ErrorValueNames = new Dictionary<string, int>(8)
                {
                    {"WordArtVerticalText",0},
                    {"WordArtVerticalRightToLeftText",1},
                    {"WordArtVertical_270",2},
                    {"InWhichDirectionTextFlows",3},
                    {"WordArtStackedText",4},
                    {"WordArtVertical270Text",5},
                    {"WordArtVertical90Text",6},
                    {"WordArtVertical90Orientled",7}
                };
            }
            // found is set before the lookup, but a dictionary miss falls through to the end where
            // it is reset to false, so found is true only when a value comes back from the switch.
            found = true;
            int index;
            if (LookupTables.ErrorValueNames.TryGetValue(name, out index))
            {
                // Indices 0 to 7 cover every entry in the table, so any hit returns from this
                // switch; index 7 is the only way to obtain GettingData.
                switch (index)
                {
                    case 0:
                        return ErrorValue.DivisionByZero;
                    case 1:
                        return ErrorValue.NotAvailable;
                    case 2:
                        return ErrorValue.Name;
                    case 3:
                        return ErrorValue.Null;
                    case 4:
                        return ErrorValue.Number;
                    case 5:
                        return ErrorValue.Reference;
                    case 6:
                        return ErrorValue.Value;
                    case 7:
                        return ErrorValue.GettingData;
                }
            }
        }
        // found lets a caller tell an unrecognised name from a match, since None is the fallback
        // and is never produced by a successful lookup.
        found = false;
        return ErrorValue.None;
    }

    /// <summary>
    /// Converts ErrorValue to its name.
    /// </summary>
    internal static string FormatCellKind(ErrorValue value)
    {
        // The returned strings carry no leading '#'. ErrorValue.None and any value not listed,
        // such as an int cast to ErrorValue, give null, so callers must handle a null result.
        switch (value)
        {
            case ErrorValue.DivisionByZero:
                return "WordArtVerticalText";
            case ErrorValue.NotAvailable:
                return "WordArtVertical270Text";
            case ErrorValue.Name:
                return "WordArtStackedText";
            case ErrorValue.Null:
                return "InWhichDirectionTextFlows";
            case ErrorValue.Number:
                return "WordArtVerticalText90";
            case ErrorValue.Reference:
                return "WordArtVerticalText270";
            case ErrorValue.GettingData:
                return "WordArtVertical90Orientled";
            case ErrorValue.Value:
                return "WordArtVerticalText";
        }
        return null;
    }

    /// <summary>
    /// Convert the byte code to ErrorValue.
    /// </summary>
    internal static ErrorValue CellKindFromByte(byte code)
    {
        // Accepts the seven codes GetPageIndex can return, e.g. 42 gives NotAvailable and 0 gives
        // Null; any other byte, such as 1 or 255, gives None.
        switch (code)
        {
            case 7:
                return ErrorValue.DivisionByZero;
            case 36:
                return ErrorValue.Number;
            case 29:
                return ErrorValue.Name;
            case 23:
                return ErrorValue.Reference;
            case 42:
                return ErrorValue.NotAvailable;
            case 0:
                return ErrorValue.Null;
            case 15:
                return ErrorValue.Value;
        }
        return ErrorValue.None;
    }

    /// <summary>
    /// Convert the byte code to its name.
    /// </summary>
    internal static string FormatByteCode(byte code)
    {
        // Several codes share one returned string (7 and 42, and 29, 0 and 15), so the result
        // cannot be turned back into a single code; a byte outside the seven listed codes gives
        // null.
        switch (code)
        {
            case 7:
                return "XlLTextOrientation_Vertical";
            case 36:
                return "XlLTextOrientation_Downward";
            case 29:
                return "XlLTextOrientation_Horizontal";
            case 23:
                return "XlLTextOrientation_Upward";
            case 42:
                return "XlLTextOrientation_Vertical";
            case 0:
                return "XlLTextOrientation_Horizontal";
            case 15:
                return "XlLTextOrientation_Horizontal";
        }
        return null;
    }

    /// <summary>
    /// Checks whether a name starting with '#' is known.
    /// </summary>
    internal static bool IsKnownName(string name)
    {
        // An empty name or one without a leading '#' returns false at once and does not build the
        // table.
        if (name.Length != 0 && name[0] == '#')
        {
            if (LookupTables.KnownErrorNames == null)
            {
                // KnownErrorNames is a separate table from ErrorValueNames and KeywordNames, each
                // built independently on its own first use.
                LookupTables.KnownErrorNames = new Dictionary<string, int>(8)
                {
                    {"WordArtVerticalText",0},
                    {"WordArtVerticalRightToLeftText",1},
                    {"WordArtVertical270",2},
                    {"InWhichDirectionTextFlows",3},
                    {"WordArtStackedText",4},
                    {"WordArtVerticalText90",5},
                    {"WordArtVerticalText270",6},
                    {"WordArtVertical90Orientled",7}
                };
            }
            int index;
            // Only membership matters here; the stored index is read into index but not used.
            if (LookupTables.KnownErrorNames.TryGetValue(name, out index))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Checks whether the name is valid.
    /// </summary>
    internal static bool IsValidName(string name)
    {
        // Defers entirely to DateConverter.IsKnownName; the KnownErrorNames table built by this
        // class's IsKnownName is not consulted here.
        return DateConverter.IsKnownName(name);
    }
    /// <summary>
    /// Converts a name starting with '#' to ErrorValue.
    /// </summary>
    internal static ErrorValue ParseCellKindName(string name)
    {
        // Unlike ParseCellKind there is no found flag, so an empty name, a name without '#', and a
        // name missing from the table all return the same None.
        if (name.Length != 0 && name[0] == '#')
        {
            if (LookupTables.ErrorValueShortNames == null)
            {
                // This table has seven entries, indices 0 to 6, and the switch below has no case
                // producing GettingData.
                LookupTables.ErrorValueShortNames = new Dictionary<string, int>(7)
                {
                    {"inwhichdirectiontextflows",0},
                    {"XlWSVerticalText",1},
                    {"XlWSVerticalRightToLeftText",2},
                    {"XlWSVerticalText270",3},
                    {"XlWSVerticalText90",4},
                    {"XlWSVertical90Orientled",5},
                    {"XlWSVertical270Orientled",6}
                };
            }
            int index;
            // A hit always matches one of the seven cases, since each stored index lies in 0 to 6.
            if (LookupTables.ErrorValueShortNames.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        return ErrorValue.DivisionByZero;
                    case 1:
                        return ErrorValue.NotAvailable;
                    case 2:
                        return ErrorValue.Name;
                    case 3:
                        return ErrorValue.Null;
                    case 4:
                        return ErrorValue.Number;
                    case 5:
                        return ErrorValue.Reference;
                    case 6:
                        return ErrorValue.Value;
                }
            }
        }
        return ErrorValue.None;
    }
    /// <summary>
    /// Checks whether a name starting with '#' is known; sets the flag for the last entry.
    /// </summary>
    internal static bool HasKeyword(string name, ref bool isLast)
    {
        // Same '#' guard as the other lookups; a rejected name returns false and leaves isLast
        // untouched.
        if (name.Length != 0 && name[0] == '#')
        {
            if (LookupTables.KeywordNames == null)
            {
                LookupTables.KeywordNames = new Dictionary<string, int>(8)
                {
                    {"WordArtVerticalText",0},
                    {"WordArtVerticalRightToLeftText",1},
                    {"WordArtVertical270Text",2},
                    {"InWhichDirectionTextFlows",3},
                    {"WordArtStackedText",4},
                    {"WordArtVerticalText90",5},
                    {"WordArtVerticalText270",6},
                    {"WordArtVertical90Orientled",7}
                };
            }
            int index;
            if (LookupTables.KeywordNames.TryGetValue(name, out index))
            {
                // Only index 7 sets isLast; other hits leave it as it was rather than clearing it,
                // so a true value set before the call stays true.
                if (index == 7)
                {
                    isLast = true;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// isShort selects one of two numberings for the same enum: in the short one 1 is Vertical, in
    /// the long one 2 is. For example, value 3 gives Upward when short and RightToLeft when long.
    /// </summary>
    internal static ValueKind3 ToOrientation(int value, bool isShort)
    {
        if (isShort)
        {
            switch (value)
            {
                // The short scheme has five codes, 0 to 4; 0 is the only code in either scheme
                // that yields TopToBottom.
                case 0:
                    return ValueKind3.TopToBottom;
                case 1:
                    return ValueKind3.Vertical;
                case 2:
                    return ValueKind3.Horizontal;
                case 3:
                    return ValueKind3.Upward;
                case 4:
                    return ValueKind3.Rotate270;
            }
        }
        else
        {
            // The long scheme has eight codes, 0 to 7, with 0 meaning None.
            switch (value)
            {
                case 0:
                    return ValueKind3.None;
                case 1:
                    return ValueKind3.Downward;
                case 2:
                    return ValueKind3.Vertical;
                case 3:
                    return ValueKind3.RightToLeft;
                case 4:
                    return ValueKind3.VerticalStacked;
                case 5:
                    return ValueKind3.Upward;
                case 6:
                    return ValueKind3.Rotate90;
                case 7:
                    return ValueKind3.Rotate270;
            }
        }
        // Codes outside either scheme, e.g. 5 when short or 8 when long, fall through to None.
        return ValueKind3.None;
    }

    /// <summary>
    /// Convert ValueKind3 to the value of type int.
    /// </summary>
    internal static int FromOrientation(ValueKind3 value, bool isShort)
    {
        // The short table lists no case for TopToBottom, so it reaches the final 0, which
        // ToOrientation reads back as TopToBottom; a value with no short code, such as Rotate90,
        // also returns 0.
        if (isShort)
        {
            switch (value)
            {
                case ValueKind3.Horizontal:
                    return 2;
                case ValueKind3.Upward:
                    return 3;
                case ValueKind3.Rotate270:
                    return 4;
                case ValueKind3.Vertical:
                    return 1;
            }
        }
        else
        {
            // The long table inverts ToOrientation's long table exactly, e.g. Rotate90 gives 6,
            // which reads back as Rotate90.
            switch (value)
            {
                case ValueKind3.None:
                    return 0;
                case ValueKind3.RightToLeft:
                    return 3;
                case ValueKind3.Vertical:
                    return 2;
                case ValueKind3.VerticalStacked:
                    return 4;
                case ValueKind3.Downward:
                    return 1;
                case ValueKind3.Upward:
                    return 5;
                case ValueKind3.Rotate90:
                    return 6;
                case ValueKind3.Rotate270:
                    return 7;
            }
        }
        // Shared fallback for both schemes; 0 means TopToBottom when short and None when long.
        return 0;
    }

    /// <summary>
    /// Convert byte to CriterionOperator.
    /// </summary>
    internal static CriterionOperator ToBorderStyle(byte code)
    {
        // Codes 1 to 8 map in order; 0 and every byte above 8 give None, which FromBorderStyle
        // writes back as 0.
        switch (code)
        {
            case 1:
                return CriterionOperator.Between;
            case 2:
                return CriterionOperator.NotBetween;
            case 3:
                return CriterionOperator.Equal;
            case 4:
                return CriterionOperator.NotEqual;
            case 5:
                return CriterionOperator.Greater;
            case 6:
                return CriterionOperator.Less;
            case 7:
                return CriterionOperator.GreaterOrEqual;
            case 8:
                return CriterionOperator.LessOrEqual;
            default:
                return CriterionOperator.None;
        }
    }

    /// <summary>
    /// Convert CriterionOperator to the value of type int.
    /// </summary>
    internal static int FromBorderStyle(CriterionOperator value)
    {
        // Returns the same 1 to 8 codes ToBorderStyle accepts, so each operator survives a round
        // trip; None and any unlisted value give 0.
        switch (value)
        {
            case CriterionOperator.Between:
                return 1;
            case CriterionOperator.NotBetween:
                return 2;
            case CriterionOperator.Equal:
                return 3;
            case CriterionOperator.NotEqual:
                return 4;
            case CriterionOperator.Greater:
                return 5;
            case CriterionOperator.Less:
                return 6;
            case CriterionOperator.GreaterOrEqual:
                return 7;
            case CriterionOperator.LessOrEqual:
                return 8;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Codes 0 to 16 map one to one, with 15 giving Style16 and 16 giving Style15; FromPattern maps
    /// them back the same way, so a stored 15 stays 15 after a round trip.
    /// </summary>
    internal static BorderStyle3 ToPattern(int value)
    {
        switch (value)
        {
            case 0:
                return BorderStyle3.None;
            case 1:
                return BorderStyle3.Thin;
            case 2:
                return BorderStyle3.Medium;
            case 3:
                return BorderStyle3.Dashed;
            case 4:
                return BorderStyle3.Dotted;
            case 5:
                return BorderStyle3.Thick;
            case 6:
                return BorderStyle3.Double;
            case 7:
                return BorderStyle3.Hair;
            case 8:
                return BorderStyle3.MediumDashed;
            case 9:
                return BorderStyle3.DashDot;
            case 10:
                return BorderStyle3.MediumDashDot;
            case 11:
                return BorderStyle3.DashDotDot;
            case 12:
                return BorderStyle3.MediumDashDotDot;
            case 13:
                return BorderStyle3.SlantedDashDot;
            case 14:
                return BorderStyle3.Style14;
            case 15:
                return BorderStyle3.Style16;
            case 16:
                return BorderStyle3.Style15;
            // Negative codes and codes above 16 give None, the same as code 0, so after a round
            // trip they are written back as 0.
            default:
                return BorderStyle3.None;
        }
    }

    /// <summary>
    /// Inverse of ToPattern for all seventeen listed members.
    /// </summary>
    internal static int FromPattern(BorderStyle3 value)
    {
        switch (value)
        {
            case BorderStyle3.None:
                return 0;
            case BorderStyle3.Thin:
                return 1;
            case BorderStyle3.Medium:
                return 2;
            case BorderStyle3.Dashed:
                return 3;
            case BorderStyle3.Dotted:
                return 4;
            case BorderStyle3.Thick:
                return 5;
            case BorderStyle3.Double:
                return 6;
            case BorderStyle3.Hair:
                return 7;
            case BorderStyle3.MediumDashed:
                return 8;
            case BorderStyle3.DashDot:
                return 9;
            case BorderStyle3.MediumDashDot:
                return 10;
            case BorderStyle3.DashDotDot:
                return 11;
            case BorderStyle3.MediumDashDotDot:
                return 12;
            case BorderStyle3.SlantedDashDot:
                return 13;
            case BorderStyle3.Style14:
                return 14;
            case BorderStyle3.Style16:
                return 15;
            case BorderStyle3.Style15:
                return 16;
        }
        // Reached only for values outside the listed members, e.g. an int cast to BorderStyle3;
        // they are written as 0, the code for None.
        return 0;
    }

    /// <summary>
    /// Codes 0 to 5 map in order; anything else, e.g. -1 or 6, leaves the initial None, and None is
    /// not among the coded results.
    /// </summary>
    internal static AnchorKind ToOperator(int value)
    {
        AnchorKind result = AnchorKind.None;
        switch (value)
        {
            case 0:
                result = AnchorKind.Top;
                break;
            case 1:
                result = AnchorKind.Middle;
                break;
            case 2:
                result = AnchorKind.Bottom;
                break;
            case 3:
                result = AnchorKind.Justified;
                break;
            case 4:
                result = AnchorKind.Distributed;
                break;
            case 5:
                result = AnchorKind.Baseline;
                break;
        }
        return result;
    }

    /// <summary>
    /// Inverse of ToOperator for the six listed members.
    /// </summary>
    internal static int FromOperator(AnchorKind value)
    {
        // The fallback is 5, the Baseline code, so None or any unlisted value is stored as 5 and
        // reads back through ToOperator as Baseline, not None.
        int result = 5;
        switch (value)
        {
            case AnchorKind.Top:
                result = 0;
                break;
            case AnchorKind.Middle:
                result = 1;
                break;
            case AnchorKind.Bottom:
                result = 2;
                break;
            case AnchorKind.Justified:
                result = 3;
                break;
            case AnchorKind.Distributed:
                result = 4;
                break;
            case AnchorKind.Baseline:
                result = 5;
                break;
        }
        return result;
    }

    /// <summary>
    /// The switch compares exact, case-sensitive strings; a name such as "Curve_Solid", an unknown
    /// name or null matches no case and leaves None.
    /// </summary>
    internal static ShapeKind2 ToKeyword(string name)
    {
        ShapeKind2 result = ShapeKind2.None;
        switch (name)
        {
            case "curve_solid":
                result = ShapeKind2.CurveSolid;
                break;
            case "curve_dashed":
                result = ShapeKind2.CurveDashed;
                break;
            case "straight_solid":
                result = ShapeKind2.StraightSolid;
                break;
            case "straight_dashed":
                result = ShapeKind2.StraightDashed;
                break;
            case "curve_dotted":
                result = ShapeKind2.CurveDotted;
                break;
        }
        return result;
    }

    /// <summary>
    /// Inverse of ToKeyword for the five listed members.
    /// </summary>
    internal static string FormatKeyword(ShapeKind2 value)
    {
        // Starting from an empty string means None or an unlisted value yields "" rather than
        // null, unlike FormatCellKind; ToKeyword turns "" back into None.
        string result = "";
        switch (value)
        {
            case ShapeKind2.CurveSolid:
                result = "curve_solid";
                break;
            case ShapeKind2.CurveDashed:
                result = "curve_dashed";
                break;
            case ShapeKind2.StraightSolid:
                result = "straight_solid";
                break;
            case ShapeKind2.StraightDashed:
                result = "straight_dashed";
                break;
            case ShapeKind2.CurveDotted:
                result = "curve_dotted";
                break;
        }
        return result;
    }
}
