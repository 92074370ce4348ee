/*
 * Computes the pixel layout of one series drawn as horizontal stacked bars and returns label
 * anchors for the bars it places. ComputeBarLayout picks the series' axis pair and finds the pixel
 * X of value zero. When category labels sit high, it hands the whole job to LayoutBarSeries;
 * otherwise it lays the bars out itself. Each point gets a band of the plot height, a bar
 * thickness from the gap and overlap settings, and a length that stacks on same-sign values of
 * earlier series in the group. Error bars and series-line connectors are registered on the series
 * as side effects. BuildConnectorPoints runs once per point and carries the last drawn bar forward
 * through a ref list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Each result entry is an object[4]: series index, point index, clipped bar rectangle, and a
    /// flag for whether the label sits right of the bar. An empty list comes back when the series
    /// is not among the stacked bars of its axis group.
    /// </summary>
    internal static ArrayList ComputeBarLayout(RenderContext3 context, ChartModel chart, ChartSeries2 series, Rectangle plotArea, int categoryCount)
    {
        AxisGroup axisGroup = series.GetAxisGroup();
        // The series is always laid out as stacked bar, so both seriesCount and the stacking group
        // below are taken from that chart type only.
        ChartType_Chart chartType = ChartType_Chart.BarStacked;
        ChartBuilder builder = chart.GetBuilder();

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        int seriesCount;
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            seriesCount = builder.CountSeries(AxisGroup.Primary, chartType);
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            seriesCount = builder.CountSeries(AxisGroup.Secondary, chartType);
        }

        // zeroX is the pixel X of value 0. Example: minimum -20, maximum 80, plot X 0, width 500,
        // not reversed gives 500 - 80/100*500 = 100; reversed gives 0 + 400 = 400, the mirror
        // image.
        float zeroX;
        if (valueAxis.IsReversed())
        {
            zeroX = plotArea.X + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
        }
        else
        {
            zeroX = plotArea.Right - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
        }

        // In this case LayoutBarSeries produces the whole result and nothing below runs.
        if (categoryAxis.GetLabelPosition() == LabelPosition.High)
        {
            return LayoutBarSeries(context, chart, series, plotArea, zeroX);
        }

        double minimum = valueAxis.GetMinimum();
        double maximum = valueAxis.GetMaximum();
        // Overlap and gap width arrive as percentages, so 100 becomes 1.0 here.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        var labels = new ArrayList();

        // Between categories, each category owns a full slot. Otherwise categories sit on slot
        // boundaries, so n categories span n-1 slots, with a floor of 1 so that a single category
        // does not divide by zero.
        int slotCount;
        if (categoryAxis.IsBetweenCategories() || chart.IsBetweenCategories())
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

        double slotHeight = (double)plotArea.Height / (double)slotCount;
        IList sameTypeSeries = builder.GetSeries(axisGroup, new ChartType_Chart[] { chartType });
        // seriesPosition is this series' rank among the group's stacked bars. It decides which
        // earlier series stack beneath it and how far its band is offset.
        int seriesPosition = builder.GetSeriesIndex(series, axisGroup, new ChartType_Chart[] { chartType });
        if (seriesPosition == -1)
        {
            return new ArrayList();
        }

        int seriesIndex = series.GetIndex();
        DataPointCollection2 points = series.GetDataPoints();
        var previousLine = new ArrayList();

        // Mean of the non-empty values, used only by StandardDeviation error bars; null and empty
        // points still count in the divisor.
        double average = 0d;
        for (var k = 0; k < points.Count; k++)
        {
            DataPoint sample = points.GetPoint(k);
            if (sample != null && !sample.IsEmpty())
            {
                average += sample.GetValue();
            }
        }
        average /= points.Count;

        for (var pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            DataPoint point = points.GetPoint(pointIndex);
            // The thickness lets seriesCount bars, overlapping by the overlap fraction, plus a gap
            // of gapWidth bar thicknesses fill one slot. Example: slot 60, one series, gap 1.5
            // gives 60/2.5 = 24, a gap space of 36, and a bar starting 18 into its slot.
            float barHeight = (float)slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barHeight * overlap;
            float gapSpace = barHeight * gapWidth;
            // Later series move along the slot by the non-overlapping part of a bar; with overlap
            // 100 the offset is 0 and all series share one band.
            float overlapOffset = seriesPosition * (barHeight - overlapWidth);
            float barTop = (float)slotHeight * pointIndex + gapSpace / 2f + overlapOffset;
            // When categories sit on slot boundaries, the bar moves back half a slot so it centres
            // on its boundary.
            if (!categoryAxis.IsBetweenCategories() && !chart.IsBetweenCategories())
            {
                barTop -= (float)(slotHeight / 2d);
            }

            // A non-reversed category axis puts the first category at the bottom, so the offset is
            // measured up from the plot bottom and the bar thickness is subtracted to get the top
            // edge.
            if (categoryAxis.IsReversed())
            {
                barTop = plotArea.Y + barTop;
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barTop - barHeight;
            }

            var lineData = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackedValue = value;
                // Positive values stack only on earlier positives, and negative values only on
                // earlier non-positives, so each sign grows away from zero on its own. Example:
                // earlier series 10 and -5 with this value 7 give stackedValue 17.
                if (value >= 0d)
                {
                    for (var other = 0; other < seriesPosition; other++)
                    {
                        DataPoint previous = ((ChartSeries2)sameTypeSeries[other]).GetDataPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue > 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }
                else
                {
                    for (var other = 0; other < seriesPosition; other++)
                    {
                        DataPoint previous = ((ChartSeries2)sameTypeSeries[other]).GetDataPoints().GetPoint(pointIndex);
                        if (previous != null)
                        {
                            double previousValue = previous.GetValue();
                            if (previousValue <= 0d)
                            {
                                stackedValue += previousValue;
                            }
                        }
                    }
                }

                // barLength is this series' own segment. stackLength is the distance from zero to
                // the far end of the stack through this series. Both are pixel widths scaled by
                // the axis range.
                float barLength = (float)Math.Abs(value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                float stackLength = (float)Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                bool isZeroLength = barLength == 0f;

                SeriesFormat errorBars = series.GetErrorBars();
                // The error bar starts at the vertical middle of the bar and is moved below to the
                // outer end of the stack.
                var errorPoint = new PointF(zeroX, barTop + barHeight / 2f);
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    float deviationY = 0f;
                    TabStop valueType = errorBars.GetValueType();
                    // Error sizes are turned into major units and then into pixels using the
                    // spacing between ticks across the plot height. With fewer than two ticks the
                    // spacing is 0, so every error length becomes 0.
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)plotArea.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (valueType)
                    {
                        case TabStop.Custom:
                        {
                            double customValue = 0d;
                            // A custom value beyond the end of the list counts as 0; a conversion
                            // failure is logged and customValue stays 0.
                            try
                            {
                                if (errorBars.GetPlusValues().Count <= pointIndex)
                                {
                                    customValue = 0d;
                                }
                                else
                                {
                                    customValue = Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }

                            double plusSize = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            // The size goes through its string form; if parsing fails, plusLength
                            // is 0.
                            float.TryParse(plusSize.ToString(), out plusLength);

                            // A failure here is logged and customValue keeps the plus value read
                            // above.
                            try
                            {
                                if (errorBars.GetMinusValues().Count > pointIndex)
                                {
                                    customValue = Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }

                            double minusSize = tickInterval * (customValue / valueAxis.GetMajorUnit());
                            float.TryParse(minusSize.ToString(), out minusLength);
                            break;
                        }
                        case TabStop.FixedValue:
                        {
                            double size = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        }
                        case TabStop.Percentage:
                        {
                            // The error is a percentage of this point's own value.
                            double size = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                            float.TryParse(size.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        }
                        case TabStop.StandardDeviation:
                        {
                            double size = tickInterval * (average * errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(size.ToString(), out plusLength);
                            minusLength = plusLength;
                            // deviationY replaces the bar's centre Y as the vertical position when
                            // this error bar is added below.
                            deviationY = (float)(average / (maximum - minimum) * plotArea.Height) - plotArea.Y / points.Count;
                            break;
                        }
                        case TabStop.StandardError:
                        {
                            // Standard error uses a fixed multiple of the tick spacing: 1.2 in
                            // wide or square plots and 0.8 in tall ones.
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
                    }

                    // The anchor moves out to the stack's end; the direction flips with the
                    // value's sign and with a reversed value axis.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorPoint.X += stackLength;
                        }
                        else
                        {
                            errorPoint.X -= stackLength;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorPoint.X -= stackLength;
                        }
                        else
                        {
                            errorPoint.X += stackLength;
                        }
                    }

                    if (valueType == TabStop.StandardDeviation)
                    {
                        errorBars.AddBar(new PointF(errorPoint.X, deviationY), plusLength, minusLength);
                    }
                    else
                    {
                        errorBars.AddBar(errorPoint, plusLength, minusLength);
                    }
                }

                // On a non-reversed axis, a positive bar ends at zeroX + stackLength and starts
                // barLength before that. Example: zeroX 100, earlier value 10, this value 7, 5 px
                // per unit gives stackLength 85, barLength 35 and a span of 150 to 185. A negative
                // bar's left edge is the stack's far end.
                float barLeft;
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        barLeft = zeroX - stackLength;
                    }
                    else
                    {
                        barLeft = zeroX + stackLength - barLength;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barLeft = zeroX + stackLength - barLength;
                    }
                    else
                    {
                        barLeft = zeroX - stackLength;
                    }
                }

                var barRect = new RectangleF(barLeft, barTop, barLength, barHeight);
                // Bars are clipped horizontally to the plot, with 1 px of slack on the right
                // before trimming.
                if (barRect.X < plotArea.X)
                {
                    barRect.Width -= plotArea.X - barRect.X;
                    barRect.X = plotArea.X;
                }

                if (barRect.Right > plotArea.Right + 1)
                {
                    barRect.Width -= barRect.Right - plotArea.Right;
                }

                // Only bars that overlap the plot vertically are kept; a bar that crosses the top
                // or bottom edge is trimmed there.
                if (barRect.Bottom >= plotArea.Y && barRect.Y <= plotArea.Bottom)
                {
                    if (barRect.Y < plotArea.Y)
                    {
                        barRect.Height -= plotArea.Y - barRect.Y;
                        barRect.Y = plotArea.Y;
                    }
                    else if (barRect.Bottom > plotArea.Bottom)
                    {
                        barRect.Height -= barRect.Bottom - plotArea.Bottom;
                    }

                    // A bar clipped to less than about a third of its thickness gets neither a
                    // label nor a connector.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZeroLength)
                        {
                            AdjustLabelBounds(context, point, barRect, zeroX, valueAxis);
                        }

                        var entry = new object[4];
                        // Bars whose centre lies left of zeroX take left labels. A zero value
                        // sitting at zero follows the value axis direction.
                        bool toRight;
                        if (barRect.X + barRect.Width / 2f < zeroX)
                        {
                            toRight = false;
                        }
                        else if (value != 0d)
                        {
                            toRight = true;
                        }
                        else
                        {
                            toRight = !valueAxis.IsReversed();
                        }

                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = barRect;
                        entry[3] = toRight;
                        // Zero-length bars get no label and no label-bound adjustment, but they
                        // still feed the series lines.
                        if (!isZeroLength)
                        {
                            labels.Add(entry);
                        }

                        if (series.HasSeriesLines())
                        {
                            lineData.Add(barRect);
                            lineData.Add(toRight);
                        }
                    }
                }
            }

            // This is called even when lineData is empty; previousLine then keeps the last drawn
            // bar, so connectors skip over undrawn points.
            BuildConnectorPoints(context, series, ref previousLine, lineData);
        }

        return labels;
    }

    /// <summary>
    /// previousBar and currentBar each hold a RectangleF and a label-side bool from
    /// ComputeBarLayout; an empty list means no bar was drawn.
    /// </summary>
    private static void BuildConnectorPoints(RenderContext3 context, ChartSeries2 series, ref ArrayList previousBar, ArrayList currentBar)
    {
        if (previousBar.Count > 0 && currentBar.Count > 0 && series.HasSeriesLines())
        {
            var previousRect = (RectangleF)previousBar[0];
            var previousToRight = (bool)previousBar[1];
            var currentRect = (RectangleF)currentBar[0];
            var currentToRight = (bool)currentBar[1];

            PointF start;
            PointF end;
            // If the previous bar is higher (smaller Y), the line runs from its bottom to the
            // current bar's top; otherwise it runs from its top to the current bar's bottom. Each
            // end takes its bar's left or right edge by label side.
            if (previousRect.Y < currentRect.Y)
            {
                start = previousToRight
                    ? new PointF(previousRect.Right, previousRect.Bottom)
                    : new PointF(previousRect.Left, previousRect.Bottom);
                end = currentToRight
                    ? new PointF(currentRect.Right, currentRect.Top)
                    : new PointF(currentRect.Left, currentRect.Top);
            }
            else
            {
                start = previousToRight
                    ? new PointF(previousRect.Right, previousRect.Top)
                    : new PointF(previousRect.Left, previousRect.Top);
                end = currentToRight
                    ? new PointF(currentRect.Right, currentRect.Bottom)
                    : new PointF(currentRect.Left, currentRect.Bottom);
            }

            series.GetSeriesLines().AddLine(start, end);
        }

        // The previous bar is replaced only when a bar was drawn for this point.
        if (currentBar.Count > 0)
        {
            previousBar = currentBar;
        }
    }
}
