/*
 * Turns one stacked area series into lists of pixel points for drawing. BuildPlotPoints2 spaces
 * categories evenly across bounds and places each value, summed with the values of the area series
 * stacked before it on the same axis group, above or below the value axis zero line. Date category
 * axes go instead to BuildPlotPointsForSeries, which places points by their date distance from the
 * axis minimum. Both methods build one list for the series just before this one in the stack, if
 * there is one, and one list for the series itself. They record error bars only for the series
 * itself, then pass all lists and the result list to CollectConnectorShapes.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcFaceRenderer
{
    /// <summary>
    /// Returns the list that CollectConnectorShapes fills from the point lists; pointCount sets how
    /// many points are read from each series.
    /// </summary>
    internal static ArrayList BuildPlotPoints2(RenderContext context, ChartArea chartArea, DataSeries2 series, Rectangle bounds, float baseline, int pointCount)
    {
        ArrayList result = new ArrayList();
        // With fewer than two points, an empty list is returned before any axis is read.
        if (pointCount < 2)
        {
            return result;
        }

        // The series' axis group decides whether the primary or secondary axis pair sets the
        // scale, and which stack of area series is summed.
        AxisKind axisKind = series.AxisGroup();
        ElementKind2 kind = ElementKind2.Area;
        AxisRange categoryAxis;
        AxisRange valueAxis;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chartArea.PrimaryCategoryAxis();
            valueAxis = chartArea.PrimaryValueAxis();
        }
        else
        {
            categoryAxis = chartArea.SecondaryCategoryAxis();
            valueAxis = chartArea.SecondaryValueAxis();
        }

        // Date category axes place points by date value rather than by index, so they take the
        // separate path.
        if (categoryAxis.CategoryType() == Orientation3.Date)
        {
            return BuildPlotPointsForSeries(context, chartArea, series, bounds, baseline, axisKind);
        }

        // The zero line is the pixel y of value 0. For example, with Y=10, Height=200, Maximum=100
        // and Minimum=-100, it is 10 + 100/200*200 = 110 when the axis is not reversed. When the
        // axis is reversed, it is measured up from Bottom=210 and gives 210 - 100 = 110.
        float zeroLine = 0f;
        if (valueAxis.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        LayoutEngine layout = chartArea.Layout();
        bool smoothed = series.IsSmoothed();
        PlotArea plotArea = series.GetPlotArea();
        int stepCount = 0;
        int categoryCount = pointCount;
        // A fixed axis maximum replaces pointCount as the number of categories used for spacing.
        // The point loop still runs pointCount times.
        if (categoryAxis.IsMaximumFixed)
        {
            categoryCount = (int)categoryAxis.Maximum();
        }

        // Between tick marks, each category takes a whole slot, so there are as many steps as
        // categories. Otherwise the points sit on the edges, which gives one step fewer, with a
        // floor of 1.
        if (categoryAxis.IsBetweenTickMarks() || chartArea.IsBetweenCategories())
        {
            stepCount = categoryCount;
        }
        else
        {
            stepCount = categoryCount - 1;
            if (stepCount == 0)
            {
                stepCount = 1;
            }
        }

        // For example, Width=300 with 4 categories on the edges gives 3 steps of 100 pixels.
        double step = (double)bounds.Width / (double)stepCount;
        ArrayList pointLists = new ArrayList();
        // The order of this list is the stacking order: a series at position n is drawn on top of
        // the totals of positions 0 to n-1.
        IList stackedSeries = layout.GetSeriesList(axisKind, new ElementKind2[] { kind });
        ArrayList seriesToDraw = new ArrayList();
        int seriesPosition = layout.IndexOf(series, axisKind, new ElementKind2[] { kind });
        DataSeries2 previousSeries = null;
        // The series just before this one in the stack is also built, so the area between its top
        // edge and this series' top edge can be formed.
        if (seriesPosition > 0)
        {
            previousSeries = layout.GetSeries(seriesPosition - 1, axisKind, new ElementKind2[] { kind });
        }
        if (previousSeries != null)
        {
            seriesToDraw.Add(previousSeries);
        }
        seriesToDraw.Add(series);

        for (int seriesIndex = 0; seriesIndex < seriesToDraw.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)seriesToDraw[seriesIndex];
            int stackPosition = layout.IndexOf(current, axisKind, new ElementKind2[] { kind });
            int currentIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();
            ValueList values = layout.SeriesAt(currentIndex).Points();

            // Each category index gives one point, so every list built here has exactly pointCount
            // entries.
            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint2 dataPoint = values.PointAt(pointIndex);
                // For example, with step 100, point 2 lies 201 pixels in, plus 50 more when
                // categories sit between tick marks. It is then measured from the left edge, or
                // from the right edge if the axis is reversed.
                double x = (float)step * pointIndex + 1f;
                if (categoryAxis.IsBetweenTickMarks() || chartArea.IsBetweenCategories())
                {
                    x += (float)(step / 2d);
                }
                if (categoryAxis.IsReversed())
                {
                    x = bounds.X + bounds.Width - x;
                }
                else
                {
                    x = bounds.X + x;
                }

                // A missing point is placed on the baseline at its x, so the lists stay the same
                // length across series.
                if (dataPoint == null)
                {
                    points.Add(new PointF((float)x, baseline));
                    continue;
                }

                double value = dataPoint.Value();
                double total = value;
                // Adds this category's values from every series stacked before this one, skipping
                // missing points. For example, 30 on top of 20 gives a total of 50.
                for (int stackIndex = 0; stackIndex < stackPosition; stackIndex++)
                {
                    DataPoint2 below = ((DataSeries2)stackedSeries[stackIndex]).Points().PointAt(pointIndex);
                    if (below != null)
                    {
                        total += below.Value();
                    }
                }

                // The distance from the zero line is the size of the total scaled to the axis
                // span. With the numbers above, a total of 50 is 50/200*200 = 50 pixels, so y =
                // 110 - 50 = 60.
                float y = (float)Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    // On a reversed axis, positive totals go down from the zero line and negative
                    // totals go up.
                    y = total <= 0d ? zeroLine - y : zeroLine + y;
                }
                else
                {
                    y = total <= 0d ? zeroLine + y : zeroLine - y;
                }

                PointF location = new PointF((float)x, (float)y);
                points.Add(location);

                // Error bars are recorded only for the requested series, not for the series before
                // it, and are placed at the stacked location.
                if (current.Equals(series))
                {
                    PlotSeries errorBars = series.ErrorBars();
                    double plusValue = 0d;
                    double minusValue = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.Kind())
                        {
                            case LabelPosition2.Custom:
                                // Custom bars read per-point plus and minus values. An index past
                                // the end of either list gives 0 for that side.
                                plusValue = errorBars.Labels().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]) : 0d;
                                minusValue = errorBars.MinusValues().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
                                break;
                            case LabelPosition2.Fixed:
                                // Fixed bars use the same amount from Opacity() on both sides.
                                plusValue = errorBars.Opacity();
                                minusValue = plusValue;
                                break;
                            case LabelPosition2.Percentage:
                                // Percentage bars take a share of the point's own value, not the
                                // stacked total. For example, Opacity() 10 with value -40 gives 4.
                                plusValue = errorBars.Opacity() * Math.Abs(value) / 100d;
                                minusValue = plusValue;
                                break;
                        }
                        // Error amounts are scaled to pixels with the same axis span as y.
                        plusLength = (float)plusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                        minusLength = (float)minusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                        errorBars.AddPoint(location, plusLength, minusLength);
                    }
                }
            }

            pointLists.Add(points);
        }

        // pointLists holds one list per entry of seriesToDraw, in the same order.
        CollectConnectorShapes(context, seriesToDraw, pointLists, baseline, smoothed, plotArea, result, categoryAxis, bounds);
        return result;
    }

    /// <summary>
    /// Returns an empty list when the axis group has no area series. Otherwise it builds the point
    /// lists as BuildPlotPoints2 does, with x taken from the date span between each category and
    /// the axis minimum.
    /// </summary>
    private static ArrayList BuildPlotPointsForSeries(RenderContext context, ChartArea chartArea, DataSeries2 series, Rectangle bounds, float baseline, AxisKind axisKind)
    {
        ArrayList result = new ArrayList();
        ElementKind2 kind = ElementKind2.Area;
        LayoutEngine layout = chartArea.Layout();
        // Smoothing and plot area come from the first area series in the group, not from the
        // requested series.
        DataSeries2 firstSeries = chartArea.Layout().FirstSeries(axisKind, kind);
        if (firstSeries == null)
        {
            return result;
        }

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = chartArea.PrimaryCategoryAxis();
            valueAxis = chartArea.PrimaryValueAxis();
            // Category values are converted with the chart's 1904 date setting. Each entry is
            // later parsed as an integer date.
            categories = ListBuilder.BuildList(chartArea.Layout().PrimaryCategories(), chartArea.Uses1904DateSystem());
        }
        else
        {
            categoryAxis = chartArea.SecondaryCategoryAxis();
            valueAxis = chartArea.SecondaryValueAxis();
            categories = ListBuilder.BuildList(chartArea.Layout().SecondaryCategories(), chartArea.Uses1904DateSystem());
        }

        float zeroLine = 0f;
        if (valueAxis.IsReversed())
        {
            zeroLine = bounds.Bottom - (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }
        else
        {
            zeroLine = bounds.Y + (float)valueAxis.Maximum() / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
        }

        bool smoothed = firstSeries.IsSmoothed();
        PlotArea plotArea = firstSeries.GetPlotArea();
        // The number of categories, not a point count argument, sets how many points each list
        // gets.
        int categoryCount = categories.Count;
        AxisScale baseUnit = categoryAxis.BaseUnit();
        int minimum = (int)categoryAxis.Minimum();
        int maximum = (int)categoryAxis.Maximum();
        int stepCount = 0;
        // The step count is the number of base units between the axis maximum and minimum, as
        // DateDifference counts them, plus one slot when categories sit between tick marks.
        if (categoryAxis.IsBetweenTickMarks() || chartArea.IsBetweenCategories())
        {
            stepCount = GridRenderer.DateDifference(baseUnit, maximum, minimum, chartArea.Uses1904DateSystem()) + 1;
        }
        else
        {
            stepCount = GridRenderer.DateDifference(baseUnit, maximum, minimum, chartArea.Uses1904DateSystem());
            if (stepCount == 0)
            {
                stepCount = 1;
            }
        }

        double step = (double)bounds.Width / (double)stepCount;
        ArrayList pointLists = new ArrayList();
        IList stackedSeries = layout.GetSeriesList(axisKind, new ElementKind2[] { kind });
        ArrayList seriesToDraw = new ArrayList();
        int seriesPosition = layout.IndexOf(series, axisKind, new ElementKind2[] { kind });
        DataSeries2 previousSeries = null;
        if (seriesPosition > 0)
        {
            previousSeries = layout.GetSeries(seriesPosition - 1, axisKind, new ElementKind2[] { kind });
        }
        if (previousSeries != null)
        {
            seriesToDraw.Add(previousSeries);
        }
        seriesToDraw.Add(series);

        for (int seriesIndex = 0; seriesIndex < seriesToDraw.Count; seriesIndex++)
        {
            DataSeries2 current = (DataSeries2)seriesToDraw[seriesIndex];
            int stackPosition = layout.IndexOf(current, axisKind, new ElementKind2[] { kind });
            int currentIndex = current.SeriesIndex();
            ArrayList points = new ArrayList();

            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 dataPoint = layout.SeriesAt(currentIndex).Points().PointAt(pointIndex);
                // Each date is snapped to the start of its base unit interval, so every date in
                // the same interval shares one x position.
                int date = int.Parse(categories[pointIndex].ToString());
                date = GridRenderer.StartOfInterval(baseUnit, date, chartArea.Uses1904DateSystem());
                // The number of base units from the axis minimum times the step gives the offset.
                // For example, 3 units with step 50 is 150 pixels.
                int units = GridRenderer.DateDifference(baseUnit, date, minimum, chartArea.Uses1904DateSystem());
                float offset = (float)(step * units);
                if (categoryAxis.IsBetweenTickMarks() || chartArea.IsBetweenCategories())
                {
                    offset += (float)(step / 2d);
                }

                float x = 0f;
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + offset;
                }
                else
                {
                    x = bounds.X + bounds.Width - offset;
                }

                // A missing point still goes on the baseline. It is appended rather than sorted
                // into place.
                if (dataPoint == null)
                {
                    points.Add(new PointF(x, baseline));
                    continue;
                }

                double value = dataPoint.Value();
                double total = value;
                for (int stackIndex = 0; stackIndex < stackPosition; stackIndex++)
                {
                    DataPoint2 below = ((DataSeries2)stackedSeries[stackIndex]).Points().PointAt(pointIndex);
                    if (below != null)
                    {
                        total += below.Value();
                    }
                }

                float y = (float)Math.Abs(total) / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    y = total <= 0d ? zeroLine - y : zeroLine + y;
                }
                else
                {
                    y = total <= 0d ? zeroLine + y : zeroLine - y;
                }

                PointF location = new PointF(x, y);
                // Points are kept in ascending x order, because dates need not arrive sorted and a
                // reversed axis places later dates further left.
                if (points.Count == 0)
                {
                    points.Add(location);
                }
                else
                {
                    int insertAt = 0;
                    while (insertAt < points.Count)
                    {
                        // Strict less-than puts a point with the same x after the points already
                        // there, keeping their arrival order.
                        if (points[insertAt] != null && location.X < ((PointF)points[insertAt]).X)
                        {
                            points.Insert(insertAt, location);
                            break;
                        }
                        insertAt++;
                    }
                    // No larger x was found, so the point goes at the end.
                    if (insertAt == points.Count)
                    {
                        points.Add(location);
                    }
                }

                // Error bars follow the same rules as in BuildPlotPoints2, indexed by category
                // position rather than by sorted position.
                if (current.Equals(series))
                {
                    PlotSeries errorBars = series.ErrorBars();
                    double plusValue = 0d;
                    double minusValue = 0d;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.Kind())
                        {
                            case LabelPosition2.Custom:
                                plusValue = errorBars.Labels().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.Labels()[pointIndex]) : 0d;
                                minusValue = errorBars.MinusValues().Count > pointIndex ? errorBars.ConvertToDouble(errorBars.MinusValues()[pointIndex]) : 0d;
                                break;
                            case LabelPosition2.Fixed:
                                plusValue = errorBars.Opacity();
                                minusValue = plusValue;
                                break;
                            case LabelPosition2.Percentage:
                                plusValue = errorBars.Opacity() * Math.Abs(value) / 100d;
                                minusValue = plusValue;
                                break;
                        }
                        plusLength = (float)plusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                        minusLength = (float)minusValue / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * bounds.Height;
                        errorBars.AddPoint(location, plusLength, minusLength);
                    }
                }
            }

            pointLists.Add(points);
        }

        // The lists are passed with the same seriesToDraw order and the same baseline and axis as
        // in BuildPlotPoints2.
        CollectConnectorShapes(context, seriesToDraw, pointLists, baseline, smoothed, plotArea, result, categoryAxis, bounds);
        return result;
    }
}
