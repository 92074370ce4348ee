/*
 * Computes screen points for the series and the one before it in its axis group, using only series
 * of kind Bar, then passes them to RenderTreeLinks to fill the returned list. Each category is
 * turned into a date offset from the category axis minimum to give x. The stacked sum of the
 * values of every earlier series in the group gives y, measured from a zero line derived from the
 * value axis range. Each series yields one plane of points, and an empty point borrows the
 * position from an earlier plane. Error bar extents are worked out only for the requested series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
    private static ArrayList BuildSeriesPoints(RenderContext2 context,
        ChartModel4 chart,
        ChartModel3 series,
        System.Drawing.Rectangle chartBounds,
        float catLinePosition, LegendPosition axisGroup)
    {
        // RenderTreeLinks fills this list; it comes back empty when the group has no series of
        // this kind.
        ArrayList result = new ArrayList();
        TokenKind kind = TokenKind.Bar;
        SeriesCollection collection = chart.GetSeriesCollection();

        ChartModel3 firstSeries = chart.GetSeriesCollection()
            .GetFirstSeries(axisGroup, kind);
        if (firstSeries == null)
        {
            return result;
        }

        ChartSeries2 catAxis;
        ChartSeries2 valAxis;
        ArrayList categories;
        // Only the Secondary group reads the secondary axes and categories; every other
        // LegendPosition value uses the primary ones.
        if (axisGroup != LegendPosition.Secondary)
        {
            catAxis = chart.GetCategoryAxis();
            valAxis = chart.GetValueAxis();
            categories = AxisTickCalculator.FlattenNestedLists(
                (IList)chart.GetSeriesCollection().GetCategories(),
                chart.IsDate1904());
        }
        else
        {
            catAxis = chart.GetSecondaryCategoryAxis();
            valAxis = chart.GetSecondaryValueAxis();
            categories = AxisTickCalculator.FlattenNestedLists(
                (IList)chart.GetSeriesCollection().GetSecondaryCategories(),
                chart.IsDate1904());
        }

        float zeroLine;
        // zeroLine is where value 0 falls: max/(max-min) of the height, measured from the top, or
        // from the bottom when the axis is reversed. For example, Y 0, Height 200, max 10 and min
        // -10 give 100.
        if (valAxis.IsReversed())
        {
            zeroLine = chartBounds.Bottom - (float)valAxis.GetMaximum() /
                (float)(valAxis.GetMaximum() - valAxis.GetMinimum()) *
                chartBounds.Height;
        }
        else
        {
            zeroLine = chartBounds.Y + (float)valAxis.GetMaximum() /
                (float)(valAxis.GetMaximum() - valAxis.GetMinimum()) *
                chartBounds.Height;
        }

        bool showLines = firstSeries.HasSeriesLines();
        AxisLabelOptions lineOptions = firstSeries.GetSeriesLinesOptions();
        int categoryCount = categories.Count;
        AxisScale2 baseUnit = catAxis.GetBaseUnit();
        int minimum = (int)catAxis.GetMinimum();
        int maximum = (int)catAxis.GetMaximum();

        int unitCount;
        // With cross-between or bar series, both ends of the range count as slots, so one unit is
        // added. Otherwise the count is forced to at least 1 so the width division never divides
        // by zero. A difference of 4 over Width 500 gives units of 100 in the first case and 125
        // in the second.
        if (catAxis.IsCrossBetween() || chart.HasBarSeries())
        {
            unitCount = ChartRenderer4.GetDateDifference(baseUnit,
                maximum, minimum, chart.IsDate1904()) + 1;
        }
        else
        {
            unitCount = ChartRenderer4.GetDateDifference(baseUnit,
                maximum, minimum, chart.IsDate1904());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        double width = (double)chartBounds.Width / (double)unitCount;
        ArrayList planes = new ArrayList();
        IList allSeries = collection.GetSeries(axisGroup,
            new TokenKind[] { kind });
        // stack holds at most two series: the one before series in the group order, if there is
        // one, then series itself. One plane is built for each, in that order.
        ArrayList stack = new ArrayList();
        int seriesIndex = collection.IndexOf(series, axisGroup,
            new TokenKind[] { kind });
        ChartModel3 previous = null;
        if (seriesIndex > 0)
        {
            previous = collection.GetSeriesAt(seriesIndex - 1, axisGroup,
                new TokenKind[] { kind });
        }
        if (previous != null)
        {
            stack.Add(previous);
        }
        stack.Add(series);

        for (int i = 0; i < stack.Count; i++)
        {
            ChartModel3 current = (ChartModel3)stack[i];
            int currentIndex = collection.IndexOf(current, axisGroup,
                new TokenKind[] { kind });
            // sourceIndex is the series' own index, used to fetch its points. currentIndex is its
            // position within the filtered group and bounds the stacking sum.
            int sourceIndex = current.GetIndex();
            ArrayList plane = new ArrayList();

            for (int j = 0; j < categoryCount; j++)
            {
                DataPoint3 point = collection.GetSeriesByIndex(sourceIndex)
                    .GetPoints().GetPointAt(j);
                // int.Parse throws if a flattened category is not integer text. The category is
                // truncated to the base unit before its offset from the axis minimum is taken.
                int category = int.Parse(categories[j].ToString());
                category = ChartRenderer4.TruncateDatePart(baseUnit,
                    category, chart.IsDate1904());
                int offset = ChartRenderer4.GetDateDifference(baseUnit,
                    category, minimum, chart.IsDate1904());
                float distance = (float)(width * offset);
                // Half a unit centres the point in its slot, matching the +1 in unitCount. For
                // example, offset 2 with width 100 gives distance 250.
                if (catAxis.IsCrossBetween() || chart.HasBarSeries())
                {
                    distance += (float)(width / 2d);
                }

                float x;
                if (!catAxis.IsReversed())
                {
                    x = chartBounds.X + distance;
                }
                else
                {
                    x = chartBounds.X + chartBounds.Width - distance;
                }

                // A missing or empty point still adds an entry to the plane: the category line
                // position, or the entry at the same slot in the nearest earlier plane that has
                // one. lowerIndex mirrors j when the category axis is reversed.
                if (point == null || point.IsEmpty())
                {
                    PointF key = new PointF(x, catLinePosition);
                    int lowerIndex = catAxis.IsReversed() ? categoryCount - 1 - j : j;
                    int previousPlane = i;
                    // Steps back over earlier planes whose entry at lowerIndex is null. If it
                    // reaches 0, key stays on the category line. With a stack of two there is at
                    // most one earlier plane.
                    while (previousPlane > 0 &&
                        ((ArrayList)planes[previousPlane - 1])[lowerIndex] == null)
                    {
                        previousPlane--;
                    }
                    if (previousPlane > 0)
                    {
                        key = (PointF)((ArrayList)
                            planes[previousPlane - 1])[lowerIndex];
                    }
                    InsertPointSorted(key, plane);
                    continue;
                }

                double value = point.GetValue();
                double total = value;
                // total adds the same category's value from every series earlier in the group
                // order, not just the previous one; a missing point below adds nothing.
                for (int k = 0; k < currentIndex; k++)
                {
                    DataPoint3 below = ((ChartModel3)allSeries[k])
                        .GetPoints().GetPointAt(j);
                    if (below != null)
                    {
                        total += below.GetValue();
                    }
                }

                // Height is scaled by the value axis range. For example, total 5 with range 20 and
                // Height 200 gives 50, placed above zeroLine for a positive total on a normal axis
                // and below it on a reversed one.
                float height = (float)Math.Abs(total) /
                    (float)(valAxis.GetMaximum() - valAxis.GetMinimum()) *
                    chartBounds.Height;
                float y;
                if (valAxis.IsReversed())
                {
                    if (total <= 0d)
                    {
                        y = zeroLine - height;
                    }
                    else
                    {
                        y = zeroLine + height;
                    }
                }
                else
                {
                    if (total <= 0d)
                    {
                        y = zeroLine + height;
                    }
                    else
                    {
                        y = zeroLine - height;
                    }
                }

                PointF dot = new PointF(x, y);
                InsertPointSorted(dot, plane);

                // Error bars are computed only for the requested series, not for the previous
                // series drawn beneath it.
                if (current.Equals((object)series))
                {
                    BarSeries errorBars = series.GetErrorBars();
                    double plus = 0d;
                    double minus = 0d;
                    float plusHeight = 0f;
                    float minusHeight = 0f;
                    if (errorBars != null)
                    {
                        switch (errorBars.GetMode())
                        {
                            // Custom takes per-category values and uses 0 when a list is shorter
                            // than the category count.
                            case LabelMode.Custom:
                                if (errorBars.GetPlusValues().Count > j)
                                {
                                    plus = errorBars.ToDouble(
                                        errorBars.GetPlusValues()[j]);
                                }
                                else
                                {
                                    plus = 0d;
                                }
                                if (errorBars.GetMinusValues().Count > j)
                                {
                                    minus = errorBars.ToDouble(
                                        errorBars.GetMinusValues()[j]);
                                }
                                else
                                {
                                    minus = 0d;
                                }
                                break;
                            case LabelMode.FixedValue:
                                plus = errorBars.GetAmount();
                                minus = plus;
                                break;
                            // Percentage applies to the point's own value, not the stacked total.
                            // For example, amount 10 and value 40 give 4 each way.
                            case LabelMode.Percentage:
                                plus = errorBars.GetAmount() *
                                    Math.Abs(value) / 100d;
                                minus = plus;
                                break;
                        }

                        // Both extents use the same scale as the point height and are recorded
                        // against dot.
                        plusHeight = (float)plus / (float)(
                            valAxis.GetMaximum() - valAxis.GetMinimum()) *
                            chartBounds.Height;
                        minusHeight = (float)minus / (float)(
                            valAxis.GetMaximum() - valAxis.GetMinimum()) *
                            chartBounds.Height;
                        errorBars.AddErrorBar(dot, plusHeight, minusHeight);
                    }
                }
            }

            planes.Add(plane);
        }

        // The stack and planes lists are passed in matching order, so plane i belongs to stack
        // entry i.
        RenderTreeLinks(context, (IList)stack, (IList)planes,
            catLinePosition, showLines, lineOptions, result, catAxis,
            chartBounds);
        return result;
    }
}
