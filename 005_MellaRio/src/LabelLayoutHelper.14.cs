/*
 * Lays out bar- or column-style data points per category and series, draws each one through
 * RenderElement, and passes a label anchor for each drawn point to ArrangeItems as an object[] of
 * series index, point index and PointF. PlaceRingLabels puts visible series side by side within a
 * category. PlaceStackedLabels gives every series the same bar position and stacks them using
 * ranges from MathUtil.TryGetStackRange. Each hands off to a private date-axis twin when the
 * category axis is a Date axis; the twin places categories by their date distance from the axis
 * minimum rather than by index. A rotation above 180 reverses the order in which categories and
 * series are walked.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    /// <summary>
    /// Places side-by-side bars. With zero categories the loop never runs, and ArrangeItems still
    /// receives an empty list.
    /// </summary>
    internal static void PlaceRingLabels(RenderContext context, ChartModel chart, float baseline, double crossValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        int seriesCount = seriesCollection.Count;
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        // Date axes can leave gaps between categories, so their layout is handled separately and
        // this method stops here.
        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            PlaceReversedLabels(context, chart, baseline, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // Example: a category area of 400 with 8 categories gives each category a 50-unit band.
        float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / categoryCount;
        float barWidth = chart.GetPlotArea().GetCategoryWidth(false, categoryCount, seriesCount);
        float depth = chart.GetPlotArea().GetDepth();
        // GetGapWidth is a percentage of the bar width: a bar width of 20 with a gap width of 150
        // gives 30. Half of it is added before the first bar in each band.
        float gap = barWidth * chart.GetGapWidth() / 100f;
        // Declared outside the category loop, so the value RenderElement writes back by ref
        // carries over to every later element. The date twin resets it for each category instead.
        double scale = 1d;

        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            // When rotation is above 180, categories are visited from last to first, so the walk
            // order is reversed.
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }

            IList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int i = 0; i < visibleSeries.Count; i++)
            {
                int seriesSlot = i;
                // The series order flips with rotation as well. seriesSlot picks both the series
                // and its horizontal offset, so the slot is the same either way and only the visit
                // order changes.
                if (chart.GetRotation() > 180)
                {
                    seriesSlot = visibleSeries.Count - 1 - i;
                }

                DataSeries series = (DataSeries)visibleSeries[seriesSlot];
                int seriesIndex = series.GetIndex();
                float offset = seriesSlot * barWidth;
                float left = categoryWidth * slot + gap / 2f + offset;
                left = chart.GetPlotArea().GetCategoryStart() + left;
                NodeList points = series.GetPoints();
                // pointIndex reads the data from the opposite end on a reversed category axis,
                // while slot still decides where the bar is drawn.
                int pointIndex = slot;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - slot;
                }

                DataPoint3 point = points.GetPoint(pointIndex);
                // Missing, empty and hidden points get no bar and no label; their slot stays
                // blank.
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = valueAxis.ConvertValue(point.GetValue());
                // Converts the distance from the crossing value into plot units. Example:
                // crossValue 0, value 25, axis 0 to 100 and a value length of 200 give (0 − 25) /
                // 100 × 200 = −50. Values above the crossing value come out negative.
                float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                if (valueAxis.IsReversed())
                {
                    // On a reversed value axis the bar extends the opposite way, so the sign
                    // flips.
                    height = -height;
                }

                // NaN is passed in the slot that the stacked path fills with the stack base.
                // Clustered bars have no stack base.
                RenderElement(context, point, chart, left, barWidth, depth, baseline, height, double.NaN, ref scale);
                // FindOffset gets the same left, width, baseline and height as the drawn bar, so
                // the label anchor follows the bar.
                PointF anchor = FindOffset(chart, left, barWidth, baseline, height);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
        }

        // Runs once, after every bar in every category is drawn, so label placement sees all
        // anchors together.
        ArrangeItems(context, chart, labels);
    }

    /// <summary>
    /// Date-axis form of PlaceRingLabels. Categories are placed by their distance in base units
    /// from the axis minimum, so gaps in the dates stay visible as empty slots.
    /// </summary>
    private static void PlaceReversedLabels(RenderContext context, ChartModel chart, float baseline, double crossValue)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        int seriesCount = seriesCollection.Count;
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        // The slot count covers the whole axis range, including both ends. Example: a maximum 5
        // base units after the minimum gives 6 slots.
        int slotCount = DashPainter.CalculateDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / slotCount;
        float barWidth = chart.GetPlotArea().GetCategoryWidth(false, slotCount, seriesCount);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;
        // The categories are flattened into one list, and its length replaces the categoryCount
        // the public method received.
        ArrayList categories = LayoutEngine2.FlattenItems((IList)chart.GetSeries().GetCategories(), chart.IsDate1904());
        int categoryCount = categories.Count;

        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }

            // Each category must convert to text that int.Parse reads as an integer date serial;
            // otherwise FormatException is thrown. On a reversed axis the category is read from
            // the opposite end.
            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - slot : slot].ToString());
            // The date is moved to the start of its base-unit period before the distance is
            // measured. Dates inside the same period therefore share a slot.
            date = DashPainter.GetPeriodStart(baseUnit, date, chart.IsDate1904());
            int position = DashPainter.CalculateDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                // On a reversed axis the position is mirrored: in a 6-slot axis, position 1
                // becomes 6 − 1 − 1 = 4.
                position = slotCount - 1 - position;
            }
            float start = (float)(categoryWidth * position);
            start += chart.GetPlotArea().GetCategoryStart() + gap / 2f;
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            // Reset for each category, unlike in PlaceRingLabels.
            double scale = 1d;

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                int seriesSlot = i;
                if (chart.GetRotation() > 180)
                {
                    seriesSlot = visibleSeries.Count - 1 - i;
                }

                DataSeries series = (DataSeries)visibleSeries[seriesSlot];
                int seriesIndex = series.GetIndex();
                float offset = seriesSlot * barWidth;
                // The gap has already been added to start, so only the series offset is added
                // here.
                float left = start + offset;
                NodeList points = series.GetPoints();
                int pointIndex = slot;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - slot;
                }

                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = valueAxis.ConvertValue(point.GetValue());
                float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                if (valueAxis.IsReversed())
                {
                    height = -height;
                }

                RenderElement(context, point, chart, left, barWidth, depth, baseline, height, double.NaN, ref scale);
                PointF anchor = FindOffset(chart, left, barWidth, baseline, height);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
        }

        ArrangeItems(context, chart, labels);
    }

    /// <summary>
    /// Draws stacked bars one category at a time. Unlike the clustered layout, it calls
    /// ArrangeItems after each category and then empties the label list.
    /// </summary>
    internal static void PlaceStackedLabels(RenderContext context, ChartModel chart, double crossValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        float baseline = 0f;
        // The baseline is placed where zero falls along the value axis. Example: axis −20 to 80
        // with length 200 gives |−20 / 100| × 200 = 40, so the baseline is GetValueStart − 40.
        if (!chart.GetValueAxis().IsReversed())
        {
            baseline = chart.GetPlotArea().GetValueStart() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueLength();
        }
        else
        {
            // A reversed axis measures from the maximum instead. With the same axis this gives |80
            // / 100| × 200 = 160.
            baseline = chart.GetPlotArea().GetValueStart() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueLength();
        }

        if (categoryAxis.GetAxisType() == Orientation3.Date)
        {
            PlaceBarLabels(context, chart, baseline, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / categoryCount;
        // Passing 1 as the series count gives one bar width for the whole category, which every
        // series in the stack shares.
        float barWidth = chart.GetPlotArea().GetCategoryWidth(false, categoryCount, 1);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }

            // Every series in the category uses this left edge, since stacked pieces are not
            // offset from one another.
            float left = chart.GetPlotArea().GetCategoryStart() + categoryWidth * slot + gap / 2f;
            ArrayList elements = new ArrayList();
            IList visibleSeries = seriesCollection.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                // Series are walked in their visible order with no rotation flip, because
                // TryGetStackRange receives this position to work out the stack.
                DataSeries series = (DataSeries)visibleSeries[i];
                int seriesIndex = series.GetIndex();
                NodeList points = series.GetPoints();
                int pointIndex = slot;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetPoint(pointIndex);
                int seriesPosition = i;
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = point.GetValue();
                double stackBase;
                // May change value through ref and sets stackBase. If it returns false, the point
                // is skipped entirely, with neither a bar nor a label.
                bool hasRange = MathUtil.TryGetStackRange(ref value, out stackBase, visibleSeries, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
                if (!hasRange)
                {
                    continue;
                }

                float height = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float baseHeight = (float)stackBase / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float top;
                if (!valueAxis.IsReversed())
                {
                    // Example: baseline 300, axis range 100, length 200, stackBase 30 → baseHeight
                    // 60, value 10 → height 20. That gives top = 300 − (60 − 20) = 260, and height
                    // becomes −20.
                    top = baseline - (baseHeight - height);
                    height = -height;
                }
                else
                {
                    top = baseline + (baseHeight - height);
                }

                // Drawing is delayed. The element stores everything RenderElement needs: point,
                // left, top, height and stack base.
                object[] element = new object[5];
                element[0] = point;
                element[1] = left;
                element[2] = top;
                element[3] = height;
                element[4] = stackBase;
                // InsertSorted places the element in the list by value, so the later drawing loop
                // follows that order and not the series order.
                InsertSorted(value, element, elements, valueAxis);
                // The label anchor is computed now from the same geometry, even though the bar is
                // drawn only after the loop.
                PointF anchor = ComputeOffset(chart, left, barWidth, depth, top, height);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }

            double scale = 1d;
            // Draws the category's pieces in their sorted order, sharing one scale that is reset
            // for each category.
            for (int j = 0; j < elements.Count; j++)
            {
                object[] element = (object[])elements[j];
                DataPoint3 elementPoint = (DataPoint3)element[0];
                RenderElement(context, elementPoint, chart, (float)element[1], barWidth, depth, (float)element[2], (float)element[3], (double)element[4], ref scale);
            }

            elements.Clear();
            // Labels are arranged category by category. Clearing the list afterwards stops anchors
            // from being passed again for the next category.
            ArrangeItems(context, chart, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Date-axis form of PlaceStackedLabels. It receives the baseline already worked out by its
    /// caller and places each stack by the date distance of its category.
    /// </summary>
    private static void PlaceBarLabels(RenderContext context, ChartModel chart, float baseline, double crossValue)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale baseUnit = categoryAxis.GetBaseUnit();
        // The count covers the full axis range at one slot per base unit, including both ends.
        int slotCount = DashPainter.CalculateDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        float categoryWidth = chart.GetPlotArea().GetCategoryWidth() / slotCount;
        // One shared bar width per slot, as in the non-date stacked layout.
        float barWidth = chart.GetPlotArea().GetCategoryWidth(false, slotCount, 1);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;
        ArrayList categories = LayoutEngine2.FlattenItems((IList)chart.GetSeries().GetCategories(), chart.IsDate1904());
        int categoryCount = categories.Count;

        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }

            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - slot : slot].ToString());
            date = DashPainter.GetPeriodStart(baseUnit, date, chart.IsDate1904());
            // Measured from the axis minimum in base units, after moving the date to the start of
            // its period. This gives the slot index along the axis.
            int position = DashPainter.CalculateDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                position = slotCount - 1 - position;
            }
            float offset = (float)(categoryWidth * position);
            // Example: a category width of 50, position 3 and a gap of 30 give GetCategoryStart +
            // 15 + 150.
            float left = chart.GetPlotArea().GetCategoryStart() + gap / 2f + offset;
            ArrayList elements = new ArrayList();
            IList visibleSeries = seriesCollection.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                DataSeries series = (DataSeries)visibleSeries[i];
                int seriesIndex = series.GetIndex();
                NodeList points = series.GetPoints();
                int pointIndex = slot;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetPoint(pointIndex);
                int seriesPosition = i;
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = point.GetValue();
                double stackBase;
                // Same stacking rule as the non-date form: a false result drops the point.
                bool hasRange = MathUtil.TryGetStackRange(ref value, out stackBase, visibleSeries, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
                if (!hasRange)
                {
                    continue;
                }

                float height = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float baseHeight = (float)stackBase / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float top;
                if (!valueAxis.IsReversed())
                {
                    // The stack piece's top is measured from the shared baseline. The height is
                    // negated so the piece grows upward on a normal axis.
                    top = baseline - (baseHeight - height);
                    height = -height;
                }
                else
                {
                    top = baseline + (baseHeight - height);
                }

                object[] element = new object[5];
                element[0] = point;
                element[1] = left;
                element[2] = top;
                element[3] = height;
                element[4] = stackBase;
                // Ordered by the value TryGetStackRange returned, which sets the drawing order
                // below.
                InsertSorted(value, element, elements, valueAxis);
                PointF anchor = ComputeOffset(chart, left, barWidth, depth, top, height);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }

            double scale = 1d;
            // Draws the slot's stack after all of its pieces have been measured.
            for (int j = 0; j < elements.Count; j++)
            {
                object[] element = (object[])elements[j];
                DataPoint3 elementPoint = (DataPoint3)element[0];
                RenderElement(context, elementPoint, chart, (float)element[1], barWidth, depth, (float)element[2], (float)element[3], (double)element[4], ref scale);
            }

            elements.Clear();
            // Arranges this date slot's labels before the next category is laid out.
            ArrangeItems(context, chart, labels);
            labels.Clear();
        }
    }
}
