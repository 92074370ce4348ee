/*
 * Converts spreadsheet values between their text form and the library's enum and number types, and
 * decodes `_xHHHH_` character escapes in stored strings. Each member is a static, self-contained
 * conversion. The exceptions are the three `Parse…Type` methods that build a string-to-index table
 * on first use, keep it in a static `LookupTables` field (`bbax`, `bbay` or `bbaz`) and reuse it
 * on later calls. Parsers and formatters come in pairs for icon sets, dynamic filters, date-time
 * grouping and filter operators. The pairs handle unknown input in different ways:
 * `ParseIconSetType` throws, while the other parsers fall back to a default enum value. The number
 * helpers always use the invariant culture, so results do not depend on the machine's regional
 * settings.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Exceptions;

internal class SpreadsheetValueConverter
{
    /// <summary>
    /// Returns the value 0–15 of one hexadecimal digit in either letter case, or -1 for any other
    /// character. `UnescapeXlsxString` relies on the -1 to tell that a candidate escape is
    /// malformed.
    /// </summary>
    private static int ReadHex(char ch)
    {
        // Each accepted character is listed as an explicit case. Anything not listed, including
        // whitespace and letters past F, falls through to the -1 at the end.
        switch (ch)
        {
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                // Decimal digits are contiguous in the character set, so subtracting `'0'` gives
                // the value directly; for example, `'7'` (55) minus `'0'` (48) gives 7.
                return ch - '0';
            case 'A':
            case 'B':
            case 'C':
            case 'D':
            case 'E':
            case 'F':
            case 'a':
            case 'b':
            case 'c':
            case 'd':
            case 'e':
            case 'f':
                // OR-ing with 32 folds an uppercase letter onto its lowercase code, so one formula
                // serves both cases. For example, `'C'` (67) `| 32` gives 99, then 99 − (97 − 10)
                // = 99 − 87 = 12. A lowercase `'c'` is already 99 and gives the same 12.
                return (ch | 32) - ((int) 'a' - 10);
        }
        // Reached for every non-hex character, so callers must treat a negative result as "not a
        // digit" and not use it as a value.
        return -1;
    }

    /// <summary>
    /// Replaces each seven-character escape of the form underscore, `x`, four hex digits,
    /// underscore with the single character whose code those digits give. Any text that does not
    /// form a complete, valid escape is copied through unchanged. A null `str` throws on the first
    /// member access.
    /// </summary>
    internal static string UnescapeXlsxString(string str)
    {
        // If the marker returned by `RecordTableEnumerator.b` does not occur in the input, no
        // escape can be decoded, so the same string instance is returned without building a copy.
        if (str.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 1)) == -1)
            return str;
        // Each escape shrinks seven characters to at most one, and all other characters are copied
        // one for one, so the output is never longer than the input and this capacity avoids any
        // regrowth.
        StringBuilder stringBuilder = new StringBuilder(str.Length);
        char[] charArray = str.ToCharArray();
        // The loop index is advanced both by the loop header and, after a decoded escape, by the
        // body. Each character is therefore either copied once or consumed as part of exactly one
        // escape.
        for (int index = 0; index < charArray.Length; ++index)
        {
            // The bounds test comes first, so reading positions `index+1` through `index+6` can
            // never go past the end. A trailing fragment shorter than seven characters, such as
            // `_x41` at the end of the text, fails here and is copied literally.
            if (charArray[index] == '_' && index + 6 < charArray.Length && charArray[index + 1] == 'x' && charArray[index + 6] == '_')
            {
                // `code` builds up the 16-bit value digit by digit. It is also set to -1 as a flag
                // when a digit is bad, because a valid four-digit value is never negative.
                int code = 0;
                // Exactly four hex digits are read, from `index+2` to `index+5`, so the largest
                // decodable value is `0xFFFF` and the result always fits in one `char`.
                for (int digit = 0; digit < 4; ++digit)
                {
                    int value = ReadHex(charArray[index + 2 + digit]);
                    // A single bad digit abandons the whole escape. Only the leading underscore is
                    // then copied, and scanning resumes at the next character. For example,
                    // `_xZZZZ_x0041_` becomes `_xZZZZA`: the failed escape's closing underscore
                    // starts the valid `_x0041_` escape.
                    if (value == -1)
                    {
                        code = -1;
                        break;
                    }
                    // Shifting left by 4 makes room for the next digit. For `_x0041_` the digits
                    // 0, 0, 4, 1 give 0, then 0, then 4, then `4 << 4 | 1` = 65, which is appended
                    // as `'A'`.
                    code = code << 4 | value;
                }
                // Only a fully valid escape takes this branch. A failed one drops to the literal
                // copy below with the loop index unchanged.
                if (code != -1)
                {
                    // Code 13 (the escape `_x000D_`) is consumed but appends nothing, so that
                    // character is removed from the decoded text rather than restored.
                    if (code != 13)
                        stringBuilder.Append((char) code);
                    // Skipping six here plus the loop's own increment moves past all seven
                    // characters. In `ab_x0041_c` the escape starts at index 2, the closing
                    // underscore is at index 8, and the next character examined is `'c'` at index
                    // 9.
                    index += 6;
                    continue;
                }
            }
            // Reached for ordinary characters and for the underscore of an escape that failed
            // validation.
            stringBuilder.Append(charArray[index]);
        }
        // Returns a new string even when no escape in the text was valid, as long as the marker
        // check above found a match.
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reports whether `text` matches the value(s) from `RecordTableEnumerator.b` it is compared
    /// with. Multi-character text and single-character text use different comparison rules. A null
    /// `text` throws when its `Length` is read.
    /// </summary>
    internal static bool MatchesDefaultText(string text)
    {
        // For any length other than 1, including empty text, `string.Compare` with `ignoreCase`
        // true performs a culture-sensitive, case-insensitive comparison using the current
        // culture, and only a result of 0 counts as a match.
        if (text.Length != 1)
            return string.Compare(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 3), true) == 0;
        // Single-character text takes the other path: string equality here is exact and
        // case-sensitive, and a match on any of the three comparisons returns true.
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 3) || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 3) || text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 3))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns the text form of a filter operator, or null when the operator needs no text. Callers
    /// must be prepared for null on `None`, `Equal` and any value not listed.
    /// </summary>
    internal static string FilterOperatorToString(FilterOperatorType operatorType)
    {
        switch (operatorType)
        {
            // `None` and `Equal` both yield null. `ParseFilterOperatorType` maps a null input back
            // to `Equal`, so an equality operator round-trips through an omitted value, while
            // `None` does not survive that round trip.
            case FilterOperatorType.None:
            case FilterOperatorType.Equal:
                return (string) null;
            // Each of the five comparison operators that carry text returns its own value from
            // `RecordTableEnumerator.b`. Keep these cases in step with the table in
            // `ParseFilterOperatorType` if either changes.
            case FilterOperatorType.GreaterOrEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 12);
            case FilterOperatorType.LessOrEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 12);
            case FilterOperatorType.GreaterThan:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 12);
            case FilterOperatorType.NotEqual:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 12);
            case FilterOperatorType.LessThan:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 12);
            // Enum values outside the listed cases, such as ones cast from arbitrary integers,
            // also produce null rather than an exception.
            default:
                return (string) null;
        }
    }

    /// <summary>
    /// Translates a legacy auto-shape kind into the preset geometry kind used for output. Several
    /// source kinds share one target, and any kind not listed falls back to `Rect`, so the
    /// conversion always returns a value and cannot be inverted without loss.
    /// </summary>
    internal static PrstGeomShapeType ToPrstGeomShapeType(XLSAutoShapeType shapeType)
    {
        // A plain switch with no shared state, so the mapping can be extended by adding cases. Any
        // new source kind left out silently becomes a rectangle through the default branch.
        switch (shapeType)
        {
            case XLSAutoShapeType.Rectangle:
                return PrstGeomShapeType.Rect;
            case XLSAutoShapeType.RoundedRectangle:
                return PrstGeomShapeType.RoundRect;
            case XLSAutoShapeType.Oval:
                return PrstGeomShapeType.Ellipse;
            case XLSAutoShapeType.Diamond:
                return PrstGeomShapeType.Diamond;
            case XLSAutoShapeType.IsoscelesTriangle:
                return PrstGeomShapeType.Triangle;
            case XLSAutoShapeType.RightTriangle:
                return PrstGeomShapeType.RtTriangle;
            case XLSAutoShapeType.Parallelogram:
                return PrstGeomShapeType.Parallelogram;
            case XLSAutoShapeType.Trapezoid:
                return PrstGeomShapeType.Trapezoid;
            case XLSAutoShapeType.Hexagon:
                return PrstGeomShapeType.Hexagon;
            case XLSAutoShapeType.Octagon:
                return PrstGeomShapeType.Octagon;
            // `Cross` maps to `Plus`; several source names differ from their target names, so
            // match on the enum members rather than assuming the names are the same.
            case XLSAutoShapeType.Cross:
                return PrstGeomShapeType.Plus;
            case XLSAutoShapeType.Star5:
                return PrstGeomShapeType.Star5;
            case XLSAutoShapeType.RightArrow:
                return PrstGeomShapeType.RightArrow;
            case XLSAutoShapeType.Heptagon:
                return PrstGeomShapeType.Heptagon;
            case XLSAutoShapeType.Decagon:
                return PrstGeomShapeType.Decagon;
            case XLSAutoShapeType.Dodecagon:
                return PrstGeomShapeType.Dodecagon;
            case XLSAutoShapeType.HomePlate:
                return PrstGeomShapeType.HomePlate;
            case XLSAutoShapeType.Cube:
                return PrstGeomShapeType.Cube;
            case XLSAutoShapeType.Arc:
                return PrstGeomShapeType.Arc;
            case XLSAutoShapeType.Line:
                return PrstGeomShapeType.Line;
            case XLSAutoShapeType.Plaque:
                return PrstGeomShapeType.Plaque;
            case XLSAutoShapeType.Can:
                return PrstGeomShapeType.Can;
            case XLSAutoShapeType.Donut:
                return PrstGeomShapeType.Donut;
            // Every kind from `Balloon` through the long run of `Text…` kinds has no preset
            // geometry here and is rendered as a plain rectangle.
            case XLSAutoShapeType.Balloon:
            case XLSAutoShapeType.Seal:
            case XLSAutoShapeType.PictureFrame:
            case XLSAutoShapeType.TextSimple:
            case XLSAutoShapeType.TextOctagon:
            case XLSAutoShapeType.TextHexagon:
            case XLSAutoShapeType.TextCurve:
            case XLSAutoShapeType.TextWave:
            case XLSAutoShapeType.TextRing:
            case XLSAutoShapeType.TextOnCurve:
            case XLSAutoShapeType.msosptTextOnRing:
            case XLSAutoShapeType.TextPlainText:
            case XLSAutoShapeType.TextStop:
            case XLSAutoShapeType.TextTriangle:
            case XLSAutoShapeType.TextTriangleInverted:
            case XLSAutoShapeType.TextChevron:
            case XLSAutoShapeType.TextChevronInverted:
            case XLSAutoShapeType.TextRingInside:
            case XLSAutoShapeType.TextRingOutside:
            case XLSAutoShapeType.TextArchUpCurve:
            case XLSAutoShapeType.TextArchDownCurve:
            case XLSAutoShapeType.TextCircleCurve:
            case XLSAutoShapeType.TextButtonCurve:
            case XLSAutoShapeType.TextArchUpPour:
            case XLSAutoShapeType.TextArchDownPour:
            case XLSAutoShapeType.TextCirclePour:
            case XLSAutoShapeType.TextButtonPour:
            case XLSAutoShapeType.TextCurveUp:
            case XLSAutoShapeType.TextCurveDown:
            case XLSAutoShapeType.TextCascadeUp:
            case XLSAutoShapeType.TextCascadeDown:
            case XLSAutoShapeType.TextWave1:
            case XLSAutoShapeType.TextWave2:
            case XLSAutoShapeType.TextWave3:
            case XLSAutoShapeType.TextWave4:
            case XLSAutoShapeType.TextInflate:
            case XLSAutoShapeType.TextDeflate:
            case XLSAutoShapeType.TextInflateBottom:
            case XLSAutoShapeType.TextDeflateBottom:
            case XLSAutoShapeType.TextInflateTop:
            case XLSAutoShapeType.TextDeflateTop:
            case XLSAutoShapeType.TextDeflateInflate:
            case XLSAutoShapeType.TextDeflateInflateDeflate:
            case XLSAutoShapeType.TextFadeRight:
            case XLSAutoShapeType.TextFadeLeft:
            case XLSAutoShapeType.TextFadeUp:
            case XLSAutoShapeType.TextFadeDown:
            case XLSAutoShapeType.TextSlantUp:
            case XLSAutoShapeType.TextSlantDown:
            case XLSAutoShapeType.TextCanUp:
            case XLSAutoShapeType.TextCanDown:
                // Shared target for the whole group above; these shapes keep their position but
                // lose any special outline.
                return PrstGeomShapeType.Rect;
            // Connector kinds map to the numbered connector presets. The straight connector uses
            // the preset numbered 1.
            case XLSAutoShapeType.StraightConnector:
                return PrstGeomShapeType.StraightConnector1;
            case XLSAutoShapeType.BentConnector2:
                return PrstGeomShapeType.BentConnector2;
            // `ElbowConnector` becomes the three-segment bent connector, between `BentConnector2`
            // and `BentConnector4` in the numbering.
            case XLSAutoShapeType.ElbowConnector:
                return PrstGeomShapeType.BentConnector3;
            case XLSAutoShapeType.BentConnector4:
                return PrstGeomShapeType.BentConnector4;
            case XLSAutoShapeType.BentConnector5:
                return PrstGeomShapeType.BentConnector5;
            case XLSAutoShapeType.CurvedConnector2:
                return PrstGeomShapeType.CurvedConnector2;
            // Likewise the unnumbered `CurvedConnector` becomes `CurvedConnector3`, filling the
            // gap between the numbered curved kinds.
            case XLSAutoShapeType.CurvedConnector:
                return PrstGeomShapeType.CurvedConnector3;
            case XLSAutoShapeType.CurvedConnector4:
                return PrstGeomShapeType.CurvedConnector4;
            case XLSAutoShapeType.CurvedConnector5:
                return PrstGeomShapeType.CurvedConnector5;
            // The first and second no-border line callouts both map to `Callout1`, and each later
            // number shifts down by one. `NoBorder3` becomes `Callout2` and `NoBorder4` becomes
            // `Callout3`.
            case XLSAutoShapeType.LineCalloutNoBorder1:
            case XLSAutoShapeType.LineCalloutNoBorder2:
                return PrstGeomShapeType.Callout1;
            case XLSAutoShapeType.LineCalloutNoBorder3:
                return PrstGeomShapeType.Callout2;
            case XLSAutoShapeType.LineCalloutNoBorder4:
                return PrstGeomShapeType.Callout3;
            // In the accent-bar family the first kind maps to `Callout1`, not an accent preset.
            // Only kinds 2 to 4 map to `AccentCallout1` to `AccentCallout3`.
            case XLSAutoShapeType.LineCalloutWithAccentBar1:
                return PrstGeomShapeType.Callout1;
            case XLSAutoShapeType.LineCalloutWithAccentBar2:
                return PrstGeomShapeType.AccentCallout1;
            case XLSAutoShapeType.LineCalloutWithAccentBar3:
                return PrstGeomShapeType.AccentCallout2;
            case XLSAutoShapeType.LineCalloutWithAccentBar4:
                return PrstGeomShapeType.AccentCallout3;
            // Border callouts 1 and 2 both map to `BorderCallout1`; 3 and 4 map to
            // `BorderCallout2` and `BorderCallout3`.
            case XLSAutoShapeType.LineCalloutWithBorder1:
                return PrstGeomShapeType.BorderCallout1;
            case XLSAutoShapeType.LineCalloutWithBorder2:
                return PrstGeomShapeType.BorderCallout1;
            case XLSAutoShapeType.LineCalloutWithBorder3:
                return PrstGeomShapeType.BorderCallout2;
            case XLSAutoShapeType.LineCalloutWithBorder4:
                return PrstGeomShapeType.BorderCallout3;
            // The first border-and-accent kind maps to `BorderCallout1`. Kinds 2 to 4 map to
            // `AccentBorderCallout1` to `AccentBorderCallout3`, following the same shift by one as
            // above.
            case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar1:
                return PrstGeomShapeType.BorderCallout1;
            case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar2:
                return PrstGeomShapeType.AccentBorderCallout1;
            case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar3:
                return PrstGeomShapeType.AccentBorderCallout2;
            case XLSAutoShapeType.LineCalloutWithBorderAndAccentBar4:
                return PrstGeomShapeType.AccentBorderCallout3;
            case XLSAutoShapeType.LeftRightUpArrow:
                return PrstGeomShapeType.LeftRightUpArrow;
            case XLSAutoShapeType.Sun:
                return PrstGeomShapeType.Sun;
            case XLSAutoShapeType.Moon:
                return PrstGeomShapeType.Moon;
            // Paired brackets and braces map to the `Pair` presets, while the single left and
            // right kinds further down keep their own presets.
            case XLSAutoShapeType.DoubleBracket:
                return PrstGeomShapeType.BracketPair;
            case XLSAutoShapeType.DoubleBrace:
                return PrstGeomShapeType.BracePair;
            case XLSAutoShapeType.Star4:
                return PrstGeomShapeType.Star4;
            case XLSAutoShapeType.DoubleWave:
                return PrstGeomShapeType.DoubleWave;
            case XLSAutoShapeType.Star6:
                return PrstGeomShapeType.Star6;
            case XLSAutoShapeType.Star7:
                return PrstGeomShapeType.Star7;
            case XLSAutoShapeType.Star10:
                return PrstGeomShapeType.Star10;
            case XLSAutoShapeType.Star12:
                return PrstGeomShapeType.Star12;
            case XLSAutoShapeType.RoundSingleCornerRectangle:
                return PrstGeomShapeType.Round1Rect;
            case XLSAutoShapeType.RoundSameSideCornerRectangle:
                return PrstGeomShapeType.Round2SameRect;
            case XLSAutoShapeType.RoundDiagonalCornerRectangle:
                return PrstGeomShapeType.Round2DiagRect;
            case XLSAutoShapeType.SnipRoundSingleCornerRectangle:
                return PrstGeomShapeType.SnipRoundRect;
            case XLSAutoShapeType.SnipSingleCornerRectangle:
                return PrstGeomShapeType.Snip1Rect;
            case XLSAutoShapeType.SnipSameSideCornerRectangle:
                return PrstGeomShapeType.Snip2SameRect;
            case XLSAutoShapeType.SnipDiagonalCornerRectangle:
                return PrstGeomShapeType.Snip2DiagRect;
            case XLSAutoShapeType.Teardrop:
                return PrstGeomShapeType.Teardrop;
            case XLSAutoShapeType.Pie:
                return PrstGeomShapeType.Pie;
            case XLSAutoShapeType.Frame:
                return PrstGeomShapeType.Frame;
            case XLSAutoShapeType.HalfFrame:
                return PrstGeomShapeType.HalfFrame;
            // `L_Shape` becomes `Corner`, another case where source and target names differ.
            case XLSAutoShapeType.L_Shape:
                return PrstGeomShapeType.Corner;
            case XLSAutoShapeType.DiagonalStripe:
                return PrstGeomShapeType.DiagStripe;
            case XLSAutoShapeType.Chord:
                return PrstGeomShapeType.Chord;
            case XLSAutoShapeType.Cloud:
                return PrstGeomShapeType.Cloud;
            case XLSAutoShapeType.MathPlus:
                return PrstGeomShapeType.MathPlus;
            case XLSAutoShapeType.MathMinus:
                return PrstGeomShapeType.MathMinus;
            case XLSAutoShapeType.MathMultiply:
                return PrstGeomShapeType.MathMultiply;
            case XLSAutoShapeType.MathDivide:
                return PrstGeomShapeType.MathDivide;
            case XLSAutoShapeType.MathEqual:
                return PrstGeomShapeType.MathEqual;
            case XLSAutoShapeType.MathNotEqual:
                return PrstGeomShapeType.MathNotEqual;
            case XLSAutoShapeType.FlowChartProcess:
                return PrstGeomShapeType.FlowChartProcess;
            case XLSAutoShapeType.FlowChartDecision:
                return PrstGeomShapeType.FlowChartDecision;
            // Flowchart kinds mostly keep their names. The exceptions are `Data` to `InputOutput`,
            // `Card` to `PunchedCard`, `StoredData` to `OnlineStorage`, `SequentialAccessStorage`
            // to `MagneticTape` and `DirectAccessStorage` to `MagneticDrum`.
            case XLSAutoShapeType.FlowChartData:
                return PrstGeomShapeType.FlowChartInputOutput;
            case XLSAutoShapeType.FlowChartPredefinedProcess:
                return PrstGeomShapeType.FlowChartPredefinedProcess;
            case XLSAutoShapeType.FlowChartInternalStorage:
                return PrstGeomShapeType.FlowChartInternalStorage;
            case XLSAutoShapeType.FlowChartDocument:
                return PrstGeomShapeType.FlowChartDocument;
            case XLSAutoShapeType.FlowChartMultidocument:
                return PrstGeomShapeType.FlowChartMultidocument;
            case XLSAutoShapeType.FlowChartTerminator:
                return PrstGeomShapeType.FlowChartTerminator;
            case XLSAutoShapeType.FlowChartPreparation:
                return PrstGeomShapeType.FlowChartPreparation;
            case XLSAutoShapeType.FlowChartManualInput:
                return PrstGeomShapeType.FlowChartManualInput;
            case XLSAutoShapeType.FlowChartManualOperation:
                return PrstGeomShapeType.FlowChartManualOperation;
            case XLSAutoShapeType.FlowChartConnector:
                return PrstGeomShapeType.FlowChartConnector;
            case XLSAutoShapeType.FlowChartCard:
                return PrstGeomShapeType.FlowChartPunchedCard;
            case XLSAutoShapeType.FlowChartPunchedTape:
                return PrstGeomShapeType.FlowChartPunchedTape;
            case XLSAutoShapeType.FlowChartSummingJunction:
                return PrstGeomShapeType.FlowChartSummingJunction;
            case XLSAutoShapeType.FlowChartOr:
                return PrstGeomShapeType.FlowChartOr;
            case XLSAutoShapeType.FlowChartCollate:
                return PrstGeomShapeType.FlowChartCollate;
            case XLSAutoShapeType.FlowChartSort:
                return PrstGeomShapeType.FlowChartSort;
            case XLSAutoShapeType.FlowCharquasaVo:
                return PrstGeomShapeType.FlowCharquasaVo;
            case XLSAutoShapeType.FlowChartMerge:
                return PrstGeomShapeType.FlowChartMerge;
            // `FlowChartOfflineStorage` is the only flowchart kind that falls back to `Rect`
            // explicitly.
            case XLSAutoShapeType.FlowChartOfflineStorage:
                return PrstGeomShapeType.Rect;
            case XLSAutoShapeType.FlowChartStoredData:
                return PrstGeomShapeType.FlowChartOnlineStorage;
            case XLSAutoShapeType.FlowChartSequentialAccessStorage:
                return PrstGeomShapeType.FlowChartMagneticTape;
            case XLSAutoShapeType.FlowChartMagneticDisk:
                return PrstGeomShapeType.FlowChartMagneticDisk;
            case XLSAutoShapeType.FlowChartDirectAccessStorage:
                return PrstGeomShapeType.FlowChartMagneticDrum;
            case XLSAutoShapeType.FlowChartDisplay:
                return PrstGeomShapeType.FlowChartDisplay;
            case XLSAutoShapeType.FlowChartDelay:
                return PrstGeomShapeType.FlowChartDelay;
            case XLSAutoShapeType.FlowChartAlternateProcess:
                return PrstGeomShapeType.FlowChartAlternateProcess;
            case XLSAutoShapeType.FlowChartOffpageConnector:
                return PrstGeomShapeType.FlowChartOffpageConnector;
            case XLSAutoShapeType.LeftArrowCallout:
                return PrstGeomShapeType.LeftArrowCallout;
            case XLSAutoShapeType.RightArrowCallout:
                return PrstGeomShapeType.RightArrowCallout;
            case XLSAutoShapeType.UpArrowCallout:
                return PrstGeomShapeType.UpArrowCallout;
            case XLSAutoShapeType.DownArrowCallout:
                return PrstGeomShapeType.DownArrowCallout;
            case XLSAutoShapeType.LeftRightArrowCallout:
                return PrstGeomShapeType.LeftRightArrowCallout;
            case XLSAutoShapeType.UpDownArrowCallout:
                return PrstGeomShapeType.UpDownArrowCallout;
            case XLSAutoShapeType.QuadArrowCallout:
                return PrstGeomShapeType.QuadArrowCallout;
            case XLSAutoShapeType.Bevel:
                return PrstGeomShapeType.Bevel;
            case XLSAutoShapeType.LeftBracket:
                return PrstGeomShapeType.LeftBracket;
            case XLSAutoShapeType.RightBracket:
                return PrstGeomShapeType.RightBracket;
            case XLSAutoShapeType.LeftBrace:
                return PrstGeomShapeType.LeftBrace;
            case XLSAutoShapeType.RightBrace:
                return PrstGeomShapeType.RightBrace;
            case XLSAutoShapeType.LeftUpArrow:
                return PrstGeomShapeType.LeftUpArrow;
            case XLSAutoShapeType.BentUpArrow:
                return PrstGeomShapeType.BentUpArrow;
            case XLSAutoShapeType.BentArrow:
                return PrstGeomShapeType.BentArrow;
            case XLSAutoShapeType.Star24:
                return PrstGeomShapeType.Star24;
            case XLSAutoShapeType.StripedRightArrow:
                return PrstGeomShapeType.StripedRightArrow;
            case XLSAutoShapeType.NotchedRightArrow:
                return PrstGeomShapeType.NotchedRightArrow;
            case XLSAutoShapeType.BlockArc:
                return PrstGeomShapeType.BlockArc;
            case XLSAutoShapeType.SmileyFace:
                return PrstGeomShapeType.SmileyFace;
            case XLSAutoShapeType.VerticalScroll:
                return PrstGeomShapeType.VerticalScroll;
            case XLSAutoShapeType.HorizontalScroll:
                return PrstGeomShapeType.HorizontalScroll;
            case XLSAutoShapeType.CircularArrow:
                return PrstGeomShapeType.CircularArrow;
            case XLSAutoShapeType.UTurnArrow:
                return PrstGeomShapeType.UturnArrow;
            case XLSAutoShapeType.CurvedRightArrow:
                return PrstGeomShapeType.CurvedRightArrow;
            case XLSAutoShapeType.CurvedLeftArrow:
                return PrstGeomShapeType.CurvedLeftArrow;
            case XLSAutoShapeType.CurvedUpArrow:
                return PrstGeomShapeType.CurvedUpArrow;
            case XLSAutoShapeType.CurvedDownArrow:
                return PrstGeomShapeType.CurvedDownArrow;
            case XLSAutoShapeType.CloudCallout:
                return PrstGeomShapeType.CloudCallout;
            // Curved ribbons map to the `EllipseRibbon` presets and straight ribbons to the
            // `Ribbon` presets. The down variant takes the unnumbered preset and the up variant
            // takes the one numbered 2.
            case XLSAutoShapeType.CurvedDownRibbon:
                return PrstGeomShapeType.EllipseRibbon;
            case XLSAutoShapeType.CurvedUpRibbon:
                return PrstGeomShapeType.EllipseRibbon2;
            case XLSAutoShapeType.LightningBolt:
                return PrstGeomShapeType.LightningBolt;
            case XLSAutoShapeType.Heart:
                return PrstGeomShapeType.Heart;
            case XLSAutoShapeType.DownRibbon:
                return PrstGeomShapeType.Ribbon;
            case XLSAutoShapeType.UpRibbon:
                return PrstGeomShapeType.Ribbon2;
            case XLSAutoShapeType.Chevron:
                return PrstGeomShapeType.Chevron;
            case XLSAutoShapeType.RegularPentagon:
                return PrstGeomShapeType.Pentagon;
            // `RegularPentagon` maps to `Pentagon` and `NoSymbol` to `NoSmoking`.
            case XLSAutoShapeType.NoSymbol:
                return PrstGeomShapeType.NoSmoking;
            case XLSAutoShapeType.Star8:
                return PrstGeomShapeType.Star8;
            case XLSAutoShapeType.Star16:
                return PrstGeomShapeType.Star16;
            case XLSAutoShapeType.Star32:
                return PrstGeomShapeType.Star32;
            // The three shaped callouts map to the `Wedge…Callout` presets for rectangle, rounded
            // rectangle and ellipse respectively.
            case XLSAutoShapeType.RectangularCallout:
                return PrstGeomShapeType.WedgeRectCallout;
            case XLSAutoShapeType.RoundedRectangularCallout:
                return PrstGeomShapeType.WedgeRoundRectCallout;
            case XLSAutoShapeType.OvalCallout:
                return PrstGeomShapeType.WedgeEllipseCallout;
            case XLSAutoShapeType.Wave:
                return PrstGeomShapeType.Wave;
            case XLSAutoShapeType.FoldedCorner:
                return PrstGeomShapeType.FoldedCorner;
            case XLSAutoShapeType.LeftArrow:
                return PrstGeomShapeType.LeftArrow;
            case XLSAutoShapeType.DownArrow:
                return PrstGeomShapeType.DownArrow;
            case XLSAutoShapeType.UpArrow:
                return PrstGeomShapeType.UpArrow;
            case XLSAutoShapeType.LeftRightArrow:
                return PrstGeomShapeType.LeftRightArrow;
            case XLSAutoShapeType.UpDownArrow:
                return PrstGeomShapeType.UpDownArrow;
            // Explosion 1 and 2 map to `IrregularSeal1` and `IrregularSeal2`.
            case XLSAutoShapeType.Explosion1:
                return PrstGeomShapeType.IrregularSeal1;
            case XLSAutoShapeType.Explosion2:
                return PrstGeomShapeType.IrregularSeal2;
            case XLSAutoShapeType.QuadArrow:
                return PrstGeomShapeType.QuadArrow;
            // Any kind not matched above, including values added to the source enum later, is
            // drawn as a rectangle rather than rejected.
            default:
                return PrstGeomShapeType.Rect;
        }
    }

    /// <summary>
    /// Returns how many icons an icon set shows, as given by the digit group in its name: 3, 4 or
    /// 5. For example, `ThreeStars` gives 3 and `FiveBoxes` gives 5.
    /// </summary>
    internal static int GetIconSetIconCount(IconSetType iconSetType)
    {
        switch (iconSetType)
        {
            case IconSetType.ThreeArrows:
            case IconSetType.ThreeArrowsGray:
            case IconSetType.ThreeFlags:
            case IconSetType.ThreeTrafficLights1:
            case IconSetType.ThreeTrafficLights2:
            case IconSetType.ThreeSigns:
            case IconSetType.ThreeSymbols:
            case IconSetType.ThreeSymbols2:
            case IconSetType.ThreeTriangles:
            case IconSetType.ThreeStars:
                // Ten three-icon sets share this result.
                return 3;
            case IconSetType.FourArrows:
            case IconSetType.FourArrowsGray:
            case IconSetType.FourRedToBlack:
            case IconSetType.FourRating:
            case IconSetType.FourTrafficLights:
                // Five four-icon sets share this result.
                return 4;
            case IconSetType.FiveArrows:
            case IconSetType.FiveArrowsGray:
            case IconSetType.FiveRating:
            case IconSetType.FiveQuarters:
            case IconSetType.FiveBoxes:
                // Five five-icon sets share this result.
                return 5;
            // `IconSetType.None` and any unlisted value give 0, so a caller can use 0 to mean
            // there are no icons.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Parses an integer with invariant-culture rules, so digits and signs are read the same on
    /// every machine.
    /// </summary>
    internal static int ParseInt(string text)
    {
        // `int.Parse` throws for null, non-numeric text and values outside the `int` range; this
        // method does not catch any of these.
        return int.Parse(text, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Turns icon-set text into an `IconSetType` by a two-step lookup. The text is first looked up
    /// in a string-to-index table, and then the index is switched to an enum value. Null or
    /// unrecognised text throws a `SpreadsheetException`.
    /// </summary>
    internal static IconSetType ParseIconSetType(string text)
    {
        // A null `text` skips the lookup entirely and ends at the throw at the bottom of the
        // method.
        if (text != null)
        {
            // The table is built only when `LookupTables.bbax` is still null, so the first call
            // pays for construction and later calls reuse the same static dictionary.
            if (LookupTables.bbax == null)
            {
                // The capacity of 21 matches the entries with indexes 0 to 20. Each key is a value
                // from `RecordTableEnumerator.b`, and each value is the index the switch below
                // expects. Adding or reordering entries means updating both places together.
                LookupTables.bbax = new System.Collections.Generic.Dictionary<string, int>(21)
                {
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        0
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        1
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        2
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        3
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        4
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        5
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        6
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        7
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        8
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        9
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        10
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        11
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        12
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        13
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        14
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        15
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        16
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        17
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        18
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        19
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        20
                    }
                };
            }
            // `num` receives the table index that selects the enum value in the switch.
            int num;
            // `Dictionary<string, int>` uses its default, ordinal and case-sensitive string
            // comparison here, so text that differs only in letter case is not found.
            if (LookupTables.bbax.TryGetValue(text, out num))
            {
                // Indexes 0 to 20 follow the order in which the table is filled; for example,
                // index 7 yields `FiveQuarters` and index 17 yields `ThreeStars`.
                switch (num)
                {
                    case 0:
                        return IconSetType.ThreeArrows;
                    case 1:
                        return IconSetType.FourArrows;
                    case 2:
                        return IconSetType.FiveArrows;
                    case 3:
                        return IconSetType.ThreeArrowsGray;
                    case 4:
                        return IconSetType.FourArrowsGray;
                    case 5:
                        return IconSetType.FiveArrowsGray;
                    case 6:
                        return IconSetType.ThreeFlags;
                    case 7:
                        return IconSetType.FiveQuarters;
                    case 8:
                        return IconSetType.FourRating;
                    case 9:
                        return IconSetType.FiveRating;
                    case 10:
                        return IconSetType.FourRedToBlack;
                    case 11:
                        return IconSetType.ThreeSigns;
                    case 12:
                        return IconSetType.ThreeSymbols;
                    case 13:
                        return IconSetType.ThreeSymbols2;
                    case 14:
                        return IconSetType.ThreeTrafficLights1;
                    case 15:
                        return IconSetType.ThreeTrafficLights2;
                    case 16:
                        return IconSetType.FourTrafficLights;
                    case 17:
                        return IconSetType.ThreeStars;
                    case 18:
                        return IconSetType.FiveBoxes;
                    case 19:
                        return IconSetType.ThreeTriangles;
                    // Index 20 returns `None`, so recognised text can produce `None`, while
                    // unrecognised text throws instead.
                    case 20:
                        return IconSetType.None;
                }
            }
        }
        // Reached for null, for text missing from the table, and for any index the switch does not
        // cover. The exception is reported as `InvalidData`.
        throw new SpreadsheetException(ExceptionType.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9));
    }

    /// <summary>
    /// Formats a double with the invariant culture so the decimal separator does not vary between
    /// machines.
    /// </summary>
    internal static string DoubleToString(double value)
    {
        // Uses the default numeric format for `double`, so very large or very small values may
        // appear in exponent notation.
        return value.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Formats an integer with the invariant culture; for example, -5 always produces the same sign
    /// character whatever the current culture.
    /// </summary>
    internal static string IntToString(int value)
    {
        return value.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns the text for an icon set, the reverse of `ParseIconSetType`. Each listed value,
    /// including `None`, has its own return, and values outside the list return null.
    /// </summary>
    internal static string IconSetTypeToString(IconSetType iconSetType)
    {
        // Cases are grouped here by icon count rather than in the parser's table order, so look a
        // value up by name rather than by position when comparing the two.
        switch (iconSetType)
        {
            case IconSetType.ThreeArrows:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeArrowsGray:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeFlags:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeTrafficLights1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeTrafficLights2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeSigns:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeSymbols:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeSymbols2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeTriangles:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.ThreeStars:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FiveBoxes:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FourArrows:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FourArrowsGray:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FourRedToBlack:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FourRating:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FourTrafficLights:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FiveArrows:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FiveArrowsGray:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FiveRating:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case IconSetType.FiveQuarters:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            // `None` has text of its own, matching the parser, which maps one table entry back to
            // `None`.
            case IconSetType.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            // An unlisted value gives null here, whereas passing unknown text to
            // `ParseIconSetType` throws, so the two do not fail in the same way.
            default:
                return (string) null;
        }
    }

    /// <summary>
    /// Parses a double with invariant-culture rules; for example, `"1.5"` reads as one and a half
    /// even where the current culture uses a comma as decimal separator.
    /// </summary>
    internal static double ParseDouble(string text)
    {
        // `double.Parse` throws for null, empty or non-numeric text, and none of these errors is
        // caught here.
        return double.Parse(text, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Turns dynamic-filter text into a `DynamicFilterType` using the same lazily built
    /// table-then-switch scheme as `ParseIconSetType`. Unlike that method it never throws for
    /// unrecognised input and returns `None` instead.
    /// </summary>
    internal static DynamicFilterType ParseDynamicFilterType(string text)
    {
        // Null text skips the table and falls through to the `None` result.
        if (text != null)
        {
            // `LookupTables.bbay` is built once, on the first call, and kept for all later calls.
            if (LookupTables.bbay == null)
            {
                // The capacity of 34 matches indexes 0 to 33. The order of entries defines the
                // indexes that the switch below decodes, so the two must change together.
                LookupTables.bbay = new System.Collections.Generic.Dictionary<string, int>(34)
                {
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        0
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        1
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        2
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        3
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        4
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        5
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        6
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        7
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        8
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        9
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        10
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        11
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        12
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        13
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        14
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        15
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        16
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        17
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        18
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        19
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        20
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        21
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        22
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        23
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        24
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        25
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        26
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        27
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        28
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        29
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        30
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        31
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        32
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 9),
                        33
                    }
                };
            }
            // `num` holds the matched table index, from 0 to 33.
            int num;
            // The lookup is ordinal and case-sensitive, so only exact key text matches.
            if (LookupTables.bbay.TryGetValue(text, out num))
            {
                // The indexes run through the averages, then the "last" periods, then the months
                // January to December (6 to 17), then the "next" periods, then the quarters (22 to
                // 25), and finally the "this" periods and single days.
                switch (num)
                {
                    case 0:
                        return DynamicFilterType.AboveAverage;
                    case 1:
                        return DynamicFilterType.BelowAverage;
                    case 2:
                        return DynamicFilterType.LastMonth;
                    case 3:
                        return DynamicFilterType.LastQuarter;
                    case 4:
                        return DynamicFilterType.LastWeek;
                    case 5:
                        return DynamicFilterType.LastYear;
                    case 6:
                        return DynamicFilterType.January;
                    case 7:
                        return DynamicFilterType.Februray;
                    case 8:
                        return DynamicFilterType.March;
                    case 9:
                        return DynamicFilterType.April;
                    case 10:
                        return DynamicFilterType.May;
                    case 11:
                        return DynamicFilterType.June;
                    case 12:
                        return DynamicFilterType.July;
                    case 13:
                        return DynamicFilterType.August;
                    case 14:
                        return DynamicFilterType.September;
                    case 15:
                        return DynamicFilterType.October;
                    case 16:
                        return DynamicFilterType.November;
                    case 17:
                        return DynamicFilterType.December;
                    case 18:
                        return DynamicFilterType.NextMonth;
                    case 19:
                        return DynamicFilterType.NextQuarter;
                    case 20:
                        return DynamicFilterType.NextWeek;
                    case 21:
                        return DynamicFilterType.NextYear;
                    case 22:
                        return DynamicFilterType.Quarter1;
                    case 23:
                        return DynamicFilterType.Quarter2;
                    case 24:
                        return DynamicFilterType.Quarter3;
                    case 25:
                        return DynamicFilterType.Quarter4;
                    case 26:
                        return DynamicFilterType.ThisMonth;
                    case 27:
                        return DynamicFilterType.ThisQuarter;
                    case 28:
                        return DynamicFilterType.ThisWeek;
                    case 29:
                        return DynamicFilterType.ThisYear;
                    case 30:
                        return DynamicFilterType.Today;
                    case 31:
                        return DynamicFilterType.Tomorrow;
                    case 32:
                        return DynamicFilterType.YearToDate;
                    case 33:
                        return DynamicFilterType.Yesterday;
                }
            }
        }
        // Null text, unknown text and unmatched indexes all end here with `None`, so a caller
        // cannot tell a missing value from an unrecognised one.
        return DynamicFilterType.None;
    }

    /// <summary>
    /// Chooses a `DateTimeGroupingType` by comparing the text, in order, with a value from
    /// `RecordTableEnumerator.b` for each grouping. The first comparison that matches decides the
    /// result.
    /// </summary>
    internal static DateTimeGroupingType ParseDateTimeGroupingType(string text)
    {
        // For a null `text` no comparison is made, and the default at the end applies.
        if (text != null)
        {
            // The comparisons are exact and case-sensitive, and they run in the order day, hour,
            // minute, month, second, year.
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Day;
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Hour;
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Minute;
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Month;
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Second;
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 7))
                return DateTimeGroupingType.Year;
        }
        // Unmatched or null text yields `Day`, the same result as a match on the first comparison,
        // so the two cases cannot be told apart from the return value.
        return DateTimeGroupingType.Day;
    }

    /// <summary>
    /// Returns the text form of a date-time grouping, the reverse of `ParseDateTimeGroupingType`.
    /// Each of the six groupings has its own case.
    /// </summary>
    internal static string DateTimeGroupingToString(DateTimeGroupingType groupingType)
    {
        // This switch lists the groupings from year down to second, a different order from the
        // parser's comparisons.
        switch (groupingType)
        {
            case DateTimeGroupingType.Year:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case DateTimeGroupingType.Month:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case DateTimeGroupingType.Day:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case DateTimeGroupingType.Hour:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case DateTimeGroupingType.Minute:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            case DateTimeGroupingType.Second:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
            // Values outside the six groupings still get a `RecordTableEnumerator.b` value rather
            // than null, unlike `IconSetTypeToString`.
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4);
        }
    }

    /// <summary>
    /// Returns the text form of a dynamic filter type, the reverse of `ParseDynamicFilterType`.
    /// Every listed value, `None` included, has a case of its own.
    /// </summary>
    internal static string DynamicFilterTypeToString(DynamicFilterType filterType)
    {
        // The month cases are not in calendar order (October to December come before the other
        // months), so find a value by its name when editing.
        switch (filterType)
        {
            case DynamicFilterType.AboveAverage:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.BelowAverage:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.LastMonth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.LastQuarter:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.LastWeek:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.LastYear:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.January:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.October:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.November:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.December:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Februray:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.March:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.April:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.May:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.June:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.July:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.August:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.September:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.NextMonth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.NextQuarter:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.NextWeek:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.NextYear:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            // `None` has text of its own here, although `ParseDynamicFilterType` has no table
            // entry that maps back to `None`; it reaches `None` only as its fallback.
            case DynamicFilterType.None:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Quarter1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Quarter2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Quarter3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Quarter4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.ThisMonth:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.ThisQuarter:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.ThisWeek:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.ThisYear:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Today:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Tomorrow:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.YearToDate:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            case DynamicFilterType.Yesterday:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
            // Unlisted values also return a `RecordTableEnumerator.b` value, so this method has no
            // branch that returns null directly.
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 15);
        }
    }

    /// <summary>
    /// Turns operator text into a `FilterOperatorType` through the lazily built `LookupTables.bbaz`
    /// table and an index switch. It falls back to `Equal` when the text is missing or unknown.
    /// </summary>
    internal static FilterOperatorType ParseFilterOperatorType(string text)
    {
        // Null text skips the lookup. This is the path taken when the text came from
        // `FilterOperatorToString` for `Equal` or `None`, which return null.
        if (text != null)
        {
            // As with the other tables, `bbaz` is filled on the first call and reused afterwards.
            if (LookupTables.bbaz == null)
            {
                // The capacity of 7 matches indexes 0 to 6, which the switch below turns into the
                // six operators plus `None`.
                LookupTables.bbaz = new System.Collections.Generic.Dictionary<string, int>(7)
                {
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        0
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        1
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        2
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        3
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        4
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        5
                    },
                    {
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\uE0001", 4),
                        6
                    }
                };
            }
            // `num` receives the matched index, from 0 to 6.
            int num;
            // The lookup is ordinal and case-sensitive.
            if (LookupTables.bbaz.TryGetValue(text, out num))
            {
                // Indexes 0 to 3 are the ordering comparisons (greater than, greater or equal,
                // less than, less or equal), 4 is not-equal and 5 is equal.
                switch (num)
                {
                    case 0:
                        return FilterOperatorType.GreaterThan;
                    case 1:
                        return FilterOperatorType.GreaterOrEqual;
                    case 2:
                        return FilterOperatorType.LessThan;
                    case 3:
                        return FilterOperatorType.LessOrEqual;
                    case 4:
                        return FilterOperatorType.NotEqual;
                    case 5:
                        return FilterOperatorType.Equal;
                    // Index 6 is the only way to get `None` back from text.
                    case 6:
                        return FilterOperatorType.None;
                }
            }
        }
        // The default of `Equal` lets an omitted operator read as an equality test; for example,
        // `ParseFilterOperatorType(null)` returns `Equal`.
        return FilterOperatorType.Equal;
    }

    /// <summary>
    /// Every other member is static, so an instance created with this constructor holds no state.
    /// </summary>
    public SpreadsheetValueConverter()
    {
    }
}
