/*
 * Lays out bars with depth on a chart whose category axis is counted in intervals of a base unit.
 * It first derives the interval, bar, gap and depth sizes from the plot area and the gap
 * percentages. It then walks series and categories in an order chosen by the chart's rotation and
 * by the reversed flags of the axes. For each non-blank point it measures a signed height from
 * crossValue, draws the bar through RenderSeries and passes a one-row label record to PlaceRows.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// crossValue is the value-axis position that bar heights are measured from. offset is only
    /// passed on to RenderSeries and GetLabelPoint.
    /// </summary>
    private static void LayoutSegments(RenderContext context, ChartArea chartArea, float offset, double crossValue)
    {
        LayoutEngine seriesCollection = chartArea.GetSeries();
        AxisRange valueAxis = chartArea.GetValueAxis();
        AxisRange categoryAxis = chartArea.GetCategoryAxis();
        AxisRange seriesAxis = chartArea.GetSeriesAxis();
        // The settings are percentages turned into fractions, so a gap width of 150 becomes 1.5.
        float depthPercent = chartArea.GetDepthPercent() / 100f;
        float gapDepth = chartArea.GetGapDepth() / 100f;
        float gapWidth = chartArea.GetGapWidth() / 100f;
        ArrayList rows = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        // The +1 makes the count include both ends, so an axis whose minimum equals its maximum
        // still has one interval.
        int intervalCount = GridRenderer.DateDifference(baseUnit, maximum, minimum, chartArea.IsDate1904()) + 1;
        float intervalWidth = chartArea.GetPlotArea().GetWidth() / intervalCount;
        // Bar plus gap fill one interval. For example, a width of 600 over 4 intervals gives 150;
        // with gapWidth 1.5 the bar is 60 and the gap is 90.
        float barWidth = intervalWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        // With the 150 interval, depthPercent 1.0 and gapDepth 1.5, depth is 150 * 1 / 2.5 = 60.
        float depth = intervalWidth * depthPercent / (1f + gapDepth);
        IList seriesList = seriesCollection.ToSeriesList();
        ArrayList categories = ListBuilder.CollectCategories(chartArea.GetSeries().GetCategoryValues(), chartArea.IsDate1904());
        int categoryCount = categories.Count;
        int rotation = chartArea.GetRotation();

        // A rotation below 0 or at 360 and above matches neither band, so no bars are laid out.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // Series start from the last one. With 3 series, i = 0 gives index 2, which the
                // 180–269 band flips back to 0. A reversed series axis flips the index once more.
                int seriesIndex = seriesList.Count - 1 - i;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int order = series.GetIndex();
                ValueList points = series.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryIndex = j;
                    if (rotation >= 180 && rotation < 270)
                    {
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    }
                    // Each category is read back as an integer through its text, so a non-numeric
                    // entry throws a FormatException.
                    int categoryValue = int.Parse(categories[categoryIndex].ToString());
                    // The value is moved to the start of its interval and then counted in
                    // intervals from the axis minimum, which gives the bar's horizontal slot.
                    categoryValue = GridRenderer.StartOfInterval(baseUnit, categoryValue, chartArea.IsDate1904());
                    int intervals = GridRenderer.DateDifference(baseUnit, categoryValue, (int)categoryAxis.GetMinimum(), chartArea.IsDate1904());
                    float position = (float)(intervalWidth * intervals);
                    // Adding half the gap centres the bar in its slot: 45 in the example above.
                    float left = chartArea.GetPlotArea().GetLeft() + position + gap / 2f;
                    // On a reversed category axis the point is read from the mirrored index, while
                    // the position still comes from categoryIndex.
                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    // Missing or blank points get no bar and no label.
                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }
                    double mapped = valueAxis.TransformValue(point.GetValue());
                    // The height is the value span from crossValue scaled to the plot height. With
                    // crossValue 0, mapped 50, an axis of 0–100 and a height of 400, it gives
                    // -200.
                    float height = (float)MathHelper.Subtract(crossValue, mapped) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chartArea.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    RenderSeries(context, point, chartArea, offset, height, left, barWidth, depth, order + 1, seriesList.Count);
                    // The sign of the height decides isNegative, which both the label position and
                    // the row record use.
                    bool isNegative = MathHelper.Subtract((double)height, 0d) < 0d;
                    PointF labelPoint = GetLabelPoint(chartArea, offset, height, left, barWidth, depth, order + 1, seriesList.Count, isNegative);
                    // The rows list is reused for every point and cleared first, so PlaceRows sees
                    // only the record {order, pointIndex, labelPoint, isNegative} for this point.
                    rows.Clear();
                    rows.Add(new object[] { order, pointIndex, labelPoint, isNegative });
                    PlaceRows(context, chartArea, rows);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // In these bands categories form the outer loop. The 270–359 band walks them from the
            // last one back.
            for (int i = 0; i < categoryCount; i++)
            {
                int categoryIndex = i;
                if (rotation >= 270 && rotation < 360)
                {
                    categoryIndex = categoryCount - 1 - categoryIndex;
                }
                int categoryValue = int.Parse(categories[categoryIndex].ToString());
                categoryValue = GridRenderer.StartOfInterval(baseUnit, categoryValue, chartArea.IsDate1904());
                int intervals = GridRenderer.DateDifference(baseUnit, categoryValue, (int)categoryAxis.GetMinimum(), chartArea.IsDate1904());
                float position = (float)(intervalWidth * intervals);
                // left is worked out once per category, so every series at that category gets the
                // same left and barWidth. Only order + 1 differs between their calls.
                float left = chartArea.GetPlotArea().GetLeft() + position + gap / 2f;
                for (int j = 0; j < seriesList.Count; j++)
                {
                    // Series go in ascending order unless the 270–359 band or a reversed series
                    // axis flips the index. Both together cancel each other out.
                    int seriesIndex = j;
                    if (rotation >= 270 && rotation < 360)
                    {
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    }
                    if (seriesAxis.IsReversed())
                    {
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    }
                    DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                    int order = series.GetIndex();
                    ValueList points = series.GetPoints();
                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryIndex;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsBlank())
                    {
                        continue;
                    }
                    double mapped = valueAxis.TransformValue(point.GetValue());
                    float height = (float)MathHelper.Subtract(crossValue, mapped) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chartArea.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    RenderSeries(context, point, chartArea, offset, height, left, barWidth, depth, order + 1, seriesList.Count);
                    bool isNegative = MathHelper.Subtract((double)height, 0d) < 0d;
                    PointF labelPoint = GetLabelPoint(chartArea, offset, height, left, barWidth, depth, order + 1, seriesList.Count, isNegative);
                    rows.Clear();
                    rows.Add(new object[] { order, pointIndex, labelPoint, isNegative });
                    PlaceRows(context, chartArea, rows);
                }
            }
        }
    }
}
