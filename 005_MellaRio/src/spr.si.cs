/*
 * Maps several enums (CellKind7, BandInput, FillType2, ValueKind7, FillMode) to and from strings,
 * parses hexadecimal text into integers and Colors, formats Colors through NumberFormatter2.aubu,
 * and scales a double into a rounded int. Most enums have a formatter and a parser, and they
 * differ on unknown input: some throw FormulaException with ErrorCode3.h, while others fall back
 * to a default member. The two FillType2 parsers build lookup dictionaries on first use and keep
 * them in static LookupTables fields. Those tables are the only state shared between calls, and
 * they fill themselves, so no call order is required.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

internal partial class CodeTranslator
{
    /// <summary>
    /// Multiplies by 12700 and adds 0.5 before the int cast, which truncates toward zero, so
    /// non-negative inputs round to the nearest integer with halves going up. For example, 1.5
    /// gives 19050.5 and then 19050, and 0.00004 gives 1.008 and then 1. Callers must keep value *
    /// 12700 within int range, because an out-of-range double cast in an unchecked context has no
    /// defined result.
    /// </summary>
    internal static int PointsToEmu(double value)
    {
        return (int)(value * 12700.0 + 0.5);
    }

    /// <summary>
    /// Maps the three handled CellKind7 members to their strings. Any other value, such as an
    /// integer cast to the enum, reaches the default branch and throws FormulaException instead of
    /// returning null.
    /// </summary>
    internal static string ShadingModeToString(CellKind7 value)
    {
        string result;
        switch (value)
        {
            case CellKind7.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 10);
                break;
            case CellKind7.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 10);
                break;
            case CellKind7.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 10);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 10));
        }
        return result;
    }

    /// <summary>
    /// Compares with ==, which is an ordinal, case-sensitive string comparison, and the first
    /// matching branch wins. A null or unrecognised value matches no branch and ends in a
    /// FormulaException, so callers get an exception rather than a default member.
    /// </summary>
    internal static CellKind7 ParseShadingMode(string value)
    {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 1))
        {
            return CellKind7.b;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 1))
        {
            return CellKind7.c;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 1))
        {
            return CellKind7.d;
        }
        throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÆ¤ªw©n­z¦})", 1));
    }

    /// <summary>
    /// Formats the five handled BandInput members; any other value throws FormulaException from the
    /// default branch.
    /// </summary>
    internal static string CellAlignmentToString(BandInput value)
    {
        string result;
        switch (value)
        {
            case BandInput.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18);
                break;
            case BandInput.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18);
                break;
            case BandInput.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18);
                break;
            case BandInput.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18);
                break;
            case BandInput.f:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 18));
        }
        return result;
    }

    /// <summary>
    /// Unlike ParseShadingMode, this parser never throws. A null, empty or unrecognised value skips
    /// every comparison and returns BandInput.b, the same member that the last explicit branch
    /// yields.
    /// </summary>
    internal static BandInput ParseCellAlignment(string value)
    {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 3))
        {
            return BandInput.f;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 3))
        {
            return BandInput.e;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 3))
        {
            return BandInput.d;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 3))
        {
            return BandInput.c;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owªËm©z¦})", 3))
        {
            return BandInput.b;
        }
        // The fallback for input that matched nothing, so bad text silently becomes BandInput.b.
        return BandInput.b;
    }

    /// <summary>
    /// A second string form for BandInput, which ParseCellAlignmentName reads back.
    /// </summary>
    internal static string CellAlignmentToCode(BandInput value)
    {
        string result;
        switch (value)
        {
            case BandInput.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
            case BandInput.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
            case BandInput.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
            case BandInput.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
            case BandInput.f:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
            default:
                // Here the default branch returns a string instead of throwing, so every BandInput
                // value, including an integer cast to the enum, produces output.
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 4);
                break;
        }
        return result;
    }

    /// <summary>
    /// Same shape as ParseCellAlignment: exact ordinal comparisons in order, and BandInput.b for
    /// null or unmatched input.
    /// </summary>
    internal static BandInput ParseCellAlignmentName(string value)
    {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 6))
        {
            return BandInput.f;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 6))
        {
            return BandInput.e;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 6))
        {
            return BandInput.d;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 6))
        {
            return BandInput.c;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oËzxs", 6))
        {
            return BandInput.b;
        }
        return BandInput.b;
    }

    /// <summary>
    /// Covers eight FillType2 members, b through i; any other value throws FormulaException.
    /// </summary>
    internal static string PatternTypeToString(FillType2 value)
    {
        string result;
        switch (value)
        {
            case FillType2.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.f:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.g:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.h:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            case FillType2.i:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²z¢s®xiz", 15));
        }
        return result;
    }

    /// <summary>
    /// Looks the text up in a cached dictionary that maps each string to an index from 0 to 7, then
    /// turns that index into a FillType2 member through the switch below.
    /// </summary>
    internal static FillType2 ParsePatternType(string value)
    {
        // Dictionary.TryGetValue throws ArgumentNullException on a null key, so this check turns
        // null into the same FormulaException that unmatched text gets.
        if (value == null)
        {
            throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7));
        }
        // The table is built only on the first call and then reused from the static
        // LookupTables.bcrq. The initialiser adds its entries with Add, so all eight keys must be
        // distinct, or the first call throws ArgumentException.
        if (LookupTables.bcrq == null)
        {
            LookupTables.bcrq = new Dictionary<string, int>(8)
			{
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					0
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					1
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					2
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					3
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					4
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					5
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					6
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7),
					7
				}
			};
        }
        int index;
        // The default comparer makes the lookup ordinal and case-sensitive. The index order does
        // not follow the enum order: for example, a key stored with 2 yields FillType2.b and one
        // stored with 0 yields FillType2.g.
        if (LookupTables.bcrq.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0:
                    return FillType2.g;
                case 1:
                    return FillType2.i;
                case 2:
                    return FillType2.b;
                case 3:
                    return FillType2.c;
                case 4:
                    return FillType2.e;
                case 5:
                    return FillType2.f;
                case 6:
                    return FillType2.d;
                case 7:
                    return FillType2.h;
            }
        }
        // Reached when the text is not a key in the table, so unknown pattern text always throws.
        throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²owso|­", 7));
    }

    /// <summary>
    /// A second string form for FillType2, covering the same eight members. Any other value throws.
    /// </summary>
    internal static string PatternTypeToName(FillType2 value)
    {
        string result;
        switch (value)
        {
            case FillType2.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.f:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.g:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.h:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            case FillType2.i:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²o²\"}q¢s®xiz", 11));
        }
        return result;
    }

    /// <summary>
    /// This is the lenient counterpart of ParsePatternType. Null, unmatched text and index 7 all
    /// return FillType2.h, so this method never throws for missing or unknown input.
    /// </summary>
    internal static FillType2 ParsePatternTypeName(string value)
    {
        if (value == null)
        {
            return FillType2.h;
        }
        // ToLower uses the current culture, so the key can differ by locale. Because only the
        // lowered form is looked up, a table key containing uppercase letters could never match.
        string key = value.ToLower();
        // Built once and cached in LookupTables.bcrr, which is separate from the table used by
        // ParsePatternType. Its eight keys must also be distinct for the Add calls to succeed.
        if (LookupTables.bcrr == null)
        {
            LookupTables.bcrr = new Dictionary<string, int>(8)
			{
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					0
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					1
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					2
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					3
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					4
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					5
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					6
				},
				{
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oiqw}", 8),
					7
				}
			};
        }
        int index;
        if (LookupTables.bcrr.TryGetValue(key, out index))
        {
            // Only indexes 0 to 6 have a case. An entry stored with 7 falls out of the switch to
            // the final return, which yields FillType2.h.
            switch (index)
            {
                case 0:
                    return FillType2.g;
                case 1:
                    return FillType2.i;
                case 2:
                    return FillType2.b;
                case 3:
                    return FillType2.c;
                case 4:
                    return FillType2.e;
                case 5:
                    return FillType2.f;
                case 6:
                    return FillType2.d;
            }
        }
        return FillType2.h;
    }

    /// <summary>
    /// NumberStyles.HexNumber allows surrounding whitespace but no "0x" prefix or sign. Eight
    /// digits can set the sign bit, so "FFFFFFFF" parses to -1. Null throws ArgumentNullException,
    /// bad digits throw FormatException, and a value beyond 32 bits throws OverflowException.
    /// </summary>
    internal static int ParseHexInt(string value)
    {
        return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    internal static Color ParseHexColor(string value)
    {
        // The parsed int feeds Color.FromArgb, which takes alpha from the top byte. So "FFFF0000"
        // gives opaque red, while the six-digit "FF0000" leaves alpha at 0 and gives fully
        // transparent red.
        int argb = int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return Color.FromArgb(argb);
    }

    internal static string ColorToHex(Color value)
    {
        // ToArgb packs alpha into the high byte, so opaque red arrives at the formatter as -65536
        // (0xFFFF0000 read as a signed int).
        int argb = value.ToArgb();
        string hex = NumberFormatter2.aubu(argb);
        return hex;
    }

    internal static string ColorToHexWithoutAlpha(Color value)
    {
        int argb = value.ToArgb();
        // Substring(2) removes the first two characters of the formatted text and throws
        // ArgumentOutOfRangeException if that text is shorter than two characters.
        string hex = NumberFormatter2.aubu(argb).Substring(2);
        return hex;
    }

    /// <summary>
    /// Formats six ValueKind7 members: b, c, d, e, f and i. Any other value throws
    /// FormulaException.
    /// </summary>
    internal static string FontStyleToString(ValueKind7 value)
    {
        string result;
        switch (value)
        {
            case ValueKind7.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            case ValueKind7.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            case ValueKind7.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            case ValueKind7.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            case ValueKind7.f:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            case ValueKind7.i:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 10));
        }
        return result;
    }

    /// <summary>
    /// Checks five strings in order with exact ordinal comparison and returns e, b, f, d or c. No
    /// branch returns ValueKind7.i, even though the formatter accepts it. Null or unmatched input
    /// throws FormulaException.
    /// </summary>
    internal static ValueKind7 ParseFontStyle(string value)
    {
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19))
        {
            return ValueKind7.e;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19))
        {
            return ValueKind7.b;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19))
        {
            return ValueKind7.f;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19))
        {
            return ValueKind7.d;
        }
        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19))
        {
            return ValueKind7.c;
        }
        throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oLws|­N{¡z©}", 19));
    }

    /// <summary>
    /// Maps the four handled FillMode members to strings; any other value throws FormulaException.
    /// </summary>
    internal static string FillModeToString(FillMode value)
    {
        string result;
        switch (value)
        {
            case FillMode.b:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÅ¤Ë¤ª|¨­Ëxxo", 0);
                break;
            case FillMode.c:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÅ¤Ë¤ª|¨­Ëxxo", 0);
                break;
            case FillMode.d:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÅ¤Ë¤ª|¨­Ëxxo", 0);
                break;
            case FillMode.e:
                result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÅ¤Ë¤ª|¨­Ëxxo", 0);
                break;
            default:
                throw new FormulaException(ErrorCode3.h, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("²oÅ¤Ë¤ª|¨­Ëxxo", 0));
        }
        return result;
    }
}
