/*
 * Lays out pixel positions for one series of a percent-stacked chart, where each value is drawn as
 * its share of the category total. It finds the series' axes, works out the horizontal step
 * between categories and the Y pixel of value zero, then builds point lists for this series and
 * for the series just below it in stack order. Error-bar extents are recorded only for the
 * requested series. Both point lists go to CollectConnectorShapes, which fills the returned list.
 * Date category axes are handed to BuildDataPoints instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcFaceRenderer
{
    /// <summary>
    /// Calculate point coordinates.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="chartArea">The chart area that holds the axes and series.</param>
    /// <param name="series">The series to lay out.</param>
    /// <param name="plotRect">Range to draw the points in.</param>
    /// <param name="emptyValueY">Y coordinate of those points that do not have values.</param>
    /// <param name="itemsCount">Items count.</param>
    internal static ArrayList BuildPlotPoints(RenderContext context, ChartArea chartArea, DataSeries2 series,
            Rectangle plotRect, float emptyValueY, int itemsCount)
    {
        ArrayList results = new ArrayList();

        // With fewer than two items the method returns the empty list.
        if (itemsCount < 2)
            return results;

        AxisKind axisKind = series.GetAxisKind();
        // Every stack lookup below filters by this kind, so the stacking only includes
        // percent-stacked series on the same axis group.
        ElementKind2 elementKind = ElementKind2.PercentStacked;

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

        if (categoryAxis.GetOrientation() == Orientation3.Date)
            return BuildDataPoints(context, chartArea, series, plotRect, emptyValueY, axisKind);

        // Y pixel of value zero, measured from the top edge. For example, on an axis from 0 to 100
        // and a 200-pixel-high rect, zeroY is Y + 100/100*200, the bottom edge.
        float zeroY;
        if (valueAxis.IsReversed())
            zeroY = plotRect.Bottom - (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Height;
        else
            zeroY = plotRect.Y + (float)valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Height;

        LayoutEngine layout = chartArea.GetLayout();
        bool smoothed = series.IsSmoothed();
        PlotArea plotArea = series.GetPlotArea();

        // A fixed axis maximum overrides the item count as the number of category slots.
        int categoryCount = itemsCount;
        if (categoryAxis.IsMaxFixed)
            categoryCount = (int)categoryAxis.GetMax();

        int intervals;
        if (categoryAxis.IsBetweenCategories() || chartArea.HasBarSeries())
            intervals = categoryCount;
        else
            intervals = categoryCount - 1;

        // Guards the division below. For example, categoryCount 1 without between-category
        // placement gives 0 intervals.
        if (intervals == 0)
            intervals = 1;

        // Distance between two neighbouring points.
        double stepX = (double)plotRect.Width / (double)intervals;

        ArrayList pointsBySeries = new ArrayList();
        IList stackSeries = layout.FindSeries(axisKind, new ElementKind2[] { elementKind });

        ArrayList seriesToDraw = new ArrayList();
        // The series directly below this one in stack order, if any, is laid out first so its
        // points sit at index 0 of pointsBySeries.
        int seriesIndex = layout.IndexOfSeries(series, axisKind, new ElementKind2[] { elementKind });
        DataSeries2 previousSeries = null;
        if (seriesIndex > 0)
            previousSeries = layout.SeriesAt(seriesIndex - 1, axisKind, new ElementKind2[] { elementKind });
        if (previousSeries != null)
            seriesToDraw.Add(previousSeries);
        seriesToDraw.Add(series);

        for (int drawIndex = 0; drawIndex < seriesToDraw.Count; drawIndex++)
        {
            DataSeries2 currentSeries = (DataSeries2)seriesToDraw[drawIndex];
            int stackIndex = layout.IndexOfSeries(currentSeries, axisKind, new ElementKind2[] { elementKind });
            ArrayList points = new ArrayList();
            ValueList values = layout.GetSeries(currentSeries.GetIndex()).GetValues();

            for (int item = 0; item < itemsCount; item++)
            {
                DataPoint2 dataPoint = values.GetPoint(item);

                // For example, with width 300 and 4 items not between categories, stepX is 100 and
                // item 2 lands at 201. Between categories, stepX is 75 and item 2 lands at 150 + 1
                // + 37.5 = 188.5.
                double axisX = (float)stepX * item + 1f;
                if (categoryAxis.IsBetweenCategories() || chartArea.HasBarSeries())
                    axisX += (float)(stepX / 2d);

                if (categoryAxis.IsReversed())
                    axisX = plotRect.X + plotRect.Width - axisX;
                else
                    axisX = plotRect.X + axisX;

                // Each item adds exactly one point to every list, so the lists stay aligned by
                // item index. The first series falls back to emptyValueY, so a later series always
                // finds a point below it.
                if (dataPoint == null)
                {
                    // Reuse the point of the nearest series below that has one.
                    for (int lowerIndex = drawIndex; lowerIndex > 0; lowerIndex--)
                    {
                        if (((ArrayList)pointsBySeries[lowerIndex - 1])[item] != null)
                        {
                            points.Add((PointF)((ArrayList)pointsBySeries[lowerIndex - 1])[item]);
                            break;
                        }
                    }

                    if (drawIndex == 0)
                        points.Add(new PointF((float)axisX, emptyValueY));
                    continue;
                }

                double pointValue = dataPoint.Value();
                double stackedValue = pointValue;
                double sum = 0d; // Sum of absolute values in a category.

                // Adds the values of all series beneath this one in the stack, giving the top of
                // this band before it is scaled.
                for (int lowerIndex = 0; lowerIndex < stackIndex; lowerIndex++)
                {
                    DataPoint2 lowerPoint = ((DataSeries2)stackSeries[lowerIndex]).GetValues().GetPoint(item);
                    if (lowerPoint != null)
                        stackedValue += lowerPoint.Value();
                }

                for (int otherIndex = 0; otherIndex < stackSeries.Count; otherIndex++)
                {
                    DataPoint2 otherPoint = ((DataSeries2)stackSeries[otherIndex]).GetValues().GetPoint(item);
                    if (otherPoint != null)
                        sum += Math.Abs(otherPoint.Value());
                }

                float valueY = 0f;
                // A zero category total leaves valueY at 0, so the point sits on the zero line.
                // For example, values 20, 30 and 50 give the second series 50 of 100, or 50%. That
                // is 100 pixels on a 0–100 axis that is 200 pixels high.
                if (sum != 0d)
                    valueY = (float)Math.Abs(stackedValue) * 100f / (float)sum / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Height;

                // Negative totals extend to the opposite side of zeroY, and a reversed axis swaps
                // both directions.
                if (valueAxis.IsReversed())
                    valueY = stackedValue <= 0d ? zeroY - valueY : zeroY + valueY;
                else
                    valueY = stackedValue <= 0d ? zeroY + valueY : zeroY - valueY;

                PointF newPoint = new PointF((float)axisX, (float)valueY);
                points.Add(newPoint);

                // The lower neighbour is laid out only for its points, so it gets no error bars.
                if (!currentSeries.Equals(series))
                    continue;

                PlotSeries errorBars = series.GetErrorSeries();
                if (errorBars == null)
                    continue;

                double plusValue = 0d;
                double minusValue = 0d;

                // Custom reads per-item positive and negative values, using 0 when the list is too
                // short. Fixed uses the Opacity value as is. Percentage takes that percentage of
                // the point's absolute value. Any other kind leaves both extents at 0.
                switch (errorBars.Kind())
                {
                    case LabelPosition2.Custom:
                        if (errorBars.Labels().Count > item)
                            plusValue = errorBars.ConvertToDouble(errorBars.Labels()[item]);
                        else
                            plusValue = 0d;

                        if (errorBars.NegativeLabels().Count > item)
                            minusValue = errorBars.ConvertToDouble(errorBars.NegativeLabels()[item]);
                        else
                            minusValue = 0d;
                        break;
                    case LabelPosition2.Fixed:
                        plusValue = errorBars.Opacity();
                        minusValue = plusValue;
                        break;
                    case LabelPosition2.Percentage:
                        plusValue = errorBars.Opacity() * Math.Abs(pointValue) / 100d;
                        minusValue = plusValue;
                        break;
                }

                // Error values are rescaled into the same percent-of-total units as the points.
                // For example, a fixed 5 with a total of 100 is 5%, which is 10 pixels on a 0–100
                // axis that is 200 pixels high.
                minusValue = sum != 0d ? minusValue * 100d / sum : 0d;
                plusValue = sum != 0d ? plusValue * 100d / sum : 0d;

                float plusHeight = (float)plusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Height;
                float minusHeight = (float)minusValue / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * plotRect.Height;

                errorBars.AddPoint(newPoint, plusHeight, minusHeight);
            }

            pointsBySeries.Add(points);
        }

        // CollectConnectorShapes receives the series and their point lists in the same order, with
        // the lower neighbour first when there is one.
        CollectConnectorShapes(context, (IList)seriesToDraw, (IList)pointsBySeries, emptyValueY, smoothed, plotArea,
            results, categoryAxis, plotRect);
        return results;
    }
}
