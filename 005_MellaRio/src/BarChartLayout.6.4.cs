/*
 * Computes and orders the geometry of value-scaled bar segments for each category slot, then hands
 * each segment to RenderLabelLayout and the collected label anchors to DrawLabels.
 * LayoutSeriesColumns and LayoutSeriesBars differ mainly in how they place the baseline and scale
 * values: bars scale each value as a percentage of the per-point total from
 * MathUtil2.ScaleByExponent. Both hand off to a date-driven twin when the category axis reports
 * Direction.TimeScale. Every loop builds a per-category segments list that AddBarSegment keeps
 * sorted, renders it, and adds label entries to one list drawn once at the end.
 */
using System.Drawing;

internal partial struct BarChartLayout {
    /// <summary>
    /// Walks every category and every series, maps each data point's start and end through the
    /// value axis onto the hcg() length, and queues the results. The scale argument is only passed
    /// on to the time-scale path.
    /// </summary>
    internal static void LayoutSeriesColumns(RenderContext3 context, ChartData2 chart, double scale, int categoryCount) {
        SeriesCollection seriesCollection = chart.afnh();
        AxisScale valueAxis = chart.afnj();
        AxisScale categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        float baseline;

        // With the value-axis flag set, the baseline moves from hce() to the far end hce() +
        // hcg(), and the segment's top is then measured backwards from there.
        if (chart.afnj().__n44cb730c420480a0477b505a()) {
            baseline = chart.afnn().hce() + chart.afnn().hcg();
        } else {
            baseline = chart.afnn().hce();
        }

        // The time-scale path computes its own category count from the axis dates, so the
        // categoryCount argument is ignored there.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Direction.TimeScale) {
            LayoutStackedColumns(context, chart, baseline, scale);
            return;
        }

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        float categoryHeight = chart.afnn().hci() / categoryCount;
        float barWidth = chart.afnn().hcb(true, categoryCount, 1);
        float depth = chart.afnn().hck();
        // The gap is a percentage of the bar width, e.g. barWidth 40 with a setting of 50 gives a
        // gap of 20, half of which is applied before the bar.
        float gapSize = barWidth * chart.__n670671cd97404156226e5079() / 100f;

        // A new segments list per category keeps the sorting in AddBarSegment local to one
        // category slot.
        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesList = seriesCollection.aqby();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int order = series.mch();

                // Slots are counted back from hcf(): with hci() 300 and 3 categories each slot is
                // 100, so category 1 with a gap of 20 sits at hcf() - 110.
                float position = categoryHeight * category + gapSize / 2f;
                position = chart.afnn().hcf() - position;

                SeriesCollection2 points = series.mbw();
                int pointIndex = category;

                // When the category axis flag is set the points are read in mirrored order, e.g.
                // with 5 categories slot 0 shows point 4.
                if (categoryAxis.__n44cb730c420480a0477b505a()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint point = points.GetSeries(pointIndex);

                // Missing points and points for which either flag check returns true produce no
                // segment and no label.
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr()) {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;

                // ScaleByExponent rewrites start and supplies end against the value-axis bounds;
                // when it returns false the point is dropped for this category.
                if (!MathUtil2.ScaleByExponent(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4())) {
                    continue;
                }

                float offset;
                // Only the first series subtracts __nf5ca38f748a1d6eaf726b8a4() before scaling, so
                // its start at that bound maps to 0; later series scale start directly. E.g.
                // bounds 0 to 100 with hcg() 200 turn a start of 30 into an offset of 60.
                if (seriesIndex != 0) {
                    offset = (float)start / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                        chart.afnn().hcg();
                } else {
                    offset = (float)(start - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) /
                        (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                        chart.afnn().hcg();
                }

                // End is mapped linearly so that a value of __nf5ca38f748a1d6eaf726b8a4() gives 0
                // and a value of __nb17ef6d19c7a5b1ee83b907c() gives the full hcg() length.
                float length = (float)(end - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float top;
                // Reversed axis example: baseline 400, length 120, offset 40 gives top 320 and
                // offset -40; without the flag top is 480 with offset 40.
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    top = baseline - (length - offset);
                    offset = -offset;
                } else {
                    top = baseline + (length - offset);
                }

                // The segment array layout point, position, top, offset, end is relied on by
                // AddBarSegment and by the render loop's casts, so the element types must stay
                // float, float, float and double.
                AddBarSegment(start,
                    new object[] { point, position, top, offset, end },
                    segments, valueAxis);

                // A label entry is kept for each segment that reaches this point, even though
                // drawing happens only after all categories are done.
                PointF edge = ComputeEdgePoint(chart, position, barWidth, depth, top, offset);
                labels.Add(new object[] { order, pointIndex, edge });
            }

            // Segments are rendered in the order AddBarSegment sorted them, by ascending top +
            // offset.
            for (int index = 0; index < segments.Count; index++) {
                object[] segment = (object[])segments[index];
                DataPoint point = (DataPoint)segment[0];

                RenderLabelLayout(context,
                    point,
                    chart,
                    (float)segment[1],
                    barWidth,
                    depth,
                    (float)segment[2],
                    (float)segment[3],
                    (double)segment[4]);
            }

            segments.Clear();
        }

