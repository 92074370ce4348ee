/*
 * Lays out and draws a 100%-stacked horizontal bar chart in which each point's value becomes a
 * share of its category total and is scaled to pixels. LayoutSeries walks the categories and,
 * inside each, the sorted series, turning every drawable point into a segment record. It orders
 * each category's segments with InsertSegment and draws them through LayoutItem, which picks a
 * fill or outline routine. Label anchors from ComputeLeaderPoint are gathered across all
 * categories, and DrawLabels paints them only after every bar is drawn, so text sits on top of the
 * bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout2
{
    private static void LayoutSeries(RenderContext2 context, ChartModel2 source, float origin, double total)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        ValueAxis valueAxis = source.cxr();
        ValueAxis categoryAxis = source.cxj();
        ArrayList labels = new ArrayList();
        int maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        // The slot count is one more than what ffw returns for the category axis max and min
        // indexes, and slotWidth splits the axsx() length evenly among those slots.
        int slotCount = LabelLayout3.ffw(range, maxIndex, minIndex, source.__n9f14025af0065b30e47e23eb()) + 1;
        float slotWidth = source.cxv().axsx() / (float)slotCount;
        float barWidth = source.cxv().axss(true, slotCount, 1);
        float baseline = source.cxv().axss();
        // The gap is a percentage of the bar width, e.g. a bar width of 40 with a factor of 50
        // gives a gap of 20.
        float gap = barWidth * source.__nb7a56873cd771f2c446d369b() / 100f;
        ArrayList categories = ListHelper.vdo((IList)source.cxp().Categories(), source.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        int category = 0;
        while (category < categoryCount)
        {
            ArrayList segments = new ArrayList();
            // Category entries are parsed from their string form, so a non-numeric entry makes
            // int.Parse throw a FormatException.
            int index = int.Parse(categories[category].ToString());
            index = LabelLayout3.ffx(range, index, source.__n9f14025af0065b30e47e23eb());
            int slot = LabelLayout3.ffw(range, index, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), source.__n9f14025af0065b30e47e23eb());
            float slotOffset = slotWidth * (float)slot;
            // The slot is measured back from axst(), so higher slots sit further from that edge.
            // For example, a slot width of 100, slot 1 and a gap of 20 give 110 before that
            // subtraction.
            float position = slotOffset + gap / 2f;
            position = source.cxv().axst() - position;
            // Each category reads a fresh sorted copy of the series, and seriesIndex refers to
            // positions in that copy.
            IList sortedSeries = seriesCollection.GetSortedCopy();
            int seriesIndex = 0;
            while (seriesIndex < sortedSeries.Count)
            {
                ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                int seriesId = series.axvk();
                DataPointList points = series.axva();
                int pointIndex = category;
                // On a reversed category axis the point is read from the mirrored index, e.g. with
                // 5 categories category 0 reads point 4.
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = points.ahyq(pointIndex);
                // Points that are null or that fail either flag check get no segment and no label.
                if (point != null && !point.__n5feceb66ffc86f38d952786c() && !point.ajuo())
                {
                    double sum = MathUtil.avmu(sortedSeries, pointIndex);
                    // A zero category total is skipped because the pixel conversion below divides
                    // by it.
                    if (sum != 0.0)
                    {
                        double start = point.__n3fdba35f04dc8c462986c992();
                        double end;
                        // avmu adjusts start through ref and fills end. Only when it returns true
                        // is the point laid out.
                        if (MathUtil.avmu(ref start, out end, sortedSeries, seriesIndex, pointIndex, valueAxis, sum))
                        {
                            // Each value becomes a percentage of the category sum, is divided by
                            // the value axis range and is scaled by axsv(). For example, start 20,
                            // end 50, sum 100, range 100 and axsv 200 give a size of 40 and an
                            // extent of 100.
                            float size = (float)start * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                            float extent = (float)end * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * source.cxv().axsv();
                            float barStart;
                            if (!valueAxis.__n2c624232cdd221771294dfbb())
                            {
                                // With those numbers the bar begins 60 pixels past origin and
                                // spans 40 pixels.
                                barStart = origin + (extent - size);
                            }
                            else
                            {
                                // A reversed value axis mirrors the offset and negates the size,
                                // so the bar extends the other way.
                                barStart = origin - (extent - size);
                                size = -size;
                            }
                            // The segment record is laid out as point, position, bar start, pixel
                            // size and end value. InsertSegment and the drawing loop read it by
                            // these indexes.
                            object[] segment = new object[5] { point, position, barStart, size, end };
                            InsertSegment(start, segment, segments, valueAxis);
                            PointF anchor = ComputeLeaderPoint(source, position, barWidth, baseline, barStart, size);
                            // The label stores the series id from axvk() together with the point
                            // index and the anchor. DrawLabels later passes this id to SeriesAt.
                            labels.Add(new object[3] { seriesId, pointIndex, anchor });
                        }
                    }
                }
                seriesIndex++;
            }
            int segmentIndex = 0;
            // Segments are drawn in the order InsertSegment left them, which is ascending by the
            // coordinate where each bar ends.
            while (segmentIndex < segments.Count)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint2 point = (DataPoint2)segment[0];
                LayoutItem(context, point, source, (float)segment[1], barWidth, baseline, (float)segment[2], (float)segment[3], (double)segment[4]);
                segmentIndex++;
            }
            segments.Clear();
            category++;
        }
        // Labels are drawn after all categories so that later bars cannot paint over them.
        DrawLabels(context, source, labels);
    }

    /// <summary>
    /// Keeps segments sorted by bar end (start plus size). A new segment goes before the first one
    /// whose end is larger, e.g. ends 10 and 30 with a new end of 20 puts it at index 1.
    /// </summary>
    private static void InsertSegment(double value, object[] segment, ArrayList segments, ValueAxis axis)
    {
        axis.pda();
        float end = (float)segment[2] + (float)segment[3];
        if (segments.Count == 0)
        {
            segments.Add(segment);
            return;
        }
        int index = 0;
        while (index < segments.Count)
        {
            object[] other = (object[])segments[index];
            float otherEnd = (float)other[2] + (float)other[3];
            if (end < otherEnd)
            {
                segments.Insert(index, segment);
                return;
            }
            // On equal ends the value's sign breaks the tie. A reversed axis puts non-negative
            // values first, and otherwise negative values go first.
            if (end == otherEnd)
            {
                bool before = axis.__n2c624232cdd221771294dfbb() ? value >= 0.0 : value < 0.0;
                segments.Insert(before ? index : index + 1, segment);
                return;
            }
            // Reaching the last element without inserting means the new end is the largest, so the
            // segment is appended.
            if (index == segments.Count - 1)
            {
                segments.Add(segment);
                return;
            }
            index++;
        }
    }

    private static PointF ComputeLabelAnchor(ChartModel2 source, float position, float height, float depth, float start, float length)
    {
        float end = start + length;
        float baseline = source.cxv().axsu();
        int mode;
        float offset;
        if (end <= baseline)
        {
            offset = 2f * (baseline - end);
            mode = start > end ? 0 : 3;
        }
        else
        {
            offset = 2f * (end - baseline);
            mode = start > end ? 1 : 2;
        }
        PointF startPoint = Painter.pam(source, position, offset, depth, mode);
        PointF pointF = Painter.pam(source, position, 1f, depth, 0);
        float rise = depth * (float)Math.Sin(source.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180.0);
        return new PointF(startPoint.X, pointF.Y - (height + rise) / 2f);
    }

    /// <summary>
    /// Returns the label point for a bar by using its midpoint. For example, start 10 and length 20
    /// give 20, and a length of -20 gives 0.
    /// </summary>
    private static PointF ComputeLeaderPoint(ChartModel2 source, float position, float width, float depth, float start, float length)
    {
        start += length / 2f;
        float baseline = source.cxv().axsu();
        float offset;
        // The mode passed to Painter.pam depends on which side of the axsu() baseline the midpoint
        // falls: 0 at or below it and 1 above. The offset is twice the distance from the baseline.
        if (start <= baseline)
        {
            offset = 2f * (baseline - start);
            // The x position is shifted back by half the bar width before the point is projected.
            return Painter.pam(source, position - width / 2f, offset, depth, 0);
        }
        offset = 2f * (start - baseline);
        return Painter.pam(source, position - width / 2f, offset, depth, 1);
    }

    private static void DrawLabels(RenderContext2 context, ChartModel2 source, ArrayList labels)
    {
        ChartSeriesCollection seriesCollection = source.cxp();
        int index = 0;
        while (index < labels.Count)
        {
            object[] label = (object[])labels[index];
            int seriesIndex = (int)label[0];
            int pointIndex = (int)label[1];
            PointF point = (PointF)label[2];
            seriesCollection.SeriesAt(seriesIndex).axut();
            // Text is first measured with the overload that takes a length, then drawn into a
            // rectangle centred on the anchor. For example, anchor (50,80) and size 20×10 give the
            // rectangle (40,75,20,10).
            SizeF sizeF = TextFormatter2.bavo(context, source.cxj(), seriesCollection, seriesIndex, pointIndex, (int)source.cxv().axsv());
            RectangleF rect = new RectangleF(point.X - sizeF.Width / 2f, point.Y - sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            TextFormatter2.bavo(context, source.cxj(), seriesCollection, seriesIndex, pointIndex, rect);
            index++;
        }
    }

    /// <summary>
    /// Draws one segment by choosing, from the series branch kind, between DrawArcSegment and
    /// DrawArcOutline along with start and end ratios. Both ratios default to 1, and kinds not
    /// listed draw nothing.
    /// </summary>
    private static void LayoutItem(RenderContext2 context, DataPoint2 point, ChartModel2 source, float position, float width, float depth, float start, float length, double value)
    {
        ChartSeries2 series = point.ajug().ahyp();
        double startRatio = 1.0;
        double endRatio = 1.0;
        double first;
        double second;
        double reference;
        switch (series.__ne629fa6598d732768f7c726b())
        {
            case BranchKind.Segment:
                DrawArcSegment(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            case BranchKind.LinkedSegment:
                if (series.axvp() || series.axvr())
                {
                    Painter.pal(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    // The reference is the first value from Painter.pal when the point's value is
                    // positive and the second otherwise. The start ratio is measured at the
                    // segment's end value and the end ratio at that value minus the point's value.
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else
                {
                    // Without either series flag, a linked segment starts at ratio 0 and ends at
                    // 1.
                    startRatio = 0.0;
                }
                DrawArcSegment(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            case BranchKind.MixedSegment:
                if (series.axvp())
                {
                    Painter.pam(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else if (series.axvr())
                {
                    Painter.pal(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else
                {
                    // When neither flag is set, a mixed segment takes its start ratio from
                    // Painter.pam(point) and ends at 1.
                    startRatio = (float)Painter.pam(point);
                    endRatio = 1.0;
                }
                DrawArcSegment(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            case BranchKind.Outline:
                DrawArcOutline(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            case BranchKind.LinkedOutline:
                if (series.axvp() || series.axvr())
                {
                    Painter.pal(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else
                {
                    startRatio = 0.0;
                }
                DrawArcOutline(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            case BranchKind.MixedOutline:
                if (series.axvp())
                {
                    Painter.pam(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else if (series.axvr())
                {
                    Painter.pal(series.axvj(), point.__n4e07408562bedb8b60ce05c1(), out first, out second);
                    reference = point.__n3fdba35f04dc8c462986c992() > 0.0 ? first : second;
                    startRatio = ProgressRatio(reference, value);
                    endRatio = ProgressRatio(reference, value - point.__n3fdba35f04dc8c462986c992());
                }
                else
                {
                    startRatio = (float)Painter.pam(point);
                    endRatio = 1.0;
                }
                DrawArcOutline(context, point, source, position, width, depth, start, length, (float)startRatio, (float)endRatio);
                return;
        }
    }

    /// <summary>
    /// Gives the fraction of reference still remaining at position, e.g. reference 10 and position
    /// 4 give 0.6. A zero reference returns 1 and avoids dividing by zero.
    /// </summary>
    private static double ProgressRatio(double reference, double position)
    {
        return reference != 0.0 ? (reference - position) / reference : 1.0;
    }
}
