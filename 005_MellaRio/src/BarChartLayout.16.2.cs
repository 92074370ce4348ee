/*
 * Draws the bars and series polygons of a 3D bar-type chart and collects an anchor point for each
 * data point's label. PlaceLabels positions bars by each category's numeric value on the base-unit
 * scale and draws each bar with DrawBarSeries. PlaceLabelGroup spaces categories evenly by index
 * and builds one polygon per point with GetArcPoints; on a date-aligned category axis it hands off
 * to PlaceItems. Both methods move the value axis bounds and the crossing into log10 space when
 * the axis is logarithmic, then turn each value into a signed height. Rotation sets the draw
 * order; only rotations from 0 up to but not including 360 match a branch.
 */
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Series and categories are visited in a depth order set by rotation. Each bar is drawn and
    /// its label placed right away, one point at a time.
    /// </summary>
    private static void PlaceLabels(RenderContext context, ChartModel chart, float depth, double crossValue)
    {
        DataSeries series = chart.GetSeries();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        AxisScale seriesAxis = chart.GetSeriesAxis();
        // Percent settings become ratios, so a gap width of 150 gives 1.5.
        float depthRatio = chart.GetDepthPercent() / 100f;
        float gapDepthRatio = chart.GetGapDepth() / 100f;
        float gapWidthRatio = chart.GetGapWidth() / 100f;
        ArrayList labels = new ArrayList();
        // The bounds and the crossing are converted to log10 here so that heights below are linear
        // in the axis's own space.
        double maximum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? MathUtil2.Log10(crossValue) : crossValue;
        int maxCategory = (int)categoryAxis.GetMaximum();
        int minCategory = (int)categoryAxis.GetMinimum();
        ValueRange range = categoryAxis.GetValueRange();
        // One more than the unit count, so both ends of the range get a slot; if CountUnits
        // returns 4, there are 5 slots.
        int slotCount = ScaleMath.CountUnits(range, maxCategory, minCategory, chart.GetBaseUnit()) + 1;
        float slotWidth = chart.GetPlotArea().GetWidth() / slotCount;
        // Bar and gap together fill one slot: with a slot of 100 and a ratio of 1.5, the bar is 40
        // and the gap 60, and each bar starts 30 into its slot.
        float barWidth = slotWidth / (1f + gapWidthRatio);
        float gap = barWidth * gapWidthRatio;
        // With a slot of 100, depth 100% and gap depth 150%, the bar depth is 100 * 1 / 2.5 = 40.
        float barDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
        IList seriesList = series.GetVisibleSeries();
        // The loops run over the distinct category values grouped by base unit, not over every
        // unit in the axis range.
        ArrayList categories = ListHelper.GetDistinctValues((IList)chart.GetSeries().GetCategories(), chart.GetBaseUnit());
        int categoryCount = categories.Count;

        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90)
            || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // By default the last visible series comes first. Rotation from 180 to 270 flips
                // this, and a reversed series axis flips it again. With 3 series and i = 0,
                // position 2 is used; at rotation 200 it becomes 0; reversed as well, it is back
                // to 2.
                int seriesPos = seriesList.Count - 1 - i;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                // Every visible series must be a DataSeries2, or the cast throws.
                DataSeries2 current = (DataSeries2)seriesList[seriesPos];
                int seriesIndex = current.GetIndex();
                ItemCollection points = current.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    // Each category value must print as integer text, or int.Parse throws.
                    int categoryValue = int.Parse(categories[categoryPos].ToString());
                    categoryValue = ScaleMath.AlignToUnit(range, categoryValue, chart.GetBaseUnit());
                    // The aligned value's distance from the axis minimum, in base units, chooses
                    // the slot.
                    int offset = ScaleMath.CountUnits(range, categoryValue, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
                    float slotOffset = slotWidth * offset;
                    float left = chart.GetPlotArea().GetLeft() + slotOffset + gap / 2f;
                    // A reversed category axis mirrors which point is read. The bar stays at the
                    // slot of categoryPos's value.
                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetPoint(pointIndex);
                    // A missing or empty point gets no bar and no label.
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double value = valueAxis.TransformValue(point.GetValue());
                    // Height is the signed share of the value span between the crossing and the
                    // value. With crossing 0, value 50, range 0 to 100 and plot height 200, height
                    // is -100.
                    float height = (float)(crossValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    // The series index is passed one-based, along with the visible series count.
                    DrawBarSeries(context, point, chart, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    PointF labelPosition = ComputeLabelPosition(chart, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    // The list is cleared each time, so ApplyLabelBounds gets just this point's
                    // entry: series index, point index and anchor.
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = seriesIndex;
                    label[1] = pointIndex;
                    label[2] = labelPosition;
                    labels.Add(label);
                    ApplyLabelBounds(context, chart, labels);
                }
            }
        }
        else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180)
            || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            // Categories form the outer loop here. Each bar's left edge is computed once per
            // category and shared by every series in it.
            for (int j = 0; j < categoryCount; j++)
            {
                int categoryPos = j;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    categoryPos = categoryCount - 1 - categoryPos;
                }
                int categoryValue = int.Parse(categories[categoryPos].ToString());
                categoryValue = ScaleMath.AlignToUnit(range, categoryValue, chart.GetBaseUnit());
                int offset = ScaleMath.CountUnits(range, categoryValue, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
                float slotOffset = slotWidth * offset;
                float left = chart.GetPlotArea().GetLeft() + slotOffset + gap / 2f;
                for (int i = 0; i < seriesList.Count; i++)
                {
                    // Series go in forward order. Rotation from 270 to 360 and a reversed series
                    // axis each flip the order.
                    int seriesPos = i;
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }
                    if (seriesAxis.IsReversed())
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }
                    DataSeries2 current = (DataSeries2)seriesList[seriesPos];
                    int seriesIndex = current.GetIndex();
                    ItemCollection points = current.GetPoints();
                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }
                    double value = valueAxis.TransformValue(point.GetValue());
                    float height = (float)(crossValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    DrawBarSeries(context, point, chart, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    PointF labelPosition = ComputeLabelPosition(chart, depth, height, left, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = seriesIndex;
                    label[1] = pointIndex;
                    label[2] = labelPosition;
                    labels.Add(label);
                    ApplyLabelBounds(context, chart, labels);
                }
            }
        }
    }

    /// <summary>
    /// Categories are placed by index at even spacing. The caller supplies how many there are, and
    /// each series is drawn as a batch of polygons.
    /// </summary>
    internal static void PlaceLabelGroup(RenderContext context, ChartModel chart, float depth, double crossValue, int categoryCount)
    {
        DataSeries series = chart.GetSeries();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        // On a date-aligned category axis, layout moves to PlaceItems and nothing else here runs.
        if (categoryAxis.GetAlignMode() == AlignMode.Date)
        {
            PlaceItems(context, chart, depth, crossValue);
            return;
        }

        float depthRatio = chart.GetDepthPercent() / 100f;
        float gapDepthRatio = chart.GetGapDepth() / 100f;
        ArrayList labels = new ArrayList();
        double maximum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogarithmic() ? MathUtil2.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogarithmic() ? MathUtil2.Log10(crossValue) : crossValue;
        int slotCount = 0;
        // Between-categories mode gives each category its own slot, with the point centred in it.
        // Otherwise points sit on slot edges, so 5 categories make 4 intervals. A single category
        // still gets one slot, which keeps the width finite.
        bool between = categoryAxis.IsCrossBetween() || chart.IsBetweenCategories();
        if (between)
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
        float slotWidth = chart.GetPlotArea().GetWidth() / slotCount;
        float barDepth = slotWidth * depthRatio / (1f + gapDepthRatio);
        // Empty points add null here, so list positions stay in step with categories for
        // DrawPolygonSequence.
        ArrayList polygons = new ArrayList();
        IList seriesList = series.GetVisibleSeries();

        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90)
            || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // The series order follows the same flip rules as PlaceLabels.
                int seriesPos = seriesList.Count - 1 - i;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                DataSeries2 current = (DataSeries2)seriesList[seriesPos];
                int seriesIndex = current.GetIndex();
                ItemCollection points = current.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    // With 5 categories in between mode and a width of W, category 2 sits at left
                    // + 2W/5 + W/10; on-tick, with 4 slots, it sits at left + W/2.
                    float x = slotWidth * categoryPos;
                    x = chart.GetPlotArea().GetLeft() + x;
                    if (between)
                    {
                        x += slotWidth / 2f;
                    }
                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        polygons.Add(null);
                        continue;
                    }
                    double value = valueAxis.TransformValue(point.GetValue());
                    float height = (float)(crossValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    object[] polygon = new object[2];
                    polygon[0] = point;
                    // GetArcPoints returns a PointF array, which the label anchor below reads
                    // from.
                    polygon[1] = GetArcPoints(context, chart, depth, height, x, barDepth, seriesIndex + 1, seriesList.Count);
                    polygons.Add(polygon);
                    // The label sits on polygon vertex 1 for rotation from 180 to 270, and on
                    // vertex 0 from 0 to 90.
                    int corner = 0;
                    if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                    {
                        corner = 1;
                    }
                    object[] label = new object[3];
                    label[0] = seriesIndex;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])polygon[1])[corner];
                    labels.Add(label);
                }
                // At the end of each series, its polygons are drawn before its labels are applied.
                // Both lists are then cleared, so the next series starts empty.
                DrawPolygonSequence(context, chart, polygons);
                polygons.Clear();
                ApplyLabelBounds(context, chart, labels);
                labels.Clear();
            }
        }
        else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180)
            || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            // In this rotation range series are still the outer loop, in forward order. From 270
            // to 360, both the series order and the category order are reversed.
            for (int i = 0; i < seriesList.Count; i++)
            {
                int seriesPos = i;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                DataSeries2 current = (DataSeries2)seriesList[seriesPos];
                int seriesIndex = current.GetIndex();
                ItemCollection points = current.GetPoints();
                for (int j = 0; j < categoryCount; j++)
                {
                    int categoryPos = j;
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        categoryPos = categoryCount - 1 - categoryPos;
                    }
                    float x = slotWidth * categoryPos;
                    x = chart.GetPlotArea().GetLeft() + x;
                    if (between)
                    {
                        x += slotWidth / 2f;
                    }
                    int pointIndex = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - categoryPos;
                    }
                    DataPoint3 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        polygons.Add(null);
                        continue;
                    }
                    double value = valueAxis.TransformValue(point.GetValue());
                    float height = (float)(crossValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }
                    object[] polygon = new object[2];
                    polygon[0] = point;
                    polygon[1] = GetArcPoints(context, chart, depth, height, x, barDepth, seriesIndex + 1, seriesList.Count);
                    polygons.Add(polygon);
                    // Here rotation from 90 to 180 anchors the label on vertex 1, and 270 to 360
                    // on vertex 0.
                    int corner = 0;
                    if (chart.GetRotation() >= 90 && chart.GetRotation() < 270)
                    {
                        corner = 1;
                    }
                    object[] label = new object[3];
                    label[0] = seriesIndex;
                    label[1] = pointIndex;
                    label[2] = ((PointF[])polygon[1])[corner];
                    labels.Add(label);
                }
                // Same batch as above: polygons are drawn, then labels applied, and both lists are
                // cleared before the next series.
                DrawPolygonSequence(context, chart, polygons);
                polygons.Clear();
                ApplyLabelBounds(context, chart, labels);
                labels.Clear();
            }
        }
    }
}
