/*
 * Converts between a cell format's colors and a fixed set of predefined border kinds.
 * ResolveBorderKind reads eight colors from the format and tests them against pattern families in
 * a fixed order, returning the first kind whose checks all pass. ApplyBorderKind goes the other
 * way and writes the eight colors that make up a kind. Each family is a pair of an Is method and
 * an Apply method that share the same theme indexes and tint values. CreateColor builds the colors
 * that are written and ColorMatches compares the colors that are read.
 */
using System;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no state: every member is static and works only on the CellFormat it is given, so calls
/// can come in any order.
/// </summary>
internal class BorderStyleBuilder
{
    /// <summary>
    /// Returns the first kind whose pattern matches, or BorderKind.Custom when none does. Order
    /// matters because the checks stop at the first success. Example: a format whose first color is
    /// theme 6 at tint -0.49998, second is theme 7 at tint 0, and whose other colors fit the dark
    /// pattern fails the (4,5) and (5,6) tests and returns Style3.
    /// </summary>
    internal static BorderKind ResolveBorderKind(CellFormat format)
    {
        // The first six families each take a (primary, secondary) pair in which secondary is
        // primary plus one, with 9 wrapping back to 4, so the pairs run (4,5), (5,6), (6,7),
        // (7,8), (8,9), (9,4).
        if (IsDarkPattern(format, 4, 5))
        {
            return BorderKind.Style1;
        }
        if (IsDarkPattern(format, 5, 6))
        {
            return BorderKind.Style2;
        }
        if (IsDarkPattern(format, 6, 7))
        {
            return BorderKind.Style3;
        }
        if (IsDarkPattern(format, 7, 8))
        {
            return BorderKind.Style4;
        }
        if (IsDarkPattern(format, 8, 9))
        {
            return BorderKind.Style5;
        }
        if (IsDarkPattern(format, 9, 4))
        {
            return BorderKind.Style6;
        }
        // Same six theme pairs as the dark family, but tested against the shaded tints.
        if (IsShadedPattern(format, 4, 5))
        {
            return BorderKind.Style7;
        }
        if (IsShadedPattern(format, 5, 6))
        {
            return BorderKind.Style8;
        }
        if (IsShadedPattern(format, 6, 7))
        {
            return BorderKind.Style9;
        }
        if (IsShadedPattern(format, 7, 8))
        {
            return BorderKind.Style10;
        }
        if (IsShadedPattern(format, 8, 9))
        {
            return BorderKind.Style11;
        }
        if (IsShadedPattern(format, 9, 4))
        {
            return BorderKind.Style12;
        }
        // Plain pattern: the same theme pairs, with an untinted first color.
        if (IsPlainPattern(format, 4, 5))
        {
            return BorderKind.Style13;
        }
        if (IsPlainPattern(format, 5, 6))
        {
            return BorderKind.Style14;
        }
        if (IsPlainPattern(format, 6, 7))
        {
            return BorderKind.Style15;
        }
        if (IsPlainPattern(format, 7, 8))
        {
            return BorderKind.Style16;
        }
        if (IsPlainPattern(format, 8, 9))
        {
            return BorderKind.Style17;
        }
        if (IsPlainPattern(format, 9, 4))
        {
            return BorderKind.Style18;
        }
        // In the light family the second argument is theme 0 for every kind, and only the primary
        // index changes from 4 to 9.
        if (IsLightPattern(format, 4, 0))
        {
            return BorderKind.Style19;
        }
        if (IsLightPattern(format, 5, 0))
        {
            return BorderKind.Style20;
        }
        if (IsLightPattern(format, 6, 0))
        {
            return BorderKind.Style21;
        }
        if (IsLightPattern(format, 7, 0))
        {
            return BorderKind.Style22;
        }
        if (IsLightPattern(format, 8, 0))
        {
            return BorderKind.Style23;
        }
        if (IsLightPattern(format, 9, 0))
        {
            return BorderKind.Style24;
        }
        // The background and text patterns take no arguments, because their theme indexes and
        // tints are fixed inside the helpers.
        if (IsBackgroundPattern(format))
        {
            return BorderKind.Style25;
        }
        if (IsTextPattern(format))
        {
            return BorderKind.Style26;
        }
        // The two-color and custom families compare RGB strings instead of theme indexes. A format
        // reaches these checks only after every themed family above has failed.
        if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style27;
        }
        if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style28;
        }
        if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style29;
        }
        if (IsTwoColorPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style30;
        }
        // Custom patterns need seven given colors to match, and the eighth color is compared
        // against a fixed string inside the helper.
        if (IsCustomPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style31;
        }
        if (IsCustomPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style32;
        }
        if (IsCustomPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style33;
        }
        if (IsCustomPattern(format, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
        {
            return BorderKind.Style34;
        }
        // Accent checks come last: theme 3 gives Style35 and theme 1 gives Style36.
        if (IsAccentPattern(format, 3))
        {
            return BorderKind.Style35;
        }
        if (IsAccentPattern(format, 1))
        {
            return BorderKind.Style36;
        }
        // The fallback when no pattern fits. Callers get a kind for any format, and the colors of
        // the format are not changed.
        return BorderKind.Custom;
    }

    /// <summary>
    /// Writes the colors of the given kind into format and replaces whatever colors it had. The
    /// arguments for each case repeat the theme indexes used in ResolveBorderKind, so that
    /// resolving a freshly applied themed kind can find the same family again.
    /// </summary>
    internal static void ApplyBorderKind(CellFormat format, BorderKind kind)
    {
        // There is no default branch, so BorderKind.Custom and any value not listed leave format
        // unchanged.
        switch (kind)
        {
            case BorderKind.Style1:
                // Theme pair (4,5) for the first dark kind, matching the first check in
                // ResolveBorderKind.
                ApplyDarkPattern(format, 4, 5);
                break;
            case BorderKind.Style2:
                ApplyDarkPattern(format, 5, 6);
                break;
            case BorderKind.Style3:
                ApplyDarkPattern(format, 6, 7);
                break;
            case BorderKind.Style4:
                ApplyDarkPattern(format, 7, 8);
                break;
            case BorderKind.Style5:
                ApplyDarkPattern(format, 8, 9);
                break;
            case BorderKind.Style6:
                ApplyDarkPattern(format, 9, 4);
                break;
            case BorderKind.Style7:
                ApplyShadedPattern(format, 4, 5);
                break;
            case BorderKind.Style8:
                ApplyShadedPattern(format, 5, 6);
                break;
            case BorderKind.Style9:
                ApplyShadedPattern(format, 6, 7);
                break;
            case BorderKind.Style10:
                ApplyShadedPattern(format, 7, 8);
                break;
            case BorderKind.Style11:
                ApplyShadedPattern(format, 8, 9);
                break;
            case BorderKind.Style12:
                ApplyShadedPattern(format, 9, 4);
                break;
            case BorderKind.Style13:
                ApplyPlainPattern(format, 4, 5);
                break;
            case BorderKind.Style14:
                ApplyPlainPattern(format, 5, 6);
                break;
            case BorderKind.Style15:
                ApplyPlainPattern(format, 6, 7);
                break;
            case BorderKind.Style16:
                ApplyPlainPattern(format, 7, 8);
                break;
            case BorderKind.Style17:
                ApplyPlainPattern(format, 8, 9);
                break;
            case BorderKind.Style18:
                ApplyPlainPattern(format, 9, 4);
                break;
            case BorderKind.Style19:
                // Light kinds pass theme 0 as the second argument, as the light checks do.
                ApplyLightPattern(format, 4, 0);
                break;
            case BorderKind.Style20:
                ApplyLightPattern(format, 5, 0);
                break;
            case BorderKind.Style21:
                ApplyLightPattern(format, 6, 0);
                break;
            case BorderKind.Style22:
                ApplyLightPattern(format, 7, 0);
                break;
            case BorderKind.Style23:
                ApplyLightPattern(format, 8, 0);
                break;
            case BorderKind.Style24:
                ApplyLightPattern(format, 9, 0);
                break;
            case BorderKind.Style25:
                ApplyBackgroundPattern(format);
                break;
            case BorderKind.Style26:
                ApplyTextPattern(format);
                break;
            case BorderKind.Style27:
                // Two-color kinds pass RGB strings rather than theme indexes, so CreateColor
                // stores them as RGB colors.
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style28:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style29:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style30:
                ApplyTwoColorPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style31:
                ApplyCustomPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style32:
                ApplyCustomPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style33:
                ApplyCustomPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style34:
                ApplyCustomPattern(format, RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
                break;
            case BorderKind.Style35:
                // Accent kinds differ only in the first color's theme index. The other six theme
                // colors are fixed inside ApplyAccentPattern.
                ApplyAccentPattern(format, 3);
                break;
            case BorderKind.Style36:
                ApplyAccentPattern(format, 1);
                break;
        }
    }

    /// <summary>
    /// Builds a CellsColor from the style sheet. When html is null the color is a theme color at
    /// themeIndex; otherwise html is turned into an RGB value and themeIndex is ignored. Callers
    /// pass -1 in the RGB case.
    /// </summary>
    private static CellsColor CreateColor(StyleSheet2 sheet, string html, int themeIndex, double tint)
    {
        // A new setting is filled here and attached to the sheet's color object at the end.
        ColorSetting setting = new ColorSetting(false);
        // A null html is the signal for a theme color. There is no check for an empty string.
        if (html == null)
        {
            setting.gyc(ColorType.Theme, themeIndex);
        }
        else
        {
            // ValueFormatter.amed turns the html text into a System.Drawing.Color, which is stored
            // as its packed 32-bit ARGB value.
            Color color = ValueFormatter.amed(html);
            setting.gyc(ColorType.Rgb, color.ToArgb());
        }
        // A tint is set only when it is nonzero, so zero leaves the setting's default tint in
        // place. ColorMatches later reads that default back through gyi and compares it with 0.
        if (tint != 0d)
        {
            setting.gyd(tint);
        }
        // The color object comes from the sheet through aenr, and the setting is assigned to it
        // afterwards, so the setting must be complete before this step.
        CellsColor result = sheet.aenr();
        result.bbvn = setting;
        return result;
    }

    /// <summary>
    /// Returns true when color has the given theme index, or the given html text, and a tint within
    /// 0.0001 of tint. Theme colors are compared by index only, and RGB colors by text only.
    /// </summary>
    private static bool ColorMatches(CellsColor color, string html, int themeIndex, double tint)
    {
        // The type reported by gyc decides which of the two comparisons runs.
        ColorSetting setting = color.bbvn;
        // Every type other than Theme takes the text path, including RGB.
        if (setting.gyc() != ColorType.Theme)
        {
            // Builds the text form of the color by adding a fixed prefix to the result of
            // ValueFormatter.amcy, then compares it with html.
            string text = RecordTableEnumerator.b("", 12) + ValueFormatter.amcy(color.Color);
            // Uses string.Equals, so the comparison is exact and case-sensitive, and a null html
            // makes every non-theme color fail.
            if (!text.Equals(html))
            {
                return false;
            }
            // Tints are compared with a tolerance instead of ==, so small floating-point
            // differences still count as a match. For example, -0.49998474 against a stored
            // -0.49998 differs by about 0.0000047 and still matches.
            return Math.Abs(tint - setting.gyi()) < 0.0001;
        }
        // A theme color with a different index fails at once, before the tint is looked at.
        if (setting.gyf() != themeIndex)
        {
            return false;
        }
        return Math.Abs(tint - setting.gyi()) < 0.0001;
    }

    /// <summary>
    /// Dark pattern: the first and fourth colors are primary at tint -0.49998, the second is
    /// secondary untinted, the fifth and sixth are primary at tint +0.39998, the seventh and eighth
    /// are primary untinted, and the third is a fixed RGB string.
    /// </summary>
    private static void ApplyDarkPattern(CellFormat format, int primary, int secondary)
    {
        // The sheet has to be fetched before any color is built, because CreateColor takes its
        // color objects from it.
        StyleSheet2 sheet = format.yyg().svb().lfz();
        // In the OOXML tint convention a negative tint darkens the theme color and a positive tint
        // lightens it.
        format.yzc(CreateColor(sheet, null, primary, -0.499984740745262));
        format.yyo(CreateColor(sheet, null, secondary, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 6), -1, 0d));
        format.yys(CreateColor(sheet, null, primary, -0.499984740745262));
        format.yyy(CreateColor(sheet, null, primary, 0.3999755851924192));
        format.yyg(CreateColor(sheet, null, primary, 0.3999755851924192));
        format.yyq(CreateColor(sheet, null, primary, 0d));
        format.yyk(CreateColor(sheet, null, primary, 0d));
    }

    /// <summary>
    /// Checks the eight colors against the dark-pattern values. The &amp;&amp; chain stops at the
    /// first color that does not match.
    /// </summary>
    private static bool IsDarkPattern(CellFormat format, int primary, int secondary)
    {
        // The first comparison checks primary at the darkest tint, so most other formats fail on
        // this first test.
        return ColorMatches(format.yzb(), null, primary, -0.499984740745262)
            && ColorMatches(format.yyq(), null, secondary, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 2), -1, 0d)
            && ColorMatches(format.yza(), null, primary, -0.499984740745262)
            && ColorMatches(format.yyx(), null, primary, 0.3999755851924192)
            && ColorMatches(format.yyw(), null, primary, 0.3999755851924192)
            && ColorMatches(format.yyp(), null, primary, 0d)
            && ColorMatches(format.yyt(), null, primary, 0d);
    }

    /// <summary>
    /// Shaded pattern: the first color is primary at tint -0.24998, the second is secondary
    /// untinted, and the last five are secondary at tint -0.24998.
    /// </summary>
    private static void ApplyShadedPattern(CellFormat format, int primary, int secondary)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyo(CreateColor(sheet, null, secondary, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 7), -1, 0d));
        // From this color on the shaded pattern follows the secondary theme index, while the plain
        // pattern stays on primary.
        format.yys(CreateColor(sheet, null, secondary, -0.249977111117893));
        format.yyy(CreateColor(sheet, null, secondary, -0.249977111117893));
        format.yyg(CreateColor(sheet, null, secondary, -0.249977111117893));
        format.yyq(CreateColor(sheet, null, secondary, -0.249977111117893));
        format.yyk(CreateColor(sheet, null, secondary, -0.249977111117893));
    }

    /// <summary>
    /// Checks the eight colors against the shaded-pattern values, and all eight must match.
    /// </summary>
    private static bool IsShadedPattern(CellFormat format, int primary, int secondary)
    {
        return ColorMatches(format.yzb(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyq(), null, secondary, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 14), -1, 0d)
            && ColorMatches(format.yza(), null, secondary, -0.249977111117893)
            && ColorMatches(format.yyx(), null, secondary, -0.249977111117893)
            && ColorMatches(format.yyw(), null, secondary, -0.249977111117893)
            && ColorMatches(format.yyp(), null, secondary, -0.249977111117893)
            && ColorMatches(format.yyt(), null, secondary, -0.249977111117893);
    }

    /// <summary>
    /// Plain pattern: the first color is primary untinted, the second is secondary untinted, and
    /// the last five are primary at tint -0.24998.
    /// </summary>
    private static void ApplyPlainPattern(CellFormat format, int primary, int secondary)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, primary, 0d));
        format.yyo(CreateColor(sheet, null, secondary, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 14), -1, 0d));
        format.yys(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyy(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyg(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyq(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyk(CreateColor(sheet, null, primary, -0.249977111117893));
    }

    /// <summary>
    /// Checks the eight colors against the plain-pattern values, and all eight must match.
    /// </summary>
    private static bool IsPlainPattern(CellFormat format, int primary, int secondary)
    {
        return ColorMatches(format.yzb(), null, primary, 0d)
            && ColorMatches(format.yyq(), null, secondary, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 5), -1, 0d)
            && ColorMatches(format.yza(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyx(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyw(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyp(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyt(), null, primary, -0.249977111117893);
    }

    /// <summary>
    /// Light pattern: the first color is primary at tint +0.39998, the second is secondary at tint
    /// -0.49998, the fourth is primary at +0.79998, the fifth and sixth are primary at -0.24998,
    /// and the seventh and eighth are primary at -0.49998.
    /// </summary>
    private static void ApplyLightPattern(CellFormat format, int primary, int secondary)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, primary, 0.3999755851924192));
        // Only this color uses the secondary index, which ResolveBorderKind sets to theme 0 for
        // every light kind.
        format.yyo(CreateColor(sheet, null, secondary, -0.499984740745262));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 11), -1, 0d));
        format.yys(CreateColor(sheet, null, primary, 0.7999816888943144));
        format.yyy(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyg(CreateColor(sheet, null, primary, -0.249977111117893));
        format.yyq(CreateColor(sheet, null, primary, -0.499984740745262));
        format.yyk(CreateColor(sheet, null, primary, -0.499984740745262));
    }

    /// <summary>
    /// Checks the eight colors against the light-pattern values, and all eight must match.
    /// </summary>
    private static bool IsLightPattern(CellFormat format, int primary, int secondary)
    {
        return ColorMatches(format.yzb(), null, primary, 0.3999755851924192)
            && ColorMatches(format.yyq(), null, secondary, -0.499984740745262)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 1), -1, 0d)
            && ColorMatches(format.yza(), null, primary, 0.7999816888943144)
            && ColorMatches(format.yyx(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyw(), null, primary, -0.249977111117893)
            && ColorMatches(format.yyp(), null, primary, -0.499984740745262)
            && ColorMatches(format.yyt(), null, primary, -0.499984740745262);
    }

    /// <summary>
    /// Background pattern: every themed color uses theme 1. The first is at tint +0.49998 and the
    /// rest at +0.24998.
    /// </summary>
    private static void ApplyBackgroundPattern(CellFormat format)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, 1, 0.499984740745262));
        format.yyo(CreateColor(sheet, null, 1, 0.249977111117893));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 15), -1, 0d));
        format.yys(CreateColor(sheet, null, 1, 0.249977111117893));
        format.yyy(CreateColor(sheet, null, 1, 0.249977111117893));
        format.yyg(CreateColor(sheet, null, 1, 0.249977111117893));
        format.yyq(CreateColor(sheet, null, 1, 0.249977111117893));
        format.yyk(CreateColor(sheet, null, 1, 0.249977111117893));
    }

    /// <summary>
    /// Checks the eight colors against the background-pattern values, with the theme index fixed at
    /// 1.
    /// </summary>
    private static bool IsBackgroundPattern(CellFormat format)
    {
        return ColorMatches(format.yzb(), null, 1, 0.499984740745262)
            && ColorMatches(format.yyq(), null, 1, 0.249977111117893)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 7), -1, 0d)
            && ColorMatches(format.yza(), null, 1, 0.249977111117893)
            && ColorMatches(format.yyx(), null, 1, 0.249977111117893)
            && ColorMatches(format.yyw(), null, 1, 0.249977111117893)
            && ColorMatches(format.yyp(), null, 1, 0.249977111117893)
            && ColorMatches(format.yyt(), null, 1, 0.249977111117893);
    }

    /// <summary>
    /// Text pattern: the first color is theme 1 at tint +0.34999, and the other themed colors are
    /// theme 0 at tint -0.24998.
    /// </summary>
    private static void ApplyTextPattern(CellFormat format)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, 1, 0.3499862666707358));
        // From this color on the pattern switches to theme 0, which sets it apart from the
        // background pattern.
        format.yyo(CreateColor(sheet, null, 0, -0.249977111117893));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 2), -1, 0d));
        format.yys(CreateColor(sheet, null, 0, -0.249977111117893));
        format.yyy(CreateColor(sheet, null, 0, -0.249977111117893));
        format.yyg(CreateColor(sheet, null, 0, -0.249977111117893));
        format.yyq(CreateColor(sheet, null, 0, -0.249977111117893));
        format.yyk(CreateColor(sheet, null, 0, -0.249977111117893));
    }

    /// <summary>
    /// Checks the eight colors against the text-pattern values, and all eight must match.
    /// </summary>
    private static bool IsTextPattern(CellFormat format)
    {
        return ColorMatches(format.yzb(), null, 1, 0.3499862666707358)
            && ColorMatches(format.yyq(), null, 0, -0.249977111117893)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 0), -1, 0d)
            && ColorMatches(format.yza(), null, 0, -0.249977111117893)
            && ColorMatches(format.yyx(), null, 0, -0.249977111117893)
            && ColorMatches(format.yyw(), null, 0, -0.249977111117893)
            && ColorMatches(format.yyp(), null, 0, -0.249977111117893)
            && ColorMatches(format.yyt(), null, 0, -0.249977111117893);
    }

    /// <summary>
    /// Two-color pattern: the first color is main, the third is a fixed string, and every other
    /// color is other. All of them are RGB with no tint.
    /// </summary>
    private static void ApplyTwoColorPattern(CellFormat format, string main, string other)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, main, -1, 0d));
        format.yyo(CreateColor(sheet, other, -1, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 4), -1, 0d));
        format.yys(CreateColor(sheet, other, -1, 0d));
        format.yyy(CreateColor(sheet, other, -1, 0d));
        format.yyg(CreateColor(sheet, other, -1, 0d));
        format.yyq(CreateColor(sheet, other, -1, 0d));
        format.yyk(CreateColor(sheet, other, -1, 0d));
    }

    /// <summary>
    /// Checks the eight colors against main and other. Because html is not null, a theme color at
    /// this point is compared by index against -1 instead of by text.
    /// </summary>
    private static bool IsTwoColorPattern(CellFormat format, string main, string other)
    {
        return ColorMatches(format.yzb(), main, -1, 0d)
            && ColorMatches(format.yyq(), other, -1, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 4), -1, 0d)
            && ColorMatches(format.yza(), other, -1, 0d)
            && ColorMatches(format.yyx(), other, -1, 0d)
            && ColorMatches(format.yyw(), other, -1, 0d)
            && ColorMatches(format.yyp(), other, -1, 0d)
            && ColorMatches(format.yyt(), other, -1, 0d);
    }

    /// <summary>
    /// Custom pattern: seven given RGB strings fill seven colors in order, and the third color is a
    /// fixed string.
    /// </summary>
    private static void ApplyCustomPattern(CellFormat format, string first, string second, string third, string fourth, string fifth, string sixth, string seventh)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, first, -1, 0d));
        format.yyo(CreateColor(sheet, second, -1, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 1), -1, 0d));
        format.yys(CreateColor(sheet, third, -1, 0d));
        format.yyy(CreateColor(sheet, fourth, -1, 0d));
        format.yyg(CreateColor(sheet, fifth, -1, 0d));
        format.yyq(CreateColor(sheet, sixth, -1, 0d));
        format.yyk(CreateColor(sheet, seventh, -1, 0d));
    }

    /// <summary>
    /// Checks seven colors against the given strings and the third against a fixed string, all with
    /// no tint.
    /// </summary>
    private static bool IsCustomPattern(CellFormat format, string first, string second, string third, string fourth, string fifth, string sixth, string seventh)
    {
        return ColorMatches(format.yzb(), first, -1, 0d)
            && ColorMatches(format.yyq(), second, -1, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 15), -1, 0d)
            && ColorMatches(format.yza(), third, -1, 0d)
            && ColorMatches(format.yyx(), fourth, -1, 0d)
            && ColorMatches(format.yyw(), fifth, -1, 0d)
            && ColorMatches(format.yyp(), sixth, -1, 0d)
            && ColorMatches(format.yyt(), seventh, -1, 0d);
    }

    /// <summary>
    /// Accent pattern: the first color is primary, and the remaining themed colors are fixed theme
    /// indexes 9, 8, 4, 5, 6 and 7, all untinted.
    /// </summary>
    private static void ApplyAccentPattern(CellFormat format, int primary)
    {
        StyleSheet2 sheet = format.yyg().svb().lfz();
        format.yzc(CreateColor(sheet, null, primary, 0d));
        // These fixed indexes are the same for both accent kinds, so only primary tells them
        // apart.
        format.yyo(CreateColor(sheet, null, 9, 0d));
        format.yyw(CreateColor(sheet, RecordTableEnumerator.b("", 2), -1, 0d));
        format.yys(CreateColor(sheet, null, 8, 0d));
        format.yyy(CreateColor(sheet, null, 4, 0d));
        format.yyg(CreateColor(sheet, null, 5, 0d));
        format.yyq(CreateColor(sheet, null, 6, 0d));
        format.yyk(CreateColor(sheet, null, 7, 0d));
    }

    /// <summary>
    /// Checks the eight colors against the accent-pattern values, and all eight must match.
    /// </summary>
    private static bool IsAccentPattern(CellFormat format, int primary)
    {
        return ColorMatches(format.yzb(), null, primary, 0d)
            && ColorMatches(format.yyq(), null, 9, 0d)
            && ColorMatches(format.yzc(), RecordTableEnumerator.b("", 5), -1, 0d)
            && ColorMatches(format.yza(), null, 8, 0d)
            && ColorMatches(format.yyx(), null, 4, 0d)
            && ColorMatches(format.yyw(), null, 5, 0d)
            && ColorMatches(format.yyp(), null, 6, 0d)
            && ColorMatches(format.yyt(), null, 7, 0d);
    }
}
