/*
 * Works out screen positions for bar-style chart points, lays out each point's label through
 * ArrangeSliceLabels, and passes (series id, sample index, point) triples to DrawEntries.
 * PlaceSeriesPoints and PlaceGroupedBars are the entry points. Each hands off to a period-based
 * variant (PlaceStackedBars or PlaceRadialBars) when the category axis reports ScaleKind2.Date. In
 * those variants a category's x comes from its parsed period, not from its index. The first pair
 * puts series side by side within a category slot and scales height from referenceValue; the
 * second pair gives all series one shared slot and takes top and height from what MathHelper2.ayir
 * returns.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Places one bar per series in each category slot, with heights measured from referenceValue.
    /// Label state runs across the whole chart, and every entry is collected before a single
    /// DrawEntries call at the end.
    /// </summary>
    internal static void PlaceSeriesPoints(RenderContext context, ChartModel2 model, float baseline, double referenceValue, int categoryCount)
    {
        SeriesCollection seriesCollection = model.ahbx();
        int seriesCount = seriesCollection.Count;
        ValueRange valueAxis = model.ahbz();
        ValueRange categoryAxis = model.__n4a44dc15364204a80fe80e90();
        // Date category axes are positioned by period rather than by index, so that work goes to
        // PlaceStackedBars and nothing below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            PlaceStackedBars(context, model, baseline, referenceValue);
            return;
        }

        ArrayList entries = new ArrayList();
        // Each category gets an equal share of hlw(), and hlr is given the series count so a bar
        // leaves room for its neighbours. For example, hlw() = 600 with categoryCount = 4 gives a
        // 150-unit slot.
        float categoryWidth = model.ahcd().hlw() / categoryCount;
        float barWidth = model.ahcd().hlr(false, categoryCount, seriesCount);
        float depth = model.ahcd().hma();
        // __n670671cd97404156226e5079() is treated as a percentage of barWidth: a bar width of 20
        // and a value of 50 give a gap of 10, and half of it (5) indents the first bar.
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        // Declared outside both loops, so ArrangeSliceLabels carries this state from one category
        // to the next across the whole chart.
        double labelState = 1.0;
        int categoryIndex = 0;
        while (categoryIndex < categoryCount)
        {
            int category = categoryIndex;
            // When this model value exceeds 180, categories are visited from last to first. The
            // series loop below applies the same reversal, so the two orders always flip together.
            if (model.__nd029fa3a95e174a19934857f() > 180)
            {
                category = categoryCount - 1 - categoryIndex;
            }
            IList seriesList = seriesCollection.arxy();
            int seriesIndex = 0;
            while (seriesIndex < seriesList.Count)
            {
                int position = seriesIndex;
                if (model.__nd029fa3a95e174a19934857f() > 180)
                {
                    position = seriesList.Count - 1 - seriesIndex;
                }
                DataSeries series = (DataSeries)seriesList[position];
                int seriesId = series.mvo();
                // The series' position in the list picks its sub-slot. Reversal changes only the
                // visiting order, not the slot a series lands in.
                float seriesOffset = position * barWidth;
                float x = categoryWidth * category + gap / 2f + seriesOffset;
                // Worked example: categoryWidth 150, category 2, gap 10, position 1, barWidth 20
                // gives 300 + 5 + 20 = 325, which is then shifted by hlu().
                x = model.ahcd().hlu() + x;
                SampleCollection samples = series.mvd();
                int sampleIndex = category;
                // sampleIndex, not category, is what the stored entry records, so the reversed
                // index on this axis flag is also what DrawEntries sees.
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    sampleIndex = categoryCount - 1 - category;
                }
                DataPoint3 point = samples.GetSample(sampleIndex);
                // A point is skipped if it is missing or if either of its two flags is set.
                // Skipped points produce neither a label nor an entry.
                if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.ydx())
                {
                    double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
                    // The height is the gap between referenceValue and the transformed value, as a
                    // fraction of the axis span, scaled by hly(). With reference 0, value 25, span
                    // 100 and hly() 200, the height is −50. A zero span makes this division by
                    // zero in float.
                    float height = (float)(referenceValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                    if (valueAxis.__n44cb730c420480a0477b505a())
                    {
                        height = -height;
                    }
                    // NaN is passed where the stacked methods pass the previous value, because
                    // side-by-side bars have none.
                    ArrangeSliceLabels(context, point, model, x, barWidth, depth, baseline, height, double.NaN, ref labelState);
                    PointF labelPoint = ComputeOffset(model, x, barWidth, baseline, height);
                    // Each entry is a three-slot object array: series id, sample index, and a
                    // PointF. DrawEntries depends on this order and these types.
                    object[] objArray = new object[3];
                    objArray[0] = seriesId;
                    objArray[1] = sampleIndex;
                    objArray[2] = labelPoint;
                    entries.Add(objArray);
                }
                seriesIndex++;
            }
            categoryIndex++;
        }
        DrawEntries(context, model, entries);
    }

    /// <summary>
    /// The Date-axis counterpart of PlaceSeriesPoints. The slot count comes from the number of
    /// periods between the axis bounds, and each category is placed at the slot of its own period,
    /// so periods with no category are left empty.
    /// </summary>
    private static void PlaceStackedBars(RenderContext context, ChartModel2 model, float baseline, double referenceValue)
    {
        SeriesCollection seriesCollection = model.ahbx();
        int seriesCount = seriesCollection.Count;
        ValueRange valueAxis = model.ahbz();
        ValueRange categoryAxis = model.__n4a44dc15364204a80fe80e90();
        ArrayList entries = new ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        // The +1 counts both ends. If CountYearsBetween reports 4 between the bounds, there are 5
        // slots, and hlw() = 500 gives slots 100 wide.
        int periodCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae()) + 1;
        float periodWidth = model.ahcd().hlw() / periodCount;
        float barWidth = model.ahcd().hlr(false, periodCount, seriesCount);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        // The category list is built from the series collection's arxp() and not from the loop
        // range, so its Count sets how many categories are visited.
        ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), model.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        int categoryIndex = 0;
        while (categoryIndex < categoryCount)
        {
            int category = categoryIndex;
            if (model.__nd029fa3a95e174a19934857f() > 180)
            {
                category = categoryCount - 1 - categoryIndex;
            }
            // Each category's text must parse as an int; otherwise int.Parse throws
            // FormatException and the whole placement stops.
            int period = int.Parse(categories[category].ToString());
            period = LabelLayout2.TruncateToPeriod(scale, period, model.__n7a61b53701befdae0eeeffae());
            // The period is measured from the lower axis bound (minCategory), so the earliest
            // period gets slot 0. A period three steps after it lands at 3 × periodWidth.
            int periodIndex = LabelLayout2.CountYearsBetween(scale, period, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
            float categoryX = (float)(periodWidth * periodIndex);
            categoryX += model.ahcd().hlu() + gap / 2f;
            IList seriesList = seriesCollection.arxy();
            // Unlike PlaceSeriesPoints, label state restarts at 1.0 for every category here.
            double labelState = 1.0;
            int seriesIndex = 0;
            while (seriesIndex < seriesList.Count)
            {
                int position = seriesIndex;
                if (model.__nd029fa3a95e174a19934857f() > 180)
                {
                    position = seriesList.Count - 1 - seriesIndex;
                }
                DataSeries series = (DataSeries)seriesList[position];
                int seriesId = series.mvo();
                float seriesOffset = position * barWidth;
                float x = categoryX + seriesOffset;
                SampleCollection samples = series.mvd();
                int sampleIndex = category;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    sampleIndex = categoryCount - 1 - category;
                }
                DataPoint3 point = samples.GetSample(sampleIndex);
                if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.ydx())
                {
                    double value = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
                    float height = (float)(referenceValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                    if (valueAxis.__n44cb730c420480a0477b505a())
                    {
                        height = -height;
                    }
                    ArrangeSliceLabels(context, point, model, x, barWidth, depth, baseline, height, double.NaN, ref labelState);
                    PointF labelPoint = ComputeOffset(model, x, barWidth, baseline, height);
                    object[] objArray = new object[3];
                    objArray[0] = seriesId;
                    objArray[1] = sampleIndex;
                    objArray[2] = labelPoint;
                    entries.Add(objArray);
                }
                seriesIndex++;
            }
            categoryIndex++;
        }
        DrawEntries(context, model, entries);
    }

    /// <summary>
    /// Stacks all series into one slot per category. The baseline is worked out first because the
    /// Date branch needs it too. Labels and entries are gathered per category, and DrawEntries runs
    /// once for each category.
    /// </summary>
    internal static void PlaceGroupedBars(RenderContext context, ChartModel2 model, double referenceValue, int categoryCount)
    {
        SeriesCollection seriesCollection = model.ahbx();
        ValueRange valueAxis = model.ahbz();
        ValueRange categoryAxis = model.__n4a44dc15364204a80fe80e90();
        float baseline = 0.0f;
        // The baseline is where the zero line sits within the plot height. With the flag clear,
        // min −20, max 80 and hly() 200 give |−20/100| × 200 = 40, so the baseline is hlv() − 40.
        // With the flag set, the max bound is used instead.
        if (!model.ahbz().__n44cb730c420480a0477b505a())
        {
            baseline = model.ahcd().hlv() - (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * model.ahcd().hly();
        }
        else
        {
            baseline = model.ahcd().hlv() - (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * model.ahcd().hly();
        }
        // PlaceRadialBars gets the baseline computed above. It does not recompute it.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            PlaceRadialBars(context, model, baseline, referenceValue);
            return;
        }

        ArrayList entries = new ArrayList();
        float categoryWidth = model.ahcd().hlw() / categoryCount;
        // A series count of 1 is passed because stacked series share one bar rather than dividing
        // the slot.
        float barWidth = model.ahcd().hlr(false, categoryCount, 1);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        int categoryIndex = 0;
        while (categoryIndex < categoryCount)
        {
            int category = categoryIndex;
            if (model.__nd029fa3a95e174a19934857f() > 180)
            {
                category = categoryCount - 1 - categoryIndex;
            }
            // Every series in this category shares this x; only top and height tell them apart.
            float x = model.ahcd().hlu() + categoryWidth * category + gap / 2f;
            // Collects label work for this category so labels can be arranged in the order
            // InsertEntry gives, rather than series order.
            ArrayList pending = new ArrayList();
            IList seriesList = seriesCollection.arxy();
            int seriesIndex = 0;
            // The series loop is not reversed here, so stacking always runs in list order, which
            // ayir receives as seriesIndex.
            while (seriesIndex < seriesList.Count)
            {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesId = series.mvo();
                SampleCollection samples = series.mvd();
                int sampleIndex = category;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    sampleIndex = categoryCount - 1 - sampleIndex;
                }
                DataPoint3 point = samples.GetSample(sampleIndex);
                if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.ydx())
                {
                    double value = point.__n8527a891e224136950ff32ca();
                    double previous;
                    // ayir may change value and sets previous, working from the earlier series at
                    // this sample and the axis bounds. A false result drops the point from both
                    // labels and drawing.
                    bool stacked = MathHelper2.ayir(ref value, out previous, seriesList, seriesIndex, sampleIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                    if (stacked)
                    {
                        // Both heights use the same span scaling. With span 100 and hly() 200,
                        // value 30 becomes 60 and previous 50 becomes 100.
                        float height = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                        float previousHeight = (float)previous / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                        float top;
                        // Continuing the example with the flag clear: top = baseline − (100 − 60)
                        // = baseline − 40, and height becomes −60. With the flag set, top =
                        // baseline + 40 and height stays 60.
                        if (valueAxis.__n44cb730c420480a0477b505a())
                        {
                            top = baseline + (previousHeight - height);
                        }
                        else
                        {
                            top = baseline - (previousHeight - height);
                            height = -height;
                        }
                        // Slots 1–3 hold boxed floats and slot 4 a boxed double. The unboxing
                        // casts in the label loop must match these types exactly, or an
                        // InvalidCastException is thrown.
                        object[] pendingEntry = new object[5];
                        pendingEntry[0] = point;
                        pendingEntry[1] = x;
                        pendingEntry[2] = top;
                        pendingEntry[3] = height;
                        pendingEntry[4] = previous;
                        // InsertEntry is given the value and the axis as well as the entry, so
                        // pending's order can differ from the order series were visited.
                        InsertEntry(value, pendingEntry, pending, valueAxis);
                        PointF anchor = ComputeAnchor(model, x, barWidth, depth, top, height);
                        object[] objArray = new object[3];
                        objArray[0] = seriesId;
                        objArray[1] = sampleIndex;
                        objArray[2] = anchor;
                        entries.Add(objArray);
                    }
                }
                seriesIndex++;
            }
            // Label state restarts for each category and moves forward through pending in its
            // stored order.
            double labelState = 1.0;
            int pendingIndex = 0;
            while (pendingIndex < pending.Count)
            {
                object[] pendingEntry = (object[])pending[pendingIndex];
                DataPoint3 pendingPoint = (DataPoint3)pendingEntry[0];
                ArrangeSliceLabels(context, pendingPoint, model, (float)pendingEntry[1], barWidth, depth, (float)pendingEntry[2], (float)pendingEntry[3], (double)pendingEntry[4], ref labelState);
                pendingIndex++;
            }
            pending.Clear();
            // Entries are drawn and then cleared for each category, so each DrawEntries call sees
            // only this category's anchors.
            DrawEntries(context, model, entries);
            entries.Clear();
            categoryIndex++;
        }
    }

    /// <summary>
    /// The Date-axis counterpart of PlaceGroupedBars. Slots are periods between the axis bounds, as
    /// in PlaceStackedBars, while stacking, label ordering and per-category drawing follow
    /// PlaceGroupedBars.
    /// </summary>
    private static void PlaceRadialBars(RenderContext context, ChartModel2 model, float baseline, double referenceValue)
    {
        SeriesCollection seriesCollection = model.ahbx();
        ValueRange valueAxis = model.ahbz();
        ValueRange categoryAxis = model.__n4a44dc15364204a80fe80e90();
        ArrayList entries = new ArrayList();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int periodCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, model.__n7a61b53701befdae0eeeffae()) + 1;
        float periodWidth = model.ahcd().hlw() / periodCount;
        // The series count is 1 here as well, because stacked series share the single bar in each
        // period slot.
        float barWidth = model.ahcd().hlr(false, periodCount, 1);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), model.__n7a61b53701befdae0eeeffae());
        int categoryCount = categories.Count;
        int categoryIndex = 0;
        while (categoryIndex < categoryCount)
        {
            int category = categoryIndex;
            if (model.__nd029fa3a95e174a19934857f() > 180)
            {
                category = categoryCount - 1 - categoryIndex;
            }
            // Category text must parse as an integer period; otherwise int.Parse throws
            // FormatException.
            int period = int.Parse(categories[category].ToString());
            period = LabelLayout2.TruncateToPeriod(scale, period, model.__n7a61b53701befdae0eeeffae());
            int periodIndex = LabelLayout2.CountYearsBetween(scale, period, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
            float periodOffset = (float)(periodWidth * periodIndex);
            // For example, periodWidth 100 at periodIndex 2 with a gap of 10 gives hlu() + 5 +
            // 200.
            float x = model.ahcd().hlu() + gap / 2f + periodOffset;
            ArrayList pending = new ArrayList();
            IList seriesList = seriesCollection.arxy();
            int seriesIndex = 0;
            while (seriesIndex < seriesList.Count)
            {
                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesId = series.mvo();
                SampleCollection samples = series.mvd();
                int sampleIndex = category;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    sampleIndex = categoryCount - 1 - sampleIndex;
                }
                DataPoint3 point = samples.GetSample(sampleIndex);
                if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.ydx())
                {
                    double value = point.__n8527a891e224136950ff32ca();
                    double previous;
                    bool stacked = MathHelper2.ayir(ref value, out previous, seriesList, seriesIndex, sampleIndex, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                    if (stacked)
                    {
                        float height = (float)value / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                        float previousHeight = (float)previous / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hly();
                        float top;
                        if (valueAxis.__n44cb730c420480a0477b505a())
                        {
                            top = baseline + (previousHeight - height);
                        }
                        else
                        {
                            top = baseline - (previousHeight - height);
                            height = -height;
                        }
                        object[] pendingEntry = new object[5];
                        pendingEntry[0] = point;
                        pendingEntry[1] = x;
                        pendingEntry[2] = top;
                        pendingEntry[3] = height;
                        pendingEntry[4] = previous;
                        InsertEntry(value, pendingEntry, pending, valueAxis);
                        PointF anchor = ComputeAnchor(model, x, barWidth, depth, top, height);
                        object[] objArray = new object[3];
                        objArray[0] = seriesId;
                        objArray[1] = sampleIndex;
                        objArray[2] = anchor;
                        entries.Add(objArray);
                    }
                }
                seriesIndex++;
            }
            // After all series in this period slot are stacked, labels are arranged from pending
            // with fresh state, exactly as in PlaceGroupedBars.
            double labelState = 1.0;
            int pendingIndex = 0;
            while (pendingIndex < pending.Count)
            {
                object[] pendingEntry = (object[])pending[pendingIndex];
                DataPoint3 pendingPoint = (DataPoint3)pendingEntry[0];
                ArrangeSliceLabels(context, pendingPoint, model, (float)pendingEntry[1], barWidth, depth, (float)pendingEntry[2], (float)pendingEntry[3], (double)pendingEntry[4], ref labelState);
                pendingIndex++;
            }
            pending.Clear();
            // Drawn per category and then cleared, so anchors from one category never reach the
            // next call.
            DrawEntries(context, model, entries);
            entries.Clear();
            categoryIndex++;
        }
    }
}
