/*
 * Recognises and applies 36 preset colour layouts for a CellRangeFormat, each built from eight
 * CellsColor values. DetectBorderPattern runs a fixed chain of Is* predicates and returns the
 * BorderPattern of the first one that matches. ApplyBorderPattern maps a BorderPattern back to the
 * matching Apply* helper, using the same family and index arguments. Every Apply* helper gets the
 * workbook from the format, builds eight colours with CreateColor and writes them. Every Is*
 * helper reads eight colours and compares each with IsColorMatch. The class is static and keeps no
 * state between calls.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Each family comes as an Apply/Is pair that must stay in step. The value an Apply helper writes
/// through xmu is checked through xmt, xmg through xmi, xmo through xmu, xmk through xms, xmq
/// through xmp, xly through xmo, xmi through xmh, and xmc through xml. If one side of a pair
/// changes, change the other too, or detection will stop recognising what was applied.
/// </summary>
internal class BorderPatternResolver
{
    /// <summary>
    /// Returns the first pattern whose predicate matches, or Invalid when none do. Because the
    /// first match wins, moving a branch can change the result for a format that several predicates
    /// accept. For example, a format written by ApplyDarkPattern(format, 6, 7) fails the 4/5 and
    /// 5/6 dark checks and then returns Style3.
    /// </summary>
    internal static BorderPattern DetectBorderPattern(CellRangeFormat format)
    {
        // The Dark, Medium and Light families each walk the index pairs (4,5), (5,6), (6,7),
        // (7,8), (8,9) and (9,4). The last pair wraps the second index back to 4.
        if (IsDarkPattern(format, 4, 5))
        {
            return BorderPattern.Style1;
        }
        else if (IsDarkPattern(format, 5, 6))
        {
            return BorderPattern.Style2;
        }
        else if (IsDarkPattern(format, 6, 7))
        {
            return BorderPattern.Style3;
        }
        else if (IsDarkPattern(format, 7, 8))
        {
            return BorderPattern.Style4;
        }
        else if (IsDarkPattern(format, 8, 9))
        {
            return BorderPattern.Style5;
        }
        else if (IsDarkPattern(format, 9, 4))
        {
            return BorderPattern.Style6;
        }
        else if (IsMediumPattern(format, 4, 5))
        {
            return BorderPattern.Style7;
        }
        else if (IsMediumPattern(format, 5, 6))
        {
            return BorderPattern.Style8;
        }
        else if (IsMediumPattern(format, 6, 7))
        {
            return BorderPattern.Style9;
        }
        else if (IsMediumPattern(format, 7, 8))
        {
            return BorderPattern.Style10;
        }
        else if (IsMediumPattern(format, 8, 9))
        {
            return BorderPattern.Style11;
        }
        else if (IsMediumPattern(format, 9, 4))
        {
            return BorderPattern.Style12;
        }
        else if (IsLightPattern(format, 4, 5))
        {
            return BorderPattern.Style13;
        }
        else if (IsLightPattern(format, 5, 6))
        {
            return BorderPattern.Style14;
        }
        else if (IsLightPattern(format, 6, 7))
        {
            return BorderPattern.Style15;
        }
        else if (IsLightPattern(format, 7, 8))
        {
            return BorderPattern.Style16;
        }
        else if (IsLightPattern(format, 8, 9))
        {
            return BorderPattern.Style17;
        }
        else if (IsLightPattern(format, 9, 4))
        {
            return BorderPattern.Style18;
        }
        else if (IsAccentPattern(format, 4, 0))
        {
            return BorderPattern.Style19;
        }
        else if (IsAccentPattern(format, 5, 0))
        {
            return BorderPattern.Style20;
        }
        else if (IsAccentPattern(format, 6, 0))
        {
            return BorderPattern.Style21;
        }
        else if (IsAccentPattern(format, 7, 0))
        {
            return BorderPattern.Style22;
        }
        else if (IsAccentPattern(format, 8, 0))
        {
            return BorderPattern.Style23;
        }
        else if (IsAccentPattern(format, 9, 0))
        {
            return BorderPattern.Style24;
        }
        else if (IsGrayPattern(format))
        {
            return BorderPattern.Style25;
        }
        else if (IsContrastPattern(format))
        {
            return BorderPattern.Style26;
        }
        else if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style27;
        }
        else if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style28;
        }
        else if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style29;
        }
        else if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style30;
        }
        else if (IsCustomColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style31;
        }
        else if (IsCustomColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style32;
        }
        else if (IsCustomColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style33;
        }
        else if (IsCustomColorPattern(format, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7)))
        {
            return BorderPattern.Style34;
        }
        else if (IsMultiColorPattern(format, 3))
        {
            return BorderPattern.Style35;
        }
        else if (IsMultiColorPattern(format, 1))
        {
            return BorderPattern.Style36;
        }
        else
        {
            return BorderPattern.Invalid;
        }
    }

    /// <summary>
    /// Writes the colours of the given pattern onto the format. This is the inverse of
    /// DetectBorderPattern, and the two must use the same arguments for each pattern.
    /// </summary>
    internal static void ApplyBorderPattern(CellRangeFormat format, BorderPattern pattern)
    {
        // No default branch exists, so Invalid, or any other value not listed, leaves the format
        // unchanged.
        switch (pattern)
        {
            case BorderPattern.Style1:
                ApplyDarkPattern(format, 4, 5);
                break;
            case BorderPattern.Style2:
                ApplyDarkPattern(format, 5, 6);
                break;
            case BorderPattern.Style3:
                ApplyDarkPattern(format, 6, 7);
                break;
            case BorderPattern.Style4:
                ApplyDarkPattern(format, 7, 8);
                break;
            case BorderPattern.Style5:
                ApplyDarkPattern(format, 8, 9);
                break;
            case BorderPattern.Style6:
                // The index pair (9, 4) matches the wrap-around pair that DetectBorderPattern
                // tests for Style6.
                ApplyDarkPattern(format, 9, 4);
                break;
            case BorderPattern.Style7:
                ApplyMediumPattern(format, 4, 5);
                break;
            case BorderPattern.Style8:
                ApplyMediumPattern(format, 5, 6);
                break;
            case BorderPattern.Style9:
                ApplyMediumPattern(format, 6, 7);
                break;
            case BorderPattern.Style10:
                ApplyMediumPattern(format, 7, 8);
                break;
            case BorderPattern.Style11:
                ApplyMediumPattern(format, 8, 9);
                break;
            case BorderPattern.Style12:
                ApplyMediumPattern(format, 9, 4);
                break;
            case BorderPattern.Style13:
                ApplyLightPattern(format, 4, 5);
                break;
            case BorderPattern.Style14:
                ApplyLightPattern(format, 5, 6);
                break;
            case BorderPattern.Style15:
                ApplyLightPattern(format, 6, 7);
                break;
            case BorderPattern.Style16:
                ApplyLightPattern(format, 7, 8);
                break;
            case BorderPattern.Style17:
                ApplyLightPattern(format, 8, 9);
                break;
            case BorderPattern.Style18:
                ApplyLightPattern(format, 9, 4);
                break;
            // Accent styles 19 to 24 step the main index from 4 to 9, always with 0 as the second
            // index.
            case BorderPattern.Style19:
                ApplyAccentPattern(format, 4, 0);
                break;
            case BorderPattern.Style20:
                ApplyAccentPattern(format, 5, 0);
                break;
            case BorderPattern.Style21:
                ApplyAccentPattern(format, 6, 0);
                break;
            case BorderPattern.Style22:
                ApplyAccentPattern(format, 7, 0);
                break;
            case BorderPattern.Style23:
                ApplyAccentPattern(format, 8, 0);
                break;
            case BorderPattern.Style24:
                ApplyAccentPattern(format, 9, 0);
                break;
            case BorderPattern.Style25:
                // Gray and Contrast use fixed indices 1 and 0 with fixed tints, so no arguments
                // are needed.
                ApplyGrayPattern(format);
                break;
            case BorderPattern.Style26:
                ApplyContrastPattern(format);
                break;
            // The string arguments go to CreateColor as RGB values. When they are non-null, the
            // colours are stored with the RGB property and not as indexed colours.
            case BorderPattern.Style27:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style28:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style29:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style30:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            // Seven colours are passed in slot-write order: xmu, xmg, xmk, xmq, xly, xmi, xmc. The
            // xmo slot is always written as index -1.
            case BorderPattern.Style31:
                ApplyCustomColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style32:
                ApplyCustomColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style33:
                ApplyCustomColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style34:
                ApplyCustomColorPattern(format, RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
                break;
            case BorderPattern.Style35:
                // Only the main index differs between these two cases, and it must match the 3 and
                // 1 tested in DetectBorderPattern.
                ApplyMultiColorPattern(format, 3);
                break;
            case BorderPattern.Style36:
                ApplyMultiColorPattern(format, 1);
                break;
            // Listed on its own so that applying Invalid is an explicit no-op.
            case BorderPattern.Invalid:
                break;
        }
    }

    /// <summary>
    /// Builds one CellsColor for the workbook. When rgb is null, colorIndex is stored as an indexed
    /// colour. Otherwise rgb is parsed, and its ARGB integer is stored and colorIndex is ignored. A
    /// tint is written only when it is non-zero.
    /// </summary>
    private static CellsColor CreateColor(Workbook2 workbook, string rgb, int colorIndex, double tint)
    {
        BorderLineFormat lineFormat = new BorderLineFormat(false);
        // A null rgb is the signal to use the indexed path. Every Dark, Medium, Light, Accent,
        // Gray, Contrast and MultiColor caller passes null here.
        if (rgb == null)
        {
            lineFormat.fpx(BorderLineProperty.INDEXED, colorIndex);
        }
        else
        {
            // The string is turned into a System.Drawing.Color through ValueConverter.akqt. ToArgb
            // then packs alpha, red, green and blue into one int.
            System.Drawing.Color rgbColor = ValueConverter.akqt(rgb);
            lineFormat.fpx(BorderLineProperty.RGB, rgbColor.ToArgb());
        }
        // A tint of exactly 0.0 skips fpy entirely, so the line format keeps whatever tint it
        // started with.
        if (tint != 0.0)
        {
            lineFormat.fpy(tint);
        }
        // The new colour is created from the workbook, and the line format is attached to it
        // through bagr.
        CellsColor color = workbook.adbb();
        color.bagr = lineFormat;
        return color;
    }

    /// <summary>
    /// Compares a stored colour with an expected one. The branch taken depends on how the colour is
    /// stored, not on whether rgb is null. Tints match when they differ by less than 0.0001.
    /// </summary>
    private static bool IsColorMatch(CellsColor color, string rgb, int colorIndex, double tint)
    {
        BorderLineFormat lineFormat = color.bagr;
        // For indexed colours only the index and tint are compared, and rgb is ignored. For
        // example, a stored index 4 with tint -0.4999847 matches colorIndex 4 with tint
        // -0.499984740745262, because the difference is far below 0.0001.
        if (lineFormat.fpz() == BorderLineProperty.INDEXED)
        {
            return lineFormat.fqb() == colorIndex && System.Math.Abs(tint - lineFormat.fqc()) < 0.0001;
        }
        // For non-indexed colours, the colour is rendered through ValueConverter.akpo and prefixed
        // with "FF". The result is compared with rgb using string.Equals, which is exact and
        // case-sensitive.
        string argb = "FF" + ValueConverter.akpo(color.Color);
        // If rgb is null here, Equals returns false. So a non-indexed colour never matches an
        // indexed expectation.
        return argb.Equals(rgb) && System.Math.Abs(tint - lineFormat.fqc()) < 0.0001;
    }

    /// <summary>
    /// The Dark family writes the main index with tints of about -0.5, 0.4 and 0.0. The second
    /// index is used only for the xmg slot, with tint 0.0.
    /// </summary>
    private static void ApplyDarkPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        // The workbook must be read through xly() before any slot is written, because CreateColor
        // needs it to create each colour.
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, mainColor, -0.499984740745262));
        format.xmg(CreateColor(workbook, null, secondColor, 0.0));
        // Every family writes index -1 with tint 0.0 into xmo. Every Is* predicate checks that
        // same expectation through xmu.
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, mainColor, -0.499984740745262));
        format.xmq(CreateColor(workbook, null, mainColor, 0.3999755851924192));
        format.xly(CreateColor(workbook, null, mainColor, 0.3999755851924192));
        format.xmi(CreateColor(workbook, null, mainColor, 0.0));
        format.xmc(CreateColor(workbook, null, mainColor, 0.0));
    }

    private static bool IsDarkPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        // The && chain stops at the first slot that does not match, so a format that fails early
        // costs only one comparison.
        return IsColorMatch(format.xmt(), null, mainColor, -0.499984740745262) && IsColorMatch(format.xmo(), null, mainColor, 0.3999755851924192) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, secondColor, 0.0) && IsColorMatch(format.xml(), null, mainColor, 0.0) && IsColorMatch(format.xmp(), null, mainColor, 0.3999755851924192) && IsColorMatch(format.xms(), null, mainColor, -0.499984740745262) && IsColorMatch(format.xmh(), null, mainColor, 0.0);
    }

    /// <summary>
    /// Medium puts the main index only in xmu, with tint about -0.25. The other six coloured slots
    /// use the second index, all with tint about -0.25 except xmg, which has 0.0.
    /// </summary>
    private static void ApplyMediumPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xmg(CreateColor(workbook, null, secondColor, 0.0));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, secondColor, -0.249977111117893));
        format.xmq(CreateColor(workbook, null, secondColor, -0.249977111117893));
        format.xly(CreateColor(workbook, null, secondColor, -0.249977111117893));
        format.xmi(CreateColor(workbook, null, secondColor, -0.249977111117893));
        format.xmc(CreateColor(workbook, null, secondColor, -0.249977111117893));
    }

    /// <summary>
    /// Expects the second index in every slot except xmt and the fixed -1 slot. This is how it
    /// tells Medium apart from Dark and Light with the same pair.
    /// </summary>
    private static bool IsMediumPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        return IsColorMatch(format.xmt(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xmo(), null, secondColor, -0.249977111117893) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, secondColor, 0.0) && IsColorMatch(format.xml(), null, secondColor, -0.249977111117893) && IsColorMatch(format.xmp(), null, secondColor, -0.249977111117893) && IsColorMatch(format.xms(), null, secondColor, -0.249977111117893) && IsColorMatch(format.xmh(), null, secondColor, -0.249977111117893);
    }

    /// <summary>
    /// Light puts the main index in xmu at tint 0.0 and in five more slots at about -0.25. The
    /// second index appears only in xmg, at 0.0.
    /// </summary>
    private static void ApplyLightPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, mainColor, 0.0));
        format.xmg(CreateColor(workbook, null, secondColor, 0.0));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xmq(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xly(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xmi(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xmc(CreateColor(workbook, null, mainColor, -0.249977111117893));
    }

    /// <summary>
    /// Checks the same slots and tints that ApplyLightPattern writes, read back through the paired
    /// members.
    /// </summary>
    private static bool IsLightPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        return IsColorMatch(format.xmt(), null, mainColor, 0.0) && IsColorMatch(format.xmo(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, secondColor, 0.0) && IsColorMatch(format.xml(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xmp(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xms(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xmh(), null, mainColor, -0.249977111117893);
    }

    /// <summary>
    /// Accent uses four main-index tints: about 0.4 for xmu, 0.8 for xmk, -0.25 for xmq and xly,
    /// and -0.5 for xmi and xmc.
    /// </summary>
    private static void ApplyAccentPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, mainColor, 0.3999755851924192));
        // With secondColor always 0 from the callers, this slot is index 0 with tint about -0.5.
        format.xmg(CreateColor(workbook, null, secondColor, -0.499984740745262));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, mainColor, 0.7999816888943144));
        format.xmq(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xly(CreateColor(workbook, null, mainColor, -0.249977111117893));
        format.xmi(CreateColor(workbook, null, mainColor, -0.499984740745262));
        format.xmc(CreateColor(workbook, null, mainColor, -0.499984740745262));
    }

    /// <summary>
    /// The xms check expects tint about 0.8. This value appears in no other family, so it is what
    /// separates Accent.
    /// </summary>
    private static bool IsAccentPattern(CellRangeFormat format, int mainColor, int secondColor)
    {
        return IsColorMatch(format.xmt(), null, mainColor, 0.3999755851924192) && IsColorMatch(format.xmo(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, secondColor, -0.499984740745262) && IsColorMatch(format.xml(), null, mainColor, -0.499984740745262) && IsColorMatch(format.xmp(), null, mainColor, -0.249977111117893) && IsColorMatch(format.xms(), null, mainColor, 0.7999816888943144) && IsColorMatch(format.xmh(), null, mainColor, -0.499984740745262);
    }

    /// <summary>
    /// Gray uses index 1 throughout. It has tint about 0.5 in xmu and about 0.25 in the six other
    /// coloured slots.
    /// </summary>
    private static void ApplyGrayPattern(CellRangeFormat format)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, 1, 0.499984740745262));
        format.xmg(CreateColor(workbook, null, 1, 0.249977111117893));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, 1, 0.249977111117893));
        format.xmq(CreateColor(workbook, null, 1, 0.249977111117893));
        format.xly(CreateColor(workbook, null, 1, 0.249977111117893));
        format.xmi(CreateColor(workbook, null, 1, 0.249977111117893));
        format.xmc(CreateColor(workbook, null, 1, 0.249977111117893));
    }

    /// <summary>
    /// Matches only when every coloured slot uses index 1. A single differing index or tint makes
    /// the whole check return false.
    /// </summary>
    private static bool IsGrayPattern(CellRangeFormat format)
    {
        return IsColorMatch(format.xmt(), null, 1, 0.499984740745262) && IsColorMatch(format.xmo(), null, 1, 0.249977111117893) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, 1, 0.249977111117893) && IsColorMatch(format.xml(), null, 1, 0.249977111117893) && IsColorMatch(format.xmp(), null, 1, 0.249977111117893) && IsColorMatch(format.xms(), null, 1, 0.249977111117893) && IsColorMatch(format.xmh(), null, 1, 0.249977111117893);
    }

    /// <summary>
    /// Contrast writes index 1 at tint about 0.35 into xmu, and index 0 at about -0.25 into the
    /// other six coloured slots.
    /// </summary>
    private static void ApplyContrastPattern(CellRangeFormat format)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, 1, 0.3499862666707358));
        format.xmg(CreateColor(workbook, null, 0, -0.249977111117893));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, 0, -0.249977111117893));
        format.xmq(CreateColor(workbook, null, 0, -0.249977111117893));
        format.xly(CreateColor(workbook, null, 0, -0.249977111117893));
        format.xmi(CreateColor(workbook, null, 0, -0.249977111117893));
        format.xmc(CreateColor(workbook, null, 0, -0.249977111117893));
    }

    /// <summary>
    /// Checks index 1 in xmt and index 0 elsewhere, with the same tints that ApplyContrastPattern
    /// writes.
    /// </summary>
    private static bool IsContrastPattern(CellRangeFormat format)
    {
        return IsColorMatch(format.xmt(), null, 1, 0.3499862666707358) && IsColorMatch(format.xmo(), null, 0, -0.249977111117893) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, 0, -0.249977111117893) && IsColorMatch(format.xml(), null, 0, -0.249977111117893) && IsColorMatch(format.xmp(), null, 0, -0.249977111117893) && IsColorMatch(format.xms(), null, 0, -0.249977111117893) && IsColorMatch(format.xmh(), null, 0, -0.249977111117893);
    }

    /// <summary>
    /// Writes mainColor as an RGB colour into xmu and secondColor into the six other coloured
    /// slots. The xmo slot stays indexed at -1.
    /// </summary>
    private static void ApplyTwoColorPattern(CellRangeFormat format, string mainColor, string secondColor)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, mainColor, -1, 0.0));
        format.xmg(CreateColor(workbook, secondColor, -1, 0.0));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, secondColor, -1, 0.0));
        format.xmq(CreateColor(workbook, secondColor, -1, 0.0));
        format.xly(CreateColor(workbook, secondColor, -1, 0.0));
        format.xmi(CreateColor(workbook, secondColor, -1, 0.0));
        format.xmc(CreateColor(workbook, secondColor, -1, 0.0));
    }

    /// <summary>
    /// Matching goes through the RGB branch of IsColorMatch, so the strings must equal "FF" plus
    /// the akpo text of the stored colour exactly.
    /// </summary>
    private static bool IsTwoColorPattern(CellRangeFormat format, string mainColor, string secondColor)
    {
        return IsColorMatch(format.xmt(), mainColor, -1, 0.0) && IsColorMatch(format.xmo(), secondColor, -1, 0.0) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), secondColor, -1, 0.0) && IsColorMatch(format.xml(), secondColor, -1, 0.0) && IsColorMatch(format.xmp(), secondColor, -1, 0.0) && IsColorMatch(format.xms(), secondColor, -1, 0.0) && IsColorMatch(format.xmh(), secondColor, -1, 0.0);
    }

    /// <summary>
    /// Seven independent RGB strings are written in the order xmu, xmg, xmk, xmq, xly, xmi, xmc.
    /// The xmo slot is fixed at index -1.
    /// </summary>
    private static void ApplyCustomColorPattern(CellRangeFormat format, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, color1, -1, 0.0));
        format.xmg(CreateColor(workbook, color2, -1, 0.0));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, color3, -1, 0.0));
        format.xmq(CreateColor(workbook, color4, -1, 0.0));
        format.xly(CreateColor(workbook, color5, -1, 0.0));
        format.xmi(CreateColor(workbook, color6, -1, 0.0));
        format.xmc(CreateColor(workbook, color7, -1, 0.0));
    }

    private static bool IsCustomColorPattern(CellRangeFormat format, string color1, string color2, string color3, string color4, string color5, string color6, string color7)
    {
        // The parameter order follows ApplyCustomColorPattern, but each colour is checked through
        // its paired read member. For example, color5, written through xly, is read back through
        // xmo.
        return IsColorMatch(format.xmt(), color1, -1, 0.0) && IsColorMatch(format.xmo(), color5, -1, 0.0) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), color2, -1, 0.0) && IsColorMatch(format.xml(), color7, -1, 0.0) && IsColorMatch(format.xmp(), color4, -1, 0.0) && IsColorMatch(format.xms(), color3, -1, 0.0) && IsColorMatch(format.xmh(), color6, -1, 0.0);
    }

    /// <summary>
    /// The main index goes to xmu, and indices 9, 8, 4, 5, 6 and 7 go to the remaining coloured
    /// slots in write order. All tints are 0.0.
    /// </summary>
    private static void ApplyMultiColorPattern(CellRangeFormat format, int mainColor)
    {
        Workbook2 workbook = format.xly().riw().jva();
        format.xmu(CreateColor(workbook, null, mainColor, 0.0));
        format.xmg(CreateColor(workbook, null, 9, 0.0));
        format.xmo(CreateColor(workbook, null, -1, 0.0));
        format.xmk(CreateColor(workbook, null, 8, 0.0));
        format.xmq(CreateColor(workbook, null, 4, 0.0));
        format.xly(CreateColor(workbook, null, 5, 0.0));
        format.xmi(CreateColor(workbook, null, 6, 0.0));
        format.xmc(CreateColor(workbook, null, 7, 0.0));
    }

    private static bool IsMultiColorPattern(CellRangeFormat format, int mainColor)
    {
        // Expects the fixed indices through the paired reads: 5 through xmo, 9 through xmi, 7
        // through xml, 4 through xmp, 8 through xms and 6 through xmh.
        return IsColorMatch(format.xmt(), null, mainColor, 0.0) && IsColorMatch(format.xmo(), null, 5, 0.0) && IsColorMatch(format.xmu(), null, -1, 0.0) && IsColorMatch(format.xmi(), null, 9, 0.0) && IsColorMatch(format.xml(), null, 7, 0.0) && IsColorMatch(format.xmp(), null, 4, 0.0) && IsColorMatch(format.xms(), null, 8, 0.0) && IsColorMatch(format.xmh(), null, 6, 0.0);
    }
}
