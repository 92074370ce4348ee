internal partial struct ChartLayout3
{
    /// <summary>
    /// Calculate datalabel coodinates
    /// </summary>
    private static void PlaceSegments(RenderContext context, Worksheet3 sheet, float baseOffset, double ratio)
    {
        // Reads the series list, value axis and category axis once, then reuses them for every
        // category and series below.
        SeriesList seriesList = sheet.aldq();
        AxisScale valueAxis = sheet.alds();
        AxisScale categoryAxis = sheet.__n3fdba35f04dc8c462986c992();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int max = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int min = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scaleInfo = categoryAxis.__nd4735e3a265e16eee03f5971();
        // slotCount is one more than the span ChartRenderer.umu returns between the category axis
        // max and min, and the sheet's total length from agtp() is split evenly into that many
        // slots.
        int slotCount = ChartRenderer.umu(scaleInfo, max, min, sheet.__n7a61b53701befdae0eeeffae()) + 1;
        float slotWidth = sheet.aldw().agtp() / slotCount;
        float barWidth = sheet.aldw().agti(true, slotCount, 1);
        float depth = sheet.aldw().agtr();
        // gap is a percentage of barWidth: with barWidth 20 and a sheet value of 50, gap is 10,
        // and half of it pads the start of each slot.
        float gap = barWidth * sheet.__n670671cd97404156226e5079() / 100f;
        System.Collections.ArrayList categories = AxisLayout.CollectChildLists(sheet.aldq().ovc(), sheet.__n7a61b53701befdae0eeeffae());
        int count = categories.Count;
        // Each category builds its own segments list, fills it across all series, renders it, then
        // clears it before the next category.
        for (int categoryIndex = 0; categoryIndex < count; categoryIndex++)
        {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            // The category list entries are parsed from their string form, so an entry that is not
            // an integer throws FormatException here.
            int category = int.Parse(categories[categoryIndex].ToString());
            category = ChartRenderer.ums(scaleInfo, category, sheet.__n7a61b53701befdae0eeeffae());
            int slot = ChartRenderer.umu(scaleInfo, category, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), sheet.__n7a61b53701befdae0eeeffae());
            float slotStart = (float)(slotWidth * slot);
            float position = slotStart + gap / 2f;
            // The position is measured back from agtm(), so slot 0 sits at agtm() minus half the
            // gap rather than at zero.
            position = sheet.aldw().agtm() - position;
            System.Collections.IList seriesItems = seriesList.ovl();
            for (int seriesIndex = 0; seriesIndex < seriesItems.Count; seriesIndex++)
            {
                DataSeries series = (DataSeries)seriesItems[seriesIndex];
                int seriesNumber = series.agwm();
                CellList2 cells = series.agwb();
                int pointIndex = categoryIndex;
                // When the category axis flag is set, points are read in reverse: with count 5,
                // categoryIndex 1 reads point 3.
                if (categoryAxis.__n73475cb40a568e8da8a045ce())
                {
                    pointIndex = count - 1 - pointIndex;
                }
                DataPoint point = cells.hik(pointIndex);
                // Missing points and points with the flag set produce neither a segment nor a
                // label.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                double sum = DrawingHelper.SumAbsoluteValues(seriesItems, pointIndex);
                // A zero sum of absolute values would divide by zero in the length formulas below,
                // so the whole point is skipped.
                if (sum == 0.0)
                {
                    continue;
                }
                double value = point.__n8527a891e224136950ff32ca();
                double shifted = value;
                // DistributePercentAmount may rewrite value and sets shifted. When it returns
                // false, the point gets no segment and no label.
                bool distributed = DrawingHelper.DistributePercentAmount(ref value, out shifted, seriesItems, seriesIndex, pointIndex, valueAxis, sum);
                if (!distributed)
                {
                    continue;
                }
                // The value is turned into a percentage of sum, divided by the axis range and
                // scaled by agtn(). For example, value 25, sum 100, range 100 and agtn() 200 give
                // 25 / 100 * 200 = 50.
                float length = (float)value * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * sheet.aldw().agtn();
                float shiftedLength = (float)shifted * 100f / (float)sum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * sheet.aldw().agtn();
                float start;
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    // With the value axis flag set, the start moves the other way from baseOffset
                    // and the length is negated, so the segment runs in the opposite direction.
                    start = baseOffset - (shiftedLength - length);
                    length = -length;
                }
                else
                {
                    start = baseOffset + (shiftedLength - length);
                }
                // Segment layout is point, position, start, length, shifted. InsertSegment reads
                // indices 2 and 3, and the render loop below casts all five by index.
                object[] segment = new object[]
                {
                    point,
                    position,
                    start,
                    length,
                    shifted
                };
                InsertSegment(value, segment, segments, valueAxis);
                // The label anchor uses the segment as computed here, before any reordering, so
                // label order follows series order.
                System.Drawing.PointF anchor = ComputeAnchorPoint(sheet, position, barWidth, depth, start, length);
                object[] label = new object[]
                {
                    seriesNumber,
                    pointIndex,
                    anchor
                };
                labels.Add(label);
            }
            // Segments are rendered only after every series for the category is placed, in the
            // order InsertSegment kept them.
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderStates(context, segmentPoint, sheet, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        // Labels are drawn after all categories have rendered, so they are painted over the bars.
        DrawLabels(context, sheet, labels);
    }

    /// <summary>
    /// Keeps segments sorted ascending by end (start + length). The new segment goes before the
    /// first entry with a larger end. On an equal end, it goes before that entry if the scale flag
    /// is set and value is positive, or if the flag is clear and value is negative; otherwise it
    /// goes right after.
    /// </summary>
    private static void InsertSegment(double value, object[] segment, System.Collections.ArrayList segments, AxisScale scale)
    {
        scale.arts();
        float end = (float)segment[2] + (float)segment[3];
        if (segments.Count == 0)
        {
            segments.Add(segment);
            return;
        }
        for (int index = 0; index < segments.Count; index++)
        {
            object[] current = (object[])segments[index];
            float currentEnd = (float)current[2] + (float)current[3];
            if (end < currentEnd)
            {
                segments.Insert(index, segment);
                return;
            }
            if (end == currentEnd)
            {
                bool insertBefore = scale.__n73475cb40a568e8da8a045ce() ? value > 0.0 : value < 0.0;
                if (insertBefore)
                {
                    segments.Insert(index, segment);
                }
                else
                {
                    segments.Insert(index + 1, segment);
                }
                return;
            }
            // Reaching the last entry without a larger or equal end means the new segment has the
            // largest end, so it is appended.
            if (index == segments.Count - 1)
            {
                segments.Add(segment);
                return;
            }
        }
    }

    private static System.Drawing.PointF ComputeLabelPoint(Worksheet3 sheet, float position, float height, float depth, float start, float length)
    {
        float end = start + length;
        float origin = sheet.aldw().agtq();
        float distance;
        int side;
        // The side code (0–3) depends on whether the end lies at or before the origin and on which
        // way the segment runs. The distance passed on is twice the gap to the origin.
        if (end <= origin)
        {
            distance = 2f * (origin - end);
            side = start > end ? 0 : 3;
        }
        else
        {
            distance = 2f * (end - origin);
            side = start > end ? 1 : 2;
        }
        System.Drawing.PointF point = AnchorCalculator.apkj(sheet, position, distance, depth, side);
        System.Drawing.PointF basePoint = AnchorCalculator.apkj(sheet, position, 1f, depth, 0);
        // rise is depth times the sine of the sheet angle, which is given in degrees and converted
        // to radians.
        float rise = depth * (float)System.Math.Sin(sheet.__n6208ef0f7750c111548cf90b() * System.Math.PI / 180d);
        // X comes from the end-based point. Y is centered on the base point, shifted up by half of
        // height plus rise.
        return new System.Drawing.PointF(point.X, basePoint.Y - (height + rise) / 2f);
    }

    private static System.Drawing.PointF ComputeAnchorPoint(Worksheet3 sheet, float position, float width, float depth, float start, float length)
    {
        // Anchors at the segment midpoint: start 10 and length 30 give 25. With origin 40, the
        // distance is 2 * 15 = 30 on side 0.
        start += length / 2f;
        float distance;
        float origin = sheet.aldw().agtq();
        if (start <= origin)
        {
            distance = 2f * (origin - start);
            return AnchorCalculator.apkj(sheet, position - width / 2f, distance, depth, 0);
        }
        distance = 2f * (start - origin);
        return AnchorCalculator.apkj(sheet, position - width / 2f, distance, depth, 1);
    }

    /// <summary>
    /// Each label entry holds a series index, a point index and an anchor. Its text is measured
    /// first, then positioned, then formatted again with the box's own hiw value.
    /// </summary>
    private static void DrawLabels(RenderContext context, Worksheet3 sheet, System.Collections.ArrayList labels)
    {
        SeriesList seriesList = sheet.aldq();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] label = (object[])labels[index];
            int seriesIndex = (int)label[0];
            int pointIndex = (int)label[1];
            System.Drawing.PointF anchor = (System.Drawing.PointF)label[2];
            Box box = seriesList.ovd(seriesIndex).agwb().hik(pointIndex).arrb();
            System.Drawing.SizeF size = FormatHelper.yax(context, sheet.__n3fdba35f04dc8c462986c992(), seriesList, seriesIndex, pointIndex, (int)sheet.aldw().agtn());
            // By default the label is centered horizontally on the anchor. The four listed kinds
            // instead start the label at the anchor.
            float x = -size.Width / 2f;
            TokenKind kind = sheet.__n6b51d431df5d7f141cbececc();
            if (kind == (TokenKind)9 || kind == (TokenKind)53 || kind == (TokenKind)31 || kind == (TokenKind)24)
            {
                x = 0f;
            }
            // The rectangle is centered vertically on the anchor, with coordinates and size
            // truncated to whole pixels.
            box.auzl().hix = new System.Drawing.Rectangle((int)(anchor.X + x), (int)(anchor.Y - size.Height / 2f), (int)size.Width, (int)size.Height);
            box.auzl().hjt();
            FormatHelper.yax(context, sheet.__n3fdba35f04dc8c462986c992(), seriesList, seriesIndex, pointIndex, box.auzl().hiw);
        }
    }
}
