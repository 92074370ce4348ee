/*
 * Lays out stacked vertical bars for one series: for each of its categories it finds the bar's
 * pixel rectangle inside the plot area. Each bar is stacked on the same-signed values that earlier
 * series of the same axis group hold at that category. Visible bars become five-element entries in
 * the returned list. Along the way it gives the plot series anchor points with plus and minus
 * lengths, fits cell bounds through FitCellBounds, and passes label data to ClipBars once per
 * category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns an ArrayList of object[5] entries. If the layout does not list this series under its
    /// axis kind, it returns on the first category before any bar is added.
    /// </summary>
    private static ArrayList CalculateBarLayout(RenderContext context, DataSeries2 series, Rectangle plotArea)
    {
        ChartArea chartArea = series.GetChartArea();
        AxisKind axisKind = series.GetAxisKind();
        ElementKind2 elementKind = ElementKind2.Bar;
        LayoutEngine layout = chartArea.GetLayout();
        // Overlap and gap width are stored as percentages and are turned into fractions here, so
        // 50 becomes 0.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        ArrayList categories;
        // Any axis kind other than Primary takes the secondary axes, series count and category
        // list.
        if (axisKind != AxisKind.Primary)
        {
            categoryAxis = chartArea.GetSecondaryCategoryAxis();
            valueAxis = chartArea.GetSecondaryValueAxis();
            seriesCount = layout.CountSeries(AxisKind.Secondary, elementKind);
            categories = ListBuilder.BuildCategoryList(chartArea.GetLayout().GetSecondaryCategories(), chartArea.Is1904DateSystem());
        }
        else
        {
            categoryAxis = chartArea.GetPrimaryCategoryAxis();
            valueAxis = chartArea.GetPrimaryValueAxis();
            seriesCount = layout.CountSeries(AxisKind.Primary, elementKind);
            categories = ListBuilder.BuildCategoryList(chartArea.GetLayout().GetPrimaryCategories(), chartArea.Is1904DateSystem());
        }

        // Value units convert to pixels by dividing by this range and multiplying by the plot
        // height.
        float valueRange = (float)(valueAxis.Maximum() - valueAxis.Minimum());
        float baseline;
        if (valueAxis.IsReversed())
        {
            // The baseline is the pixel row of value zero. On a reversed axis it is measured up
            // from the bottom edge.
            baseline = plotArea.Bottom - (float)valueAxis.Maximum() / valueRange * plotArea.Height;
        }
        else
        {
            // Example: minimum -20, maximum 80, range 100, Y 10, height 200 gives baseline 10 +
            // 0.8*200 = 170.
            baseline = plotArea.Y + (float)valueAxis.Maximum() / valueRange * plotArea.Height;
        }

        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale scale = categoryAxis.Scale();
        int minimum = (int)categoryAxis.Minimum();
        int maximum = (int)categoryAxis.Maximum();

        int intervalCount;
        // Between-category placement counts both endpoints, so one more interval is needed.
        // Otherwise the count is floored at 1 so that the division for categoryWidth below never
        // divides by zero.
        if (categoryAxis.IsBetweenCategories() || chartArea.IsBetweenCategories())
        {
            intervalCount = GridRenderer.DateDifference(scale, maximum, minimum, chartArea.Is1904DateSystem()) + 1;
        }
        else
        {
            intervalCount = GridRenderer.DateDifference(scale, maximum, minimum, chartArea.Is1904DateSystem());
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // Example: a plot 400 wide with 4 intervals gives categoryWidth 100.
        double categoryWidth = (double)plotArea.Width / (double)intervalCount;
        ArrayList clipped = new ArrayList();
        for (int index = 0; index < categoryCount; index++)
        {
            DataPoint2 point = series.GetPoints().GetPoint(index);
            // A category holds seriesCount bars, minus the overlapped parts, plus one gap.
            // Example: 100 / (3 - 0*2 + 1.5) gives about 22.2 for each bar, and the gap is about
            // 33.3, split half on each side.
            float barWidth = (float)(categoryWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // The category text must parse as an integer, or int.Parse throws. It is then snapped
            // to the start of its scale interval and counted in intervals from the axis minimum.
            int category = int.Parse(categories[index].ToString());
            category = GridRenderer.StartOfInterval(scale, category, chartArea.Is1904DateSystem());
            int offset = GridRenderer.DateDifference(scale, category, minimum, chartArea.Is1904DateSystem());
            float categoryOffset = (float)(categoryWidth * offset);
            // When the ticks sit on category centers, the slot starts half a category width to the
            // left.
            if (!categoryAxis.IsBetweenCategories() && !chartArea.IsBetweenCategories())
            {
                categoryOffset -= (float)(categoryWidth / 2d);
            }

            float barLeft;
            // On a reversed axis the position is mirrored from the right edge, and barWidth is
            // subtracted so that the value still names the left edge. Both branches inset by one
            // pixel.
            if (!categoryAxis.IsReversed())
            {
                barLeft = plotArea.X + categoryOffset + gapSize / 2f + 1f;
            }
            else
            {
                barLeft = plotArea.X + plotArea.Width - categoryOffset - gapSize / 2f - barWidth - 1f;
            }

            // The order of seriesList is the stacking order. seriesIndex is this series' place in
            // it.
            IList seriesList = layout.GetSeries(axisKind, new ElementKind2[] { elementKind });
            int seriesIndex = layout.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
            if (seriesIndex == -1)
            {
                return result;
            }
            int seriesNumber = series.GetIndex();
            // Each later series moves one bar width less the overlap. With 100 overlap the move is
            // zero, so the bars sit on one another.
            if (!categoryAxis.IsReversed())
            {
                barLeft += seriesIndex * (barWidth - overlapWidth);
            }
            else
            {
                barLeft -= seriesIndex * (barWidth - overlapWidth);
            }

            ArrayList labelInfo = new ArrayList();
            if (point != null)
            {
                // stackedValue adds this value to earlier series' values of the same sign at this
                // index. A zero value takes the positive branch. Example: earlier 10 and -5 with
                // current 20 gives 30.
                double value = point.GetValue();
                double stackedValue = value;
                if (value >= 0d)
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((DataSeries2)seriesList[i]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < seriesIndex; i++)
                    {
                        DataPoint2 other = ((DataSeries2)seriesList[i]).GetPoints().GetPoint(index);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                stackedValue += otherValue;
                            }
                        }
                    }
                }

                // barHeight is this segment's own height. stackedHeight reaches from the baseline
                // to the outer end of the stack.
                float barHeight = (float)Math.Abs(value) / valueRange * plotArea.Height;
                float stackedHeight = (float)Math.Abs(stackedValue) / valueRange * plotArea.Height;
                bool isZeroHeight = false;
                if (barHeight == 0f)
                {
                    isZeroHeight = true;
                }

                PlotSeries plotSeries = series.GetPlotSeries();
                // An anchor is added only when a plot series exists and its marker shape is not
                // None. The anchor is centered on the bar and placed at the stack's outer end.
                if (plotSeries != null && plotSeries.MarkerShape() != ValueKind4.None)
                {
                    PointF anchor = new PointF(barLeft + barWidth / 2f, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (plotSeries.Kind())
                    {
                        // Custom reads per-category plus and minus values, and uses 0 where a list
                        // is shorter than the index. Kinds not listed here keep both at 0.
                        case LabelPosition2.Custom:
                            if (plotSeries.Labels().Count > index)
                            {
                                plus = plotSeries.ConvertToDouble(plotSeries.Labels()[index]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (plotSeries.MinusLabels().Count > index)
                            {
                                minus = plotSeries.ConvertToDouble(plotSeries.MinusLabels()[index]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;

                        case LabelPosition2.Fixed:
                            plus = plotSeries.Opacity();
                            minus = plus;
                            break;

                        // Percentage takes Opacity() as a percent of the absolute value. Example:
                        // 10 and value 20 give 2.
                        case LabelPosition2.Percentage:
                            plus = plotSeries.Opacity() * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // The plus and minus amounts are scaled to pixels in the same way as bar
                    // heights.
                    float plusLength = (float)plus / valueRange * plotArea.Height;
                    float minusLength = (float)minus / valueRange * plotArea.Height;
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            anchor.Y -= stackedHeight;
                        }
                        else
                        {
                            anchor.Y += stackedHeight;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.Y += stackedHeight;
                        }
                        else
                        {
                            anchor.Y -= stackedHeight;
                        }
                    }
                    plotSeries.AddPoint(anchor, plusLength, minusLength);
                }

                // For a positive value on a normal axis, the top is the stack's outer end and the
                // segment reaches down barHeight to the earlier stack. Example: baseline 170 and
                // stacked 30 (60 px) give top 110. A height of 40 px then ends at 150.
                float barTop;
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        barTop = baseline - stackedHeight;
                    }
                    else
                    {
                        barTop = baseline + stackedHeight - barHeight;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        barTop = baseline + stackedHeight - barHeight;
                    }
                    else
                    {
                        barTop = baseline - stackedHeight;
                    }
                }

                // A bordered bar loses one pixel here. The + 1 in the rectangle below brings it
                // back to barHeight.
                if (point.GetFormat().HasBorder())
                {
                    barHeight--;
                }

                RectangleF bounds = new RectangleF(barLeft, barTop, barWidth, barHeight + 1f);
                // The unclipped rectangle is kept for the result entry. The clipped bounds go to
                // fitting and labels.
                RectangleF originalBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                // The bar is clipped to the plot's top. The bottom check allows one pixel past the
                // plot's bottom edge before trimming.
                if (bounds.Y < plotArea.Y)
                {
                    bounds.Height -= plotArea.Y - bounds.Y;
                    bounds.Y = (float)plotArea.Y;
                }
                if (bounds.Bottom > plotArea.Bottom + 1)
                {
                    bounds.Height -= bounds.Bottom - plotArea.Bottom;
                }

                // A bar lying wholly outside the plot horizontally is skipped. Otherwise only one
                // side is trimmed.
                if (bounds.Right >= plotArea.X && bounds.Left <= plotArea.Right)
                {
                    if (bounds.X < plotArea.X)
                    {
                        bounds.Width -= plotArea.X - bounds.X;
                        bounds.X = (float)plotArea.X;
                    }
                    else if (bounds.Right > plotArea.Right)
                    {
                        bounds.Width -= bounds.Right - plotArea.Right;
                    }

                    // A bar trimmed below about a third of its width is dropped. Example: barWidth
                    // 22.2 needs Width + 1 of at least 7.07.
                    if (bounds.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        // Zero-height bars skip FitCellBounds but still get an entry and label
                        // data.
                        if (!isZeroHeight)
                        {
                            FitCellBounds(context, point, bounds, baseline, valueAxis, plotArea);
                        }

                        object[] entry = new object[5];
                        bool isAbove;
                        // Smaller y is higher on screen, so a bar whose center lies above the
                        // baseline counts as above. A zero value takes its side from the axis
                        // direction.
                        if (bounds.Y + bounds.Height / 2f < baseline)
                        {
                            isAbove = true;
                        }
                        else if (value == 0d)
                        {
                            isAbove = !valueAxis.IsReversed();
                        }
                        else
                        {
                            isAbove = false;
                        }

                        // The entry fields are: series number, category index, unclipped bounds,
                        // category axis and the above flag.
                        entry[0] = seriesNumber;
                        entry[1] = index;
                        entry[2] = originalBounds;
                        entry[3] = categoryAxis;
                        entry[4] = isAbove;
                        // Empty points produce no result entry, but they can still add label data.
                        if (!point.IsEmpty())
                        {
                            result.Add(entry);
                        }

                        if (series.ShowLabels())
                        {
                            labelInfo.Add(bounds);
                            labelInfo.Add(isAbove);
                        }
                    }
                }
            }

            // ClipBars runs for every category, including null points, where labelInfo is empty.
            // clipped is passed by ref and carries over between categories.
            ClipBars(context, series, ref clipped, labelInfo);
        }

        return result;
    }
}
