/*
 * Maps a spreadsheet cell format to one of a fixed set of named border color schemes, and writes a
 * chosen scheme back onto a format. ApplyBorderStyle writes eight color slots through the Apply
 * helper for the chosen scheme. CreateColor builds each of those colors from either a theme index
 * or a hex string, plus an optional tint. ResolveBorderStyle runs the matching Is predicates in a
 * fixed order and returns the first scheme whose eight read-back colors all agree, as judged by
 * ColorMatches. Each scheme pairs one Apply helper with one Is predicate that take the same
 * arguments, so the two tables must be kept in step.
 */
using System;
using System.Drawing;

internal partial class BorderStyler
{
    /// <summary>
    /// Returns the first scheme whose predicate holds, trying Strong, Medium, Subtle and Intense
    /// for accents 1 to 6, then the two neutrals, four two-color sets, four multi-color sets and
    /// two colorful ones. If nothing matches, the result is None. Because checking stops at the
    /// first hit, moving a block changes which scheme wins for a format that satisfies more than
    /// one predicate.
    /// </summary>
    internal static BorderStyleId ResolveBorderStyle(CellFormat8 format)
    {
        // Accent pairs rotate through theme indexes 4 to 9: the second index is the next one up,
        // wrapping from 9 back to 4, so accent 6 is checked as (9, 4). For example, a format read
        // back with theme 4 at the tints IsStrong expects and theme 5 in its secondary slot
        // returns StrongAccent1 here.
        if (IsStrong(format, 4, 5))
        {
            return BorderStyleId.StrongAccent1;
        }

        if (IsStrong(format, 5, 6))
        {
            return BorderStyleId.StrongAccent2;
        }

        if (IsStrong(format, 6, 7))
        {
            return BorderStyleId.StrongAccent3;
        }

        if (IsStrong(format, 7, 8))
        {
            return BorderStyleId.StrongAccent4;
        }

        if (IsStrong(format, 8, 9))
        {
            return BorderStyleId.StrongAccent5;
        }

        if (IsStrong(format, 9, 4))
        {
            return BorderStyleId.StrongAccent6;
        }

        // Medium is tried only after all six Strong checks fail, and Subtle only after all six
        // Medium checks fail.
        if (IsMedium(format, 4, 5))
        {
            return BorderStyleId.MediumAccent1;
        }

        if (IsMedium(format, 5, 6))
        {
            return BorderStyleId.MediumAccent2;
        }

        if (IsMedium(format, 6, 7))
        {
            return BorderStyleId.MediumAccent3;
        }

        if (IsMedium(format, 7, 8))
        {
            return BorderStyleId.MediumAccent4;
        }

        if (IsMedium(format, 8, 9))
        {
            return BorderStyleId.MediumAccent5;
        }

        if (IsMedium(format, 9, 4))
        {
            return BorderStyleId.MediumAccent6;
        }

        if (IsSubtle(format, 4, 5))
        {
            return BorderStyleId.SubtleAccent1;
        }

        if (IsSubtle(format, 5, 6))
        {
            return BorderStyleId.SubtleAccent2;
        }

        if (IsSubtle(format, 6, 7))
        {
            return BorderStyleId.SubtleAccent3;
        }

        if (IsSubtle(format, 7, 8))
        {
            return BorderStyleId.SubtleAccent4;
        }

        if (IsSubtle(format, 8, 9))
        {
            return BorderStyleId.SubtleAccent5;
        }

        if (IsSubtle(format, 9, 4))
        {
            return BorderStyleId.SubtleAccent6;
        }

        // Intense schemes pass 0 as the secondary theme for every accent, so only the main index
        // tells the six apart.
        if (IsIntense(format, 4, 0))
        {
            return BorderStyleId.IntenseAccent1;
        }

        if (IsIntense(format, 5, 0))
        {
            return BorderStyleId.IntenseAccent2;
        }

        if (IsIntense(format, 6, 0))
        {
            return BorderStyleId.IntenseAccent3;
        }

        if (IsIntense(format, 7, 0))
        {
            return BorderStyleId.IntenseAccent4;
        }

        if (IsIntense(format, 8, 0))
        {
            return BorderStyleId.IntenseAccent5;
        }

        if (IsIntense(format, 9, 0))
        {
            return BorderStyleId.IntenseAccent6;
        }

        // Neutral schemes use the fixed theme indexes 1 and 0 and take no parameters.
        if (IsSubtleNeutral(format))
        {
            return BorderStyleId.SubtleNeutral;
        }

        if (IsIntenseNeutral(format))
        {
            return BorderStyleId.IntenseNeutral;
        }

        // Two-color and multi-color schemes are matched by hex strings instead of theme indexes,
        // so ColorMatches compares text rather than indexes, with theme index -1 and tint 0.
        if (IsTwoColor(format, "32", "9"))
        {
            return BorderStyleId.TwoColor1;
        }

        if (IsTwoColor(format, "5", "51"))
        {
            return BorderStyleId.TwoColor2;
        }

        if (IsTwoColor(format, "4", "0"))
        {
            return BorderStyleId.TwoColor3;
        }

        if (IsTwoColor(format, "3", "51"))
        {
            return BorderStyleId.TwoColor4;
        }

        if (IsMultiColor(format, "52", "9", "1", "54", "57", "49", "51"))
        {
            return BorderStyleId.MultiColor1;
        }

        if (IsMultiColor(format, "56", "52", "1", "56", "56", "56", "56"))
        {
            return BorderStyleId.MultiColor2;
        }

        if (IsMultiColor(format, "4", "0", "1", "54", "56", "49", "50"))
        {
            return BorderStyleId.MultiColor3;
        }

        if (IsMultiColor(format, "3", "51", "51", "56", "56", "56", "56"))
        {
            return BorderStyleId.MultiColor4;
        }

        // Colorful schemes differ only in the main theme index: 3 for ColorfulDark2 and 1 for
        // ColorfulDark1.
        if (IsColorful(format, 3))
        {
            return BorderStyleId.ColorfulDark2;
        }

        if (IsColorful(format, 1))
        {
            return BorderStyleId.ColorfulDark1;
        }

        // Reached when no predicate matched, including formats where only some slots hold a
        // scheme's colors.
        return BorderStyleId.None;
    }
    /// <summary>
    /// Writes the colors of the given scheme onto the format, calling the Apply helper with the
    /// same arguments that ResolveBorderStyle passes to the matching Is predicate. None, and any
    /// value not listed in the switch, falls through and leaves the format unchanged.
    /// </summary>
    internal static void ApplyBorderStyle(CellFormat8 format, BorderStyleId style)
    {
        BorderStyleId selected = style;
        switch (selected)
        {
            case BorderStyleId.StrongAccent1:
                ApplyStrong(format, 4, 5);
                return;
            case BorderStyleId.StrongAccent2:
                ApplyStrong(format, 5, 6);
                return;
            case BorderStyleId.StrongAccent3:
                ApplyStrong(format, 6, 7);
                return;
            case BorderStyleId.StrongAccent4:
                ApplyStrong(format, 7, 8);
                return;
            case BorderStyleId.StrongAccent5:
                ApplyStrong(format, 8, 9);
                return;
            case BorderStyleId.StrongAccent6:
                ApplyStrong(format, 9, 4);
                return;
            case BorderStyleId.MediumAccent1:
                ApplyMedium(format, 4, 5);
                return;
            case BorderStyleId.MediumAccent2:
                ApplyMedium(format, 5, 6);
                return;
            case BorderStyleId.MediumAccent3:
                ApplyMedium(format, 6, 7);
                return;
            case BorderStyleId.MediumAccent4:
                ApplyMedium(format, 7, 8);
                return;
            case BorderStyleId.MediumAccent5:
                ApplyMedium(format, 8, 9);
                return;
            case BorderStyleId.MediumAccent6:
                ApplyMedium(format, 9, 4);
                return;
            case BorderStyleId.SubtleAccent1:
                ApplySubtle(format, 4, 5);
                return;
            case BorderStyleId.SubtleAccent2:
                ApplySubtle(format, 5, 6);
                return;
            case BorderStyleId.SubtleAccent3:
                ApplySubtle(format, 6, 7);
                return;
            case BorderStyleId.SubtleAccent4:
                ApplySubtle(format, 7, 8);
                return;
            case BorderStyleId.SubtleAccent5:
                ApplySubtle(format, 8, 9);
                return;
            case BorderStyleId.SubtleAccent6:
                ApplySubtle(format, 9, 4);
                return;
            case BorderStyleId.IntenseAccent1:
                ApplyIntense(format, 4, 0);
                return;
            case BorderStyleId.IntenseAccent2:
                ApplyIntense(format, 5, 0);
                return;
            case BorderStyleId.IntenseAccent3:
                ApplyIntense(format, 6, 0);
                return;
            case BorderStyleId.IntenseAccent4:
                ApplyIntense(format, 7, 0);
                return;
            case BorderStyleId.IntenseAccent5:
                ApplyIntense(format, 8, 0);
                return;
            case BorderStyleId.IntenseAccent6:
                ApplyIntense(format, 9, 0);
                return;
            case BorderStyleId.SubtleNeutral:
                ApplySubtleNeutral(format);
                return;
            case BorderStyleId.IntenseNeutral:
                ApplyIntenseNeutral(format);
                return;
            case BorderStyleId.TwoColor1:
                ApplyTwoColor(format, "32", "9");
                return;
            case BorderStyleId.TwoColor2:
                ApplyTwoColor(format, "5", "51");
                return;
            case BorderStyleId.TwoColor3:
                ApplyTwoColor(format, "4", "0");
                return;
            case BorderStyleId.TwoColor4:
                ApplyTwoColor(format, "3", "51");
                return;
            case BorderStyleId.MultiColor1:
                ApplyMultiColor(format, "52", "9", "1", "54", "57", "49", "51");
                return;
            case BorderStyleId.MultiColor2:
                ApplyMultiColor(format, "56", "52", "1", "56", "56", "56", "56");
                return;
            case BorderStyleId.MultiColor3:
                ApplyMultiColor(format, "4", "0", "1", "54", "56", "49", "50");
                return;
            case BorderStyleId.MultiColor4:
                ApplyMultiColor(format, "3", "51", "51", "56", "56", "56", "56");
                return;
            case BorderStyleId.ColorfulDark2:
                ApplyColorful(format, 3);
                return;
            case BorderStyleId.ColorfulDark1:
                ApplyColorful(format, 1);
                return;
        }
    }
    /// <summary>
    /// Builds one color. A null hexColor makes a theme color from themeIndex; otherwise the hex
    /// string is parsed and stored as an ARGB integer, and themeIndex is ignored. The finished
    /// ColorValue is attached through the bhk field to a CellsColor obtained from the workbook
    /// context through afov.
    /// </summary>
    private static MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor CreateColor(
        WorkbookContext3 context,
        string hexColor,
        int themeIndex,
        double tint)
    {
        ColorValue value = new ColorValue(false);

        if (hexColor == null)
        {
            value.SetKind(BorderLineStyle.Theme, themeIndex);
        }
        else
        {
            // ToArgb packs alpha, red, green and blue into one int, which SetKind stores under the
            // Rgb kind.
            Color color = CodeTranslator.ParseHexColor(hexColor);

            value.SetKind(BorderLineStyle.Rgb, color.ToArgb());
        }

        // A zero tint is skipped, so the value keeps whatever amount the constructor gave it;
        // ColorMatches still compares an expected 0 against Amount() when reading it back.
        if (tint != 0.0)
        {
            value.Amount(tint);
        }

        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor result = context.afov();

        result.bhk = value;

        return result;
    }
    /// <summary>
    /// Checks whether a stored color equals an expected one described the way CreateColor takes it.
    /// Any kind other than Theme is compared by text and tint, while a Theme color is compared by
    /// index and tint. Both tint checks accept a difference below 0.0001, so a stored -0.49998
    /// still matches the expected -0.499984740745262, since the gap is about 0.0000047.
    /// </summary>
    private static bool ColorMatches(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor cellsColor,
        string hexColor,
        int themeIndex,
        double tint)
    {
        ColorValue value = cellsColor.bhk;

        if (value.Kind() != BorderLineStyle.Theme)
        {
            // The text is the fixed "ffffff" prefix followed by the color's hex digits without
            // alpha. string.Equals is ordinal and case-sensitive, so the expected string must use
            // the same form and letter case, and a null hexColor never matches here.
            string hex = "ffffff" + CodeTranslator.ColorToHexWithoutAlpha(cellsColor.Color);

            if (!hex.Equals(hexColor))
            {
                return false;
            }

            // The test is a negated less-than, so a NaN amount also fails.
            if (!(Math.Abs(tint - value.Amount()) < 0.0001))
            {
                return false;
            }

            return true;
        }

        // For a theme color, the index comes back through Rgb() and must equal themeIndex exactly;
        // callers that expect a hex color pass -1 here.
        if (value.Rgb() != themeIndex)
        {
            return false;
        }

        if (!(Math.Abs(tint - value.Amount()) < 0.0001))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Strong scheme: the main theme is darkened by -0.4999... in the first and fourth slots,
    /// lightened by 0.3999... in the next two, and untinted in the last two. The secondary theme
    /// goes untinted into the second slot and the fixed "ffffff" string into the third.
    /// </summary>
    private static void ApplyStrong(CellFormat8 format, int mainTheme, int secondTheme)
    {
        // The workbook context is reached from the format through zuo, tfz and lof; each Apply
        // helper uses it only to obtain the color objects it writes.
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, mainTheme, -0.499984740745262));
        format.zva(CreateColor(context, null, secondTheme, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, mainTheme, -0.499984740745262));
        format.zur(CreateColor(context, null, mainTheme, 0.3999755851924192));
        format.zup(CreateColor(context, null, mainTheme, 0.3999755851924192));
        format.zuv(CreateColor(context, null, mainTheme, 0));
        format.zus(CreateColor(context, null, mainTheme, 0));
    }
    /// <summary>
    /// Reads eight colors back from the format and returns false at the first one that differs from
    /// the expected theme and tint. Since ColorMatches only reads, the order of the checks affects
    /// only how soon a mismatch is found, not the result. The main theme is expected at tints
    /// -0.4999..., 0.3999... and 0, and the secondary theme untinted.
    /// </summary>
    private static bool IsStrong(CellFormat8 format, int mainTheme, int secondTheme)
    {
        if (!ColorMatches(format.zvh(), null, mainTheme, -0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, mainTheme, -0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, mainTheme, 0.3999755851924192))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, mainTheme, 0.3999755851924192))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, secondTheme, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, mainTheme, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, mainTheme, 0))
        {
            return false;
        }

        // Each Is predicate ends with this same check against "ffffff" with index -1 and tint 0.
        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Medium scheme: the main theme at tint -0.2499... appears only in the first slot. The
    /// secondary theme fills the second slot untinted and the last five at the same -0.2499...
    /// tint.
    /// </summary>
    private static void ApplyMedium(CellFormat8 format, int mainTheme, int secondTheme)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zva(CreateColor(context, null, secondTheme, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, secondTheme, -0.249977111117893));
        format.zur(CreateColor(context, null, secondTheme, -0.249977111117893));
        format.zup(CreateColor(context, null, secondTheme, -0.249977111117893));
        format.zuv(CreateColor(context, null, secondTheme, -0.249977111117893));
        format.zus(CreateColor(context, null, secondTheme, -0.249977111117893));
    }
    /// <summary>
    /// Expects the main theme darkened in the first read and the secondary theme in every later
    /// themed read, untinted only in the fifth; stops at the first mismatch.
    /// </summary>
    private static bool IsMedium(CellFormat8 format, int mainTheme, int secondTheme)
    {
        if (!ColorMatches(format.zvh(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, secondTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, secondTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, secondTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, secondTheme, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, secondTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, secondTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Subtle scheme: the main theme untinted in the first slot and at -0.2499... in the last five,
    /// with the secondary theme untinted in the second slot. It differs from Medium in which theme
    /// fills those five slots and in the tint of the first.
    /// </summary>
    private static void ApplySubtle(CellFormat8 format, int mainTheme, int secondTheme)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, mainTheme, 0));
        format.zva(CreateColor(context, null, secondTheme, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zur(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zup(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zuv(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zus(CreateColor(context, null, mainTheme, -0.249977111117893));
    }
    /// <summary>
    /// Follows the pattern of IsMedium, except that the first read expects tint 0 and the darkened
    /// reads use the main theme; only the fifth read expects the secondary theme.
    /// </summary>
    private static bool IsSubtle(CellFormat8 format, int mainTheme, int secondTheme)
    {
        if (!ColorMatches(format.zvh(), null, mainTheme, 0D))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, secondTheme, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Intense scheme: the main theme at four different tints, from 0.7999... (lightest) to
    /// -0.4999... (darkest). The secondary theme, which callers pass as 0, is darkened by
    /// -0.4999... in the second slot.
    /// </summary>
    private static void ApplyIntense(CellFormat8 format, int mainTheme, int secondTheme)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, mainTheme, 0.3999755851924192));
        format.zva(CreateColor(context, null, secondTheme, -0.499984740745262));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, mainTheme, 0.7999816888943144));
        format.zur(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zup(CreateColor(context, null, mainTheme, -0.249977111117893));
        format.zuv(CreateColor(context, null, mainTheme, -0.499984740745262));
        format.zus(CreateColor(context, null, mainTheme, -0.499984740745262));
    }
    /// <summary>
    /// Expects the main theme at 0.3999..., 0.7999..., -0.2499... twice and -0.4999... twice, and
    /// the secondary theme at -0.4999..., the same values ApplyIntense writes.
    /// </summary>
    private static bool IsIntense(CellFormat8 format, int mainTheme, int secondTheme)
    {
        if (!ColorMatches(format.zvh(), null, mainTheme, 0.3999755851924192))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, mainTheme, 0.7999816888943144))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, mainTheme, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, secondTheme, -0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, mainTheme, -0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, mainTheme, -0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Subtle neutral: every themed slot uses theme 1, at tint 0.4999... in the first slot and
    /// 0.2499... in the rest.
    /// </summary>
    private static void ApplySubtleNeutral(CellFormat8 format)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, 1, 0.499984740745262));
        format.zva(CreateColor(context, null, 1, 0.249977111117893));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, 1, 0.249977111117893));
        format.zur(CreateColor(context, null, 1, 0.249977111117893));
        format.zup(CreateColor(context, null, 1, 0.249977111117893));
        format.zuv(CreateColor(context, null, 1, 0.249977111117893));
        format.zus(CreateColor(context, null, 1, 0.249977111117893));
    }
    /// <summary>
    /// True only when the first read is theme 1 at 0.4999..., the next six are theme 1 at
    /// 0.2499..., and the last matches the fixed hex string.
    /// </summary>
    private static bool IsSubtleNeutral(CellFormat8 format)
    {
        if (!ColorMatches(format.zvh(), null, 1, 0.499984740745262))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, 1, 0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Intense neutral: theme 1 at tint 0.3499... in the first slot, and theme 0 at -0.2499... in
    /// every other themed slot.
    /// </summary>
    private static void ApplyIntenseNeutral(CellFormat8 format)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();

        format.zun(CreateColor(context, null, 1, 0.3499862666707358));
        format.zva(CreateColor(context, null, 0, -0.249977111117893));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, 0, -0.249977111117893));
        format.zur(CreateColor(context, null, 0, -0.249977111117893));
        format.zup(CreateColor(context, null, 0, -0.249977111117893));
        format.zuv(CreateColor(context, null, 0, -0.249977111117893));
        format.zus(CreateColor(context, null, 0, -0.249977111117893));
    }
    /// <summary>
    /// Checks the same themes and tints that ApplyIntenseNeutral writes; a themed read that comes
    /// back as a non-theme color fails, because the expected hex is null.
    /// </summary>
    private static bool IsIntenseNeutral(CellFormat8 format)
    {
        if (!ColorMatches(format.zvh(), null, 1, 0.3499862666707358))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, 0, -0.249977111117893))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Two-color scheme: every slot is an untinted hex color, with mainColor in the first slot,
    /// otherColor in the six other variable slots, and "ffffff" in the third.
    /// </summary>
    private static void ApplyTwoColor(CellFormat8 format, string mainColor, string otherColor)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, mainColor, -1, 0));
        format.zva(CreateColor(context, otherColor, -1, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, otherColor, -1, 0));
        format.zur(CreateColor(context, otherColor, -1, 0));
        format.zup(CreateColor(context, otherColor, -1, 0));
        format.zuv(CreateColor(context, otherColor, -1, 0));
        format.zus(CreateColor(context, otherColor, -1, 0));
    }
    /// <summary>
    /// Expects mainColor on the first read and otherColor on the next six, each with index -1 and
    /// tint 0. A read that holds a theme color fails unless its index comes back as -1.
    /// </summary>
    private static bool IsTwoColor(CellFormat8 format, string mainColor, string otherColor)
    {
        if (!ColorMatches(format.zvh(), mainColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), otherColor, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Multi-color scheme: the seven caller strings go into seven slots in argument order, skipping
    /// the third slot, which takes "ffffff"; every color is untinted.
    /// </summary>
    private static void ApplyMultiColor(CellFormat8 format, string first, string second, string third, string fourth, string fifth, string sixth, string seventh)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, first, -1, 0));
        format.zva(CreateColor(context, second, -1, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, third, -1, 0));
        format.zur(CreateColor(context, fourth, -1, 0));
        format.zup(CreateColor(context, fifth, -1, 0));
        format.zuv(CreateColor(context, sixth, -1, 0));
        format.zus(CreateColor(context, seventh, -1, 0));
    }
    /// <summary>
    /// Reads the slots in a different order from the writes, so the arguments are checked as first,
    /// third, fourth, fifth, second, seventh, sixth. ResolveBorderStyle passes the same seven
    /// strings in the same positions that ApplyBorderStyle uses, and that pairing must hold when a
    /// scheme changes.
    /// </summary>
    private static bool IsMultiColor(CellFormat8 format, string first, string second, string third, string fourth, string fifth, string sixth, string seventh)
    {
        if (!ColorMatches(format.zvh(), first, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), third, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), fourth, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), fifth, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), second, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), seventh, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), sixth, -1, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Colorful scheme: untinted theme colors throughout, with mainTheme in the first slot, the
    /// fixed indexes 9, 8, 4, 5, 6 and 7 in the others, and the hex string in the third.
    /// </summary>
    private static void ApplyColorful(CellFormat8 format, int mainTheme)
    {
        WorkbookContext3 context = format.zuo().tfz().lof();
        
        format.zun(CreateColor(context, null, mainTheme, 0));
        format.zva(CreateColor(context, null, 9, 0));
        format.zvb(CreateColor(context, "ffffff", -1, 0));
        format.zuq(CreateColor(context, null, 8, 0));
        format.zur(CreateColor(context, null, 4, 0));
        format.zup(CreateColor(context, null, 5, 0));
        format.zuv(CreateColor(context, null, 6, 0));
        format.zus(CreateColor(context, null, 7, 0));
    }
    /// <summary>
    /// Expects mainTheme first, then themes 8, 4, 5, 9, 7 and 6 in read order, all at tint 0, so
    /// the two colorful schemes are told apart only by the first read.
    /// </summary>
    private static bool IsColorful(CellFormat8 format, int mainTheme)
    {
        if (!ColorMatches(format.zvh(), null, mainTheme, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvg(), null, 8, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zvc(), null, 4, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zve(), null, 5, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuz(), null, 9, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zux(), null, 7, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zuv(), null, 6, 0))
        {
            return false;
        }

        if (!ColorMatches(format.zva(), "ffffff", -1, 0))
        {
            return false;
        }

        return true;
    }
}
