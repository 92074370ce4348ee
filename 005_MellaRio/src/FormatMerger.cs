/*
 * Works out the effective format of a worksheet cell from its base format and the
 * conditional-format rules whose ranges cover it. EvaluateConditions gathers the rules of every
 * range run containing the cell, orders them by priority and hands each to EvaluateCondition,
 * which returns the rule's format, a color-scale, data-bar or icon-set renderer, or null. Formats
 * from matching rules are folded together so that earlier rules win. ResolveStyleChain then lays
 * that combined format over the base format, or over a copy of it, with MergeStyleAttributes. The
 * other Merge methods copy the same attributes but differ in when they overwrite, and all members
 * are static and keep no state between calls.
 */
using System;
using System.Collections;

/// <summary>
/// Stateless helper; every member is static and works only on the objects passed in, so calls need
/// no set-up or ordering.
/// </summary>
internal class FormatMerger
{
    /// <summary>
    /// Hashtable keys under which EvaluateConditions stores the renderer of each kind; a key is
    /// filled only once, so the first renderer of that kind in priority order is the one kept.
    /// </summary>
    private const string ColorScaleKey = "";
    private const string DataBarKey = "";
    private const string IconSetKey = "";

    /// <summary>
    /// Operator strings handed to CellReader.Compare by IsInRange: the first tests whether the two
    /// bounds are already in order, the other two compare the cell value against the lower and the
    /// upper bound.
    /// </summary>
    private const string RangeOrderOperator = "";
    private const string LowerBoundOperator = "";
    private const string UpperBoundOperator = "";
    /// <summary>
    /// Comparison names IsInRange checks its comparison argument against to decide between the
    /// inside-range and outside-range result; any other name makes it return false.
    /// </summary>
    private const string BetweenOperatorName = "";
    private const string NotBetweenOperatorName = "";

    /// <summary>
    /// Comparison strings EvaluateCondition picks from the rule's operator; the default is kept for
    /// Equal, and the two range ones are passed to IsInRange rather than to CellReader.Compare.
    /// </summary>
    private const string DefaultComparison = "";
    private const string BetweenComparison = "";
    private const string NotEqualComparison = "";
    private const string GreaterThanComparison = "";
    private const string LessThanComparison = "";
    private const string GreaterOrEqualComparison = "";
    private const string NotBetweenComparison = "";
    private const string LessOrEqualComparison = "";

    /// <summary>
    /// Returns a MergeResult whose ResultFormat is the format to draw the cell with. When copyBase
    /// is false the conditional attributes are written straight into baseFormat, so the caller's
    /// object changes; when true a fresh CellFormat7 receives a copy first and baseFormat stays
    /// untouched. Any renderers found by EvaluateConditions travel in the same result.
    /// </summary>
    public static MergeResult ResolveStyleChain(WorksheetRecord sheet, Cell3 cell, CellFormat7 baseFormat, bool copyBase)
    {
        // Without a cell there are no rules to test, so the base format is handed back unchanged
        // with no conditional format and no renderers.
        if (cell == null)
            return new MergeResult(null, null, baseFormat);

        // Gathers and evaluates every rule covering the cell; its result already carries the
        // combined conditional format and the renderer table.
        MergeResult result = EvaluateConditions(sheet, cell);
        if (result == null)
            return new MergeResult(null, null, baseFormat);

        // No matching rule produced a format, possibly because only renderers matched, so the base
        // format is used as it stands while the renderers found are kept.
        if (result.ConditionalFormat == null)
        {
            result.ResultFormat = baseFormat;
            return result;
        }

        CellFormat7 target = baseFormat;
        CellFormat7 conditional = result.ConditionalFormat;
        // The copy is built on the sheet's rows and then filled from baseFormat, so the merge
        // below cannot leak into a format other cells may share.
        if (copyBase)
        {
            target = new CellFormat7(sheet.GetRows());
            target.CopyFrom(baseFormat);
        }

        // MergeStyleAttributes overwrites, so every attribute the conditional format has set
        // replaces the base value, while attributes it leaves unset keep the base value.
        MergeStyleAttributes(target, conditional);
        result.ResultFormat = target;
        return result;
    }

