/*
 * Lays out and draws one chart's segments category by category, then draws the point labels on
 * top. PlaceLabels walks the categories returned for the category axis and, for each one, walks
 * every series. It turns each point's start and end values into lengths along the value axis,
 * queues the point in order of where its segment ends, and records a label anchor for it. After
 * each category it draws the queued segments in that order through RenderSlice, which picks start
 * and end ratios from the series bar kind. All anchors collected across categories go to
 * DrawEntries, so labels are drawn only after every segment.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Slots are spaced evenly: slotHeight is agen() divided by slotCount, and each category's
    /// position is measured down from agej(). Entries gathers one label record per drawn point
    /// across all categories, while pending is rebuilt for each category and holds that category's
    /// segments until they are drawn.
    /// </summary>
    private static void PlaceLabels(RenderContext3 context, ChartModel model, float origin, double scale)
    {
        ChartBuilder builder;
        AxisScale2 valueAxis, categoryAxis;
        ArrayList entries;
        ArrayList pending;
        int maxIndex, minIndex;
        PairedIndex pairs;
        int slotCount;
        float slotHeight, span, depth, gap;
        ArrayList categories;
        int categoryCount, categoryIndex;
        builder = model.aggy();
        valueAxis = model.agha();
        categoryAxis = model.__n6b51d431df5d7f141cbececc();
        entries = new ArrayList();
        maxIndex = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        minIndex = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        pairs = categoryAxis.__n4523540f1504cd17100c4835();
        // ChartLabelLayout.pac returns a zero-based slot index for maxIndex within the axis pairs,
        // so adding one gives the slot count; for example, an index of 2 yields 3 slots.
        slotCount = ChartLabelLayout.pac(pairs, maxIndex, minIndex, model.__n9f14025af0065b30e47e23eb()) + 1;
        // With agen() at 300 and 3 slots, each slot is 100 units tall.
        slotHeight = model.aghe().agen() / slotCount;
        span = model.aghe().agei(true, slotCount, 1);
        depth = model.aghe().agei();
        // The model value is treated as a percentage of span, so a span of 40 and a value of 50
        // give a gap of 20; half of it is applied later.
        gap = span * model.__nb7a56873cd771f2c446d369b() / 100f;
        categories = AxisLabelLayout.CollectDescendants(model.aggy().avlq(), model.__n9f14025af0065b30e47e23eb());
        categoryCount = categories.Count;
        for (categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            int category, slot;
            float offset, position;
            IList seriesList;
            pending = new ArrayList();
            // Each collected category is read back through its string form and parsed as an int,
            // so a value that is not numeric text makes int.Parse throw.
            category = int.Parse(categories[categoryIndex].ToString());
            category = ChartLabelLayout.pad(pairs, category, model.__n9f14025af0065b30e47e23eb());
            // The slot counts from the category axis minimum, so the first category sits at slot
            // 0, offset 0.
            slot = ChartLabelLayout.pac(pairs, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
            offset = (float)(slotHeight * slot);
            position = offset + gap / 2f;
            // Subtracting from agej() counts positions from that edge inward: with slot 1,
            // slotHeight 100 and gap 20, position is agej() minus 110.
            position = model.aghe().agej() - position;
            seriesList = builder.avlz();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesId = series.avkt();
                DataPointCollection2 points = series.avkj();
                // The point index follows the category loop counter, and when the category axis
                // flag is set it is mirrored; with 5 categories, index 0 reads point 4.
                int pointIndex = categoryIndex;
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint point = points.aeoa(pointIndex);
                // Missing points and points for which the flag check returns true get no segment
                // and no label.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                // A zero total would divide the lengths below by zero, so such a category is
                // skipped for this series.
                double total = MathHelper3.rcb(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }
                double startValue = point.__n3fdba35f04dc8c462986c992();
                double endValue;
                // MathHelper3.rcb may change startValue and fills endValue; when it returns false
                // the point gets no segment and no label.
                if (!MathHelper3.rcb(ref startValue, out endValue, seriesList, seriesIndex, pointIndex, valueAxis, total))
                {
                    continue;
                }
                float startLength, endLength, start;
                PointF center;
                // Each value becomes a percent of total, divided by the value axis range and
                // scaled by agel(); for example, startValue 20, total 80, range 100 and agel() 400
                // give 20*100/80/100*400 = 100.
                startLength = (float)startValue * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agel();
                endLength = (float)endValue * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghe().agel();
                // When the value axis flag is set, the segment grows from origin in the negative
                // direction and its length is stored negated, so start plus length still marks the
                // far end.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    start = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    start = origin + (endLength - startLength);
                }
                // Pending entries hold point, position, start, length and endValue in that order;
                // RenderSlice later reads them by these indexes.
                InsertEntry(startValue, new object[] { point, position, start, startLength, endValue }, pending, valueAxis);
                // The label anchor is computed now from the same geometry, so labels sit at the
                // middle of their segment whatever the draw order.
                center = ComputeSegmentPoint(model, position, span, depth, start, startLength);
                entries.Add(new object[] { seriesId, pointIndex, center });
            }
            // Segments are drawn in the order InsertEntry built, sorted by where each one ends.
            for (int pendingIndex = 0; pendingIndex < pending.Count; pendingIndex++)
            {
                object[] item = (object[])pending[pendingIndex];
                DataPoint itemPoint = (DataPoint)item[0];
                RenderSlice(context, itemPoint, model, (float)item[1], span, depth, (float)item[2], (float)item[3], (double)item[4]);
            }
            // Pending is emptied after each category, so segments from one category are never
            // ordered against another's.
            pending.Clear();
        }
        // Labels are drawn once, after all categories, so no segment is painted over a label.
        DrawEntries(context, model, entries);
    }

    /// <summary>
    /// Keeps the list sorted in ascending order of start plus length, read from entry slots 2 and
    /// 3, by inserting before the first entry that ends further out. An empty list just takes the
    /// entry, and an entry that ends past every other one is appended.
    /// </summary>
    private static void InsertEntry(double value, object[] entry, ArrayList entries, AxisScale2 scale)
    {
        int index;
        float end, otherEnd;
        scale.ahxq();
        // For a start of 50 and a length of 30, the segment ends at 80, which is the sort key.
        end = (float)entry[2] + (float)entry[3];
        if (entries.Count == 0)
        {
            entries.Add(entry);
            return;
        }
        else
        {
            for (index = 0; index < entries.Count; index++)
            {
                object[] other = (object[])entries[index];
                otherEnd = (float)other[2] + (float)other[3];
                if (end < otherEnd)
                {
                    entries.Insert(index, entry);
                    return;
                }
                else if (end == otherEnd)
                {
                    // On an equal end, value decides the side: with the scale flag set, positive
                    // values go before the matching entry and all others after it; without the
                    // flag, negative values go before it.
                    if (scale.__n2c624232cdd221771294dfbb())
                    {
                        if (value > 0)
                        {
                            entries.Insert(index, entry);
                            return;
                        }
                        entries.Insert(index + 1, entry);
                        return;
                    }
                    if (value < 0)
                    {
                        entries.Insert(index, entry);
                        return;
                    }
                    entries.Insert(index + 1, entry);
                    return;
                }
            }
            entries.Add(entry);
            return;
        }
    }

    /// <summary>
    /// Picks a corner point at twice the distance between the segment's far end and agek(), using
    /// the far end's side of agek() and the segment direction to choose among corners 0 to 3. The X
    /// of that point is kept, while Y is taken from a fixed corner-0 point raised by half of span
    /// plus depth times the sine of the model angle.
    /// </summary>
    private static PointF ComputeAnchorPoint(ChartModel model, float position, float span, float depth, float start, float length)
    {
        PointF first;
        first = new PointF();
        int corner;
        float end;
        float middle, distance;
        PointF top;
        end = start + length;
        middle = model.aghe().agek();
        // A far end at or before agek() uses corners 0 or 3; a reversed segment, whose start lies
        // past its end, takes the lower of each pair.
        if (end <= middle)
        {
            distance = 2f * (middle - end);
            if (start > end)
            {
                corner = 0;
            }
            else
            {
                corner = 3;
            }
            first = ChartLayout2.GetCornerPoint(model, position, distance, depth, corner);
        }
        else
        {
            if (start > end)
            {
                corner = 1;
            }
            else
            {
                corner = 2;
            }
            distance = 2f * (end - middle);
            first = ChartLayout2.GetCornerPoint(model, position, distance, depth, corner);
        }
        top = ChartLayout2.GetCornerPoint(model, position, 1f, depth, 0);
        float rise;
        // The model angle is read in degrees and converted to radians for Math.Sin; at 30 degrees
        // and depth 10, rise is 5.
        rise = depth * (float)Math.Sin(model.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180);
        return new PointF(first.X, top.Y - (span + rise) / 2);
    }

    /// <summary>
    /// Returns the corner point for the midpoint of a segment, so labels from PlaceLabels are
    /// centred along their segment and shifted back half a span from position.
    /// </summary>
    private static PointF ComputeSegmentPoint(ChartModel model, float position, float span, float depth, float start, float length)
    {
        float distance, middle;
        // With start 40 and length 20, the midpoint is 50; a negated length moves the midpoint
        // backwards from start.
        start += length / 2f;
        middle = model.aghe().agek();
        // The distance passed on is twice the midpoint's gap to agek(), and the side of agek()
        // selects corner 0 or 1.
        if (start <= middle)
        {
            distance = 2f * (middle - start);
            return ChartLayout2.GetCornerPoint(model, position - span / 2, distance, depth, 0);
        }
        else
        {
            distance = 2f * (start - middle);
            return ChartLayout2.GetCornerPoint(model, position - span / 2, distance, depth, 1);
        }
    }

    /// <summary>
    /// Each entry holds series id, point index and centre in slots 0 to 2, as added by PlaceLabels.
    /// </summary>
    private static void DrawEntries(RenderContext3 context, ChartModel model, ArrayList entries)
    {
        ChartBuilder builder;
        builder = model.aggy();
        for (int index = 0; index < entries.Count; index++)
        {
            object[] entry = (object[])entries[index];
            int seriesId = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF center = (PointF)entry[2];

            builder.avlr(seriesId).avkc();
            {
                SizeF size;
                RectangleF rect;
                // The text size is measured first so the rectangle can be centred on the anchor.
                size = TextLayoutHelper.MeasureCell(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesId, pointIndex, (int)model.aghe().agel());
                // A 40 by 10 label centred on (100, 50) gets a rectangle from (80, 45).
                rect = new RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
                TextLayoutHelper.RenderCellBounds(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesId, pointIndex, rect);
            }
        }
    }

    /// <summary>
    /// Here value is the segment's end value from PlaceLabels. The series bar kind chooses face
    /// drawing or arc outline drawing and how the two ratios are set, and any kind not listed draws
    /// nothing.
    /// </summary>
    private static void RenderSlice(RenderContext3 context, DataPoint point, ChartModel model, float position, float span, float depth, float start, float length, double value)
    {
        ChartSeries2 series;
        series = point.amhw().aenz();
        double startRatio, endRatio;
        // Both ratios default to 1, which is what the first and fourth kinds pass unchanged.
        startRatio = 1;
        endRatio = 1;
        BarType kind;
        kind = series.__ne629fa6598d732768f7c726b();
        switch (kind)
        {
            case BarType.__ne2dbc94fc7ddee082eefb209:
                DrawSegmentFaces(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // For this kind, with either series flag set, the ratios place the segment inside the
            // positive or negative component sum of its category; otherwise startRatio becomes 0
            // and endRatio stays 1.
            case BarType.__n60ce43966ffac6144acedf8d:
                if (series.avkx() || series.avkz())
                {
                    double positive, negative;
                    ChartLayout2.SumComponents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
                    // With positive 10, end value 6 and point value 4, startRatio is (10-6)/10 =
                    // 0.4 and endRatio is (10-(6-4))/10 = 0.8; a zero sum keeps both at 1 so
                    // nothing is divided by zero.
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (positive == 0)
                            startRatio = 1;
                        else
                            startRatio = (positive - value) / positive;
                        if (positive == 0)
                            endRatio = 1;
                        else
                            endRatio = (positive - (value - point.__n3fdba35f04dc8c462986c992())) / positive;
                    }
                    else
                    {
                        if (negative == 0)
                            startRatio = 1;
                        else
                            startRatio = (negative - value) / negative;
                        if (negative == 0)
                            endRatio = 1;
                        else
                            endRatio = (negative - (value - point.__n3fdba35f04dc8c462986c992())) / negative;
                    }
                }
                else
                {
                    startRatio = 0;
                }
                DrawSegmentFaces(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // For this kind, the avkx() flag scales by the component extents, the avkz() flag
            // scales by the component sums, and otherwise startRatio comes from GetSweepRatio with
            // endRatio at 1.
            case BarType.__n20cdc132b07927d3a9068fd9:
                if (series.avkx())
                {
                    double max, min;
                    // The extents are used the same way as the sums: max for positive points and
                    // min for the rest, with a zero extent keeping both ratios at 1.
                    ChartLayout2.ComputeExtents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out max, out min);
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (max == 0)
                            startRatio = 1;
                        else
                            startRatio = (max - value) / max;
                        if (max == 0)
                            endRatio = 1;
                        else
                            endRatio = (max - (value - point.__n3fdba35f04dc8c462986c992())) / max;
                    }
                    else
                    {
                        if (min == 0)
                            startRatio = 1;
                        else
                            startRatio = (min - value) / min;
                        if (min == 0)
                            endRatio = 1;
                        else
                            endRatio = (min - (value - point.__n3fdba35f04dc8c462986c992())) / min;
                    }
                }
                else if (series.avkz())
                {
                    double positive, negative;
                    ChartLayout2.SumComponents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (positive == 0)
                            startRatio = 1;
                        else
                            startRatio = (positive - value) / positive;
                        if (positive == 0)
                            endRatio = 1;
                        else
                            endRatio = (positive - (value - point.__n3fdba35f04dc8c462986c992())) / positive;
                    }
                    else
                    {
                        if (negative == 0)
                            startRatio = 1;
                        else
                            startRatio = (negative - value) / negative;
                        if (negative == 0)
                            endRatio = 1;
                        else
                            endRatio = (negative - (value - point.__n3fdba35f04dc8c462986c992())) / negative;
                    }
                }
                else
                {
                    startRatio = (float)ChartLayout2.GetSweepRatio(point);
                    endRatio = 1;
                }
                DrawSegmentFaces(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // This kind passes the default ratios of 1 to the outline drawing.
            case BarType.__n6f22e771ccc7a7e4ba4d6622:
                DrawArcOutline(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // The ratios are set by the same rules as the second kind, but the result is drawn as
            // an arc outline.
            case BarType.__ne63664ad2c297442bbad0845:
                if (series.avkx() || series.avkz())
                {
                    double positive, negative;
                    ChartLayout2.SumComponents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (positive == 0)
                            startRatio = 1;
                        else
                            startRatio = (positive - value) / positive;
                        if (positive == 0)
                            endRatio = 1;
                        else
                            endRatio = (positive - (value - point.__n3fdba35f04dc8c462986c992())) / positive;
                    }
                    else
                    {
                        if (negative == 0)
                            startRatio = 1;
                        else
                            startRatio = (negative - value) / negative;
                        if (negative == 0)
                            endRatio = 1;
                        else
                            endRatio = (negative - (value - point.__n3fdba35f04dc8c462986c992())) / negative;
                    }
                }
                else
                {
                    startRatio = 0;
                }
                DrawArcOutline(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // The ratios are set by the same rules as the third kind, but the result is drawn as
            // an arc outline.
            case BarType.__nb2fdaf47b073c67e76f07033:
                if (series.avkx())
                {
                    double max, min;
                    ChartLayout2.ComputeExtents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out max, out min);
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (max == 0)
                            startRatio = 1;
                        else
                            startRatio = (max - value) / max;
                        if (max == 0)
                            endRatio = 1;
                        else
                            endRatio = (max - (value - point.__n3fdba35f04dc8c462986c992())) / max;
                    }
                    else
                    {
                        if (min == 0)
                            startRatio = 1;
                        else
                            startRatio = (min - value) / min;
                        if (min == 0)
                            endRatio = 1;
                        else
                            endRatio = (min - (value - point.__n3fdba35f04dc8c462986c992())) / min;
                    }
                }
                else if (series.avkz())
                {
                    double positive, negative;
                    ChartLayout2.SumComponents(series.avks(), point.__n4e07408562bedb8b60ce05c1(), out positive, out negative);
                    if (point.__n3fdba35f04dc8c462986c992() > 0)
                    {
                        if (positive == 0)
                            startRatio = 1;
                        else
                            startRatio = (positive - value) / positive;
                        if (positive == 0)
                            endRatio = 1;
                        else
                            endRatio = (positive - (value - point.__n3fdba35f04dc8c462986c992())) / positive;
                    }
                    else
                    {
                        if (negative == 0)
                            startRatio = 1;
                        else
                            startRatio = (negative - value) / negative;
                        if (negative == 0)
                            endRatio = 1;
                        else
                            endRatio = (negative - (value - point.__n3fdba35f04dc8c462986c992())) / negative;
                    }
                }
                else
                {
                    startRatio = (float)ChartLayout2.GetSweepRatio(point);
                    endRatio = 1;
                }
                DrawArcOutline(context, point, model, position, span, depth, start, length, (float)startRatio, (float)endRatio);
                return;
            // Bar kinds not matched above return without drawing anything for the point.
            default:
                return;
        }
    }
}
