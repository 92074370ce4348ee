/*
 * Works out where value labels go for stacked bar segments in each category or date period, in an
 * absolute form and in a form scaled by each value's share of a per-group sum. Each entry point
 * first fixes the axis line. It then walks the categories itself, or hands off to a date-period
 * walker when the x range's __n4e07408562bedb8b60ce05c1() kind is ScaleKind2.Date. Every visible
 * sample becomes a five-element segment array, which InsertSegmentSorted keeps ordered before
 * LayoutLabels runs on it. Outside-label points gather across all groups and reach DrawLabels
 * once, at the very end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Lays out labels for absolute-value segments, one slot per category. scale is passed on to
    /// the date path but is not otherwise read here.
    /// </summary>
    internal static void LayoutClusteredBars(RenderContext context, ChartModel2 model, double scale, int categoryCount)
    {
        SeriesCollection Chart = model.ahbx();
        ValueRange yDataRange = model.ahbz();
        ValueRange xDataRange = model.__n4a44dc15364204a80fe80e90();
        float cxAxisYValue = 0;

        // When the y range's __n44cb730c420480a0477b505a() flag is set, segments are measured back
        // from hlu() + hlw() instead of from hlu(). The start and length branches further down
        // depend on this choice of origin.
        if (yDataRange.__n44cb730c420480a0477b505a() == true)
        {
            cxAxisYValue = model.ahcd().hlu() + model.ahcd().hlw();
        }
        else
        {
            cxAxisYValue = model.ahcd().hlu();
        }
        // Date ranges are placed by period rather than by category index, so the whole layout
        // moves to LayoutStackedBars and nothing below runs.
        if (xDataRange.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            LayoutStackedBars(context, model, cxAxisYValue, scale);
            return;
        }
        ArrayList labels = new ArrayList();
        // Each category gets an equal slot. For example, hly() = 300 with 3 categories gives slots
        // 100 wide.
        float width = model.ahcd().hly() / (float)categoryCount;
        float barWidth = model.ahcd().hlr(true, categoryCount, 1);
        float depth = model.ahcd().hma();
        // The gap is a percentage of the bar width. For example, barWidth 60 and a model
        // percentage of 20 give a gap of 12, and half of it (6) is added before the bar.
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        for (int i = 0; i < categoryCount; i++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = Chart.arxy();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries seriesInfo = (DataSeries)seriesList[j];
                int index = seriesInfo.mvo();
                float position = width * (float)i + gap / 2f;
                // The offset is measured backward from hlv(). With the numbers above, category 1
                // sits at hlv() - (100 + 6) = hlv() - 106. The value is the same for every series
                // in the category.
                position = model.ahcd().hlv() - position;
                SampleCollection category = seriesInfo.mvd();
                int group = i;
                // A reversed x range reads samples from the other end. With 5 categories, slot 0
                // shows sample 4.
                if (xDataRange.__n44cb730c420480a0477b505a())
                {
                    group = categoryCount - 1 - group;
                }
                DataPoint3 dataPoint = category.GetSample(group);
                // Missing samples, and samples whose __n5feceb66ffc86f38d952786c() or ydx() flag
                // is set, produce neither a segment nor a label.
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.ydx())
                {
                    continue;
                }
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total;
                // ayir may change value and supplies total for this series at this group. When it
                // returns false the sample is skipped entirely.
                if (!MathHelper2.ayir(ref value, out total, seriesList, j, group, yDataRange.__nb17ef6d19c7a5b1ee83b907c(), yDataRange.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }
                float length;
                // Only the first series subtracts the range's __nf5ca38f748a1d6eaf726b8a4() value.
                // Later series are scaled from zero, because their position comes from total.
                // Example: with a span of 0 to 100, hlw() = 400 and value 25, the length is 100.
                if (j == 0)
                {
                    length = (float)(value - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                }
                else
                {
                    length = (float)value / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                }
                // The end point comes from total. With total 60 in the same example, end = 240.
                float end = (float)(total - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float start;
                // In the flagged case, start is pulled back from the axis and the length is
                // negated, so start + length still lands on the total's position. Otherwise start
                // = axis + 240 - 100 = axis + 140.
                if (yDataRange.__n44cb730c420480a0477b505a())
                {
                    start = cxAxisYValue - (end - length);
                    length = -length;
                }
                else
                {
                    start = cxAxisYValue + (end - length);
                }
                // The segment array layout is [0] sample, [1] position, [2] start, [3] length, [4]
                // total. InsertSegmentSorted and the LayoutLabels loop read these slots by index.
                object[] segment = new object[5] { dataPoint, position, start, length, total };
                InsertSegmentSorted(value, segment, segments, yDataRange);
                PointF labelPoint = GetOutsideLabelPoint(model, position, barWidth, depth, start, length);
                // Label entries carry the series index, the sample index and the outside point.
                // They accumulate across every category, unlike segments.
                object[] label = new object[3] { index, group, labelPoint };
                labels.Add(label);
            }
            // Segments reach LayoutLabels in the order set by InsertSegmentSorted, that is,
            // ascending by start + length.
            for (int k = 0; k < segments.Count; k++)
            {
                object[] array = (object[])segments[k];
                DataPoint3 dataPoint = (DataPoint3)array[0];
                LayoutLabels(context, dataPoint, model, (float)array[1], barWidth, depth, (float)array[2], (float)array[3], (double)array[4]);
            }
            // The list is created anew each category, so clearing here only releases its entries.
            segments.Clear();
        }
        // Outside labels are drawn once, after every category has been placed.
        DrawLabels(context, model, labels);
    }

    /// <summary>
    /// Date-scaled counterpart of LayoutClusteredBars. Slots are periods between the x range's
    /// bounds, and group values come from CollectChildLists. The length and end arithmetic matches
    /// the category version.
    /// </summary>
    private static void LayoutStackedBars(RenderContext context, ChartModel2 model, float axisPosition, double scale)
    {
        SeriesCollection Chart = model.ahbx();
        ValueRange yDataRange = model.ahbz();
        ValueRange xDataRange = model.__n4a44dc15364204a80fe80e90();
        ArrayList labels = new ArrayList();
        int iStart = (int)xDataRange.__nb17ef6d19c7a5b1ee83b907c();
        int iEnd = (int)xDataRange.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scaleInfo = xDataRange.__nd4735e3a265e16eee03f5971();
        // The count from CountYearsBetween is inclusive, hence the + 1. A count of 4 gives 5
        // slots, each hly() / 5 wide.
        int periodCount = LabelLayout2.CountYearsBetween(scaleInfo, iStart, iEnd, model.__n7a61b53701befdae0eeeffae()) + 1;
        float width = model.ahcd().hly() / (float)periodCount;
        float barWidth = model.ahcd().hlr(true, periodCount, 1);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        // Each group entry is later parsed as an integer, so its ToString() must yield an int.
        // Anything else makes int.Parse throw a FormatException.
        ArrayList groups = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), model.__n7a61b53701befdae0eeeffae());
        int groupCount = groups.Count;
        for (int j = 0; j < groupCount; j++)
        {
            ArrayList segments = new ArrayList();
            int period = int.Parse(groups[j].ToString());
            // The parsed value is truncated to its period before the slot is counted, so that
            // values inside one period share a slot.
            period = LabelLayout2.TruncateToPeriod(scaleInfo, period, model.__n7a61b53701befdae0eeeffae());
            // The slot index is the count from this period to the range's
            // __nf5ca38f748a1d6eaf726b8a4() bound. It sets the offset exactly as the category
            // index does in the other path.
            int slot = LabelLayout2.CountYearsBetween(scaleInfo, period, (int)xDataRange.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
            float offset = width * (float)slot;
            float position = offset + gap / 2f;
            position = model.ahcd().hlv() - position;
            IList seriesList = Chart.arxy();
            for (int k = 0; k < seriesList.Count; k++)
            {
                DataSeries seriesInfo = (DataSeries)seriesList[k];
                int index = seriesInfo.mvo();
                SampleCollection category = seriesInfo.mvd();
                int group = j;
                // Reversal here uses the number of collected groups, not the number of period
                // slots.
                if (xDataRange.__n44cb730c420480a0477b505a())
                {
                    group = groupCount - 1 - group;
                }
                DataPoint3 dataPoint = category.GetSample(group);
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.ydx())
                {
                    continue;
                }
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total;
                if (!MathHelper2.ayir(ref value, out total, seriesList, k, group, yDataRange.__nb17ef6d19c7a5b1ee83b907c(), yDataRange.__nf5ca38f748a1d6eaf726b8a4()))
                {
                    continue;
                }
                // As in the category variant, only the first series and the total are measured
                // from the axis minimum.
                float length = (float)(value - (k == 0 ? yDataRange.__nf5ca38f748a1d6eaf726b8a4() : 0d)) / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                // As in the category path, end comes from total, and start below is end minus
                // length, kept on the axis side set by the flag.
                float end = (float)(total - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float start;
                if (yDataRange.__n44cb730c420480a0477b505a())
                {
                    start = axisPosition - (end - length);
                    length = -length;
                }
                else
                {
                    start = axisPosition + (end - length);
                }
                // Same five-slot layout as the category path, ordered by InsertSegmentSorted.
                object[] segment = new object[5] { dataPoint, position, start, length, total };
                InsertSegmentSorted(value, segment, segments, yDataRange);
                PointF labelPoint = GetOutsideLabelPoint(model, position, barWidth, depth, start, length);
                object[] label = new object[3] { index, group, labelPoint };
                labels.Add(label);
            }
            for (int m = 0; m < segments.Count; m++)
            {
                object[] valueRect = (object[])segments[m];
                DataPoint3 dataPoint = (DataPoint3)valueRect[0];
                LayoutLabels(context, dataPoint, model, (float)valueRect[1], barWidth, depth, (float)valueRect[2], (float)valueRect[3], (double)valueRect[4]);
            }
            segments.Clear();
        }
        // All labels for all periods are drawn together.
        DrawLabels(context, model, labels);
    }

    /// <summary>
    /// Percentage counterpart of LayoutClusteredBars. Each value is scaled by 100 over the sum of
    /// its group before being mapped onto hlw().
    /// </summary>
    internal static void LayoutClusteredLabels(RenderContext context, ChartModel2 model, double scale, int categoryCount)
    {
        SeriesCollection Chart = model.ahbx();
        ValueRange yDataRange = model.ahbz();
        ValueRange xDataRange = model.__n4a44dc15364204a80fe80e90();
        float cxAxisYValue = 0;

        // The axis lies a fraction of hlw() past hlu(). For example, bounds -20 and 80 (span 100)
        // with hlw() = 400 give hlu() + 0.2 * 400 = hlu() + 80 in the unflagged case, or hlu() +
        // 0.8 * 400 when flagged.
        if (yDataRange.__n44cb730c420480a0477b505a() == true)
        {
            cxAxisYValue = model.ahcd().hlu() + (float)Math.Abs(yDataRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4())) * model.ahcd().hlw();
        }
        else
        {
            cxAxisYValue = model.ahcd().hlu() + (float)Math.Abs(yDataRange.__nf5ca38f748a1d6eaf726b8a4() / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4())) * model.ahcd().hlw();
        }
        if (xDataRange.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            LayoutStackedLabels(context, model, cxAxisYValue, scale);
            return;
        }
        ArrayList labels = new ArrayList();
        float width = model.ahcd().hly() / (float)categoryCount;
        float barWidth = model.ahcd().hlr(true, categoryCount, 1);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        for (int i = 0; i < categoryCount; i++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = Chart.arxy();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries seriesInfo = (DataSeries)seriesList[j];
                int index = seriesInfo.mvo();
                float position = width * (float)i + gap / 2f;
                position = model.ahcd().hlv() - position;
                SampleCollection category = seriesInfo.mvd();
                int group = i;
                if (xDataRange.__n44cb730c420480a0477b505a())
                {
                    group = categoryCount - 1 - group;
                }
                DataPoint3 dataPoint = category.GetSample(group);
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.ydx())
                {
                    continue;
                }
                // The per-group sum feeds every length below. A zero sum is skipped, since
                // dividing by it would give infinities or NaN.
                double sum = MathHelper2.ayir(seriesList, group);
                if (sum == 0d)
                {
                    continue;
                }
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total;
                // This ayir overload takes the whole range and the sum, and like the other it can
                // veto the sample.
                if (!MathHelper2.ayir(ref value, out total, seriesList, j, group, yDataRange, sum))
                {
                    continue;
                }
                // Example: value 30 with sum 120 is 25 percent; over a span of 100 with hlw() =
                // 400 that gives a length of 100. Unlike the absolute path, no series subtracts a
                // bound.
                float length = (float)value * 100f / (float)sum / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float end = (float)total * 100f / (float)sum / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float start;
                if (yDataRange.__n44cb730c420480a0477b505a())
                {
                    start = cxAxisYValue - (end - length);
                    length = -length;
                }
                else
                {
                    start = cxAxisYValue + (end - length);
                }
                object[] segment = new object[5] { dataPoint, position, start, length, total };
                InsertSegmentSorted(value, segment, segments, yDataRange);
                PointF labelPoint = GetOutsideLabelPoint(model, position, barWidth, depth, start, length);
                object[] label = new object[3] { index, group, labelPoint };
                labels.Add(label);
            }
            for (int k = 0; k < segments.Count; k++)
            {
                object[] array = (object[])segments[k];
                DataPoint3 dataPoint = (DataPoint3)array[0];
                LayoutLabels(context, dataPoint, model, (float)array[1], barWidth, depth, (float)array[2], (float)array[3], (double)array[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, model, labels);
    }

    /// <summary>
    /// Date-scaled percentage layout. Its period slots follow LayoutStackedBars, and its sum-based
    /// scaling follows LayoutClusteredLabels.
    /// </summary>
    private static void LayoutStackedLabels(RenderContext context, ChartModel2 model, float axisPosition, double scale)
    {
        SeriesCollection Chart = model.ahbx();
        ValueRange yDataRange = model.ahbz();
        ValueRange xDataRange = model.__n4a44dc15364204a80fe80e90();
        ArrayList labels = new ArrayList();
        int iStart = (int)xDataRange.__nb17ef6d19c7a5b1ee83b907c();
        int iEnd = (int)xDataRange.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scaleInfo = xDataRange.__nd4735e3a265e16eee03f5971();
        int periodCount = LabelLayout2.CountYearsBetween(scaleInfo, iStart, iEnd, model.__n7a61b53701befdae0eeeffae()) + 1;
        float width = model.ahcd().hly() / (float)periodCount;
        float barWidth = model.ahcd().hlr(true, periodCount, 1);
        float depth = model.ahcd().hma();
        float gap = barWidth * model.__n670671cd97404156226e5079() / 100f;
        ArrayList groups = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), model.__n7a61b53701befdae0eeeffae());
        int groupCount = groups.Count;
        for (int j = 0; j < groupCount; j++)
        {
            ArrayList segments = new ArrayList();
            int period = int.Parse(groups[j].ToString());
            period = LabelLayout2.TruncateToPeriod(scaleInfo, period, model.__n7a61b53701befdae0eeeffae());
            int slot = LabelLayout2.CountYearsBetween(scaleInfo, period, (int)xDataRange.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
            float offset = width * (float)slot;
            float position = offset + gap / 2f;
            position = model.ahcd().hlv() - position;
            IList seriesList = Chart.arxy();
            for (int k = 0; k < seriesList.Count; k++)
            {
                DataSeries seriesInfo = (DataSeries)seriesList[k];
                int index = seriesInfo.mvo();
                SampleCollection category = seriesInfo.mvd();
                int group = j;
                if (xDataRange.__n44cb730c420480a0477b505a())
                {
                    group = groupCount - 1 - group;
                }
                DataPoint3 dataPoint = category.GetSample(group);
                if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.ydx())
                {
                    continue;
                }
                // Groups whose sum is zero contribute no segments or labels.
                double sum = MathHelper2.ayir(seriesList, group);
                if (sum == 0d)
                {
                    continue;
                }
                double value = dataPoint.__n8527a891e224136950ff32ca();
                double total;
                if (!MathHelper2.ayir(ref value, out total, seriesList, k, group, yDataRange, sum))
                {
                    continue;
                }
                // Length and end use the same value * 100 / sum scaling as the category percentage
                // path.
                float length = (float)value * 100f / (float)sum / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float end = (float)total * 100f / (float)sum / (float)(yDataRange.__nb17ef6d19c7a5b1ee83b907c() - yDataRange.__nf5ca38f748a1d6eaf726b8a4()) * model.ahcd().hlw();
                float start;
                if (yDataRange.__n44cb730c420480a0477b505a())
                {
                    start = axisPosition - (end - length);
                    length = -length;
                }
                else
                {
                    start = axisPosition + (end - length);
                }
                object[] segment = new object[5] { dataPoint, position, start, length, total };
                InsertSegmentSorted(value, segment, segments, yDataRange);
                PointF labelPoint = GetOutsideLabelPoint(model, position, barWidth, depth, start, length);
                object[] label = new object[3] { index, group, labelPoint };
                labels.Add(label);
            }
            for (int m = 0; m < segments.Count; m++)
            {
                object[] valueRect = (object[])segments[m];
                DataPoint3 dataPoint = (DataPoint3)valueRect[0];
                LayoutLabels(context, dataPoint, model, (float)valueRect[1], barWidth, depth, (float)valueRect[2], (float)valueRect[3], (double)valueRect[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, model, labels);
    }

    /// <summary>
    /// Keeps the segments of one group sorted ascending by their far edge (start + length). The
    /// first segment goes straight in, and a segment beyond every existing edge is appended on the
    /// last pass.
    /// </summary>
    private static void InsertSegmentSorted(double value, object[] segment, ArrayList segments, ValueRange range)
    {
        range.ozg();
        // The edge uses slots 2 and 3, so a negated length already gives the lower edge in the
        // flagged case.
        float end = (float)segment[2] + (float)segment[3];
        if (segments.Count == 0)
        {
            segments.Add(segment);
            return;
        }
        for (int i = 0; i < segments.Count; i++)
        {
            object[] array = (object[])segments[i];
            float currentEnd = (float)array[2] + (float)array[3];
            // The new segment goes in front of the first one whose edge is greater.
            if (end < currentEnd)
            {
                segments.Insert(i, segment);
                return;
            }
            // Ties depend on the sign and the range flag. When flagged, a non-negative value goes
            // before the tied segment and a negative one after. When unflagged, a negative value
            // goes before and a non-negative one after.
            if (end == currentEnd)
            {
                if (range.__n44cb730c420480a0477b505a())
                {
                    if (value >= 0.0)
                    {
                        segments.Insert(i, segment);
                        return;
                    }
                    segments.Insert(i + 1, segment);
                    return;
                }
                if (value < 0.0)
                {
                    segments.Insert(i, segment);
                    return;
                }
                segments.Insert(i + 1, segment);
                return;
            }
            // Reached only when the new edge exceeds every existing one, so the segment ends up
            // last.
            if (i == segments.Count - 1)
            {
                segments.Add(segment);
                return;
            }
        }
    }
}
