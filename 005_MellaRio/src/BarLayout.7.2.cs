/*
 * Computes where stacked bar segments go and feeds them to label layout. Each entry point walks
 * every category, or every date in the date overloads, and for each series' data point finds a
 * position across the categories, a begin coordinate and signed length along the value axis, and
 * the stack end value. LayoutBars scales values against the value axis minimum and maximum.
 * DrawBars first turns each value into a percentage of its category total and measures from a
 * baseline at value zero. Per category, segments are kept ordered by end coordinate through
 * InsertSegment and passed in that order to LayoutSeriesLabels, while (series index, point index,
 * offset point) triples from all categories go to DrawLabelList once at the end.
 */
using System;

using System.Collections;

using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// Lays out one group of stacked segments per category index from 0 to categoryCount - 1,
    /// taking the series in list order; the total argument is only forwarded to the date overload.
    /// </summary>
    internal static void LayoutBars(RenderContext2 context, ChartModel4 chart, double total, int categoryCount)
    {
        SeriesCollection seriesMap = chart.ahcs();
        ChartSeries2 valueAxis = chart.ahcu();
        ChartSeries2 categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        // When the value axis flag __n44cb730c420480a0477b505a is set, segments grow backwards
        // from the far end, so the baseline moves from hmp() to hmp() + hmr(); this pairs with the
        // subtracted offset and negated length further down.
        float baseline;
        if (chart.ahcu().__n44cb730c420480a0477b505a())
        {
            baseline = chart.ahcy().hmp() + chart.ahcy().hmr();
        }
        else
        {
            baseline = chart.ahcy().hmp();
        }
        // Category axes that report LabelPosition2.fcla take a separate path that places bars by
        // date slot instead of by equal category steps; nothing below runs for them.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.fcla)
        {
            LayoutBars(context, chart, baseline, total);
            return;
        }
        ArrayList arylist = new ArrayList();
        // Each category gets an equal share of hmt(): with hmt() = 300 and 3 categories, each step
        // yincres is 100.
        float yincres = chart.ahcy().hmt() / categoryCount;
        float barspace = chart.ahcy().hmm(true, categoryCount, 1);
        float baroffs = chart.ahcy().hmv();
        // The bar thickness is the percentage from __n670671cd97404156226e5079 applied to the
        // per-category space; for example barspace 80 at 50 gives barw 40.
        float barw = barspace * chart.__n670671cd97404156226e5079() / 100f;
        for (int count = 0; count < categoryCount; count++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = seriesMap.aryt();
            for (int k = 0; k < seriesList.Count; k++)
            {
                ChartModel3 seriesModel = (ChartModel3)seriesList[k];
                int seriesIndex = seriesModel.mwj();
                // The position is the step start plus half the bar thickness, measured back from
                // hmq(): with yincres 100, barw 40 and count 2 this is 220, stored as hmq() - 220,
                // so higher category indexes move further from hmq().
                float currpos = yincres * count + barw / 2f;
                currpos = chart.ahcy().hmq() - currpos;
                DataPointCollection2 series = seriesModel.mvy();
                // When the category axis flag is set, category order is reversed: with 5
                // categories, loop index 0 reads point 4 while still being placed at position 0.
                // The same li is stored with the label data, so labels stay tied to the point
                // index that was read.
                int li = count;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    li = categoryCount - 1 - li;
                }
                DataPoint3 point = series.GetAt(li);
                // Missing points, and points for which either flag check returns true, produce
                // neither a segment nor a label entry.
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.yes())
                {
                    continue;
                }
                double val = point.__n8527a891e224136950ff32ca();
                double endValue;
                // ayjm receives val by ref and may replace it, and it sets endValue to the stack
                // end; a false result drops this point entirely, including its label entry.
                bool stacked = MathHelper.ayjm(ref val, out endValue, seriesList, k, li, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                if (!stacked)
                {
                    continue;
                }
                float barLength;
                // The series at list index 0 is measured from the axis minimum, later ones as a
                // plain length of val. Example with minimum 0, maximum 100 and hmr() 200: a later
                // series with val 20 gives a length of 40.
                if (k != 0)
                {
                    barLength = (float)val / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                }
                else
                {
                    barLength = (float)(val - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                }
                // The end is measured from the axis minimum, so endLength - barLength is where the
                // segment starts relative to the baseline; with an end value of 50 in the example
                // above, endLength is 100 and the segment spans baseline + 60 to baseline + 100.
                float endLength = (float)(endValue - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float barBegin;
                // With the value axis flag set, the start is mirrored below the baseline and the
                // length turned negative, so begin plus length still lands on the stack end;
                // InsertSegment orders segments by that sum.
                if (!valueAxis.__n44cb730c420480a0477b505a())
                {
                    barBegin = baseline + (endLength - barLength);
                }
                else
                {
                    barBegin = baseline - (endLength - barLength);
                    barLength = -barLength;
                }
                // Segment record read back by index in the label loop and in InsertSegment: point,
                // category position, begin, signed length, stack end value. The element types must
                // match the casts there, float for entries 1 to 3 and double for entry 4.
                object[] la = new object[5];
                la[0] = point;
                la[1] = (object)currpos;
                la[2] = (object)barBegin;
                la[3] = (object)barLength;
                la[4] = (object)endValue;
                InsertSegment(val, la, segments, valueAxis);
                // Label anchor for this segment, kept with the series index and point index for
                // the single DrawLabelList call after all categories.
                PointF perim = ComputeOffsetPoint(chart, currpos, barspace, baroffs, barBegin, barLength);
                object[] horizmap = new object[3];
                horizmap[0] = (object)seriesIndex;
                horizmap[1] = (object)li;
                horizmap[2] = (object)perim;
                arylist.Add(horizmap);
            }
            // Segments of this category are labelled in ascending end order as arranged by
            // InsertSegment, which need not match series order.
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 segmentPoint = (DataPoint3)segment[0];
                LayoutSeriesLabels(context, segmentPoint, chart, (float)segment[1], barspace, baroffs, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabelList(context, chart, arylist);
    }

    /// <summary>
    /// Date variant of the category layout: the category axis maximum and minimum, both cast to
    /// int, define a run of date slots, and each data point is placed in the slot of its own date
    /// rather than at its list index.
    /// </summary>
    private static void LayoutBars(RenderContext2 context, ChartModel4 chart, float baseline, double total)
    {
        SeriesCollection seriesMap = chart.ahcs();
        ChartSeries2 valueAxis = chart.ahcu();
        ChartSeries2 categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        ArrayList arylist = new ArrayList();
        int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 mode = categoryAxis.__nd4735e3a265e16eee03f5971();
        // Slots are counted inclusively, so when GetDateDifference reports 4 between maximum and
        // minimum there are 5 slots, each hmt() / 5 high.
        int slotCount = ChartRenderer4.GetDateDifference(mode, maxDate, minDate, chart.__n7a61b53701befdae0eeeffae()) + 1;
        float yincres = chart.ahcy().hmt() / slotCount;
        float barspace = chart.ahcy().hmm(true, slotCount, 1);
        float baroffs = chart.ahcy().hmv();
        float barw = barspace * chart.__n670671cd97404156226e5079() / 100f;
        // Dates come from the series collection flattened into one list, and its length drives the
        // loop rather than slotCount, so some slots can stay empty and dates truncated to the same
        // slot share a position.
        ArrayList dates = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
        int dateCount = dates.Count;
        for (int count = 0; count < dateCount; count++)
        {
            ArrayList segments = new ArrayList();
            // The date text must parse as an integer, or int.Parse throws FormatException. With
            // the category axis flag set, the date is read from the mirrored index, matching li
            // below.
            int dateValue = int.Parse(dates[categoryAxis.__n44cb730c420480a0477b505a() ? dateCount - 1 - count : count].ToString());
            dateValue = ChartRenderer4.TruncateDatePart(mode, dateValue, chart.__n7a61b53701befdae0eeeffae());
            // The slot is the difference from the axis minimum after truncating the date to the
            // scale mode, mirrored when the category axis flag is set: with 5 slots, a date 3
            // units past the minimum lands in slot 3, or slot 1 when mirrored.
            int slot = ChartRenderer4.GetDateDifference(mode, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                slot = slotCount - 1 - slot;
            }
            // Unlike the category layout, the position is computed once per date, because it
            // depends only on the slot.
            float barStart = (float)(yincres * slot);
            float currpos = barStart + barw / 2f;
            currpos = chart.ahcy().hmq() - currpos;
            IList seriesList = seriesMap.aryt();
            for (int k = 0; k < seriesList.Count; k++)
            {
                ChartModel3 seriesModel = (ChartModel3)seriesList[k];
                int seriesIndex = seriesModel.mwj();
                DataPointCollection2 series = seriesModel.mvy();
                int li = count;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    li = dateCount - 1 - li;
                }
                // li is mirrored the same way as the date index above, so each point is paired
                // with the date from its own position.
                DataPoint3 point = series.GetAt(li);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.yes())
                {
                    continue;
                }
                double val = point.__n8527a891e224136950ff32ca();
                double endValue;
                bool stacked = MathHelper.ayjm(ref val, out endValue, seriesList, k, li, valueAxis.__nb17ef6d19c7a5b1ee83b907c(), valueAxis.__nf5ca38f748a1d6eaf726b8a4());
                if (!stacked)
                {
                    continue;
                }
                // In the date layout the length and the end are measured as in the category
                // layout: the first series and the stack end from the axis minimum, later
                // series as plain lengths.
                float barLength;
                if (k != 0)
                {
                    barLength = (float)val / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                }
                else
                {
                    barLength = (float)(val - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                }
                float endLength = (float)(endValue - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float barBegin;
                if (!valueAxis.__n44cb730c420480a0477b505a())
                {
                    barBegin = baseline + (endLength - barLength);
                }
                else
                {
                    barBegin = baseline - (endLength - barLength);
                    barLength = -barLength;
                }
                object[] la = new object[5];
                la[0] = point;
                la[1] = (object)currpos;
                la[2] = (object)barBegin;
                la[3] = (object)barLength;
                la[4] = (object)endValue;
                InsertSegment(val, la, segments, valueAxis);
                PointF perim = ComputeOffsetPoint(chart, currpos, barspace, baroffs, barBegin, barLength);
                object[] horizmap = new object[3];
                horizmap[0] = (object)seriesIndex;
                horizmap[1] = (object)li;
                horizmap[2] = (object)perim;
                arylist.Add(horizmap);
            }
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 segmentPoint = (DataPoint3)segment[0];
                LayoutSeriesLabels(context, segmentPoint, chart, (float)segment[1], barspace, baroffs, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabelList(context, chart, arylist);
    }

    /// <summary>
    /// Percentage variant: each value and stack end is divided by the category total and scaled as
    /// a percentage of the value axis range, with bars starting from the position of value zero.
    /// </summary>
    internal static void DrawBars(RenderContext2 context, ChartModel4 chart, double total, int categoryCount)
    {
        SeriesCollection seriesMap = chart.ahcs();
        ChartSeries2 valueAxis = chart.ahcu();
        ChartSeries2 categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        // The baseline is the position of value zero: with minimum -50, maximum 50 and hmr() 200,
        // |-50 / 100| * 200 = 100, so it sits at hmp() + 100; with the flag set the maximum is
        // used instead, measuring from the far end. A minimum of 0 puts it at hmp().
        float baseline;
        if (chart.ahcu().__n44cb730c420480a0477b505a())
        {
            baseline = chart.ahcy().hmp() + (float)Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.ahcy().hmr();
        }
        else
        {
            baseline = chart.ahcy().hmp() + (float)Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.ahcy().hmr();
        }
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.fcla)
        {
            DrawBars(context, chart, baseline, total);
            return;
        }
        ArrayList arylist = new ArrayList();
        float yincres = chart.ahcy().hmt() / categoryCount;
        float barspace = chart.ahcy().hmm(true, categoryCount, 1);
        float baroffs = chart.ahcy().hmv();
        float barw = barspace * chart.__n670671cd97404156226e5079() / 100f;
        for (int count = 0; count < categoryCount; count++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = seriesMap.aryt();
            for (int k = 0; k < seriesList.Count; k++)
            {
                ChartModel3 seriesModel = (ChartModel3)seriesList[k];
                int seriesIndex = seriesModel.mwj();
                float currpos = yincres * count + barw / 2f;
                currpos = chart.ahcy().hmq() - currpos;
                DataPointCollection2 series = seriesModel.mvy();
                int li = count;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    li = categoryCount - 1 - li;
                }
                DataPoint3 point = series.GetAt(li);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.yes())
                {
                    continue;
                }
                // This ayjm overload gives the total over all series for point index li; a zero
                // total skips the point, which also keeps the divisions below away from zero.
                double categoryTotal = MathHelper.ayjm(seriesList, li);
                if (categoryTotal == 0d)
                {
                    continue;
                }
                double val = point.__n8527a891e224136950ff32ca();
                double endValue;
                // This overload takes the axis and the category total; it may change val through
                // ref and sets endValue, and a false result drops the point.
                bool stacked = MathHelper.ayjm(ref val, out endValue, seriesList, k, li, valueAxis, categoryTotal);
                if (!stacked)
                {
                    continue;
                }
                // Both lengths get the same percentage scaling and, unlike LayoutBars, neither
                // subtracts the axis minimum, since the baseline already sits at zero. Example:
                // val 30 and end 60 with total 120 are 25 and 50 percent; on a 0 to 100 axis with
                // hmr() 200 they give 50 and 100, so the segment begins at baseline + 50.
                float barLength = (float)val * 100f / (float)categoryTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float endLength = (float)endValue * 100f / (float)categoryTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float barBegin;
                if (!valueAxis.__n44cb730c420480a0477b505a())
                {
                    barBegin = baseline + (endLength - barLength);
                }
                else
                {
                    barBegin = baseline - (endLength - barLength);
                    barLength = -barLength;
                }
                object[] la = new object[5];
                la[0] = point;
                la[1] = (object)currpos;
                la[2] = (object)barBegin;
                la[3] = (object)barLength;
                la[4] = (object)endValue;
                InsertSegment(val, la, segments, valueAxis);
                PointF perim = ComputeOffsetPoint(chart, currpos, barspace, baroffs, barBegin, barLength);
                object[] horizmap = new object[3];
                horizmap[0] = (object)seriesIndex;
                horizmap[1] = (object)li;
                horizmap[2] = (object)perim;
                arylist.Add(horizmap);
            }
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 segmentPoint = (DataPoint3)segment[0];
                LayoutSeriesLabels(context, segmentPoint, chart, (float)segment[1], barspace, baroffs, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabelList(context, chart, arylist);
    }

    /// <summary>
    /// Date variant of the percentage layout, combining the slot placement of the date variant of
    /// LayoutBars with the percentage scaling of the category variant of DrawBars.
    /// </summary>
    private static void DrawBars(RenderContext2 context, ChartModel4 chart, float baseline, double total)
    {
        SeriesCollection seriesMap = chart.ahcs();
        ChartSeries2 valueAxis = chart.ahcu();
        ChartSeries2 categoryAxis = chart.__n4a44dc15364204a80fe80e90();
        ArrayList arylist = new ArrayList();
        int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 mode = categoryAxis.__nd4735e3a265e16eee03f5971();
        int slotCount = ChartRenderer4.GetDateDifference(mode, maxDate, minDate, chart.__n7a61b53701befdae0eeeffae()) + 1;
        float yincres = chart.ahcy().hmt() / slotCount;
        float barspace = chart.ahcy().hmm(true, slotCount, 1);
        float baroffs = chart.ahcy().hmv();
        float barw = barspace * chart.__n670671cd97404156226e5079() / 100f;
        ArrayList dates = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
        int dateCount = dates.Count;
        for (int count = 0; count < dateCount; count++)
        {
            ArrayList segments = new ArrayList();
            int dateValue = int.Parse(dates[categoryAxis.__n44cb730c420480a0477b505a() ? dateCount - 1 - count : count].ToString());
            dateValue = ChartRenderer4.TruncateDatePart(mode, dateValue, chart.__n7a61b53701befdae0eeeffae());
            int slot = ChartRenderer4.GetDateDifference(mode, dateValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            if (categoryAxis.__n44cb730c420480a0477b505a())
            {
                slot = slotCount - 1 - slot;
            }
            float barStart = (float)(yincres * slot);
            float currpos = barStart + barw / 2f;
            currpos = chart.ahcy().hmq() - currpos;
            IList seriesList = seriesMap.aryt();
            for (int k = 0; k < seriesList.Count; k++)
            {
                ChartModel3 seriesModel = (ChartModel3)seriesList[k];
                int seriesIndex = seriesModel.mwj();
                DataPointCollection2 series = seriesModel.mvy();
                int li = count;
                if (categoryAxis.__n44cb730c420480a0477b505a())
                {
                    li = dateCount - 1 - li;
                }
                DataPoint3 point = series.GetAt(li);
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.yes())
                {
                    continue;
                }
                // The total is taken per date index li, so every series at the same date position
                // shares one denominator.
                double categoryTotal = MathHelper.ayjm(seriesList, li);
                if (categoryTotal == 0d)
                {
                    continue;
                }
                double val = point.__n8527a891e224136950ff32ca();
                double endValue;
                bool stacked = MathHelper.ayjm(ref val, out endValue, seriesList, k, li, valueAxis, categoryTotal);
                if (!stacked)
                {
                    continue;
                }
                float barLength = (float)val * 100f / (float)categoryTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float endLength = (float)endValue * 100f / (float)categoryTotal / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr();
                float barBegin;
                if (!valueAxis.__n44cb730c420480a0477b505a())
                {
                    barBegin = baseline + (endLength - barLength);
                }
                else
                {
                    barBegin = baseline - (endLength - barLength);
                    barLength = -barLength;
                }
                object[] la = new object[5];
                la[0] = point;
                la[1] = (object)currpos;
                la[2] = (object)barBegin;
                la[3] = (object)barLength;
                la[4] = (object)endValue;
                InsertSegment(val, la, segments, valueAxis);
                PointF perim = ComputeOffsetPoint(chart, currpos, barspace, baroffs, barBegin, barLength);
                object[] horizmap = new object[3];
                horizmap[0] = (object)seriesIndex;
                horizmap[1] = (object)li;
                horizmap[2] = (object)perim;
                arylist.Add(horizmap);
            }
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint3 segmentPoint = (DataPoint3)segment[0];
                LayoutSeriesLabels(context, segmentPoint, chart, (float)segment[1], barspace, baroffs, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabelList(context, chart, arylist);
    }

    /// <summary>
    /// Inserts a segment record into a list kept in ascending order of its end coordinate, begin
    /// plus signed length, so labels are processed from the lowest end upward; equal ends are
    /// ordered by the sign of value and the axis flag.
    /// </summary>
    private static void InsertSegment(double value, object[] segment, ArrayList segments, ChartSeries2 axis)
    {
        axis.pab();
        // Because lengths are negative when the axis flag is set, this sum is the stack end in
        // both axis directions.
        float segmentEnd = (float)segment[2] + (float)segment[3];
        if (segments.Count == 0)
        {
            segments.Add(segment);
            return;
        }
        for (int index = 0; index < segments.Count; index++)
        {
            object[] existing = (object[])segments[index];
            float existingEnd = (float)existing[2] + (float)existing[3];
            // The first existing segment with a larger end gets the new one placed before it.
            // Example: with ends 40 and 100 in the list, a new end of 70 goes in at index 1.
            if (segmentEnd < existingEnd)
            {
                segments.Insert(index, segment);
                return;
            }
            // On an exact tie with the axis flag clear, negative values go before the existing
            // entry and others after it; with the flag set, non-negative values go before. Only
            // the first tied entry is compared, so later equal entries keep their places.
            if (segmentEnd == existingEnd)
            {
                bool insertBefore;
                if (axis.__n44cb730c420480a0477b505a())
                {
                    insertBefore = value >= 0d;
                }
                else
                {
                    insertBefore = value < 0d;
                }
                segments.Insert(insertBefore ? index : index + 1, segment);
                return;
            }
            // Reaching the last entry without inserting means the new end is the largest so far,
            // so it is appended.
            if (index == segments.Count - 1)
            {
                segments.Add(segment);
                return;
            }
        }
    }
}
