internal partial struct BarLayout {
    /// <summary>
    /// For each category value from smethod_84 this walks every series and turns the point's value
    /// into a share of that category's absolute total. It queues label data in values2 and a leader
    /// point in arrayList. When the category is finished, it draws the queued labels with
    /// smethod_48 and then passes the collected points to smethod_47, so labels are always drawn
    /// before their leader points.
    /// </summary>
    private static void PlaceLeaderLabels(IGraphicsCanvas canvas, ChartArea area, float axisPosition, double crossValue) {
        SeriesCollection chart = area.method_7();
        _ = chart.Count;
        ChartAxis xAxis = area.method_9();
        ChartAxis yAxis = area.method_1();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // The casts truncate toward zero, so an axis bound of 10.9 becomes 10 before it reaches
        // AxisIntervalMath; values inside the same unit fall into the same slot.
        int maxValue = (int)yAxis.__nd3d27c4a5258b3c1648283f7();
        int minValue = (int)yAxis.__n56e1a10eef361a7de3ba7295();
        RankTier majorUnitScale = yAxis.__n02c48cb5daf7fcc504965c5f();
        // The slot count is smethod_32 over the whole min..max span plus one; e.g. a result of 4
        // gives 5 slots, and with a method_7() length of 500 each slot height is 100.
        int intervalCount = AxisIntervalMath.smethod_32(majorUnitScale, maxValue, minValue, area.__nc9921ec50396ad7d9aecf10f()) + 1;
        float height = area.method_13().method_7() / intervalCount;
        // yGap comes from method_14 using the same slot count, so gap size and slot height are
        // derived from one division of the axis.
        float yGap = area.method_13().method_14(false, intervalCount, 1);
        float y = area.method_13().method_15();
        // The area setting is a whole-number percentage of yGap: yGap 40 and a setting of 150 give
        // gapWidth 60, half of which later offsets every position.
        float gapWidth = yGap * (float)area.__n64b46ac44c4e9af752c1600f() / 100f;
        // Each entry's ToString() must parse as an int further down; int.Parse throws
        // FormatException on anything else, which aborts the whole label pass.
        System.Collections.ArrayList values = SeriesValueHelper.smethod_84(area.method_7().method_0(), area.__nc9921ec50396ad7d9aecf10f());
        int valueCount = values.Count;
        for (int i = 0; i < valueCount; i++) {
            int index = i;
            // Above 180 the values are visited last to first: with 4 values, i = 0 reads index 3;
            // a value of exactly 180 keeps the forward order.
            if (area.__n9ddb966ab2d989ea7044e527() > 180) {
                index = valueCount - 1 - i;
            }
            int dateValue = int.Parse(values[index].ToString());
            // The value is first normalized by smethod_35 at the major unit scale, then its slot
            // is measured from the same truncated axis minimum used for the slot count.
            dateValue = AxisIntervalMath.smethod_35(majorUnitScale, dateValue, area.__nc9921ec50396ad7d9aecf10f());
            int intervalIndex = AxisIntervalMath.smethod_32(majorUnitScale, dateValue, (int)yAxis.__n56e1a10eef361a7de3ba7295(), area.__nc9921ec50396ad7d9aecf10f());
            float y2 = (float)((float)height * (float)intervalIndex);
            // The position is the start from method_3(), plus half the gap, plus the slot offset:
            // start 20, gapWidth 60, height 100 and slot 2 give 20 + 30 + 200 = 250.
            float position = (float)area.method_13().method_3() + gapWidth / 2f + y2;
            System.Collections.ArrayList values2 = new System.Collections.ArrayList();
            System.Collections.IList all = chart.method_20();
            for (int j = 0; j < all.Count; j++) {
                ChartSeries chartSerie = (ChartSeries)all[j];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                int index2 = index;
                // The data index flips when yAxis reports its flag, so the label is placed at the
                // visit position but reads the mirrored point; with 4 values, index 0 reads point
                // 3.
                if (yAxis.__n7031245003a5041e8b66955c()) {
                    index2 = valueCount - 1 - index;
                }
                DataPoint categoryData2 = categoryData.method_1(index2);
                int chartSerieIndex = j;
                // Null points and points for which imethod_2 is true produce neither a label nor a
                // leader point, and total is not computed for them.
                if (categoryData2 == null || categoryData2.imethod_2()) {
                    continue;
                }
                // total sums absolute values across all series at this index; the zero check keeps
                // the divisions below from producing infinity or NaN.
                double total = DrawingUtilities.SumAbsoluteValues(all, index2);
                if (total == 0.0) {
                    continue;
                }
                double a = categoryData2.__na85700f27edee9e1be1fc1c1();
                double b = a;
                // a is passed by ref and b is written through out; only a true return queues
                // anything, so a false return leaves this series without a label for the category.
                if (DrawingUtilities.AdjustValueByPercent(ref a, out b, all, chartSerieIndex, index2, xAxis, total)) {
                    // Percent-to-length conversion: value × 100 / total / xAxis span × method_11()
                    // length; a = 20, total = 80, span 0..100, length 400 gives 25 / 100 × 400 =
                    // 100. If the span is zero, float division yields infinity rather than an
                    // exception.
                    float elementBegY = (float)a * 100f / (float)total / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * area.method_13().method_11();
                    float elementEndY = (float)b * 100f / (float)total / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * area.method_13().method_11();
                    float barEnd;
                    // The bar end lies (end − begin) away from axisPosition: begin 100, end 160,
                    // axis 300 give 360 when the flag is set, otherwise 240 with the begin offset
                    // turned into −100 so both point the same way.
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        barEnd = axisPosition + (elementEndY - elementBegY);
                    } else {
                        barEnd = axisPosition - (elementEndY - elementBegY);
                        elementBegY = 0f - elementBegY;
                    }
                    // The five-slot array must stay in this order and with these types, because
                    // the drawing loop below unboxes by position.
                    smethod_44(a, new object[5] { categoryData2, position, barEnd, elementBegY, b }, values2, xAxis);
                    // The leader point is built from the same position, gap and bar end as the
                    // label, then stored with the series index and data index for smethod_47.
                    System.Drawing.PointF point = smethod_46(area, position, yGap, y, barEnd, elementBegY);
                    arrayList.Add(new object[3] { seriesIndex, index2, point });
                }
            }
            // aspectRatio restarts at 1.0 for each category and is passed by ref, so a change made
            // during one smethod_48 call carries into the next label of the same category only.
            double aspectRatio = 1.0;
            for (int k = 0; k < values2.Count; k++) {
                object[] array = (object[])values2[k];
                DataPoint elementData = (DataPoint)array[0];
                // These casts unbox, so slots 1–3 must hold boxed floats and slot 4 a boxed
                // double; a boxed double in slot 1 would throw InvalidCastException.
                smethod_48(canvas, elementData, area, (float)array[1], yGap, y, (float)array[2], (float)array[3], (double)array[4], ref aspectRatio);
            }
            // Both lists are emptied per category, so smethod_47 and smethod_48 never see entries
            // from an earlier category.
            values2.Clear();
            smethod_47(canvas, area, arrayList);
            arrayList.Clear();
        }
    }

    /// <summary>
    /// Unless the category axis is in Value2 mode, which is delegated, this splits the area into
    /// categoryCount equal slots. For every visible point it computes a signed length from
    /// crossValue and calls smethod_51 and ComputeLabelPosition with identical geometry. Each label
    /// goes alone to smethod_47. The value of __n9ddb966ab2d989ea7044e527() selects the loop
    /// nesting and the visit direction.
    /// </summary>
    internal static void PlaceRadialLabels(IGraphicsCanvas canvas, ChartArea area, float axisPosition, double crossValue, int categoryCount) {
        SeriesCollection chart = area.method_7();
        _ = chart.Count;
        ChartAxis xAxis = area.method_9();
        ChartAxis categoryAxis = area.method_1();
        if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            PlaceRadialLabelsByValue(canvas, area, axisPosition, crossValue);
            return;
        }
        // These area settings are whole-number percentages, so a stored 150 becomes 1.5 here.
        float overlap = (float)area.__n74f1204fa429e55c305749d9() / 100f;
        float gapDepth = (float)area.__nd8c56203ee83804a082cb51e() / 100f;
        float gapWidth = (float)area.__n64b46ac44c4e9af752c1600f() / 100f;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // Example: length 300 and 3 categories give categoryWidth 100; gapWidth 1.5 gives barWidth
        // 100 / 2.5 = 40 and gap 60; overlap 1.0 with gapDepth 1.5 gives depth 40.
        float categoryWidth = area.method_13().method_7() / categoryCount;
        float barWidth = categoryWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        float depth = categoryWidth * overlap / (1f + gapDepth);
        System.Collections.IList all = chart.method_20();
        // Values in [0,90) or [180,270) take this branch with series outside categories; values
        // below 0 or from 360 up match neither branch, so nothing is placed.
        if (area.__n9ddb966ab2d989ea7044e527() >= 0 && area.__n9ddb966ab2d989ea7044e527() < 90 || area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
            for (int j = 0; j < all.Count; j++) {
                // Series index trace with 3 series: j = 0 gives 2; in [180,270) it flips back to
                // 0; if method_11() reports its flag, it flips again. Each flip mirrors the order
                // once.
                int index = all.Count - 1 - j;
                if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                    index = all.Count - 1 - index;
                }
                if (area.method_11().__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int k = 0; k < categoryCount; k++) {
                    int category = k;
                    // In [180,270) categories also run last to first, so both loops are mirrored
                    // together.
                    if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        category = categoryCount - 1 - category;
                    }
                    // The bar is centered in its slot by half the gap: category 1 with the widths
                    // above gives 100 + 30 = 130 before the method_3() start is added.
                    float position = categoryWidth * (float)category + gap / 2f;
                    position = (float)area.method_13().method_3() + position;
                    int index2 = category;
                    // Only the data index flips with the category axis flag, while the slot stays
                    // `category`, so a flagged axis shows the last point in the first slot.
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = categoryCount - 1 - category;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    // The length is (crossValue − mapped value) / xAxis span × method_11() length:
                    // crossValue 0, value 50, span 0..100 and length 200 give −100, and the xAxis
                    // flag turns it into +100.
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    float elementValue = (float)DrawingUtilities.SubtractWithPrecision(crossValue, a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    // smethod_51 receives exactly the geometry later given to
                    // ComputeLabelPosition, including seriesIndex + 1 and all.Count, so element
                    // and label stay in step.
                    smethod_51(canvas, categoryData2, area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count);
                    bool isNegative = true;
                    // A length of exactly zero compares as not below zero, so it is treated as
                    // non-negative.
                    if (DrawingUtilities.SubtractWithPrecision(elementValue, 0.0) < 0.0) {
                        isNegative = true;
                    }
                    else {
                        isNegative = false;
                    }
                    System.Drawing.PointF point = ComputeLabelPosition(area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count, isNegative);
                    // Clearing before each add means smethod_47 handles exactly one label per
                    // call, right after that point's element.
                    arrayList.Clear();
                    arrayList.Add(new object[4] { seriesIndex, index2, point, isNegative });
                    smethod_47(canvas, area, arrayList);
                }
            }
            return;
        }
        // Values in [90,180) or [270,360) take this branch with categories outside series, so
        // labels are produced category by category across all series.
        if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 180 || area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
            for (int l = 0; l < categoryCount; l++) {
                int category = l;
                // In [270,360) the category order is mirrored; series order is mirrored in the
                // same range, and again by the method_11() flag.
                if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                    category = categoryCount - 1 - category;
                }
                for (int m = 0; m < all.Count; m++) {
                    int index = m;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                        index = all.Count - 1 - index;
                    }
                    if (area.method_11().__n7031245003a5041e8b66955c()) {
                        index = all.Count - 1 - index;
                    }
                    ChartSeries chartSerie = (ChartSeries)all[index];
                    int seriesIndex = chartSerie.method_30();
                    // Same slot formula as the first branch: width × category + half the gap,
                    // offset by the method_3() start.
                    float position = categoryWidth * category + gap / 2f;
                    position = (float)area.method_13().method_3() + position;
                    DataPointCollection categoryData = chartSerie.method_11();
                    int index2 = category;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = categoryCount - 1 - category;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    float elementValue = (float)DrawingUtilities.SubtractWithPrecision(crossValue, a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    smethod_51(canvas, categoryData2, area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count);
                    bool isNegative = true;
                    if (DrawingUtilities.SubtractWithPrecision(elementValue, 0.0) < 0.0) {
                        isNegative = true;
                    }
                    else {
                        isNegative = false;
                    }
                    System.Drawing.PointF point = ComputeLabelPosition(area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count, isNegative);
                    arrayList.Clear();
                    arrayList.Add(new object[4] { seriesIndex, index2, point, isNegative });
                    smethod_47(canvas, area, arrayList);
                }
            }
        }
    }

    /// <summary>
    /// This is the Value2 variant of the radial placement. The slot count comes from the category
    /// axis bounds through AxisIntervalMath instead of from a category count. Each value goes to
    /// the slot of its normalized value, not to its list position, so slots that no value maps to
    /// stay empty.
    /// </summary>
    private static void PlaceRadialLabelsByValue(IGraphicsCanvas canvas, ChartArea area, float axisPosition, double crossValue) {
        SeriesCollection chart = area.method_7();
        _ = chart.Count;
        ChartAxis xAxis = area.method_9();
        ChartAxis categoryAxis = area.method_1();
        ChartAxis seriesAxis = area.method_11();
        float overlap = (float)area.__n74f1204fa429e55c305749d9() / 100f;
        float gapDepth = (float)area.__nd8c56203ee83804a082cb51e() / 100f;
        float gapWidth = (float)area.__n64b46ac44c4e9af752c1600f() / 100f;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // The bounds are truncated to int before interval math, exactly as in the leader label
        // pass.
        int maxValue = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        int minValue = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
        RankTier majorUnitScale = categoryAxis.__n02c48cb5daf7fcc504965c5f();
        // With smethod_32 returning 4, there are 5 slots; a length of 500 then gives categoryWidth
        // 100, and a gapWidth of 1.5 gives barWidth 40 and gap 60.
        int intervalCount = AxisIntervalMath.smethod_32(majorUnitScale, maxValue, minValue, area.__nc9921ec50396ad7d9aecf10f()) + 1;
        float categoryWidth = area.method_13().method_7() / intervalCount;
        float barWidth = categoryWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        float depth = categoryWidth * overlap / (1f + gapDepth);
        System.Collections.IList all = chart.method_20();
        System.Collections.ArrayList values = SeriesValueHelper.smethod_84(area.method_7().method_0(), area.__nc9921ec50396ad7d9aecf10f());
        int valueCount = values.Count;
        // The same range split as the category variant: [0,90) and [180,270) put series outside
        // values; other in-range values use the second branch.
        if (area.__n9ddb966ab2d989ea7044e527() >= 0 && area.__n9ddb966ab2d989ea7044e527() < 90 || area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
            for (int j = 0; j < all.Count; j++) {
                // Series start last to first and are mirrored back in [180,270); the seriesAxis
                // flag mirrors once more.
                int index = all.Count - 1 - j;
                if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                    index = all.Count - 1 - index;
                }
                if (seriesAxis.__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int i = 0; i < valueCount; i++) {
                    int valueIndex = i;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        valueIndex = valueCount - 1 - valueIndex;
                    }
                    // int.Parse throws FormatException if a value's text is not an integer; the
                    // value is then normalized and mapped to a slot from the category axis
                    // minimum.
                    int dateValue = int.Parse(values[valueIndex].ToString());
                    dateValue = AxisIntervalMath.smethod_35(majorUnitScale, dateValue, area.__nc9921ec50396ad7d9aecf10f());
                    int intervalIndex = AxisIntervalMath.smethod_32(majorUnitScale, dateValue, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), area.__nc9921ec50396ad7d9aecf10f());
                    float offset = (float)(categoryWidth * (float)intervalIndex);
                    // Position = start + slot × width + half gap; slot 3 with width 100 and gap 60
                    // gives start + 330.
                    float position = (float)area.method_13().method_3() + offset + gap / 2f;
                    int index2 = valueIndex;
                    // The data index mirrors with the category axis flag, while the position keeps
                    // using the value visited in this loop.
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = valueCount - 1 - valueIndex;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    float elementValue = (float)DrawingUtilities.SubtractWithPrecision(crossValue, a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    // Same element/label pairing as the category variant; each label goes to
                    // smethod_47 alone after its element is handled.
                    smethod_51(canvas, categoryData2, area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count);
                    bool isNegative = true;
                    if (DrawingUtilities.SubtractWithPrecision(elementValue, 0.0) < 0.0) {
                        isNegative = true;
                    }
                    else {
                        isNegative = false;
                    }
                    System.Drawing.PointF point = ComputeLabelPosition(area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count, isNegative);
                    arrayList.Clear();
                    arrayList.Add(new object[4] { seriesIndex, index2, point, isNegative });
                    smethod_47(canvas, area, arrayList);
                }
            }
            return;
        }
        // In the second branch the slot position is computed once per value, outside the series
        // loop, because it does not depend on the series.
        if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 180 || area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
            for (int l = 0; l < valueCount; l++) {
                int valueIndex = l;
                if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                    valueIndex = valueCount - 1 - valueIndex;
                }
                int dateValue = int.Parse(values[valueIndex].ToString());
                dateValue = AxisIntervalMath.smethod_35(majorUnitScale, dateValue, area.__nc9921ec50396ad7d9aecf10f());
                int intervalIndex = AxisIntervalMath.smethod_32(majorUnitScale, dateValue, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), area.__nc9921ec50396ad7d9aecf10f());
                float offset = (float)(categoryWidth * (float)intervalIndex);
                float position = (float)area.method_13().method_3() + offset + gap / 2f;
                for (int m = 0; m < all.Count; m++) {
                    int index = m;
                    // Series mirror in [270,360) and again with the seriesAxis flag, so both flips
                    // together restore the forward order.
                    if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                        index = all.Count - 1 - index;
                    }
                    if (seriesAxis.__n7031245003a5041e8b66955c()) {
                        index = all.Count - 1 - index;
                    }
                    ChartSeries chartSerie = (ChartSeries)all[index];
                    int seriesIndex = chartSerie.method_30();
                    DataPointCollection categoryData = chartSerie.method_11();
                    int index2 = valueIndex;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = valueCount - 1 - valueIndex;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    float elementValue = (float)DrawingUtilities.SubtractWithPrecision(crossValue, a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    smethod_51(canvas, categoryData2, area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count);
                    bool isNegative = true;
                    if (DrawingUtilities.SubtractWithPrecision(elementValue, 0.0) < 0.0) {
                        isNegative = true;
                    }
                    else {
                        isNegative = false;
                    }
                    System.Drawing.PointF point = ComputeLabelPosition(area, axisPosition, elementValue, position, barWidth, depth, seriesIndex + 1, all.Count, isNegative);
                    arrayList.Clear();
                    arrayList.Add(new object[4] { seriesIndex, index2, point, isNegative });
                    smethod_47(canvas, area, arrayList);
                }
            }
        }
    }

    /// <summary>
    /// Unless the category axis is in Value2 mode, this places one element per point through
    /// smethod_50 and reads its label point from the returned PointF array. Elements and labels are
    /// batched per series: smethod_56 and smethod_47 run once after each series' categories.
    /// </summary>
    internal static void PlaceBarLabels(IGraphicsCanvas canvas, ChartArea area, float axisPosition, double crossValue, int categoryCount) {
        SeriesCollection chart = area.method_7();
        _ = chart.Count;
        ChartAxis xAxis = area.method_9();
        ChartAxis categoryAxis = area.method_1();
        if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            PlaceBarLabelsByValue(canvas, area, axisPosition, crossValue);
            return;
        }
        float overlap = (float)area.__n74f1204fa429e55c305749d9() / 100f;
        float gapDepth = (float)area.__nd8c56203ee83804a082cb51e() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        // When __n18dc4d5e261718c95125c1b2() is true, the bounds and crossValue all pass through
        // method_11, so the subtraction and division below work in one space; the reassignment
        // changes only this call's copy of crossValue.
        double axisMax = ((!xAxis.__n18dc4d5e261718c95125c1b2()) ? xAxis.__nd3d27c4a5258b3c1648283f7() : xAxis.method_11(xAxis.__nd3d27c4a5258b3c1648283f7()));
        double axisMin = ((!xAxis.__n18dc4d5e261718c95125c1b2()) ? xAxis.__n56e1a10eef361a7de3ba7295() : xAxis.method_11(xAxis.__n56e1a10eef361a7de3ba7295()));
        crossValue = (xAxis.__n18dc4d5e261718c95125c1b2() ? xAxis.method_11(crossValue) : crossValue);
        int slotCount = 0;
        // If either flag holds, points sit in the middle of categoryCount slots; otherwise they
        // sit on slot edges, which needs one slot fewer. A single category is forced to one slot
        // so the width division is not by zero.
        bool flag = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || area.__n0af72d3f56f39a01b652fd81();
        bool betweenCategories = flag;
        if (flag) {
            slotCount = categoryCount;
        }
        else {
            slotCount = categoryCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        // Example with length 400 and 5 categories: centered layout gives width 80, edge layout
        // gives width 100.
        float categoryWidth = area.method_13().method_7() / slotCount;
        float depth = categoryWidth * overlap / (1f + gapDepth);
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        System.Collections.IList all = chart.method_20();
        if (area.__n9ddb966ab2d989ea7044e527() >= 0 && area.__n9ddb966ab2d989ea7044e527() < 90 || area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
            for (int j = 0; j < all.Count; j++) {
                int index = all.Count - 1 - j;
                if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                    index = all.Count - 1 - index;
                }
                if (area.method_11().__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int k = 0; k < categoryCount; k++) {
                    int category = k;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        category = categoryCount - 1 - category;
                    }
                    // With those widths, category 2 lands at 200 either way (160 + 40 centered,
                    // 200 on edges), while category 0 lands at 40 centered and at 0 on edges.
                    float position = categoryWidth * (float)category;
                    position = (float)area.method_13().method_3() + position;
                    if (betweenCategories) {
                        position += categoryWidth / 2f;
                    }
                    int index2 = category;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = categoryCount - 1 - category;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    // A null placeholder keeps one entry per visited category in elements, so its
                    // order matches the category loop.
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        elements.Add(null);
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    // The scaling matches the radial formula but divides by the possibly
                    // transformed span: crossValue 0, value 25, span 100 and length 400 give −100
                    // before the xAxis flag.
                    float elementValue = (float)(crossValue - a) / (float)(axisMax - axisMin) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    // Each element pairs its data point with the PointF array from smethod_50;
                    // that array also supplies the label point below.
                    object[] array = new object[2]
                    {
                        categoryData2,
                        smethod_50(canvas, area, axisPosition, elementValue, position, depth, seriesIndex + 1, all.Count)
                    };
                    elements.Add(array);
                    int pointIndex = 0;
                    // In [90,270) the label uses the second returned point, so smethod_50 must
                    // return at least two points there, or indexing throws
                    // IndexOutOfRangeException.
                    if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        pointIndex = 1;
                    }
                    labels.Add(new object[3] { seriesIndex, index2, ((System.Drawing.PointF[])array[1])[pointIndex] });
                }
                // Drawing happens once per series after all its categories, and both lists are
                // cleared so the next series starts empty.
                smethod_56(canvas, area, elements);
                elements.Clear();
                smethod_47(canvas, area, labels);
                labels.Clear();
            }
            return;
        }
        // Unlike the radial layout, this branch still loops series outside categories; only the
        // directions differ, forward for [90,180) and mirrored for [270,360).
        if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 180 || area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
            for (int m = 0; m < all.Count; m++) {
                int index = m;
                if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                    index = all.Count - 1 - index;
                }
                if (area.method_11().__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int i = 0; i < categoryCount; i++) {
                    int category = i;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                        category = categoryCount - 1 - category;
                    }
                    float position = categoryWidth * (float)category;
                    position = (float)area.method_13().method_3() + position;
                    if (betweenCategories) {
                        position += categoryWidth / 2f;
                    }
                    int index2 = category;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = categoryCount - 1 - category;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    // Here a skipped point adds no entry to elements, so elements holds only
                    // points that have an element.
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    // This branch scales with the same transformed bounds used in the first
                    // branch.
                    float elementValue = (float)(crossValue - a) / (float)(axisMax - axisMin) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    object[] array = new object[2]
                    {
                        categoryData2,
                        smethod_50(canvas, area, axisPosition, elementValue, position, depth, seriesIndex + 1, all.Count)
                    };
                    elements.Add(array);
                    int pointIndex = 0;
                    // The point choice follows the same [90,270) test as the first branch,
                    // independent of which branch runs.
                    if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        pointIndex = 1;
                    }
                    labels.Add(new object[3] { seriesIndex, index2, ((System.Drawing.PointF[])array[1])[pointIndex] });
                }
                smethod_56(canvas, area, elements);
                elements.Clear();
                smethod_47(canvas, area, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// This is the Value2 variant of the bar placement. Slots come from AxisIntervalMath over the
    /// category axis bounds, and each value is placed by its normalized slot. The per-series
    /// batching through smethod_56 and smethod_47 matches the category variant.
    /// </summary>
    private static void PlaceBarLabelsByValue(IGraphicsCanvas canvas, ChartArea area, float axisPosition, double crossValue) {
        SeriesCollection chart = area.method_7();
        _ = chart.Count;
        ChartAxis xAxis = area.method_9();
        ChartAxis categoryAxis = area.method_1();
        ChartAxis seriesAxis = area.method_11();
        float overlap = (float)area.__n74f1204fa429e55c305749d9() / 100f;
        float gapDepth = (float)area.__nd8c56203ee83804a082cb51e() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        RankTier majorUnitScale = categoryAxis.__n02c48cb5daf7fcc504965c5f();
        int minValue = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
        int maxValue = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        int slotCount = 0;
        // Centered layout uses smethod_32 + 1 slots and edge layout uses the raw result, floored
        // at 1. For example, a result of 4 gives 5 centered slots or 4 edge slots.
        bool flag = categoryAxis.__n3f0903e7038c3d6a89ebfffa() || area.__n0af72d3f56f39a01b652fd81();
        bool betweenCategories = flag;
        if (flag) {
            slotCount = AxisIntervalMath.smethod_32(majorUnitScale, maxValue, minValue, area.__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        else {
            slotCount = AxisIntervalMath.smethod_32(majorUnitScale, maxValue, minValue, area.__nc9921ec50396ad7d9aecf10f());
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        float categoryWidth = area.method_13().method_7() / slotCount;
        float depth = categoryWidth * overlap / (1f + gapDepth);
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        System.Collections.IList all = chart.method_20();
        // Each value's text must parse as an int later on; smethod_84 receives the same area
        // setting that AxisIntervalMath uses.
        System.Collections.ArrayList values = SeriesValueHelper.smethod_84(area.method_7().method_0(), area.__nc9921ec50396ad7d9aecf10f());
        int valueCount = values.Count;
        if (area.__n9ddb966ab2d989ea7044e527() >= 0 && area.__n9ddb966ab2d989ea7044e527() < 90 || area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
            for (int k = 0; k < all.Count; k++) {
                int index = all.Count - 1 - k;
                if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                    index = all.Count - 1 - index;
                }
                if (seriesAxis.__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int l = 0; l < valueCount; l++) {
                    int valueIndex = l;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 180 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        valueIndex = valueCount - 1 - valueIndex;
                    }
                    int dateValue = int.Parse(values[valueIndex].ToString());
                    dateValue = AxisIntervalMath.smethod_35(majorUnitScale, dateValue, area.__nc9921ec50396ad7d9aecf10f());
                    int intervalIndex = AxisIntervalMath.smethod_32(majorUnitScale, dateValue, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), area.__nc9921ec50396ad7d9aecf10f());
                    // Position = start + slot × width, plus half a width when centered; slot 2
                    // with width 80 centered gives start + 200.
                    float offset = (float)(categoryWidth * (float)intervalIndex);
                    float position = (float)area.method_13().method_3() + offset;
                    if (betweenCategories) {
                        position += categoryWidth / 2f;
                    }
                    int index2 = valueIndex;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = valueCount - 1 - valueIndex;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    // As in the category variant, the first branch records a null placeholder for
                    // each skipped point.
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        elements.Add(null);
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    // This variant divides by the xAxis bounds as returned and uses crossValue as
                    // passed, with no method_11 mapping applied to either.
                    float elementValue = (float)(crossValue - a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    object[] array = new object[2]
                    {
                        categoryData2,
                        smethod_50(canvas, area, axisPosition, elementValue, position, depth, seriesIndex + 1, all.Count)
                    };
                    elements.Add(array);
                    int pointIndex = 0;
                    // In [90,270) the second point of the smethod_50 result is taken as the label
                    // point.
                    if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        pointIndex = 1;
                    }
                    labels.Add(new object[3] { seriesIndex, index2, ((System.Drawing.PointF[])array[1])[pointIndex] });
                }
                smethod_56(canvas, area, elements);
                elements.Clear();
                smethod_47(canvas, area, labels);
                labels.Clear();
            }
            return;
        }
        if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 180 || area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
            // Series run forward here, mirrored in [270,360) and again by the seriesAxis flag.
            for (int i = 0; i < all.Count; i++) {
                int index = i;
                if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                    index = all.Count - 1 - index;
                }
                if (seriesAxis.__n7031245003a5041e8b66955c()) {
                    index = all.Count - 1 - index;
                }
                ChartSeries chartSerie = (ChartSeries)all[index];
                int seriesIndex = chartSerie.method_30();
                DataPointCollection categoryData = chartSerie.method_11();
                for (int j = 0; j < valueCount; j++) {
                    int valueIndex = j;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 270 && area.__n9ddb966ab2d989ea7044e527() < 360) {
                        valueIndex = valueCount - 1 - valueIndex;
                    }
                    int dateValue = int.Parse(values[valueIndex].ToString());
                    dateValue = AxisIntervalMath.smethod_35(majorUnitScale, dateValue, area.__nc9921ec50396ad7d9aecf10f());
                    int intervalIndex = AxisIntervalMath.smethod_32(majorUnitScale, dateValue, (int)categoryAxis.__n56e1a10eef361a7de3ba7295(), area.__nc9921ec50396ad7d9aecf10f());
                    float offset = (float)(categoryWidth * (float)intervalIndex);
                    float position = (float)area.method_13().method_3() + offset;
                    if (betweenCategories) {
                        position += categoryWidth / 2f;
                    }
                    int index2 = valueIndex;
                    if (categoryAxis.__n7031245003a5041e8b66955c()) {
                        index2 = valueCount - 1 - valueIndex;
                    }
                    DataPoint categoryData2 = categoryData.method_1(index2);
                    // In this branch a skipped point is passed over without a null entry in
                    // elements.
                    if (categoryData2 == null || categoryData2.imethod_2()) {
                        continue;
                    }
                    double a = xAxis.method_23(categoryData2.__na85700f27edee9e1be1fc1c1());
                    float elementValue = (float)(crossValue - a) / (float)(xAxis.__nd3d27c4a5258b3c1648283f7() - xAxis.__n56e1a10eef361a7de3ba7295()) * (float)area.method_13().method_11();
                    if (xAxis.__n7031245003a5041e8b66955c()) {
                        elementValue = 0f - elementValue;
                    }
                    object[] array = new object[2]
                    {
                        categoryData2,
                        smethod_50(canvas, area, axisPosition, elementValue, position, depth, seriesIndex + 1, all.Count)
                    };
                    elements.Add(array);
                    int pointIndex = 0;
                    if (area.__n9ddb966ab2d989ea7044e527() >= 90 && area.__n9ddb966ab2d989ea7044e527() < 270) {
                        pointIndex = 1;
                    }
                    labels.Add(new object[3] { seriesIndex, index2, ((System.Drawing.PointF[])array[1])[pointIndex] });
                }
                // As in every branch, smethod_56 runs before smethod_47 for each series, and both
                // lists are emptied before the next series.
                smethod_56(canvas, area, elements);
                elements.Clear();
                smethod_47(canvas, area, labels);
                labels.Clear();
            }
        }
    }
}
