/*
 * Computes the screen rectangles of one series' bars in a stacked bar layout, with bars running
 * horizontally from a zero line along the value axis. BuildSeriesPoints picks the primary or
 * secondary axes and computes the pixel position of zero. If the category axis is vertical it
 * hands the work to ComputeBarLayout. Otherwise, for each point it finds a vertical band inside
 * the category slot and a horizontal extent stacked on earlier series, records error bars, clips
 * the bar to the area and collects result entries. After every point, ConnectSegments uses a ref
 * list holding the last visible bar to add series-line segments between neighbouring bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    ///	 Calculates the rectangle for each data point.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="chartArea">The chart area.</param>
    /// <param name="series">The series.</param>
    /// <param name="area">The area.</param>
    /// <param name="categoryCount">The category count.</param>
    internal static ArrayList BuildSeriesPoints(RenderContext context, ChartArea chartArea, DataSeries2 series, Rectangle area, int categoryCount)
    {
        // The axis pair and the number of bar series sharing it depend on whether the series sits
        // on the primary or secondary axes.
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int groupCount;
        AxisKind axisKind = series.GetAxisKind();
        ElementKind2 elementKind = ElementKind2.Bar;
        LayoutEngine engine = chartArea.GetLayoutEngine();

        //Get the category and value axes
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chartArea.PrimaryCategoryAxis();
            valueAxis = chartArea.PrimaryValueAxis();
            groupCount = engine.CountSeries(AxisKind.Primary, elementKind);
        }
        else
        {
            categoryAxis = chartArea.SecondaryCategoryAxis();
            valueAxis = chartArea.SecondaryValueAxis();
            groupCount = engine.CountSeries(AxisKind.Secondary, elementKind);
        }

        // Position of the value zero on the horizontal axis
        float zero;
        // zero is the pixel x of the value zero. Example: min -50, max 150, area X 0, width 200.
        // Not reversed gives 200 - 150/200*200 = 50, and reversed gives 0 + 150 = 150.
        if (valueAxis.IsReversed())
        {
            zero = area.X + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;
        }
        else
        {
            zero = area.Right - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;
        }

        // A vertical category axis is handled by ComputeBarLayout using the zero just computed,
        // and none of the slot or stacking logic below runs.
        if (categoryAxis.Orientation() == Orientation3.Vertical)
        {
            return ComputeBarLayout(context, chartArea, series, area, zero);
        }

        // Overlap and gap width are percentages turned into fractions of one bar height, so 150
        // becomes 1.5.
        float overlap = series.Overlap() / 100f;
        float gap = series.GapWidth() / 100f;

        ArrayList result = new ArrayList();

        // Bars between categories get one slot per category. Otherwise slots run from tick to
        // tick, so there is one fewer, kept at least 1 so a single category does not divide by
        // zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || chartArea.AlignsBetweenCategories())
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

        double slotHeight = (double)area.Height / (double)slotCount;
        // groupSeries lists the bar series on the same axes in stacking order, and seriesPosition
        // is this series' place in it. A series not found there yields an empty list.
        IList groupSeries = engine.GetSeries(axisKind, new ElementKind2[] { elementKind });
        int seriesPosition = engine.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.SeriesIndex();
        ValueList points = series.Points();
        // Holds the bar and side of the last point that produced a series-line segment, carried
        // across iterations through ConnectSegments.
        ArrayList previousSegment = new ArrayList();

        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint2 point = points.GetPoint(pointIndex);

            //Calculate the bar height and its offset inside the category slot
            float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gap);
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gap;
            float offset = seriesPosition * (barHeight - overlapHeight);
            float top = (float)slotHeight * pointIndex + gapHeight / 2f + offset;

            // When bars are not placed between categories, shifting up by half a slot centres each
            // bar on its tick.
            if (!categoryAxis.IsBetweenCategories() && !chartArea.AlignsBetweenCategories())
            {
                top -= (float)(slotHeight / 2d);
            }

            // top so far counts from the start of the axis. A non-reversed axis starts at the
            // bottom, so the first point is lowest and the bar's top edge also subtracts its
            // height.
            if (categoryAxis.IsReversed())
            {
                top = area.Y + top;
            }
            else
            {
                top = area.Y + area.Height - top - barHeight;
            }

            // Stays empty for a missing, off-area or too-small bar, which lets ConnectSegments
            // keep the earlier bar.
            ArrayList currentSegment = new ArrayList();

            if (point != null)
            {
                double value = point.Value();
                // stacked is this value plus the earlier series' values on the same side of zero,
                // where a zero value here counts as positive. Zero values below never change the
                // sum.
                double stacked = value;

                // Add the values of the series below on the same side of zero
                if (value >= 0d)
                {
                    for (int below = 0; below < seriesPosition; below++)
                    {
                        DataPoint2 belowPoint = ((DataSeries2)groupSeries[below]).Points().GetPoint(pointIndex);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.Value();
                            if (belowValue > 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < seriesPosition; below++)
                    {
                        DataPoint2 belowPoint = ((DataSeries2)groupSeries[below]).Points().GetPoint(pointIndex);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.Value();
                            if (belowValue <= 0d)
                            {
                                stacked += belowValue;
                            }
                        }
                    }
                }

                // Pixel lengths: barWidth for this value alone, stackedWidth out to the outer end
                // of the stack. A zero value makes isEmpty true, which keeps the bar out of the
                // result and ArrangeCell but still allows a series-line segment.
                float barWidth = (float)Math.Abs(value) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;
                float stackedWidth = (float)Math.Abs(stacked) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;
                bool isEmpty = barWidth == 0f;

                PlotSeries errorBars = series.ErrorSeries();
                if (errorBars != null)
                {
                    // The error-bar anchor starts on the zero line at the bar's vertical middle,
                    // then moves by stackedWidth to the outer end of the stack.
                    PointF errorPoint = new PointF(zero, top + barHeight / 2f);
                    double plus = 0d;
                    double minus = 0d;

                    // Custom reads per-point plus and minus values, using 0 past the end of either
                    // list. Fixed uses the Opacity value as is. Percentage takes that many percent
                    // of the absolute value, so 10 and a value of 40 give 4. Any other kind leaves
                    // both at 0.
                    switch (errorBars.Kind())
                    {
                        case LabelPosition2.Custom:
                            if (errorBars.Labels().Count > pointIndex)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.NegativeLabels().Count > pointIndex)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.NegativeLabels()[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            plus = errorBars.Opacity();
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            plus = errorBars.Opacity() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // Both amounts use the same pixels-per-unit scale as the bars.
                    float plusWidth = (float)plus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;
                    float minusWidth = (float)minus / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * area.Width;

                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorPoint.X += stackedWidth;
                        }
                        else
                        {
                            errorPoint.X -= stackedWidth;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.X -= stackedWidth;
                        }
                        else
                        {
                            errorPoint.X += stackedWidth;
                        }
                    }

                    errorBars.AddPoint(errorPoint, plusWidth, minusWidth);
                }

                // Places the bar at the outer end of the stack. Example, not reversed: zero 50, 1
                // px per unit, earlier series 20, this value 30. stackedWidth is 50 and barWidth
                // 30, so left is 70 and the bar spans 70–100 beside the earlier 50–70. Negative
                // values mirror this leftwards, and a reversed axis swaps the sides.
                float left;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        left = zero - stackedWidth;
                    }
                    else
                    {
                        left = zero + stackedWidth - barWidth;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        left = zero + stackedWidth - barWidth;
                    }
                    else
                    {
                        left = zero - stackedWidth;
                    }
                }

                RectangleF bar = new RectangleF(left, top, barWidth, barHeight);

                // Clip the bar to the plot area
                if (bar.X < area.X)
                {
                    bar.Width -= area.X - bar.X;
                    bar.X = area.X;
                }

                if (bar.Right > area.Right + 1)
                {
                    bar.Width -= bar.Right - area.Right;
                }

                // A bar wholly above or below the area is dropped, with no result entry and no
                // series-line segment. Otherwise only one of top or bottom is trimmed.
                if (bar.Bottom >= area.Y && bar.Y <= area.Bottom)
                {
                    if (bar.Y < area.Y)
                    {
                        bar.Height -= area.Y - bar.Y;
                        bar.Y = area.Y;
                    }
                    else if (bar.Bottom > area.Bottom)
                    {
                        bar.Height -= bar.Bottom - area.Bottom;
                    }

                    // A clipped bar is kept only if about a third of its height remains. For
                    // barHeight 28.57 the threshold is 9.19, so the height must reach at least
                    // 8.19.
                    if (bar.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            ArrangeCell(context, point, bar, zero, valueAxis);
                        }

                        // extendsRight is false when the bar's centre lies left of zero. A
                        // zero-value bar has its centre on zero, so it follows the axis direction
                        // instead.
                        object[] entry = new object[4];
                        bool extendsRight;
                        if (bar.X + bar.Width / 2f < zero)
                        {
                            extendsRight = false;
                        }
                        else if (value != 0d)
                        {
                            extendsRight = true;
                        }
                        else
                        {
                            extendsRight = !valueAxis.IsReversed();
                        }

                        // Save the data array
                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = bar;
                        entry[3] = extendsRight;

                        if (!isEmpty)
                        {
                            result.Add(entry);
                        }

                        if (series.HasSeriesLines())
                        {
                            currentSegment.Add(bar);
                            currentSegment.Add(extendsRight);
                        }
                    }
                }
            }

            // Runs for every point, including null ones, so the previous segment handling also
            // covers gaps.
            ConnectSegments(context, series, ref previousSegment, currentSegment);
        }

        return result;
    }

    /// <summary>
    /// Adds the series line between the bars of two neighbouring points.
    /// </summary>
    /// <param name="context">The render context</param>
    /// <param name="series">The series</param>
    /// <param name="previous">The bar of the previous point</param>
    /// <param name="current">The bar of the current point</param>
    private static void ConnectSegments(
        RenderContext context,
        DataSeries2 series,
        ref ArrayList previous,
        ArrayList current)
    {
        RectangleF previousBar, currentBar;
        bool previousExtendsRight, currentExtendsRight;
        PointF startPoint, endPoint;

        // Nothing is drawn until both a previous and a current bar exist and the series has series
        // lines.
        if (previous.Count > 0 && current.Count > 0 && series.HasSeriesLines())
        {
            previousBar = (RectangleF)previous[0];
            previousExtendsRight = (bool)previous[1];

            currentBar = (RectangleF)current[0];
            currentExtendsRight = (bool)current[1];

            // If the previous bar is higher on screen (smaller Y), the line runs from its bottom
            // to the current bar's top; otherwise it runs from its top to the current bar's
            // bottom. Each end uses the Right or Left edge chosen by that bar's extendsRight.
            if (previousBar.Y < currentBar.Y)
            {
                if (previousExtendsRight)
                {
                    startPoint = new PointF(previousBar.Right, previousBar.Bottom);
                }
                else
                {
                    startPoint = new PointF(previousBar.Left, previousBar.Bottom);
                }

                if (currentExtendsRight)
                {
                    endPoint = new PointF(currentBar.Right, currentBar.Top);
                }
                else
                {
                    endPoint = new PointF(currentBar.Left, currentBar.Top);
                }
            }
            else
            {
                if (previousExtendsRight)
                {
                    startPoint = new PointF(previousBar.Right, previousBar.Top);
                }
                else
                {
                    startPoint = new PointF(previousBar.Left, previousBar.Top);
                }

                if (currentExtendsRight)
                {
                    endPoint = new PointF(currentBar.Right, currentBar.Bottom);
                }
                else
                {
                    endPoint = new PointF(currentBar.Left, currentBar.Bottom);
                }
            }

            series.SeriesLines().AddSegment(startPoint, endPoint);
        }

        // previous is replaced only by a non-empty segment, so a missing or dropped point is
        // skipped and the next line joins the last visible bar to the following one.
        if (current.Count > 0)
        {
            previous = current;
        }
    }
}
