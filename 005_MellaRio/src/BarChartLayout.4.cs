/*
 * Turns one line series on a date category axis into screen coordinates and draws what goes with
 * it: the smoothed line, error bar points, drop lines, high-low lines, up/down bars and markers.
 * LayoutSeries first maps each category date to an X offset and each value to a Y offset from the
 * baseline. It then fills one point list per series, with null entries for empty points. When
 * high-low lines or up/down bars are on, a second pass compares those lists point by point across
 * the sibling series. InsertPointSorted keeps a list ordered by X when the category axis is
 * reversed. The label records returned are object arrays holding the series index, the point
 * index, the screen point and the category axis.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Lays out the points of a line series on a date category axis and returns the label records.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline, double crossValue)
    {
        ChartArea area = series.GetChartArea();
        // These two element kinds are used both to fetch the sibling line series from the layout
        // engine and to register each series with it.
        ElementKind2[] kinds = new ElementKind2[2];
        kinds[0] = ElementKind2.Line;
        kinds[1] = ElementKind2.LineMarkers;
        AxisKind axisKind = series.GetAxisKind();
        LayoutEngine engine = area.GetLayoutEngine();
        // GapWidth is a percentage, so 150 becomes 1.5; the up/down bar width later divides the
        // unit width by 1 + this ratio.
        float gapRatio = series.GapWidth / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.GetPrimaryCategoryAxis();
            valueAxis = area.GetPrimaryValueAxis();
            categories = ListBuilder.BuildCategoryList(area.GetLayoutEngine().GetPrimaryCategories(), area.IsDate1904);
        }
        else
        {
            categoryAxis = area.GetSecondaryCategoryAxis();
            valueAxis = area.GetSecondaryValueAxis();
            categories = ListBuilder.BuildCategoryList(area.GetLayoutEngine().GetSecondaryCategories(), area.IsDate1904);
        }

        // Maximum, minimum and cross value are moved into log space on logarithmic axes, so the
        // later divisions by maximum - minimum use one scale. crossValue is a by-value parameter,
        // so reassigning it changes nothing for the caller.
        double maximum = valueAxis.IsLogarithmic ? valueAxis.ToLogValue(valueAxis.Maximum) : valueAxis.Maximum;
        double minimum = valueAxis.IsLogarithmic ? valueAxis.ToLogValue(valueAxis.Minimum) : valueAxis.Minimum;
        crossValue = valueAxis.IsLogarithmic ? valueAxis.ToLogValue(crossValue) : crossValue;

        bool hasDropLines = series.HasDropLines;
        PlotArea dropLines = series.GetDropLines();
        PlotArea highLowLines = series.GetHighLowLines();
        BarShape upBars = series.GetUpBars();
        BarShape downBars = series.GetDownBars();
        int pointCount = categories.Count;
        AxisScale baseUnit = categoryAxis.BaseUnit;
        // The casts truncate the axis bounds to whole date serials, which the date difference
        // helpers work on.
        int firstDate = (int)categoryAxis.Minimum;
        int lastDate = (int)categoryAxis.Maximum;

        int intervalCount;
        // Between-category placement and column series give each date its own cell, so one extra
        // interval is counted. For example, dates 0 to 10 with a day unit give 11 cells instead of
        // 10. Otherwise dates sit on cell edges, and a zero count is raised to 1 so the width
        // division below never divides by zero.
        if (categoryAxis.IsBetweenCategories || area.HasColumnSeries)
        {
            intervalCount = GridRenderer.DateDifference(baseUnit, lastDate, firstDate, area.IsDate1904) + 1;
        }
        else
        {
            intervalCount = GridRenderer.DateDifference(baseUnit, lastDate, firstDate, area.IsDate1904);
            if (intervalCount == 0)
            {
                intervalCount = 1;
            }
        }

        // Gives the pixel width of one base-unit interval, for example 440 px over 11 intervals is
        // 40 px.
        double intervalWidth = (double)bounds.Width / (double)intervalCount;
        float unitWidth = 0f;
        ArrayList labels = new ArrayList();
        ArrayList seriesPoints = new ArrayList();
        ArrayList markerPoints = new ArrayList();
        IList seriesList = new ArrayList();

        // In series-only mode, and when neither high-low lines nor up/down bars are on, only this
        // series is laid out. Otherwise every line series on the same axis is gathered so their
        // points can be compared later.
        if (area.IsSeriesOnly())
        {
            seriesList.Add(series);
        }
        else if (series.HasHighLowLines || series.HasUpDownBars)
        {
            seriesList = engine.GetSeries(axisKind, kinds);
        }
        else
        {
            seriesList.Add(series);
        }

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)seriesList[seriesIndex];
            // Registration happens for every gathered series, before the skip checks below.
            engine.RegisterSeries(current, axisKind, kinds);
            int currentIndex = current.GetIndex();

            // The two skip rules keep only the target series, unless high-low lines or up/down
            // bars need its siblings.
            if (area.IsSeriesOnly() && !current.Equals(series))
            {
                continue;
            }
            if (!series.HasUpDownBars && !series.HasHighLowLines && !current.Equals(series))
            {
                continue;
            }

            ArrayList linePoints = new ArrayList();
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 point = current.GetPoints().GetPoint(pointIndex);
                // A null placeholder keeps list indices in step with category indices; the marker
                // list tracks only the target series.
                if (point == null || point.IsEmpty)
                {
                    linePoints.Add(null);
                    if (current.Equals(series))
                    {
                        markerPoints.Add(null);
                    }
                    continue;
                }

                // Categories hold date serials as text; the date is snapped to the start of its
                // base-unit interval before its offset from the first date is measured.
                int date = int.Parse(categories[pointIndex].ToString());
                date = GridRenderer.StartOfInterval(baseUnit, date, area.IsDate1904);
                int offset = GridRenderer.DateDifference(baseUnit, date, firstDate, area.IsDate1904);
                float position = (float)(intervalWidth * offset);
                // unitWidth is the pixel width of one major unit starting at this date; the value
                // from the last non-empty point is what the up/down bars use.
                unitWidth = (float)(intervalWidth * GridRenderer.DateDifference(baseUnit, GridRenderer.AddDateInterval(categoryAxis.BaseUnit, categoryAxis.MajorUnitScale, (int)categoryAxis.MajorUnit, date, area.IsDate1904), date, area.IsDate1904));
                if (categoryAxis.IsBetweenCategories || area.HasColumnSeries)
                {
                    // A half-interval shift centers the point in its cell; offset 3 at 40 px
                    // becomes 120 + 20 = 140.
                    position += (float)(intervalWidth / 2d);
                }

                float x;
                if (categoryAxis.IsReversed)
                {
                    x = bounds.X + bounds.Width - position;
                }
                else
                {
                    x = bounds.X + position;
                }

                // The Y offset is the value's distance from the cross value, scaled by plot height
                // over the axis span. For example, value 50, cross 0, span 0 to 100 and height 200
                // give 100 px.
                float y = baseline;
                float value = (float)point.Value;
                float step = (float)(value - crossValue) / (float)(maximum - minimum) * bounds.Height;

                PlotSeries errorBars = series.GetErrorBars();
                // Error bars are collected only for the target series and are skipped when their
                // MarkerShape is Horizontal.
                if (errorBars != null && current.Equals(series) && errorBars.MarkerShape != ValueKind4.Horizontal)
                {
                    PointF errorPoint = new PointF(x, baseline);
                    double plus = 0d;
                    double minus = 0d;
                    switch (errorBars.Kind)
                    {
                        // Custom amounts come per point from the two value lists, and a point past
                        // the end of a list gets 0.
                        case LabelPosition2.Custom:
                            if (errorBars.Labels.Count > pointIndex)
                            {
                                plus = errorBars.ConvertToDouble(errorBars.Labels[pointIndex]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            if (errorBars.MinusValues.Count > pointIndex)
                            {
                                minus = errorBars.ConvertToDouble(errorBars.MinusValues[pointIndex]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            // Fixed uses the Opacity member as the amount in both directions.
                            plus = errorBars.Opacity;
                            minus = plus;
                            break;
                        case LabelPosition2.Percentage:
                            // Percentage takes Opacity percent of the absolute value; Opacity 10
                            // and value -50 give 5 each way.
                            plus = errorBars.Opacity * Math.Abs(value) / 100d;
                            minus = plus;
                            break;
                    }

                    // The plus and minus amounts use the same pixels-per-unit scale as the point
                    // offset.
                    float plusHeight = (float)plus / (float)(maximum - minimum) * bounds.Height;
                    float minusHeight = (float)minus / (float)(maximum - minimum) * bounds.Height;
                    if (valueAxis.IsReversed)
                    {
                        errorPoint.Y += step;
                    }
                    else
                    {
                        errorPoint.Y -= step;
                    }
                    errorBars.AddPoint(errorPoint, plusHeight, minusHeight);
                }

                // Screen Y grows downward, so a normal value axis subtracts the offset from the
                // baseline and a reversed one adds it.
                if (valueAxis.IsReversed)
                {
                    y += step;
                }
                else
                {
                    y -= step;
                }

                PointF linePoint = new PointF(x, y);
                // On a reversed category axis, every point after the first goes through the sorted
                // insert with ascending set, so the list ends up ordered by increasing X.
                if (linePoints.Count != 0 && categoryAxis.IsReversed)
                {
                    InsertPointSorted(linePoint, linePoints, categoryAxis.IsReversed);
                }
                else
                {
                    linePoints.Add(linePoint);
                }

                if (current.Equals(series))
                {
                    if (hasDropLines)
                    {
                        dropLines.AddLine(x, y, x, baseline);
                    }
                    markerPoints.Add(linePoint);
                    // Label record layout: series index, point index, screen point, category axis.
                    object[] label = new object[4];
                    label[0] = currentIndex;
                    label[1] = pointIndex;
                    label[2] = linePoint;
                    label[3] = categoryAxis;
                    labels.Add(label);
                }
            }

            // A path needs at least two points, nulls included in the count.
            if (current.Equals(series) && linePoints.Count > 1)
            {
                DrawSmoothedPath(context, series, linePoints, bounds);
            }
            // seriesPoints keeps the order of the series that were not skipped, which the second
            // pass relies on for first and last.
            seriesPoints.Add(linePoints);
        }

        // This second pass walks each category across all collected series lists.
        if (!area.IsSeriesOnly() && (series.HasHighLowLines || series.HasUpDownBars))
        {
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                bool hasLow = false;
                bool hasHigh = false;
                float lowY = 0f;
                float highY = 0f;
                float x = 0f;
                bool hasFirst = false;
                bool hasLast = false;
                float firstY = 0f;
                float lastY = 0f;

                for (int seriesIndex = 0; seriesIndex < seriesPoints.Count; seriesIndex++)
                {
                    ArrayList linePoints = (ArrayList)seriesPoints[seriesIndex];
                    if (linePoints.Count <= pointIndex || linePoints[pointIndex] == null)
                    {
                        continue;
                    }

                    PointF current = (PointF)linePoints[pointIndex];
                    x = current.X;
                    // lowY keeps the largest screen Y and highY the smallest. For example, Ys 80,
                    // 50, 120 give low 120 and high 50. The second point decides the initial pair.
                    if (!hasLow)
                    {
                        lowY = current.Y;
                        hasLow = true;
                    }
                    else if (!hasHigh)
                    {
                        if (lowY < current.Y)
                        {
                            highY = lowY;
                            lowY = current.Y;
                        }
                        else
                        {
                            highY = current.Y;
                        }
                        hasHigh = true;
                    }
                    else
                    {
                        if (lowY < current.Y)
                        {
                            lowY = current.Y;
                        }
                        if (highY > current.Y)
                        {
                            highY = current.Y;
                        }
                    }

                    // First and last come from the first and last series lists; with a single list
                    // only first is set, so no up/down bar is drawn.
                    if (seriesIndex == 0)
                    {
                        firstY = current.Y;
                        hasFirst = true;
                    }
                    else if (seriesIndex == seriesPoints.Count - 1)
                    {
                        lastY = current.Y;
                        hasLast = true;
                    }
                }

                if (series.HasHighLowLines && hasLow && hasHigh)
                {
                    highLowLines.AddLine(x, lowY, x, highY);
                }

                // The bar width shrinks the unit width by the gap ratio, for example 100 px / (1 +
                // 1.5) = 40 px, truncated to an int.
                if (series.HasUpDownBars && hasFirst && hasLast)
                {
                    int barWidth = (int)(unitWidth / (1f + gapRatio));
                    RectangleF barBounds = default(RectangleF);
                    // When the first series sits at or above the last on screen, the span between
                    // them is laid out with the down-bar shape; otherwise it uses the up-bar
                    // shape.
                    if (firstY <= lastY)
                    {
                        barBounds.Width = (float)barWidth;
                        barBounds.Height = lastY - firstY;
                        barBounds.X = x - barBounds.Width / 2f;
                        barBounds.Y = firstY;
                        LayoutLabel(context, downBars, barBounds);
                    }
                    else
                    {
                        barBounds.Width = (float)barWidth;
                        barBounds.Height = firstY - lastY;
                        barBounds.X = x - barBounds.Width / 2f;
                        barBounds.Y = lastY;
                        LayoutLabel(context, upBars, barBounds);
                    }
                }
            }
        }

        // Markers are drawn from the target series' list, where nulls mark empty points.
        if (!area.IsSeriesOnly())
        {
            ChartRenderer2.DrawMarkers(context, series, markerPoints, bounds);
        }
        return labels;
    }

    /// <summary>
    /// Inserts a point into the list, keeping it ordered by X when searching from the start.
    /// </summary>
    private static void InsertPointSorted(PointF point, ArrayList points, bool ascending)
    {
        // With ascending set, the point goes before the first non-null entry whose X is at least
        // its own, or at the end if there is none. Null entries are never compared but keep their
        // slots.
        bool inserted = false;
        if (ascending)
        {
            for (int index = 0; index <= points.Count - 1; index++)
            {
                if (points[index] == null)
                {
                    continue;
                }
                PointF current = (PointF)points[index];
                if (point.X <= current.X)
                {
                    points.Insert(index, point);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
            {
                points.Add(point);
            }
        }
        else
        {
            // With ascending unset, the point goes right after the last non-null entry. If the
            // list is empty or all null, it goes to the front.
            for (int index = points.Count - 1; index >= 0; index--)
            {
                if (points[index] == null)
                {
                    continue;
                }
                if (index == points.Count - 1)
                {
                    points.Add(point);
                }
                else
                {
                    points.Insert(index + 1, point);
                }
                inserted = true;
                break;
            }
            if (!inserted)
            {
                points.Insert(0, point);
            }
        }
    }
}
