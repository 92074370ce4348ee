/*
 * Lays out and draws one series of a 100%-stacked line chart, with or without markers. Every
 * series in the same axis group is walked so each category value can be stacked and turned into a
 * share of that category's absolute total, then into plot-area pixels. The error bars, drop lines,
 * marker positions and line drawing are done only for the given series. The per-category pixel
 * points of all series are kept so a second pass over the categories can draw high-low lines and
 * up/down bars across series. Both passes share the value axis range, category slot width and plot
 * rectangle read at the start.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Returns object arrays of {series index, category index, pixel location, category axis}, one
    /// for each category of the given series that is non-empty and whose category total is nonzero.
    /// axisPosition is the pixel Y where drop lines end and where standard-deviation bars are
    /// measured from.
    /// </summary>
    private static ArrayList LayoutSeriesLabels(RenderContext2 context, ChartSeries3 series, Rectangle plotArea, float axisPosition)
    {
        ChartModel2 chart = series.GetChart();
        // Only series of these two chart types in the same grouping are stacked together and share
        // the per-category totals.
        ChartType_Chart[] lineType = new ChartType_Chart[2] { ChartType_Chart.Line100PercentStacked, ChartType_Chart.Line100PercentStackedWithDataMarkers };
        ChartGrouping grouping = series.GetGrouping();
        ChartBuilder builder = chart.GetBuilder();
        // Gap width is held as a percentage, so 150 becomes 1.5; it later narrows the up/down
        // bars.
        float gapWidth = series.GetGapWidth() / 100f;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        ArrayList categories;
        // Secondary-group series use the secondary axes and category list; every other grouping
        // falls back to the primary ones.
        if (grouping == ChartGrouping.Secondary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetSecondaryCategories(), chart.IsDateAxis());
        }
        else
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetPrimaryCategories(), chart.IsDateAxis());
        }

        // baseline is the pixel Y of value zero: on a 0..100 axis with a plot at Y=50 of height
        // 200 it is 50 + 100/100*200 = 250, the bottom edge; a reversed axis measures the same
        // distance up from the bottom.
        float baseline = 0f;
        if (valueAxis.IsReversed())
        {
            baseline = plotArea.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }
        else
        {
            baseline = plotArea.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }

        double valueMin = valueAxis.GetMinimum();
        double valueMax = valueAxis.GetMaximum();
        bool hasDropLines = series.HasDropLines();
        OutlineFormat dropLines = series.GetDropLines();
        OutlineFormat highLowLines = series.GetHighLowLines();
        AxisLabel upBars = series.GetUpBars();
        AxisLabel downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        SeriesRange categoryRange = categoryAxis.GetRange();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();
        // slotCount is how many equal horizontal slots the category range is split into; when
        // points sit between tick marks one extra slot is added so the end points stay half a slot
        // inside the edges.
        int slotCount = 0;
        if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(categoryRange, categoryMax, categoryMin, chart.IsDateAxis()) + 1;
        }
        else
        {
            slotCount = AxisLabelLayout.GetCategoryOffset(categoryRange, categoryMax, categoryMin, chart.IsDateAxis());
            // A zero span, as with a single category, would make slotWidth a division by zero, so
            // it is raised to one slot.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example a 400 px wide plot with 4 slots gives 100 px per slot.
        double slotWidth = (double)plotArea.Width / (double)slotCount;
        // barWidth ends up as the width of one major-unit step taken at the last plotted point,
        // and sizes the up/down bars in the second pass.
        float barWidth = 0f;
        ArrayList result = new ArrayList();
        // seriesPoints holds one category-ordered list of pixel points per series, with nulls for
        // skipped categories.
        ArrayList seriesPoints = new ArrayList();
        IList seriesList = builder.GetSeriesByType(grouping, lineType);
        for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
        {
            ChartSeries3 current = (ChartSeries3)seriesList[seriesPosition];
            // stackIndex is the series' stacking position; series before that index in seriesList
            // are the ones stacked beneath it.
            int stackIndex = builder.GetSeriesIndex(current, grouping, lineType);
            int seriesNumber = current.GetIndex();
            ArrayList points = new ArrayList();
            ArrayList columnPoints = new ArrayList();
            double average = 0d;
            int averagedCount = 0;
            // The mean leaves empty and hidden points out of both the sum and the divisor. It is
            // only used to place standard-deviation error bars.
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint3 row = current.GetPoints().GetPoint(pointIndex);
                if (row == null || row.IsEmpty() || row.IsHidden())
                {
                    continue;
                }
                average += row.GetValue();
                averagedCount++;
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
            {
                DataPoint3 point = current.GetPoints().GetPoint(categoryIndex);
                if (point == null || point.IsEmpty())
                {
                    // Both lists get a null so that columnPoints stays indexed by category.
                    points.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                // Category values are parsed as integers and normalised, and their offset from the
                // axis minimum in slots gives the X distance.
                int category = int.Parse(categories[categoryIndex].ToString());
                category = AxisLabelLayout.NormalizeCategory(categoryRange, category, chart.IsDateAxis());
                int offset = AxisLabelLayout.GetCategoryOffset(categoryRange, category, categoryMin, chart.IsDateAxis());
                float position = (float)(slotWidth * offset);
                // The offset from this category to the category one major unit later, times the
                // slot width, gives the pixel width of one step.
                barWidth = (float)(slotWidth * AxisLabelLayout.GetCategoryOffset(categoryRange, AxisLabelLayout.AdvanceCategory(categoryAxis.GetRange(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), category, chart.IsDateAxis()), category, chart.IsDateAxis()));
                if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
                {
                    // Between-category placement centres the point in its slot.
                    position += (float)(slotWidth / 2d);
                }

                float x = 0f;
                if (!categoryAxis.IsReversed())
                {
                    x = plotArea.X + position;
                }
                else
                {
                    // A reversed category axis measures the same distance in from the right edge.
                    x = plotArea.X + plotArea.Width - position;
                }

                double value = point.GetValue();
                double stacked = value;
                double total = 0d;
                // Positive values stack only on the positive values beneath, and negative values
                // only on the zero or negative ones, so the two signs build away from zero
                // separately; with values 20 then 30, the second series stacks to 50.
                if (value >= 0d)
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        DataPoint3 belowPoint = ((ChartSeries3)seriesList[below]).GetPoints().GetPoint(categoryIndex);
                        // A missing point beneath contributes nothing to the stack.
                        if (belowPoint == null)
                        {
                            continue;
                        }
                        double belowValue = belowPoint.GetValue();
                        if (belowValue > 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }
                else
                {
                    for (int below = 0; below < stackIndex; below++)
                    {
                        DataPoint3 belowPoint = ((ChartSeries3)seriesList[below]).GetPoints().GetPoint(categoryIndex);
                        if (belowPoint == null)
                        {
                            continue;
                        }
                        double belowValue = belowPoint.GetValue();
                        if (belowValue <= 0d)
                        {
                            stacked += belowValue;
                        }
                    }
                }

                // total adds the absolute values of every series in the group at this category,
                // including those above this one, and serves as the 100% reference.
                for (int other = 0; other < seriesList.Count; other++)
                {
                    DataPoint3 otherPoint = ((ChartSeries3)seriesList[other]).GetPoints().GetPoint(categoryIndex);
                    if (otherPoint == null)
                    {
                        continue;
                    }
                    double otherValue = otherPoint.GetValue();
                    total += Math.Abs(otherValue);
                }
                // A category whose values are all zero or missing has no share to plot, so it gets
                // only a null placeholder.
                if (total == 0d)
                {
                    points.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                // Turns the stacked value into its percentage of total and then into pixels:
                // values 20 and 30 give total 50, so the second series at 50 is 100% and on a
                // 0..100 axis of height 200 spans 200 px, while the first gives 40% or 80 px. It
                // is still a distance from the baseline here.
                float pointY = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                // Error bars come from the given series even while another series is being laid
                // out.
                DataLabel4 errorBars = series.GetErrorBars();
                PointF errorPoint = new PointF((float)x, baseline);
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    double amount;
                    double length;
                    // tickInterval is the pixel gap between value-axis ticks, or zero with fewer
                    // than two ticks, which makes every error-bar length zero.
                    double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition2.Custom:
                            amount = 0d;
                            try
                            {
                                // A custom value missing at this category counts as zero; a value
                                // that fails to convert is logged and amount keeps whatever it
                                // held before.
                                amount = errorBars.GetPlusValues().Count <= categoryIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // Data units become pixels through the tick spacing: ticks 40 px
                            // apart, a major unit of 20 and an amount of 10 give 40 * 10 / 20 = 20
                            // px.
                            length = tickInterval * (amount / valueAxis.GetMajorUnit());
                            // If the text does not parse, TryParse leaves the length at zero.
                            float.TryParse(length.ToString(), out plusLength);
                            try
                            {
                                amount = errorBars.GetMinusValues().Count <= categoryIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            length = tickInterval * (amount / valueAxis.GetMajorUnit());
                            float.TryParse(length.ToString(), out minusLength);
                            break;
                        case LabelPosition2.FixedValue:
                            length = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.Percentage:
                            // The percentage is taken of the point's raw value, not of its stacked
                            // share: a value of 50 at 10%, a major unit of 20 and ticks 40 px
                            // apart give 40 * 2.5 * 0.1 = 10 px.
                            length = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.StandardDeviation:
                            // The error-bar value is used here as a count of tick intervals.
                            length = tickInterval * errorBars.GetValue();
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            // Standard-deviation bars are centred on the series mean measured from
                            // the given axis position rather than on the point, and are drawn here
                            // only for the given series.
                            float meanY = axisPosition - (float)(average / (valueMax - valueMin) * plotArea.Height);
                            PointF meanPoint = new PointF(errorPoint.X, meanY);
                            if (current.Equals(series))
                            {
                                errorBars.Draw(meanPoint, plusLength, minusLength);
                            }
                            break;
                        case LabelPosition2.StandardError:
                            // Standard-error bars get a fixed length of 1.2 tick intervals on a
                            // plot no taller than it is wide, and 0.8 otherwise.
                            if (plotArea.Height <= plotArea.Width)
                            {
                                plusLength = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                plusLength = (float)(tickInterval * 0.8);
                            }
                            minusLength = plusLength;
                            break;
                    }

                    // Except for standard deviation, the bar is anchored at the point's own
                    // height, moved from the baseline by pointY up or down by the value's sign and
                    // the axis direction.
                    if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                errorPoint.Y -= pointY;
                            }
                            else
                            {
                                errorPoint.Y += pointY;
                            }
                        }
                        else
                        {
                            if (value < 0d)
                            {
                                errorPoint.Y += pointY;
                            }
                            else
                            {
                                errorPoint.Y -= pointY;
                            }
                        }
                    }
                }
                // The standard-deviation case was already drawn inside the switch.
                if (current.Equals(series) && errorBars != null && errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                {
                    errorBars.Draw(errorPoint, plusLength, minusLength);
                }

                // Converts the distance into a pixel Y by the same sign and direction rules as the
                // error-bar anchor; on a normal axis a positive value lies above the baseline.
                if (valueAxis.IsReversed())
                {
                    if (value < 0d)
                    {
                        pointY = baseline - pointY;
                    }
                    else
                    {
                        pointY = baseline + pointY;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        pointY = baseline + pointY;
                    }
                    else
                    {
                        pointY = baseline - pointY;
                    }
                }

                PointF location = new PointF(x, pointY);
                // columnPoints keeps category order for the cross-series pass, while points is
                // kept sorted by X for drawing the line.
                columnPoints.Add(location);
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    // Insertion by X: the new point goes before the first non-null point lying
                    // further right, nulls being skipped; if there is none the loop ends at Count
                    // and the point is appended. On a reversed category axis later categories have
                    // smaller X, so they go ahead of earlier ones.
                    int insertAt = 0;
                    for (; insertAt < points.Count; insertAt++)
                    {
                        if (points[insertAt] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)points[insertAt];
                        if (location.X < existing.X)
                        {
                            points.Insert(insertAt, location);
                            break;
                        }
                    }
                    if (insertAt == points.Count)
                    {
                        points.Add(location);
                    }
                }

                if (current.Equals(series))
                {
                    // Drop lines run from the point down or up to axisPosition, and the marker is
                    // moved onto the computed location.
                    if (hasDropLines)
                    {
                        dropLines.DrawLine(x, pointY, x, axisPosition);
                    }
                    point.GetMarker().SetLocation((float)x, (float)pointY);
                    result.Add(new object[] { seriesNumber, categoryIndex, location, categoryAxis });
                }
            }

            if (current.Equals(series))
            {
                // The X-sorted list of the given series, nulls included, goes to DrawRadarSeries
                // once all its categories are placed.
                DrawRadarSeries(context, current, points, plotArea);
            }
            seriesPoints.Add(columnPoints);
        }

        // Second pass: at each category it gathers the points of all series in the group to draw
        // high-low lines and up/down bars.
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            bool hasLowest = false;
            bool hasRange = false;
            float lowestY = 0f;
            float highestY = 0f;
            float lineX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            for (int seriesPosition = 0; seriesPosition < seriesPoints.Count; seriesPosition++)
            {
                ArrayList seriesLine = (ArrayList)seriesPoints[seriesPosition];
                if (seriesLine.Count <= categoryIndex || seriesLine[categoryIndex] == null)
                {
                    continue;
                }
                PointF linePoint = (PointF)seriesLine[categoryIndex];
                lineX = linePoint.X;
                // Screen Y grows downward, so lowestY keeps the largest Y and highestY the
                // smallest; the first point only seeds lowestY, and a range exists once a second
                // point arrives.
                if (!hasLowest)
                {
                    lowestY = linePoint.Y;
                    hasLowest = true;
                }
                else if (!hasRange)
                {
                    if (lowestY < linePoint.Y)
                    {
                        highestY = lowestY;
                        lowestY = linePoint.Y;
                    }
                    else
                    {
                        highestY = linePoint.Y;
                    }
                    hasRange = true;
                }
                else
                {
                    if (lowestY < linePoint.Y)
                    {
                        lowestY = linePoint.Y;
                    }
                    if (highestY > linePoint.Y)
                    {
                        highestY = linePoint.Y;
                    }
                }

                // firstY and lastY come only from the first and last series in the group; a gap in
                // either, or a group of one series, leaves the matching flag false.
                if (seriesPosition == 0)
                {
                    firstY = linePoint.Y;
                    hasFirst = true;
                }
                else if (seriesPosition == seriesPoints.Count - 1)
                {
                    lastY = linePoint.Y;
                    hasLast = true;
                }
            }

            // lineX is the X of the last non-null point seen at this category.
            if (series.HasHighLowLines() && hasLowest && hasRange)
            {
                highLowLines.DrawLine(lineX, lowestY, lineX, highestY);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // The step width is shrunk by the gap: 60 px with a 150% gap gives 60 / 2.5 = 24
                // px, truncated to an integer.
                int barSize = (int)(barWidth / (1f + gapWidth));
                RectangleF bar = default(RectangleF);
                // The bar spans the two ends and is centred on lineX; when the first series sits
                // higher on screen or level with the last, the down-bar format is passed to
                // ClampLabelBounds, otherwise the up-bar format.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barSize;
                    bar.Height = lastY - firstY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = firstY;
                    ClampLabelBounds(context, downBars, bar);
                }
                else
                {
                    bar.Width = (float)barSize;
                    bar.Height = firstY - lastY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = lastY;
                    ClampLabelBounds(context, upBars, bar);
                }
            }
        }
        // Only points of the given series are returned; the other series are laid out just to
        // stack values and to feed the cross-series pass.
        return result;
    }
}
