/*
 * Evaluates the conditional-format rules that cover one cell and merges what they produce into
 * that cell's format. EvaluateRules collects the rules of every conditional-format entry whose
 * ranges contain the context cell and sorts them with SortRecords. It then tests each one through
 * BuildValue, folding matching formats into one accumulated ChartSeries with MergeCells, while
 * color-scale, data-bar and icon-set results go into a Hashtable. BuildRecord is the entry point:
 * it overlays that accumulated format on the cell's own format with MergeRecordHeaders, either in
 * place or on a copy. The other Merge methods use the same flag-driven copying, differing in
 * whether values already on the target win, how borders are picked from the cell's position in a
 * range, and whether gradients are handled.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no fields and every member is static, so no state is kept between calls; the sheet,
/// evaluation context and target formats are all passed in.
/// </summary>
internal class MellaRioFormatConverter
{
    /// <summary>
    /// Returns the rule evaluation for the cell with its Target set to the format the cell should
    /// display. A null context, or no result, yields a result carrying only the unchanged format.
    /// When copyFormat is true, the caller's format is left untouched and a merged copy is returned
    /// instead.
    /// </summary>
    public static RuleEvaluationResult BuildRecord(SheetContext3 sheet, EvaluationContext context, ChartSeries format, bool copyFormat)
    {
        if (context == null)
        {
            return new RuleEvaluationResult(null, null, format);
        }

        RuleEvaluationResult result = EvaluateRules(sheet, context);
        if (result == null)
        {
            return new RuleEvaluationResult(null, null, format);
        }

        // No rule produced a format, for example when only a color scale or data bar matched. The
        // properties table is kept and the cell's own format is used unchanged.
        if (result.Source == null)
        {
            result.Target = format;
            return result;
        }

        ChartSeries target = format;
        ChartSeries source = result.Source;
        // With copyFormat false, the merge below writes straight into the caller's format object,
        // so every other holder of that object sees the conditional formatting too.
        if (copyFormat)
        {
            // The copy is created from the sheet's workbook and filled from format before merging,
            // so the rule settings land on top of the cell's own settings.
            target = new ChartSeries(sheet.GetWorkbook());
            target.CopyFrom(format);
        }

        // MergeRecordHeaders overwrites: for every setting flagged on the merged rule format, the
        // rule value replaces the cell's value, and a gradient on the rule format replaces the
        // cell's fill.
        MergeRecordHeaders(target, source);
        result.Target = target;
        return result;
    }

    /// <summary>
    /// Overwrite merge in which source values replace target values. Each group also requires the
    /// source to actually hold the matching part (HasFont, HasBorders, HasFill, HasAlignment,
    /// HasNumberFormat), so a flag set without its data is ignored. Gradients are not handled here.
    /// </summary>
    internal static void MergeRecords(ChartSeries target, ChartSeries source)
    {
        // Font details are copied one by one under their own flags. Of these, only the color step
        // also sets a flag on the target; style, underline, strikeout, script, size, outline and
        // shadow change values without adding target flags here.
        if (source.HasFlag(RecordFlag.Font) && source.HasFont())
        {
            if (source.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.HasFlag(RecordFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Each of the six edges is copied by value with CopyFrom and flagged on the target, so
        // later checks of the target's border flags see it as set.
        if (source.HasFlag(RecordFlag.Border) && source.HasBorders())
        {
            if (source.HasFlag(RecordFlag.BorderBottom))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                target.SetFlag(RecordFlag.BorderLeft);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalUp))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalUp));
                target.SetFlag(RecordFlag.BorderDiagonalUp);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalDown))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalDown));
                target.SetFlag(RecordFlag.BorderDiagonalDown);
            }
        }

        // Order matters: FillPattern is copied first, so the pattern test in the background-color
        // step sees the source's pattern whenever the source set one.
        if (source.HasFlag(RecordFlag.Fill) && source.HasFill())
        {
            if (source.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                // With no pattern or a solid pattern, the background color is turned into a solid
                // fill whose visible color is stored in PatternColor. For example, a red source
                // background over a target pattern of None leaves the target Solid with a red
                // PatternColor. Any other pattern keeps its pattern color, and the red goes into
                // BackgroundColor.
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    target.SetFillPattern(CellAlignment.Solid);
                    target.PatternColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.PatternColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.BackgroundColor);
                }
            }
        }

        // The three alignment settings are gated separately, so a source can change only vertical
        // alignment and leave the target's horizontal alignment and wrapping alone.
        if (source.HasFlag(RecordFlag.HorizontalAlignment) && source.HasAlignment())
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.HasFlag(RecordFlag.VerticalAlignment) && source.HasAlignment())
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.HasFlag(RecordFlag.WrapText) && source.HasAlignment())
        {
            target.SetWrapText(source.GetWrapText());
        }
        // Index and format string are copied together so the target never holds an index from one
        // number format and text from another.
        if (source.HasFlag(RecordFlag.NumberFormat) && source.HasNumberFormat())
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Overwrite merge like MergeRecords, but it trusts the flags alone without the
    /// HasFont/HasBorders/HasFill checks, and it also transfers gradients. BuildRecord uses it to
    /// lay the combined conditional format over a cell's format.
    /// </summary>
    internal static void MergeRecordHeaders(ChartSeries target, ChartSeries source)
    {
        if (source.HasFlag(RecordFlag.Font))
        {
            if (source.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.HasFlag(RecordFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Borders are copied per edge by value and flagged on the target, exactly as in
        // MergeRecords.
        if (source.HasFlag(RecordFlag.Border))
        {
            if (source.HasFlag(RecordFlag.BorderBottom))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                target.SetFlag(RecordFlag.BorderLeft);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalUp))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalUp));
                target.SetFlag(RecordFlag.BorderDiagonalUp);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalDown))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalDown));
                target.SetFlag(RecordFlag.BorderDiagonalDown);
            }
        }

        if (source.HasFlag(RecordFlag.Fill))
        {
            // Any fill from the source first turns off a gradient on the target, so a pattern or
            // solid fill fully replaces a gradient instead of mixing with it.
            if (target.IsGradient())
            {
                target.SetGradient(false);
            }
            if (source.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    // Clearing the gradient here as well ensures the solid fill built from the
                    // background color is what shows.
                    target.SetGradient(false);
                    target.SetFillPattern(CellAlignment.Solid);
                    target.PatternColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.PatternColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.BackgroundColor);
                }
            }
        }

        // Handled outside the Fill check, so a source gradient is applied even when the Fill flag
        // is not set. The PatternColor and BackgroundColor flags are raised together with the two
        // gradient colors, so later merges that test those flags treat the fill colors as already
        // set.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor1(source.GetGradientColor1());
            target.SetFlag(RecordFlag.PatternColor);
            target.SetGradientColor2(source.GetGradientColor2());
            target.SetFlag(RecordFlag.BackgroundColor);
        }

        // Alignment, wrapping and number format are copied on their flags alone; no HasAlignment
        // or HasNumberFormat check is made here.
        if (source.HasFlag(RecordFlag.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.HasFlag(RecordFlag.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.HasFlag(RecordFlag.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.HasFlag(RecordFlag.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// First-wins merge: a source setting is copied only when the target does not already carry
    /// that flag. EvaluateRules feeds rules in ascending priority number, so the earliest matching
    /// rule that set a property keeps it. For example, if rule 1 sets a red font color and rule 2
    /// sets a blue font color and a bottom border, the result is red with rule 2's bottom border.
    /// </summary>
    internal static void MergeCells(ChartSeries target, ChartSeries source)
    {
        // The font tests check the target's flags, but only the color step raises a target flag,
        // so whether the other font settings stay first-wins depends on what the font setters do
        // to the flags.
        if (source.HasFlag(RecordFlag.Font))
        {
            if (source.HasFlag(RecordFlag.FontStyle) && !target.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline) && !target.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.HasFlag(RecordFlag.FontColor) && !target.HasFlag(RecordFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout) && !target.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript) && !target.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize) && !target.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline) && !target.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow) && !target.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Each edge is taken only if no earlier rule has flagged that edge, and taking it flags
        // it, so one rule's top border cannot be overwritten by a later rule.
        if (source.HasFlag(RecordFlag.Border))
        {
            if (source.HasFlag(RecordFlag.BorderBottom) && !target.HasFlag(RecordFlag.BorderBottom))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop) && !target.HasFlag(RecordFlag.BorderTop))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight) && !target.HasFlag(RecordFlag.BorderRight))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft) && !target.HasFlag(RecordFlag.BorderLeft))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                target.SetFlag(RecordFlag.BorderLeft);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalUp) && !target.HasFlag(RecordFlag.BorderDiagonalUp))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalUp));
                target.SetFlag(RecordFlag.BorderDiagonalUp);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalDown) && !target.HasFlag(RecordFlag.BorderDiagonalDown))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalDown));
                target.SetFlag(RecordFlag.BorderDiagonalDown);
            }
        }

        // The pattern is copied only if unset; because the background step below reads the
        // target's pattern, a pattern from an earlier rule decides where this rule's background
        // color goes.
        if (source.HasFlag(RecordFlag.Fill))
        {
            if (source.HasFlag(RecordFlag.FillPattern) && !target.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor) && !target.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                // With no pattern or a solid pattern, the background color becomes a solid fill
                // stored in PatternColor, but only if no pattern color has been set yet. With any
                // other pattern, it fills BackgroundColor only if that is still unset.
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    if (!target.HasFlag(RecordFlag.PatternColor))
                    {
                        target.SetGradient(false);
                        target.SetFillPattern(CellAlignment.Solid);
                        target.PatternColor.CopyFrom(source.BackgroundColor);
                        target.SetFlag(RecordFlag.PatternColor);
                    }
                }
                else if (!target.HasFlag(RecordFlag.BackgroundColor))
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.BackgroundColor);
                }
            }
        }

        // Unlike the other settings here, a gradient is not first-wins: every later source with a
        // gradient overwrites the target's gradient style, variant and both colors.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor1(source.GetGradientColor1());
            target.SetFlag(RecordFlag.PatternColor);
            target.SetGradientColor2(source.GetGradientColor2());
            target.SetFlag(RecordFlag.BackgroundColor);
        }

        // Alignment, wrapping and number format follow the same first-wins rule as the font and
        // border settings.
        if (source.HasFlag(RecordFlag.HorizontalAlignment) && !target.HasFlag(RecordFlag.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.HasFlag(RecordFlag.VerticalAlignment) && !target.HasFlag(RecordFlag.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.HasFlag(RecordFlag.WrapText) && !target.HasFlag(RecordFlag.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.HasFlag(RecordFlag.NumberFormat) && !target.HasFlag(RecordFlag.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Mixed merge. Most font settings and the pattern color are first-wins, while borders, fill
    /// pattern, background, gradient, alignment and number format overwrite. defaults supplies the
    /// font color against which the target's color counts as not yet customised.
    /// </summary>
    internal static void MergeFormulas(ChartSeries target, ChartSeries source, ChartSeries defaults)
    {
        if (source.HasFlag(RecordFlag.Font))
        {
            if (source.HasFlag(RecordFlag.FontStyle) && !target.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline) && !target.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            // Font color is replaced when the target has no font yet or its color still equals the
            // defaults' font color. This lets a source color win over a color that only reflects
            // the default, even if a flag is set. defaults must not be null whenever the target
            // already has a font, since its font is then read.
            if (source.HasFlag(RecordFlag.FontColor)
                && (target.GetExistingFont() == null || target.GetExistingFont().Color.IsEqual(defaults.GetFont().Color)))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout) && !target.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript) && !target.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize) && !target.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline) && !target.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow) && !target.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Borders here overwrite whatever the target has, without checking the target's flags.
        if (source.HasFlag(RecordFlag.Border))
        {
            if (source.HasFlag(RecordFlag.BorderBottom))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft))
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                target.SetFlag(RecordFlag.BorderLeft);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalUp))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalUp));
                target.SetFlag(RecordFlag.BorderDiagonalUp);
            }
            if (source.HasFlag(RecordFlag.BorderDiagonalDown))
            {
                target.GetBorders().GetBorder(AccessFlags.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(AccessFlags.DiagonalDown));
                target.SetFlag(RecordFlag.BorderDiagonalDown);
            }
        }

        // The pattern overwrites, but the pattern color below is first-wins; the background step
        // then uses the pattern just written to choose between a solid fill and BackgroundColor.
        if (source.HasFlag(RecordFlag.Fill))
        {
            if (source.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor) && !target.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    target.SetGradient(false);
                    target.SetFillPattern(CellAlignment.Solid);
                    target.PatternColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.PatternColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.BackgroundColor);
                }
            }
        }

        // A source gradient overwrites the target's gradient and raises both fill-color flags, as
        // in the other merges.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor1(source.GetGradientColor1());
            target.SetFlag(RecordFlag.PatternColor);
            target.SetGradientColor2(source.GetGradientColor2());
            target.SetFlag(RecordFlag.BackgroundColor);
        }

        // Alignment, wrapping and number format overwrite unconditionally on the source flag.
        if (source.HasFlag(RecordFlag.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.HasFlag(RecordFlag.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.HasFlag(RecordFlag.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.HasFlag(RecordFlag.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Overwrite merge for font and fill in which borders are chosen by the cell's position within
    /// a range, described by options. Every border written also stores (int)code in properties
    /// under the edge's AccessFlags key, which records what applied each edge. Alignment, number
    /// format and gradients are not merged here.
    /// </summary>
    internal static void MergeComparedValues(ChartSeries target, ChartSeries source, ComparisonOptions options, ShuffledCode code, Hashtable properties)
    {
        if (source.HasFlag(RecordFlag.Font))
        {
            if (source.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.HasFlag(RecordFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Outer edges apply only on the matching side of the range: the bottom edge only in the
        // last row, the top edge only in the first row, the right edge only in the last column and
        // the left edge only in the first column.
        if (source.HasFlag(RecordFlag.Border))
        {
            if (source.HasFlag(RecordFlag.BorderBottom) && options.IsLastRow)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                properties[AccessFlags.EdgeBottom] = (int)code;
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop) && options.IsFirstRow)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                properties[AccessFlags.EdgeTop] = (int)code;
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight) && options.IsLastColumn)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                properties[AccessFlags.EdgeRight] = (int)code;
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft) && options.IsFirstColumn)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                properties[AccessFlags.EdgeLeft] = (int)code;
                target.SetFlag(RecordFlag.BorderLeft);
            }

            // The source's inner vertical border is applied to the right edge of a cell that has a
            // column after it and is not in the last column, and to the left edge of one with a
            // column before it that is not in the first column. Because these conditions exclude
            // the outer-edge cases above, the two never write the same edge. For example, the
            // middle cell of a three-column range gets the inner border on both sides.
            if (source.GetBorders().GetVerticalBorder() != null)
            {
                if (options.HasColumnAfter && !options.IsLastColumn)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetVerticalBorder());
                    properties[AccessFlags.EdgeRight] = (int)code;
                    target.SetFlag(RecordFlag.BorderRight);
                }
                if (options.HasColumnBefore && !options.IsFirstColumn)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetVerticalBorder());
                    properties[AccessFlags.EdgeLeft] = (int)code;
                    target.SetFlag(RecordFlag.BorderLeft);
                }
            }

            // The inner horizontal border works the same way for rows, going to bottom edges above
            // a following row and to top edges below a preceding row.
            if (source.GetBorders().GetHorizontalBorder() != null)
            {
                if (options.HasRowAfter && !options.IsLastRow)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    properties[AccessFlags.EdgeBottom] = (int)code;
                    target.SetFlag(RecordFlag.BorderBottom);
                }
                if (options.HasRowBefore && !options.IsFirstRow)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    properties[AccessFlags.EdgeTop] = (int)code;
                    target.SetFlag(RecordFlag.BorderTop);
                }
            }
        }

        // Fill handling matches MergeRecords, including turning the background color into a solid
        // fill when the target has no pattern or a solid pattern.
        if (source.HasFlag(RecordFlag.Fill))
        {
            if (source.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    target.SetFillPattern(CellAlignment.Solid);
                    target.PatternColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.PatternColor);
                    // Returning here is equivalent to taking an else branch, because the fill
                    // block is the last step of the method; it only skips writing BackgroundColor.
                    return;
                }

                target.BackgroundColor.CopyFrom(source.BackgroundColor);
                target.SetFlag(RecordFlag.BackgroundColor);
            }
        }
    }

    /// <summary>
    /// Same position-driven border merge as MergeComparedValues, but it records the given count in
    /// properties for each edge written. It also overwrites alignment and wrapping, though not
    /// number format.
    /// </summary>
    internal static void MergeComparedCounts(ChartSeries target, ChartSeries source, ComparisonOptions options, int count, Hashtable properties)
    {
        if (source.HasFlag(RecordFlag.Font))
        {
            if (source.HasFlag(RecordFlag.FontStyle))
            {
                target.GetFont().SetStyle(source.GetFont().IsBold(), source.GetFont().IsItalic());
            }
            if (source.HasFlag(RecordFlag.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.HasFlag(RecordFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(RecordFlag.FontColor);
            }
            if (source.HasFlag(RecordFlag.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
            }
            if (source.HasFlag(RecordFlag.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
            if (source.HasFlag(RecordFlag.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.HasFlag(RecordFlag.FontOutline))
            {
                target.GetFont().SetOutline(source.GetFont().IsOutline());
            }
            if (source.HasFlag(RecordFlag.FontShadow))
            {
                target.GetFont().SetShadow(source.GetFont().IsShadow());
            }
        }

        // Outer edges apply only on the matching side of the range, as in MergeComparedValues,
        // each recording count under its edge key.
        if (source.HasFlag(RecordFlag.Border))
        {
            if (source.HasFlag(RecordFlag.BorderBottom) && options.IsLastRow)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeBottom));
                properties[AccessFlags.EdgeBottom] = count;
                target.SetFlag(RecordFlag.BorderBottom);
            }
            if (source.HasFlag(RecordFlag.BorderTop) && options.IsFirstRow)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeTop));
                properties[AccessFlags.EdgeTop] = count;
                target.SetFlag(RecordFlag.BorderTop);
            }
            if (source.HasFlag(RecordFlag.BorderRight) && options.IsLastColumn)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeRight));
                properties[AccessFlags.EdgeRight] = count;
                target.SetFlag(RecordFlag.BorderRight);
            }
            if (source.HasFlag(RecordFlag.BorderLeft) && options.IsFirstColumn)
            {
                target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetBorder(AccessFlags.EdgeLeft));
                properties[AccessFlags.EdgeLeft] = count;
                target.SetFlag(RecordFlag.BorderLeft);
            }

            // Inner vertical and horizontal borders go to the interior edges of cells that have a
            // neighbour on that side, with conditions exclusive of the outer-edge cases above.
            if (source.GetBorders().GetVerticalBorder() != null)
            {
                if (options.HasColumnAfter && !options.IsLastColumn)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeRight).CopyFrom(source.GetBorders().GetVerticalBorder());
                    properties[AccessFlags.EdgeRight] = count;
                    target.SetFlag(RecordFlag.BorderRight);
                }
                if (options.HasColumnBefore && !options.IsFirstColumn)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeLeft).CopyFrom(source.GetBorders().GetVerticalBorder());
                    properties[AccessFlags.EdgeLeft] = count;
                    target.SetFlag(RecordFlag.BorderLeft);
                }
            }

            if (source.GetBorders().GetHorizontalBorder() != null)
            {
                if (options.HasRowAfter && !options.IsLastRow)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeBottom).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    properties[AccessFlags.EdgeBottom] = count;
                    target.SetFlag(RecordFlag.BorderBottom);
                }
                if (options.HasRowBefore && !options.IsFirstRow)
                {
                    target.GetBorders().GetBorder(AccessFlags.EdgeTop).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    properties[AccessFlags.EdgeTop] = count;
                    target.SetFlag(RecordFlag.BorderTop);
                }
            }
        }

        // Fill follows the overwrite rule with the None/Solid background conversion, handled with
        // an else here and no early return.
        if (source.HasFlag(RecordFlag.Fill))
        {
            if (source.HasFlag(RecordFlag.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.HasFlag(RecordFlag.PatternColor))
            {
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(RecordFlag.PatternColor);
            }
            if (source.HasFlag(RecordFlag.BackgroundColor))
            {
                if (target.GetFillPattern() == CellAlignment.None || target.GetFillPattern() == CellAlignment.Solid)
                {
                    target.SetFillPattern(CellAlignment.Solid);
                    target.PatternColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.PatternColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.SetFlag(RecordFlag.BackgroundColor);
                }
            }
        }

        // Alignment and wrapping overwrite on the source flag; number format is not merged by this
        // method.
        if (source.HasFlag(RecordFlag.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.HasFlag(RecordFlag.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.HasFlag(RecordFlag.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
    }

    /// <summary>
    /// Returns the first conditional-format entry, in list order, that has any range containing the
    /// context cell. It returns null for a null context or when nothing covers the cell; later
    /// covering entries are not reported.
    /// </summary>
    internal static Row2 FindRecordMatch(SheetContext3 sheet, EvaluationContext context)
    {
        if (context == null)
        {
            return null;
        }

        ConditionalFormatList formats = sheet.GetConditionalFormats();
        for (int i = 0; i < formats.Count; i++)
        {
            Row2 entry = formats.GetItem(i);
            for (int j = 0; j < entry.Ranges.Count; j++)
            {
                CellRange range = (CellRange)entry.Ranges[j];
                // Bounds are inclusive on all four sides. For example, a range over rows 2 to 5
                // and columns 1 to 3 matches the cell at row 5, column 3 but not row 6.
                if (range.FirstColumn > context.GetColumn()
                    || range.LastColumn < context.GetColumn()
                    || range.FirstRow > context.GetRow()
                    || range.LastRow < context.GetRow())
                {
                    continue;
                }

                return entry;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a new list sorted by ascending GetPriority and leaves the input list as it is. Each
    /// rule is inserted before the first placed rule with a strictly greater priority, so rules of
    /// equal priority keep their input order. For example, priorities 3a, 1, 3b, 2 give [3a], then
    /// [1, 3a], then [1, 3a, 3b], then [1, 2, 3a, 3b]. The work grows with the square of the rule
    /// count.
    /// </summary>
    internal static ArrayList SortRecords(ArrayList rules)
    {
        ArrayList sorted = new ArrayList();
        for (int i = 0; i < rules.Count; i++)
        {
            ConditionalFormatRule rule = (ConditionalFormatRule)rules[i];
            bool inserted = false;
            for (int j = 0; j < sorted.Count; j++)
            {
                ConditionalFormatRule current = (ConditionalFormatRule)sorted[j];
                if (current.GetPriority() > rule.GetPriority())
                {
                    sorted.Insert(j, rule);
                    inserted = true;
                    break;
                }
            }

            if (!inserted)
            {
                sorted.Add(rule);
            }
        }

        return sorted;
    }

    /// <summary>
    /// Collects, orders and evaluates every rule that covers the context cell. Format results are
    /// merged first-wins into one ChartSeries, and visual results go into a Hashtable. A
    /// stop-if-true rule that matches ends evaluation early. A null context returns null.
    /// </summary>
    private static RuleEvaluationResult EvaluateRules(SheetContext3 sheet, EvaluationContext context)
    {
        int stringId = 18;
        if (context == null)
        {
            return null;
        }

        ConditionalFormatList formats = sheet.GetConditionalFormats();
        // One evaluator, switched into conditional mode, is shared by all rule evaluations for
        // this cell.
        ColorPalette evaluator = sheet.GetWorkbook().CreateEvaluator();
        evaluator.SetConditionalMode(true);
        ChartSeries merged = null;
        // rules gathers all covering rules before ordering; properties keys visual results and
        // stop-if-true values and is returned to the caller.
        ArrayList rules = new ArrayList();
        Hashtable properties = new Hashtable();

        // Every covering entry contributes its rules, not just the first one, unlike
        // FindRecordMatch.
        for (int i = 0; i < formats.Count; i++)
        {
            Row2 entry = formats.GetItem(i);
            for (int j = 0; j < entry.Ranges.Count; j++)
            {
                CellRange range = (CellRange)entry.Ranges[j];
                if (range.FirstColumn > context.GetColumn()
                    || range.LastColumn < context.GetColumn()
                    || range.FirstRow > context.GetRow()
                    || range.LastRow < context.GetRow())
                {
                    continue;
                }

                // The break adds an entry's rules only once even when several of its ranges
                // contain the cell.
                rules.AddRange(entry.GetRules());
                break;
            }
        }

        // No covering rules: the result has no merged format and an empty properties table.
        if (rules.Count <= 0)
        {
            return new RuleEvaluationResult(merged, properties, null);
        }

        // Rules are evaluated in ascending priority number, which is what makes first-wins merging
        // in MergeCells give precedence to the lowest number.
        ArrayList sorted = SortRecords(rules);
        for (int k = 0; k < sorted.Count; k++)
        {
            ConditionalFormatRule rule = (ConditionalFormatRule)sorted[k];
            Row2 owner = rule.Owner;
            // Finds the range of the rule's owning entry that contains the cell and passes it to
            // BuildValue. If no range matches, the last one examined is used; an owner with no
            // ranges passes default(CellRange).
            CellRange ruleRange = default(CellRange);
            for (int m = 0; m < owner.Ranges.Count; m++)
            {
                ruleRange = (CellRange)owner.Ranges[m];
                if (ruleRange.FirstColumn <= context.GetColumn()
                    && ruleRange.LastColumn >= context.GetColumn()
                    && ruleRange.FirstRow <= context.GetRow()
                    && ruleRange.LastRow >= context.GetRow())
                {
                    break;
                }
            }

            // A null value means the rule did not match this cell, and the loop moves on to the
            // next rule.
            object value = BuildValue(sheet, context, rule, evaluator, ruleRange);
            if (value == null)
            {
                continue;
            }

            // A ChartSeries result is a matched format rule; anything else is a visual result from
            // BuildValue.
            bool isFormat = value is ChartSeries;
            if (isFormat)
            {
                if (merged == null)
                {
                    merged = new ChartSeries(sheet.GetWorkbook());
                }

                // The accumulator is created lazily, so merged stays null when no format rule
                // matches.
                MergeCells(merged, (ChartSeries)value);
            }

            // A matching stop-if-true rule ends evaluation. For a format it returns the merged
            // format with no properties table. Otherwise it stores the value keyed by its ToString
            // text, unless that key already exists, and returns only the table; in that case any
            // formats merged earlier are dropped.
            if (rule.IsStopIfTrue())
            {
                if (isFormat)
                {
                    return new RuleEvaluationResult(merged, null, null);
                }

                if (!properties.ContainsKey(value.ToString()))
                {
                    properties[value.ToString()] = value;
                }

                return new RuleEvaluationResult(null, properties, null);
            }

            // Matched formats have been merged already, so only visual results go on to the steps
            // below.
            if (isFormat)
            {
                continue;
            }

            CellValueHolder holder = (CellValueHolder)value;
            // A color-scale result is skipped when an earlier rule has already supplied a fill, so
            // that explicit fill stays visible.
            if (merged != null && merged.HasFlag(RecordFlag.Fill) && holder is ArrayValue)
            {
                continue;
            }

            if (holder == null)
            {
                continue;
            }

            // Color scale, data bar and icon set results share one key, and each is stored only if
            // that key is absent. As a result, the first visual result in priority order is kept
            // and later ones are ignored.
            if (holder is ArrayValue && !properties.Contains(RecordTableEnumerator.b("", stringId)))
            {
                properties[RecordTableEnumerator.b("", stringId)] = holder;
                continue;
            }

            if (holder is DataBarValue && !properties.Contains(RecordTableEnumerator.b("", stringId)))
            {
                properties[RecordTableEnumerator.b("", stringId)] = holder;
                continue;
            }

            if (holder is ReferenceExpression && !properties.Contains(RecordTableEnumerator.b("", stringId)))
            {
                properties[RecordTableEnumerator.b("", stringId)] = holder;
            }
        }

        return new RuleEvaluationResult(merged, properties, null);
    }

    /// <summary>
    /// Normalises the cell value before comparison. An int becomes a double, so 5 compares as 5.0,
    /// and a string that NameValidator accepts as numeric is replaced by
    /// ValueConverter2.ParseNumber's result. Null and all other types are returned unchanged.
    /// </summary>
    private static object GetCellValue(EvaluationContext context)
    {
        object value = context.GetCellValue();
        if (value == null)
        {
            return value;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32)
        {
            value = (double)(int)value;
        }
        else if (typeCode == TypeCode.String && NameValidator.IsNumeric((string)value))
        {
            return ValueConverter2.ParseNumber((string)value);
        }

        return value;
    }

    /// <summary>
    /// Decides a two-bound rule for the cell. It first checks the bounds against each other and
    /// swaps them when the comparison is false, so bounds given as 10 and 2 are tested as 2 and 10.
    /// Then it compares the cell value with each bound. Any comparison that does not yield a bool,
    /// such as a null result, makes the method return false.
    /// </summary>
    private static bool IsBetween(string operatorName, object lower, object upper, EvaluationContext context, bool date1904)
    {
        int stringId = 7;
        object cellValue = GetCellValue(context);
        object ordered = CriteriaComparer.CompareWithCriteria(lower, upper, RecordTableEnumerator.b("", stringId), date1904);
        if (ordered == null || !(ordered is bool))
        {
            return false;
        }

        // Swapping lets a rule written with its bounds in either order test the same interval.
        if (!(bool)ordered)
        {
            object swap = lower;
            lower = upper;
            upper = swap;
        }

        // Both comparisons use the same comparison string that ordered the bounds, one with the
        // lower bound first and one with the upper bound last.
        object aboveLower = CriteriaComparer.CompareWithCriteria(lower, cellValue, RecordTableEnumerator.b("", stringId), date1904);
        object belowUpper = CriteriaComparer.CompareWithCriteria(cellValue, upper, RecordTableEnumerator.b("", stringId), date1904);
        if (aboveLower == null || belowUpper == null)
        {
            return false;
        }

        if (!(aboveLower is bool) || !(belowUpper is bool))
        {
            return false;
        }

        // A null operator name is treated as no match.
        if (operatorName == null)
        {
            return false;
        }

        // For this operator name the cell matches only when it passes both bound comparisons.
        if (operatorName == RecordTableEnumerator.b("", stringId))
        {
            return (bool)aboveLower && (bool)belowUpper;
        }

        if (operatorName == RecordTableEnumerator.b("", stringId))
        {
            return !(bool)aboveLower || !(bool)belowUpper;
        }

        return false;
    }

    /// <summary>
    /// Compares the normalised cell value with one evaluated criterion under operatorName; a null
    /// or non-bool comparison result counts as no match.
    /// </summary>
    private static bool CompareCellValue(string operatorName, object criteria, EvaluationContext context, bool date1904)
    {
        object cellValue = GetCellValue(context);
        object result = CriteriaComparer.CompareWithCriteria(cellValue, criteria, operatorName, date1904);
        if (result == null || !(result is bool))
        {
            return false;
        }

        return (bool)result;
    }

    /// <summary>
    /// Returns rule.Format when a format rule matches the cell, a holder object for icon sets, data
    /// bars and color scales, or null when the rule does not apply. rule.EnsureParsed runs first so
    /// the type, operator and formulas are ready before they are read.
    /// </summary>
    private static object BuildValue(SheetContext3 sheet, EvaluationContext context, ConditionalFormatRule rule, ColorPalette evaluator, CellRange range)
    {
        int stringId = 9;
        rule.EnsureParsed();
        CellKind3 kind = rule.Type;

        // Every type other than cell-value and the three visual kinds is treated as a formula
        // rule: the first formula is parsed, evaluated, and converted to a boolean under the
        // workbook's 1904 date setting. Only true returns the rule's format.
        if (kind != CellKind3.CellValue && kind != CellKind3.ColorScale && kind != CellKind3.DataBar && kind != CellKind3.IconSet)
        {
            if (rule.GetFirstFormula() == null)
            {
                return null;
            }

            FormulaNode node = sheet.GetWorkbook().GetFormulaParser().Parse(context, rule.GetFirstFormula(), -1);
            object result = null;
            if (node != null)
            {
                result = evaluator.Evaluate(node, context);
                if (result != null)
                {
                    result = ValueConverter.ToBoolean(result, sheet.GetWorkbook().GetApplication().GetCalculationSettings().IsDate1904());
                }
            }

            // A formula that fails to parse, evaluates to null, or is not boolean true leaves the
            // rule unmatched.
            if (result == null || !(result is bool) || !(bool)result)
            {
                return null;
            }

            return rule.Format;
        }

        // Each visual kind is wrapped with the shared evaluator, the context and the owner range
        // chosen by EvaluateRules; the holder is returned as matched without any comparison here.
        if (rule.GetFormatType() == CellKind3.IconSet && rule.GetIconSet() != null)
        {
            return new ReferenceExpression(rule.GetIconSet(), evaluator, context, range);
        }

        if (rule.GetFormatType() == CellKind3.DataBar && rule.GetDataBar() != null)
        {
            return new DataBarValue(rule.GetDataBar(), evaluator, context, range);
        }

        if (rule.GetFormatType() == CellKind3.ColorScale && rule.GetColorScale() != null)
        {
            return new ArrayValue(rule.GetColorScale(), evaluator, context, range);
        }

        // A cell-value rule with no operator or no first formula cannot be evaluated, so it does
        // not match.
        if (rule.GetOperator() == CellKind.None)
        {
            return null;
        }

        if (rule.GetFirstFormula() == null)
        {
            return null;
        }

        string operatorName = RecordTableEnumerator.b("", stringId);
        bool singleValue = true;
        // Between and NotBetween set singleValue to false so that both formulas are evaluated as
        // bounds; Equal keeps the default operator name and, like the other operators, compares
        // against the first formula only.
        switch (rule.GetOperator())
        {
            case CellKind.Between:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = false;
                break;
            case CellKind.Equal:
                singleValue = true;
                break;
            case CellKind.GreaterThan:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = true;
                break;
            case CellKind.LessThan:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = true;
                break;
            case CellKind.GreaterOrEqual:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = true;
                break;
            case CellKind.LessOrEqual:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = true;
                break;
            case CellKind.NotBetween:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = false;
                break;
            case CellKind.NotEqual:
                operatorName = RecordTableEnumerator.b("", stringId);
                singleValue = true;
                break;
            default:
                return false;
        }

        // The first formula is evaluated to a criterion and compared with the cell value, using
        // the workbook's 1904 date setting so date values compare correctly.
        if (singleValue)
        {
            FormulaNode valueNode = sheet.GetWorkbook().GetFormulaParser().Parse(context, rule.GetFirstFormula(), -1);
            object criteria = evaluator.Evaluate(valueNode, context);
            if (!CompareCellValue(operatorName, criteria, context, sheet.GetWorkbook().GetApplication().GetCalculationSettings().IsDate1904()))
            {
                return null;
            }

            return rule.Format;
        }

        // Both formulas are evaluated as bounds and passed to IsBetween, which orders them before
        // testing the cell value.
        FormulaNode lowerNode = sheet.GetWorkbook().GetFormulaParser().Parse(context, rule.GetFirstFormula(), -1);
        object lower = evaluator.Evaluate(lowerNode, context);
        FormulaNode upperNode = sheet.GetWorkbook().GetFormulaParser().Parse(context, rule.GetSecondFormula(), -1);
        object upper = evaluator.Evaluate(upperNode, context);
        if (!IsBetween(operatorName, lower, upper, context, sheet.GetWorkbook().GetApplication().GetCalculationSettings().IsDate1904()))
        {
            return null;
        }

        return rule.Format;
    }
}
