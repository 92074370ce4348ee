/*
 * Lays out bar charts for a ChartModel2 and queues a label anchor for every bar it places.
 * Clustered layouts give each series its own band of barWidth inside a category, while the stacked
 * and percent layouts put every series into one band and shift each segment by a running stack
 * value. When the category axis reports AxisPosition.Date, each public entry point hands off to a
 * slot-based variant that positions categories by parsed integer values instead of by list index.
 * Every path skips null or flagged points, turns values into lengths as a fraction of the
 * value-axis span times axsv(), and calls DrawLabels once, after all bars are laid out.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout2
{
    /// <summary>
    /// Clustered layout: each category row holds one bar per series, stacked side by side along the
    /// category direction, each bar growing from baseline by its value measured from origin.
    /// </summary>
    internal static void LayoutBarGroup(RenderContext2 context, ChartModel2 source, float baseline, double origin, int categoryCount)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        int seriesCount = seriesCollection.Count;
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        // Date category axes are placed by value slots rather than by index, so the whole job
        // moves to LayoutCategories and nothing below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            LayoutCategories(context, source, baseline, origin);
            return;
        }
        ArrayList labels = new ArrayList();
        // Each category gets an equal share of axsx(); for example, axsx() of 200 over 4
        // categories gives rows of 50.
        float categoryHeight = source.cxv().axsx() / categoryCount;
        float barWidth = source.cxv().axss(true, categoryCount, seriesCount);
        float barSpacing = source.cxv().axss();
        // The gap is a percentage of barWidth, and half of it is placed before the first bar of
        // each row; with barWidth 10 and a setting of 50, gap is 5 and the first bar starts 2.5
        // into its row.
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            IList sortedSeries = seriesCollection.GetSortedCopy();
            for (int index = 0; index < sortedSeries.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[index];
                int seriesId = series.axvk();
                // The offset comes from the position in the sorted list, so the sort order decides
                // which band each series occupies.
                float offset = index * barWidth;
                float top = categoryHeight * category + gap / 2f + offset;
                // The top is counted back from axst(). For example, category 1, series index 2,
                // row 50, barWidth 10 and gap 5 give 50 + 2.5 + 20 = 72.5, so top = axst() - 72.5.
                top = source.cxv().axst() - top;
                DataPointList points = series.axva();
                // On a reversed category axis the rows are filled from the last point backwards;
                // with 5 categories, row 0 shows point 4.
                int pointIndex = category;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                // A skipped point leaves its band empty because the offset of every other series
                // still depends on its index, not on how many bars were drawn.
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ajuo())
                {
                    continue;
                }
                double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n3fdba35f04dc8c462986c992());
                // Length is the share of the axis span (maximum minus minimum, as LayoutCategories
                // names them) scaled by axsv(); value 30, origin 0, span 100 and axsv() 400 give
                // 120.
                float length = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                // A reversed value axis makes bars grow the other way from the baseline.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    length = -length;
                }
                // NaN is passed as the stacked value because clustered bars have no stack total.
                LayoutItem(context, point, source, top, barWidth, barSpacing, baseline, length, double.NaN);
                PointF anchor = ComputeLabelAnchor(source, top, barWidth, barSpacing, baseline, length);
                // Each label entry is {series id, point index, anchor}; DrawLabels receives them
                // all together after the loops.
                labels.Add(new object[] { seriesId, pointIndex, anchor });
            }
        }
        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Date-axis version of the clustered layout: categories fall into integer slots between the
    /// axis minimum and maximum, so empty slots leave gaps and rows are not packed by index.
    /// </summary>
    private static void LayoutCategories(RenderContext2 context, ChartModel2 source, float baseline, double origin)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        AxisScale2 plotArea = source.cxv();
        int seriesCount = seriesCollection.Count;
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        // The +1 makes the slot range inclusive, so a range that ffw measures as 6 steps yields 7
        // slots.
        int slotCount = LabelLayout3.ffw(range, maximum, minimum, source.__n9f14025af0065b30e47e23eb()) + 1;
        float slotHeight = plotArea.axsx() / slotCount;
        float barWidth = source.cxv().axss(true, slotCount, seriesCount);
        float barSpacing = source.cxv().axss();
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        // Category order and count come from vdo here, so pointIndex follows this list rather than
        // the caller's categoryCount.
        ArrayList categories = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            // Every category must print as an integer: int.Parse throws FormatException on any
            // other text.
            int categoryValue = int.Parse(categories[category].ToString());
            categoryValue = LabelLayout3.ffx(range, categoryValue, source.__n9f14025af0065b30e47e23eb());
            int slot = LabelLayout3.ffw(range, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), source.__n9f14025af0065b30e47e23eb());
            float slotTop = slotHeight * slot;
            float top = slotTop + gap / 2f;
            // Adding barWidth here offsets the decrement at the start of the series loop, so the
            // first series still starts at axst() - (slotTop + gap / 2).
            top = source.cxv().axst() - top + barWidth;
            IList sortedSeries = seriesCollection.GetSortedCopy();
            for (int index = 0; index < sortedSeries.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[index];
                int seriesId = series.axvk();
                // The decrement runs before any skip check, so a series with a missing point still
                // consumes its band.
                top -= barWidth;
                DataPointList points = series.axva();
                int pointIndex = category;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ajuo())
                {
                    continue;
                }
                double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n3fdba35f04dc8c462986c992());
                float length = (float)(value - origin) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    length = -length;
                }
                LayoutItem(context, point, source, top, barWidth, barSpacing, baseline, length, double.NaN);
                PointF anchor = ComputeLabelAnchor(source, top, barWidth, barSpacing, baseline, length);
                labels.Add(new object[] { seriesId, pointIndex, anchor });
            }
        }
        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Stacked layout: every series in a category shares one band, and each segment starts where
    /// MathUtil.avmu's stacked value places it. The baseline is derived here from the value axis,
    /// not passed in.
    /// </summary>
    internal static void LayoutOverlappedBars(RenderContext2 context, ChartModel2 source, double origin, int categoryCount)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        float baseline;
        // The baseline sits at the axis zero. With bounds -20 and 80 and axsv() 400, |-20 / 100| *
        // 400 = 80, so baseline = axsr() + 80; a reversed axis measures from the other bound
        // instead.
        if (!source.cxr().__n2c624232cdd221771294dfbb())
        {
            baseline = source.cxv().axsr() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * source.cxv().axsv();
        }
        else
        {
            baseline = source.cxv().axsr() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * source.cxv().axsv();
        }
        // The date-axis stacked layout receives the baseline computed above.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            LayoutStackedBars(context, source, baseline, origin);
            return;
        }
        ArrayList labels = new ArrayList();
        float categoryHeight = source.cxv().axsx() / categoryCount;
        // One bar per category, because the series stack instead of sitting side by side.
        float barWidth = source.cxv().axss(true, categoryCount, 1);
        float barSpacing = source.cxv().axss();
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList sortedSeries = seriesCollection.GetSortedCopy();
            for (int index = 0; index < sortedSeries.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[index];
                int seriesId = series.axvk();
                // The top is the same for every series in the row, which puts all segments of a
                // category in one band.
                float top = categoryHeight * category + gap / 2f;
                top = source.cxv().axst() - top;
                DataPointList points = series.axva();
                int pointIndex = category;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ajuo())
                {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                double stackedValue;
                // avmu may change value and supplies stackedValue; when it returns false the point
                // gets neither a segment nor a label.
                if (!MathUtil.avmu(ref value, out stackedValue, sortedSeries, index, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }
                // With value 20, stackedValue 50, span 100 and axsv() 400, length is 80 and end is
                // 200, so the segment starts at baseline + 120.
                float length = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float end = (float)stackedValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float start;
                if (!valueAxis.__n2c624232cdd221771294dfbb())
                {
                    start = baseline + (end - length);
                }
                else
                {
                    // Reversed axis: the start mirrors below the baseline (baseline - 120 in that
                    // example), and the length turns negative.
                    start = baseline - (end - length);
                    length = -length;
                }
                // The segment array is unboxed by position below as DataPoint2, float, float,
                // float, double. Changing an element's type here makes those casts throw
                // InvalidCastException.
                InsertSegment(value, new object[] { point, top, start, length, stackedValue }, segments, valueAxis);
                // Labels are queued in series order even though segments are drawn later in the
                // order they sit in the segments list.
                PointF anchor = ComputeLeaderPoint(source, top, barWidth, barSpacing, start, length);
                labels.Add(new object[] { seriesId, pointIndex, anchor });
            }
            // Segments are drawn only after every series of the category has been placed, in the
            // order InsertSegment left them in the list.
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint2 segmentPoint = (DataPoint2)segment[0];
                LayoutItem(context, segmentPoint, source, (float)segment[1], barWidth, barSpacing, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Date-axis version of the stacked layout: one band per integer slot, with each segment placed
    /// from the baseline computed by LayoutOverlappedBars.
    /// </summary>
    private static void LayoutStackedBars(RenderContext2 context, ChartModel2 source, float baseline, double origin)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int slotCount = LabelLayout3.ffw(range, maximum, minimum, source.__n9f14025af0065b30e47e23eb()) + 1;
        float slotHeight = source.cxv().axsx() / slotCount;
        float barWidth = source.cxv().axss(true, slotCount, 1);
        float barSpacing = source.cxv().axss();
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList categories = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            int categoryValue = int.Parse(categories[category].ToString());
            categoryValue = LabelLayout3.ffx(range, categoryValue, source.__n9f14025af0065b30e47e23eb());
            int slot = LabelLayout3.ffw(range, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), source.__n9f14025af0065b30e47e23eb());
            float slotTop = slotHeight * slot;
            float top = slotTop + gap / 2f;
            // No barWidth correction is applied here, unlike LayoutCategories, because each slot
            // holds a single band that every series shares.
            top = source.cxv().axst() - top;
            IList sortedSeries = seriesCollection.GetSortedCopy();
            for (int index = 0; index < sortedSeries.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[index];
                int seriesId = series.axvk();
                DataPointList points = series.axva();
                int pointIndex = category;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.ajuo())
                {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                double stackedValue;
                if (!MathUtil.avmu(ref value, out stackedValue, sortedSeries, index, pointIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }
                float length = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float end = (float)stackedValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float start;
                if (!valueAxis.__n2c624232cdd221771294dfbb())
                {
                    start = baseline + (end - length);
                }
                else
                {
                    start = baseline - (end - length);
                    length = -length;
                }
                InsertSegment(value, new object[] { point, top, start, length, stackedValue }, segments, valueAxis);
                PointF anchor = ComputeLeaderPoint(source, top, barWidth, barSpacing, start, length);
                labels.Add(new object[] { seriesId, pointIndex, anchor });
            }
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint2 segmentPoint = (DataPoint2)segment[0];
                LayoutItem(context, segmentPoint, source, (float)segment[1], barWidth, barSpacing, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Percent-stacked layout: each segment shows its share of the category total, so every
    /// non-empty category spans the same scale. It computes its baseline the same way as
    /// LayoutOverlappedBars.
    /// </summary>
    internal static void LayoutSeriesGroup(RenderContext2 context, ChartModel2 source, double origin, int categoryCount)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        float baseline;
        if (!source.cxr().__n2c624232cdd221771294dfbb())
        {
            baseline = source.cxv().axsr() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * source.cxv().axsv();
        }
        else
        {
            baseline = source.cxv().axsr() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * source.cxv().axsv();
        }
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
        {
            // Date category axes are handled by LayoutSeries with the baseline computed above.
            LayoutSeries(context, source, baseline, origin);
            return;
        }
        ArrayList labels = new ArrayList();
        float categoryHeight = source.cxv().axsx() / categoryCount;
        float barWidth = source.cxv().axss(true, categoryCount, 1);
        float barSpacing = source.cxv().axss();
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList sortedSeries = seriesCollection.GetSortedCopy();
            for (int index = 0; index < sortedSeries.Count; index++)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[index];
                int seriesId = series.axvk();
                float top = categoryHeight * category + gap / 2f;
                top = source.cxv().axst() - top;
                DataPointList points = series.axva();
                int pointIndex = category;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                if (point == null || point.ajuo() || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                // The category total comes from all sorted series at this point index; a zero
                // total would make every later division infinite or NaN, so the point is skipped
                // instead.
                double total = MathUtil.avmu(sortedSeries, pointIndex);
                if (total == 0d)
                {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                double stackedValue;
                // This avmu overload takes the value axis and total, so it works in percent terms;
                // a false result drops the point and its label.
                if (!MathUtil.avmu(ref value, out stackedValue, sortedSeries, index, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // Value becomes a percentage of the total before scaling: 25 of 200 is 12.5, and
                // with span 100 and axsv() 400 the length is 50.
                float length = (float)value * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float end = (float)stackedValue * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                float start;
                if (!valueAxis.__n2c624232cdd221771294dfbb())
                {
                    start = baseline + (end - length);
                }
                else
                {
                    start = baseline - (end - length);
                    length = -length;
                }
                // Same segment layout as the stacked paths: {point, top, start, length,
                // stackedValue}, unboxed by position when drawn.
                InsertSegment(value, new object[] { point, top, start, length, stackedValue }, segments, valueAxis);
                PointF anchor = ComputeLeaderPoint(source, top, barWidth, barSpacing, start, length);
                labels.Add(new object[] { seriesId, pointIndex, anchor });
            }
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint2 segmentPoint = (DataPoint2)segment[0];
                LayoutItem(context, segmentPoint, source, (float)segment[1], barWidth, barSpacing, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            // The cleared list is not reused; a new list is created for the next category.
            segments.Clear();
        }
        DrawLabels(context, source, labels);
    }
}
