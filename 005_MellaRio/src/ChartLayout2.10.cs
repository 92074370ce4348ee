internal partial struct ChartLayout2 {
    /// <summary>
    /// Lays out one series' bars in a chart where each value is drawn as a percentage of the
    /// absolute-value total of all stacked series at the same category, and returns one label
    /// record per kept bar. The legend position picks the axis pair and group count, and a category
    /// axis whose __n4e07408562bedb8b60ce05c1 is (LabelPosition2)2 is handed to LayoutBars instead.
    /// For each point the method finds the bar's slot position from the overlap and gap ratios, and
    /// the stack offset from earlier series of the same sign. It then draws error bars and the
    /// clipped segment. FillBandEdges runs after each point whose total is nonzero, sharing one
    /// bandEdges list across points.
    /// </summary>
    internal static System.Collections.ArrayList LayoutSeries(RenderContext2 context, ChartModel3 chart, System.Drawing.Rectangle bounds, int categoryCount) {
        ChartModel4 model = chart.mvq();
        LegendPosition position = chart.mwh();
        TokenKind kind = (TokenKind)16;
        SeriesCollection seriesList = model.ahcs();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int groupCount;
        // Legend position 1 takes the other pair of axes and counts groups for position 1; every
        // other position counts groups for position 2.
        if (position != (LegendPosition)1) {
            categoryAxis = model.ahco();
            valueAxis = model.ahcv();
            groupCount = seriesList.aryn((LegendPosition)2, kind);
        }
        else {
            categoryAxis = model.__n4a44dc15364204a80fe80e90();
            valueAxis = model.ahcu();
            groupCount = seriesList.aryn((LegendPosition)1, kind);
        }
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2)
            return LayoutBars(context, chart, bounds);

        float baseline;
        // The baseline is the pixel row of value zero; the difference of the two valueAxis
        // accessors is the axis span. With 100 and -50, the ratio is 100/150, so zero sits two
        // thirds of the height up from Bottom when the flag is set, or two thirds down from Y
        // otherwise.
        if (valueAxis.__n44cb730c420480a0477b505a())
            baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
        else
            baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;

        // Chart settings are whole percentages, so dividing by 100 turns them into fractions of a
        // bar width.
        float overlapRatio = chart.__n4ec9599fc203d176a301536c() / 100f;
        float gapRatio = chart.__n4523540f1504cd17100c4835() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int slotCount;
        int count = categoryCount;
        // With ozo set, the category count comes from the axis value rather than from the
        // categoryCount argument.
        if (categoryAxis.ozo)
            count = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
            slotCount = count;
        }
        else {
            slotCount = count - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        double slotWidth = (double)bounds.Width / (double)slotCount;
        System.Collections.IList stackedSeries = seriesList.aryl(position, new TokenKind[] { kind });
        int seriesIndex = seriesList.aryl(chart, position, new TokenKind[] { kind });
        // A series not found among the stacked series yields an empty label list and draws
        // nothing.
        if (seriesIndex == -1)
            return labels;

        int seriesNumber = chart.mwj();
        DataPointCollection2 points = chart.mvy();
        System.Collections.ArrayList bandEdges = new System.Collections.ArrayList();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint3 point = points.GetAt(pointIndex);
            // Bars share the slot with the gap. With slotWidth 100, groupCount 3, overlap 0.5 and
            // gap 1.5, the divisor is 3 - 1 + 1.5 = 3.5, so barWidth is about 28.6, gapWidth about
            // 42.9, and series 1 is offset by about 14.3.
            float barWidth = (float)slotWidth / (groupCount - overlapRatio * (groupCount - 1) + gapRatio);
            float overlapWidth = barWidth * overlapRatio;
            float gapWidth = barWidth * gapRatio;
            float offset = seriesIndex * (barWidth - overlapWidth);
            float barLeft = (float)slotWidth * pointIndex + gapWidth / 2f + offset;
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a())
                barLeft -= (float)(slotWidth / 2d);
            // A set flag mirrors the bar within the bounds, measuring from the right edge.
            if (categoryAxis.__n44cb730c420480a0477b505a())
                barLeft = bounds.X + bounds.Width - barLeft - barWidth;
            else
                barLeft = bounds.X + barLeft;

            System.Collections.ArrayList bandRects = new System.Collections.ArrayList();
            double value = point.__n8527a891e224136950ff32ca();
            double stackBase = value;
            double total = 0d;
            // stackBase starts at this value and adds earlier series of the same sign, giving the
            // far edge of this segment from zero. A zero value counts as positive.
            if (value >= 0d) {
                for (int j = 0; j < seriesIndex; j++) {
                    DataPoint3 previous = ((ChartModel3)stackedSeries[j]).mvy().GetAt(pointIndex);
                    if (previous == null)
                        continue;
                    double previousValue = previous.__n8527a891e224136950ff32ca();
                    if (previousValue > 0d)
                        stackBase += previousValue;
                }
            }
            else {
                for (int j = 0; j < seriesIndex; j++) {
                    DataPoint3 previous = ((ChartModel3)stackedSeries[j]).mvy().GetAt(pointIndex);
                    if (previous == null)
                        continue;
                    double previousValue = previous.__n8527a891e224136950ff32ca();
                    if (previousValue <= 0d)
                        stackBase += previousValue;
                }
            }
            // The total is the sum of absolute values across all stacked series at this index. A
            // zero total skips the point entirely, including FillBandEdges.
            for (int j = 0; j < stackedSeries.Count; j++) {
                DataPoint3 other = ((ChartModel3)stackedSeries[j]).mvy().GetAt(pointIndex);
                if (other != null)
                    total += System.Math.Abs(other.__n8527a891e224136950ff32ca());
            }
            if (total == 0d)
                continue;

            // Example: value 30, total 120, stackBase 60, span 100 and height 200 give barHeight
            // 30*100/120/100*200 = 50 and a far-edge offset of 100.
            float barHeight = (float)System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            float barTop = (float)System.Math.Abs(stackBase) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
            bool skipDraw = false;
            // A zero-height bar still gets its label record and band entry; only the drawing is
            // skipped.
            if (barHeight == 0f)
                skipDraw = true;

            BarSeries errorBars = chart.mvs();
            // Error bar amounts come in three modes: per-point entries from two lists, with
            // missing entries read as zero; one fixed amount used both ways; or a percentage of
            // |value|.
            if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != (FlagKind)2) {
                System.Drawing.PointF errorOrigin = new System.Drawing.PointF(barLeft + barWidth / 2f, baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                LabelMode errorMode = errorBars.__ne7f6c011776e8db7cd330b54();
                switch (errorMode) {
                case (LabelMode)0:
                    if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
                        plusValue = errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
                    else
                        plusValue = 0d;
                    if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
                        minusValue = errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                    else
                        minusValue = 0d;
                    break;
                case (LabelMode)1:
                    plusValue = errorBars.__nd4735e3a265e16eee03f5971();
                    minusValue = plusValue;
                    break;
                case (LabelMode)2:
                    plusValue = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
                    minusValue = plusValue;
                    break;
                }
                // Error amounts are scaled to percent of the total, like the bars, before becoming
                // pixel lengths.
                minusValue = total != 0d ? minusValue * 100d / total : 0d;
                plusValue = total != 0d ? plusValue * 100d / total : 0d;
                plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
                if (valueAxis.__n44cb730c420480a0477b505a()) {
                    // Error bars start at the far end of the stack. A zero value is treated as
                    // positive here, as the bar placement below does.
                    if (value < 0d)
                        errorOrigin.Y -= barTop;
                    else
                        errorOrigin.Y += barTop;
                }
                else {
                    if (value < 0d)
                        errorOrigin.Y += barTop;
                    else
                        errorOrigin.Y -= barTop;
                }
                errorBars.ayli(errorOrigin, plusLength, minusLength);
            }

            // barTop changes from an offset to the rectangle's top edge. With the flag set,
            // positive stacks grow down from the baseline, so the height is subtracted from the
            // far edge.
            if (valueAxis.__n44cb730c420480a0477b505a()) {
                if (value < 0d)
                    barTop = baseline - barTop;
                else
                    barTop = baseline + barTop - barHeight;
            }
            else {
                if (value < 0d)
                    barTop = baseline + barTop - barHeight;
                else
                    barTop = baseline - barTop;
            }
            // This removes one pixel that would otherwise be added back by the +1 height below.
            if (point.yep().aykw())
                barHeight--;

            System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(barLeft, barTop, barWidth, barHeight + 1f);
            // The top is clipped to bounds.Y. The bottom is trimmed to bounds.Bottom only when it
            // runs more than one pixel past it.
            if (barRect.Y < bounds.Y) {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = (float)bounds.Y;
            }
            if (barRect.Bottom > bounds.Bottom + 1)
                barRect.Height -= barRect.Bottom - bounds.Bottom;

            // Bars entirely outside the bounds horizontally are dropped. Others are trimmed on
            // whichever side overflows.
            if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right) {
                if (barRect.X < bounds.X) {
                    barRect.Width -= bounds.X - barRect.X;
                    barRect.X = (float)bounds.X;
                }
                else if (barRect.Right > bounds.Right) {
                    barRect.Width -= barRect.Right - bounds.Right;
                }

                // A bar clipped to less than about a third of its width is dropped: no drawing,
                // label or band entry.
                if (barRect.Width + 1f >= (barWidth - 1f) / 3f) {
                    if (!skipDraw)
                        DrawBarSegment(context, point, barRect, model.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).uoj(seriesNumber), baseline, valueAxis);

                    object[] labelInfo = new object[5];
                    bool labelAbove;
                    // A bar centred above the baseline labels above. A nonzero value otherwise
                    // labels below, and a zero value picks its side from the valueAxis flag.
                    if (barRect.Y + barRect.Height / 2f < baseline)
                        labelAbove = true;
                    else if (value != 0d)
                        labelAbove = false;
                    else
                        labelAbove = !valueAxis.__n44cb730c420480a0477b505a();

                    // Each label record holds: series number, point index, clipped rectangle,
                    // category axis and the above flag. Points whose __n5feceb66ffc86f38d952786c
                    // is true add no record.
                    labelInfo[0] = (object)seriesNumber;
                    labelInfo[1] = (object)pointIndex;
                    labelInfo[2] = (object)barRect;
                    labelInfo[3] = categoryAxis;
                    labelInfo[4] = (object)labelAbove;
                    if (!point.__n5feceb66ffc86f38d952786c())
                        labels.Add((object)labelInfo);

                    if (chart.__nc6f3ac57944a531490cd3990()) {
                        // Entries are added in pairs, a rectangle followed by its label side.
                        bandRects.Add((object)barRect);
                        bandRects.Add((object)labelAbove);
                    }
                }
            }
            // bandEdges is passed by ref and reused on every point, so FillBandEdges can carry
            // edges from one category to the next.
            FillBandEdges(context, chart, ref bandEdges, bandRects);
        }
        return labels;
    }
}
