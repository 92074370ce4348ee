internal partial struct BarChartLayout {
    internal static void LayoutSlices(RenderContext context, ChartModel chart, double baseValue, int categoryCount) {
        DataSeries seriesCollection = chart.agdh();
        AxisScale valueAxis = chart.agdj();
        AxisScale categoryAxis = chart.agdc();
        float baseline = 0.0F;
        // The baseline sits hme() times a fraction of the value-axis span above or below hmb().
        // The fraction is |__nb17ef6d19c7a5b1ee83b907c()| over the span when the axis flag is set,
        // and |__nf5ca38f748a1d6eaf726b8a4()| over the span otherwise. For example, with 100 and
        // -50 the span is 150. If hme() is 300, the unset branch gives hmb() - 100 and the set
        // branch gives hmb() - 200.
        if (chart.agdj().__n2c624232cdd221771294dfbb()) {
            baseline = chart.agdn().hmb() - (float)System.Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.agdn().hme();
        } else {
            baseline = chart.agdn().hmb() - (float)System.Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.agdn().hme();
        }

        // Date-aligned category axes take a separate path that reuses the baseline just computed.
        // Nothing below runs for them.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Date) {
            LayoutPage(context, chart, baseline, baseValue);
            return;
        }

        System.Collections.ArrayList labelRows = new System.Collections.ArrayList();
        // Each category gets an equal slot of hmc(). When categoryCount is zero the loop below
        // never runs, so this quotient is never used.
        float slotWidth = chart.agdn().hmc() / categoryCount;
        float barWidth = chart.agdn().hmc(false, categoryCount, 1);
        float depth = chart.agdn().hmh();
        // The chart value is a percentage of the bar width. For example, a bar width of 20 and a
        // value of 50 give a gap of 10, and half of it, 5, is added to each bar's left edge.
        float gapWidth = barWidth * chart.__n670671cd97404156226e5079() / 100.0F;

        for (int index = 0; index < categoryCount; index++) {
            int position = index;
            // For values above 180 the categories are walked from the last slot to the first. With
            // 5 categories, index 0 becomes position 4.
            if (chart.__nc2356069e9d1e79ca9243781() > 180) {
                position = categoryCount - 1 - index;
            }

            // Left edge of the bar: plot origin plus whole slots before this one plus half the
            // gap. With hma() 10, slot width 30, position 2 and gap 10, it is 10 + 60 + 5 = 75.
            float left = chart.agdn().hma() + slotWidth * position + gapWidth / 2.0F;
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            System.Collections.IList series = seriesCollection.aqsz();

            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++) {
                DataSeries2 current = (DataSeries2)series[seriesIndex];
                int seriesOrder = current.mpu();
                ItemCollection points = current.mpg();
                int pointIndex = position;

                // A set flag on the category axis reads data points from the opposite end, while
                // the screen slot stays at position.
                if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint3 point = points.opl(pointIndex);

                // Missing points and points for which either flag check returns true produce
                // neither a bar nor a label row.
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko()) {
                    continue;
                }

                // total comes from all series at this point index. A zero total is skipped because
                // the offsets below divide by it.
                double total = MathUtil2.axcc(series, pointIndex);

                if (total == 0.0) {
                    continue;
                }

                double startValue = point.__n8527a891e224136950ff32ca();
                double endValue = startValue;

                // This overload may rewrite startValue and supplies endValue. A false result drops
                // the point before anything is queued.
                if (!MathUtil2.axcc(ref startValue, out endValue, series, seriesIndex, pointIndex, valueAxis, total)) {
                    continue;
                }

                // The offsets turn values into percentages of total, scale them by the value-axis
                // span, then by hme(). For example, with startValue 25, endValue 75, total 100,
                // span 100 and hme() 200, startOffset is 50 and endOffset is 150.
                float startOffset = (float)startValue * 100.0F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();
                float endOffset = (float)endValue * 100.0F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();
                float top;

                // With the flag unset, bars grow upward from the baseline, so top is baseline
                // minus the segment height and startOffset is negated. In the example above, top
                // is baseline - 100 and startOffset is -50.
                if (!valueAxis.__n2c624232cdd221771294dfbb()) {
                    top = baseline - (endOffset - startOffset);
                    startOffset = -startOffset;
                } else {
                    top = baseline + (endOffset - startOffset);
                }

                // The slot layout is point, left, top, startOffset, endValue. The drawing loop
                // below casts each slot back by position, so both places must keep the same order
                // and types.
                object[] item = new object[5];
                item[0] = point;
                item[1] = left;
                item[2] = top;
                item[3] = startOffset;
                item[4] = endValue;
                // InsertItemByRange receives startValue and the value axis along with the item.
                // The drawing loop walks items in whatever order it leaves them.
                InsertItemByRange(startValue, item, items, valueAxis);
                // The label anchor uses the same left, top and startOffset as the queued bar. The
                // row records series order and point index so ApplyLabelBounds can match it to the
                // point.
                System.Drawing.PointF labelPosition = FindPositionWithGap(chart, left, barWidth, depth, top, startOffset);
                object[] row = new object[3];
                row[0] = seriesOrder;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }

            // layerFactor restarts at 1.0 for every category. It is passed by ref, so each
            // DrawBarLayers call can change the value the next item in the same category sees.
            double layerFactor = 1.0;

            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++) {
                object[] item = (object[])items[itemIndex];
                DataPoint3 point = (DataPoint3)item[0];
                DrawBarLayers(context, point, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref layerFactor);
            }

            // Label rows are applied and cleared once per category, so ApplyLabelBounds only sees
            // this category's rows.
            items.Clear();
            ApplyLabelBounds(context, chart, labelRows);
            labelRows.Clear();
        }
    }

    /// <summary>
    /// Same stacking as LayoutSlices, but the loop runs over the distinct entries from
    /// ListHelper.hle. Each bar's left edge comes from the slot of its date within the
    /// category-axis range, not from its loop position.
    /// </summary>
    private static void LayoutPage(RenderContext context, ChartModel chart, float baseline, double baseValue) {
        DataSeries seriesCollection = chart.agdh();
        AxisScale valueAxis = chart.agdj();
        AxisScale categoryAxis = chart.agdc();
        System.Collections.ArrayList labelRows = new System.Collections.ArrayList();
        int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        ValueRange range = categoryAxis.__n86e50149658661312a9e0b35();
        // One is added to the slot index that ScaleMath.axdc returns for the axis's upper bound
        // measured from its lower bound. If axdc returns 6, the width is split into 7 slots.
        int slotCount = ScaleMath.axdc(range, maxDate, minDate, chart.__n7a61b53701befdae0eeeffae()) + 1;
        float slotWidth = chart.agdn().hmc() / slotCount;
        float barWidth = chart.agdn().hmc(false, slotCount, 1);
        float depth = chart.agdn().hmh();
        float gapWidth = barWidth * chart.__n670671cd97404156226e5079() / 100.0F;
        System.Collections.ArrayList dates = ListHelper.hle((System.Collections.IList)chart.agdh().aqsq(), chart.__n7a61b53701befdae0eeeffae());
        // dateCount, not a category count, bounds the loop and the reversed indexes below.
        int dateCount = dates.Count;

        for (int index = 0; index < dateCount; index++) {
            int position = index;
            if (chart.__nc2356069e9d1e79ca9243781() > 180) {
                position = dateCount - 1 - index;
            }

            // Each entry's text must parse as an integer, or int.Parse throws. The value is
            // adjusted by axda and then measured in slots from the axis lower bound.
            int date = int.Parse(dates[position].ToString());
            date = ScaleMath.axda(range, date, chart.__n7a61b53701befdae0eeeffae());
            int slot = ScaleMath.axdc(range, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
            float offset = slotWidth * slot;
            // Unlike LayoutSlices, the offset comes from the date's slot, so loop order does not
            // decide where the bar is drawn.
            float left = chart.agdn().hma() + gapWidth / 2.0F + offset;
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            System.Collections.IList series = seriesCollection.aqsz();

            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++) {
                DataSeries2 current = (DataSeries2)series[seriesIndex];
                int seriesOrder = current.mpu();
                ItemCollection points = current.mpg();
                int pointIndex = position;

                if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                    // Reversal uses dateCount here, matching the bound of the loop.
                    pointIndex = dateCount - 1 - position;
                }

                DataPoint3 point = points.opl(pointIndex);

                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko()) {
                    continue;
                }

                double total = MathUtil2.axcc(series, pointIndex);

                if (total == 0.0) {
                    continue;
                }

                double startValue = point.__n8527a891e224136950ff32ca();
                double endValue = startValue;

                if (!MathUtil2.axcc(ref startValue, out endValue, series, seriesIndex, pointIndex, valueAxis, total)) {
                    continue;
                }

                // Offsets, top and the sign rule follow the same arithmetic as LayoutSlices,
                // against the baseline passed in.
                float startOffset = (float)startValue * 100.0F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();
                float endOffset = (float)endValue * 100.0F / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();
                float top;

                if (!valueAxis.__n2c624232cdd221771294dfbb()) {
                    top = baseline - (endOffset - startOffset);
                    startOffset = -startOffset;
                } else {
                    top = baseline + (endOffset - startOffset);
                }

                object[] item = new object[5];
                item[0] = point;
                item[1] = left;
                item[2] = top;
                item[3] = startOffset;
                item[4] = endValue;
                InsertItemByRange(startValue, item, items, valueAxis);
                System.Drawing.PointF labelPosition = FindPositionWithGap(chart, left, barWidth, depth, top, startOffset);
                object[] row = new object[3];
                row[0] = seriesOrder;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }

            // As in LayoutSlices, layerFactor is shared across the items of one date and reset for
            // the next.
            double layerFactor = 1.0;

            for (int itemIndex = 0; itemIndex < items.Count; itemIndex++) {
                object[] item = (object[])items[itemIndex];
                DataPoint3 point = (DataPoint3)item[0];
                DrawBarLayers(context, point, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref layerFactor);
            }

            items.Clear();
            ApplyLabelBounds(context, chart, labelRows);
            labelRows.Clear();
        }
    }

    /// <summary>
    /// Draws one bar per series and category directly, with no queued items. The order in which
    /// series and categories are visited is chosen from the range that
    /// __nc2356069e9d1e79ca9243781() falls into.
    /// </summary>
    internal static void LayoutBands(RenderContext context, ChartModel chart, float baseline, double baseValue, int categoryCount) {
        DataSeries seriesCollection = chart.agdh();
        AxisScale valueAxis = chart.agdj();
        AxisScale categoryAxis = chart.agdc();

        // Date-aligned category axes go to PlaceLabels instead.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Date) {
            PlaceLabels(context, chart, baseline, baseValue);
            return;
        }

        float overlap = chart.__nb7a56873cd771f2c446d369b() / 100.0F;
        float depthGap = chart.__n5f9c4ab08cac7457e9111a30() / 100.0F;
        float gap = chart.__n670671cd97404156226e5079() / 100.0F;
        System.Collections.ArrayList labelRows = new System.Collections.ArrayList();
        float slotWidth = chart.agdn().hmc() / categoryCount;
        // barWidth plus gapWidth always equals slotWidth. For example, a slot of 30 and a gap of
        // 0.5 give a bar width of 20 and a gap width of 10.
        float barWidth = slotWidth / (1.0F + gap);
        float gapWidth = barWidth * gap;
        // Bar depth is the overlap fraction of the slot, shrunk by the depth gap. A slot of 30,
        // overlap 0.4 and depth gap 0.2 give 10.
        float barDepth = slotWidth * overlap / (1.0F + depthGap);
        System.Collections.IList series = seriesCollection.aqsz();

        // Values in [0,90) or [180,270) walk series in the outer loop and categories in the inner
        // loop. The next branch covers [90,180) and [270,360). Any value outside 0 to 360 matches
        // neither branch and nothing is drawn.
        if ((chart.__nc2356069e9d1e79ca9243781() >= 0 && chart.__nc2356069e9d1e79ca9243781() < 90)
            || (chart.__nc2356069e9d1e79ca9243781() >= 180 && chart.__nc2356069e9d1e79ca9243781() < 270)) {
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++) {
                // Series start reversed. The [180,270) range reverses them back, and the agdl()
                // flag flips them again. For example, with 3 series, seriesIndex 0 gives 2, then
                // 0, then 2.
                int position = series.Count - 1 - seriesIndex;

                if (chart.__nc2356069e9d1e79ca9243781() >= 180 && chart.__nc2356069e9d1e79ca9243781() < 270) {
                    position = series.Count - 1 - position;
                }

                if (chart.agdl().__n2c624232cdd221771294dfbb()) {
                    position = series.Count - 1 - position;
                }

                DataSeries2 current = (DataSeries2)series[position];
                int seriesOrder = current.mpu();
                ItemCollection points = current.mpg();

                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                    int slot = categoryIndex;

                    // In [180,270) the categories are also visited from the last slot to the
                    // first.
                    if (chart.__nc2356069e9d1e79ca9243781() >= 180 && chart.__nc2356069e9d1e79ca9243781() < 270) {
                        slot = categoryCount - 1 - slot;
                    }

                    float left = slotWidth * slot + gapWidth / 2.0F;
                    left = chart.agdn().hma() + left;
                    int pointIndex = slot;

                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint3 point = points.opl(pointIndex);

                    if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko()) {
                        continue;
                    }

                    // Height is baseValue minus the axis-converted value, as a share of the axis
                    // span times hme(). For example, 0 - 40 over a span of 100 with hme() 200
                    // gives -80, which the flag turns into 80.
                    double scaled = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n8527a891e224136950ff32ca());
                    float height = (float)(baseValue - scaled) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();

                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    // Drawing and label placement both receive a one-based series order and the
                    // series count.
                    DrawBarSeries(context, point, chart, baseline, height, left, barWidth, barDepth, seriesOrder + 1, series.Count);
                    System.Drawing.PointF labelPosition = ComputeLabelPosition(chart, baseline, height, left, barWidth, barDepth, seriesOrder + 1, series.Count);
                    // The list is cleared before each add, so ApplyLabelBounds runs once per point
                    // with a single row. LayoutSlices instead batches the rows of one category.
                    labelRows.Clear();
                    object[] row = new object[3];
                    row[0] = seriesOrder;
                    row[1] = pointIndex;
                    row[2] = labelPosition;
                    labelRows.Add(row);
                    ApplyLabelBounds(context, chart, labelRows);
                }
            }

            return;
        }

        // Categories form the outer loop here, so every series is drawn for one slot before the
        // next slot starts.
        if ((chart.__nc2356069e9d1e79ca9243781() >= 90 && chart.__nc2356069e9d1e79ca9243781() < 180)
            || (chart.__nc2356069e9d1e79ca9243781() >= 270 && chart.__nc2356069e9d1e79ca9243781() < 360)) {
            for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                int slot = categoryIndex;

                // In [270,360) both categories and series are visited in reverse. The agdl() flag
                // can then flip the series order back.
                if (chart.__nc2356069e9d1e79ca9243781() >= 270 && chart.__nc2356069e9d1e79ca9243781() < 360) {
                    slot = categoryCount - 1 - slot;
                }

                for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++) {
                    int position = seriesIndex;

                    if (chart.__nc2356069e9d1e79ca9243781() >= 270 && chart.__nc2356069e9d1e79ca9243781() < 360) {
                        position = series.Count - 1 - position;
                    }

                    if (chart.agdl().__n2c624232cdd221771294dfbb()) {
                        position = series.Count - 1 - position;
                    }

                    DataSeries2 current = (DataSeries2)series[position];
                    int seriesOrder = current.mpu();
                    // left depends only on the slot, so it is the same for every series drawn in
                    // this category.
                    float left = slotWidth * slot + gapWidth / 2.0F;
                    left = chart.agdn().hma() + left;
                    ItemCollection points = current.mpg();
                    int pointIndex = slot;

                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = categoryCount - 1 - slot;
                    }

                    DataPoint3 point = points.opl(pointIndex);

                    // As in the other branches, this check skips points flagged by xko().
                    if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko()) {
                        continue;
                    }

                    // Height and its sign follow the same rule as the first branch.
                    double scaled = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n8527a891e224136950ff32ca());
                    float height = (float)(baseValue - scaled) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.agdn().hme();

                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    DrawBarSeries(context, point, chart, baseline, height, left, barWidth, barDepth, seriesOrder + 1, series.Count);
                    System.Drawing.PointF labelPosition = ComputeLabelPosition(chart, baseline, height, left, barWidth, barDepth, seriesOrder + 1, series.Count);
                    // As in the first branch, each point's label is applied alone, right after its
                    // bar is drawn.
                    labelRows.Clear();
                    object[] row = new object[3];
                    row[0] = seriesOrder;
                    row[1] = pointIndex;
                    row[2] = labelPosition;
                    labelRows.Add(row);
                    ApplyLabelBounds(context, chart, labelRows);
                }
            }
        }
    }
}
