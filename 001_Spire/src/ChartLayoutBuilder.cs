/*
 * Computes pixel positions for a stacked area series inside a plot rectangle and sizes and places
 * its data labels. The series grouping picks the primary or secondary axes, and when the category
 * axis sits on the left the work goes to BuildPointLayout instead. For the given series and the
 * stacked series just below it, each point's value is added to the values of earlier stacked
 * series at the same category and mapped around the value axis's zero line. Both point lists then
 * go, in stacking order, to AppendOutline, which fills the list that is returned.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutBuilder
{
    internal static ArrayList BuildSeriesPoints2(RenderContext2 context, ChartModel2 chart, ChartSeries3 series, Rectangle groupRectangle, float zeroPos, int pointCount)
    {
        ArrayList listPointF = new ArrayList();
        // Fewer than two categories give an empty list, so no outline is built.
        if (pointCount < 2)
        {
            return listPointF;
        }

        ChartGrouping chartGrouping = series.Grouping;
        // Every series lookup below passes only this type, so stacking order and neighbours are
        // counted among stacked area series of the same grouping.
        ChartType_Chart chartType = ChartType_Chart.AreaStacked;

        AxisScale categoryAxis;
        AxisScale valueAxis;
        if (chartGrouping == ChartGrouping.Secondary)
        {
            categoryAxis = chart.SecondaryCategoryAxis();
            valueAxis = chart.SecondaryValueAxis();
        }
        else
        {
            categoryAxis = chart.PrimaryCategoryAxis();
            valueAxis = chart.PrimaryValueAxis();
        }

        if (categoryAxis.Position == AxisPosition.Left)
        {
            return BuildPointLayout(context, chart, series, groupRectangle, zeroPos, chartGrouping);
        }

        float zeroLine;
        if (valueAxis.IsReversed())
        {
            // This is the pixel row of value zero. With min -10, max 30 and height 200, zero lies
            // 30/40*200 = 150 px from the top, or from the bottom when the axis is reversed.
            zeroLine = groupRectangle.Bottom - (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * groupRectangle.Height;
        }
        else
        {
            zeroLine = groupRectangle.Y + (float)valueAxis.MaxValue / (float)(valueAxis.MaxValue - valueAxis.MinValue) * groupRectangle.Height;
        }

        ChartBuilder builder = chart.SeriesBuilder;
        double axisMin = valueAxis.MinValue;
        double axisMax = valueAxis.MaxValue;
        bool isSmooth = series.IsSmooth();
        OutlineFormat outline = series.Outline;

        int divisions;
        // Between-category layout gives each point its own slot, so a 300 px width with 4 points
        // makes a 75 px step. On-tick layout spreads the points edge to edge: 3 gaps of 100 px.
        if (categoryAxis.IsBetweenCategories || chart.IsCrossBetween)
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double step = (double)groupRectangle.Width / (double)divisions;
        ArrayList seriesPoints = new ArrayList();
        IList groupSeries = builder.GetSeries(chartGrouping, new ChartType_Chart[] { chartType });
        ArrayList drawnSeries = new ArrayList();
        // The index is this series' place in the stack. Only the series directly below it is drawn
        // with it, and that series comes first, so seriesPoints follows the same order.
        int seriesIndex = builder.IndexOf(series, chartGrouping, new ChartType_Chart[] { chartType });
        ChartSeries3 previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = builder.GetSeries(seriesIndex - 1, chartGrouping, new ChartType_Chart[] { chartType });
        }
        if (previousSeries != null)
        {
            drawnSeries.Add(previousSeries);
        }
        drawnSeries.Add(series);

        for (int i = 0; i < drawnSeries.Count; i++)
        {
            ChartSeries3 currentSeries = (ChartSeries3)drawnSeries[i];
            // Each series is stacked by its own position, so the series below gets a total that
            // leaves out the current series.
            int stackIndex = builder.IndexOf(currentSeries, chartGrouping, new ChartType_Chart[] { chartType });
            int index = currentSeries.Index();
            ArrayList points = new ArrayList();
            PointCollection dataPoints = builder.GetSeries(index).Points;

            // The average leaves blank points out of the sum and the divisor. Only the Average
            // label mode uses it.
            double average = 0d;
            int averagedCount = 0;
            for (int j = 0; j < pointCount; j++)
            {
                DataPoint3 dataPoint = dataPoints.GetPoint(j);
                if (dataPoint != null && !dataPoint.IsBlank)
                {
                    average += dataPoint.Value;
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int j = 0; j < pointCount; j++)
            {
                DataPoint3 dataPoint = dataPoints.GetPoint(j);
                // The x value is one pixel in from the edge. In between-category layout it moves
                // half a step further to the slot centre, so a 75 px step gives 38.5, 113.5 and so
                // on.
                double position = (float)step * j + 1f;
                if (categoryAxis.IsBetweenCategories || chart.IsCrossBetween)
                {
                    position += (float)(step / 2d);
                }

                if (categoryAxis.IsReversed())
                {
                    // A reversed category axis mirrors the offset from the right edge.
                    position = groupRectangle.X + groupRectangle.Width - position;
                }
                else
                {
                    position = groupRectangle.X + position;
                }

                // A missing point drops to the caller's zeroPos, not to the zeroLine computed
                // above, and gets no label.
                if (dataPoint == null)
                {
                    points.Add(new PointF((float)position, zeroPos));
                    continue;
                }

                // Earlier series with no point at this category add nothing to the stacked total.
                double total = dataPoint.Value();
                for (int k = 0; k < stackIndex; k++)
                {
                    DataPoint3 stackedPoint = ((ChartSeries3)groupSeries[k]).Points.GetPoint(j);
                    if (stackedPoint != null)
                    {
                        total += stackedPoint.Value;
                    }
                }

                // The magnitude scales by the full axis range. With total 20 on a range of 40 and
                // height 200, the point lies 100 px from zero, above it on an unreversed axis,
                // giving y = 150 - 100 = 50.
                float height = (float)Math.Abs(total) / (float)(valueAxis.MaxValue - valueAxis.MinValue) * groupRectangle.Height;
                if (valueAxis.IsReversed())
                {
                    height = total <= 0d ? zeroLine - height : zeroLine + height;
                }
                else
                {
                    height = total <= 0d ? zeroLine + height : zeroLine - height;
                }

                PointF point = new PointF((float)position, (float)height);
                points.Add(point);

                // Points of the series below are only kept for the outline; labels are arranged
                // just for the requested series.
                if (!currentSeries.Equals((object)series))
                {
                    continue;
                }

                // Label sizes convert value units to pixels through the tick spacing: Height/(tick
                // count-1) pixels per MajorUnit, or zero with fewer than two ticks.
                DataLabel4 label = series.DataLabel;
                float labelWidth = 0f;
                float labelHeight = 0f;
                if (label != null)
                {
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)groupRectangle.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (label.Position)
                    {
                        case LabelPosition2.Manual:
                            double size = 0d;
                            try
                            {
                                // A failed conversion is logged and leaves size at its earlier
                                // value, so the height step can reuse the width's size if its own
                                // conversion fails.
                                size = label.Widths.Count <= j ? 0d : Convert.ToDouble(label.Widths[j]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // The value goes through its string form; if float.TryParse fails, it
                            // sets the label width to zero.
                            float.TryParse((tickInterval * (size / valueAxis.MajorUnit)).ToString(), out labelWidth);
                            try
                            {
                                size = label.Heights.Count > j ? Convert.ToDouble(label.Heights[j]) : 0d;
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            float.TryParse((tickInterval * (size / valueAxis.MajorUnit)).ToString(), out labelHeight);
                            break;
                        case LabelPosition2.Fixed:
                            float.TryParse((tickInterval * (label.Scale / valueAxis.MajorUnit)).ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Proportional:
                            // Scale is read as a percent of the point's own value in axis units,
                            // so larger values get larger labels.
                            float.TryParse((tickInterval * (dataPoint.Value / valueAxis.MajorUnit * (label.Scale / 100d))).ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            break;
                        case LabelPosition2.Average:
                            float.TryParse((tickInterval * average * label.Scale).ToString(), out labelWidth);
                            labelHeight = labelWidth;
                            float averageY = (float)(Math.Abs(average) / (axisMax - axisMin) * groupRectangle.Height);
                            // The average gets the same above-or-below-zero choice as the points,
                            // flipped for a reversed axis. The label is placed at the average's
                            // height on this category's x and is not arranged a second time below.
                            averageY = valueAxis.IsReversed() == (average <= 0d) ? zeroLine - averageY : zeroLine + averageY;
                            label.Arrange(new PointF(point.X, averageY), labelWidth, labelHeight);
                            break;
                        case LabelPosition2.Auto:
                            // Auto sizing depends only on the plot's shape: 1.2 tick intervals
                            // when the area is at least as wide as it is tall, 0.8 otherwise.
                            if (groupRectangle.Height <= groupRectangle.Width)
                            {
                                labelWidth = (float)(tickInterval * 1.2);
                            }
                            else
                            {
                                labelWidth = (float)(tickInterval * 0.8);
                            }
                            labelHeight = labelWidth;
                            break;
                    }
                }

                // Every mode except Average anchors the label on the stacked point itself, with
                // zero size when the mode set none.
                if (label != null && label.Position != LabelPosition2.Average)
                {
                    label.Arrange(point, labelWidth, labelHeight);
                }
            }

            seriesPoints.Add(points);
        }

        // drawnSeries and seriesPoints are parallel lists, so AppendOutline can pair each series
        // with its points when it fills listPointF.
        AppendOutline(context, drawnSeries, seriesPoints, zeroPos, isSmooth, outline, listPointF, categoryAxis);
        return listPointF;
    }
}