    /// <summary>
    /// Overwrites target with every attribute that source marks as set, group by group. Unlike
    /// MergeStyleAttributes, each group also requires source to actually hold that part (HasFont,
    /// HasBorders, HasFill, HasAlignment, HasNumberFormat), and no gradient is copied. Only color
    /// and border copies call MarkSet on target explicitly.
    /// </summary>
    internal static void MergeStyleProperties(CellFormat7 target, CellFormat7 source)
    {
        // The group flag and the per-attribute flag are both required, so a source with Font set
        // but no FontBold flag leaves the target's boldness alone.
        if (source.IsSet(ColorFlag.Font) && source.HasFont())
        {
            if (source.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            if (source.IsSet(ColorFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        // Each edge is copied as a whole border object and then marked as set on target, so later
        // merges that test IsSet see the edge as taken.
        if (source.IsSet(ColorFlag.Borders) && source.HasBorders())
        {
            if (source.IsSet(ColorFlag.LeftBorder))
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder))
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder))
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder))
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                target.MarkSet(ColorFlag.BottomBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalUpBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalUp));
                target.MarkSet(ColorFlag.DiagonalUpBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalDownBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalDown));
                target.MarkSet(ColorFlag.DiagonalDownBorder);
            }
        }

        // Fill pattern is applied before the colors, so the background-color branch below sees the
        // pattern source just supplied rather than the target's old one.
        if (source.IsSet(ColorFlag.Fill) && source.HasFill())
        {
            if (source.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            // A background color lands in different slots depending on the target pattern: for
            // None or Solid the pattern is forced to Solid and the color goes into
            // ForegroundColor; for any other pattern it goes into BackgroundColor. Example: a
            // target with pattern None and a source background color ends up Solid with that color
            // as its foreground.
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    target.SetPattern(CellFlag2.Solid);
                    target.ForegroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.ForegroundColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }

        // Alignment attributes and wrap text are each copied on their own flag, but only when
        // source holds alignment data at all.
        if (source.IsSet(ColorFlag.HorizontalAlignment) && source.HasAlignment())
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        if (source.IsSet(ColorFlag.WrapText) && source.HasAlignment())
            target.SetWrapText(source.GetWrapText());
        if (source.IsSet(ColorFlag.VerticalAlignment) && source.HasAlignment())
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        // Number format text and its index are copied together so the two never disagree on
        // target.
        if (source.IsSet(ColorFlag.NumberFormat) && source.HasNumberFormat())
        {
            target.SetNumberFormat(source.GetNumberFormat());
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
        }
    }

    /// <summary>
    /// Overwrite merge used by ResolveStyleChain to lay the combined conditional format over the
    /// base. It copies every attribute source marks as set, without the Has* checks of
    /// MergeStyleProperties, and it also handles gradient fills: a source fill clears any target
    /// gradient, and a source gradient replaces the target fill after the plain fill has been
    /// applied.
    /// </summary>
    internal static void MergeStyleAttributes(CellFormat7 target, CellFormat7 source)
    {
        if (source.IsSet(ColorFlag.Font))
        {
            if (source.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            if (source.IsSet(ColorFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        // Same edge-by-edge overwrite as the other merges; an edge source does not mark keeps the
        // target's border.
        if (source.IsSet(ColorFlag.Borders))
        {
            if (source.IsSet(ColorFlag.LeftBorder))
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder))
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder))
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder))
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                target.MarkSet(ColorFlag.BottomBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalUpBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalUp));
                target.MarkSet(ColorFlag.DiagonalUpBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalDownBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalDown));
                target.MarkSet(ColorFlag.DiagonalDownBorder);
            }
        }

        // A source fill turns off any gradient on target first, since pattern and solid colors
        // would otherwise sit under a gradient that still wins.
        if (source.IsSet(ColorFlag.Fill))
        {
            if (target.IsGradient())
                target.SetGradient(false);
            if (source.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            // For None or Solid patterns the gradient is switched off again and the source
            // background becomes the solid foreground; other patterns keep it as a true background
            // color.
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    target.SetGradient(false);
                    target.SetPattern(CellFlag2.Solid);
                    target.ForegroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.ForegroundColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }

        // Runs after the fill block so a source gradient always ends up on target; its two colors
        // are recorded by marking ForegroundColor and BackgroundColor as set.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetFirstGradientColor(source.GetFirstGradientColor());
            target.MarkSet(ColorFlag.ForegroundColor);
            target.SetSecondGradientColor(source.GetSecondGradientColor());
            target.MarkSet(ColorFlag.BackgroundColor);
        }

        // Alignment, wrap text and number format overwrite target whenever source marks them, with
        // format text and index copied as a pair.
        if (source.IsSet(ColorFlag.HorizontalAlignment))
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        if (source.IsSet(ColorFlag.WrapText))
            target.SetWrapText(source.GetWrapText());
        if (source.IsSet(ColorFlag.VerticalAlignment))
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        if (source.IsSet(ColorFlag.NumberFormat))
        {
            target.SetNumberFormat(source.GetNumberFormat());
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
        }
    }

    /// <summary>
    /// Fill-if-unset merge used by EvaluateConditions to fold rule formats together in priority
    /// order: an attribute is copied only when source marks it and target does not yet mark it.
    /// Example: rule A (first) sets bold, rule B sets bold and red font color; the result keeps A's
    /// bold and takes B's color. Gradients are the exception and overwrite target every time.
    /// </summary>
    internal static void MergeStyleValues(CellFormat7 target, CellFormat7 source)
    {
        if (source.IsSet(ColorFlag.Font))
        {
            // Each test checks target's own flag, so whichever rule reached target first keeps its
            // value for that attribute.
            if (source.IsSet(ColorFlag.FontName) && !target.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold) && !target.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            // Font color is the one font attribute this method marks explicitly, which keeps later
            // rules from replacing it.
            if (source.IsSet(ColorFlag.FontColor) && !target.IsSet(ColorFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize) && !target.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic) && !target.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript) && !target.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline) && !target.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout) && !target.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        if (source.IsSet(ColorFlag.Borders))
        {
            if (source.IsSet(ColorFlag.LeftBorder) && !target.IsSet(ColorFlag.LeftBorder))
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder) && !target.IsSet(ColorFlag.RightBorder))
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder) && !target.IsSet(ColorFlag.TopBorder))
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder) && !target.IsSet(ColorFlag.BottomBorder))
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                target.MarkSet(ColorFlag.BottomBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalUpBorder) && !target.IsSet(ColorFlag.DiagonalUpBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalUp));
                target.MarkSet(ColorFlag.DiagonalUpBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalDownBorder) && !target.IsSet(ColorFlag.DiagonalDownBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalDown));
                target.MarkSet(ColorFlag.DiagonalDownBorder);
            }
        }

        // Pattern and foreground color follow the same first-wins rule as the other attributes.
        if (source.IsSet(ColorFlag.Fill))
        {
            if (source.IsSet(ColorFlag.FillPattern) && !target.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor) && !target.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            // A source background color is placed as in the other merges but still respects
            // earlier rules: for a None or Solid target it is used only if no foreground color is
            // set yet, otherwise only if no background color is set yet.
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    if (!target.IsSet(ColorFlag.ForegroundColor))
                    {
                        target.SetGradient(false);
                        target.SetPattern(CellFlag2.Solid);
                        target.ForegroundColor.CopyFrom(source.BackgroundColor);
                        target.MarkSet(ColorFlag.ForegroundColor);
                    }
                }
                else if (!target.IsSet(ColorFlag.BackgroundColor))
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }

        // Not guarded by any target flag, so a later rule's gradient replaces whatever fill
        // earlier rules left, and marks both color flags set.
        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetFirstGradientColor(source.GetFirstGradientColor());
            target.MarkSet(ColorFlag.ForegroundColor);
            target.SetSecondGradientColor(source.GetSecondGradientColor());
            target.MarkSet(ColorFlag.BackgroundColor);
        }

        // Alignment, wrap text and number format are copied only when target has not set them;
        // format text and index move together.
        if (source.IsSet(ColorFlag.HorizontalAlignment) && !target.IsSet(ColorFlag.HorizontalAlignment))
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        if (source.IsSet(ColorFlag.WrapText) && !target.IsSet(ColorFlag.WrapText))
            target.SetWrapText(source.GetWrapText());
        if (source.IsSet(ColorFlag.VerticalAlignment) && !target.IsSet(ColorFlag.VerticalAlignment))
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        if (source.IsSet(ColorFlag.NumberFormat) && !target.IsSet(ColorFlag.NumberFormat))
        {
            target.SetNumberFormat(source.GetNumberFormat());
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
        }
    }

    /// <summary>
    /// Mixed merge: most font attributes fill only if unset, while borders, pattern, background,
    /// gradient, alignment and number format overwrite. Font color is replaced when target has no
    /// font yet or its font color is still the same as baseFormat's font color, meaning target has
    /// not moved away from the base color.
    /// </summary>
    internal static void MergeStyleWithBase(CellFormat7 target, CellFormat7 source, CellFormat7 baseFormat)
    {
        if (source.IsSet(ColorFlag.Font))
        {
            if (source.IsSet(ColorFlag.FontName) && !target.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold) && !target.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            // FindFont is tested twice because a target without a font must take the source color
            // outright; only when a font exists is its color compared with the base font's color.
            if (source.IsSet(ColorFlag.FontColor)
                && (target.FindFont() == null || target.FindFont().Color.SameAs(baseFormat.GetFont().Color)))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize) && !target.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic) && !target.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript) && !target.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline) && !target.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout) && !target.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        // Borders overwrite here regardless of what target already has.
        if (source.IsSet(ColorFlag.Borders))
        {
            if (source.IsSet(ColorFlag.LeftBorder))
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder))
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder))
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder))
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                target.MarkSet(ColorFlag.BottomBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalUpBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalUp));
                target.MarkSet(ColorFlag.DiagonalUpBorder);
            }
            if (source.IsSet(ColorFlag.DiagonalDownBorder))
            {
                target.GetBorders().GetBorder(FieldId.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(FieldId.DiagonalDown));
                target.MarkSet(ColorFlag.DiagonalDownBorder);
            }
        }

        if (source.IsSet(ColorFlag.Fill))
        {
            // Pattern overwrites, but the foreground color on the next step is taken only if
            // target has none yet.
            if (source.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor) && !target.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            // Background color overwrites; for None or Solid patterns it becomes the solid
            // foreground and any gradient is switched off.
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    target.SetGradient(false);
                    target.SetPattern(CellFlag2.Solid);
                    target.ForegroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.ForegroundColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }

        if (source.IsGradient())
        {
            target.SetGradient(true);
            target.SetGradientStyle(source.GetGradientStyle());
            target.SetGradientVariant(source.GetGradientVariant());
            target.SetFirstGradientColor(source.GetFirstGradientColor());
            target.MarkSet(ColorFlag.ForegroundColor);
            target.SetSecondGradientColor(source.GetSecondGradientColor());
            target.MarkSet(ColorFlag.BackgroundColor);
        }

        // Alignment, wrap text and number format overwrite target whenever source marks them.
        if (source.IsSet(ColorFlag.HorizontalAlignment))
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        if (source.IsSet(ColorFlag.WrapText))
            target.SetWrapText(source.GetWrapText());
        if (source.IsSet(ColorFlag.VerticalAlignment))
            target.SetVerticalAlignment(source.GetVerticalAlignment());
        if (source.IsSet(ColorFlag.NumberFormat))
        {
            target.SetNumberFormat(source.GetNumberFormat());
            target.SetNumberFormatIndex(source.GetNumberFormatIndex());
        }
    }

    /// <summary>
    /// Overwrite merge of font, borders and fill where each border edge is chosen by the flags of
    /// position, and every edge written records style, cast to int, in borderStyles keyed by the
    /// FieldId of that edge. Alignment and number format are not copied here.
    /// </summary>
    internal static void MergeIndexedStyle(CellFormat7 target, CellFormat7 source, SheetFlags position, FontStyle3 style, Hashtable borderStyles)
    {
        if (source.IsSet(ColorFlag.Font))
        {
            if (source.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            if (source.IsSet(ColorFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        // The four outer edges each depend on one position flag: left on IsReadOnly, right on
        // IsHidden, top on IsLocked, bottom on IsVisible.
        if (source.IsSet(ColorFlag.Borders))
        {
            if (source.IsSet(ColorFlag.LeftBorder) && position.IsReadOnly)
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                // The hashtable entry for an edge is overwritten each time that edge is written,
                // so it always holds the style of the last copy.
                borderStyles[FieldId.Left] = (int)style;
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder) && position.IsHidden)
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                borderStyles[FieldId.Right] = (int)style;
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder) && position.IsLocked)
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                borderStyles[FieldId.Top] = (int)style;
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder) && position.IsVisible)
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                borderStyles[FieldId.Bottom] = (int)style;
                target.MarkSet(ColorFlag.BottomBorder);
            }
            // Inner borders fill an edge only where its outer flag is false: top needs IsSelected
            // and not IsLocked, bottom needs IsDirty and not IsVisible. So top and bottom each
            // come from at most one of the outer and inner copies.
            if (source.GetBorders().GetInnerHorizontalBorder() != null)
            {
                if (position.IsSelected && !position.IsLocked)
                {
                    target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetInnerHorizontalBorder());
                    borderStyles[FieldId.Top] = (int)style;
                    target.MarkSet(ColorFlag.TopBorder);
                }
                if (position.IsDirty && !position.IsVisible)
                {
                    target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetInnerHorizontalBorder());
                    borderStyles[FieldId.Bottom] = (int)style;
                    target.MarkSet(ColorFlag.BottomBorder);
                }
            }
            // The inner vertical border works the same way: left needs IsEnabled and not
            // IsReadOnly, right needs IsDefault and not IsHidden, so it never competes with the
            // outer left or right edge.
            if (source.GetBorders().GetInnerVerticalBorder() != null)
            {
                if (position.IsEnabled && !position.IsReadOnly)
                {
                    target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetInnerVerticalBorder());
                    borderStyles[FieldId.Left] = (int)style;
                    target.MarkSet(ColorFlag.LeftBorder);
                }
                if (position.IsDefault && !position.IsHidden)
                {
                    target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetInnerVerticalBorder());
                    borderStyles[FieldId.Right] = (int)style;
                    target.MarkSet(ColorFlag.RightBorder);
                }
            }
        }

        // Fill is merged exactly as in MergeStyleProperties, with background color routed to the
        // foreground slot for None or Solid patterns.
        if (source.IsSet(ColorFlag.Fill))
        {
            if (source.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    target.SetPattern(CellFlag2.Solid);
                    target.ForegroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.ForegroundColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }
    }

    /// <summary>
    /// Same as MergeIndexedStyle except that the style stored in borderStyles is an int taken as
    /// given, and alignment and wrap text are copied as well; the number format is still not
    /// copied.
    /// </summary>
    internal static void MergeIndexedStyleByValue(CellFormat7 target, CellFormat7 source, SheetFlags position, int style, Hashtable borderStyles)
    {
        if (source.IsSet(ColorFlag.Font))
        {
            if (source.IsSet(ColorFlag.FontName))
                target.GetFont().SetName(source.GetFont().GetName(), source.GetFont().GetCharSet());
            if (source.IsSet(ColorFlag.FontBold))
                target.GetFont().SetBold(source.GetFont().IsBold());
            if (source.IsSet(ColorFlag.FontColor))
            {
                target.GetFont().Color.CopyFrom(source.GetFont().Color);
                target.MarkSet(ColorFlag.FontColor);
            }
            if (source.IsSet(ColorFlag.FontSize))
                target.GetFont().SetSize(source.GetFont().GetSize());
            if (source.IsSet(ColorFlag.FontItalic))
                target.GetFont().SetItalic(source.GetFont().IsItalic());
            if (source.IsSet(ColorFlag.FontScript))
                target.GetFont().SetScript(source.GetFont().GetScript());
            if (source.IsSet(ColorFlag.FontUnderline))
                target.GetFont().SetUnderline(source.GetFont().GetUnderline());
            if (source.IsSet(ColorFlag.FontStrikeout))
                target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
        }

        // Edge selection by position flags matches MergeIndexedStyle, including the rule that each
        // inner border only fills an edge whose outer flag is false.
        if (source.IsSet(ColorFlag.Borders))
        {
            if (source.IsSet(ColorFlag.LeftBorder) && position.IsReadOnly)
            {
                target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetBorder(FieldId.Left));
                borderStyles[FieldId.Left] = style;
                target.MarkSet(ColorFlag.LeftBorder);
            }
            if (source.IsSet(ColorFlag.RightBorder) && position.IsHidden)
            {
                target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetBorder(FieldId.Right));
                borderStyles[FieldId.Right] = style;
                target.MarkSet(ColorFlag.RightBorder);
            }
            if (source.IsSet(ColorFlag.TopBorder) && position.IsLocked)
            {
                target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetBorder(FieldId.Top));
                borderStyles[FieldId.Top] = style;
                target.MarkSet(ColorFlag.TopBorder);
            }
            if (source.IsSet(ColorFlag.BottomBorder) && position.IsVisible)
            {
                target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetBorder(FieldId.Bottom));
                borderStyles[FieldId.Bottom] = style;
                target.MarkSet(ColorFlag.BottomBorder);
            }
            if (source.GetBorders().GetInnerHorizontalBorder() != null)
            {
                if (position.IsSelected && !position.IsLocked)
                {
                    target.GetBorders().GetBorder(FieldId.Top).CopyFrom(source.GetBorders().GetInnerHorizontalBorder());
                    borderStyles[FieldId.Top] = style;
                    target.MarkSet(ColorFlag.TopBorder);
                }
                if (position.IsDirty && !position.IsVisible)
                {
                    target.GetBorders().GetBorder(FieldId.Bottom).CopyFrom(source.GetBorders().GetInnerHorizontalBorder());
                    borderStyles[FieldId.Bottom] = style;
                    target.MarkSet(ColorFlag.BottomBorder);
                }
            }
            if (source.GetBorders().GetInnerVerticalBorder() != null)
            {
                if (position.IsEnabled && !position.IsReadOnly)
                {
                    target.GetBorders().GetBorder(FieldId.Left).CopyFrom(source.GetBorders().GetInnerVerticalBorder());
                    borderStyles[FieldId.Left] = style;
                    target.MarkSet(ColorFlag.LeftBorder);
                }
                if (position.IsDefault && !position.IsHidden)
                {
                    target.GetBorders().GetBorder(FieldId.Right).CopyFrom(source.GetBorders().GetInnerVerticalBorder());
                    borderStyles[FieldId.Right] = style;
                    target.MarkSet(ColorFlag.RightBorder);
                }
            }
        }

        if (source.IsSet(ColorFlag.Fill))
        {
            if (source.IsSet(ColorFlag.FillPattern))
                target.SetPattern(source.GetPattern());
            if (source.IsSet(ColorFlag.ForegroundColor))
            {
                target.ForegroundColor.CopyFrom(source.ForegroundColor);
                target.MarkSet(ColorFlag.ForegroundColor);
            }
            if (source.IsSet(ColorFlag.BackgroundColor))
            {
                if (target.GetPattern() == CellFlag2.None || target.GetPattern() == CellFlag2.Solid)
                {
                    target.SetPattern(CellFlag2.Solid);
                    target.ForegroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.ForegroundColor);
                }
                else
                {
                    target.BackgroundColor.CopyFrom(source.BackgroundColor);
                    target.MarkSet(ColorFlag.BackgroundColor);
                }
            }
        }

        // Alignment and wrap text overwrite target when source marks them; this variant does not
        // copy vertical-only or number-format data beyond these three.
        if (source.IsSet(ColorFlag.HorizontalAlignment))
            target.SetHorizontalAlignment(source.GetHorizontalAlignment());
        if (source.IsSet(ColorFlag.WrapText))
            target.SetWrapText(source.GetWrapText());
        if (source.IsSet(ColorFlag.VerticalAlignment))
            target.SetVerticalAlignment(source.GetVerticalAlignment());
    }

    /// <summary>
    /// Returns the first run, in collection order, that has any range containing the cell, or null
    /// when the cell is null or no range covers it. Bounds are inclusive on both ends: a range with
    /// rows 2 to 4 matches a cell in row 4.
    /// </summary>
    internal static CellRun FindRangeCell(WorksheetRecord sheet, Cell3 cell)
    {
        if (cell == null)
            return null;

        RangeCollection runs = sheet.GetRanges();
        for (int i = 0; i < runs.Count; i++)
        {
            CellRun run = runs.GetRun(i);
            for (int j = 0; j < run.Ranges.Count; j++)
            {
                CellRange4 range = (CellRange4)run.Ranges[j];
                // Row and column must both fall within the range for a match; one match is enough
                // to return the whole run.
                if (range.FirstRow <= cell.Row2() && range.LastRow >= cell.Row2()
                    && range.FirstColumn <= cell.Column2() && range.LastColumn >= cell.Column2())
                    return run;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list of the conditions ordered by ascending GetPriority, leaving the input
    /// list unchanged. Each item is inserted before the first item with a strictly higher priority,
    /// so equal priorities keep their input order. Example: priorities 2, 1, 2 come out as 1, 2, 2
    /// with the first 2 still ahead of the second. An empty input gives an empty list.
    /// </summary>
    internal static ArrayList SortRangesByKey(ArrayList items)
    {
        ArrayList sorted = new ArrayList();
        for (int i = 0; i < items.Count; i++)
        {
            Cell item = (Cell)items[i];
            bool inserted = false;
            for (int j = 0; j < sorted.Count; j++)
            {
                Cell existing = (Cell)sorted[j];
                // The strict comparison is what keeps the sort stable; using greater-or-equal
                // would put later items ahead of earlier ones with the same priority.
                if (existing.GetPriority() > item.GetPriority())
                {
                    sorted.Insert(j, item);
                    inserted = true;
                    break;
                }
            }
            // No existing item had a higher priority, so the item belongs at the end.
            if (!inserted)
                sorted.Add(item);
        }
        return sorted;
    }

    /// <summary>
    /// Collects every rule whose run covers the cell and evaluates them in priority order. Format
    /// results are folded into one format with MergeStyleValues, so earlier rules keep the
    /// attributes they set. Renderer results are kept at most once per kind. A rule marked
    /// stop-if-true ends the scan at once and returns only what it produced. Returns null only when
    /// the cell is null.
    /// </summary>
    private static MergeResult EvaluateConditions(WorksheetRecord sheet, Cell3 cell)
    {
        if (cell == null)
            return null;

        RangeCollection runs = sheet.GetRanges();
        // One evaluator, switched to conditional mode, is shared by every rule and renderer built
        // for this cell.
        FormulaEvaluator2 evaluator = sheet.GetRows().CreateEvaluator();
        evaluator.SetConditionalMode(true);
        CellFormat7 format = null;
        ArrayList conditions = new ArrayList();
        Hashtable renderers = new Hashtable();

        // Only the first matching range of a run is needed; the break keeps a run whose ranges
        // overlap at the cell from adding its conditions twice.
        for (int i = 0; i < runs.Count; i++)
        {
            CellRun run = runs.GetRun(i);
            for (int j = 0; j < run.Ranges.Count; j++)
            {
                CellRange4 range = (CellRange4)run.Ranges[j];
                if (range.FirstRow <= cell.Row2() && range.LastRow >= cell.Row2()
                    && range.FirstColumn <= cell.Column2() && range.LastColumn >= cell.Column2())
                {
                    conditions.AddRange(run.GetConditions());
                    break;
                }
            }
        }

        // No rule applies, so the result carries no format and an empty renderer table.
        if (conditions.Count <= 0)
            return new MergeResult(format, renderers, null);

        // Lower priority values are evaluated first, which together with the fill-if-unset merge
        // makes them take precedence.
        ArrayList sorted = SortRangesByKey(conditions);
        for (int i = 0; i < sorted.Count; i++)
        {
            Cell condition = (Cell)sorted[i];
            CellRun conditionRun = condition.Run;
            CellRange4 range = default(CellRange4);
            // The range within the condition's run that contains the cell is passed on, since
            // renderers are built against that range.
            for (int j = 0; j < conditionRun.Ranges.Count; j++)
            {
                range = (CellRange4)conditionRun.Ranges[j];
                if (range.FirstRow <= cell.Row2() && range.LastRow >= cell.Row2()
                    && range.FirstColumn <= cell.Column2() && range.LastColumn >= cell.Column2())
                    break;
            }

            // A null result means the rule did not match or has nothing to contribute, so the next
            // rule is tried.
            object result = EvaluateCondition(sheet, cell, condition, evaluator, range);
            if (result == null)
                continue;

            bool isFormat = result is CellFormat7;
            if (isFormat)
            {
                // The combined format is created lazily, so it stays null when no format rule
                // matches.
                if (format == null)
                    format = new CellFormat7(sheet.GetRows());
                MergeStyleValues(format, (CellFormat7)result);
            }

            // Stop-if-true returns at once: a matching format rule returns the accumulated format
            // without any renderers, and a renderer rule returns the renderers, with its own added
            // under its ToString key if absent, and no format.
            if (condition.IsStopIfTrue())
            {
                if (isFormat)
                    return new MergeResult(format, null, null);
                if (!renderers.ContainsKey(result.ToString()))
                    renderers[result.ToString()] = result;
                return new MergeResult(null, renderers, null);
            }

            // Format results have already been merged; only renderer results go on to the checks
            // below.
            if (isFormat)
                continue;

            ItemRendererBase renderer = (ItemRendererBase)result;
            // A color scale is skipped when a matched format rule has already set a fill, so the
            // rule's fill is not hidden by the scale.
            if (format != null && format.IsSet(ColorFlag.Fill) && renderer is ArrayValue2)
                continue;
            if (renderer == null)
                continue;

            // Each renderer kind occupies one key and the first one found is kept; later renderers
            // of the same kind are ignored.
            if (renderer is ArrayValue2 && !renderers.Contains(ColorScaleKey))
                renderers[ColorScaleKey] = renderer;
            else if (renderer is ExpressionValue && !renderers.Contains(DataBarKey))
                renderers[DataBarKey] = renderer;
            else if (renderer is ThumbnailRenderer && !renderers.Contains(IconSetKey))
                renderers[IconSetKey] = renderer;
        }

        // All rules were tried without a stop; both the combined format and the renderers are
        // returned.
        return new MergeResult(format, renderers, null);
    }

    /// <summary>
    /// Normalizes the cell value for comparison: an Int32 becomes a double, and a string that
    /// SpreadsheetMetrics.IsNumericLiteral accepts is parsed as an invariant-culture double.
    /// Example: the string "3.5" becomes 3.5. Nulls and other values pass through unchanged.
    /// </summary>
    private static object GetComparableValue(Cell3 cell)
    {
        object value = cell.GetValue();
        if (value == null)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32)
            value = (double)(int)value;
        else if (typeCode == TypeCode.String && SpreadsheetMetrics.IsNumericLiteral((string)value))
            return CodeMapper.ParseInvariantDouble((string)value);
        return value;
    }

    /// <summary>
    /// Tests the cell value against two bounds. The bounds are first put in order, then the value
    /// is compared with each; the between name requires both comparisons to hold, the not-between
    /// name requires at least one to fail. Any comparison that yields null or a non-bool makes the
    /// result false.
    /// </summary>
    private static bool IsInRange(string comparison, object low, object high, Cell3 cell, bool caseSensitive)
    {
        object value = GetComparableValue(cell);
        // When this comparison of low against high comes back false, the bounds are swapped, so
        // rules written with the bounds reversed still test the same interval.
        object ordered = CellReader.Compare(low, high, RangeOrderOperator, caseSensitive);
        if (ordered == null)
            return false;
        if (!(ordered is bool))
            return false;
        if (!(bool)ordered)
        {
            object swap = low;
            low = high;
            high = swap;
        }

        // Both comparisons must produce bools before either is used; an error or non-bool outcome
        // from CellReader.Compare counts as no match.
        object aboveLow = CellReader.Compare(low, value, LowerBoundOperator, caseSensitive);
        object belowHigh = CellReader.Compare(value, high, UpperBoundOperator, caseSensitive);
        if (aboveLow == null || belowHigh == null)
            return false;
        if (!(aboveLow is bool) || !(belowHigh is bool))
            return false;

        if (comparison == null)
            return false;
        // Inside the interval needs both bound checks true.
        if (comparison == BetweenOperatorName)
            return (bool)aboveLow && (bool)belowHigh;
        // Outside the interval needs either bound check false; any other comparison name returns
        // false.
        if (comparison == NotBetweenOperatorName)
            return !(bool)aboveLow || !(bool)belowHigh;
        return false;
    }

    /// <summary>
    /// Compares the normalized cell value with the operand using the given comparison string; a
    /// null or non-bool result from CellReader.Compare counts as no match.
    /// </summary>
    private static bool CompareValue(string comparison, object operand, Cell3 cell, bool caseSensitive)
    {
        object value = GetComparableValue(cell);
        object result = CellReader.Compare(value, operand, comparison, caseSensitive);
        if (result == null)
            return false;
        if (!(result is bool))
            return false;
        return (bool)result;
    }

    /// <summary>
    /// Evaluates one rule for the cell and returns the rule's format when it matches, a renderer
    /// for color-scale, data-bar or icon-set rules, or null when nothing applies. Formula rules are
    /// parsed relative to the cell and must evaluate to true; cell-value rules compare the cell
    /// against one or two evaluated operands.
    /// </summary>
    private static object EvaluateCondition(WorksheetRecord sheet, Cell3 cell, Cell condition, FormulaEvaluator2 evaluator, CellRange4 range)
    {
        // Prepare is called before any of the condition's kind, formulas or operator are read.
        condition.Prepare();
        ContentKind kind = condition.ConditionKind;
        // Any kind other than these four is treated as a formula rule: the first formula is
        // evaluated and the format applies only if the result converts to true.
        if (kind != ContentKind.CellValue && kind != ContentKind.ColorScale
            && kind != ContentKind.DataBar && kind != ContentKind.IconSet)
        {
            if (condition.GetFirstFormula() == null)
                return null;

            // Parse failure leaves result null, which is treated like a false formula.
            ByteWriter3 tokens = sheet.GetRows().GetFormulaParser().ParseFormula(cell, condition.GetFirstFormula(), -1);
            object result = null;
            if (tokens != null)
            {
                result = evaluator.Evaluate(tokens, cell);
                if (result != null)
                    result = CellValueHelper.ToBoolean(result, sheet.GetRows().GetSettings().GetCalculationOptions().IsCaseSensitive());
            }
            // Anything that is not exactly a true bool, including nulls and non-bool values, means
            // the rule does not match.
            if (result == null || !(result is bool) || !(bool)result)
                return null;
            return condition.Format;
        }

        // Renderer kinds are checked before the operator; each renderer gets the shared evaluator,
        // the cell and the matching range so it can work out the cell's place within that range.
        if (condition.GetDisplayKind() == ContentKind.IconSet && condition.GetIconSet() != null)
            return new ThumbnailRenderer(condition.GetIconSet(), evaluator, cell, range);
        if (condition.GetDisplayKind() == ContentKind.DataBar && condition.GetDataBar() != null)
            return new ExpressionValue(condition.GetDataBar(), evaluator, cell, range);
        if (condition.GetDisplayKind() == ContentKind.ColorScale && condition.GetColorScale() != null)
            return new ArrayValue2(condition.GetColorScale(), evaluator, cell, range);

        // A cell-value rule without an operator or without a first formula cannot be tested.
        if (condition.GetOperator() == CriterionOperator.None)
            return null;
        if (condition.GetFirstFormula() == null)
            return null;

        // Starts from the default comparison, which Equal keeps; the two range operators need two
        // operands and go to IsInRange.
        string comparison = DefaultComparison;
        bool singleOperand = true;
        switch (condition.GetOperator())
        {
            case CriterionOperator.Between:
                comparison = BetweenComparison;
                singleOperand = false;
                break;
            case CriterionOperator.Equal:
                singleOperand = true;
                break;
            case CriterionOperator.NotEqual:
                comparison = NotEqualComparison;
                singleOperand = true;
                break;
            case CriterionOperator.GreaterThan:
                comparison = GreaterThanComparison;
                singleOperand = true;
                break;
            case CriterionOperator.LessThan:
                comparison = LessThanComparison;
                singleOperand = true;
                break;
            case CriterionOperator.GreaterOrEqual:
                comparison = GreaterOrEqualComparison;
                singleOperand = true;
                break;
            case CriterionOperator.None:
                return false;
            case CriterionOperator.NotBetween:
                comparison = NotBetweenComparison;
                singleOperand = false;
                break;
            case CriterionOperator.LessOrEqual:
                comparison = LessOrEqualComparison;
                singleOperand = true;
                break;
            default:
                return false;
        }

        // One-operand rules evaluate the first formula relative to the cell and compare the cell
        // value with it, honoring the workbook's case-sensitivity setting.
        if (singleOperand)
        {
            ByteWriter3 tokens = sheet.GetRows().GetFormulaParser().ParseFormula(cell, condition.GetFirstFormula(), -1);
            object operand = evaluator.Evaluate(tokens, cell);
            if (!CompareValue(comparison, operand, cell, sheet.GetRows().GetSettings().GetCalculationOptions().IsCaseSensitive()))
                return null;
            return condition.Format;
        }

        // Both formulas are parsed and evaluated relative to the cell; IsInRange reorders the two
        // results if needed before testing the value.
        ByteWriter3 firstTokens = sheet.GetRows().GetFormulaParser().ParseFormula(cell, condition.GetFirstFormula(), -1);
        object lower = evaluator.Evaluate(firstTokens, cell);
        ByteWriter3 secondTokens = sheet.GetRows().GetFormulaParser().ParseFormula(cell, condition.GetSecondFormula(), -1);
        object upper = evaluator.Evaluate(secondTokens, cell);
        // The case-sensitivity option of the workbook's calculation settings is passed through so
        // text bounds compare the same way formulas do.
        if (!IsInRange(comparison, lower, upper, cell, sheet.GetRows().GetSettings().GetCalculationOptions().IsCaseSensitive()))
            return null;
        return condition.Format;
    }
}
