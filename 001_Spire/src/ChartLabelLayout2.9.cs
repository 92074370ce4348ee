/*
 * Positions the points of one stacked line series in pixels and draws its decorations. It walks
 * every stacked line series in the same axis group, because each point's height depends on the
 * series stacked beneath it, and keeps those positions per series. Error bars, drop lines, markers
 * and the connecting line are drawn only for the series passed in. A second pass over the
 * collected positions draws high-low lines and up-down bars for each category.
 */
using System;
using System.Collections;

using System.Drawing;



using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout2
{
    /// <summary>
    /// Returns an ArrayList of object[] entries {series index, category index, pixel location,
    /// category axis}, one for each non-empty point of the given series only. Other series are
    /// positioned only so that stacking, high-low lines and up-down bars can use them. Points are
    /// placed from zeroLine, computed below, while baseline anchors drop lines and the
    /// standard-deviation centre.
    /// </summary>
    internal static ArrayList BuildSeriesLayout(RenderContext2 context, ChartSeries3 series,
        Rectangle plotArea, float baseline, int categoryCount)
    {
        ChartModel2 chart = series.GetChart();
        // Only series of these two stacked line types are gathered from the builder, so the stack
        // and the per-category comparisons include nothing else.
        ChartType_Chart[] chartTypeArray = new ChartType_Chart[]
        {
            ChartType_Chart.LineStacked, ChartType_Chart.LineStackedWithDataMarkers
        };
        ChartGrouping groupType = series.GetGrouping();
        AxisScale categoryAxis;
        AxisScale valueAxis;
        // Secondary-grouped series are measured against the secondary axis pair, and every other
        // grouping uses the primary pair.
        if (groupType == ChartGrouping.Secondary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
        }

        // A category axis on the left is handed off entirely to RenderSeries, so none of the
        // drawing below happens.
        if (categoryAxis.GetPosition() == AxisPosition.Left)
        {
            return RenderSeries(context, series, plotArea, baseline);
        }

        // zeroLine is the pixel Y of value zero. Example: minimum -10, maximum 30, plotArea.Y 0
        // and height 200 give 0 + 30/40*200 = 150. With a reversed axis it is measured up from
        // Bottom instead.
        float zeroLine = 0f;
        if (valueAxis.IsReversed())
        {
            zeroLine = plotArea.Bottom - (float)valueAxis.GetMaximum() /
                (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }
        else
        {
            zeroLine = plotArea.Y + (float)valueAxis.GetMaximum() /
                (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
        }

        ChartBuilder builder = chart.GetBuilder();
        float gapRatio = series.GetGapWidth() / 100f;
        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        bool hasDropLines = series.HasDropLines();
        OutlineFormat dropLines = series.GetDropLines();
        OutlineFormat highLowLines = series.GetHighLowLines();
        AxisLabel upBars = series.GetUpBars();
        AxisLabel downBars = series.GetDownBars();
        ArrayList result = new ArrayList();
        int intervals = 0;
        // Between-category placement, or any bar series in the chart, gives each category a full
        // slot. Otherwise points sit on the ticks, so n categories span n-1 intervals, with a
        // floor of 1 so a single category does not divide by zero. Example: width 400 with 5
        // categories on ticks gives 4 intervals of 100.
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            intervals = categoryCount;
        }
        else
        {
            intervals = categoryCount - 1;
            if (intervals == 0)
            {
                intervals = 1;
            }
        }

        double categoryWidth = (double)plotArea.Width / (double)intervals;
        ArrayList seriesPoints = new ArrayList();
        IList seriesList = builder.GetSeriesByGroup(groupType, chartTypeArray);
        int seriesPosition = 0;
        while (seriesPosition < seriesList.Count)
        {
            ChartSeries3 current = (ChartSeries3)seriesList[seriesPosition];
            // stackIndex is this series' place in the stack, and only series before it in
            // seriesList are added beneath it.
            int stackIndex = builder.IndexOfSeries(current, groupType, chartTypeArray,
                seriesList);
            int seriesIndex = current.GetIndex();
            ArrayList points = new ArrayList();
            PointCollection dataPoints = current.GetPoints();
            double average = 0.0;
            int averagedCount = 0;
            int num12 = 0;
            // The average counts only visible, non-empty points, in the sum and in the divisor.
            // It is used only to place standard deviation error bars.
            while (num12 < categoryCount)
            {
                DataPoint3 point = dataPoints.GetPoint(num12);
                if (point != null && !point.IsEmpty() && !point.IsHidden())
                {
                    average += point.GetValue();
                    averagedCount++;
                }

                num12++;
            }

            if (averagedCount > 0)
            {
                average /= averagedCount;
            }
            int index = 0;
            while (index < categoryCount)
            {
                DataPoint3 dataPoint = dataPoints.GetPoint(index);
                // A null placeholder keeps each list aligned with category indices, which the
                // second pass relies on when it reads points[category].
                if (dataPoint == null || dataPoint.IsEmpty())
                {
                    points.Add(null);
                    index++;
                    continue;
                }

                // Example: categoryWidth 100 and index 2 give 201, or 251 when centred in its
                // slot. A reversed axis then mirrors the value from the right edge of the plot
                // area.
                double x = (float)categoryWidth * index + 1f;
                if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
                {
                    x += (float)(categoryWidth / 2d);
                }

                if (categoryAxis.IsReversed())
                {
                    x = plotArea.X + plotArea.Width - x;
                }
                else
                {
                    x = plotArea.X + x;
                }

                double value = dataPoint.GetValue();
                double stacked = value;
                // Positive values stack only on positive values of earlier series, and negative
                // values only on non-positive ones, so the two directions grow away from zero
                // separately. Example: earlier values 5 and -3 with this value 10 give 15.
                if (value >= 0d)
                {
                    int below = 0;
                    while (below < stackIndex)
                    {
                        DataPoint3 belowPoint = ((ChartSeries3)seriesList[below]).GetPoints().GetPoint(index);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.GetValue();
                            if (belowValue > 0d)
                            {
                                stacked += belowValue;
                            }
                        }

                        below++;
                    }
                }
                else
                {
                    int below = 0;
                    while (below < stackIndex)
                    {
                        DataPoint3 belowPoint = ((ChartSeries3)seriesList[below]).GetPoints().GetPoint(index);
                        if (belowPoint != null)
                        {
                            double belowValue = belowPoint.GetValue();
                            if (belowValue <= 0d)
                            {
                                stacked += belowValue;
                            }
                        }

                        below++;
                    }
                }

                // offset is the pixel distance from zeroLine. Example: stacked 15, range 40 and
                // height 200 give 75, so on a non-reversed axis a positive point sits at zeroLine
                // - 75.
                float offset = (float)Math.Abs(stacked) /
                    (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Height;
                // Error bar settings come from the series being laid out, not from current, and
                // are drawn only when current is that series.
                DataLabel4 errorBars = series.GetErrorBars();
                PointF barPoint = new PointF((float)x, zeroLine);
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    double length;
                    // tickInterval is the pixel spacing between ticks, and dividing an amount by
                    // the major unit turns data units into a number of ticks. Example: 6 ticks
                    // over 200 pixels give 40, so a custom amount of 5 with a major unit of 10
                    // yields 20 pixels.
                    double tickInterval = valueAxis.TickValues.Count > 1 ? (double)plotArea.Height / (valueAxis.TickValues.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        case LabelPosition2.Custom:
                            double amount = 0d;
                            try
                            {
                                // An index past the end of the supplied values gives 0, and a
                                // conversion failure is logged rather than thrown.
                                amount = errorBars.GetPlusValues().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetPlusValues()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }

                            length = tickInterval *
                                (amount / valueAxis.GetMajorUnit());
                            // float.TryParse leaves the out value at 0 if the text does not parse.
                            float.TryParse(length.ToString(), out plusLength);
                            try
                            {
                                amount = errorBars.GetMinusValues().Count <= index
                                    ? 0d
                                    : Convert.ToDouble(errorBars.GetMinusValues()[index]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }

                            length = tickInterval *
                                (amount / valueAxis.GetMajorUnit());
                            float.TryParse(length.ToString(), out minusLength);
                            break;
                        case LabelPosition2.FixedValue:
                            length = tickInterval *
                                (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case LabelPosition2.Percentage:
                            // Example: value 20, major unit 10, tickInterval 40 and 10 percent
                            // give 40 * 2 * 0.1 = 8 pixels each way.
                            length = tickInterval *
                                (dataPoint.GetValue() / valueAxis.GetMajorUnit() *
                                (errorBars.GetValue() / 100d));
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        // Standard deviation bars are drawn here, centred on the series average
                        // rather than on the point. They are drawn only for the series being laid
                        // out, and are skipped by the per-point drawing below.
                        case LabelPosition2.StandardDeviation:
                            // Here the error bar value counts tick intervals, and the bar is
                            // centred at baseline minus the average's share of the plot height.
                            length = tickInterval *
                                errorBars.GetValue();
                            float.TryParse(length.ToString(), out plusLength);
                            minusLength = plusLength;
                            float averageY = baseline - (float)(average / (maximum - minimum) *
                                plotArea.Height);
                            PointF averagePoint = new PointF(barPoint.X, averageY);
                            if (current.Equals(series))
                            {
                                errorBars.Draw(averagePoint, plusLength, minusLength);
                            }
                            break;
                        case LabelPosition2.StandardError:
                            // Standard error bars ignore the data: their length is a fixed share
                            // of one tick interval, 1.2 when the plot is no taller than it is wide
                            // and 0.8 otherwise.
                            if (plotArea.Height <= plotArea.Width)
                            {
                                plusLength = (float)(plotArea.Height /
                                    (valueAxis.TickValues.Count - 1) * 1.2);
                            }
                            else
                            {
                                plusLength = (float)(plotArea.Height /
                                    (valueAxis.TickValues.Count - 1) * 0.8);
                            }

                            minusLength = plusLength;
                            break;
                    }

                    // barPoint starts on zeroLine and moves by offset in the same direction pointY
                    // uses below, so it lands on the point. Standard deviation bars keep their own
                    // centre instead.
                    if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                    {
                        if (valueAxis.IsReversed())
                        {
                            if (value < 0d)
                            {
                                barPoint.Y -= offset;
                            }
                            else
                            {
                                barPoint.Y += offset;
                            }
                        }
                        else if (value < 0d)
                        {
                            barPoint.Y += offset;
                        }
                        else
                        {
                            barPoint.Y -= offset;
                        }
                    }
                }

                if (current.Equals(series) && errorBars != null &&
                    errorBars.GetValueType() != LabelPosition2.StandardDeviation)
                {
                    errorBars.Draw(barPoint, plusLength, minusLength);
                }

                float pointY = 0f;
                if (valueAxis.IsReversed())
                {
                    pointY = value < 0d ? zeroLine - offset : zeroLine + offset;
                }
                else
                {
                    pointY = value < 0d ? zeroLine + offset : zeroLine - offset;
                }

                PointF location = new PointF((float)x, pointY);
                points.Add(location);
                // The drop line runs from the point down to baseline, and the marker is moved onto
                // the computed location before the entry is recorded.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        dropLines.DrawLine((float)x, pointY, (float)x, baseline);
                    }

                    dataPoint.GetMarker().SetLocation((float)x, pointY);
                    result.Add(new object[] { seriesIndex, index, location, categoryAxis });
                }

                index++;
            }

            // The count includes null placeholders, so this needs at least two categories, not two
            // non-empty points.
            if (current.Equals(series) && points.Count > 1)
            {
                DrawRadarSeries(context, series, points, plotArea);
            }

            seriesPoints.Add(points);
            seriesPosition++;
        }

        // For each category across all gathered series, high ends as the largest pixel Y and low
        // as the smallest. low is set only once a second non-null point is seen. Example: Ys 50,
        // 80 and 30 give high 80 and low 30.
        int category = 0;
        while (category < categoryCount)
        {
            bool hasHigh = false;
            bool hasLow = false;
            float high = 0f;
            float low = 0f;
            float pointX = 0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0f;
            float lastY = 0f;
            int s = 0;
            while (s < seriesPoints.Count)
            {
                ArrayList points = (ArrayList)seriesPoints[s];
                if (points.Count > category && points[category] != null)
                {
                    PointF point = (PointF)points[category];
                    // pointX takes the X of the last non-null point, and every series computes x
                    // the same way for a given category.
                    pointX = point.X;
                    if (!hasHigh)
                    {
                        high = point.Y;
                        hasHigh = true;
                    }
                    else if (hasLow)
                    {
                        if (high < point.Y)
                        {
                            high = point.Y;
                        }

                        if (low > point.Y)
                        {
                            low = point.Y;
                        }
                    }
                    else if (high < point.Y)
                    {
                        low = high;
                        high = point.Y;
                        hasLow = true;
                    }
                    else
                    {
                        low = point.Y;
                        hasLow = true;
                    }

                    // firstY comes only from the first series and lastY only from the last. With a
                    // single series the else branch never runs, so up-down bars need two or more
                    // series.
                    if (s == 0)
                    {
                        firstY = point.Y;
                        hasFirst = true;
                    }
                    else if (s == seriesPoints.Count - 1)
                    {
                        lastY = point.Y;
                        hasLast = true;
                    }
                }

                s++;
            }

            if (series.HasHighLowLines() && hasHigh && hasLow)
            {
                highLowLines.DrawLine(pointX, high, pointX, low);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // Example: categoryWidth 100 and gap width 150 give 100 / 2.5 = 40 pixels,
                // truncated to an int.
                int barWidth = (int)(categoryWidth / (1f + gapRatio));
                RectangleF bounds = default(RectangleF);
                // If the first series' Y is smaller than or equal to the last one's, the bar goes
                // to downBars, otherwise to upBars. Either way the rectangle spans from the
                // smaller Y to the larger, centred on pointX.
                if (firstY <= lastY)
                {
                    bounds.Width = (float)barWidth;
                    bounds.Height = lastY - firstY;
                    bounds.X = pointX - bounds.Width / 2f;
                    bounds.Y = firstY;
                    ClampLabelBounds(context, downBars, bounds);
                }
                else
                {
                    bounds.Width = (float)barWidth;
                    bounds.Height = firstY - lastY;
                    bounds.X = pointX - bounds.Width / 2f;
                    bounds.Y = lastY;
                    ClampLabelBounds(context, upBars, bounds);
                }
            }

            category++;
        }

        return result;
    }
}
