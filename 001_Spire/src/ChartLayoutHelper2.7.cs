/*
 * Lays out and draws horizontal bar charts, with one entry point each for clustered, stacked and
 * percent-stacked bars. For each category and series it works out a bar's vertical position from
 * the category band and a horizontal start and length from the value axis range and plot width,
 * renders the bar with RenderSlice and records {seriesIndex, pointIndex, anchor} in an entries
 * list. DrawEntries is called once at the end with that list, so label drawing happens only after
 * all bars have been rendered. When the category axis label position is Date, each entry point
 * hands off to a variant that places categories in base-unit slots between the axis minimum and
 * maximum instead of evenly by index. The stacked variants first gather a category's segments
 * through InsertEntry and render them only after that category's series loop, in the order
 * InsertEntry leaves them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Clustered bars: each category gets a band of height intervalHeight measured up from the plot
    /// bottom, and series bars sit side by side inside it. Example: bottom 400, intervalHeight 100,
    /// groupGap 20, seriesWidth 30; category 1, list position 2 gives 100 + 10 + 60 = 170, so
    /// position = 230.
    /// </summary>
    internal static void LayoutLabels(RenderContext3 context, ChartModel chart, float baseline, double origin, int categoryCount)
    {
        ChartBuilder builder = chart.GetBuilder();
        int seriesCount = builder.Count;
        AxisScale2 valueAxis = chart.GetValueAxis();
        AxisScale2 categoryAxis = chart.GetCategoryAxis();
        if (categoryAxis.GetLabelPosition() == LabelPosition.Date)
        {
            LayoutWrappedLabels(context, chart, baseline, origin);
            return;
        }

        ArrayList entries = new ArrayList();
        float intervalHeight = chart.GetPlotLayout().GetHeight() / categoryCount;
        // Bar width is asked for with the full series count, because every series needs its own
        // slot in the band.
        float seriesWidth = chart.GetPlotLayout().GetBarWidth(true, categoryCount, seriesCount);
        float seriesGap = chart.GetPlotLayout().GetBarGap();
        // The gap width is a percentage of the bar width, e.g. 150 with seriesWidth 20 gives 30;
        // half of it is left before the first bar of the band.
        float groupGap = seriesWidth * chart.GetGapWidth() / 100f;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList seriesList = builder.GetSeriesList();
            // On a reversed category axis the order of series inside each band is flipped as well
            // as the point order.
            if (categoryAxis.IsReversed())
                seriesList.Reverse();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[i];
                int seriesIndex = series.GetIndex();
                // The offset uses the loop position i, not series.GetIndex(), so a bar's slot
                // follows the order of the list as iterated.
                float offset = i * seriesWidth;
                float position = intervalHeight * categoryIndex + groupGap / 2f + offset;
                position = chart.GetPlotLayout().GetBottom() - position;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                // A reversed axis maps categories onto points from the end, e.g. with
                // categoryCount 5, category 0 reads point 4.
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                // Null or empty points get no bar and no anchor entry, but their slot stays blank
                // because offsets depend only on i.
                if (point == null || point.IsEmpty())
                    continue;

                //Length of the bar along the value axis
                double scaledValue = valueAxis.ToScaleValue(point.GetValue());
                // Length is the scaled value's distance from origin as a fraction of the value
                // range, times plot width. Example: origin 0, range 0 to 50, width 500, value 20
                // gives 200. Values below origin give negative lengths.
                float length = (float)(scaledValue - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                if (valueAxis.IsReversed())
                    length = -length;

                // NaN is passed as the stacked value because clustered bars have no running total.
                RenderSlice(context, point, chart, position, seriesWidth, seriesGap, baseline, length, double.NaN);
                // The anchor is computed from the same geometry as the bar, so labels line up with
                // what was drawn.
                PointF anchor = ComputeAnchorPoint(chart, position, seriesWidth, seriesGap, baseline, length);
                entries.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }
        DrawEntries(context, chart, entries);
    }

    /// <summary>
    /// Date-axis form of the clustered layout. The number of slots is CountUnits between axis
    /// maximum and minimum plus one, so both ends get a slot; a span of 6 units gives 7 slots.
    /// </summary>
    private static void LayoutWrappedLabels(RenderContext3 context, ChartModel chart, float baseline, double origin)
    {
        ChartBuilder builder = chart.GetBuilder();
        ChartLayout4 layout = chart.GetPlotLayout();
        int seriesCount = builder.Count;
        AxisScale2 valueAxis = chart.GetValueAxis();
        AxisScale2 categoryAxis = chart.GetCategoryAxis();
        ArrayList entries = new ArrayList();
        int axisMax = (int)categoryAxis.GetMaximum();
        int axisMin = (int)categoryAxis.GetMinimum();
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int unitCount = ChartLabelLayout.CountUnits(baseUnit, axisMax, axisMin, chart.UsesCategoryLevels()) + 1;
        float intervalHeight = layout.GetHeight() / unitCount;
        float seriesWidth = chart.GetPlotLayout().GetBarWidth(true, unitCount, seriesCount);
        float seriesGap = chart.GetPlotLayout().GetBarGap();
        float groupGap = seriesWidth * chart.GetGapWidth() / 100f;
        // Categories are collected from the builder's category levels; each is read back below as
        // an integer for unit alignment.
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetCategoryLevels(), chart.UsesCategoryLevels());
        int categoryCount = categories.Count;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            // int.Parse throws FormatException if a category's text is not an integer.
            int unitValue = int.Parse(categories[categoryIndex].ToString());
            unitValue = ChartLabelLayout.AlignToUnit(baseUnit, unitValue, chart.UsesCategoryLevels());
            // The slot index is counted in base units from the axis minimum after snapping the
            // value to its unit, so several categories can share one slot.
            int unitIndex = ChartLabelLayout.CountUnits(baseUnit, unitValue, (int)categoryAxis.GetMinimum(), chart.UsesCategoryLevels());
            float offset = (float)(intervalHeight * unitIndex);
            float position = offset + groupGap / 2f;
            // Adding one seriesWidth here is undone by the subtraction before the first bar, so
            // series i ends up at bottom minus offset minus groupGap/2 minus i times seriesWidth.
            position = chart.GetPlotLayout().GetBottom() - position + seriesWidth;
            // This path reverses only the point index on a reversed axis; series order is used as
            // returned.
            IList seriesList = builder.GetSeriesList();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[i];
                int seriesIndex = series.GetIndex();
                float step = seriesWidth;
                // The step is taken before the empty-point check, so a skipped point still
                // consumes its slot.
                position -= step;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                    continue;

                //Length of the bar along the value axis
                double scaledValue = valueAxis.ToScaleValue(point.GetValue());
                float length = (float)(scaledValue - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                if (valueAxis.IsReversed())
                    length = -length;

                RenderSlice(context, point, chart, position, seriesWidth, seriesGap, baseline, length, double.NaN);
                PointF anchor = ComputeAnchorPoint(chart, position, seriesWidth, seriesGap, baseline, length);
                entries.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }
        DrawEntries(context, chart, entries);
    }

    /// <summary>
    /// Stacked bars: all series of a category share one bar slot, hence a bar width requested for a
    /// single series. The zero position is the plot left plus the fraction of the range lying below
    /// zero. Example: min -20, max 80, width 500, left 50 gives 50 + 0.2 * 500 = 150; on a reversed
    /// axis the maximum is used instead, giving 50 + 0.8 * 500 = 450.
    /// </summary>
    internal static void LayoutStackedRows(RenderContext3 context, ChartModel chart, double origin, int categoryCount)
    {
        ChartBuilder builder = chart.GetBuilder();
        AxisScale2 valueAxis = chart.GetValueAxis();
        AxisScale2 categoryAxis = chart.GetCategoryAxis();
        float zeroPosition = 0f;
        //Position of the value axis origin
        if (chart.GetValueAxis().IsReversed())
            zeroPosition = chart.GetPlotLayout().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotLayout().GetWidth();
        else
            zeroPosition = chart.GetPlotLayout().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotLayout().GetWidth();

        if (categoryAxis.GetLabelPosition() == LabelPosition.Date)
        {
            LayoutGroupedItems(context, chart, zeroPosition, origin);
            return;
        }

        ArrayList entries = new ArrayList();
        float intervalHeight = chart.GetPlotLayout().GetHeight() / categoryCount;
        // One slot per category because segments are laid end to end, not side by side.
        float seriesWidth = chart.GetPlotLayout().GetBarWidth(true, categoryCount, 1);
        float seriesGap = chart.GetPlotLayout().GetBarGap();
        float groupGap = seriesWidth * chart.GetGapWidth() / 100f;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList slices = new ArrayList();
            IList seriesList = builder.GetSeriesList();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[i];
                int seriesIndex = series.GetIndex();
                // Every series in the category gets the same vertical position.
                float position = intervalHeight * categoryIndex + groupGap / 2f;
                position = chart.GetPlotLayout().GetBottom() - position;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                int seriesPosition = i;
                if (point == null || point.IsEmpty())
                    continue;

                double value = point.GetValue();
                double stackedValue;
                // TryGetStackedRange may adjust value through ref and supplies stackedValue, the
                // running total at the segment's far end; on false the point gets neither a
                // segment nor an anchor.
                if (!MathHelper3.TryGetStackedRange(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                    continue;

                // Both lengths use the value range as the scale, so the segment starts at
                // stackedLength minus its own length from zero. Example: value 10, stacked 30,
                // range 100, width 500 gives length 50, stackedLength 150, start zero + 100.
                float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float stackedLength = (float)stackedValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float start;
                if (valueAxis.IsReversed())
                {
                    // On a reversed axis the start is mirrored to the left of zero and the length
                    // negated, so the segment runs leftward.
                    start = zeroPosition - (stackedLength - length);
                    length = -length;
                }
                else
                {
                    start = zeroPosition + (stackedLength - length);
                }

                // Slice layout is point, position, start, length, stackedValue; the render loop
                // below unboxes by index to DataPoint, float, float, float and double, so slot
                // order and value types must match or the casts throw InvalidCastException.
                object[] slice = new object[5];
                slice[0] = point;
                slice[1] = position;
                slice[2] = start;
                slice[3] = length;
                slice[4] = stackedValue;
                // InsertEntry decides where the slice goes in slices from its value and the value
                // axis, which fixes the drawing order of the category's segments.
                InsertEntry(value, slice, slices, valueAxis);
                PointF anchor = ComputeSegmentPoint(chart, position, seriesWidth, seriesGap, start, length);
                entries.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // Segments are drawn only after the whole category is processed, each with its stacked
            // total instead of NaN.
            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                RenderSlice(context, slicePoint, chart, (float)slice[1], seriesWidth, seriesGap, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        DrawEntries(context, chart, entries);
    }

    /// <summary>
    /// Date-axis form of the stacked layout: categories map to base-unit slots as in
    /// LayoutWrappedLabels, and segments are computed as in LayoutStackedRows against the supplied
    /// zero position.
    /// </summary>
    private static void LayoutGroupedItems(RenderContext3 context, ChartModel chart, float zeroPosition, double origin)
    {
        ChartBuilder builder = chart.GetBuilder();
        AxisScale2 valueAxis = chart.GetValueAxis();
        AxisScale2 categoryAxis = chart.GetCategoryAxis();
        ArrayList entries = new ArrayList();
        int axisMax = (int)categoryAxis.GetMaximum();
        int axisMin = (int)categoryAxis.GetMinimum();
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        int unitCount = ChartLabelLayout.CountUnits(baseUnit, axisMax, axisMin, chart.UsesCategoryLevels()) + 1;
        float intervalHeight = chart.GetPlotLayout().GetHeight() / unitCount;
        float seriesWidth = chart.GetPlotLayout().GetBarWidth(true, unitCount, 1);
        float seriesGap = chart.GetPlotLayout().GetBarGap();
        float groupGap = seriesWidth * chart.GetGapWidth() / 100f;
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetCategoryLevels(), chart.UsesCategoryLevels());
        int categoryCount = categories.Count;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList slices = new ArrayList();
            int unitValue = int.Parse(categories[categoryIndex].ToString());
            unitValue = ChartLabelLayout.AlignToUnit(baseUnit, unitValue, chart.UsesCategoryLevels());
            int unitIndex = ChartLabelLayout.CountUnits(baseUnit, unitValue, (int)categoryAxis.GetMinimum(), chart.UsesCategoryLevels());
            float offset = (float)(intervalHeight * unitIndex);
            float position = offset + groupGap / 2f;
            // Unlike the clustered date path there is no per-series step; every segment of the
            // category shares this one position.
            position = chart.GetPlotLayout().GetBottom() - position;
            IList seriesList = builder.GetSeriesList();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[i];
                int seriesIndex = series.GetIndex();
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                int seriesPosition = i;
                if (point == null || point.IsEmpty())
                    continue;

                double value = point.GetValue();
                double stackedValue;
                // Same stacking rule as the non-date path: on false the point is skipped entirely.
                if (!MathHelper3.TryGetStackedRange(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                    continue;

                float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float stackedLength = (float)stackedValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float start;
                if (valueAxis.IsReversed())
                {
                    start = zeroPosition - (stackedLength - length);
                    length = -length;
                }
                else
                {
                    start = zeroPosition + (stackedLength - length);
                }

                object[] slice = new object[5];
                slice[0] = point;
                slice[1] = position;
                slice[2] = start;
                slice[3] = length;
                slice[4] = stackedValue;
                InsertEntry(value, slice, slices, valueAxis);
                PointF anchor = ComputeSegmentPoint(chart, position, seriesWidth, seriesGap, start, length);
                entries.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                RenderSlice(context, slicePoint, chart, (float)slice[1], seriesWidth, seriesGap, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        DrawEntries(context, chart, entries);
    }

    /// <summary>
    /// Percent-stacked bars: laid out like LayoutStackedRows, but each value is converted to a
    /// percentage of its category total before scaling to the plot width.
    /// </summary>
    internal static void LayoutAxisItems(RenderContext3 context, ChartModel chart, double origin, int categoryCount)
    {
        ChartBuilder builder = chart.GetBuilder();
        AxisScale2 valueAxis = chart.GetValueAxis();
        AxisScale2 categoryAxis = chart.GetCategoryAxis();
        float zeroPosition = 0f;
        //Position of the value axis origin
        if (chart.GetValueAxis().IsReversed())
            zeroPosition = chart.GetPlotLayout().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotLayout().GetWidth();
        else
            zeroPosition = chart.GetPlotLayout().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotLayout().GetWidth();

        // Date axes are handed to PlaceLabels with the zero position already computed.
        if (categoryAxis.GetLabelPosition() == LabelPosition.Date)
        {
            PlaceLabels(context, chart, zeroPosition, origin);
            return;
        }

        ArrayList entries = new ArrayList();
        float intervalHeight = chart.GetPlotLayout().GetHeight() / categoryCount;
        float seriesWidth = chart.GetPlotLayout().GetBarWidth(true, categoryCount, 1);
        float seriesGap = chart.GetPlotLayout().GetBarGap();
        float groupGap = seriesWidth * chart.GetGapWidth() / 100f;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            ArrayList slices = new ArrayList();
            IList seriesList = builder.GetSeriesList();
            for (int i = 0; i < seriesList.Count; i++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[i];
                int seriesIndex = series.GetIndex();
                float position = intervalHeight * categoryIndex + groupGap / 2f;
                position = chart.GetPlotLayout().GetBottom() - position;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - pointIndex;

                DataPoint point = points.GetPoint(pointIndex);
                int seriesPosition = i;
                if (point == null || point.IsEmpty())
                    continue;

                //Sum of all series in this category
                double total = MathHelper3.GetCategoryTotal(seriesList, pointIndex);
                if (total == 0d)
                    continue;

                double value = point.GetValue();
                double stackedValue;
                // The percent variant also receives the axis and total, and on false the point is
                // skipped.
                if (!MathHelper3.TryGetPercentStackedRange(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis, total))
                    continue;

                // Percent length: value * 100 / total, then over the value range times width.
                // Example: value 25, total 200, range 0 to 100, width 400 gives 12.5 percent, so
                // 50; stackedLength is scaled the same way.
                float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float stackedLength = (float)stackedValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotLayout().GetWidth();
                float start;
                if (valueAxis.IsReversed())
                {
                    start = zeroPosition - (stackedLength - length);
                    length = -length;
                }
                else
                {
                    start = zeroPosition + (stackedLength - length);
                }

                object[] slice = new object[5];
                slice[0] = point;
                slice[1] = position;
                slice[2] = start;
                slice[3] = length;
                slice[4] = stackedValue;
                // Stored slices follow the same layout and ordering as in the stacked layout, so
                // the shared render loop below reads them the same way.
                InsertEntry(value, slice, slices, valueAxis);
                PointF anchor = ComputeSegmentPoint(chart, position, seriesWidth, seriesGap, start, length);
                entries.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            for (int j = 0; j < slices.Count; j++)
            {
                object[] slice = (object[])slices[j];
                DataPoint slicePoint = (DataPoint)slice[0];
                RenderSlice(context, slicePoint, chart, (float)slice[1], seriesWidth, seriesGap, (float)slice[2], (float)slice[3], (double)slice[4]);
            }
            slices.Clear();
        }
        // Anchors from every category are drawn in one pass after all segments are rendered.
        DrawEntries(context, chart, entries);
    }
}
