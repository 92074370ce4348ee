/*
 * Lays out one percent-stacked column series and draws it. Category axes with date alignment are
 * handed to the three-argument LayoutSeries. Otherwise the code picks the axes for the series'
 * side and finds the zero baseline and the slot width. For each point it places the bar
 * horizontally from the gap and overlap settings. Its vertical extent comes from the point's share
 * of the summed absolute values at that index across the group. The bar is clipped to the bounds
 * and drawn, and a hit entry is kept. Each point's segment pairs go to MergeSegments, which shares
 * one segments list across all points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Computes the bar rectangles of a percent-stacked column series and draws the visible bars.
    /// </summary>
    internal static ArrayList LayoutSeries(RenderContext context, DataSeries2 series, Rectangle bounds, int categoryCount)
    {
        ChartModel chart = series.GetChart();
        AxisKind axisKind = series.GetAxisKind();
        ArgumentKind barKind = ArgumentKind.Bar;
        DataSeries allSeries = chart.GetSeriesCollection();

        AxisScale categoryAxis;
        AxisScale valueAxis;
        int groupCount;
        // Every axis kind other than Primary uses the secondary axes, and bar groups are counted
        // on the Secondary side.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            groupCount = allSeries.CountGroups(AxisKind.Secondary, barKind);
        }
        else
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            groupCount = allSeries.CountGroups(AxisKind.Primary, barKind);
        }

        if (categoryAxis.GetAlignMode() == AlignMode.Date)
        {
            return LayoutSeries(context, series, bounds);
        }

        // baseLine is the y pixel of value zero. Example: with min -50, max 50, Y 0 and Height 200
        // on a non-reversed axis, 0 + 50/100*200 = 100, the vertical middle.
        float baseLine;
        if (valueAxis.IsReversed())
        {
            baseLine = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            baseLine = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        // A fixed category-axis maximum overrides the passed categoryCount.
        int categories = categoryCount;
        if (categoryAxis.HasFixedMaximum)
        {
            categories = (int)categoryAxis.GetMaximum();
        }

        // Between categories, each category gets a full slot. On tick marks there are categories-1
        // gaps, raised to 1 so a single category does not divide by zero.
        if (categoryAxis.IsBetweenCategories() || chart.IsCategoryCentered())
        {
            slotCount = categories;
        }
        else
        {
            slotCount = categories - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        IList groupSeries = allSeries.GetSeriesOfKind(axisKind, new ArgumentKind[] { barKind });
        int seriesIndex = allSeries.IndexOfSeries(series, axisKind, new ArgumentKind[] { barKind });
        // A series not found among the bar series on its axis yields an empty list, with nothing
        // drawn.
        if (seriesIndex == -1)
        {
            return result;
        }

        int seriesNumber = series.GetIndex();
        ItemCollection points = series.GetPoints();
        ArrayList segments = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint3 point = points.GetItem(pointIndex);
            // The slot holds groupCount bars, less the overlapped parts, plus one gap, all in bar
            // widths. Example: slotWidth 120, 3 groups, overlap 0, gapWidth 1.5 gives 120/4.5 =
            // 26.67, gapSpace 40, and series 1 starts at 120*i + 20 + 26.67.
            float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSpace = barWidth * gapWidth;
            float overlapOffset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * pointIndex + gapSpace / 2f + overlapOffset;
            // When points sit on tick marks, shifting back half a slot centres the bar group on
            // the tick.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsCategoryCentered())
            {
                left -= (float)(slotWidth / 2d);
            }

            if (!categoryAxis.IsReversed())
            {
                left = bounds.X + left;
            }
            else
            {
                // A reversed category axis mirrors the offset. Subtracting barWidth keeps left as
                // the rectangle's left edge.
                left = bounds.X + bounds.Width - left - barWidth;
            }

            ArrayList pointSegments = new ArrayList();
            double value = point.GetValue();
            // stackedValue becomes the far edge of this bar. Only earlier series with the same
            // sign are added: positive values for a positive point, values <= 0 for a negative
            // one.
            double stackedValue = value;
            double total = 0d;
            if (value >= 0d)
            {
                for (int index = 0; index < seriesIndex; index++)
                {
                    DataPoint3 below = ((DataSeries2)groupSeries[index]).GetPoints().GetItem(pointIndex);
                    if (below != null)
                    {
                        double belowValue = below.GetValue();
                        if (belowValue > 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }
            }
            else
            {
                for (int index = 0; index < seriesIndex; index++)
                {
                    DataPoint3 below = ((DataSeries2)groupSeries[index]).GetPoints().GetItem(pointIndex);
                    if (below != null)
                    {
                        double belowValue = below.GetValue();
                        if (belowValue <= 0d)
                        {
                            stackedValue += belowValue;
                        }
                    }
                }
            }

            // total sums absolute values over every series in the group at this index. A zero
            // total skips the point completely, so there is no entry and no MergeSegments call.
            for (int index = 0; index < groupSeries.Count; index++)
            {
                DataPoint3 other = ((DataSeries2)groupSeries[index]).GetPoints().GetItem(pointIndex);
                if (other != null)
                {
                    double otherValue = other.GetValue();
                    total += Math.Abs(otherValue);
                }
            }

            if (total == 0d)
            {
                continue;
            }

            // Percent share times the pixels per axis unit. Example: value 30, total 120, axis
            // 0..100, height 200 gives 25% and 50 px. A stackedValue of 60 puts the far edge 100
            // px from the baseline.
            float height = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            float top = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
            // Flatness is recorded before the border adjustment changes height.
            bool isFlat = height == 0f;

            AxisScale2 errorBars = series.GetErrorBars();
            if (errorBars != null && errorBars.GetState() != ItemState.Hidden)
            {
                // The error bar is anchored at the bar's horizontal centre. Its y starts at the
                // baseline and moves to the bar's far edge below.
                PointF anchor = new PointF(left + barWidth / 2f, baseLine);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                // Modes other than these three leave both amounts at zero. In Custom mode, a point
                // index past the end of a value list gets zero.
                switch (errorBars.GetMode())
                {
                    case LabelMode.Custom:
                        if (errorBars.GetPlusValues().Count > pointIndex)
                        {
                            plusValue = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                        }
                        else
                        {
                            plusValue = 0d;
                        }

                        if (errorBars.GetMinusValues().Count > pointIndex)
                        {
                            minusValue = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                        }
                        else
                        {
                            minusValue = 0d;
                        }
                        break;
                    case LabelMode.Fixed:
                        plusValue = errorBars.GetAmount();
                        minusValue = plusValue;
                        break;
                    case LabelMode.Percentage:
                        plusValue = errorBars.GetAmount() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }

                // Error amounts are rescaled to percent of the total and then to pixels, the same
                // way as the bar height.
                minusValue = total != 0d ? minusValue * 100d / total : 0d;
                plusValue = total != 0d ? plusValue * 100d / total : 0d;
                plusLength = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                minusLength = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                // On a non-reversed axis positive bars grow upward, so the anchor moves up by top.
                // Negative bars, or a reversed axis, move it down.
                if (valueAxis.IsReversed())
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

                errorBars.AddBar(anchor, plusLength, minusLength);
            }

            // top now turns from an offset into a y coordinate. For bars growing upward the far
            // edge is the top. For bars growing downward the rectangle starts at baseLine + top -
            // height, its edge nearer the baseline.
            if (valueAxis.IsReversed())
            {
                if (value < 0d)
                {
                    top = baseLine - top;
                }
                else
                {
                    top = baseLine + top - height;
                }
            }
            else
            {
                if (value < 0d)
                {
                    top = baseLine + top - height;
                }
                else
                {
                    top = baseLine - top;
                }
            }

            // With a border, height is cut by one, so the +1 in the rectangle leaves it at the
            // computed height.
            if (point.GetFormat().HasBorder())
            {
                height--;
            }

            RectangleF barRect = new RectangleF(left, top, barWidth, height + 1f);
            // Clips the bar vertically to the bounds. One extra pixel is allowed past the bottom.
            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = (float)bounds.Y;
            }

            if (barRect.Bottom > bounds.Bottom + 1)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }

            // Only bars that overlap the bounds horizontally are clipped, drawn and recorded.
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

                // Bars clipped to under about a third of their width are dropped. Example:
                // barWidth 31 sets the limit at 10, so a clipped width of 9 (9+1 = 10) still
                // passes.
                if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                {
                    // Zero-height bars are not drawn but still get an entry and segments.
                    if (!isFlat)
                    {
                        DrawAxisSegment(context, point, barRect, chart.GetPalette(series.GetColorScheme()).GetColor(seriesNumber), baseLine, valueAxis);
                    }

                    object[] entry = new object[5];
                    bool aboveBase;
                    // aboveBase tells whether the bar's centre lies above the baseline. A zero
                    // value has no extent, so the axis direction decides.
                    if (barRect.Y + barRect.Height / 2f < baseLine)
                    {
                        aboveBase = true;
                    }
                    else if (value != 0d)
                    {
                        aboveBase = false;
                    }
                    else
                    {
                        aboveBase = !valueAxis.IsReversed();
                    }

                    // Entry layout: series number, point index, rectangle, category axis,
                    // aboveBase flag.
                    entry[0] = seriesNumber;
                    entry[1] = pointIndex;
                    entry[2] = barRect;
                    entry[3] = categoryAxis;
                    entry[4] = aboveBase;
                    // Hidden points still go through DrawAxisSegment but are left out of the
                    // returned list.
                    if (!point.IsHidden())
                    {
                        result.Add(entry);
                    }

                    if (series.HasSegments())
                    {
                        // Segments are stored as rectangle/flag pairs in that order.
                        pointSegments.Add(barRect);
                        pointSegments.Add(aboveBase);
                    }
                }
            }

            // Runs for every point not skipped, even when pointSegments is empty. segments is
            // passed by ref so the merge can carry over from point to point.
            MergeSegments(context, series, ref segments, pointSegments);
        }

        return result;
    }
}
