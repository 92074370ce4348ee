/*
 * Lays out every stacked line series on one axis group and draws the lines, markers, drop lines
 * and error bars of the given series. A second pass draws high-low lines and up-down bars across
 * the whole stack. For each stacked series, every category maps to a slot on the category axis and
 * every cumulative value maps to a pixel distance from the row of value zero. The first pass
 * stores each series' points in category order, and the second pass reads them, so the stack must
 * be fully laid out before the lines and bars across series are drawn. The returned list describes
 * the given series' non-blank points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation.Drawing;
using Spire.Presentation.Charts.Entities;
using Spire.Presentation.Converter.Cells.Charts.Interface.FormatObjects;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Charts.Interface.XmlParsing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Entities;
using Spire.Presentation.Converter.Cells.Charts.Interface.DataReference;
using Spire.Presentation.Converter.Cells.Charts.Interface;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Each returned entry is an object array of series index, point index, pixel position and
    /// category axis. dropLineEndY is the pixel row where drop lines end. Other stacked series are
    /// laid out so the given series can stack on them, but only the given series is drawn in the
    /// first pass.
    /// </summary>
    private static System.Collections.ArrayList BuildLineSeries(RenderContext3 context, ChartSeries2 series, 
        System.Drawing.Rectangle bounds, float dropLineEndY)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        ChartModel2 chart = series.GetChart();
        // Only series of these two chart types take part in the stack. Other series in the chart
        // are not laid out here.
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] stackedTypes =
            new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[2];
        stackedTypes[0] = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineStacked;
        stackedTypes[1] = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.LineStackedWithDataMarkers;
        AxisGroup axisGroup = series.GetAxisGroup();
        ChartBuilder allSeries = chart.GetSeries();
        int seriesCount = allSeries.Count;
        // Gap width is a percentage, so 150 becomes 1.5. It narrows the up-down bars at the end.
        float gapRatio = series.GetGapWidth() / 100.0f;
        ValueAxis valueAxis;
        ValueAxis categoryAxis;
        System.Collections.ArrayList categories;
        // The categories and both axes come from the series' own axis group, so secondary-axis
        // series are scaled against the secondary axes.
        if (axisGroup == AxisGroup.Primary)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)chart.GetSeries().GetPrimaryCategories(),
                series.GetChart().IsDate1904());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)chart.GetSeries().GetSecondaryCategories(),
                series.GetChart().IsDate1904());
        }

        // zeroY is the pixel row of value zero. With minimum -10, maximum 30 and a 200-pixel plot
        // starting at Y 0, zero sits 30/40 of the height from the top, at row 150. On a reversed
        // axis the same distance is measured up from the bottom, giving row 50.
        float zeroY;
        if (valueAxis.IsReversed())
        {
            zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - 
                valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - 
                valueAxis.GetMinimum()) * bounds.Height;
        }

        double axisMin = valueAxis.GetMinimum();
        double axisMax = valueAxis.GetMaximum();
        bool hasDropLines = series.HasDropLines();
        LabelFormat dropLinesFormat = series.GetDropLinesFormat();
        LabelFormat highLowFormat = series.GetHighLowLinesFormat();
        BarStyle upBars = series.GetUpBars();
        BarStyle downBars = series.GetDownBars();
        int categoryCount = categories.Count;
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();
        int slotCount;
        // Text axes and cross-between charts centre points inside slots, so both ends get a slot:
        // a range of units 1 to 5 gives 5 slots. Otherwise points sit on slot edges and the same
        // range gives 4 slots, with a floor of 1 so the width division below has a nonzero
        // divisor.
        if (categoryAxis.IsTextAxis() || chart.IsCrossBetween())
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMax, categoryMin, 
                series.GetChart().IsDate1904()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMax, categoryMin, 
                series.GetChart().IsDate1904());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // A 500-pixel plot with 5 slots gives a slot width of 100 pixels.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        // barWidth is overwritten at every non-null point of every stacked series, so the up-down
        // bars use the width computed at the last point laid out.
        float barWidth = 0.0f;
        System.Collections.ArrayList seriesPoints = new System.Collections.ArrayList();
        // Every stacked series on this axis group is walked, because each series' height depends
        // on the series stacked before it.
        System.Collections.IList stackedSeries = allSeries.GetSeriesOfTypes(axisGroup, stackedTypes);
        for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
        {
            ChartSeries2 current = (ChartSeries2)stackedSeries[seriesIndex];
            // The loop bound below uses stackIndex against stackedSeries, so the series before
            // this position in that list are the ones this series sits on.
            int stackIndex = allSeries.IndexOfSeries(current, axisGroup, stackedTypes);
            int currentIndex = current.GetIndex();
            // This pen reaches DrawSeriesLines only when the series has no non-null point.
            // Otherwise each point's own line format replaces it.
            System.Drawing.Pen pen = PenFactory.CreatePen(current.GetLineFormat());
            System.Collections.ArrayList linePoints = new System.Collections.ArrayList();
            System.Collections.ArrayList columnPoints = new System.Collections.ArrayList();
            // The mean is taken from the given series, not from the current one, and blank or
            // missing points are left out of the sum and the divisor.
            double average = 0.0;
            int averagedCount = 0;
            for (int valueIndex = 0; valueIndex < categoryCount; valueIndex++)
            {
                DataPoint2 averagedPoint = series.GetPoints().GetPoint(valueIndex);
                if (averagedPoint != null && !averagedPoint.IsBlank())
                {
                    average += averagedPoint.GetValue();
                    averagedCount++;
                }
            }
            // It is only used by the standard deviation error bars.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }
            // The sum of squared differences is divided by categoryCount, not by averagedCount.
            double deviation = 0.0;
            for (int valueIndex = 0; valueIndex < categoryCount; valueIndex++)
            {
                DataPoint2 averagedPoint = series.GetPoints().GetPoint(valueIndex);
                if (averagedPoint != null && !averagedPoint.IsBlank())
                {
                    deviation += (averagedPoint.GetValue() - average) * (averagedPoint.GetValue() - average);
                }
            }
            deviation = System.Math.Sqrt(deviation / categoryCount);

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 dataPoint = current.GetPoints().GetPoint(pointIndex);
                // A missing point keeps its place as null in both lists. This keeps columnPoints
                // aligned with category indexes for the second pass.
                if (dataPoint == null)
                {
                    linePoints.Add(null);
                    columnPoints.Add(null);
                    continue;
                }

                pen = PenFactory.CreatePen(dataPoint.GetLineFormat());
                // Each category is parsed from its text as an integer and truncated to the axis
                // base unit, so values inside one unit share a slot.
                int category = int.Parse(categories[pointIndex].ToString());
                category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, series.GetChart().IsDate1904());
                // slotOffset counts base units from the axis minimum. With a slot width of 100 and
                // an offset of 2, position is 200, then 250 once centred below.
                int slotOffset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, categoryMin, 
                    series.GetChart().IsDate1904());
                float position = (float)(slotWidth * slotOffset);
                // barWidth is the pixel span of one major unit starting at this category: the
                // difference in base units between the category and the category advanced by the
                // major unit, times the slot width.
                barWidth = (float)(slotWidth * ChartLabelLayout3.CalculateDateDifference(baseUnit,
                    ChartLabelLayout3.AddDateUnits(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorTimeUnit(), 
                        (int)categoryAxis.GetMajorUnit(), category, series.GetChart().IsDate1904()),
                    category, series.GetChart().IsDate1904()));
                if (categoryAxis.IsTextAxis() || chart.IsCrossBetween())
                {
                    position += (float)(slotWidth / 2.0);
                }

                float pointX;
                // On a reversed category axis the position is measured leftward from the right
                // edge.
                if (!categoryAxis.IsReversed())
                {
                    pointX = bounds.X + position;
                }
                else
                {
                    pointX = bounds.X + bounds.Width - position;
                }

                double value = dataPoint.GetValue();
                double stackedValue = value;
                // Positive values stack only on positive lower values, and negative values only on
                // zero or negative ones, so the two directions build separate stacks. With lower
                // values 3 and -2, a value of 4 becomes 7 and a value of -1 becomes -3.
                if (value >= 0.0)
                {
                    for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                    {
                        DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[lowerIndex]).GetPoints().GetPoint(pointIndex);
                        if (lowerPoint == null)
                        {
                            continue;
                        }
                        double lowerValue = lowerPoint.GetValue();
                        if (lowerValue > 0.0)
                        {
                            stackedValue += lowerValue;
                        }
                    }
                }
                else
                {
                    for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                    {
                        DataPoint2 lowerPoint = ((ChartSeries2)stackedSeries[lowerIndex]).GetPoints().GetPoint(pointIndex);
                        if (lowerPoint == null)
                        {
                            continue;
                        }
                        double lowerValue = lowerPoint.GetValue();
                        if (lowerValue <= 0.0)
                        {
                            stackedValue += lowerValue;
                        }
                    }
                }

                // offsetY is the pixel distance from the zero row. The sign of the unstacked value
                // picks the direction below. With a range of 40 units and a height of 200, a
                // stacked 7 gives 35 pixels, so the point sits at row 150 - 35 = 115.
                float offsetY = (float)System.Math.Abs(stackedValue) / (float)(valueAxis.GetMaximum() - 
                    valueAxis.GetMinimum()) * bounds.Height;
                DataLabel2 errorBars = series.GetErrorBars();
                PointF errorPoint = new PointF((float)pointX, zeroY);
                float plusLength = 0.0f;
                float minusLength = 0.0f;
                if (errorBars != null && !dataPoint.IsBlank())
                {
                    double scaled;
                    float deviationY = 0.0f;
                    // tickInterval is the pixel height of one major unit, taking ticks as evenly
                    // spread over the plot: 5 ticks on 200 pixels give 50. With fewer than two
                    // ticks, every bar length below comes out as 0.
                    double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
                    switch (errorBars.GetValueType())
                    {
                        case TabStop.Custom:
                            double amount = 0.0;
                            // A missing custom entry counts as 0. If conversion throws, the error
                            // is logged and amount keeps its prior value: 0 for the plus side, the
                            // plus amount for the minus side.
                            try
                            {
                                amount = (errorBars.GetPlusValues().Count <= pointIndex) ? 
                                    0.0 : System.Convert.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            catch (System.Exception plusError)
                            {
                                ErrorLogger.Log(plusError);
                            }
                            // Axis units become pixels through major units: an amount of 4 with a
                            // major unit of 10 and a tick interval of 50 gives 20 pixels. If the
                            // text does not parse back, TryParse leaves the length at 0.
                            scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out plusLength);
                            try
                            {
                                amount = (errorBars.GetMinusValues().Count <= pointIndex) ? 
                                    0.0 : System.Convert.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            catch (System.Exception minusError)
                            {
                                ErrorLogger.Log(minusError);
                            }
                            scaled = tickInterval * (amount / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out minusLength);
                            break;
                        case TabStop.FixedValue:
                            scaled = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case TabStop.Percentage:
                            // Percentage bars scale the raw, unstacked point value. A value of 20
                            // at 10 percent is 2 units, which gives 10 pixels with a major unit of
                            // 10 and a tick interval of 50.
                            scaled = tickInterval * (dataPoint.GetValue() / 
                                valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100.0));
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            break;
                        case TabStop.StandardDeviation:
                            // The bar length is the deviation times the configured multiple. The
                            // bar is centred on the given series' unstacked mean, not on the
                            // point, so deviationY is the mean's row measured from the zero row.
                            scaled = tickInterval * (deviation * errorBars.GetValue() / valueAxis.GetMajorUnit());
                            float.TryParse(scaled.ToString(), out plusLength);
                            minusLength = plusLength;
                            float meanOffset = (float)(average / (axisMax - axisMin) * bounds.Height);
                            deviationY = valueAxis.IsReversed() ? zeroY + meanOffset : zeroY - meanOffset;
                            break;
                        case TabStop.StandardError:
                            // Standard error bars get a fixed length that ignores the data: 1.2
                            // tick intervals on square or wide plots and 0.8 on tall ones.
                            if (bounds.Height <= bounds.Width)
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

                    // errorPoint moves by the same rule as pointY below, so bars of every type
                    // except standard deviation start at the plotted point.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0.0)
                        {
                            errorPoint.Y -= offsetY;
                        }
                        else
                        {
                            errorPoint.Y += offsetY;
                        }
                    }
                    else
                    {
                        if (value < 0.0)
                        {
                            errorPoint.Y += offsetY;
                        }
                        else
                        {
                            errorPoint.Y -= offsetY;
                        }
                    }

                    // Standard deviation bars keep the point's X but use the mean's row, and only
                    // the given series adds them.
                    if (current.Equals(series) && errorBars.GetValueType() == TabStop.StandardDeviation)
                    {
                        PointF deviationPoint = new PointF(errorPoint.X, deviationY);
                        errorBars.AddErrorBar(deviationPoint, plusLength, minusLength);
                    }
                }

                // Every other type is added at the plotted point, again only for the given series.
                // Blank points get no bar.
                if (current.Equals(series) && !dataPoint.IsBlank() && errorBars != null && 
                    errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    errorBars.AddErrorBar(errorPoint, plusLength, minusLength);
                }

                float pointY;
                if (valueAxis.IsReversed())
                {
                    pointY = (value < 0.0) ? zeroY - offsetY : zeroY + offsetY;
                }
                else
                {
                    pointY = (value < 0.0) ? zeroY + offsetY : zeroY - offsetY;
                }

                PointF linePoint = new PointF(pointX, pointY);
                columnPoints.Add(linePoint);
                // linePoints is kept ordered by X, so the line runs left to right even on a
                // reversed axis. A new point goes before the first non-null point with a larger X,
                // and an equal X goes after it. Null entries are skipped in the comparison but
                // stay in the list.
                if (linePoints.Count == 0)
                {
                    linePoints.Add(linePoint);
                }
                else
                {
                    int insertAt;
                    for (insertAt = 0; insertAt < linePoints.Count; insertAt++)
                    {
                        if (linePoints[insertAt] == null)
                        {
                            continue;
                        }
                        PointF existing = (PointF)linePoints[insertAt];
                        if (linePoint.X < existing.X)
                        {
                            linePoints.Insert(insertAt, linePoint);
                            break;
                        }
                    }
                    if (insertAt == linePoints.Count)
                    {
                        linePoints.Add(linePoint);
                    }
                }

                // Only the given series is drawn. Other stacked series just contribute their
                // columnPoints.
                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        PenFactory.DrawLine(context, pointX, pointY, pointX, dropLineEndY, dropLinesFormat);
                    }
                    // Markers are drawn for blank points too, since only null points are skipped,
                    // but only non-blank points enter the result.
                    ShapeDrawer2.DrawMarker(context, (float)pointX, (float)pointY, dataPoint.GetMarker(), 
                        (float)dataPoint.GetMarker().GetSize());
                    if (!dataPoint.IsBlank())
                    {
                        result.Add(new object[] { currentIndex, pointIndex, linePoint, categoryAxis });
                    }
                }
            }

            if (current.Equals(series))
            {
                // The pen here comes from the line format of the last non-null point.
                DrawSeriesLines(context, current, (System.Collections.IList)linePoints, pen, bounds);
            }
            // seriesPoints holds one category-ordered list per stacked series, in stackedSeries
            // order.
            seriesPoints.Add(columnPoints);
        }

        // The second pass spans every stacked series at one category at a time.
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            bool hasBottom = false;
            bool hasTop = false;
            float bottomY = 0.0f;
            float topY = 0.0f;
            float lineX = 0.0f;
            bool hasFirst = false;
            bool hasLast = false;
            float firstY = 0.0f;
            float lastY = 0.0f;
            for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
            {
                System.Collections.ArrayList points = (System.Collections.ArrayList)seriesPoints[seriesIndex];
                if (points.Count <= pointIndex || points[pointIndex] == null)
                {
                    continue;
                }

                PointF point = (PointF)points[pointIndex];
                lineX = point.X;
                // bottomY ends as the largest Y, the lowest on screen, and topY as the smallest.
                // The first point fills bottomY, the second orders the pair, and later points
                // widen the range: rows 115, 90 and 130 give bottom 130 and top 90.
                if (!hasBottom)
                {
                    bottomY = point.Y;
                    hasBottom = true;
                }
                else if (!hasTop)
                {
                    if (bottomY < point.Y)
                    {
                        topY = bottomY;
                        bottomY = point.Y;
                    }
                    else
                    {
                        topY = point.Y;
                    }
                    hasTop = true;
                }
                else
                {
                    if (bottomY < point.Y)
                    {
                        bottomY = point.Y;
                    }
                    if (topY > point.Y)
                    {
                        topY = point.Y;
                    }
                }

                // first means seriesIndex 0 and last means the final list entry. With a single
                // series the else branch never runs, so no up-down bar is drawn. One is also
                // skipped when either end series is null at this category.
                if (seriesIndex == 0)
                {
                    firstY = point.Y;
                    hasFirst = true;
                }
                else if (seriesIndex == seriesPoints.Count - 1)
                {
                    lastY = point.Y;
                    hasLast = true;
                }
            }

            // A high-low line needs at least two points at this category. lineX, the X of the last
            // non-null point, is passed as both X coordinates when clipping to the plot.
            if (series.HasHighLowLines() && hasBottom && hasTop && 
                TryClipLabel(bounds, ref lineX, ref bottomY, ref lineX, ref topY))
            {
                PenFactory.DrawLine(context, lineX, bottomY, lineX, topY, highLowFormat);
            }

            if (series.HasUpDownBars() && hasFirst && hasLast)
            {
                // With a bar width of 100 and a gap ratio of 1.5, the bar is 100 / 2.5 = 40 pixels
                // wide, centred on lineX.
                int barPixelWidth = (int)(barWidth / (1f + gapRatio));
                RectangleF bar = default(RectangleF);
                // If the first series sits higher on screen than the last, or level with it, the
                // span between them is filled with the down-bar style; otherwise it is filled with
                // the up-bar style.
                if (firstY <= lastY)
                {
                    bar.Width = (float)barPixelWidth;
                    bar.Height = lastY - firstY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = firstY;
                    FillBarBackground(context, downBars, bar);
                }
                else
                {
                    bar.Width = (float)barPixelWidth;
                    bar.Height = firstY - lastY;
                    bar.X = lineX - bar.Width / 2f;
                    bar.Y = lastY;
                    FillBarBackground(context, upBars, bar);
                }
            }
        }
        return result;
    }
}
