/*
 * Lays out one series of a stacked horizontal bar chart in which each category's bars are scaled
 * as percentages of that category's total absolute value. LayoutSeries picks the axes and series
 * group from the layout engine, then computes one rectangle per data point. It stacks the value on
 * earlier series in the group and clips the rectangle to the plot bounds. Each kept point also
 * feeds ArrangeCell, the series' plot-series helper and ConnectSegments, which carries a shared
 * segment list across points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries holding the series index, point index, clipped
    /// RectangleF and a bool that is true when the bar extends right of zero; when the category
    /// axis is vertical it returns whatever BuildSeriesLabels produces instead.
    /// </summary>
    internal static ArrayList LayoutSeries(RenderContext context, ChartArea area, DataSeries2 series, Rectangle bounds, int categoryCount)
    {
        AxisKind axisKind = series.GetAxisKind();
        ElementKind2 elementKind = ElementKind2.Bar;
        LayoutEngine engine = area.GetLayoutEngine();
        _ = engine.Count;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        // The series' axis kind selects both the axes and the number of bar series sharing them;
        // that count sizes every bar's height.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.GetPrimaryCategoryAxis();
            valueAxis = area.GetPrimaryValueAxis();
            groupCount = engine.GetSeriesCount(AxisKind.Primary, elementKind);
        }
        else
        {
            categoryAxis = area.GetSecondaryCategoryAxis();
            valueAxis = area.GetSecondaryValueAxis();
            groupCount = engine.GetSeriesCount(AxisKind.Secondary, elementKind);
        }

        // Pixel x of the value zero. For example, with Min -50, Max 50, bounds X 100 and Width
        // 400, the unreversed case gives 500 - 0.5*400 = 300, the middle; with Min 0 it lands on
        // bounds.Right - Width, the left edge.
        float zeroPosition;
        if (!valueAxis.IsReversed)
        {
            zeroPosition = bounds.Right - (float)valueAxis.Maximum / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;
        }
        else
        {
            zeroPosition = bounds.X + (float)valueAxis.Maximum / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;
        }

        if (categoryAxis.Orientation == Orientation3.Vertical)
        {
            return BuildSeriesLabels(context, area, series, bounds, zeroPosition);
        }

        _ = valueAxis.Minimum;
        _ = valueAxis.Maximum;
        // Overlap and gap width are stored as percentages, so 100 becomes 1.0 here.
        float overlap = series.Overlap / 100f;
        float gapWidth = series.GapWidth / 100f;
        ArrayList result = new ArrayList();
        int slotCount;
        // Bars sit between ticks when either flag is set, giving one slot per category; otherwise
        // categories sit on ticks and n categories span n-1 slots, with at least one slot so a
        // single category does not divide by zero.
        if (categoryAxis.IsBetweenTicks || area.IsCrossBetween)
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotHeight = (double)bounds.Height / (double)slotCount;
        IList groupSeries = engine.GetSeries(axisKind, new ElementKind2[] { elementKind });
        int seriesIndex = engine.GetSeriesIndex(series, axisKind, new ElementKind2[] { elementKind });
        // A series the engine does not list in the group has no stacking position, so nothing is
        // laid out.
        if (seriesIndex == -1)
        {
            return new ArrayList();
        }

        int index = series.GetIndex();
        ValueList values = series.GetValues();
        ArrayList segments = new ArrayList();
        for (int pointIndex = 0; pointIndex < values.Count; pointIndex++)
        {
            DataPoint2 point = values.GetPoint(pointIndex);
            // Splits a slot into bars plus gap. Example: slotHeight 60, three series, overlap 1.0
            // and gap 1.5 give 60/(3-2+1.5) = 24, so the bars fully overlap and a 36-pixel gap is
            // split 18 above and 18 below.
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesIndex * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
            // On-tick layouts shift the bar up by half a slot so it centres on the tick, not
            // between ticks.
            if (!categoryAxis.IsBetweenTicks && !area.IsCrossBetween)
            {
                top -= (float)(slotHeight / 2d);
            }
            // Positions are measured from the top only when the category axis is reversed;
            // otherwise the first category is drawn at the bottom.
            if (categoryAxis.IsReversed)
            {
                top = bounds.Y + top;
            }
            else
            {
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList points = new ArrayList();
            if (point != null)
            {
                double value = point.Value;
                double stacked = value;
                double total = 0d;
                // Positive values stack only on earlier positive values and negative values only
                // on earlier non-positive ones, so the two sides of zero grow independently;
                // stacked already includes this point's own value.
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 previous = ((DataSeries2)groupSeries[i]).GetValues().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Value;
                            if (previousValue > 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 previous = ((DataSeries2)groupSeries[i]).GetValues().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.Value;
                            if (previousValue <= 0d)
                            {
                                stacked += previousValue;
                            }
                        }
                    }
                }

                // The total is the sum of absolute values across the whole group at this category,
                // so each bar becomes a share of 100 percent.
                for (int i = 0; i < groupSeries.Count; i++)
                {
                    DataPoint2 other = ((DataSeries2)groupSeries[i]).GetValues().GetPoint(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.Value;
                        total += Math.Abs(otherValue);
                    }
                }

                // A category whose values are all zero or missing is skipped entirely, including
                // the ConnectSegments call at the end of the loop.
                if (total == 0d)
                {
                    continue;
                }

                // Example: values 30, -10 and 60 give total 100; for 60 at series index 2, stacked
                // is 90, so with a 0..100 axis and 400-pixel width barWidth is 240 and left is
                // 360, the bar's far end.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;
                float left = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;
                bool empty = barWidth == 0f;

                PlotSeries plotSeries = series.GetPlotSeries();
                PointF anchor = new PointF(zeroPosition, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusWidth = 0f;
                float minusWidth = 0f;
                // Plus and minus extents come from per-point lists for Custom (0 when a list is
                // shorter than the point index), from Opacity for Fixed, or from Opacity percent
                // of the value for Percentage; other kinds leave both at 0.
                if (plotSeries != null)
                {
                    switch (plotSeries.Kind)
                    {
                        case LabelPosition2.Custom:
                            if (plotSeries.Labels.Count > pointIndex)
                            {
                                plus = plotSeries.ConvertToDouble(plotSeries.Labels[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (plotSeries.Values.Count > pointIndex)
                            {
                                minus = plotSeries.ConvertToDouble(plotSeries.Values[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            plus = plotSeries.Opacity;
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            plus = plotSeries.Opacity * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Extents are converted into percent of the category total and then into
                    // pixels, matching the bar scaling, and are anchored at the bar's outer
                    // stacked end at mid-height.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusWidth = (float)plus / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;
                    minusWidth = (float)minus / (float)(valueAxis.Maximum - valueAxis.Minimum) * bounds.Width;

                    if (valueAxis.IsReversed)
                    {
                        if (value < 0d)
                        {
                            anchor.X += left;
                        }
                        else
                        {
                            anchor.X -= left;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= left;
                        }
                        else
                        {
                            anchor.X += left;
                        }
                    }

                    plotSeries.AddPoint(anchor, plusWidth, minusWidth);
                }

                // Turns the outer-end distance into a left edge. Continuing the example,
                // unreversed positive gives zero + 360 - 240, so the bar spans zero+120 to
                // zero+360; a -10 bar gives zero - 10/100*400, ending at zero.
                if (valueAxis.IsReversed)
                {
                    if (value >= 0d)
                    {
                        left = zeroPosition - left;
                    }
                    else
                    {
                        left = zeroPosition + left - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = zeroPosition + left - barWidth;
                    }
                    else
                    {
                        left = zeroPosition - left;
                    }
                }

                RectangleF rect = new RectangleF(left, top, barWidth, barHeight);
                if (rect.X < bounds.X)
                {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = bounds.X;
                }
                // One pixel of overflow past the right edge is tolerated before the width is
                // trimmed.
                if (rect.Right > bounds.Right + 1)
                {
                    rect.Width -= rect.Right - bounds.Right;
                }

                // Only bars overlapping the bounds vertically are kept; the overflowing top or
                // bottom is trimmed.
                if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                {
                    if (rect.Y < bounds.Y)
                    {
                        rect.Height -= bounds.Y - rect.Y;
                        rect.Y = bounds.Y;
                    }
                    else if (rect.Bottom > bounds.Bottom)
                    {
                        rect.Height -= rect.Bottom - bounds.Bottom;
                    }

                    // Bars cut to under about a third of their height are dropped; with barHeight
                    // 24 the clipped height must reach about 6.67.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!empty)
                        {
                            ArrangeCell(context, point, rect, zeroPosition, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool extendsRight;
                        // A bar centred left of zero extends left; a zero-valued bar follows the
                        // axis direction.
                        if (rect.X + rect.Width / 2f < zeroPosition)
                        {
                            extendsRight = false;
                        }
                        else if (value != 0d)
                        {
                            extendsRight = true;
                        }
                        else
                        {
                            extendsRight = !valueAxis.IsReversed;
                        }

                        entry[0] = index;
                        entry[1] = pointIndex;
                        entry[2] = rect;
                        entry[3] = extendsRight;
                        // Zero-width bars are not returned, but they still contribute their
                        // rectangle to the series lines below.
                        if (!empty)
                        {
                            result.Add(entry);
                        }

                        if (series.HasSeriesLines)
                        {
                            points.Add(rect);
                            points.Add(extendsRight);
                        }
                    }
                }
            }

            // Called once per point, even with an empty list when the point is null or clipped
            // away; segments is passed by ref so its state carries over between points.
            ConnectSegments(context, series, ref segments, points);
        }

        return result;
    }
}
