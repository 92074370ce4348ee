/*
 * Works out which conditional-format rules apply to a cell and merges their formats into a cell
 * format. ResolveCellRules gathers the rules from every conditional-format band (or, when given,
 * every pivot format record) whose ranges contain the cell. It sorts them by priority, evaluates
 * each through EvaluateRule with the workbook's calc engine, and builds up the formats of matching
 * rules with CopyMissingFormat. Color scale, data bar and icon set results go into a keyed table.
 * MergeStyleRule lays the gathered format over a base format. The other Copy helpers are variants
 * of one field-by-field copy, each driven by the source's MergeState flags.
 */
using System;
using System.Collections;

/// <summary>
/// Stateless static helpers. Every method takes the worksheet, cell and formats it works on as
/// arguments, and the class holds no fields.
/// </summary>
internal class ConditionalFormatHelper
{
    /// <summary>
    /// Passes a null pivot converter, so ResolveCellRules reads rules only from the worksheet's own
    /// conditional-format bands.
    /// </summary>
    public static RuleResult MergeStyleRule(Worksheet4 worksheet, Cell cell, CellFormat5 baseFormat, bool copyBase)
    {
        return MergeStyleRule(worksheet, cell, baseFormat, copyBase, null);
    }

    /// <summary>
    /// Returns a RuleResult whose ResultFormat is always set. If the cell is null, if no result is
    /// resolved, or if the rules produced styles but no format, it is baseFormat itself. Otherwise
    /// it is baseFormat with the rule format laid over it by CopyFormatFrom. When copyBase is false
    /// that overlay is written straight into the caller's baseFormat object. When it is true, a
    /// fresh CellFormat5 seeded from baseFormat takes the changes.
    /// </summary>
    public static RuleResult MergeStyleRule(Worksheet4 worksheet, Cell cell, CellFormat5 baseFormat, bool copyBase, PivotFormatConverter pivotFormats)
    {
        if (cell == null)
        {
            return new RuleResult(null, null, baseFormat);
        }
        RuleResult result = ResolveCellRules(worksheet, cell, pivotFormats);
        if (result == null)
        {
            return new RuleResult(null, null, baseFormat);
        }
        // Only style rules (or none) matched, so the style table from the result is kept and
        // paired with the untouched base format.
        if (result.ConditionalFormat == null)
        {
            result.ResultFormat = baseFormat;
            return result;
        }
        CellFormat5 merged = baseFormat;
        CellFormat5 ruleFormat = result.ConditionalFormat;
        // Without copying, every later step changes the caller's baseFormat instance. Callers that
        // share one base format across cells need copyBase true.
        if (copyBase)
        {
            merged = new CellFormat5(worksheet.GetWorkbook());
            // The new format belongs to the worksheet's workbook, and it gets all of baseFormat's
            // settings before the rule overlay is applied.
            merged.CopyFrom(baseFormat);
        }
        // Overwrites every field flagged in ruleFormat, including the gradient, which it takes
        // from the source's IsGradient.
        CopyFormatFrom(merged, ruleFormat);
        // These four borders are copied again whenever the rule format reports them as IsDefined,
        // whether or not their MergeState flag is set. No flag is set on merged for them here. The
        // Code32 and Code16 borders go only through CopyFormatFrom.
        if (ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code4).IsDefined)
        {
            merged.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code4));
        }
        if (ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code2).IsDefined)
        {
            merged.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code2));
        }
        if (ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code1).IsDefined)
        {
            merged.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code1));
        }
        if (ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code8).IsDefined)
        {
            merged.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(ruleFormat.GetBorders().GetBorder(PermissionFlags2.Code8));
        }
        // The merged format goes back on the same RuleResult, so the caller still gets the style
        // table that ResolveCellRules gathered.
        result.ResultFormat = merged;
        return result;
    }

    /// <summary>
    /// Copies the source's flagged fields over the target unconditionally, one group at a time.
    /// Each group also needs the source to opt in through IncludeFont, IncludeBorders, IncludeFill,
    /// IncludeAlignment or IncludeNumberFormat. Unlike CopyFormatFrom, it neither reads nor clears
    /// gradient state. A target with a gradient keeps it.
    /// </summary>
    internal static void CopyFormatOverride(CellFormat5 target, CellFormat5 source)
    {
        // The group flag and the Include switch must both be true. After that, each sub-field is
        // copied only if its own flag is set on the source.
        if (source.IsSet(MergeState.Font) && source.IncludeFont())
        {
            if (source.IsSet(MergeState.FontName))
            {
                // Name and character set are written together, so the target never ends up with
                // the source's name paired with its old character set.
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor))
            {
                // The color is copied into the target font's existing color object, and FontColor
                // is flagged on the target explicitly. The other font fields in this block go
                // through setters with no SetFlag call here.
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders) && source.IncludeBorders())
        {
            // Each border side is copied as a whole border object and flagged on the target, so
            // later fill-only-unset merges see it as taken.
            if (source.IsSet(MergeState.Border1))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                target.SetFlag(MergeState.Border8);
            }
            if (source.IsSet(MergeState.Border32))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code32).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code32));
                target.SetFlag(MergeState.Border32);
            }
            if (source.IsSet(MergeState.Border16))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code16).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code16));
                target.SetFlag(MergeState.Border16);
            }
        }
        if (source.IsSet(MergeState.Fill) && source.IncludeFill())
        {
            if (source.IsSet(MergeState.FillPattern))
            {
                // The pattern is written before the pattern-color check below. That check reads
                // the target's pattern, so it sees the source's pattern when one was flagged.
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                // Routing rule: if the target's pattern is Code9 or Code1, the source's pattern
                // color becomes the target's FillColor and the pattern is forced to Code1. Any
                // other pattern keeps it as a PatternColor. Example: the target's pattern is Code9
                // and the source flags only PatternColor. The target then becomes Code1, with
                // FillColor equal to the source's PatternColor.
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
                else
                {
                    target.PatternColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.PatternColor);
                }
            }
        }
        // The three alignment-related fields are gated independently by their own flags, but all
        // share the IncludeAlignment switch.
        if (source.IsSet(MergeState.HorizontalAlignment) && source.IncludeAlignment())
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment) && source.IncludeAlignment())
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText) && source.IncludeAlignment())
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.IsSet(MergeState.NumberFormat) && source.IncludeNumberFormat())
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Plain overlay. Every field whose flag is set on the source overwrites the target, with no
    /// regard to what the target already holds. MergeStyleRule uses it to lay a resolved rule
    /// format over the base format. It also carries gradient fills across, which the override and
    /// tracked variants do not.
    /// </summary>
    internal static void CopyFormatFrom(CellFormat5 target, CellFormat5 source)
    {
        if (source.IsSet(MergeState.Font))
        {
            if (source.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            if (source.IsSet(MergeState.Border1))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                target.SetFlag(MergeState.Border8);
            }
            if (source.IsSet(MergeState.Border32))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code32).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code32));
                target.SetFlag(MergeState.Border32);
            }
            if (source.IsSet(MergeState.Border16))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code16).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code16));
                target.SetFlag(MergeState.Border16);
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            // Any source fill first switches off a gradient already on the target, so a flagged
            // pattern or color fill replaces it instead of sitting under it.
            if (target.IsGradient())
            {
                target.SetGradient(false);
            }
            if (source.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                // Same pattern-color routing as in CopyFormatOverride, but the gradient is also
                // switched off explicitly here.
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetGradient(false);
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
                else
                {
                    target.PatternColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.PatternColor);
                }
            }
        }
        // The gradient is detected through IsGradient, not a MergeState flag, and runs after the
        // fill block. So a gradient source turns the gradient back on even if the step above had
        // just cleared it. Both FillColor and PatternColor are flagged because the gradient sets
        // both colors.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor(source.GetGradientColor());
            target.SetFlag(MergeState.FillColor);
            target.SetGradientPatternColor(source.GetGradientPatternColor());
            target.SetFlag(MergeState.PatternColor);
        }
        if (source.IsSet(MergeState.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.IsSet(MergeState.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Fill-only-unset merge. A field is copied only when the source flags it and the target does
    /// not. The first format merged into a target wins field by field. ResolveCellRules merges
    /// matching rules in ascending priority value. If priority 1 sets bold and priority 2 sets bold
    /// off plus italic, the result is bold from rule 1 and italic from rule 2.
    /// </summary>
    internal static void CopyMissingFormat(CellFormat5 target, CellFormat5 source)
    {
        if (source.IsSet(MergeState.Font))
        {
            // A target flag, whatever wrote it, blocks the copy. Formats already carrying a
            // setting are never changed for that field.
            if (source.IsSet(MergeState.FontName) && !target.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize) && !target.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor) && !target.IsSet(MergeState.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold) && !target.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic) && !target.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline) && !target.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout) && !target.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript) && !target.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            if (source.IsSet(MergeState.Border1) && !target.IsSet(MergeState.Border1))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2) && !target.IsSet(MergeState.Border2))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4) && !target.IsSet(MergeState.Border4))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8) && !target.IsSet(MergeState.Border8))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                target.SetFlag(MergeState.Border8);
            }
            if (source.IsSet(MergeState.Border32) && !target.IsSet(MergeState.Border32))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code32).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code32));
                target.SetFlag(MergeState.Border32);
            }
            if (source.IsSet(MergeState.Border16) && !target.IsSet(MergeState.Border16))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code16).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code16));
                target.SetFlag(MergeState.Border16);
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            // Pattern and fill color are judged separately. A target may take the source's pattern
            // while keeping its own fill color, or the reverse.
            if (source.IsSet(MergeState.FillPattern) && !target.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor) && !target.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                // This uses the same Code9/Code1 routing as the other copies, but both branches
                // respect existing values. PatternColor is filled only if unset. The redirect to
                // FillColor, which also forces Code1 and clears the gradient, happens only if
                // FillColor is unset.
                if (target.GetFillPattern() != MenuCommand.Code9 && target.GetFillPattern() != MenuCommand.Code1)
                {
                    if (!target.IsSet(MergeState.PatternColor))
                    {
                        target.PatternColor.CopyFrom(source.PatternColor);
                        target.SetFlag(MergeState.PatternColor);
                    }
                }
                else if (!target.IsSet(MergeState.FillColor))
                {
                    target.SetGradient(false);
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
            }
        }
        // The gradient is not gated by the target's flags. A gradient source overwrites the fill
        // colors even when an earlier merge had already set them, and it flags both colors.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor(source.GetGradientColor());
            target.SetFlag(MergeState.FillColor);
            target.SetGradientPatternColor(source.GetGradientPatternColor());
            target.SetFlag(MergeState.PatternColor);
        }
        if (source.IsSet(MergeState.HorizontalAlignment) && !target.IsSet(MergeState.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment) && !target.IsSet(MergeState.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText) && !target.IsSet(MergeState.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.IsSet(MergeState.NumberFormat) && !target.IsSet(MergeState.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Mixed merge. Font fields other than color fill only unset target fields, while font color is
    /// compared against the reference format. Borders, fill pattern, gradient, alignment, wrap and
    /// number format overwrite. Fill color is copied only when unset. The reference is read only
    /// for its font color.
    /// </summary>
    internal static void CopyFormatWithConflictCheck(CellFormat5 target, CellFormat5 source, CellFormat5 reference)
    {
        if (source.IsSet(MergeState.Font))
        {
            if (source.IsSet(MergeState.FontName) && !target.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize) && !target.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            // The font color counts as free to replace when the target has not created a font yet,
            // or when its font color still equals the reference's font color. Example: if the
            // reference font is black and the target font is still black, the source color is
            // copied. A target font set to red keeps red.
            if (source.IsSet(MergeState.FontColor) && (target.GetFontIfCreated() == null || target.GetFontIfCreated().Color.IsSameColor(reference.GetFont().Color)))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold) && !target.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic) && !target.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline) && !target.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout) && !target.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript) && !target.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            if (source.IsSet(MergeState.Border1))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                target.SetFlag(MergeState.Border8);
            }
            if (source.IsSet(MergeState.Border32))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code32).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code32));
                target.SetFlag(MergeState.Border32);
            }
            if (source.IsSet(MergeState.Border16))
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code16).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code16));
                target.SetFlag(MergeState.Border16);
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            // The pattern is overwritten unconditionally, while the fill color on the next check
            // is copied only if the target lacks one. A target can therefore end up with the
            // source's pattern and its own earlier fill color.
            if (source.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor) && !target.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                // Unlike CopyMissingFormat, this routing ignores the target's existing colors. A
                // flagged source PatternColor always lands in either FillColor or PatternColor.
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetGradient(false);
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
                else
                {
                    target.PatternColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.PatternColor);
                }
            }
        }
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor(source.GetGradientColor());
            target.SetFlag(MergeState.FillColor);
            target.SetGradientPatternColor(source.GetGradientPatternColor());
            target.SetFlag(MergeState.PatternColor);
        }
        if (source.IsSet(MergeState.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.IsSet(MergeState.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Same merge as CopyFormatWithConflictCheck except for borders. Here a border side is copied
    /// only when the target's border on that side has line style 0, not unconditionally. Font color
    /// uses the same reference comparison, and fill, gradient, alignment and number format
    /// overwrite in the same way.
    /// </summary>
    internal static void CopyFormatIfEmpty(CellFormat5 target, CellFormat5 source, CellFormat5 reference)
    {
        if (source.IsSet(MergeState.Font))
        {
            if (source.IsSet(MergeState.FontName) && !target.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize) && !target.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor) && (target.GetFontIfCreated() == null || target.GetFontIfCreated().Color.IsSameColor(reference.GetFont().Color)))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold) && !target.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic) && !target.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline) && !target.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout) && !target.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript) && !target.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            // The test reads the target border's actual line style rather than its MergeState
            // flag. A border flagged on the target but still at line style 0 is still replaced.
            if (source.IsSet(MergeState.Border1) && target.GetBorders().GetBorder(PermissionFlags2.Code1).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2) && target.GetBorders().GetBorder(PermissionFlags2.Code2).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4) && target.GetBorders().GetBorder(PermissionFlags2.Code4).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8) && target.GetBorders().GetBorder(PermissionFlags2.Code8).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                target.SetFlag(MergeState.Border8);
            }
            if (source.IsSet(MergeState.Border32) && target.GetBorders().GetBorder(PermissionFlags2.Code32).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code32).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code32));
                target.SetFlag(MergeState.Border32);
            }
            if (source.IsSet(MergeState.Border16) && target.GetBorders().GetBorder(PermissionFlags2.Code16).GetLineStyle() == 0)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code16).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code16));
                target.SetFlag(MergeState.Border16);
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            if (source.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor) && !target.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetGradient(false);
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
                else
                {
                    target.PatternColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.PatternColor);
                }
            }
        }
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetGradientColor(source.GetGradientColor());
            target.SetFlag(MergeState.FillColor);
            target.SetGradientPatternColor(source.GetGradientPatternColor());
            target.SetFlag(MergeState.PatternColor);
        }
        if (source.IsSet(MergeState.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
        if (source.IsSet(MergeState.NumberFormat))
        {
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
            target.SetNumberFormat(source.GetNumberFormat());
        }
    }

    /// <summary>
    /// Overlay of font and fill, with borders limited by borderSpec. Each border side that is
    /// written records colorIndex, cast to int, in borderOwners under that side's code, so the
    /// caller can tell which entry last wrote each side. Alignment, wrap, number format and
    /// gradient are not copied here.
    /// </summary>
    internal static void CopyFormatTracked(CellFormat5 target, CellFormat5 source, BorderSpec borderSpec, ColorIndex colorIndex, Hashtable borderOwners)
    {
        if (source.IsSet(MergeState.Font))
        {
            if (source.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            // A side is copied only when the source flags it and borderSpec allows that outer
            // side. The owner entry is then replaced, so the last call to write a side owns it.
            if (source.IsSet(MergeState.Border1) && borderSpec.HasBorder1)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                borderOwners[PermissionFlags2.Code1] = (int)colorIndex;
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2) && borderSpec.HasBorder2)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                borderOwners[PermissionFlags2.Code2] = (int)colorIndex;
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4) && borderSpec.HasBorder4)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                borderOwners[PermissionFlags2.Code4] = (int)colorIndex;
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8) && borderSpec.HasBorder8)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                borderOwners[PermissionFlags2.Code8] = (int)colorIndex;
                target.SetFlag(MergeState.Border8);
            }
            // The source's vertical inner border fills Code4 and Code8 only where borderSpec asks
            // for an inner border and not an outer one on that side. An outer border copied above
            // is never replaced by the inner one.
            if (source.GetBorders().GetVerticalBorder() != null)
            {
                if (borderSpec.HasInnerBorder4 && !borderSpec.HasBorder4)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetVerticalBorder());
                    borderOwners[PermissionFlags2.Code4] = (int)colorIndex;
                    target.SetFlag(MergeState.Border4);
                }
                if (borderSpec.HasInnerBorder8 && !borderSpec.HasBorder8)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetVerticalBorder());
                    borderOwners[PermissionFlags2.Code8] = (int)colorIndex;
                    target.SetFlag(MergeState.Border8);
                }
            }
            // The horizontal inner border is treated the same way for Code1 and Code2, under the
            // same inner-but-not-outer test.
            if (source.GetBorders().GetHorizontalBorder() != null)
            {
                if (borderSpec.HasInnerBorder1 && !borderSpec.HasBorder1)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    borderOwners[PermissionFlags2.Code1] = (int)colorIndex;
                    target.SetFlag(MergeState.Border1);
                }
                if (borderSpec.HasInnerBorder2 && !borderSpec.HasBorder2)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    borderOwners[PermissionFlags2.Code2] = (int)colorIndex;
                    target.SetFlag(MergeState.Border2);
                }
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            if (source.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                // The pattern-color routing matches the override variant and does not clear a
                // gradient. The return only ends the method early, since nothing follows the fill
                // block.
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                    return;
                }
                target.PatternColor.CopyFrom(source.PatternColor);
                target.SetFlag(MergeState.PatternColor);
            }
        }
    }

    /// <summary>
    /// Same border tracking as CopyFormatTracked, but the owner value is an int given directly
    /// instead of a cast ColorIndex. After the fill it also copies horizontal and vertical
    /// alignment and wrap. It does not copy the number format or the gradient.
    /// </summary>
    internal static void CopyFormatTrackedByValue(CellFormat5 target, CellFormat5 source, BorderSpec borderSpec, int owner, Hashtable borderOwners)
    {
        if (source.IsSet(MergeState.Font))
        {
            if (source.IsSet(MergeState.FontName))
            {
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            }
            if (source.IsSet(MergeState.FontSize))
            {
                target.GetFont().SetSize(source.GetFont().GetSize());
            }
            if (source.IsSet(MergeState.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.SetFlag(MergeState.FontColor);
            }
            if (source.IsSet(MergeState.FontBold))
            {
                target.GetFont().SetBold(source.GetFont().GetBold());
            }
            if (source.IsSet(MergeState.FontItalic))
            {
                target.GetFont().SetItalic(source.GetFont().GetItalic());
            }
            if (source.IsSet(MergeState.FontUnderline))
            {
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            }
            if (source.IsSet(MergeState.FontStrikeout))
            {
                target.GetFont().SetStrikeout(source.GetFont().GetStrikeout());
            }
            if (source.IsSet(MergeState.FontScript))
            {
                target.GetFont().SetScript(source.GetFont().GetScript());
            }
        }
        if (source.IsSet(MergeState.Borders))
        {
            if (source.IsSet(MergeState.Border1) && borderSpec.HasBorder1)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code1));
                // The border-owner table is keyed by the border code, and the value written is the
                // supplied owner as is.
                borderOwners[PermissionFlags2.Code1] = owner;
                target.SetFlag(MergeState.Border1);
            }
            if (source.IsSet(MergeState.Border2) && borderSpec.HasBorder2)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code2));
                borderOwners[PermissionFlags2.Code2] = owner;
                target.SetFlag(MergeState.Border2);
            }
            if (source.IsSet(MergeState.Border4) && borderSpec.HasBorder4)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code4));
                borderOwners[PermissionFlags2.Code4] = owner;
                target.SetFlag(MergeState.Border4);
            }
            if (source.IsSet(MergeState.Border8) && borderSpec.HasBorder8)
            {
                target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetBorder(PermissionFlags2.Code8));
                borderOwners[PermissionFlags2.Code8] = owner;
                target.SetFlag(MergeState.Border8);
            }
            if (source.GetBorders().GetVerticalBorder() != null)
            {
                if (borderSpec.HasInnerBorder4 && !borderSpec.HasBorder4)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code4).CopyFrom(source.GetBorders().GetVerticalBorder());
                    borderOwners[PermissionFlags2.Code4] = owner;
                    target.SetFlag(MergeState.Border4);
                }
                if (borderSpec.HasInnerBorder8 && !borderSpec.HasBorder8)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code8).CopyFrom(source.GetBorders().GetVerticalBorder());
                    borderOwners[PermissionFlags2.Code8] = owner;
                    target.SetFlag(MergeState.Border8);
                }
            }
            if (source.GetBorders().GetHorizontalBorder() != null)
            {
                if (borderSpec.HasInnerBorder1 && !borderSpec.HasBorder1)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code1).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    borderOwners[PermissionFlags2.Code1] = owner;
                    target.SetFlag(MergeState.Border1);
                }
                if (borderSpec.HasInnerBorder2 && !borderSpec.HasBorder2)
                {
                    target.GetBorders().GetBorder(PermissionFlags2.Code2).CopyFrom(source.GetBorders().GetHorizontalBorder());
                    borderOwners[PermissionFlags2.Code2] = owner;
                    target.SetFlag(MergeState.Border2);
                }
            }
        }
        if (source.IsSet(MergeState.Fill))
        {
            if (source.IsSet(MergeState.FillPattern))
            {
                target.SetFillPattern(source.GetFillPattern());
            }
            if (source.IsSet(MergeState.FillColor))
            {
                target.FillColor.CopyFrom(source.FillColor);
                target.SetFlag(MergeState.FillColor);
            }
            if (source.IsSet(MergeState.PatternColor))
            {
                if (target.GetFillPattern() == MenuCommand.Code9 || target.GetFillPattern() == MenuCommand.Code1)
                {
                    target.SetFillPattern(MenuCommand.Code1);
                    target.FillColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.FillColor);
                }
                else
                {
                    target.PatternColor.CopyFrom(source.PatternColor);
                    target.SetFlag(MergeState.PatternColor);
                }
            }
        }
        if (source.IsSet(MergeState.HorizontalAlignment))
        {
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        }
        if (source.IsSet(MergeState.VerticalAlignment))
        {
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        }
        if (source.IsSet(MergeState.WrapText))
        {
            target.SetWrapText(source.GetWrapText());
        }
    }

    /// <summary>
    /// Returns the first band, in list order, that has any range containing the cell. It returns
    /// null for a null cell or when no range matches. Only the band is returned, not which of its
    /// ranges matched.
    /// </summary>
    internal static Band FindRuleRangeAt(Worksheet4 worksheet, Cell cell)
    {
        if (cell == null)
        {
            return null;
        }
        SegmentList ruleGroups = worksheet.GetConditionalFormats();
        for (int i = 0; i < ruleGroups.Count; i++)
        {
            Band band = ruleGroups.GetAt(i);
            for (int j = 0; j < band.Ranges.Count; j++)
            {
                CellArea2 area = (CellArea2)band.Ranges[j];
                // The bounds are inclusive on all four sides. Example: for a range with rows 2 to
                // 5 and columns 1 to 3, the cell at row 5, column 3 matches, and the cell at row
                // 6, column 3 does not.
                if (area.StartRow <= cell.GetRow() && area.EndRow >= cell.GetRow() && area.StartColumn <= cell.GetColumn() && area.EndColumn >= cell.GetColumn())
                {
                    return band;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Insertion sort into a new list, ascending by GetPriority. The input list is left unchanged.
    /// Because the scan moves past equal priorities, rules with the same priority keep their input
    /// order. Example: priorities 3a, 1, 3b, 2 give 1, 2, 3a, 3b. Each insertion scans from the
    /// start, so the cost grows with the square of the rule count.
    /// </summary>
    internal static ArrayList SortRulesByPriority(ArrayList rules)
    {
        ArrayList sorted = new ArrayList();
        for (int i = 0; i < rules.Count; i++)
        {
            Cell4 rule = (Cell4)rules[i];
            int position = 0;
            // The less-or-equal test puts a new rule after every existing rule of the same
            // priority. That is what keeps equal priorities stable.
            while (position < sorted.Count && ((Cell4)sorted[position]).GetPriority() <= rule.GetPriority())
            {
                position++;
            }
            sorted.Insert(position, rule);
        }
        return sorted;
    }

    /// <summary>
    /// Returns null only for a null cell. Otherwise it always returns a RuleResult, holding the
    /// format built from matching format rules (or null if none matched) and the table of styles
    /// gathered. ResultFormat is left null for MergeStyleRule to fill in.
    /// </summary>
    internal static RuleResult ResolveCellRules(Worksheet4 worksheet, Cell cell, PivotFormatConverter pivotFormats)
    {
        if (cell == null)
        {
            return null;
        }
        SegmentList ruleGroups = worksheet.GetConditionalFormats();
        CalcEngine engine = worksheet.GetWorkbook().GetCalcEngine();
        // The calc engine is switched on before any rule formula is evaluated. This method does
        // not switch it back.
        engine.SetEnabled(true);
        CellFormat5 format = null;
        CellStyle3 style = null;
        ArrayList rules = new ArrayList();
        // The style table has at most one entry per style kind under a fixed key. A stop-if-true
        // style is the exception: it is stored under its own ToString text.
        Hashtable styles = new Hashtable();
        // Supplied pivot format records replace the worksheet's conditional formats entirely. The
        // two sources are never combined for one cell.
        if (pivotFormats == null)
        {
            for (int i = 0; i < ruleGroups.Count; i++)
            {
                Band band = ruleGroups.GetAt(i);
                for (int j = 0; j < band.Ranges.Count; j++)
                {
                    CellArea2 area = (CellArea2)band.Ranges[j];
                    if (area.StartRow <= cell.GetRow() && area.EndRow >= cell.GetRow() && area.StartColumn <= cell.GetColumn() && area.EndColumn >= cell.GetColumn())
                    {
                        rules.AddRange(band.GetRules());
                        // The loop stops at the first containing range, so a band whose ranges
                        // overlap at this cell adds its rules once, not once per range.
                        break;
                    }
                }
            }
        }
        else
        {
            for (int k = 0; k < pivotFormats.Count; k++)
            {
                PivotFormatRecord record = pivotFormats.GetAt(k);
                for (int l = 0; l < record.RuleBand.Ranges.Count; l++)
                {
                    CellArea2 pivotArea = (CellArea2)record.RuleBand.Ranges[l];
                    if (pivotArea.StartRow <= cell.GetRow() && pivotArea.EndRow >= cell.GetRow() && pivotArea.StartColumn <= cell.GetColumn() && pivotArea.EndColumn >= cell.GetColumn())
                    {
                        rules.AddRange(record.RuleBand.GetRules());
                        break;
                    }
                }
            }
        }
        // If no rules apply, the method skips evaluation and returns a null format with an empty
        // style table.
        if (rules.Count > 0)
        {
            ArrayList sortedRules = SortRulesByPriority(rules);
            for (int m = 0; m < sortedRules.Count; m++)
            {
                Cell4 rule = (Cell4)sortedRules[m];
                Band ruleBand = rule.OwnerBand;
                // This finds the first range of the rule's owning band that contains the cell.
                // That range is handed to EvaluateRule, which passes it to the icon set, data bar
                // and color scale styles it builds.
                CellArea2 ruleArea = default(CellArea2);
                for (int n = 0; n < ruleBand.Ranges.Count; n++)
                {
                    ruleArea = (CellArea2)ruleBand.Ranges[n];
                    if (ruleArea.StartRow <= cell.GetRow() && ruleArea.EndRow >= cell.GetRow() && ruleArea.StartColumn <= cell.GetColumn() && ruleArea.EndColumn >= cell.GetColumn())
                    {
                        break;
                    }
                }
                // The value is the rule's CellFormat5 when a formula or cell-value rule matches, a
                // new style object for icon set, data bar and color scale rules, and null when
                // nothing applies.
                object value = EvaluateRule(worksheet, cell, rule, engine, ruleArea);
                if (value != null)
                {
                    bool isFormat;
                    if (isFormat = (value is CellFormat5))
                    {
                        if (format == null)
                        {
                            format = new CellFormat5(worksheet.GetWorkbook());
                        }
                        // Rules arrive in ascending priority value, and CopyMissingFormat never
                        // replaces a field that is already set. So for each field, the earliest
                        // matching rule wins.
                        CopyMissingFormat(format, (CellFormat5)value);
                    }
                    // Stop-if-true ends evaluation at the first matching rule with the flag. Any
                    // style collected from earlier rules stays in the returned table, for format
                    // and style rules alike.
                    if (rule.GetStopIfTrue())
                    {
                        if (isFormat)
                        {
                            return new RuleResult(format, styles, null);
                        }
                        // A stop-if-true style is stored under its ToString text, not one of the
                        // fixed kind keys used below. An earlier entry under the same text is
                        // kept.
                        if (!styles.ContainsKey(value.ToString()))
                        {
                            styles[value.ToString()] = value;
                        }
                        return new RuleResult(null, styles, null);
                    }
                    else if (!isFormat)
                    {
                        style = (CellStyle3)value;
                        // A color scale is dropped when a format rule evaluated earlier already
                        // set a fill. A color scale evaluated first is still kept even if a later
                        // rule sets a fill. Data bars and icon sets are not affected by this
                        // check.
                        if (format == null || !format.IsSet(MergeState.Fill) || !(style is ColorScaleStyle))
                        {
                            if (style != null)
                            {
                                // Only the first style of each kind, in priority order, is stored.
                                // Later rules of the same kind are evaluated but ignored.
                                if (style is ColorScaleStyle && !styles.Contains("ColorScaledStyle"))
                                {
                                    styles["ColorScaledStyle"] = style;
                                }
                                else if (style is DataBarStyle && !styles.Contains("DataBarStyle"))
                                {
                                    styles["DataBarStyle"] = style;
                                }
                                else if (style is IconSetStyle && !styles.Contains("IconSetStyle"))
                                {
                                    styles["IconSetStyle"] = style;
                                }
                            }
                        }
                    }
                }
            }
        }
        return new RuleResult(format, styles, null);
    }

    /// <summary>
    /// Normalises a cell's evaluated value before comparison. A string that StringHelper.IsNumeric
    /// accepts is parsed with TextUtil.ParseNumber, and an Int32 is widened to double. Everything
    /// else, including null and non-numeric strings, is returned unchanged. Example: the text "12"
    /// comes back as a parsed number, the int 7 as 7.0, and "abc" as "abc".
    /// </summary>
    private static object GetComparableValue(Cell cell)
    {
        object value = cell.GetEvaluatedValue();
        if (value != null)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.String:
                    if (StringHelper.IsNumeric((string)value))
                    {
                        return TextUtil.ParseNumber((string)value);
                    }
                    break;
                case TypeCode.Int32:
                    // Widening means an Int32 cell value reaches CriteriaComparer as a double, the
                    // same form as other numeric values.
                    value = (double)(int)value;
                    break;
            }
        }
        return value;
    }

    /// <summary>
    /// Checks a cell value against two bounds, inclusive at both ends, after putting the bounds in
    /// order. It returns false whenever any comparison gives null or a non-bool, and for any
    /// operator name other than Between and NotBetween. So NotBetween is false, not true, when
    /// values cannot be compared.
    /// </summary>
    private static bool IsBetweenMatch(string operatorName, object first, object second, Cell cell, bool compareOption)
    {
        object cellValue = GetComparableValue(cell);
        object ordered = CriteriaComparer.EvaluateCriterion(first, second, "<=", compareOption);
        if (ordered == null)
        {
            return false;
        }
        if (!(ordered is bool))
        {
            return false;
        }
        // Bounds given in reverse order are swapped, so the result does not depend on their order.
        // Example: for bounds 10 and 5 with cell value 7, the test 10 <= 5 is false, so the bounds
        // swap to 5 and 10. Then 5 <= 7 and 7 <= 10 both hold: Between is true and NotBetween is
        // false.
        if (!(bool)ordered)
        {
            object swap = first;
            first = second;
            second = swap;
        }
        object aboveLower = CriteriaComparer.EvaluateCriterion(first, cellValue, "<=", compareOption);
        object belowUpper = CriteriaComparer.EvaluateCriterion(cellValue, second, "<=", compareOption);
        if (aboveLower != null && belowUpper != null)
        {
            if (aboveLower is bool && belowUpper is bool)
            {
                if (!(operatorName == "Between"))
                {
                    if (!(operatorName == "NotBetween"))
                    {
                        return false;
                    }
                    // NotBetween is the exact negation of the inclusive range test. A value equal
                    // to a bound counts as between, so NotBetween is false for it.
                    if ((bool)aboveLower && (bool)belowUpper)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    if ((bool)aboveLower && (bool)belowUpper)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// The cell's normalised value is the left operand and the rule's operand the right. A "&gt;"
    /// rule with operand 10 matches a cell value of 11 and does not match 10. A null or non-bool
    /// comparer result counts as no match.
    /// </summary>
    private static bool IsComparisonMatch(string operatorName, object operand, Cell cell, bool compareOption)
    {
        object result = null;
        result = CriteriaComparer.EvaluateCriterion(GetComparableValue(cell), operand, operatorName, compareOption);
        return result != null && result is bool && (bool)result;
    }

    /// <summary>
    /// Evaluates one rule against one cell. It returns the rule's format when a formula or
    /// cell-value rule matches, a new style object for icon set, data bar and color scale rules,
    /// and null otherwise.
    /// </summary>
    private static object EvaluateRule(Worksheet4 worksheet, Cell cell, Cell4 rule, CalcEngine engine, CellArea2 area)
    {
        // The rule is parsed before its Kind is read, because the type of evaluation below is
        // chosen from Kind.
        rule.EnsureParsed();
        CellKind4 kind = rule.Kind;
        // Any kind other than these four is treated as a formula rule. Formula1 is evaluated in
        // the cell's context and converted to a boolean under the workbook's case-sensitivity
        // setting. The rule's format is returned only for a true result.
        if (kind != CellKind4.CellValue && kind != CellKind4.ColorScale && kind != CellKind4.DataBar && kind != CellKind4.IconSet)
        {
            if (rule.GetFormula1() == null)
            {
                return null;
            }
            // Formula1 is parsed again on every evaluation, relative to the cell being tested.
            FormulaNode node = worksheet.GetWorkbook().GetFormulaParser().Parse(cell, rule.GetFormula1(), -1);
            object result = null;
            if (node != null)
            {
                result = engine.Evaluate(node, cell);
                if (result != null)
                {
                    result = ValueConverter.ToBoolean(result, worksheet.GetWorkbook().GetSettings().GetCalcOptions().IsCaseSensitive());
                }
            }
            // A null, a non-bool or a false result from the formula all mean the rule does not
            // apply.
            if (result != null && result is bool && (bool)result)
            {
                return rule.Format;
            }
            return null;
        }
        // Each style is built anew for every cell, from the rule definition, the engine, the cell
        // and the range found by the caller. A style rule whose definition is null falls through
        // to the operator check below.
        if (rule.GetKind() == CellKind4.IconSet && rule.GetIconSet() != null)
        {
            return new IconSetStyle(rule.GetIconSet(), engine, cell, area);
        }
        if (rule.GetKind() == CellKind4.DataBar && rule.GetDataBar() != null)
        {
            return new DataBarStyle(rule.GetDataBar(), engine, cell, area);
        }
        if (rule.GetKind() == CellKind4.ColorScale && rule.GetColorScale() != null)
        {
            return new ColorScaleStyle(rule.GetColorScale(), engine, cell, area);
        }
        // Cell-value rules need both an operator and Formula1. Without either, the method returns
        // null.
        if (rule.GetOperator() != CellFlag.None && rule.GetFormula1() != null)
        {
            // The operator text defaults to "=", which is the value the Equal case relies on.
            string c = "=";
            // true means a single comparison against one operand. The Between and NotBetween cases
            // set it false, so they are checked against two bounds.
            bool flag = true;
            switch (rule.GetOperator())
            {
                case CellFlag.Between:
                    c = "Between";
                    flag = false;
                    break;
                case CellFlag.Equal:
                    flag = true;
                    break;
                case CellFlag.Greater:
                    c = ">";
                    flag = true;
                    break;
                case CellFlag.GreaterOrEqual:
                    c = ">=";
                    flag = true;
                    break;
                case CellFlag.Less:
                    c = "<";
                    flag = true;
                    break;
                case CellFlag.LessOrEqual:
                    c = "<=";
                    flag = true;
                    break;
                case CellFlag.NotBetween:
                    c = "NotBetween";
                    flag = false;
                    break;
                case CellFlag.NotEqual:
                    c = "<>";
                    flag = true;
                    break;
                default:
                    return false;
            }
            if (flag)
            {
                // The single operand comes from Formula1, evaluated in the cell's context. The
                // comparison uses the workbook's case-sensitivity option.
                FormulaNode node = worksheet.GetWorkbook().GetFormulaParser().Parse(cell, rule.GetFormula1(), -1);
                object operand = engine.Evaluate(node, cell);
                if (IsComparisonMatch(c, operand, cell, worksheet.GetWorkbook().GetSettings().GetCalcOptions().IsCaseSensitive()))
                {
                    return rule.Format;
                }
            }
            else
            {
                // For the range operators, Formula1 and Formula2 are each parsed and evaluated
                // separately. IsBetweenMatch then puts the two results in order before testing the
                // cell value.
                FormulaNode firstNode = worksheet.GetWorkbook().GetFormulaParser().Parse(cell, rule.GetFormula1(), -1);
                object firstOperand = engine.Evaluate(firstNode, cell);
                FormulaNode secondNode = worksheet.GetWorkbook().GetFormulaParser().Parse(cell, rule.GetFormula2(), -1);
                object secondOperand = engine.Evaluate(secondNode, cell);
                if (IsBetweenMatch(c, firstOperand, secondOperand, cell, worksheet.GetWorkbook().GetSettings().GetCalcOptions().IsCaseSensitive()))
                {
                    return rule.Format;
                }
            }
        }
        return null;
    }
}
