/*
 * Builds the outline point lists for one stacked-area series and, when it sits on another
 * stacked-area series, for the series directly below it, so the band between them can be laid out.
 * Each category maps to an x position inside equal-width slots. Each point's running stacked total
 * maps to a y offset from the axis zero line, and null points go on the base line. Each list is
 * kept sorted by x. For the requested series, error-bar lengths are worked out per point and
 * recorded through AddBar, and the lists then go to LayoutBranches, which fills the returned
 * result.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct BezierOutline
{
    /// <summary>
    /// baseLine is the y used for points that are null, and it is passed on unchanged to
    /// LayoutBranches.
    /// </summary>
    private static ArrayList BuildStackedAreaShapes(RenderContext3 context, ChartModel chart, ChartSeries2 series,
                                                    Rectangle bounds, float baseLine, AxisGroup axisGroup)
    {
        ArrayList result = new ArrayList();
        ChartType_Chart chartType = ChartType_Chart.AreaStacked;
        ChartBuilder builder = chart.GetChartBuilder();
        ChartSeries2 firstSeries = chart.GetChartBuilder().FindSeries(axisGroup, chartType);
        // With no stacked-area series on this axis group there is nothing to draw, so the empty
        // result is returned.
        if (firstSeries == null)
        {
            return result;
        }

        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        ArrayList categories;
        if (axisGroup == AxisGroup.Secondary)
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetChartBuilder().GetSecondaryCategories(), chart.UsesDateAxis());
        }
        else
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
            categories = AxisLabelLayout.CollectDescendants(chart.GetChartBuilder().GetPrimaryCategories(), chart.UsesDateAxis());
        }

        // zeroLineY is the pixel y of value 0. For example, with max 30, min -10, bounds.Y 0 and
        // Height 200, 30/40*200 = 150 from the top; a reversed axis gives Bottom - 150 = 50.
        float zeroLineY = 0f;
        if (valueAxis.IsReversed())
        {
            zeroLineY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            zeroLineY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        double valueMin = valueAxis.GetMinimum();
        double valueMax = valueAxis.GetMaximum();
        bool smooth = firstSeries.IsSmooth();
        AxisOwner axisOwner = firstSeries.GetAxisOwner();
        int categoryCount = categories.Count;
        PairedIndex categoryIndex = categoryAxis.GetCategoryIndex();
        int categoryMin = (int)categoryAxis.GetMinimum();
        int categoryMax = (int)categoryAxis.GetMaximum();

        int slotCount;
        // Between-category placement, or any bar series, adds one slot so each point can sit in
        // the middle of its slot. Otherwise a result of 0 becomes 1, so slotWidth never divides by
        // zero. For example, 4 positions with between-category placement gives 5 slots, which is
        // 100 px each on a 500 px plot.
        if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
        {
            slotCount = ChartLabelLayout.GetCategoryPosition(categoryIndex, categoryMax, categoryMin, chart.UsesDateAxis()) + 1;
        }
        else
        {
            slotCount = ChartLabelLayout.GetCategoryPosition(categoryIndex, categoryMax, categoryMin, chart.UsesDateAxis());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        ArrayList shapes = new ArrayList();
        IList stackedSeries = builder.GetSeries(axisGroup, new ChartType_Chart[] { chartType });
        ArrayList seriesToDraw = new ArrayList();
        // seriesIndex is the series' position among the stacked-area series on this group. When it
        // is above 0, the series just beneath is drawn first, so shapes and seriesToDraw keep the
        // same order.
        int seriesIndex = builder.GetSeriesIndex(series, axisGroup, new ChartType_Chart[] { chartType });
        ChartSeries2 previousSeries = null;
        if (seriesIndex > 0)
        {
            previousSeries = builder.GetSeriesAt(seriesIndex - 1, axisGroup, new ChartType_Chart[] { chartType });
        }
        if (previousSeries != null)
        {
            seriesToDraw.Add(previousSeries);
        }
        seriesToDraw.Add(series);

        for (int s = 0; s < seriesToDraw.Count; s++)
        {
            ChartSeries2 current = (ChartSeries2)seriesToDraw[s];
            // stackIndex is the number of series stacked under current, which sets how many values
            // the summing loop adds.
            int stackIndex = builder.GetSeriesIndex(current, axisGroup, new ChartType_Chart[] { chartType });
            int seriesNumber = current.GetIndex();
            ArrayList points = new ArrayList();

            // The mean divides by the number of non-blank points. Only the StandardDeviation error
            // bars use it.
            double mean = 0d;
            int averagedCount = 0;
            // Null and blank points are left out of the mean, and if every point is skipped the
            // mean stays 0.
            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint point = builder.GetSeriesByIndex(seriesNumber).GetPoints().GetPoint(p);
                if (point != null && !point.IsBlank())
                {
                    mean += point.GetValue();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                mean /= averagedCount;
            }

            for (int p = 0; p < categoryCount; p++)
            {
                DataPoint point = builder.GetSeriesByIndex(seriesNumber).GetPoints().GetPoint(p);
                // Category labels are parsed as integers, so a non-numeric label makes int.Parse
                // throw.
                int category = int.Parse(categories[p].ToString());
                category = ChartLabelLayout.NormalizeCategory(categoryIndex, category, chart.UsesDateAxis());
                int position = ChartLabelLayout.GetCategoryPosition(categoryIndex, category, categoryMin, chart.UsesDateAxis());
                // x offset = slotWidth * position. For example, with a 100 px slot and position 2
                // the offset is 200, or 250 when a half slot is added below.
                float offset = (float)(slotWidth * position);
                ChartLabelLayout.GetTickPosition(ChartLabelLayout.GetTickIndex(categoryAxis.GetCategoryIndex(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), category, chart.UsesDateAxis()), category, chart.UsesDateAxis());
                if (categoryAxis.IsBetweenCategories() || chart.HasBarSeries())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float pointX = 0f;
                // A reversed category axis measures the offset from the right edge of bounds.
                if (categoryAxis.IsReversed())
                {
                    pointX = bounds.X + bounds.Width - offset;
                }
                else
                {
                    pointX = bounds.X + offset;
                }

                // A null point goes on the base line after every existing point whose x is less
                // than or equal to its own, so the order stays intact. It gets no error bar.
                if (point == null)
                {
                    int missingAt = 0;
                    while (missingAt < points.Count && ((PointF)points[missingAt]).X <= pointX)
                    {
                        missingAt++;
                    }
                    points.Insert(missingAt, new PointF(pointX, baseLine));
                    continue;
                }

                // stack the value on top of the series below it
                double total = point.GetValue();
                // Values of the series at lower stack positions are added on, and null points
                // below add nothing. For example, 4 on top of 3 and 2 gives a total of 9.
                for (int k = 0; k < stackIndex; k++)
                {
                    DataPoint below = ((ChartSeries2)stackedSeries[k]).GetPoints().GetPoint(p);
                    if (below != null)
                    {
                        total += below.GetValue();
                    }
                }

                // The pixel height is |total| / axis range * height, and the sign of total picks
                // the side of the zero line. For example, with range 20, height 200 and total 5,
                // the height is 50 px, so y = zeroLineY - 50 on a normal axis.
                float pointY = (float)Math.Abs(total) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    pointY = total <= 0d ? zeroLineY - pointY : zeroLineY + pointY;
                }
                else
                {
                    pointY = total <= 0d ? zeroLineY + pointY : zeroLineY - pointY;
                }

                PointF shapePoint = new PointF(pointX, pointY);
                if (points.Count == 0)
                {
                    points.Add(shapePoint);
                }
                else
                {
                    // The point is inserted before the first point with a strictly larger x. A
                    // point with an equal x goes after the ones already there, and if no larger x
                    // exists it is appended.
                    int insertAt = 0;
                    for (; insertAt < points.Count; insertAt++)
                    {
                        if (points[insertAt] != null && shapePoint.X < ((PointF)points[insertAt]).X)
                        {
                            points.Insert(insertAt, shapePoint);
                            break;
                        }
                    }
                    if (insertAt == points.Count)
                    {
                        points.Add(shapePoint);
                    }
                }

                // Only the requested series gets error bars. The series below only supplies its
                // outline.
                if (!current.Equals(series))
                {
                    continue;
                }

                SeriesFormat errorBars = series.GetErrorBars();
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars == null)
                {
                    continue;
                }

                double length;
                // tickInterval is the pixel gap between adjacent ticks, so value / major unit
                // counts the intervals to span. For example, 5 ticks over 200 px give 50 px, and
                // an error of 4 with a major unit of 10 gives 20 px. With fewer than two ticks the
                // result is 0.
                double tickInterval = valueAxis.TickValues.Count > 1 ? (double)bounds.Height / (valueAxis.TickValues.Count - 1) : 0d;
                switch (errorBars.GetValueType())
                {
                    // Custom values are read per point, and an index past the list end counts as
                    // 0. A failed conversion is logged and the errorValue already held is kept.
                    case TabStop.Custom:
                        double errorValue = 0d;
                        try
                        {
                            errorValue = errorBars.GetPlusValues().Count > p ? Convert.ToDouble(errorBars.GetPlusValues()[p]) : 0d;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        length = tickInterval * (errorValue / valueAxis.GetMajorUnit());
                        // float.TryParse leaves plusLength at 0 if the formatted double cannot be
                        // parsed back.
                        float.TryParse(length.ToString(), out plusLength);
                        try
                        {
                            errorValue = errorBars.GetMinusValues().Count > p ? Convert.ToDouble(errorBars.GetMinusValues()[p]) : 0d;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        length = tickInterval * (errorValue / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out minusLength);
                        break;
                    case TabStop.FixedValue:
                        length = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.Percentage:
                        // Percentage uses the point's own value, not the stacked total. For
                        // example, value 20, 10 percent, major unit 10 and a 50 px tick give
                        // 50*(2*0.1) = 10 px.
                        length = tickInterval * (point.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100d));
                        float.TryParse(length.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.StandardDeviation:
                        // This is the sample standard deviation over all categories with divisor n
                        // - 1. Null or blank points count as 0 here, although the mean left them
                        // out, and with a single category the deviation is 0.
                        double sumSquares = 0d;
                        for (int q = 0; q < categoryCount; q++)
                        {
                            DataPoint sdPoint = builder.GetSeriesByIndex(seriesNumber).GetPoints().GetPoint(q);
                            double sdValue = sdPoint != null && !sdPoint.IsBlank() ? sdPoint.GetValue() : 0d;
                            sumSquares += (sdValue - mean) * (sdValue - mean);
                        }
                        double deviation = categoryCount > 1 ? Math.Sqrt(sumSquares / (categoryCount - 1)) : 0d;
                        // The deviation is scaled by the error-bar value, so a value of 2 draws
                        // two deviations each way.
                        length = tickInterval * (deviation * errorBars.GetValue() / valueAxis.GetMajorUnit());
                        float.TryParse(length.ToString(), out plusLength);
                        minusLength = plusLength;
                        // This bar is anchored at the pixel y of the mean rather than at the
                        // point, using the same zero-line mapping as the point heights.
                        float barY = (float)(Math.Abs(mean) / (valueMax - valueMin) * bounds.Height);
                        if (valueAxis.IsReversed())
                        {
                            barY = mean <= 0d ? zeroLineY - barY : zeroLineY + barY;
                        }
                        else
                        {
                            barY = mean <= 0d ? zeroLineY + barY : zeroLineY - barY;
                        }
                        errorBars.AddBar(new PointF(shapePoint.X, barY), plusLength, minusLength);
                        break;
                    case TabStop.StandardError:
                        // Standard error uses a fixed share of the tick interval: 0.8 when the
                        // plot is taller than it is wide, otherwise 1.2.
                        if (bounds.Height > bounds.Width)
                        {
                            plusLength = (float)(tickInterval * 0.8);
                        }
                        else
                        {
                            plusLength = (float)(tickInterval * 1.2);
                        }
                        minusLength = plusLength;
                        break;
                }

                // Standard deviation already added its bar at the mean's height, so only the other
                // types add a bar at the point.
                if (errorBars.GetValueType() != TabStop.StandardDeviation)
                {
                    errorBars.AddBar(shapePoint, plusLength, minusLength);
                }
            }

            // Each list is added in seriesToDraw order, which LayoutBranches relies on when it
            // pairs series with shapes.
            shapes.Add(points);
        }

        LayoutBranches(context, (IList)seriesToDraw, (IList)shapes, baseLine, smooth, axisOwner, result, categoryAxis);
        return result;
    }
}
