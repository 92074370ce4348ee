/*
 * Converts between a BorderedRange's eight color slots and a fixed set of BorderPreset values.
 * ClassifyBorderPreset tries the Is* predicates in a fixed order and returns the first preset
 * whose expected colors all match, or BorderPreset.Custom when none does. ApplyBorderPreset sends
 * each preset to the Apply* writer with the same integer arguments that ClassifyBorderPreset gives
 * the matching Is* predicate. Every Apply* method gets an EvaluationContext from the range, builds
 * colors with CreateColor and writes them to eight setters. Every Is* method compares eight
 * getters with ColorMatches. A color is either theme-based (null text plus a theme index) or RGB
 * text (theme index -1), with an optional tint.
 */
using System;

internal partial class BorderStyler
{
    /// <summary>
    /// Returns the first preset whose predicate accepts the range, so the order of the checks
    /// decides the result. Each predicate joins eight ColorMatches calls with &amp;&amp;, so it
    /// stops at the first slot that differs. Example: a range whose first checked slot is theme 6
    /// with tint -0.499984740745262 and whose second is theme 7 fails IsDarkPreset(4, 5) and
    /// IsDarkPreset(5, 6) on their first comparison, then passes IsDarkPreset(6, 7) and yields
    /// Style3 if its other six slots also match. A preset added here needs a matching case in
    /// ApplyBorderPreset.
    /// </summary>
    internal static BorderPreset ClassifyBorderPreset(BorderedRange range)
    {
        int key = 19;

        // The six dark, medium and accent groups each step the first theme index from 4 to 9 and
        // pair it with the next index.
        if (IsDarkPreset(range, 4, 5))
            return BorderPreset.Style1;
        if (IsDarkPreset(range, 5, 6))
            return BorderPreset.Style2;
        if (IsDarkPreset(range, 6, 7))
            return BorderPreset.Style3;
        if (IsDarkPreset(range, 7, 8))
            return BorderPreset.Style4;
        if (IsDarkPreset(range, 8, 9))
            return BorderPreset.Style5;
        // The last pair of each group wraps around: index 9 is paired with 4, not with 10.
        if (IsDarkPreset(range, 9, 4))
            return BorderPreset.Style6;
        if (IsMediumPreset(range, 4, 5))
            return BorderPreset.Style7;
        if (IsMediumPreset(range, 5, 6))
            return BorderPreset.Style8;
        if (IsMediumPreset(range, 6, 7))
            return BorderPreset.Style9;
        if (IsMediumPreset(range, 7, 8))
            return BorderPreset.Style10;
        if (IsMediumPreset(range, 8, 9))
            return BorderPreset.Style11;
        if (IsMediumPreset(range, 9, 4))
            return BorderPreset.Style12;
        if (IsAccentPreset(range, 4, 5))
            return BorderPreset.Style13;
        if (IsAccentPreset(range, 5, 6))
            return BorderPreset.Style14;
        if (IsAccentPreset(range, 6, 7))
            return BorderPreset.Style15;
        if (IsAccentPreset(range, 7, 8))
            return BorderPreset.Style16;
        if (IsAccentPreset(range, 8, 9))
            return BorderPreset.Style17;
        if (IsAccentPreset(range, 9, 4))
            return BorderPreset.Style18;
        // The light group passes 0 as the second theme index for all six entries, so only the
        // first index varies from 4 to 9.
        if (IsLightPreset(range, 4, 0))
            return BorderPreset.Style19;
        if (IsLightPreset(range, 5, 0))
            return BorderPreset.Style20;
        if (IsLightPreset(range, 6, 0))
            return BorderPreset.Style21;
        if (IsLightPreset(range, 7, 0))
            return BorderPreset.Style22;
        if (IsLightPreset(range, 8, 0))
            return BorderPreset.Style23;
        if (IsLightPreset(range, 9, 0))
            return BorderPreset.Style24;
        // Both text presets take no index; their theme indices 1 and 0 are fixed inside the
        // predicates.
        if (IsTextLightPreset(range))
            return BorderPreset.Style25;
        if (IsTextDarkPreset(range))
            return BorderPreset.Style26;
        // The four two-color presets and the four custom-color presets compare against RGB strings
        // produced by b with the local key, not against theme indices.
        if (IsTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style27;
        if (IsTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style28;
        if (IsTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style29;
        if (IsTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style30;
        if (IsCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style31;
        if (IsCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style32;
        if (IsCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style33;
        if (IsCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
            return BorderPreset.Style34;
        // The multi-accent presets differ only in the index of the first slot: 3 for Style35 and 1
        // for Style36.
        if (IsMultiAccentPreset(range, 3))
            return BorderPreset.Style35;
        if (IsMultiAccentPreset(range, 1))
            return BorderPreset.Style36;
        // Reached when no predicate accepts the range, including ranges with colors from no preset
        // at all.
        return BorderPreset.Custom;
    }

    /// <summary>
    /// Writes the colors of one preset into the range by choosing the matching Apply* method. The
    /// integer arguments for Style1 to Style26, Style35 and Style36 are the same ones
    /// ClassifyBorderPreset passes to the matching Is* predicate.
    /// </summary>
    internal static void ApplyBorderPreset(BorderedRange range, BorderPreset preset)
    {
        int key = 12;

        // There is no default case, so BorderPreset.Custom and any value without a case return
        // without touching the range.
        switch (preset)
        {
            case BorderPreset.Style1:
                ApplyDarkPreset(range, 4, 5);
                return;
            case BorderPreset.Style2:
                ApplyDarkPreset(range, 5, 6);
                return;
            case BorderPreset.Style3:
                ApplyDarkPreset(range, 6, 7);
                return;
            case BorderPreset.Style4:
                ApplyDarkPreset(range, 7, 8);
                return;
            case BorderPreset.Style5:
                ApplyDarkPreset(range, 8, 9);
                return;
            case BorderPreset.Style6:
                ApplyDarkPreset(range, 9, 4);
                return;
            case BorderPreset.Style7:
                ApplyMediumPreset(range, 4, 5);
                return;
            case BorderPreset.Style8:
                ApplyMediumPreset(range, 5, 6);
                return;
            case BorderPreset.Style9:
                ApplyMediumPreset(range, 6, 7);
                return;
            case BorderPreset.Style10:
                ApplyMediumPreset(range, 7, 8);
                return;
            case BorderPreset.Style11:
                ApplyMediumPreset(range, 8, 9);
                return;
            case BorderPreset.Style12:
                ApplyMediumPreset(range, 9, 4);
                return;
            case BorderPreset.Style13:
                ApplyAccentPreset(range, 4, 5);
                return;
            case BorderPreset.Style14:
                ApplyAccentPreset(range, 5, 6);
                return;
            case BorderPreset.Style15:
                ApplyAccentPreset(range, 6, 7);
                return;
            case BorderPreset.Style16:
                ApplyAccentPreset(range, 7, 8);
                return;
            case BorderPreset.Style17:
                ApplyAccentPreset(range, 8, 9);
                return;
            case BorderPreset.Style18:
                ApplyAccentPreset(range, 9, 4);
                return;
            // As in ClassifyBorderPreset, the light presets pass 0 as the second theme index and
            // vary only the first.
            case BorderPreset.Style19:
                ApplyLightPreset(range, 4, 0);
                return;
            case BorderPreset.Style20:
                ApplyLightPreset(range, 5, 0);
                return;
            case BorderPreset.Style21:
                ApplyLightPreset(range, 6, 0);
                return;
            case BorderPreset.Style22:
                ApplyLightPreset(range, 7, 0);
                return;
            case BorderPreset.Style23:
                ApplyLightPreset(range, 8, 0);
                return;
            case BorderPreset.Style24:
                ApplyLightPreset(range, 9, 0);
                return;
            case BorderPreset.Style25:
                ApplyTextLightPreset(range);
                return;
            case BorderPreset.Style26:
                ApplyTextDarkPreset(range);
                return;
            // The two-color and custom-color cases pass RGB strings from b with this method's key;
            // the theme index these writers pass is fixed at -1.
            case BorderPreset.Style27:
                ApplyTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style28:
                ApplyTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style29:
                ApplyTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style30:
                ApplyTwoColorPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style31:
                ApplyCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style32:
                ApplyCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style33:
                ApplyCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            case BorderPreset.Style34:
                ApplyCustomColorsPreset(range, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                return;
            // The multi-accent cases give only the first slot's theme index; the other six slots
            // use fixed indices inside ApplyMultiAccentPreset.
            case BorderPreset.Style35:
                ApplyMultiAccentPreset(range, 3);
                return;
            case BorderPreset.Style36:
                ApplyMultiAccentPreset(range, 1);
                return;
        }
    }

    /// <summary>
    /// Builds one CellsColor. A null rgbText selects a theme color from themeIndex, and any other
    /// text selects an RGB color, in which case themeIndex is not used. A nonzero tint is added
    /// afterwards. The callers in this class pass -1 as the index whenever they give RGB text.
    /// </summary>
    private static MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor CreateColor(EvaluationContext context, string rgbText, int themeIndex, double tint)
    {
        ColorBuilder builder = new ColorBuilder(false);
        // Null is the only signal for a theme color; an empty or malformed string still takes the
        // RGB path and is handed to amcw.
        if (rgbText == null)
        {
            builder.gxb(ColorAttribute.Theme, themeIndex);
        }
        else
        {
            // ToArgb packs the parsed System.Drawing.Color into one 32-bit ARGB int, which is what
            // the Rgb attribute stores.
            System.Drawing.Color color = CellReferenceUtil.amcw(rgbText);
            builder.gxb(ColorAttribute.Rgb, color.ToArgb());
        }

        // An exact 0.0 tint skips gxc, so untinted colors never call it; any other value, positive
        // or negative, is passed as given.
        if (tint != 0.0)
            builder.gxc(tint);

        // The CellsColor comes from the context, and the configured builder is then attached
        // through bbui, so the builder has to be complete before this point.
        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor result = context.aemk();
        result.bbui = builder;
        return result;
    }

    /// <summary>
    /// Tests whether an existing CellsColor equals the color that CreateColor would build from the
    /// same arguments. Theme colors are compared by index and tint. Other colors are compared by
    /// their text form and tint, and for them the theme index is ignored.
    /// </summary>
    private static bool ColorMatches(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color, string rgbText, int themeIndex, double tint)
    {
        int key = 18;

        ColorBuilder builder = color.bbui;
        // Any attribute other than Theme takes the text branch, so the rgbText that callers pass
        // must be in the same text form this branch produces.
        if (builder.gxb() != ColorAttribute.Theme)
        {
            // The text is a prefix from b joined to ambr's form of the color. string.Equals is
            // ordinal and case-sensitive, and a null rgbText never equals it, so a theme
            // expectation cannot match an RGB color.
            string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + CellReferenceUtil.ambr(color.Color);
            if (!text.Equals(rgbText))
                return false;
            // Tints are compared with an absolute tolerance of 0.0001 to absorb floating-point
            // drift. Example: an expected -0.499984740745262 against a stored -0.49998 differs by
            // about 0.0000047 and matches, while -0.4999 against -0.25 does not.
            return Math.Abs(tint - builder.gxh()) < 0.0001;
        }

        // For theme colors, the index must be exactly equal before the tint is checked with the
        // same tolerance as the RGB branch.
        if (builder.gxe() != themeIndex)
            return false;
        return Math.Abs(tint - builder.gxh()) < 0.0001;
    }

    /// <summary>
    /// Writes the dark preset. The first setter gets themeIndex with tint -0.499984740745262 and
    /// the second gets negativeThemeIndex untinted. The third gets the fixed RGB string. The
    /// remaining five use themeIndex with tints -0.499984740745262, 0.3999755851924192,
    /// 0.3999755851924192, 0.0 and 0.0.
    /// </summary>
    private static void ApplyDarkPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 14;

        // The context is read from the range before any setter runs, and the same context builds
        // all eight colors.
        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, themeIndex, -0.499984740745262));
        range.yxh(CreateColor(context, (string)null, negativeThemeIndex, 0.0));
        // The third slot is RGB text in every preset, so -1 is passed and CreateColor ignores the
        // index.
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, themeIndex, -0.499984740745262));
        range.yxr(CreateColor(context, (string)null, themeIndex, 0.3999755851924192));
        range.ywz(CreateColor(context, (string)null, themeIndex, 0.3999755851924192));
        range.yxj(CreateColor(context, (string)null, themeIndex, 0.0));
        range.yxd(CreateColor(context, (string)null, themeIndex, 0.0));
    }

    /// <summary>
    /// Checks the same tints and indices that ApplyDarkPreset writes, in the order of its eight
    /// getters. The third getter must match the RGB string from b under this method's key.
    /// </summary>
    private static bool IsDarkPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 17;

        return ColorMatches(range.yxu(), (string)null, themeIndex, -0.499984740745262)
            && ColorMatches(range.yxj(), (string)null, negativeThemeIndex, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, themeIndex, -0.499984740745262)
            && ColorMatches(range.yxq(), (string)null, themeIndex, 0.3999755851924192)
            && ColorMatches(range.yxp(), (string)null, themeIndex, 0.3999755851924192)
            && ColorMatches(range.yxi(), (string)null, themeIndex, 0.0)
            && ColorMatches(range.yxm(), (string)null, themeIndex, 0.0);
    }

    /// <summary>
    /// Writes the medium preset: themeIndex with tint -0.249977111117893 appears only in the first
    /// slot. The second slot is otherThemeIndex untinted, and the last five slots are
    /// otherThemeIndex with tint -0.249977111117893.
    /// </summary>
    private static void ApplyMediumPreset(BorderedRange range, int themeIndex, int otherThemeIndex)
    {
        int key = 4;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.yxh(CreateColor(context, (string)null, otherThemeIndex, 0.0));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, otherThemeIndex, -0.249977111117893));
        range.yxr(CreateColor(context, (string)null, otherThemeIndex, -0.249977111117893));
        range.ywz(CreateColor(context, (string)null, otherThemeIndex, -0.249977111117893));
        range.yxj(CreateColor(context, (string)null, otherThemeIndex, -0.249977111117893));
        range.yxd(CreateColor(context, (string)null, otherThemeIndex, -0.249977111117893));
    }

    /// <summary>
    /// Checks the medium layout. The first getter is the only one tied to themeIndex, so two ranges
    /// that differ only there map to different medium presets.
    /// </summary>
    private static bool IsMediumPreset(BorderedRange range, int themeIndex, int otherThemeIndex)
    {
        int key = 8;

        return ColorMatches(range.yxu(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxj(), (string)null, otherThemeIndex, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, otherThemeIndex, -0.249977111117893)
            && ColorMatches(range.yxq(), (string)null, otherThemeIndex, -0.249977111117893)
            && ColorMatches(range.yxp(), (string)null, otherThemeIndex, -0.249977111117893)
            && ColorMatches(range.yxi(), (string)null, otherThemeIndex, -0.249977111117893)
            && ColorMatches(range.yxm(), (string)null, otherThemeIndex, -0.249977111117893);
    }

    /// <summary>
    /// Writes the accent preset: themeIndex untinted first, negativeThemeIndex untinted second, the
    /// RGB string third, and themeIndex with tint -0.249977111117893 in the last five slots.
    /// </summary>
    private static void ApplyAccentPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 11;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, themeIndex, 0.0));
        range.yxh(CreateColor(context, (string)null, negativeThemeIndex, 0.0));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.yxr(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.ywz(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.yxj(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.yxd(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
    }

    /// <summary>
    /// Checks the accent layout. It differs from the dark check in the first slot's tint (0.0) and
    /// the shared tint of the last five.
    /// </summary>
    private static bool IsAccentPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 6;

        return ColorMatches(range.yxu(), (string)null, themeIndex, 0.0)
            && ColorMatches(range.yxj(), (string)null, negativeThemeIndex, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxq(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxp(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxi(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxm(), (string)null, themeIndex, -0.249977111117893);
    }

    /// <summary>
    /// Writes the light preset, the only preset with a tinted second slot: negativeThemeIndex with
    /// tint -0.499984740745262. ClassifyBorderPreset and ApplyBorderPreset always pass 0 for that
    /// index. The first slot uses themeIndex with 0.3999755851924192, and the fourth uses
    /// 0.7999816888943144.
    /// </summary>
    private static void ApplyLightPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 6;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, themeIndex, 0.3999755851924192));
        range.yxh(CreateColor(context, (string)null, negativeThemeIndex, -0.499984740745262));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, themeIndex, 0.7999816888943144));
        range.yxr(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.ywz(CreateColor(context, (string)null, themeIndex, -0.249977111117893));
        range.yxj(CreateColor(context, (string)null, themeIndex, -0.499984740745262));
        range.yxd(CreateColor(context, (string)null, themeIndex, -0.499984740745262));
    }

    /// <summary>
    /// Checks the light layout. The fifth and sixth getters expect tint -0.249977111117893 and the
    /// seventh and eighth expect -0.499984740745262, all on themeIndex.
    /// </summary>
    private static bool IsLightPreset(BorderedRange range, int themeIndex, int negativeThemeIndex)
    {
        int key = 0;

        return ColorMatches(range.yxu(), (string)null, themeIndex, 0.3999755851924192)
            && ColorMatches(range.yxj(), (string)null, negativeThemeIndex, -0.499984740745262)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, themeIndex, 0.7999816888943144)
            && ColorMatches(range.yxq(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxp(), (string)null, themeIndex, -0.249977111117893)
            && ColorMatches(range.yxi(), (string)null, themeIndex, -0.499984740745262)
            && ColorMatches(range.yxm(), (string)null, themeIndex, -0.499984740745262);
    }

    /// <summary>
    /// Writes the text-light preset using theme 1 in every theme slot. The first slot is tinted
    /// 0.499984740745262 and the other six theme slots 0.249977111117893.
    /// </summary>
    private static void ApplyTextLightPreset(BorderedRange range)
    {
        int key = 5;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, 1, 0.499984740745262));
        range.yxh(CreateColor(context, (string)null, 1, 0.249977111117893));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, 1, 0.249977111117893));
        range.yxr(CreateColor(context, (string)null, 1, 0.249977111117893));
        range.ywz(CreateColor(context, (string)null, 1, 0.249977111117893));
        range.yxj(CreateColor(context, (string)null, 1, 0.249977111117893));
        range.yxd(CreateColor(context, (string)null, 1, 0.249977111117893));
    }

    /// <summary>
    /// Checks the text-light layout. Only the first getter's tint separates it from a range where
    /// all seven theme slots share one tint.
    /// </summary>
    private static bool IsTextLightPreset(BorderedRange range)
    {
        int key = 0;

        return ColorMatches(range.yxu(), (string)null, 1, 0.499984740745262)
            && ColorMatches(range.yxj(), (string)null, 1, 0.249977111117893)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, 1, 0.249977111117893)
            && ColorMatches(range.yxq(), (string)null, 1, 0.249977111117893)
            && ColorMatches(range.yxp(), (string)null, 1, 0.249977111117893)
            && ColorMatches(range.yxi(), (string)null, 1, 0.249977111117893)
            && ColorMatches(range.yxm(), (string)null, 1, 0.249977111117893);
    }

    /// <summary>
    /// Writes the text-dark preset: theme 1 with tint 0.3499862666707358 in the first slot, and
    /// theme 0 with tint -0.249977111117893 in all six remaining theme slots.
    /// </summary>
    private static void ApplyTextDarkPreset(BorderedRange range)
    {
        int key = 1;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, 1, 0.3499862666707358));
        range.yxh(CreateColor(context, (string)null, 0, -0.249977111117893));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, 0, -0.249977111117893));
        range.yxr(CreateColor(context, (string)null, 0, -0.249977111117893));
        range.ywz(CreateColor(context, (string)null, 0, -0.249977111117893));
        range.yxj(CreateColor(context, (string)null, 0, -0.249977111117893));
        range.yxd(CreateColor(context, (string)null, 0, -0.249977111117893));
    }

    /// <summary>
    /// Checks the text-dark layout. ClassifyBorderPreset tries it only after the text-light check
    /// has failed.
    /// </summary>
    private static bool IsTextDarkPreset(BorderedRange range)
    {
        int key = 8;

        return ColorMatches(range.yxu(), (string)null, 1, 0.3499862666707358)
            && ColorMatches(range.yxj(), (string)null, 0, -0.249977111117893)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, 0, -0.249977111117893)
            && ColorMatches(range.yxq(), (string)null, 0, -0.249977111117893)
            && ColorMatches(range.yxp(), (string)null, 0, -0.249977111117893)
            && ColorMatches(range.yxi(), (string)null, 0, -0.249977111117893)
            && ColorMatches(range.yxm(), (string)null, 0, -0.249977111117893);
    }

    /// <summary>
    /// Writes a preset made of RGB text only: seriesColor in the first slot, the fixed string in
    /// the third, and otherColor in the other six. Every slot is untinted with index -1.
    /// </summary>
    private static void ApplyTwoColorPreset(BorderedRange range, string seriesColor, string otherColor)
    {
        int key = 6;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, seriesColor, -1, 0.0));
        range.yxh(CreateColor(context, otherColor, -1, 0.0));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, otherColor, -1, 0.0));
        range.yxr(CreateColor(context, otherColor, -1, 0.0));
        range.ywz(CreateColor(context, otherColor, -1, 0.0));
        range.yxj(CreateColor(context, otherColor, -1, 0.0));
        range.yxd(CreateColor(context, otherColor, -1, 0.0));
    }

    /// <summary>
    /// Checks the two-color layout. A null seriesColor or otherColor never matches, because the
    /// text branch of ColorMatches compares with string.Equals.
    /// </summary>
    private static bool IsTwoColorPreset(BorderedRange range, string seriesColor, string otherColor)
    {
        int key = 0;

        return ColorMatches(range.yxu(), seriesColor, -1, 0.0)
            && ColorMatches(range.yxj(), otherColor, -1, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), otherColor, -1, 0.0)
            && ColorMatches(range.yxq(), otherColor, -1, 0.0)
            && ColorMatches(range.yxp(), otherColor, -1, 0.0)
            && ColorMatches(range.yxi(), otherColor, -1, 0.0)
            && ColorMatches(range.yxm(), otherColor, -1, 0.0);
    }

    /// <summary>
    /// Writes seven caller-supplied RGB colors, one per slot, plus the fixed string in the third
    /// slot. It is the most general RGB writer; the two-color writer is the case where the last six
    /// arguments are equal.
    /// </summary>
    private static void ApplyCustomColorsPreset(BorderedRange range, string seriesColor, string negativeColor, string markersColor, string firstMarkerColor, string lastMarkerColor, string highMarkerColor, string lowMarkerColor)
    {
        int key = 7;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, seriesColor, -1, 0.0));
        range.yxh(CreateColor(context, negativeColor, -1, 0.0));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, markersColor, -1, 0.0));
        range.yxr(CreateColor(context, firstMarkerColor, -1, 0.0));
        range.ywz(CreateColor(context, lastMarkerColor, -1, 0.0));
        range.yxj(CreateColor(context, highMarkerColor, -1, 0.0));
        range.yxd(CreateColor(context, lowMarkerColor, -1, 0.0));
    }

    /// <summary>
    /// Checks the custom-color layout against seven expected strings. It runs after the four
    /// two-color checks, so a range that matches both kinds reports the earlier two-color preset.
    /// </summary>
    private static bool IsCustomColorsPreset(BorderedRange range, string seriesColor, string negativeColor, string markersColor, string firstMarkerColor, string lastMarkerColor, string highMarkerColor, string lowMarkerColor)
    {
        int key = 1;

        return ColorMatches(range.yxu(), seriesColor, -1, 0.0)
            && ColorMatches(range.yxj(), negativeColor, -1, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), markersColor, -1, 0.0)
            && ColorMatches(range.yxq(), firstMarkerColor, -1, 0.0)
            && ColorMatches(range.yxp(), lastMarkerColor, -1, 0.0)
            && ColorMatches(range.yxi(), highMarkerColor, -1, 0.0)
            && ColorMatches(range.yxm(), lowMarkerColor, -1, 0.0);
    }

    /// <summary>
    /// Writes the multi-accent preset: the caller's themeIndex in the first slot, then fixed theme
    /// indices 9, 8, 4, 5, 6 and 7 in the remaining theme slots, all untinted.
    /// </summary>
    private static void ApplyMultiAccentPreset(BorderedRange range, int themeIndex)
    {
        int key = 5;

        EvaluationContext context = range.ywz().stw().lex();
        range.yxv(CreateColor(context, (string)null, themeIndex, 0.0));
        range.yxh(CreateColor(context, (string)null, 9, 0.0));
        range.yxp(CreateColor(context, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0));
        range.yxl(CreateColor(context, (string)null, 8, 0.0));
        range.yxr(CreateColor(context, (string)null, 4, 0.0));
        range.ywz(CreateColor(context, (string)null, 5, 0.0));
        range.yxj(CreateColor(context, (string)null, 6, 0.0));
        range.yxd(CreateColor(context, (string)null, 7, 0.0));
    }

    /// <summary>
    /// Checks the multi-accent layout. It is the last check before the Custom fallback, so a range
    /// that also fits an earlier group is reported as that earlier preset.
    /// </summary>
    private static bool IsMultiAccentPreset(BorderedRange range, int themeIndex)
    {
        int key = 5;

        return ColorMatches(range.yxu(), (string)null, themeIndex, 0.0)
            && ColorMatches(range.yxj(), (string)null, 9, 0.0)
            && ColorMatches(range.yxv(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), -1, 0.0)
            && ColorMatches(range.yxt(), (string)null, 8, 0.0)
            && ColorMatches(range.yxq(), (string)null, 4, 0.0)
            && ColorMatches(range.yxp(), (string)null, 5, 0.0)
            && ColorMatches(range.yxi(), (string)null, 6, 0.0)
            && ColorMatches(range.yxm(), (string)null, 7, 0.0);
    }
}
