/*
 * Lays out the points of a 3D chart and places their labels. LayoutNodes walks every series and
 * category, turns each non-empty point's value into a pixel height measured from the base value,
 * and passes the positions to drawing and label-arrangement helpers; date category axes go to
 * BuildTreeLayout instead. Both methods choose the nesting and direction of their loops from the
 * chart's rotation quadrant and from the reversal flags of the series and category axes.
 * BuildTreeLayout draws each point with RenderBranch and arranges its label at once, while
 * LayoutNodes collects a series' points into a path for RenderPathSequence and arranges that
 * series' labels together. Rotations outside 0 to 360 match neither branch, so nothing is laid
 * out.
 */
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Used for date category axes. Each category goes into the slot of its date, counted from the
    /// axis minimum, rather than into its list position, and every non-empty point is drawn and
    /// labelled on its own.
    /// </summary>
    private static void BuildTreeLayout(RenderContext context, ChartModel chart, float zOffset, double baseValue)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        ValueAxis seriesAxis = chart.GetSeriesAxis();
        // Percent settings become fractions here. For example, a depth percent of 100 and a gap
        // depth of 150 give 1 and 1.5, so a 100-pixel slot yields a depth of 100 * 1 / 2.5 = 40.
        float depthPercent = chart.GetDepthPercent() / 100f;
        float gapDepth = chart.GetGapDepth() / 100f;
        float gapWidth = chart.GetGapWidth() / 100f;
        ArrayList items = new ArrayList();
        // On a logarithmic axis the limits and the base value are taken as log10, so the height
        // ratio below is measured between log10 limits.
        double axisMax = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMaxValue()) : valueAxis.GetMaxValue();
        double axisMin = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMinValue()) : valueAxis.GetMinValue();
        baseValue = valueAxis.IsLogarithmic() ? MathUtil.Log10(baseValue) : baseValue;
        int maxDate = (int)categoryAxis.GetMaxValue();
        int minDate = (int)categoryAxis.GetMinValue();
        AxisScale scale = categoryAxis.GetScale();
        // The slot count is the period difference between the last and first date plus one, so
        // both end periods get a slot. A difference of 11 gives 12 slots.
        int slots = DashPainter.CalculateDateDifference(scale, maxDate, minDate, chart.UseDateAxis()) + 1;
        float slotWidth = chart.GetPlotArea().GetWidth() / slots;
        // Each slot is split into a bar and a gap in the ratio 1 : gapWidth. With a 100-pixel slot
        // and a gap width of 150, barWidth is 40 and gap is 60; half the gap (30) is later added
        // to left, so the bar sits centred in its slot.
        float barWidth = slotWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        float depth = slotWidth * depthPercent / (1f + gapDepth);
        IList orderedSeries = seriesCollection.GetOrderedSeries();
        // categoryCount comes from these flattened categories, and each of them is later parsed as
        // an integer date.
        ArrayList categories = LayoutEngine2.FlattenItems((IList)chart.GetSeries().GetCategories(), chart.UseDateAxis());
        int categoryCount = categories.Count;
        var rotation = chart.GetRotation();

        // Rotations in [0,90) or [180,270) put series in the outer loop and categories in the
        // inner one; the other two quadrants swap the nesting. From 180 upward, the visiting order
        // of both loops is reversed.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesStep = 0; seriesStep < orderedSeries.Count; seriesStep++)
            {
                // Below 180, series are visited from the last ordered one to the first. A rotation
                // of 180 or more undoes that flip, and a reversed series axis flips the result
                // again, so two flips cancel. With 3 series, step 0 gives position 2, or 0 after
                // one more flip.
                int seriesPos = orderedSeries.Count - 1 - seriesStep;
                if (rotation >= 180)
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)orderedSeries[seriesPos];
                int seriesIndex = series.GetIndex();
                NodeList points = series.GetPoints();

                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryPos = categoryStep;
                    if (rotation >= 180)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    // The parsed date passes through GetPeriodStart with the axis scale. Its
                    // period difference from the axis minimum then gives the slot offset, where 0
                    // is the leftmost slot.
                    int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryPos : categoryPos].ToString());
                    date = DashPainter.GetPeriodStart(scale, date, chart.UseDateAxis());
                    int offset = DashPainter.CalculateDateDifference(scale, date, (int)categoryAxis.GetMinValue(), chart.UseDateAxis());
                    if (categoryAxis.IsReversed())
                    {
                        offset = slots - 1 - offset;
                    }
                    float left = chart.GetPlotArea().GetLeft() + slotWidth * offset + gap / 2f;

                    // A reversed category axis reads the point from the mirrored index, and the
                    // screen slot above from that point's date, mirrored.
                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    // The height is the base-to-value distance as a share of the axis range,
                    // scaled to the plot height. With base 0, value 50, an axis from 0 to 100 and
                    // a 200-pixel plot, height is -100, so values above the base come out
                    // negative.
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        // A reversed value axis flips the sign, so the same value extends the
                        // other way from the base.
                        height = -height;
                    }

                    // RenderBranch and GetArcPoint receive the same geometry, plus a one-based
                    // series index and the series count. The PointF from GetArcPoint becomes the
                    // label position.
                    RenderBranch(context, point, chart, zOffset, height, left, barWidth, depth, seriesIndex + 1, orderedSeries.Count);
                    PointF anchor = GetArcPoint(chart, zOffset, height, left, barWidth, depth, seriesIndex + 1, orderedSeries.Count);
                    // items is emptied and refilled with one entry, so ArrangeItems runs once per
                    // point with series index, data point index and anchor. The point index is the
                    // data index, not the on-screen position.
                    items.Clear();
                    items.Add(new object[] { seriesIndex, pointIndex, anchor });
                    ArrangeItems(context, chart, items);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Here categories form the outer loop, reversed from 270 upward. The slot's left edge
            // is computed once per category and shared by every series drawn in it.
            for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
            {
                int categoryPos = categoryStep;
                if (rotation >= 270)
                {
                    categoryPos = categoryCount - 1 - categoryPos;
                }
                int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryPos : categoryPos].ToString());
                date = DashPainter.GetPeriodStart(scale, date, chart.UseDateAxis());
                int offset = DashPainter.CalculateDateDifference(scale, date, (int)categoryAxis.GetMinValue(), chart.UseDateAxis());
                if (categoryAxis.IsReversed())
                {
                    offset = slots - 1 - offset;
                }
                float left = chart.GetPlotArea().GetLeft() + slotWidth * offset + gap / 2f;

                for (int seriesStep = 0; seriesStep < orderedSeries.Count; seriesStep++)
                {
                    // In these quadrants series run from first to last below 270 and from last to
                    // first from 270 on, and a reversed series axis flips that order again.
                    int seriesPos = seriesStep;
                    if (rotation >= 270)
                    {
                        seriesPos = orderedSeries.Count - 1 - seriesPos;
                    }
                    if (seriesAxis.IsReversed())
                    {
                        seriesPos = orderedSeries.Count - 1 - seriesPos;
                    }
                    DataSeries series = (DataSeries)orderedSeries[seriesPos];
                    int seriesIndex = series.GetIndex();
                    NodeList points = series.GetPoints();

                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    RenderBranch(context, point, chart, zOffset, height, left, barWidth, depth, seriesIndex + 1, orderedSeries.Count);
                    PointF anchor = GetArcPoint(chart, zOffset, height, left, barWidth, depth, seriesIndex + 1, orderedSeries.Count);
                    items.Clear();
                    items.Add(new object[] { seriesIndex, pointIndex, anchor });
                    ArrangeItems(context, chart, items);
                }
            }
        }
    }

    /// <summary>
    /// For a Date category axis the work goes to BuildTreeLayout, which ignores categoryCount and
    /// counts categories from the chart data. Otherwise points are spaced evenly by their index.
    /// </summary>
    internal static void LayoutNodes(RenderContext context, ChartModel chart, float zOffset, double baseValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            BuildTreeLayout(context, chart, zOffset, baseValue);
            return;
        }

        float depthPercent = chart.GetDepthPercent() / 100f;
        float gapDepth = chart.GetGapDepth() / 100f;
        ArrayList items = new ArrayList();
        double axisMax = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMaxValue()) : valueAxis.GetMaxValue();
        double axisMin = valueAxis.IsLogarithmic() ? MathUtil.Log10(valueAxis.GetMinValue()) : valueAxis.GetMinValue();
        if (valueAxis.IsLogarithmic())
        {
            baseValue = MathUtil.Log10(baseValue);
        }

        // When crossing between categories, or when the category axis is empty, there is one
        // division per category and points sit mid-slot. Otherwise points sit on the division
        // lines. With 5 categories across 400 pixels this gives points at 40, 120 … 360 in the
        // first case and at 0, 100 … 400 in the second.
        bool crossBetween = categoryAxis.IsEmpty() || chart.IsCrossBetween();
        int divisions;
        if (crossBetween)
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            // A single category would give zero divisions and a division by zero in slotWidth, so
            // it is raised to one.
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        float slotWidth = chart.GetPlotArea().GetWidth() / divisions;
        float depth = slotWidth * depthPercent / (1f + gapDepth);
        ArrayList paths = new ArrayList();
        IList orderedSeries = seriesCollection.GetOrderedSeries();
        var rotation = chart.GetRotation();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesStep = 0; seriesStep < orderedSeries.Count; seriesStep++)
            {
                int seriesPos = orderedSeries.Count - 1 - seriesStep;
                if (rotation >= 180)
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)orderedSeries[seriesPos];
                int seriesIndex = series.GetIndex();
                NodeList points = series.GetPoints();

                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryPos = categoryStep;
                    if (rotation >= 180)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    float left = chart.GetPlotArea().GetLeft() + slotWidth * categoryPos;
                    if (crossBetween)
                    {
                        // The half-slot shift centres the point in its slot; it is applied only in
                        // the crossBetween layout.
                        left += slotWidth / 2f;
                    }

                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        // A null entry keeps paths aligned with the categories, so
                        // RenderPathSequence receives a placeholder where an empty or missing
                        // point sits, and no label item is added for it.
                        paths.Add(null);
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    // ComputeEndpoints receives the point's geometry with a one-based series
                    // index. Its whole array is stored with the point for drawing, and one element
                    // becomes the label anchor.
                    PointF[] endpoints = ComputeEndpoints(context, chart, zOffset, height, left, depth, seriesIndex + 1, orderedSeries.Count);
                    paths.Add(new object[] { point, endpoints });
                    int endpointIndex = 0;
                    // Rotations from 180 to 270 anchor the label on element 1 of the endpoints,
                    // and 0 to 90 on element 0.
                    if (rotation >= 180)
                    {
                        endpointIndex = 1;
                    }
                    items.Add(new object[] { seriesIndex, pointIndex, endpoints[endpointIndex] });
                }

                // Once a series is complete its path is drawn and its labels are arranged
                // together. Both lists are then cleared, so the next series starts empty.
                RenderPathSequence(context, chart, paths);
                paths.Clear();
                ArrangeItems(context, chart, items);
                items.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            for (int seriesStep = 0; seriesStep < orderedSeries.Count; seriesStep++)
            {
                // Unlike the first branch, series here start from the first ordered one. From 270
                // the order reverses, and a reversed series axis flips it once more.
                int seriesPos = seriesStep;
                if (rotation >= 270)
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    seriesPos = orderedSeries.Count - 1 - seriesPos;
                }
                DataSeries series = (DataSeries)orderedSeries[seriesPos];
                int seriesIndex = series.GetIndex();
                NodeList points = series.GetPoints();

                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryPos = categoryStep;
                    if (rotation >= 270)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    float left = chart.GetPlotArea().GetLeft() + slotWidth * categoryPos;
                    if (crossBetween)
                    {
                        left += slotWidth / 2f;
                    }

                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetItem(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        paths.Add(null);
                        continue;
                    }

                    double value = valueAxis.ToAxisValue(point.GetValue());
                    float height = (float)(baseValue - value) / (float)(axisMax - axisMin) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    PointF[] endpoints = ComputeEndpoints(context, chart, zOffset, height, left, depth, seriesIndex + 1, orderedSeries.Count);
                    paths.Add(new object[] { point, endpoints });
                    int endpointIndex = 0;
                    // In this branch, rotations from 90 to 180 anchor the label on element 1 of
                    // the endpoints, and 270 to 360 on element 0.
                    if (rotation < 270)
                    {
                        endpointIndex = 1;
                    }
                    items.Add(new object[] { seriesIndex, pointIndex, endpoints[endpointIndex] });
                }

                RenderPathSequence(context, chart, paths);
                paths.Clear();
                ArrangeItems(context, chart, items);
                items.Clear();
            }
        }
    }
}
