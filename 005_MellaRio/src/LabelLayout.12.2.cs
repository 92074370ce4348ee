/*
 * Measures how much room an axis needs for its labels and writes the result back onto the axis.
 * FormatValue returns an empty size early for a hidden axis, an axis with no layout, an axis with
 * no categories, or empty bounds. Otherwise it derives a per-division step from the axis edge
 * points and takes one of two paths. Unrotated, auto-rotated and ±90° labels go through a fitting
 * loop that raises the skip interval, turns labels to 90° and shrinks the label band. Any other
 * angle measures each label in an area sized from its slot and tracks how far it overhangs the
 * axis ends. Multi-level labels then add one band per level, and the sizes and overhangs are
 * stored on the axis.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelLayout
{
    /// <summary>
    /// categoryCount sets the division count only for category axes that are not date axes.
    /// vertical selects height-driven steps and bands. series is passed to ComputeMaxLabelSize and
    /// to the overhang checks at the end. The returned size is the label band's width by height,
    /// including any level bands.
    /// </summary>
    internal static Size FormatValue(RenderContext3 context, AxisScale axis, Rectangle bounds, int categoryCount, bool vertical, ChartSeries2 series)
    {
        // Iterates a shallow copy of the categories, so the loops below read a snapshot and never
        // change the axis's own list.
        ArrayList categories = (ArrayList)axis.Categories.Clone();
        TextStyle style = axis.GetTextStyle();
        // Key passed to RecordTableEnumerator.b to get the string measured as the single-line
        // sample. Its height is the room a 90° label needs across the axis, or an unrotated label
        // on a steep axis needs along it.
        int sampleKey = 14;
        // Each of these early returns yields 0 x 0 and leaves the axis and its style unchanged.
        if (!axis.IsVisible())
        {
            return new Size(0, 0);
        }
        if (axis.GetLayoutMode() == LayoutMode2.None)
        {
            return new Size(0, 0);
        }
        if (categories.Count == 0)
        {
            return new Size(0, 0);
        }
        if (MathUtil2.IsEmptyRect(bounds))
        {
            return new Size(0, 0);
        }

        ChartData2 chartData = axis.GetChartData();
        AxisScale crossAxis = chartData.GetCrossAxis();
        // True when the cross axis spans no range, because its minimum equals its maximum.
        bool crossAxisFlat = crossAxis.GetMinimum() == crossAxis.GetMaximum();
        if (chartData.GetPointCount() < 0 && (crossAxisFlat || axis.GetLayoutMode() != LayoutMode2.NextToAxis))
        {
            return new Size(0, 0);
        }

        // Axis type 0 is handled as a category axis using the primary edge points. Any other type
        // uses the secondary points and takes its division count from its category list.
        bool isCategoryAxis = true;
        PointF[] axisPoints;
        if (axis.GetAxisType() != 0)
        {
            axisPoints = EdgePoints.GetSecondaryPoints(chartData);
            isCategoryAxis = false;
        }
        else
        {
            axisPoints = EdgePoints.GetPrimaryPoints(chartData);
        }

        bool isDateAxis = false;
        // Date category axes show every unit: auto skip is switched off and the interval is fixed
        // at 1, so the fitting loop never raises it for them.
        if (isCategoryAxis && axis.GetCategoryType() == Direction.Date)
        {
            isDateAxis = true;
            axis.SetAutoSkip(false);
            axis.SetSkipInterval(1);
        }

        // Equal Y on the first two edge points means the axis runs horizontally.
        bool isHorizontal = axisPoints[0].Y == axisPoints[1].Y;

        // Number of gaps the axis length is split into. Example: 5 categories not crossing between
        // gives 4 divisions; crossing between gives 5, so each label has its own cell. A single
        // category not crossing between yields 0, which is raised to 1.
        int divisions;
        if (isCategoryAxis)
        {
            bool crossBetween = axis.IsCrossBetween() || chartData.IsCrossBetween();
            if (isDateAxis)
            {
                int unitCount = (int)chartData.GetDateScale().GetUnitCount();
                int unitType = (int)chartData.GetDateScale().GetUnitType();
                Affine2D startDate = axis.GetStartDate();
                if (crossBetween)
                {
                    // Crossing between adds one slot so the last date gets its own cell, matching
                    // the plain category rule below.
                    divisions = GetDateDifference(startDate, unitCount, unitType, axis.GetChartData().Is1904DateSystem()) + 1;
                }
                else
                {
                    divisions = GetDateDifference(startDate, unitCount, unitType, axis.GetChartData().Is1904DateSystem());
                    if (divisions == 0)
                    {
                        divisions = 1;
                    }
                }
            }
            else if (crossBetween)
            {
                divisions = categoryCount;
            }
            else
            {
                divisions = categoryCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }
        else
        {
            divisions = categories.Count;
        }

        // Length of one division along each screen axis. Example: edge points (0,100) and
        // (400,100) with 4 divisions give stepX 100 and stepY 0.
        float stepX = Math.Abs((axisPoints[1].X - axisPoints[0].X) / divisions);
        float stepY = Math.Abs((axisPoints[1].Y - axisPoints[0].Y) / divisions);
        // For a vertical category axis the step comes from the plot-area height instead of the
        // edge points.
        if (isCategoryAxis && vertical)
        {
            stepX = 0f;
            stepY = (float)(chartData.GetPlotArea().GetHeight() / divisions);
        }

        // Angle of the axis line from horizontal in radians, kept in 0..π/2 by the absolute value.
        // A vertical line is set to π/2 directly so the slope is never divided by a zero run.
        double angle;
        if (axisPoints[1].X == axisPoints[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));
        }
        // Rounded to whole degrees; axes at or below MathUtil2.AngleThreshold count as shallow and
        // are fitted like horizontal ones.
        int angleDegrees = MathUtil2.RoundToInt(angle * 180d / Math.PI);
        bool shallow = angleDegrees <= MathUtil2.AngleThreshold;

        // For a horizontal category axis or a steep axis, auto-rotation is switched off and
        // rotation reset to 0. The local read at the fitting step then sees false, so the loop
        // never turns these labels to 90°.
        if (style.IsAutoRotate() && ((isCategoryAxis && isHorizontal) || !shallow))
        {
            style.SetAutoRotate(false);
            style.SetRotation(0);
        }

        // On non-vertical axes labelCount is a lower bound on how many steps one label may span.
        int labelCount = MeasureCellHeight(axis);
        ArrayList labelItems = chartData.GetCategoryLabels().GetLabels();
        ArrayList[] labelLevels = chartData.GetCategoryLabels().GetLevels();
        bool multiLevel = chartData.GetCategoryLabels().IsMultiLevel;
        // hasLevels needs a category axis, at least one level and at least one label item. It
        // limits the first-label measurement and adds the per-level bands after measuring.
        bool hasLevels = isCategoryAxis && labelLevels != null && labelLevels.Length > 0 && labelItems.Count > 0;

        // Divisor for the font-size rescale applied on the first label.
        float scaleBase = MathUtil2.ScaleByExponent(chartData, vertical);
        // useItems swaps the formatted category value for the label items' text, passed through
        // the chart number format.
        bool useItems = false;
        if (isCategoryAxis)
        {
            if (style.UsesSourceText() && labelItems.Count > 0)
            {
                useItems = true;
            }
            if (labelLevels != null && labelLevels.Length > 0 && labelItems.Count > 0)
            {
                useItems = true;
            }
        }

        SizeF area = new SizeF(0f, 0f);
        int width = 0;
        int height = 0;
        int startOverhang = 0;
        int endOverhang = 0;

        bool autoRotate = style.IsAutoRotate();
        // Fitting path for auto-rotated, unrotated and ±90° labels; every other angle takes the
        // slot-based path below.
        if (autoRotate || style.GetRotation() == 0 || Math.Abs(style.GetRotation()) == 90)
        {
            // Share of the bounds across the axis given to the label band. It starts at 0.55 and
            // drops by a fifth each pass while labels leave spare room.
            float fraction = 0.55f;
            Size sampleSize = TextMeasurer.MeasureLine(context, RecordTableEnumerator.b("", sampleKey), style.GetFont());
            float maxLabelSize = ComputeMaxLabelSize(context, axis, series);
            // Each pass rebuilds the label area from the current skip interval and fraction. A
            // continue reruns the pass after raising the skip interval or switching to 90°. The
            // loop ends only when no shrink is warranted.
            while (true)
            {
                width = 0;
                height = 0;
                startOverhang = 0;
                endOverhang = 0;
                if (vertical)
                {
                    area.Height = stepY * axis.GetSkipInterval();
                    area.Width = bounds.Width * fraction;
                }
                else
                {
                    // A label may span the larger of labelCount and the skip interval in steps.
                    // Example: stepX 30, skip 2, labelCount 1 gives an area width of 60.
                    int count = labelCount > axis.GetSkipInterval() ? labelCount : axis.GetSkipInterval();
                    if (isHorizontal || shallow)
                    {
                        area.Width = stepX * count;
                        area.Height = bounds.Height * fraction;
                    }
                    else
                    {
                        // Steep axes give labels half the bounds width and a height of count
                        // steps.
                        area.Width = bounds.Width * 0.5f;
                        area.Height = stepY * count;
                    }
                }

                // Auto skip makes room by widening each label's share of the axis: each increment
                // of the skip interval enlarges the area along the axis on the next pass.
                if (axis.IsAutoSkip())
                {
                    if (autoRotate)
                    {
                        if (Math.Abs(style.GetRotation()) == 0)
                        {
                            if (isHorizontal)
                            {
                                if (area.Width < maxLabelSize)
                                {
                                    if (isCategoryAxis)
                                    {
                                        axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                                        continue;
                                    }
                                    // These axes switch to 90° first. The skip interval is raised
                                    // in the same pass only when the area width cannot hold one
                                    // sample line height.
                                    style.SetRotation(90);
                                    if (area.Width < sampleSize.Height)
                                    {
                                        axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                                    }
                                    continue;
                                }
                            }
                            else if (shallow)
                            {
                                if (area.Width < maxLabelSize)
                                {
                                    style.SetRotation(90);
                                    if (area.Width < sampleSize.Height)
                                    {
                                        axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                                    }
                                    continue;
                                }
                            }
                            else if (area.Height < sampleSize.Height)
                            {
                                axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                                continue;
                            }
                        }
                        else if (Math.Abs(style.GetRotation()) == 90 && area.Width < sampleSize.Height)
                        {
                            axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                            continue;
                        }
                    }
                    else
                    {
                        // Without auto-rotation the angle is fixed, so only the skip interval can
                        // grow. Rotations other than 0 and ±90 are never treated as too small.
                        bool tooSmall = false;
                        if (Math.Abs(style.GetRotation()) == 0)
                        {
                            if (isHorizontal || shallow)
                            {
                                tooSmall = area.Width < maxLabelSize;
                            }
                            else
                            {
                                tooSmall = area.Height < sampleSize.Height;
                            }
                        }
                        else if (Math.Abs(style.GetRotation()) == 90)
                        {
                            tooSmall = area.Width < sampleSize.Height;
                        }
                        if (tooSmall)
                        {
                            axis.SetSkipInterval(axis.GetSkipInterval() + 1);
                            continue;
                        }
                    }
                }

                // Measures each label at the current settings, keeping the largest width and
                // height. Half the first and last labels' length along the axis becomes the end
                // overhangs.
                for (int index = 0; index < categories.Count; index++)
                {
                    if (index == 0)
                    {
                        axis.GetTextStyle().SetFontSize(MathUtil2.TruncateToInt(sampleSize.Width * axis.GetTextStyle().GetFontSize() / scaleBase));
                    }
                    string label = FormatCellValue(axis, categories[index]);
                    if (isCategoryAxis && useItems)
                    {
                        // Date axes with multi-level labels match by date: the item whose value
                        // converts to the category's date serial supplies the text. With no match,
                        // the formatted category value is kept.
                        if (isDateAxis && multiLevel)
                        {
                            foreach (LabelItem item in labelItems)
                            {
                                if (LayoutCalculator.ToDateSerial(item.GetValue(), chartData.Is1904DateSystem()) == Convert.ToInt32(categories[index]))
                                {
                                    label = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), categories[index], item.GetText(), item.IsSourceLinked());
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise items match by position; a category past the end of the
                            // items gets empty, unlinked text.
                            string text = index < labelItems.Count ? ((LabelItem)labelItems[index]).GetText() : "";
                            bool linked = index < labelItems.Count && ((LabelItem)labelItems[index]).IsSourceLinked();
                            label = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), categories[index], text, linked);
                        }
                    }

                    // Each unrotated multi-level label widens the area by one unit, so the width
                    // grows cumulatively across the loop.
                    if (hasLevels && style.GetRotation() == 0 && !vertical)
                    {
                        area.Width += 1f;
                    }
                    Size labelSize = TextMeasurer.MeasureText(context, label, style.GetRotation(), style.GetFont(), area, TextAlignment.Center, TextAlignment.Center);
                    if (labelSize.Width > width)
                    {
                        width = labelSize.Width;
                    }
                    if (labelSize.Height > height)
                    {
                        height = labelSize.Height;
                    }
                    if (index == 0)
                    {
                        startOverhang = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                    if (index == categories.Count - 1)
                    {
                        endOverhang = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
                    }
                    // With auto-rotation and levels, unrotated horizontal layouts measure only the
                    // first label.
                    if (autoRotate && hasLevels && index == 0 && style.GetRotation() == 0 && !vertical)
                    {
                        break;
                    }
                }

                axis.LabelHeight = height;
                axis.LabelWidth = width;

                // Shrinking the band only pays off when the area is more than twice the widest or
                // tallest label in the fitting direction and fraction is still above 0.2. A
                // horizontal axis never shrinks. Example: area height 100 and label height 40 give
                // a ratio of 2.5, so fraction goes from 0.55 to 0.44 and the pass repeats.
                bool shrink;
                if (vertical)
                {
                    shrink = area.Height / height > 2f && fraction > 0.2 && area.Width * 4f / 5f > maxLabelSize;
                }
                else if (isHorizontal)
                {
                    shrink = false;
                }
                else if (shallow)
                {
                    shrink = area.Width / width > 2f && fraction > 0.2;
                }
                else
                {
                    shrink = area.Height / height > 2f && fraction > 0.2;
                }
                if (!shrink)
                {
                    break;
                }
                fraction = fraction * 4f / 5f;
            }

            // On a reversed axis the first category sits at the far end, so the overhangs swap.
            if (axis.IsReversed())
            {
                int swap = startOverhang;
                startOverhang = endOverhang;
                endOverhang = swap;
            }
        }
        else
        {
            // Slot-based path: each label may reach from its own slot to the end of the plot area,
            // with at least half the bounds in both directions.
            float fraction = 0.5f;
            float step = vertical ? stepY : stepX;
            for (int index = 0; index < categories.Count; index++)
            {
                int reverseIndex = categories.Count - 1 - index;
                // slot counts from the end the rotated text leans toward. It is the same index
                // when reversal and positive rotation agree, and the mirrored index otherwise.
                // Example: 4 categories, index 0, not reversed, rotation 45 gives slot 3.
                int slot = axis.IsReversed() == (style.GetRotation() > 0) ? index : reverseIndex;
                if (vertical)
                {
                    area.Width = bounds.Width * fraction;
                    // Available length is the plot-area size minus the slot's offset and half a
                    // step. Example: plot height 400, step 100, slot 1 gives 250.
                    area.Height = chartData.GetPlotArea().GetHeight() - slot * step - step / 2f;
                }
                else
                {
                    area.Width = chartData.GetPlotArea().GetWidth() - slot * step - step / 2f;
                    area.Height = bounds.Height * fraction;
                }
                // Both sides are clamped to at least fraction of the bounds.
                if (area.Width < bounds.Width * fraction)
                {
                    area.Width = bounds.Width * fraction;
                }
                if (area.Height < bounds.Height * fraction)
                {
                    area.Height = bounds.Height * fraction;
                }

                if (index == 0)
                {
                    Size sampleSize = TextMeasurer.MeasureLine(context, RecordTableEnumerator.b("", sampleKey), style.GetFont());
                    axis.GetTextStyle().SetFontSize(MathUtil2.TruncateToInt(sampleSize.Width * axis.GetTextStyle().GetFontSize() / scaleBase));
                }

                string label = FormatCellValue(axis, categories[index]);
                if (isCategoryAxis && useItems)
                {
                    if (isDateAxis && multiLevel)
                    {
                        foreach (LabelItem item in labelItems)
                        {
                            if (LayoutCalculator.ToDateSerial(item.GetValue(), chartData.Is1904DateSystem()) == Convert.ToInt32(categories[index]))
                            {
                                label = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), categories[index], item.GetText(), item.IsSourceLinked());
                                break;
                            }
                        }
                    }
                    else
                    {
                        string text = index < labelItems.Count ? ((LabelItem)labelItems[index]).GetText() : "";
                        bool linked = index < labelItems.Count && ((LabelItem)labelItems[index]).IsSourceLinked();
                        label = TextFormatter.ApplyFormat(axis.GetChartData().GetNumberFormat(), categories[index], text, linked);
                    }
                }

                Size labelSize = TextMeasurer.MeasureText(context, label, style.GetRotation(), style.GetFont(), area, TextAlignment.Center, TextAlignment.Center);
                if (labelSize.Width > width)
                {
                    width = labelSize.Width;
                }
                if (labelSize.Height > height)
                {
                    height = labelSize.Height;
                }

                // extent is the running maximum along the axis, not this label's own size.
                int extent = vertical ? height : width;
                bool towardsStart;
                // Content mode picks which end a rotated label may spill past; any other mode
                // skips the overhang check for this label.
                switch (axis.GetContentMode())
                {
                    case ContentMode.Near:
                    case ContentMode.Center:
                        towardsStart = style.GetRotation() > 0;
                        break;
                    case ContentMode.Far:
                    case ContentMode.Justify:
                        towardsStart = style.GetRotation() < 0;
                        break;
                    default:
                        continue;
                }

                // position is the label's slot counted from the end it leans toward. Example: step
                // 100 and position 0 put the centre at 50, so an extent of 120 overhangs by 70.
                int position = towardsStart != axis.IsReversed() ? index : reverseIndex;
                float center = position * step + step / 2f;
                if (extent > center)
                {
                    float overhang = extent - center;
                    if (towardsStart)
                    {
                        if (overhang > startOverhang)
                        {
                            startOverhang = (int)overhang;
                        }
                    }
                    else if (overhang > endOverhang)
                    {
                        endOverhang = (int)overhang;
                    }
                }
            }
            axis.LabelWidth = width;
            axis.LabelHeight = height;
        }

        // Multi-level labels show every category, so the skip interval is reset to 1. Each level
        // then adds a band: across the axis at 90° for vertical layouts, and stacked in height for
        // horizontal ones.
        if (hasLevels)
        {
            axis.SetSkipInterval(1);
            int levelRotation = 0;
            if (vertical)
            {
                levelRotation = 90;
            }
            for (int level = 0; level < labelLevels.Length; level++)
            {
                IList levelLabels = labelLevels[level];
                if (vertical)
                {
                    // Each level's labels share the bounds equally. Example: bounds width 600 and
                    // 3 labels in a level give 200 per label.
                    area.Height = (float)(bounds.Height / levelLabels.Count);
                    area.Width = bounds.Width * 0.5f;
                }
                else
                {
                    area.Width = (float)(bounds.Width / levelLabels.Count);
                    area.Height = bounds.Height * 0.5f;
                }
                Size levelSize = MeasureTextBlock(context, levelLabels, levelRotation, style, area);
                if (vertical)
                {
                    width += levelSize.Width;
                }
                else
                {
                    height += levelSize.Height;
                }
            }
        }

        axis.MaxLabelWidth = width;
        axis.MaxLabelHeight = height;
        // IsSpacerToken gives symmetric overhangs of half the total band size. Otherwise
        // NeedsParentheses decides whether the measured end overhangs are stored. If neither
        // holds, the axis overhangs keep their earlier values.
        if (IsSpacerToken(axis, series))
        {
            if (vertical)
            {
                axis.StartOverhang = height / 2f;
            }
            else
            {
                axis.StartOverhang = width / 2f;
            }
            axis.EndOverhang = axis.StartOverhang;
        }
        else if (NeedsParentheses(axis, series))
        {
            axis.StartOverhang = startOverhang;
            axis.EndOverhang = endOverhang;
        }
        return new Size(width, height);
    }
}
