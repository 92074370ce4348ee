/*
 * Lays out the bars of one series as percentages of each category's total, where each bar's share
 * is its absolute value over the sum of absolute values of all sibling series of the same kind on
 * the same axis group. LayoutRows picks the axes for the series' axis group and hands date
 * category axes to LayoutColumns. For every point it computes a slot position, a stacked base and
 * a height, registers any error bar vertex, and clips the rectangle to the bounds. It returns
 * object[5] entries, each holding the series id, point index, rectangle, category axis and an
 * above-baseline flag. ClipSegment runs after each point and carries the previous drawn bar
 * forward, so consecutive kept bars can be joined.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Returns an empty list when the series is not among the selected siblings. Points whose
    /// category total is zero produce no entry.
    /// </summary>
    internal static ArrayList LayoutRows(RenderContext context, ChartSeries2 series, Rectangle bounds, int count)
    {
        PrintLayout layout = series.oei();
        ArrowType2 axisGroup = series.oey();
        SymbolSet chartKind = SymbolSet.Bar;
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 categoryAxis;
        AnimationEffect6 valueAxis;
        int seriesCount;

        if (axisGroup == ArrowType2.Primary)
        {
            categoryAxis = layout.GetPageOneView();
            valueAxis = layout.GetPageThreeView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Primary, chartKind);
        }
        else
        {
            categoryAxis = layout.GetPageTwoView();
            valueAxis = layout.GetPageFourView();
            seriesCount = entries.CountOfKindAndTag(ArrowType2.Secondary, chartKind);
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisKind.Date)
        {
            return LayoutColumns(context, series, bounds);
        }

        // Baseline example: StartOffset 100 and MoveDistance 0 give a ratio of 1, so the baseline
        // sits at the bottom edge, or at the top edge when the value axis IsLooping, which flips
        // the vertical direction.
        float baseline;
        if (valueAxis.IsLooping())
        {
            baseline = bounds.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
        }

        float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        ArrayList result = new ArrayList();
        // When neither the category axis flag nor IsModified is set, bars are centred on tick
        // marks, so count points span count-1 slots. For example, a width of 300 with count 3
        // gives slots of 150 instead of 100; a single point still gets one slot.
        int slots;
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || layout.IsModified())
        {
            slots = count;
        }
        else
        {
            slots = count - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slots;
        // The siblings' order must match seriesIndex, because the stacking loops treat the first
        // seriesIndex entries as the series stacked beneath this one.
        IList siblings = entries.SelectByKindAndTags(axisGroup, new SymbolSet[] { chartKind });
        int seriesIndex = entries.IndexOfSelected(series, axisGroup, new SymbolSet[] { chartKind });
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesId = series.ofb();
        PointCollection points = series.oeq();
        ArrayList previous = new ArrayList();

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            AnimationSequence2 point = points.GetEntry(pointIndex);
            // Example: with 2 series, overlap 1 and gap 1.5, the divisor is 2 - 1 + 1.5 = 2.5, so
            // a 100-wide slot gives a 40-wide bar. The offset is then 0, so every series shares
            // the same left edge at 100*i + 30.
            float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapOffset = barWidth * gapWidth;
            float offset = seriesIndex * (barWidth - overlapWidth);
            float barLeft = (float)slotWidth * pointIndex + gapOffset / 2f + offset;

            // This is the tick-centred mode: the shift of half a slot moves the bar's slot from
            // between ticks onto the tick.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !layout.IsModified())
            {
                barLeft -= (float)(slotWidth / 2d);
            }

            if (categoryAxis.IsLooping())
            {
                // A reversed category axis mirrors the bar inside the bounds, measuring from the
                // right edge.
                barLeft = bounds.X + bounds.Width - barLeft - barWidth;
            }
            else
            {
                barLeft = bounds.X + barLeft;
            }

            ArrayList current = new ArrayList();
            if (point != null)
            {
                double value = point.Offset();
                // stackedBase starts with the point's own value, so it measures the far edge of
                // this bar from the baseline. Positive values stack only on earlier positive
                // siblings, and negative values stack only on earlier non-positive siblings.
                double stackedBase = value;
                double total = 0d;

                if (value >= 0d)
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)siblings[index]).oeq().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue > 0d)
                            {
                                stackedBase += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < seriesIndex; index++)
                    {
                        AnimationSequence2 other = ((ChartSeries2)siblings[index]).oeq().GetEntry(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.Offset();
                            if (otherValue <= 0d)
                            {
                                stackedBase += otherValue;
                            }
                        }
                    }
                }

                for (int index = 0; index < siblings.Count; index++)
                {
                    AnimationSequence2 other = ((ChartSeries2)siblings[index]).oeq().GetEntry(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.Offset();
                        total += Math.Abs(otherValue);
                    }
                }

                // Skipping here avoids dividing by zero. ClipSegment is also skipped, which leaves
                // previous unchanged, just as an empty current would.
                if (total == 0d)
                {
                    continue;
                }

                // Example: sibling values 30 and then this series' 10 give a total of 40 and a
                // stackedBase of 40. With an axis span of 100 and a height of 200, barHeight is
                // 10*100/40/100*200 = 50 and barTop is 200, the distance from the baseline to the
                // far edge.
                float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                float barTop = (float)Math.Abs(stackedBase) * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }

                ShapeNode errorBars = series.oek();
                PointF anchor = new PointF(barLeft + barWidth / 2f, baseline);
                double minus = 0d;
                double plus = 0d;
                float minusLength = 0f;
                float plusLength = 0f;

                if (errorBars != null)
                {
                    switch (errorBars.GetStyleMode())
                    {
                        case LabelMode.Custom:
                        {
                            // A missing entry counts as 0. A failed conversion is logged and
                            // leaves itemValue as it was before the attempt.
                            double itemValue = 0d;
                            try
                            {
                                if (errorBars.GetPrimaryItems().Count <= pointIndex)
                                {
                                    itemValue = 0d;
                                }
                                else
                                {
                                    itemValue = Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }

                            minus = itemValue;

                            try
                            {
                                if (errorBars.__nef2d127de37b942baad06145().Count <= pointIndex)
                                {
                                    itemValue = 0d;
                                }
                                else
                                {
                                    itemValue = Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                GraphicsUtils.LogException(ex);
                            }

                            plus = itemValue;
                            break;
                        }
                        case LabelMode.FixedValue:
                            minus = errorBars.GetScale();
                            plus = minus;
                            break;
                        case LabelMode.Percentage:
                            // Percentage mode takes the scale as a percent of the point's own
                            // absolute value, before both sides are converted to percent of the
                            // total below.
                            minus = errorBars.GetScale() * Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }

                    // Error amounts are put on the same percent-of-total scale as the bar, then
                    // converted to pixels using the value axis span.
                    plus = total != 0d ? plus * 100d / total : 0d;
                    minus = total != 0d ? minus * 100d / total : 0d;
                    minusLength = (float)minus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                    plusLength = (float)plus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;

                    // The anchor moves from the baseline to the bar's far end, in the direction
                    // the bar grows for this axis orientation and sign.
                    if (valueAxis.IsLooping())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= barTop;
                        }
                        else
                        {
                            anchor.Y += barTop;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += barTop;
                        }
                        else
                        {
                            anchor.Y -= barTop;
                        }
                    }

                    errorBars.AddVertex(anchor, minusLength, plusLength);
                }

                // The distance barTop now becomes an absolute Y coordinate. With the example above
                // and an unreversed axis, a positive value gives baseline - 200, the top of a bar
                // 50 pixels tall that reaches down to baseline - 150.
                if (valueAxis.IsLooping())
                {
                    if (value < 0d)
                    {
                        barTop = baseline - barTop;
                    }
                    else
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseline + barTop - barHeight;
                    }
                    else
                    {
                        barTop = baseline - barTop;
                    }
                }

                // This cancels the extra pixel that is added to the height when the rectangle is
                // built.
                if (point.Effects().wnh())
                {
                    barHeight--;
                }

                RectangleF barRect = new RectangleF(barLeft, barTop, barWidth, barHeight + 1f);
                if (barRect.Y < bounds.Y)
                {
                    barRect.Height -= bounds.Y - barRect.Y;
                    barRect.Y = (float)bounds.Y;
                }

                // The one-pixel tolerance matches the extra pixel added to the height, so a bar
                // ending exactly at the bottom is not trimmed.
                if (barRect.Bottom > bounds.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - bounds.Bottom;
                }

                // Bars entirely outside the bounds horizontally are dropped, along with their
                // connector. Partly visible bars are trimmed on the side that sticks out.
                if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
                {
                    if (barRect.X < bounds.X)
                    {
                        barRect.Width -= bounds.X - barRect.X;
                        barRect.X = (float)bounds.X;
                    }
                    else if (barRect.Right > bounds.Right)
                    {
                        barRect.Width -= barRect.Right - bounds.Right;
                    }

                    // A trimmed bar is kept only if about a third of its width remains visible.
                    // For example, a 40-wide bar needs a remaining width of at least 12.
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            FitShapeBounds(context, point, barRect, baseline, valueAxis, bounds);
                        }

                        object[] item = new object[5];
                        bool isAbove;
                        // A bar whose centre is above the baseline counts as above. A zero-value
                        // bar sits on the baseline, so its flag is taken from the axis direction
                        // instead.
                        if (barRect.Y + barRect.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value != 0d)
                        {
                            isAbove = false;
                        }
                        else if (valueAxis.IsLooping())
                        {
                            isAbove = false;
                        }
                        else
                        {
                            isAbove = true;
                        }

                        item[0] = seriesId;
                        item[1] = pointIndex;
                        item[2] = barRect;
                        item[3] = categoryAxis;
                        item[4] = isAbove;

                        // A point with this flag set still takes part in the layout and the
                        // connector chain, but it adds no result entry.
                        if (!point.__n5feceb66ffc86f38d952786c())
                        {
                            result.Add(item);
                        }

                        if (series.__neb1e33e8a81b697b75855af6())
                        {
                            current.Add(barRect);
                            current.Add(isAbove);
                        }
                    }
                }
            }

            ClipSegment(context, series, ref previous, current);
        }

        return result;
    }

    /// <summary>
    /// Joins the previous kept bar to the current one using the facing vertical edges, at the top
    /// corner for bars above the baseline and the bottom corner for bars below. previous is passed
    /// by ref so the caller's tracker moves on.
    /// </summary>
    private static void ClipSegment(RenderContext context, ChartSeries2 series, ref ArrayList previous, ArrayList current)
    {
        if (previous.Count > 0 && current.Count > 0 && series.__neb1e33e8a81b697b75855af6())
        {
            RectangleF previousRect = (RectangleF)previous[0];
            bool previousAbove = (bool)previous[1];
            RectangleF currentRect = (RectangleF)current[0];
            bool currentAbove = (bool)current[1];
            PointF start;
            PointF end;

            // When the previous bar is not to the left, as on a reversed category axis, the
            // connector runs from its left edge to the current bar's right edge.
            if (previousRect.X < currentRect.X)
            {
                if (previousAbove)
                {
                    start = new PointF(previousRect.Right, previousRect.Top);
                }
                else
                {
                    start = new PointF(previousRect.Right, previousRect.Bottom);
                }

                if (currentAbove)
                {
                    end = new PointF(currentRect.Left, currentRect.Top);
                }
                else
                {
                    end = new PointF(currentRect.Left, currentRect.Bottom);
                }
            }
            else
            {
                if (previousAbove)
                {
                    start = new PointF(previousRect.Left, previousRect.Top);
                }
                else
                {
                    start = new PointF(previousRect.Left, previousRect.Bottom);
                }

                if (currentAbove)
                {
                    end = new PointF(currentRect.Right, currentRect.Top);
                }
                else
                {
                    end = new PointF(currentRect.Right, currentRect.Bottom);
                }
            }

            series.oex().wng(start, end);
        }

        // previous advances only when the current point produced a bar, so a skipped or clipped
        // point is bridged by joining the last kept bar to the next one.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
