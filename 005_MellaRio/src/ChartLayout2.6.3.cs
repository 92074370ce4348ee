/*
 * Computes, for each data series of a chart, the outlines and label anchors of its per-category
 * shapes, and hands them on for drawing. RenderSegments splits the plot width from ahcd().hlw()
 * into equal slots. It turns each sample value into an extent scaled against the value axis, and
 * asks ChartRenderer2.CalculateLabelPoints for a base outline at extent 0 and a value outline at
 * that extent. The angle from __nd029fa3a95e174a19934857f selects one of two near-identical passes
 * that differ only in the order series and slots are visited. After each series, its outlines go
 * to SplitSegments and its label anchors to ChartRenderer2.DrawEntries, and both shared lists are
 * cleared; a time-scaled category axis is handed to SubdivideSpan instead.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// index is the number of category positions, and fewer than two draws nothing. drawParams and
    /// firstSeriesOnXAxis are passed unchanged to every CalculateLabelPoints call, and
    /// minimumOnXAxis is the value that maps to extent 0. An angle outside 0 to 360 matches neither
    /// pass, so nothing is drawn.
    /// </summary>
    internal static void RenderSegments(RenderContext drawParams, ChartModel2 graphicsState,
        float firstSeriesOnXAxis, double minimumOnXAxis, int index)
    {
        if (index < 2)
            return;

        // The value axis supplies the scaling for extents; the category axis supplies the scale
        // kind and the flags that decide slot layout and sample order.
        SeriesCollection seriesCollection = graphicsState.ahbx();
        ValueRange valueAxis = graphicsState.ahbz();
        ValueRange categoryAxis = graphicsState.__n4a44dc15364204a80fe80e90();
        // Time scales are laid out by SubdivideSpan rather than by the equal slots below, so the
        // rest of the method is skipped.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time)
        {
            SubdivideSpan(drawParams, graphicsState, firstSeriesOnXAxis, minimumOnXAxis);
            return;
        }

        // Both settings are read as percentages, so 80 becomes 0.8.
        float widthRatio = graphicsState.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = graphicsState.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labelEntries = new ArrayList();
        int slotCount = 0;
        // When either flag is set, each category gets a whole slot and its shape sits half a slot
        // in. Otherwise categories sit on slot edges, so there is one slot fewer than categories.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || graphicsState.__ne29c9c180c6279b0b02abd6a();
        if (betweenTicks)
        {
            slotCount = index;
        }
        else
        {
            slotCount = index - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        // For example, a width of 400 with 5 categories gives slots of 80 when betweenTicks is set
        // and 100 when it is not.
        float slotWidth = graphicsState.ahcd().hlw() / slotCount;
        // The width share is divided by one plus the gap share: a slot of 80 with ratios 1.5 and
        // 0.5 gives 80 * 1.5 / 1.5 = 80.
        float barWidth = slotWidth * widthRatio / (1f + gapRatio);
        ArrayList segments = new ArrayList();
        IList seriesList = seriesCollection.arxy();

        // Angles in [0,90) and [180,270) take this pass, which starts from the last series;
        // [180,270) restores forward series order and also runs the slots backwards.
        if ((graphicsState.__nd029fa3a95e174a19934857f() >= 0 && graphicsState.__nd029fa3a95e174a19934857f() < 90)
            || (graphicsState.__nd029fa3a95e174a19934857f() >= 180 && graphicsState.__nd029fa3a95e174a19934857f() < 270))
        {
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                // Each flip mirrors the index, so an even number of flips gives forward order:
                // with 3 series, position 0 maps to series 2, and back to 0 when the angle is in
                // [180,270).
                int seriesIndex = seriesList.Count - 1 - seriesPosition;
                if (graphicsState.__nd029fa3a95e174a19934857f() >= 180 && graphicsState.__nd029fa3a95e174a19934857f() < 270)
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                if (graphicsState.ahcb().__n44cb730c420480a0477b505a())
                    seriesIndex = seriesList.Count - 1 - seriesIndex;

                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesOrder = series.mvo();
                SampleCollection samples = series.mvd();
                // Tracks the last sample in this series that is present and not flagged; it stays
                // null if none qualifies, and it is what SplitSegments receives.
                DataPoint3 lastPoint = null;

                // Visits every category position once; in [180,270) slot counts down, so outlines
                // are appended from the rightmost slot to the left.
                for (int position = 0; position < index; position++)
                {
                    int slot = position;
                    if (graphicsState.__nd029fa3a95e174a19934857f() >= 180 && graphicsState.__nd029fa3a95e174a19934857f() < 270)
                        slot = index - 1 - slot;

                    // Slot start measured from the plot origin hlu(): with slots of 80 and origin
                    // 20, slot 2 starts at 180, or at 220 when betweenTicks adds half a slot.
                    float slotLeft = slotWidth * slot;
                    slotLeft = graphicsState.ahcd().hlu() + slotLeft;
                    if (betweenTicks)
                        slotLeft += slotWidth / 2f;

                    // The slot picks the sample unless the category axis flag mirrors it; with 5
                    // categories, slot 1 then reads sample 3.
                    int sampleIndex = slot;
                    if (categoryAxis.__n44cb730c420480a0477b505a())
                        sampleIndex = index - 1 - slot;

                    DataPoint3 point = samples.GetSample(sampleIndex);
                    // A missing or flagged point is laid out with value 0, so its slot still
                    // contributes outlines to the list.
                    double pointValue = 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        pointValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }

                    // The extent is the value's distance from minimumOnXAxis as a share of the
                    // value axis span, times hly(). With minimum 0, value 50, span 100 and hly
                    // 200, the extent is -100. The value axis flag reverses the sign.
                    float extent = (float)(minimumOnXAxis - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * graphicsState.ahcd().hly();
                    if (valueAxis.__n44cb730c420480a0477b505a())
                        extent = -extent;

                    // The base outline at extent 0 and the value outline at the computed extent
                    // are appended in this order, so the list alternates base and value outlines
                    // slot by slot.
                    PointF[] first = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, 0f, slotLeft, barWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(first);
                    PointF[] second = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, extent, slotLeft, barWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(second);

                    // A missing or flagged point still adds its two outlines. No label anchor is
                    // recorded for it.
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    // When mwd() is set, the series gets one label anchor instead of one per
                    // sample. It is made only at sample 0, and not at all if sample 0 is missing
                    // or flagged. Every other sample adds outlines only.
                    if (series.mwd())
                    {
                        if (sampleIndex != 0)
                            continue;

                        // The anchor's position along the plot is the origin plus half the plot
                        // width, for example 20 + 400 / 2 = 220, whichever slot holds sample 0.
                        float center = graphicsState.ahcd().hlw() / 2f;
                        center = graphicsState.ahcd().hlu() + center;
                        double centerValue = 0d;
                        // For an odd count the middle sample is used, for example index 5 uses
                        // sample 2. For an even count the two middle samples are averaged, for
                        // example index 4 averages samples 1 and 2. A missing sample counts as 0.
                        if (index % 2 != 0)
                        {
                            DataPoint3 middle = samples.GetSample(index / 2);
                            centerValue = middle != null ? middle.__n8527a891e224136950ff32ca() : 0d;
                        }
                        else
                        {
                            DataPoint3 upper = samples.GetSample(index / 2);
                            DataPoint3 lower = samples.GetSample(index / 2 - 1);
                            centerValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }

                        // Same scaling as the per-slot extent, applied to the middle value so the
                        // anchor sits at its height.
                        float centerExtent = (float)(minimumOnXAxis - centerValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * graphicsState.ahcd().hly();
                        if (valueAxis.__n44cb730c420480a0477b505a())
                            centerExtent = -centerExtent;

                        PointF[] centerFirst = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, 0f, center, barWidth, seriesOrder + 1, seriesList.Count);
                        PointF[] centerSecond = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, centerExtent, center, barWidth, seriesOrder + 1, seriesList.Count);
                        PointF centerPoint = new PointF(0f, 0f);
                        // Below 90 or from 270 upward, the anchor is the midpoint of element 0 of
                        // the two outlines; otherwise element 1 is used.
                        if (graphicsState.__nd029fa3a95e174a19934857f() < 90 || graphicsState.__nd029fa3a95e174a19934857f() >= 270)
                        {
                            centerPoint.X = (centerFirst[0].X + centerSecond[0].X) / 2f;
                            centerPoint.Y = (centerFirst[0].Y + centerSecond[0].Y) / 2f;
                        }
                        else
                        {
                            centerPoint.X = (centerFirst[1].X + centerSecond[1].X) / 2f;
                            centerPoint.Y = (centerFirst[1].Y + centerSecond[1].Y) / 2f;
                        }
                        // Each entry is an object array of series order, sample index and anchor
                        // point, the layout passed to DrawEntries.
                        labelEntries.Add(new object[] { seriesOrder, sampleIndex, centerPoint });
                        continue;
                    }

                    // The per-sample anchor lies halfway between the base outline and the value
                    // outline, at the same element choice by angle as the centered anchor.
                    PointF midPoint = new PointF(0f, 0f);
                    if (graphicsState.__nd029fa3a95e174a19934857f() < 90 || graphicsState.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        midPoint.X = (first[0].X + second[0].X) / 2f;
                        midPoint.Y = (first[0].Y + second[0].Y) / 2f;
                    }
                    else
                    {
                        midPoint.X = (first[1].X + second[1].X) / 2f;
                        midPoint.Y = (first[1].Y + second[1].Y) / 2f;
                    }
                    labelEntries.Add(new object[] { seriesOrder, sampleIndex, midPoint });
                }

                // Outlines and labels are flushed per series, and both lists are emptied so
                // nothing from this series carries into the next.
                SplitSegments(drawParams, graphicsState, lastPoint, segments);
                segments.Clear();
                ChartRenderer2.DrawEntries(drawParams, graphicsState, labelEntries);
                labelEntries.Clear();
            }
        }
        else if ((graphicsState.__nd029fa3a95e174a19934857f() >= 90 && graphicsState.__nd029fa3a95e174a19934857f() < 180)
            || (graphicsState.__nd029fa3a95e174a19934857f() >= 270 && graphicsState.__nd029fa3a95e174a19934857f() < 360))
        {
            // Angles in [90,180) and [270,360) take this pass, which starts from the first series.
            // [270,360) reverses both series order and slot order, and the ahcb() flag reverses
            // series order again.
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                int seriesIndex = seriesPosition;
                if (graphicsState.__nd029fa3a95e174a19934857f() >= 270 && graphicsState.__nd029fa3a95e174a19934857f() < 360)
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                if (graphicsState.ahcb().__n44cb730c420480a0477b505a())
                    seriesIndex = seriesList.Count - 1 - seriesIndex;

                DataSeries series = (DataSeries)seriesList[seriesIndex];
                int seriesOrder = series.mvo();
                SampleCollection samples = series.mvd();
                DataPoint3 lastPoint = null;

                for (int position = 0; position < index; position++)
                {
                    int slot = position;
                    if (graphicsState.__nd029fa3a95e174a19934857f() >= 270 && graphicsState.__nd029fa3a95e174a19934857f() < 360)
                        slot = index - 1 - slot;

                    float slotLeft = slotWidth * slot;
                    slotLeft = graphicsState.ahcd().hlu() + slotLeft;
                    if (betweenTicks)
                        slotLeft += slotWidth / 2f;

                    int sampleIndex = slot;
                    if (categoryAxis.__n44cb730c420480a0477b505a())
                        sampleIndex = index - 1 - slot;

                    DataPoint3 point = samples.GetSample(sampleIndex);
                    double pointValue = point != null ? point.__n8527a891e224136950ff32ca() : 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c())
                    {
                        pointValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }

                    // Same extent scaling and sign rule as in the first pass.
                    float extent = (float)(minimumOnXAxis - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * graphicsState.ahcd().hly();
                    if (valueAxis.__n44cb730c420480a0477b505a())
                        extent = -extent;

                    // As in the first pass, every slot appends its base outline and then its value
                    // outline.
                    PointF[] first = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, 0f, slotLeft, barWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(first);
                    PointF[] second = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, extent, slotLeft, barWidth, seriesOrder + 1, seriesList.Count);
                    segments.Add(second);

                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        continue;
                    }

                    // Same single-anchor rule as in the first pass: only sample 0 creates it, at
                    // the plot center and the height of the middle value.
                    if (series.mwd())
                    {
                        if (sampleIndex != 0)
                            continue;

                        float center = graphicsState.ahcd().hlw() / 2f;
                        center = graphicsState.ahcd().hlu() + center;
                        double centerValue = 0d;
                        // The parity of index picks one middle sample or the average of two, with
                        // the same rule and the same handling of missing samples as in the first
                        // pass.
                        if (index % 2 != 0)
                        {
                            DataPoint3 middle = samples.GetSample(index / 2);
                            centerValue = middle != null ? middle.__n8527a891e224136950ff32ca() : 0d;
                        }
                        else
                        {
                            DataPoint3 upper = samples.GetSample(index / 2);
                            DataPoint3 lower = samples.GetSample(index / 2 - 1);
                            centerValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }

                        float centerExtent = (float)(minimumOnXAxis - centerValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * graphicsState.ahcd().hly();
                        if (valueAxis.__n44cb730c420480a0477b505a())
                            centerExtent = -centerExtent;

                        PointF[] centerFirst = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, 0f, center, barWidth, seriesOrder + 1, seriesList.Count);
                        PointF[] centerSecond = ChartRenderer2.CalculateLabelPoints(drawParams, graphicsState, firstSeriesOnXAxis, centerExtent, center, barWidth, seriesOrder + 1, seriesList.Count);
                        PointF centerPoint = new PointF(0f, 0f);
                        if (graphicsState.__nd029fa3a95e174a19934857f() < 90 || graphicsState.__nd029fa3a95e174a19934857f() >= 270)
                        {
                            centerPoint.X = (centerFirst[0].X + centerSecond[0].X) / 2f;
                            centerPoint.Y = (centerFirst[0].Y + centerSecond[0].Y) / 2f;
                        }
                        else
                        {
                            centerPoint.X = (centerFirst[1].X + centerSecond[1].X) / 2f;
                            centerPoint.Y = (centerFirst[1].Y + centerSecond[1].Y) / 2f;
                        }
                        labelEntries.Add(new object[] { seriesOrder, sampleIndex, centerPoint });
                        continue;
                    }

                    PointF midPoint = new PointF(0f, 0f);
                    // Here [270,360) uses element 0 and [90,180) uses element 1 for the midpoint
                    // between base and value outline.
                    if (graphicsState.__nd029fa3a95e174a19934857f() < 90 || graphicsState.__nd029fa3a95e174a19934857f() >= 270)
                    {
                        midPoint.X = (first[0].X + second[0].X) / 2f;
                        midPoint.Y = (first[0].Y + second[0].Y) / 2f;
                    }
                    else
                    {
                        midPoint.X = (first[1].X + second[1].X) / 2f;
                        midPoint.Y = (first[1].Y + second[1].Y) / 2f;
                    }
                    labelEntries.Add(new object[] { seriesOrder, sampleIndex, midPoint });
                }

                // Each series is flushed and its lists are cleared before the next one starts, as
                // in the first pass.
                SplitSegments(drawParams, graphicsState, lastPoint, segments);
                segments.Clear();
                ChartRenderer2.DrawEntries(drawParams, graphicsState, labelEntries);
                labelEntries.Clear();
            }
        }
    }
}
