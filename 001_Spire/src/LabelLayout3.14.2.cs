internal partial struct LabelLayout3 {
    /// <summary>
    /// Computes a pixel baseline, then sends date category axes to PlaceColumns. Otherwise it lays
    /// out groupCount category slots: for each slot it walks the sorted series and turns each
    /// point's value and adjusted value into pixel spans relative to the per-point total. It queues
    /// geometry in pending and label anchors in labelQueue, then draws that slot's segments before
    /// its labels. baseValue is only passed on to PlaceColumns here.
    /// </summary>
    internal static void PlaceNodes(RenderContext context, ChartModel2 chart, double baseValue, int groupCount) {
        NodeList nodes = chart.msc();
        AxisRange valueAxis = chart.mse();
        AxisRange categoryAxis = chart.mrw();
        float baseline = 0f;
        // The baseline is flu() minus a fraction of flv(), where the fraction is one valueAxis
        // bound divided by the bound difference. Example: __nf5ca… = -20, __nb17… = 80, flu() =
        // 300, flv() = 200 gives |-20/100| = 0.2 and a baseline of 260; the else branch gives
        // |80/100| = 0.8 and a baseline of 140.
        if (!chart.mse().__n2c624232cdd221771294dfbb()) {
            baseline = chart.msh().flu() - (float)System.Math.Abs(valueAxis.__nf5ca38f748a1d6eaf726b8a4() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.msh().flv();
        } else {
            baseline = chart.msh().flu() - (float)System.Math.Abs(valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4())) * chart.msh().flv();
        }
        // Date axes are positioned by date distance in PlaceColumns. The return keeps the slot
        // loop below from drawing the same series a second time.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisKind.Date) {
            PlaceColumns(context, chart, baseline, baseValue);
            return;
        }
        System.Collections.ArrayList labelQueue = new System.Collections.ArrayList();
        // If groupCount is 0 this division does not matter, because the slot loop below never
        // runs.
        float slotWidth = chart.msh().flw() / groupCount;
        float barWidth = chart.msh().flv(false, groupCount, 1);
        float depth = chart.msh().flz();
        // The gap is barWidth scaled by the percentage from __nb7a…; barWidth 40 at 50 gives a gap
        // of 20, so bars start 10 pixels into their slot.
        float gap = barWidth * chart.__nb7a56873cd771f2c446d369b() / 100f;
        for (int group = 0; group < groupCount; group++) {
            int slot = group;
            // Above 180 the slots are visited in reverse (group 0 of 5 becomes slot 4). Both
            // center and pointIndex derive from slot, so each point keeps its position and only
            // the painting order changes.
            if (chart.__n785f3ec7eb32f30b90cd0fcf() > 180) {
                slot = groupCount - 1 - group;
            }
            // Example: flt() 50, slotWidth 80, slot 2, gap 20 gives a center of 50 + 160 + 10 =
            // 220.
            float center = chart.msh().flt() + slotWidth * slot + gap / 2f;
            System.Collections.ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList seriesList = nodes.GetSortedNodes();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 chartSeries = (ChartSeries2)seriesList[seriesIndex];
                int order = chartSeries.IndexInParent();
                DataSeries series = chartSeries.Values2();
                // When the category axis flag is set, points are read mirrored: with 5 groups,
                // slot 1 reads point 3.
                int pointIndex = slot;
                if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                    pointIndex = groupCount - 1 - slot;
                }
                DataPoint point = series.hvu(pointIndex);
                int position = seriesIndex;
                // Null points and points for which either check is true get neither a segment nor
                // a label.
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.cma()) {
                    continue;
                }
                // A zero total would make the percentage conversion below divide by zero, so such
                // points are skipped.
                double total = GeometryHelper.SumAbsoluteDeltas(seriesList, pointIndex);
                if (total == 0d) {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                double adjusted = value;
                // The call may change value through ref and supplies adjusted; on false the point
                // is dropped before anything is queued.
                bool fits = GeometryHelper.TryAdjustSpacingByPercent(ref value, out adjusted, seriesList, position, pointIndex, valueAxis, total);
                if (!fits) {
                    continue;
                }
                // Both spans express a value as a percentage of total, then scale it by flv() over
                // the valueAxis bound difference. Example: value 30, total 120, bound difference
                // 100, flv() 200 gives 25% and start = 50; adjusted 60 gives end = 100.
                float start = (float)value * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                float end = (float)adjusted * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                float offset;
                // With the flag clear, the segment's offset moves up by end - start and start
                // becomes negative (baseline 260 gives offset 210 and start -50); with the flag
                // set, the offset becomes 310 and start stays at 50.
                if (!valueAxis.__n2c624232cdd221771294dfbb()) {
                    offset = baseline - (end - start);
                    start = -start;
                } else {
                    offset = baseline + (end - start);
                }
                // The draw loop reads back these five slots by index and unboxes them as float,
                // float, float and double. Reordering them or changing a variable's type makes the
                // unboxing cast throw InvalidCastException.
                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = center;
                entry[2] = offset;
                entry[3] = start;
                entry[4] = adjusted;
                // Segments are drawn only from what sits in pending after CollectNodes runs,
                // whereas the label anchor below is queued for every point that got this far.
                CollectNodes(value, entry, pending, valueAxis);
                System.Drawing.PointF anchor = ArcPointWithSpan(chart, center, barWidth, depth, offset, start);
                // Each label entry holds order, pointIndex and anchor in that order, which is the
                // shape DrawLabels receives.
                object[] label = new object[3];
                label[0] = order;
                label[1] = pointIndex;
                label[2] = anchor;
                labelQueue.Add((object)label);
            }
            // scale is passed by ref through every BuildArcSegments call for this slot. A change
            // one call makes carries into the next, and it resets to 1 for each slot.
            double scale = 1d;
            for (int index = 0; index < pending.Count; index++) {
                object[] item = (object[])pending[index];
                DataPoint itemPoint = (DataPoint)item[0];
                BuildArcSegments(context, itemPoint, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref scale);
            }
            // All segments of a slot are drawn before its labels. labelQueue lives outside the
            // loop, so clearing it stops earlier labels from being drawn again with the next slot.
            pending.Clear();
            DrawLabels(context, chart, labelQueue);
            labelQueue.Clear();
        }
    }
    /// <summary>
    /// Repeats the per-point span logic of PlaceNodes, but columns come from the count of date
    /// units between the category bounds. Each date is placed by its distance from a bound, so
    /// dates with no data leave empty columns. baseValue is not read here.
    /// </summary>
    private static void PlaceColumns(RenderContext context, ChartModel2 chart, float baseline, double baseValue) {
        NodeList nodes = chart.msc();
        AxisRange valueAxis = chart.mse();
        AxisRange categoryAxis = chart.mrw();
        System.Collections.ArrayList labelQueue = new System.Collections.ArrayList();
        int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        CropMode unit = categoryAxis.__n624b60c58c9d8bfb6ff1886c();
        // The count is the date difference plus one; a difference of 6 units gives 7 columns.
        int columnCount = LayoutEngine.GetDateDifference(unit, maxDate, minDate, chart.__n9f14025af0065b30e47e23eb()) + 1;
        float columnWidth = chart.msh().flw() / columnCount;
        float barWidth = chart.msh().flv(false, columnCount, 1);
        float depth = chart.msh().flz();
        float gap = barWidth * chart.__nb7a56873cd771f2c446d369b() / 100f;
        // Each entry is turned back into an int through ToString and int.Parse, so every entry
        // must print as an integer or int.Parse throws FormatException.
        System.Collections.ArrayList dates = ListHelper.usd((System.Collections.IList)chart.msc().GetNodes(), chart.__n9f14025af0065b30e47e23eb());
        int dateCount = dates.Count;
        for (int column = 0; column < dateCount; column++) {
            int dateIndex = column;
            if (chart.__n785f3ec7eb32f30b90cd0fcf() > 180) {
                dateIndex = dateCount - 1 - column;
            }
            // The two reversals stack: with 4 dates, column 0 above 180 gives dateIndex 3, and the
            // category flag then reads dates[0].
            int date = int.Parse(dates[categoryAxis.__n2c624232cdd221771294dfbb() ? dateCount - 1 - dateIndex : dateIndex].ToString());
            // The date is snapped with GetPeriodStart before measuring, so the column is chosen by
            // the unit count from the __nf5ca… bound, not by list position.
            date = LayoutEngine.GetPeriodStart(unit, date, chart.__n9f14025af0065b30e47e23eb());
            int offsetCount = LayoutEngine.GetDateDifference(unit, date, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
            if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                // Mirrors the column: with 7 columns, offset 2 becomes 4.
                offsetCount = columnCount - 1 - offsetCount;
            }
            float columnOffset = (float)(columnWidth * offsetCount);
            float center = chart.msh().flt() + gap / 2f + columnOffset;
            System.Collections.ArrayList pending = new System.Collections.ArrayList();
            System.Collections.IList seriesList = nodes.GetSortedNodes();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                ChartSeries2 chartSeries = (ChartSeries2)seriesList[seriesIndex];
                int order = chartSeries.IndexInParent();
                DataSeries series = chartSeries.Values2();
                // Uses the same mirroring as the dates lookup, so the point read matches the date
                // that set this column.
                int pointIndex = dateIndex;
                if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                    pointIndex = dateCount - 1 - dateIndex;
                }
                DataPoint point = series.hvu(pointIndex);
                int position = seriesIndex;
                if (point == null || point.__n5feceb66ffc86f38d952786c() || point.cma()) {
                    continue;
                }
                // From here the per-point steps repeat those of PlaceNodes; a change to the span
                // math or the entry layout has to be made in both.
                double total = GeometryHelper.SumAbsoluteDeltas(seriesList, pointIndex);
                if (total == 0d) {
                    continue;
                }
                double value = point.__n3fdba35f04dc8c462986c992();
                double adjusted = value;
                bool fits = GeometryHelper.TryAdjustSpacingByPercent(ref value, out adjusted, seriesList, position, pointIndex, valueAxis, total);
                if (!fits) {
                    continue;
                }
                float start = (float)value * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                float end = (float)adjusted * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                float offset;
                if (!valueAxis.__n2c624232cdd221771294dfbb()) {
                    offset = baseline - (end - start);
                    start = -start;
                } else {
                    offset = baseline + (end - start);
                }
                object[] entry = new object[5];
                entry[0] = point;
                entry[1] = (object)center;
                entry[2] = (object)offset;
                entry[3] = (object)start;
                entry[4] = (object)adjusted;
                CollectNodes(value, entry, pending, valueAxis);
                System.Drawing.PointF anchor = ArcPointWithSpan(chart, center, barWidth, depth, offset, start);
                object[] label = new object[3];
                label[0] = (object)order;
                label[1] = (object)pointIndex;
                label[2] = (object)anchor;
                labelQueue.Add((object)label);
            }
            // scale starts at 1 again for each date column, just as it does for each slot in
            // PlaceNodes.
            double scale = 1d;
            for (int index = 0; index < pending.Count; index++) {
                object[] item = (object[])pending[index];
                DataPoint itemPoint = (DataPoint)item[0];
                BuildArcSegments(context, itemPoint, chart, (float)item[1], barWidth, depth, (float)item[2], (float)item[3], (double)item[4], ref scale);
            }
            pending.Clear();
            DrawLabels(context, chart, labelQueue);
            labelQueue.Clear();
        }
    }
    /// <summary>
    /// Unlike PlaceNodes, heights come from baseValue minus the value axis position, and each point
    /// is drawn and labelled at once. The traversal order depends on the range __n785f… falls in;
    /// for values below 0 or at 360 and above, neither branch runs and nothing is drawn.
    /// </summary>
    internal static void PlaceGroups(RenderContext context, ChartModel2 chart, float baseline, double baseValue, int groupCount) {
        NodeList nodes = chart.msc();
        _ = nodes.Count;
        AxisRange valueAxis = chart.mse();
        AxisRange categoryAxis = chart.mrw();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisKind.Date) {
            ArrangeItems(context, chart, baseline, baseValue);
            return;
        }
        // The three chart values are percentages, turned into ratios here.
        float depthRatio = chart.__n535fa30d7e25dd8a49f15367() / 100f;
        float depthGapRatio = chart.__nc2356069e9d1e79ca9243781() / 100f;
        float gapRatio = chart.__nb7a56873cd771f2c446d369b() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        float slotWidth = chart.msh().flw() / groupCount;
        // barWidth plus gap equals slotWidth: slotWidth 90 with a gap of 50% gives barWidth 60 and
        // gap 30. Depth 100% with a depth gap of 50% gives 90 × 1 / 1.5 = 60.
        float barWidth = slotWidth / (1f + gapRatio);
        float gap = barWidth * gapRatio;
        float depth = slotWidth * depthRatio / (1f + depthGapRatio);
        System.Collections.IList seriesList = nodes.GetSortedNodes();
        // In this branch series are the outer loop and slots the inner loop.
        if ((chart.__n785f3ec7eb32f30b90cd0fcf() >= 0 && chart.__n785f3ec7eb32f30b90cd0fcf() < 90)
            || (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270)) {
            for (int row = 0; row < seriesList.Count; row++) {
                // Rows start from the last series. In [180,270) this flips back to forward order,
                // and the msf() flag flips it again. Example: 3 series at 200 with the flag clear:
                // row 0 becomes 2, then 0.
                int seriesIndex = seriesList.Count - 1 - row;
                if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (chart.msf().__n2c624232cdd221771294dfbb()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries2 chartSeries = (ChartSeries2)seriesList[seriesIndex];
                int order = chartSeries.IndexInParent();
                DataSeries series = chartSeries.Values2();
                for (int group = 0; group < groupCount; group++) {
                    int slot = group;
                    // Slots run in reverse only within [180,270); the flag on the category axis
                    // still mirrors pointIndex on its own.
                    if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 180 && chart.__n785f3ec7eb32f30b90cd0fcf() < 270) {
                        slot = groupCount - 1 - slot;
                    }
                    float center = slotWidth * slot + gap / 2f;
                    center = chart.msh().flt() + center;
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = groupCount - 1 - slot;
                    }
                    DataPoint point = series.hvu(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c() || point.cma()) {
                        continue;
                    }
                    double position = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n3fdba35f04dc8c462986c992());
                    // Example: baseValue 0, position 25, bound difference 100, flv() 200 gives a
                    // height of -50, which becomes 50 when the value axis flag is set.
                    float height = (float)(baseValue - position) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }
                    // Both calls get a one-based series order and the series count. labels is
                    // cleared and holds a single entry, so each label is drawn right after its own
                    // segments rather than after the whole pass.
                    RenderArcSegments(context, point, chart, baseline, height, center, barWidth, depth, order + 1, seriesList.Count);
                    System.Drawing.PointF anchor = ComputePoint(chart, baseline, height, center, barWidth, depth, order + 1, seriesList.Count);
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = order;
                    label[1] = pointIndex;
                    label[2] = anchor;
                    labels.Add((object)label);
                    DrawLabels(context, chart, labels);
                }
            }
            return;
        }
        // Here slots are the outer loop and series the inner loop; in [270,360) both slots and
        // series are reversed.
        if ((chart.__n785f3ec7eb32f30b90cd0fcf() >= 90 && chart.__n785f3ec7eb32f30b90cd0fcf() < 180)
            || (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360)) {
            for (int group = 0; group < groupCount; group++) {
                int slot = group;
                if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360) {
                    slot = groupCount - 1 - slot;
                }
                for (int row = 0; row < seriesList.Count; row++) {
                    int seriesIndex = row;
                    if (chart.__n785f3ec7eb32f30b90cd0fcf() >= 270 && chart.__n785f3ec7eb32f30b90cd0fcf() < 360) {
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    }
                    if (chart.msf().__n2c624232cdd221771294dfbb()) {
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    }
                    ChartSeries2 chartSeries = (ChartSeries2)seriesList[seriesIndex];
                    int order = chartSeries.IndexInParent();
                    float center = slotWidth * slot + gap / 2f;
                    center = chart.msh().flt() + center;
                    DataSeries series = chartSeries.Values2();
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = groupCount - 1 - slot;
                    }
                    DataPoint point = series.hvu(pointIndex);
                    // Unlike the first branch, cma() is not checked, so points it flags are still
                    // drawn here.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }
                    // Height, drawing and labelling match the first branch step for step.
                    double position = valueAxis.__n6b86b273ff34fce19d6b804e(point.__n3fdba35f04dc8c462986c992());
                    float height = (float)(baseValue - position) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * chart.msh().flv();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }
                    RenderArcSegments(context, point, chart, baseline, height, center, barWidth, depth, order + 1, seriesList.Count);
                    System.Drawing.PointF anchor = ComputePoint(chart, baseline, height, center, barWidth, depth, order + 1, seriesList.Count);
                    labels.Clear();
                    object[] label = new object[3];
                    label[0] = order;
                    label[1] = pointIndex;
                    label[2] = anchor;
                    labels.Add((object)label);
                    DrawLabels(context, chart, labels);
                }
            }
        }
    }
}
