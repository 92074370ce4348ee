/*
 * Lays out the horizontal bars of a percent-stacked bar series. Each point gets a rectangle whose
 * width is its share of the absolute total across all stacked series at that category, scaled by
 * the value axis range to the plot bounds. The series' axis group picks primary or secondary axes,
 * and from them the zero-line position is derived. When the category axis crosses at its maximum,
 * the work is handed to CollectRowLayout. Otherwise each row is split into bar slots, each bar is
 * clipped to the bounds, error bars and labels are placed, and outlines go through DrawOutline,
 * which shares outlineState across points.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
    internal static ArrayList LayoutRows(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, int categoryCount)
    {
        LegendPosition axisGroup = series.GetAxisGroup();
        TokenKind kind = TokenKind.PercentStackedBar;
        SeriesCollection2 allSeries = chart.GetSeries();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        int kindCount;
        if (axisGroup == LegendPosition.Primary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            // kindCount is the number of percent-stacked bar series on this axis group, and it
            // sets how many bar slots share each row.
            kindCount = allSeries.CountOfKind(LegendPosition.Primary, kind);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            kindCount = allSeries.CountOfKind(LegendPosition.Secondary, kind);
        }

        // zeroX is the x position of value zero. For a non-reversed axis with min -50, max 100, X
        // 0 and Width 300, it is 300 - 100/150*300 = 100; when the axis is reversed it is 0 + 200
        // = 200.
        float zeroX = 0f;
        if (valueAxis.IsReversed())
        {
            zeroX = bounds.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }
        else
        {
            zeroX = bounds.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
        }

        // Every later step is skipped in this case, and the zero position is the only derived
        // value passed on.
        if (categoryAxis.GetCrossesPosition() == LabelPosition2.Maximum)
        {
            return CollectRowLayout(context, chart, series, bounds, zeroX);
        }

        // Overlap and gap width are stored as percentages, so 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int rowCount = 0;
        // Between categories, each category owns a full row. Otherwise rows run from one category
        // centre to the next, so there is one fewer row, kept at 1 or more so that rowHeight stays
        // finite.
        if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
        {
            rowCount = categoryCount;
        }
        else
        {
            rowCount = categoryCount - 1;
            if (rowCount == 0)
            {
                rowCount = 1;
            }
        }

        double rowHeight = (double)bounds.Height / (double)rowCount;
        // stacked holds the same-kind series in stacking order, and seriesPosition is this series'
        // place among them; -1 means it is not part of the stack, so nothing is laid out.
        IList stacked = allSeries.GetSeriesOfKinds(axisGroup, new TokenKind[] { kind });
        int seriesPosition = allSeries.IndexOfSeries(series, axisGroup, new TokenKind[] { kind });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetIndex();
        DataPointCollection points = series.GetPoints();
        ArrayList outlineState = new ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 point = points.GetPoint(pointIndex);
            // With rowHeight 100, two series, overlap 0 and gap 1.5, barHeight = 100/(2 - 0 + 1.5)
            // ≈ 28.57. The gap of about 42.86 is split evenly around the group, and the second
            // series is offset by one bar height.
            float barHeight = (float)rowHeight / (kindCount - overlap * (kindCount - 1) + gapWidth);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)rowHeight * pointIndex + gapHeight / 2f + offset;
            // When categories sit on tick marks, rows are centred on them, so the bar is moved
            // back by half a row.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
            {
                top -= (float)(rowHeight / 2d);
            }
            if (categoryAxis.IsReversed())
            {
                top = bounds.Y + top;
            }
            else
            {
                // With a non-reversed category axis, rows count upward from the bottom edge, and
                // barHeight is subtracted so that top is the bar's upper edge.
                top = bounds.Y + bounds.Height - top - barHeight;
            }

            ArrayList outline = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                // start becomes the far end of this bar from zero. It adds earlier series'
                // same-sign values to this value: positive ones for a positive value, non-positive
                // ones for a negative value.
                double start = value;
                double total = 0d;
                if (value >= 0d)
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        DataPoint2 previous = ((DataSeries)stacked[k]).GetPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                start += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < seriesPosition; k++)
                    {
                        DataPoint2 previous = ((DataSeries)stacked[k]).GetPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                start += previousValue;
                            }
                        }
                    }
                }

                // The total includes this series and uses absolute values, so negative and
                // positive parts together make up 100 percent.
                for (int k = 0; k < stacked.Count; k++)
                {
                    DataPoint2 other = ((DataSeries)stacked[k]).GetPoints().GetPoint(pointIndex);
                    if (other != null)
                    {
                        double otherValue = other.GetValue();
                        total += Math.Abs(otherValue);
                    }
                }

                if (total == 0d)
                {
                    // A zero total skips the point entirely, including its DrawOutline call.
                    continue;
                }

                // For values 30 and 10, the total is 40. The second series has value 10 and start
                // 40, so its share is 25 percent and its end is at 100 percent; on a 0..100 axis
                // with Width 200, barWidth is 50 and barStart is 200.
                float barWidth = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                float barStart = (float)Math.Abs(start) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                // A zero-width bar is not added to the result and gets no label clamp, but it can
                // still be outlined.
                bool hidden = false;
                if (barWidth == 0f)
                {
                    hidden = true;
                }

                SeriesErrorBars errorBars = series.GetErrorBars();
                PointF errorOrigin = new PointF(zeroX, top + barHeight / 2f);
                double plus = 0d;
                double minus = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // A custom index with no matching list entry counts as zero. A percentage
                    // amount is taken of the absolute value.
                    switch (errorBars.GetLabelMode())
                    {
                        case LabelMode.Custom:
                            if (errorBars.GetPlusValues().Count > pointIndex)
                            {
                                plus = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > pointIndex)
                            {
                                minus = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelMode.Fixed:
                            plus = errorBars.GetAmount();
                            minus = plus;
                            break;
                        case LabelMode.Percentage:
                            plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Error amounts are turned into percent of the total and then into pixels, in
                    // the same way as bar widths.
                    minus = total != 0d ? minus * 100d / total : 0d;
                    plus = total != 0d ? plus * 100d / total : 0d;
                    plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
                    // The error origin sits at the bar's far end, barStart away from zero on the
                    // side the value and axis direction point to, and halfway down the bar.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorOrigin.X += barStart;
                        }
                        else
                        {
                            errorOrigin.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorOrigin.X -= barStart;
                        }
                        else
                        {
                            errorOrigin.X += barStart;
                        }
                    }

                    errorBars.SetBounds(errorOrigin, plusLength, minusLength);
                }

                // The bar runs from its far end (zeroX ± barStart) back toward zero by barWidth.
                // For a non-reversed positive bar the far end is zeroX + barStart, so left is that
                // minus barWidth.
                float left;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = zeroX - barStart;
                    }
                    else
                    {
                        left = zeroX + barStart - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = zeroX + barStart - barWidth;
                    }
                    else
                    {
                        left = zeroX - barStart;
                    }
                }

                RectangleF rect = new RectangleF(left, top, barWidth, barHeight);
                // Horizontal clipping trims the left edge to the bounds. The right edge is trimmed
                // only when it passes the bounds by more than one pixel.
                if (rect.X < bounds.X)
                {
                    rect.Width -= bounds.X - rect.X;
                    rect.X = (float)bounds.X;
                }
                if (rect.Right > bounds.Right + 1)
                {
                    rect.Width -= rect.Right - bounds.Right;
                }

                // Bars lying wholly above or below the bounds are dropped. Otherwise only the one
                // overflowing edge is trimmed.
                if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
                {
                    if (rect.Y < bounds.Y)
                    {
                        rect.Height -= bounds.Y - rect.Y;
                        rect.Y = (float)bounds.Y;
                    }
                    else if (rect.Bottom > bounds.Bottom)
                    {
                        rect.Height -= rect.Bottom - bounds.Bottom;
                    }

                    // A clipped bar is kept only if about a third of its height remains; with
                    // barHeight 28, rect.Height + 1 must reach 9.
                    if (rect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!hidden)
                        {
                            ClampLabelRect(context, point, rect, zeroX, valueAxis);
                        }

                        object[] entry = new object[4];
                        bool isRightSide;
                        // isRightSide is false when the bar's centre is left of zero. A
                        // zero-valued bar on the zero side is placed according to axis reversal.
                        if (rect.X + rect.Width / 2f < zeroX)
                        {
                            isRightSide = false;
                        }
                        else if (value != 0d)
                        {
                            isRightSide = true;
                        }
                        else if (valueAxis.IsReversed())
                        {
                            isRightSide = false;
                        }
                        else
                        {
                            isRightSide = true;
                        }

                        // Each result entry holds the series index, point index, clipped rectangle
                        // and side flag, in that order.
                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = rect;
                        entry[3] = isRightSide;
                        if (!hidden)
                        {
                            result.Add(entry);
                        }
                        // Outline pairs are rectangle then side flag, collected even for hidden
                        // bars.
                        if (series.IsOutlined())
                        {
                            outline.Add(rect);
                            outline.Add(isRightSide);
                        }
                    }
                }
            }

            // outlineState is passed by reference so that each call sees the state left by the
            // previous point; the outline list may be empty.
            DrawOutline(context, series, ref outlineState, outline);
        }

        return result;
    }
}