        // Labels from every category are drawn in one pass after all bars, so they are handled
        // after every segment is rendered.
        DrawLabels(context, chart, labels);
    }

    /// <summary>
    /// Time-scale version of column layout: slots come from truncated dates measured against the
    /// category axis lower bound rather than from point indexes.
    /// </summary>
    private static void LayoutStackedColumns(RenderContext3 context,
        ChartData2 chart,
        float baseline,
        double scale) {
        SeriesCollection seriesCollection = chart.afnh();
        AxisScale valueAxis = chart.afnj();
        AxisScale categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        Affine2D dateUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
        // The slot count is the date difference between the two category-axis bounds plus one, so
        // equal bounds still give one slot.
        int categoryCount = LabelLayout.GetDateDifference(dateUnit, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
        float categoryHeight = chart.afnn().hci() / categoryCount;
        float barWidth = chart.afnn().hcb(true, categoryCount, 1);
        float depth = chart.afnn().hck();
        float gapSize = barWidth * chart.__n670671cd97404156226e5079() / 100f;
        // The dates gathered from the series collection drive the outer loop, one pass per
        // collected date.
        System.Collections.ArrayList dates = LayoutCalculator.CollectDescendants((System.Collections.IList)chart.afnh().aqbp(),
            chart.__n7a61b53701befdae0eeeffae());
        int dateCount = dates.Count;

        for (int dateIndex = 0; dateIndex < dateCount; dateIndex++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            // int.Parse throws if a collected date does not render as an integer. The date and the
            // point below use the same mirrored index, so they stay paired.
            int date = int.Parse(dates[categoryAxis.__n44cb730c420480a0477b505a() ? dateCount - 1 - dateIndex : dateIndex].ToString());
            date = LabelLayout.TruncateDateToUnit(dateUnit, date, chart.__n7a61b53701befdae0eeeffae());
            // Truncating first means several dates in the same unit map to the same slot and share
            // one position.
            int category = LabelLayout.GetDateDifference(dateUnit, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            if (categoryAxis.__n44cb730c420480a0477b505a()) {
                category = categoryCount - 1 - category;
            }
            float categoryStart = (float)(categoryHeight * category);
            float position = categoryStart + gapSize / 2f;
            position = chart.afnn().hcf() - position;
            System.Collections.IList seriesList = seriesCollection.aqby();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int order = series.mch();
                SeriesCollection2 points = series.mbw();
                int pointIndex = dateIndex;

                if (categoryAxis.__n44cb730c420480a0477b505a()) {
                    pointIndex = dateCount - 1 - pointIndex;
                }

                DataPoint point = points.GetSeries(pointIndex);

                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr()) {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;

                if (!MathUtil2.ScaleByExponent(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4())) {
                    continue;
                }

                // Unlike the category path, neither start nor end is shifted by the lower bound
                // before scaling here.
                float offset = (float)start /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float length = (float)end /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float top;
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    top = baseline - (length - offset);
                    offset = -offset;
                } else {
                    top = baseline + (length - offset);
                }

                AddBarSegment(start,
                    new object[] { point, position, top, offset, end },
                    segments, valueAxis);

                PointF edge = ComputeEdgePoint(chart, position, barWidth, depth, top, offset);
                labels.Add(new object[] { order, pointIndex, edge });
            }

            for (int index = 0; index < segments.Count; index++) {
                object[] segment = (object[])segments[index];
                DataPoint point = (DataPoint)segment[0];

                RenderLabelLayout(context,
                    point,
                    chart,
                    (float)segment[1],
                    barWidth,
                    depth,
                    (float)segment[2],
                    (float)segment[3],
                    (double)segment[4]);
            }

            segments.Clear();
        }

        DrawLabels(context, chart, labels);
    }

    /// <summary>
    /// Bar layout where each point's value is rescaled by the total ScaleByExponent returns for
    /// that point index, and the baseline sits inside the value span.
    /// </summary>
    internal static void LayoutSeriesBars(RenderContext3 context, ChartData2 chart, double scale, int categoryCount) {
        SeriesCollection seriesCollection = chart.afnh();
        AxisScale valueAxis = chart.afnj();
        AxisScale categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        float baseline;

        // The baseline is offset by the share of the span taken by one bound: bounds -50 to 150
        // with hcg() 400 and the flag unset give hce() + |-50/200|·400 = hce() + 100.
        if (chart.afnj().__n44cb730c420480a0477b505a()) {
            baseline = chart.afnn().hce() +
                (float)System.Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                chart.afnn().hcg();
        } else {
            baseline = chart.afnn().hce() +
                (float)System.Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                chart.afnn().hcg();
        }

        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Direction.TimeScale) {
            LayoutStackedBars(context, chart, baseline, scale);
            return;
        }

        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        float categoryHeight = chart.afnn().hci() / categoryCount;
        float barWidth = chart.afnn().hcb(true, categoryCount, 1);
        float depth = chart.afnn().hck();
        float gapSize = barWidth * chart.__n670671cd97404156226e5079() / 100f;

        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesList = seriesCollection.aqby();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int order = series.mch();

                float position = categoryHeight * category + gapSize / 2f;
                position = chart.afnn().hcf() - position;

                SeriesCollection2 points = series.mbw();
                int pointIndex = category;

                if (categoryAxis.__n44cb730c420480a0477b505a()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint point = points.GetSeries(pointIndex);

                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr()) {
                    continue;
                }

                // A zero total would make the percentage scaling below divide by zero, so such
                // points are skipped.
                double total = MathUtil2.ScaleByExponent(seriesList, pointIndex);

                if (total == 0d) {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;

                if (!MathUtil2.ScaleByExponent(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis, total)) {
                    continue;
                }

                // Example: start 20, total 80, span 100, hcg() 200 gives 20·100/80 = 25 percent,
                // which maps to 50.
                float offset = (float)start * 100f / (float)total /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float length = (float)end * 100f / (float)total /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float top;
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    top = baseline - (length - offset);
                    offset = -offset;
                } else {
                    top = baseline + (length - offset);
                }

                AddBarSegment(start,
                    new object[] { point, position, top, offset, end },
                    segments, valueAxis);

                PointF edge = ComputeEdgePoint(chart, position, barWidth, depth, top, offset);
                labels.Add(new object[] { order, pointIndex, edge });
            }

            for (int index = 0; index < segments.Count; index++) {
                object[] segment = (object[])segments[index];
                DataPoint point = (DataPoint)segment[0];

                RenderLabelLayout(context,
                    point,
                    chart,
                    (float)segment[1],
                    barWidth,
                    depth,
                    (float)segment[2],
                    (float)segment[3],
                    (double)segment[4]);
            }

            segments.Clear();
        }

        DrawLabels(context, chart, labels);
    }

    /// <summary>
    /// Time-scale version of bar layout, combining the date-slot placement of LayoutStackedColumns
    /// with the percentage scaling of LayoutSeriesBars.
    /// </summary>
    private static void LayoutStackedBars(RenderContext3 context,
        ChartData2 chart,
        float baseline,
        double scale) {
        SeriesCollection seriesCollection = chart.afnh();
        AxisScale valueAxis = chart.afnj();
        AxisScale categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        Affine2D dateUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
        int categoryCount = LabelLayout.GetDateDifference(dateUnit, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
        float categoryHeight = chart.afnn().hci() / categoryCount;
        float barWidth = chart.afnn().hcb(true, categoryCount, 1);
        float depth = chart.afnn().hck();
        float gapSize = barWidth * chart.__n670671cd97404156226e5079() / 100f;
        System.Collections.ArrayList dates = LayoutCalculator.CollectDescendants((System.Collections.IList)chart.afnh().aqbp(),
            chart.__n7a61b53701befdae0eeeffae());
        int dateCount = dates.Count;

        for (int dateIndex = 0; dateIndex < dateCount; dateIndex++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            int date = int.Parse(dates[categoryAxis.__n44cb730c420480a0477b505a() ? dateCount - 1 - dateIndex : dateIndex].ToString());
            date = LabelLayout.TruncateDateToUnit(dateUnit, date, chart.__n7a61b53701befdae0eeeffae());
            int category = LabelLayout.GetDateDifference(dateUnit, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            if (categoryAxis.__n44cb730c420480a0477b505a()) {
                category = categoryCount - 1 - category;
            }
            float categoryStart = (float)(categoryHeight * category);
            float position = categoryStart + gapSize / 2f;
            position = chart.afnn().hcf() - position;
            System.Collections.IList seriesList = seriesCollection.aqby();

            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int order = series.mch();
                SeriesCollection2 points = series.mbw();
                int pointIndex = dateIndex;

                if (categoryAxis.__n44cb730c420480a0477b505a()) {
                    pointIndex = dateCount - 1 - pointIndex;
                }

                DataPoint point = points.GetSeries(pointIndex);

                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr()) {
                    continue;
                }

                double total = MathUtil2.ScaleByExponent(seriesList, pointIndex);

                if (total == 0d) {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;

                if (!MathUtil2.ScaleByExponent(ref start, out end, seriesList, seriesIndex, pointIndex, valueAxis, total)) {
                    continue;
                }

                float offset = (float)start * 100f / (float)total /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float length = (float)end * 100f / (float)total /
                    (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                    chart.afnn().hcg();

                float top;
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    top = baseline - (length - offset);
                    offset = -offset;
                } else {
                    top = baseline + (length - offset);
                }

                AddBarSegment(start,
                    new object[] { point, position, top, offset, end },
                    segments, valueAxis);

                PointF edge = ComputeEdgePoint(chart, position, barWidth, depth, top, offset);
                labels.Add(new object[] { order, pointIndex, edge });
            }

            for (int index = 0; index < segments.Count; index++) {
                object[] segment = (object[])segments[index];
                DataPoint point = (DataPoint)segment[0];

                RenderLabelLayout(context,
                    point,
                    chart,
                    (float)segment[1],
                    barWidth,
                    depth,
                    (float)segment[2],
                    (float)segment[3],
                    (double)segment[4]);
            }

            segments.Clear();
        }

        DrawLabels(context, chart, labels);
    }

    /// <summary>
    /// Inserts one segment into a list kept sorted by ascending top + offset, which is the drawing
    /// order used by the callers. The value argument is used only to break ties.
    /// </summary>
    private static void AddBarSegment(double value, object[] segment, System.Collections.ArrayList segments, AxisScale valueAxis) {
        valueAxis.oen();
        // The sort key is top + offset: in the reversed example above 320 + (-40) = 280.
        float segmentEnd = (float)segment[2] + (float)segment[3];

        // The first segment of a category is simply stored.
        if (segments.Count == 0) {
            segments.Add(segment);
            return;
        }

        for (int index = 0; index < segments.Count; index++) {
            object[] current = (object[])segments[index];
            float currentEnd = (float)current[2] + (float)current[3];

            // The new segment goes before the first entry with a larger key, e.g. keys 10, 30 plus
            // a new 20 give 10, 20, 30.
            if (segmentEnd < currentEnd) {
                segments.Insert(index, segment);
                return;
            }

            // On an equal key, a non-negative value goes before the existing entry when the axis
            // flag is set, and a negative value goes before it when the flag is unset. Otherwise
            // it goes right after the existing entry.
            if (segmentEnd == currentEnd) {
                bool before;
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    before = value >= 0d;
                } else {
                    before = value < 0d;
                }

                segments.Insert(before ? index : index + 1, segment);
                return;
            }

            // Reaching the last entry without a smaller or equal key means the new key is the
            // largest, so it is appended.
            if (index == segments.Count - 1) {
                segments.Add(segment);
                return;
            }
        }
    }
}
