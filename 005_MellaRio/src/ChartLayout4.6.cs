/*
 * Computes bar geometry for clustered, stacked and percent-stacked bar layouts, paints each bar
 * through PaintBevelStates and passes the collected label anchors to the three-argument
 * PlaceLabels overload. Category slots are measured back from alfh().agux(). A slot is either one
 * per row index or, on date category axes, one per date step counted from the axis minimum with
 * LabelLayout2.DateDifference. Value extents are a fraction of the value axis span times
 * alfh().aguy(), and they are mirrored when __n73475cb40a568e8da8a045ce() is true. The stacked
 * layouts buffer each category's bars in a pending list ordered by InsertSorted and paint them
 * after every series is visited, while label anchors are recorded in series order.
 */
using System.Drawing;
using System.Collections;
using System;

internal partial struct ChartLayout4 {
    /// <summary>
    /// Clustered bars on a date category axis. Each category gets a slot of categoryWidth, and the
    /// series bars sit side by side inside it, each barWidth wide, after half the gap. Length is
    /// measured from crossValue, so values below it give negative lengths. depth goes into the
    /// PaintBevelStates argument that the stacked layouts fill with each bar's offset.
    /// </summary>
    private static void LayoutClusteredDateBars(RenderContext2 context, ChartModel chart, float
        depth, double crossValue) {
        SeriesCollection2 seriesCollection = chart.alfb();
        Metrics metrics = chart.alfh();
        int seriesCount = seriesCollection.Count;
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        ArrayList labels = new System.Collections.ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // The slot count spans the whole category axis range, not just categories that have data.
        // The +1 makes both ends inclusive, so a date difference of 11 gives 12 slots.
        int categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart
            .__n7a61b53701befdae0eeeffae()) + 1;
        float categoryWidth = metrics.agva() / categoryCount;
        // Bar width is requested with seriesCount so that every series bar fits next to the others
        // in one category slot.
        float barWidth = chart.alfh().agut(true, categoryCount, seriesCount);
        float depthOffset = chart.alfh().agvc();
        // The gap is a percentage of the bar width, and half of it is added before the first bar
        // of each slot.
        float gap = barWidth * chart.__n670671cd97404156226e5079() / 100f;
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart
            .__n7a61b53701befdae0eeeffae());
        int count = categories.Count;
        for (int index = 0; index < count; index++) {
            // Each collected category must print as an integer, otherwise int.Parse throws
            // FormatException.
            int category = int.Parse(categories[index].ToString());
            // Snapping to the period start before DateDifference puts categories from the same
            // date period at the same slot offset from the axis minimum.
            category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart
                .__n7a61b53701befdae0eeeffae());
            int offsetCount = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis
                .__nf5ca38f748a1d6eaf726b8a4(), chart
                .__n7a61b53701befdae0eeeffae());
            float start = (float)(categoryWidth * offsetCount);
            float position = start + gap / 2f;
            // Position is flipped against agux and pushed forward by one barWidth because the
            // series loop subtracts barWidth before each bar. Example: with agux 400,
            // categoryWidth 50, offsetCount 2, gap 4 and barWidth 20, start is 100 and position is
            // 400 - 102 + 20 = 318, so the first series bar sits at 298 and the second at 278.
            position = chart.alfh().agux() - position + barWidth;
            System.Collections.IList seriesList = seriesCollection.owv();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesNumber = series.agxx();
                float width = barWidth;
                position -= width;
                DataPointCollection points = series.agxm();
                // The point index is the position in the category list, mirrored with count rather
                // than categoryCount. With 5 categories, index 0 reads point 4.
                int pointIndex = index;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                    pointIndex = count - 1 - pointIndex;
                DataPoint2 point = points.GetPoint(pointIndex);
                // Missing or flagged points are skipped, but their series keeps its place because
                // position has already been decremented.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;
                double value = valueAxis.__n2c624232cdd221771294dfbb(point.__n8527a891e224136950ff32ca());
                // Length is the transformed value minus crossValue, as a fraction of the value
                // axis span, times aguy. Example: axis 0..100, aguy 200, value 30 and crossValue 0
                // give 60. A zero span makes the float division produce infinity or NaN.
                float length = (float)(value - crossValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                    length = -length;
                // NaN fills the last argument, which the stacked layouts fill with each bar's
                // upper stacked value.
                PaintBevelStates(context, point, chart, position, barWidth, depthOffset, depth, length, double.NaN);
                PointF anchor = ComputeLabelOffset(chart, position, barWidth, depthOffset, depth, length);
                // Each label entry is an array of series number, point index and anchor, and the
                // three-argument PlaceLabels reads these after all bars are painted.
                object[] entry = new object[3];
                entry[0] = (object)seriesNumber;
                entry[1] = (object)pointIndex;
                entry[2] = (object)anchor;
                labels.Add(entry);
            }
        }
        PlaceLabels(context, chart, labels);
    }

    /// <summary>
    /// Stacked bars on a non-date category axis. All series in a row share one position and are
    /// laid end to end along the value direction using DistributeAmount.
    /// </summary>
    internal static void LayoutRows(RenderContext2 context, ChartModel chart, double crossValue, int
        categoryCount) {
        SeriesCollection2 seriesCollection = chart.alfb();
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        float baseLine = 0f;
        // When the value axis flag is set, the baseline moves to the far end, aguw + aguy, and bar
        // extents are subtracted from it instead of added.
        if (chart.alfd().__n73475cb40a568e8da8a045ce())
            baseLine = chart.alfh().aguw() + chart.alfh().aguy();
        else
            baseLine = chart.alfh().aguw();
        // A Low label position on the category axis hands the whole layout to
        // LayoutStackedDateBars, using the baseline computed above.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Low) {
            LayoutStackedDateBars(context, chart, baseLine, crossValue);
            return;
        }
        ArrayList labels = new System.Collections.ArrayList();
        float rowHeight = chart.alfh().agva() / categoryCount;
        // Bar height is requested for one series because stacked series share a single bar slot.
        float barHeight = chart.alfh().agut(true, categoryCount, 1);
        float depthOffset = chart.alfh().agvc();
        float gap = barHeight * chart.__n670671cd97404156226e5079() / 100f;
        for (int row = 0; row < categoryCount; row++) {
            // pending collects the row's bars so they are painted in InsertSorted order rather
            // than series order. A new list is created for each row.
            ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList seriesList = seriesCollection.owv();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesNumber = series.agxx();
                // Position does not depend on the series, so every series in the row lands on the
                // same slot.
                float position = rowHeight * row + gap / 2f;
                position = chart.alfh().agux() - position;
                DataPointCollection points = series.agxm();
                int pointIndex = row;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                    pointIndex = categoryCount - 1 - pointIndex;
                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;
                double lower = point.__n8527a891e224136950ff32ca();
                double upper;
                // DistributeAmount may rewrite lower and sets upper for this series' stacked
                // segment. When it returns false, the segment is neither painted nor labelled.
                if (!ShapeGeometry2.DistributeAmount(ref lower, out upper, seriesList, seriesIndex, pointIndex,
                    valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                    continue;
                float start;
                // Only the first series is shifted by the axis minimum; later series scale lower
                // as it is. Example: on axis 0..100 with aguy 200, a first series with lower 0 and
                // upper 30 gives start 0 and end 60.
                if (seriesIndex != 0)
                    start = (float)lower / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                        - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                else
                    start = (float)(lower - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis
                        .__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                        * chart.alfh().aguy();
                float end = (float)(upper - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis
                    .__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())
                    * chart.alfh().aguy();
                float offset;
                // Continuing the example, offset is baseLine + 60 without the flag, or baseLine -
                // 60 with start negated when the flag is set.
                if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                    offset = baseLine - (end - start);
                    start = -start;
                } else {
                    offset = baseLine + (end - start);
                }
                // The item holds boxed floats and a double that the paint loop unboxes as (float)
                // and (double). Changing any of these types would throw InvalidCastException.
                object[] item = new object[5];
                item[0] = point;
                item[1] = (object)position;
                item[2] = (object)offset;
                item[3] = (object)start;
                item[4] = (object)upper;
                // The adjusted lower value is the sort key that decides where this bar goes in
                // pending.
                InsertSorted(lower, item, pending, valueAxis);
                // The label anchor comes from the same geometry right away, so labels stay in
                // series order even though painting follows pending order.
                PointF anchor = ComputeAnchorPoint(chart, position, barHeight, depthOffset, offset, start);
                object[] entry = new object[3];
                entry[0] = (object)seriesNumber;
                entry[1] = (object)pointIndex;
                entry[2] = (object)anchor;
                labels.Add(entry);
            }
            for (int itemIndex = 0; itemIndex < pending.Count; itemIndex++) {
                object[] item = (object[])pending[itemIndex];
                DataPoint2 point = (DataPoint2)item[0];
                PaintBevelStates(context, point, chart, (float)item[1], barHeight, depthOffset, (float)item[2],
                    (float)item[3], (double)item[4]);
            }
            pending.Clear();
        }
        // Labels for all rows are placed in one pass, after every row's bars have been painted.
        PlaceLabels(context, chart, labels);
    }

    /// <summary>
    /// Stacked bars on a date category axis. Slots are positioned as in LayoutClusteredDateBars and
    /// segments are stacked as in LayoutRows, except that lower and upper are scaled without
    /// subtracting the axis minimum for every series.
    /// </summary>
    private static void LayoutStackedDateBars(RenderContext2 context, ChartModel chart, float baseLine,
        double crossValue) {
        SeriesCollection2 seriesCollection = chart.alfb();
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        ArrayList labels = new System.Collections.ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // As in the clustered layout, the slot count covers the full date range inclusive of both
        // ends.
        int categoryCount = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart
            .__n7a61b53701befdae0eeeffae()) + 1;
        float rowHeight = chart.alfh().agva() / categoryCount;
        float barHeight = chart.alfh().agut(true, categoryCount, 1);
        float depthOffset = chart.alfh().agvc();
        float gap = barHeight * chart.__n670671cd97404156226e5079() / 100f;
        ArrayList categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart
            .__n7a61b53701befdae0eeeffae());
        int count = categories.Count;
        for (int index = 0; index < count; index++) {
            ArrayList pending = new System.Collections.ArrayList();
            int category = int.Parse(categories[index].ToString());
            category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart
                .__n7a61b53701befdae0eeeffae());
            int offsetCount = LabelLayout2.DateDifference(dateScale, category, (int)categoryAxis
                .__nf5ca38f748a1d6eaf726b8a4(), chart
                .__n7a61b53701befdae0eeeffae());
            // There is no extra barHeight shift here because no per-series decrement follows;
            // every series in the category shares this position.
            float start = (float)(rowHeight * offsetCount);
            float position = start + gap / 2f;
            position = chart.alfh().agux() - position;
            System.Collections.IList seriesList = seriesCollection.owv();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesNumber = series.agxx();
                DataPointCollection points = series.agxm();
                int pointIndex = index;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                    pointIndex = count - 1 - pointIndex;
                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;
                double lower = point.__n8527a891e224136950ff32ca();
                double upper;
                if (!ShapeGeometry2.DistributeAmount(ref lower, out upper, seriesList, seriesIndex, pointIndex,
                    valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                    continue;
                // Example: on axis 0..100 with aguy 200, lower 20 and upper 50 give length 40, end
                // 100, and offset baseLine + 60.
                float length = (float)lower / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                float end = (float)upper / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                float offset;
                if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                    offset = baseLine - (end - length);
                    length = -length;
                } else {
                    offset = baseLine + (end - length);
                }
                object[] item = new object[5];
                item[0] = point;
                item[1] = (object)position;
                item[2] = (object)offset;
                item[3] = (object)length;
                item[4] = (object)upper;
                // Items are keyed by the adjusted lower value, so pending decides the paint order
                // within the category.
                InsertSorted(lower, item, pending, valueAxis);
                PointF anchor = ComputeAnchorPoint(chart, position, barHeight, depthOffset, offset, length);
                object[] entry = new object[3];
                entry[0] = (object)seriesNumber;
                entry[1] = (object)pointIndex;
                entry[2] = (object)anchor;
                labels.Add(entry);
            }
            for (int itemIndex = 0; itemIndex < pending.Count; itemIndex++) {
                object[] item = (object[])pending[itemIndex];
                DataPoint2 point = (DataPoint2)item[0];
                PaintBevelStates(context, point, chart, (float)item[1], barHeight, depthOffset, (float)item[2],
                    (float)item[3], (double)item[4]);
            }
            pending.Clear();
        }
        // Anchors from every category are placed together after all bars are painted.
        PlaceLabels(context, chart, labels);
    }

    /// <summary>
    /// Percent-stacked bars. Each segment is scaled by the row's total of absolute values, so a
    /// full row reaches 100 value units. This overload shares its name with the three-argument
    /// label placer and calls that overload at the end.
    /// </summary>
    internal static void PlaceLabels(RenderContext2 context, ChartModel chart, double crossValue, int categoryCount) {
        SeriesCollection2 seriesCollection = chart.alfb();
        AxisScale valueAxis = chart.alfd();
        AxisScale categoryAxis = chart.__n3fdba35f04dc8c462986c992();
        float baseLine = 0f;
        // The baseline sits where zero falls on the value axis. Example: for min -50, max 100 and
        // aguy 300, it is aguw + 50/150*300 = aguw + 100 without the flag, or aguw + 200 with it.
        if (chart.alfd().__n73475cb40a568e8da8a045ce())
            baseLine = chart.alfh().aguw() + (float)System.Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                * chart.alfh().aguy();
        else
            baseLine = chart.alfh().aguw() + (float)System.Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4()
                / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                * chart.alfh().aguy();
        // A Low label position hands the layout to LayoutItems with this baseline.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Low) {
            LayoutItems(context, chart, baseLine, crossValue);
            return;
        }
        ArrayList labels = new System.Collections.ArrayList();
        float rowHeight = chart.alfh().agva() / categoryCount;
        float barHeight = chart.alfh().agut(true, categoryCount, 1);
        float depthOffset = chart.alfh().agvc();
        float gap = barHeight * chart.__n670671cd97404156226e5079() / 100f;
        for (int row = 0; row < categoryCount; row++) {
            ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList seriesList = seriesCollection.owv();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesNumber = series.agxx();
                float position = rowHeight * row + gap / 2f;
                position = chart.alfh().agux() - position;
                DataPointCollection points = series.agxm();
                int pointIndex = row;
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                    pointIndex = categoryCount - 1 - pointIndex;
                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                    continue;
                double total = ShapeGeometry2.SumAbsoluteValues(seriesList, pointIndex);
                // A zero total would divide by zero below, so rows whose values are all zero draw
                // nothing.
                if (total == 0d)
                    continue;
                double lower = point.__n8527a891e224136950ff32ca();
                double upper;
                // DistributeByPercent gets the row total and may rewrite lower and set upper. A
                // false result skips the segment entirely.
                if (!ShapeGeometry2.DistributeByPercent(ref lower, out upper, seriesList, seriesIndex, pointIndex,
                    valueAxis, total))
                    continue;
                // The segment is converted to percent of the total and then to axis units.
                // Example: lower 20 and total 80 give 25, which on axis 0..100 with aguy 200 is
                // 50.
                float start = (float)lower * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                float end = (float)upper * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c()
                    - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.alfh().aguy();
                float offset;
                if (valueAxis.__n73475cb40a568e8da8a045ce()) {
                    offset = baseLine - (end - start);
                    start = -start;
                } else {
                    offset = baseLine + (end - start);
                }
                object[] item = new object[5];
                item[0] = point;
                item[1] = (object)position;
                item[2] = (object)offset;
                item[3] = (object)start;
                item[4] = (object)upper;
                InsertSorted(lower, item, pending, valueAxis);
                PointF anchor = ComputeAnchorPoint(chart, position, barHeight, depthOffset, offset, start);
                object[] entry = new object[3];
                entry[0] = (object)seriesNumber;
                entry[1] = (object)pointIndex;
                entry[2] = (object)anchor;
                labels.Add(entry);
            }
            // Bars are painted in the order InsertSorted left in pending, not in series order.
            for (int itemIndex = 0; itemIndex < pending.Count; itemIndex++) {
                object[] item = (object[])pending[itemIndex];
                DataPoint2 point = (DataPoint2)item[0];
                PaintBevelStates(context, point, chart, (float)item[1], barHeight, depthOffset, (float)item[2],
                    (float)item[3], (double)item[4]);
            }
            pending.Clear();
        }
        // This calls the three-argument overload with the collected entries, not this method
        // again.
        PlaceLabels(context, chart, labels);
    }
}
