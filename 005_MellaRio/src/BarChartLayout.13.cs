/*
 * Turns chart series data into bar geometry and label positions, one category slot at a time.
 * LayoutChartLabels computes a baseline pixel origin, then for each category places every series
 * point's bar using values scaled against the category's total. It collects label entries and
 * anchor rows, and hands them to LayoutLabel and PlaceRows before moving on. When the category
 * axis is a Date axis the same work goes through PlaceLabelLeaders, which maps each date to a slot
 * by date difference. ArrangeSideLabels instead renders each point against crossValue, with loop
 * order chosen by the quadrant of __nc2356069e9d1e79ca9243781(). Each placed point gets its own
 * PlaceRows call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    internal static void LayoutChartLabels(RenderContext context, ChartArea area, double crossValue, int categoryCount)
    {
        // The three area objects are read once and reused for every category and series below.
        LayoutEngine series = area.akaz();
        AxisRange valueAxis = area.akbb();
        AxisRange categoryAxis = area.akau();
        float origin;
        // The origin is aftc() minus a fraction of aftf(), where the fraction is |bound / (__nb17…
        // − __nf5c…)|; e.g. with bounds 50 and −50 and the flag false, |−50/100| = 0.5, so origin
        // = aftc() − 0.5·aftf().
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            origin = area.akbf().aftc() -
                     (float) Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() /
                                      (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                     area.akbf().aftf();
        }
        else
        {
            origin = area.akbf().aftc() -
                     (float) Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() /
                                      (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) *
                     area.akbf().aftf();
        }

        // Date category axes are positioned by date difference rather than by index, so they take
        // a separate path and nothing below runs.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
        {
            PlaceLabelLeaders(context, area, origin, crossValue);
            return;
        }

        // Each row is a 3-element array {seriesIndex, pointIndex, anchor}, gathered for one
        // category and passed to PlaceRows together.
        ArrayList rows = new ArrayList();
        float slotWidth = area.akbf().aftd() / categoryCount;
        float barWidth = area.akbf().aftd(false, categoryCount, 1);
        float plotHeight = area.akbf().afti();
        // The gap is a percentage of barWidth, and half of it is added to each bar's left edge so
        // the bar sits inside its slot.
        float gap = barWidth * area.__n670671cd97404156226e5079() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            // Above 180 the slots are filled right to left; with 4 categories, category 0 lands at
            // position 3.
            if (area.__nc2356069e9d1e79ca9243781() > 180)
            {
                position = categoryCount - 1 - category;
            }

            // Example: aftb() = 10, slotWidth = 60 and gap = 20 give position 2 a left edge of 10
            // + 120 + 10 = 140.
            float left = area.akbf().aftb() + slotWidth * position + gap / 2f;
            ArrayList labels = new ArrayList();
            IList seriesList = series.omr();
            for (int s = 0; s < seriesList.Count; s++)
            {
                DataSeries2 current = (DataSeries2) seriesList[s];
                int seriesIndex = current.afwg();
                ValueList values = current.afvs();
                int pointIndex = position;
                // This second flip is applied after the angle flip, so when both apply, pointIndex
                // ends up equal to category again.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint2 point = values.hgz(pointIndex);
                // Missing points, and points for which __n5feceb66ffc86f38d952786c() is true, get
                // no entry and no anchor row.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                // A zero total would make the scaling below divide by zero, so such categories
                // skip this series.
                double total = MathHelper.aduq(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;
                // start is passed by ref, so the value scaled below is whatever aduq leaves in it,
                // and end is filled by the same call; a false result drops the point.
                if (!MathHelper.aduq(ref start, out end, seriesList, s, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Values become a percentage of total and then pixels; e.g. start 30, total 120,
                // axis span 100, aftf() 200 gives 30·100/120 = 25, then 25/100·200 = 50 px.
                float length = (float) start * 100f / (float) total /
                               (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               area.akbf().aftf();
                float offset = (float) end * 100f / (float) total /
                               (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               area.akbf().aftf();
                float top;
                // With offset 80 and length 50, the flag puts top at origin + 30; otherwise top is
                // origin − 30 and length becomes −50, so the bar extends the other way.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    top = origin + (offset - length);
                }
                else
                {
                    top = origin - (offset - length);
                    length = -length;
                }

                // The slot types matter because the label loop unboxes them by index: slots 1–3 as
                // float and slot 4 as double, so changing a stored type causes an
                // InvalidCastException there.
                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = (object) left;
                entry[2] = (object) top;
                entry[3] = (object) length;
                entry[4] = (object) end;
                // InsertByPosition receives start and valueAxis along with the entry, so the order
                // of labels is set here, not by series order.
                InsertByPosition(start, entry, labels, valueAxis);
                // The anchor is computed from the same geometry as the label entry, so the row and
                // the label describe the same bar.
                PointF anchor = ComputeAnchorPoint(area, left, barWidth, plotHeight, top, length);
                object[] row = new object[3];
                row[0] = (object) seriesIndex;
                row[1] = (object) pointIndex;
                row[2] = (object) anchor;
                rows.Add((object) row);
            }

            // labelOffset starts at 1 for each category and is passed by ref, so each LayoutLabel
            // call sees the value left by the previous one in that category.
            double labelOffset = 1d;
            for (int j = 0; j < labels.Count; j++)
            {
                object[] entry = (object[]) labels[j];
                DataPoint2 point = (DataPoint2) entry[0];
                LayoutLabel(context, point, area, (float) entry[1], barWidth, plotHeight, (float) entry[2],
                    (float) entry[3], (double) entry[4], ref labelOffset);
            }

            // Both lists are emptied after use so the next category starts with no leftover labels
            // or rows.
            labels.Clear();
            PlaceRows(context, area, rows);
            rows.Clear();
        }
    }

    /// <summary>
    /// Date-axis variant of LayoutChartLabels: the slot count comes from the date span between the
    /// two category-axis bounds, plus one. Each date found in the series data is placed by its
    /// distance from the upper bound, so dates missing from the data leave empty slots. The
    /// per-series scaling, label ordering and row placement match the index-based path.
    /// </summary>
    private static void PlaceLabelLeaders(RenderContext context, ChartArea area, float origin, double crossValue)
    {
        LayoutEngine series = area.akaz();
        AxisRange valueAxis = area.akbb();
        AxisRange categoryAxis = area.akau();
        ArrayList rows = new ArrayList();
        // The category-axis bounds are truncated to int dates, which are fed to
        // GridRenderer.DateDifference here and when each slot is computed.
        int first = (int) categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int last = (int) categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int categoryCount = GridRenderer.DateDifference(scale, first, last, area.__n7a61b53701befdae0eeeffae()) + 1;
        float slotWidth = area.akbf().aftd() / categoryCount;
        float barWidth = area.akbf().aftd(false, categoryCount, 1);
        float plotHeight = area.akbf().afti();
        float gap = barWidth * area.__n670671cd97404156226e5079() / 100f;
        // The loop walks the dates returned by awya, and dateCount, not categoryCount, sets the
        // loop length and the index flips below.
        ArrayList dates = ListBuilder.awya(area.akaz().omi(), area.__n7a61b53701befdae0eeeffae());
        int dateCount = dates.Count;
        for (int index = 0; index < dateCount; index++)
        {
            int position = index;
            if (area.__nc2356069e9d1e79ca9243781() > 180)
            {
                position = dateCount - 1 - index;
            }

            // Each entry is turned into an int through its string form, so an entry whose text is
            // not an integer makes int.Parse throw a FormatException.
            int date = int.Parse(dates[position].ToString());
            date = GridRenderer.StartOfInterval(scale, date, area.__n7a61b53701befdae0eeeffae());
            // The date is first aligned to the start of its interval, then measured against the
            // upper bound, and that difference becomes the slot multiplier for slotWidth.
            int slot = GridRenderer.DateDifference(scale, date, (int) categoryAxis.__nf5ca38f748a1d6eaf726b8a4(),
                area.__n7a61b53701befdae0eeeffae());
            float slotOffset = (float) (slotWidth * slot);
            float left = area.akbf().aftb() + gap / 2f + slotOffset;
            ArrayList labels = new ArrayList();
            IList seriesList = series.omr();
            for (int s = 0; s < seriesList.Count; s++)
            {
                DataSeries2 current = (DataSeries2) seriesList[s];
                int seriesIndex = current.afwg();
                ValueList values = current.afvs();
                int pointIndex = position;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = dateCount - 1 - position;
                }

                DataPoint2 point = values.hgz(pointIndex);
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double total = MathHelper.aduq(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.__n8527a891e224136950ff32ca();
                double end;
                if (!MathHelper.aduq(ref start, out end, seriesList, s, pointIndex, valueAxis, total))
                {
                    continue;
                }

                float length = (float) start * 100f / (float) total /
                               (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               area.akbf().aftf();
                float offset = (float) end * 100f / (float) total /
                               (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                               area.akbf().aftf();
                float top;
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    top = origin + (offset - length);
                }
                else
                {
                    top = origin - (offset - length);
                    length = -length;
                }

                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = (object) left;
                entry[2] = (object) top;
                entry[3] = (object) length;
                entry[4] = (object) end;
                InsertByPosition(start, entry, labels, valueAxis);
                PointF anchor = ComputeAnchorPoint(area, left, barWidth, plotHeight, top, length);
                object[] row = new object[3];
                row[0] = (object) seriesIndex;
                row[1] = (object) pointIndex;
                row[2] = (object) anchor;
                rows.Add((object) row);
            }

            // As in LayoutChartLabels, labelOffset is reset for each date slot and carried by ref
            // across that slot's labels.
            double labelOffset = 1d;
            for (int j = 0; j < labels.Count; j++)
            {
                object[] entry = (object[]) labels[j];
                DataPoint2 point = (DataPoint2) entry[0];
                LayoutLabel(context, point, area, (float) entry[1], barWidth, plotHeight, (float) entry[2],
                    (float) entry[3], (double) entry[4], ref labelOffset);
            }

            labels.Clear();
            PlaceRows(context, area, rows);
            rows.Clear();
        }
    }

    /// <summary>
    /// Places one bar and one label row per point, measuring each bar from the supplied origin by
    /// its distance from crossValue instead of by its share of a category total. The quadrant of
    /// __nc2356069e9d1e79ca9243781() decides whether series or categories form the outer loop and
    /// which end each starts from.
    /// </summary>
    internal static void ArrangeSideLabels(RenderContext context, ChartArea area, float origin, double crossValue, int categoryCount)
    {
        LayoutEngine series = area.akaz();
        AxisRange valueAxis = area.akbb();
        AxisRange categoryAxis = area.akau();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
        {
            LayoutSegments(context, area, origin, crossValue);
            return;
        }

        // These three area settings are percentages, turned into fractions here.
        float overlap = area.__nb7a56873cd771f2c446d369b() / 100f;
        float depthGap = area.__n5f9c4ab08cac7457e9111a30() / 100f;
        float gapRatio = area.__n670671cd97404156226e5079() / 100f;
        ArrayList rows = new ArrayList();
        float slotWidth = area.akbf().aftd() / categoryCount;
        // barWidth plus gap always fills the slot; e.g. slotWidth 60 and gapRatio 0.5 give
        // barWidth 40 and gap 20.
        float barWidth = slotWidth / (1f + gapRatio);
        float gap = barWidth * gapRatio;
        // depth is overlap's fraction of the slot reduced by depthGap; e.g. slotWidth 60, overlap
        // 0.5 and depthGap 0.5 give 20.
        float depth = slotWidth * overlap / (1f + depthGap);
        IList seriesList = series.omr();

        // Values outside 0–360 match neither branch, so nothing is rendered or placed for them.
        if ((area.__nc2356069e9d1e79ca9243781() >= 0 && area.__nc2356069e9d1e79ca9243781() < 90) ||
            (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270))
        {
            for (int s = 0; s < seriesList.Count; s++)
            {
                // Series are visited last to first here, restored to first-to-last in the 180–270
                // range, and reversed once more when the akbd() flag is set, so the flips toggle.
                int seriesPosition = seriesList.Count - 1 - s;
                if (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270)
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }

                if (area.akbd().__n2c624232cdd221771294dfbb())
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }

                DataSeries2 current = (DataSeries2) seriesList[seriesPosition];
                int seriesIndex = current.afwg();
                ValueList values = current.afvs();
                for (int category = 0; category < categoryCount; category++)
                {
                    int position = category;
                    if (area.__nc2356069e9d1e79ca9243781() >= 180 && area.__nc2356069e9d1e79ca9243781() < 270)
                    {
                        position = categoryCount - 1 - position;
                    }

                    float left = slotWidth * position + gap / 2f;
                    left = area.akbf().aftb() + left;
                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    // The raw point value goes through valueAxis.__n4e07408562bedb8b60ce05c1
                    // before it is compared with crossValue.
                    double value = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    // The aduv result is divided by the axis span and multiplied by aftf(), so bar
                    // length is in the same pixel units as origin.
                    float length = (float) MathHelper.aduv(crossValue, value) /
                                   (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                                   area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        length = -length;
                    }

                    RenderSeries(context, point, area, origin, length, left, barWidth, depth, seriesIndex + 1, seriesList.Count);
                    // isNegative is taken from the final pixel length, after any flip, and is
                    // passed both to GetLabelPoint and into the row.
                    bool isNegative = MathHelper.aduv((double) length, 0d) < 0d;
                    PointF labelPoint = GetLabelPoint(area, origin, length, left, barWidth, depth, seriesIndex + 1,
                        seriesList.Count, isNegative);
                    // rows holds just this one 4-element row {seriesIndex, pointIndex, labelPoint,
                    // isNegative}, so PlaceRows is called once per point.
                    rows.Clear();
                    object[] row = new object[4];
                    row[0] = (object) seriesIndex;
                    row[1] = (object) pointIndex;
                    row[2] = (object) labelPoint;
                    row[3] = (object) isNegative;
                    rows.Add((object) row);
                    PlaceRows(context, area, rows);
                }
            }
        }
        else if ((area.__nc2356069e9d1e79ca9243781() >= 90 && area.__nc2356069e9d1e79ca9243781() < 180) ||
                 (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360))
        {
            // In this branch categories form the outer loop, so every series is placed in one slot
            // before the next slot starts.
            for (int category = 0; category < categoryCount; category++)
            {
                int position = category;
                if (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360)
                {
                    position = categoryCount - 1 - position;
                }

                for (int s = 0; s < seriesList.Count; s++)
                {
                    // Series start in natural order here and are reversed in the 270–360 range and
                    // again when the akbd() flag is set.
                    int seriesPosition = s;
                    if (area.__nc2356069e9d1e79ca9243781() >= 270 && area.__nc2356069e9d1e79ca9243781() < 360)
                    {
                        seriesPosition = seriesList.Count - 1 - seriesPosition;
                    }

                    if (area.akbd().__n2c624232cdd221771294dfbb())
                    {
                        seriesPosition = seriesList.Count - 1 - seriesPosition;
                    }

                    DataSeries2 current = (DataSeries2) seriesList[seriesPosition];
                    int seriesIndex = current.afwg();
                    float left = slotWidth * position + gap / 2f;
                    left = area.akbf().aftb() + left;
                    ValueList values = current.afvs();
                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    double value = valueAxis.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                    float length = (float) MathHelper.aduv(crossValue, value) /
                                   (float) (valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) *
                                   area.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        length = -length;
                    }

                    RenderSeries(context, point, area, origin, length, left, barWidth, depth, seriesIndex + 1, seriesList.Count);
                    bool isNegative = MathHelper.aduv((double) length, 0d) < 0d;
                    PointF labelPoint = GetLabelPoint(area, origin, length, left, barWidth, depth, seriesIndex + 1,
                        seriesList.Count, isNegative);
                    rows.Clear();
                    object[] row = new object[4];
                    row[0] = (object) seriesIndex;
                    row[1] = (object) pointIndex;
                    row[2] = (object) labelPoint;
                    row[3] = (object) isNegative;
                    rows.Add((object) row);
                    PlaceRows(context, area, rows);
                }
            }
        }
    }
}
