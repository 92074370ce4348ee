/*
 * Computes stacked vertical bar rectangles for one series inside a plot rectangle. The series kind
 * picks which pair of axes and which category list apply. The value axis gives the baseline pixel,
 * and the category axis range is split into equal slots. Each bar is placed in its category's
 * slot, offset by the series' position in its group, and stacked on the same-sign values of
 * earlier series in that group. It then registers error-bar vertices, clips the bar to the bounds
 * and records an entry. Each category's kept bar is also passed to ClipSegment, which shares one
 * clipped list across the whole loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Returns a list of object[5] entries: row, category index, clipped RectangleF, category axis,
    /// and whether the bar lies above the baseline. Returns early, possibly empty, if the series is
    /// not found in its group.
    /// </summary>
    private static ArrayList BuildRowLayouts(RenderContext context, ChartSeries2 series, Rectangle bounds)
    {
        PrintLayout layout = series.oei();
        ArrowType2 kind = series.oey();
        SymbolSet tag = SymbolSet.ErrorBars;
        EntryCollection2 entries = layout.GetPageList();
        // Both settings arrive as percentages and become fractions, so 150 becomes 1.5.
        float gap = series.__n4ec9599fc203d176a301536c() / 100f;
        float overlap = series.__n4523540f1504cd17100c4835() / 100f;

        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;
        ArrayList categories;
        // The kind decides which pair of axes, which series count and which category list are used
        // for the whole layout.
        if (kind == ArrowType2.Series)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Series, tag);
            categories = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Value, tag);
            categories = LabelFormatter.pyb(layout.GetPageList().SecondaryItems(), layout.IsModifiedFlag());
        }

        float baseline;
        // The baseline is the pixel row of the value zero. With StartOffset 100 and MoveDistance
        // -50, the fraction is 100/150, so the baseline sits two thirds of the height below the
        // top edge, or above the bottom edge when the axis is looping.
        if (valueAxis.IsLooping())
        {
            baseline = bounds.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        CropMode unit = categoryAxis.Easing();
        int axisMin = (int)categoryAxis.MoveDistance();
        int axisMax = (int)categoryAxis.StartOffset();

        int slotCount;
        // In this branch the categories fall on slot edges, so one extra slot is added. Otherwise
        // the unit difference is used as is, with a floor of 1 so that slotWidth below never
        // divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(unit, axisMax, axisMin, layout.IsModifiedFlag()) + 1;
        }
        else
        {
            slotCount = AutoFitLayout.DiffInPeriodUnits(unit, axisMax, axisMin, layout.IsModifiedFlag());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList clipped = new ArrayList();

        for (int index = 0; index < categoryCount; index++)
        {
            AnimationSequence2 point = series.oeq().fie(index);
            // This does not depend on index. With slotWidth 120, three series, gap 0.5 and overlap
            // 1, the divisor is 3 - 1 + 1 = 3, giving bars 40 wide.
            float barWidth = (float)(slotWidth / (seriesCount - gap * (seriesCount - 1) + overlap));
            float gapWidth = barWidth * gap;
            float overlapWidth = barWidth * overlap;
            // int.Parse throws if a category's text is not an integer. The value is then snapped
            // to its period start before the slot number is measured from axisMin.
            int category = int.Parse(categories[index].ToString());
            category = AutoFitLayout.NormalizeToPeriodStart(unit, category, layout.IsModifiedFlag());
            int slotIndex = AutoFitLayout.DiffInPeriodUnits(unit, category, axisMin, layout.IsModifiedFlag());
            float slotOffset = (float)(slotWidth * slotIndex);
            // When no extra slot was added, categories sit at slot centres, so the bar is shifted
            // back by half a slot.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
            {
                slotOffset -= (float)(slotWidth / 2d);
            }

            float left;
            // A looping category axis lays slots out from the right edge, so the bar's left edge
            // is found by subtracting from the right.
            if (categoryAxis.IsLooping())
            {
                left = bounds.X + bounds.Width - slotOffset - overlapWidth / 2f - barWidth - 1f;
            }
            else
            {
                left = bounds.X + slotOffset + overlapWidth / 2f + 1f;
            }

            IList seriesInGroup = entries.SelectByKindAndTags(kind, new SymbolSet[] { tag });
            int seriesIndex = entries.IndexOfSelected(series, kind, new SymbolSet[] { tag });
            // The check runs inside the loop but does not depend on index, so in practice it ends
            // the method on the first category.
            if (seriesIndex == -1)
            {
                return result;
            }

            int row = series.ofb();
            if (categoryAxis.IsLooping())
            {
                // Each earlier series in the group moves this bar by barWidth minus gapWidth. With
                // width 40 and gap 0.5, that is 20 pixels per series.
                left -= seriesIndex * (barWidth - gapWidth);
            }
            else
            {
                left += seriesIndex * (barWidth - gapWidth);
            }

            ArrayList segment = new ArrayList();
            if (point != null)
            {
                double value = point.Offset();
                double stacked = value;
                // Positive values stack only on earlier positive values, and negative values only
                // on earlier non-positive ones. If earlier series hold 5 and -3, a current 4
                // stacks to 9 and a current -2 stacks to -5.
                if (value >= 0d)
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        AnimationSequence2 otherPoint = ((ChartSeries2)seriesInGroup[other]).oeq().fie(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.Offset();
                            if (otherValue > 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int other = 0; other < seriesIndex; other++)
                    {
                        AnimationSequence2 otherPoint = ((ChartSeries2)seriesInGroup[other]).oeq().fie(index);
                        if (otherPoint != null)
                        {
                            double otherValue = otherPoint.Offset();
                            if (otherValue <= 0d)
                            {
                                stacked += otherValue;
                            }
                        }
                    }
                }

                // Height is this bar's own span in pixels. The value top is the pixel distance
                // from the baseline to the far end of the whole stack.
                float height = (float)Math.Abs(value) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                float top = (float)Math.Abs(stacked) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                bool isEmpty = height == 0f;

                ShapeNode errorBars = series.oek();
                PointF anchor = new PointF(left + barWidth / 2f, baseline);
                double primaryValue = 0d;
                double secondaryValue = 0d;
                float primaryLength = 0f;
                float secondaryLength = 0f;
                if (errorBars != null)
                {
                    switch (errorBars.GetStyleMode())
                    {
                        // Custom takes per-index amounts from two lists and uses 0 when a list is
                        // too short. A conversion failure is logged rather than thrown.
                        case LabelMode.Custom:
                            double errorValue = 0d;
                            try
                            {
                                errorValue = errorBars.GetPrimaryItems().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPrimaryItems()[index]);
                            }
                            catch (Exception e)
                            {
                                GraphicsUtils.LogException(e);
                            }
                            primaryValue = errorValue;
                            try
                            {
                                errorValue = errorBars.__nef2d127de37b942baad06145().Count > index
                                    ? Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index])
                                    : 0d;
                            }
                            catch (Exception e)
                            {
                                GraphicsUtils.LogException(e);
                            }
                            secondaryValue = errorValue;
                            break;
                        case LabelMode.FixedValue:
                            primaryValue = errorBars.GetScale();
                            secondaryValue = primaryValue;
                            break;
                        // With scale 10 and value -40, both error amounts are 4.
                        case LabelMode.Percentage:
                            primaryValue = errorBars.GetScale() * Math.Abs(value) / 100d;
                            secondaryValue = primaryValue;
                            break;
                    }

                    primaryLength = (float)primaryValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                    secondaryLength = (float)secondaryValue / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;

                    // The anchor starts at the bar's centre on the baseline and moves to the far
                    // end of the stack. The direction depends on the value's sign and on whether
                    // the value axis loops.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= top;
                        }
                        else
                        {
                            anchor.Y += top;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += top;
                        }
                        else
                        {
                            anchor.Y -= top;
                        }
                    }

                    errorBars.AddVertex(anchor, primaryLength, secondaryLength);
                }

                // This converts top from a distance into the y of the bar's upper edge. A positive
                // value on a normal axis ends at baseline - top, while a negative one extends
                // downward, so its upper edge sits at baseline + top - height.
                if (valueAxis.IsLooping())
                {
                    top = value < 0d ? baseline - top : baseline + top - height;
                }
                else
                {
                    top = value < 0d ? baseline + top - height : baseline - top;
                }

                // The rectangle below adds one pixel back, so in this case the bar keeps exactly
                // its computed height.
                if (point.Effects().wnh())
                {
                    height--;
                }

                RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
                // The top is clipped to bounds exactly, but the bottom is clipped only when it
                // passes one pixel below the bounds, which leaves room for the added pixel.
                if (bar.Y < bounds.Y)
                {
                    bar.Height -= bounds.Y - bar.Y;
                    bar.Y = (float)bounds.Y;
                }
                if (bar.Bottom > bounds.Bottom + 1)
                {
                    bar.Height -= bar.Bottom - bounds.Bottom;
                }

                // Bars lying wholly outside horizontally are skipped; one that overlaps is trimmed
                // on whichever side sticks out.
                if (bar.Right >= bounds.X && bar.Left <= bounds.Right)
                {
                    if (bar.X < bounds.X)
                    {
                        bar.Width -= bounds.X - bar.X;
                        bar.X = (float)bounds.X;
                    }
                    else if (bar.Right > bounds.Right)
                    {
                        bar.Width -= bar.Right - bounds.Right;
                    }

                    // A clipped bar survives only if its width plus one is at least a third of
                    // (barWidth - 1). For barWidth 31, a width of 9 or more passes.
                    if (bar.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height bars skip shape fitting but still produce an entry.
                        if (!isEmpty)
                        {
                            FitShapeBounds(context, point, bar, baseline, valueAxis, bounds);
                        }

                        object[] entry = new object[5];
                        bool above;
                        // The bar's vertical centre decides the side. A zero value has no extent,
                        // so the axis orientation decides instead.
                        if (bar.Y + bar.Height / 2f < baseline)
                        {
                            above = true;
                        }
                        else if (value == 0d)
                        {
                            above = !valueAxis.IsLooping();
                        }
                        else
                        {
                            above = false;
                        }

                        entry[0] = row;
                        entry[1] = index;
                        entry[2] = bar;
                        entry[3] = categoryAxis;
                        entry[4] = above;
                        // Points with this flag set are left out of the result, but they still
                        // contribute to the segment.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(entry);
                        }

                        // The segment holds alternating rectangle and above flag for ClipSegment.
                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            segment.Add(bar);
                            segment.Add(above);
                        }
                    }
                }
            }

            // This runs for every category, even when the segment is empty. Because clipped is
            // passed by ref, the list carries over from one category to the next.
            ClipSegment(context, series, ref clipped, segment);
        }

        return result;
    }
}
