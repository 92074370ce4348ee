/*
 * Lays out and draws clustered bars for one series, builds the rectangles that later place each
 * bar's data label, and draws smoothed or styled lines through a series' points. BuildBarLayouts
 * divides the plot width into category slots and places each series' bar inside its slot. It sizes
 * the bar from the value axis range, clips it to the plot area and draws it through DrawBar, which
 * also records the bar rectangle on the point. It collects one object[] per bar, and
 * DrawDataLabels later unpacks these in the same field order. DrawSeriesLine splits a point list
 * into runs; smoothed runs pass through DrawSmoothSegments and DrawScaledCurve, which lower the
 * curve tension near steep jumps.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Render bar shape
/// </summary>
internal partial struct ChartLayout2
{
    /// <summary>
    /// Computes, clips and draws each bar of one series and returns an ArrayList of layout entries
    /// for label placement. A date category axis is handed off to BuildDateAxisBarLayouts. If
    /// method_24 gives -1 for the series, the list comes back empty. Each entry holds series index,
    /// point index, clipped rectangle, category axis and the label-above flag, in that order.
    /// </summary>
    internal static ArrayList BuildBarLayouts(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle plotArea, float baseLine, double baseValue, int categoryCount)
    {
        ArrayList layouts = new ArrayList();
        ChartModel chart = series.method_2();
        SeriesCollection2 seriesCollection = chart.method_7();
        AccessLevel axisGroup = series.method_22();
        int axisSeriesCount;
        Axis valueAxis;
        Axis categoryAxis;
        // Value0 selects the first pair of category and value axes. Any other group selects the
        // second pair. The series count used for bar width is taken from the same group.
        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chart.method_1();
            valueAxis = chart.method_9();
            axisSeriesCount = seriesCollection.method_15(AccessLevel.Value0);
        }
        else
        {
            categoryAxis = chart.method_2();
            valueAxis = chart.method_10();
            axisSeriesCount = seriesCollection.method_15(AccessLevel.Value1);
        }
        // When the category axis reports Value2, slots come from date values rather than point
        // positions, so the date-based routine does all the work.
        if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
        {
            return BuildDateAxisBarLayouts(canvas, series, plotArea, baseLine, baseValue);
        }
        // If the value axis flag is set, max, min and the base value are all passed through
        // Log10Value, so the height ratio below is taken in that transformed space.
        double maxValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7());
        double minValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295());
        baseValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(baseValue) : baseValue);
        // Defaults apply when method_14 finds no series for the group: no overlap and a gap of 1.5
        // bar widths. Otherwise both come from that series as percentages divided by 100.
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries2 firstSeries = chart.method_7().method_14(axisGroup);
        if (firstSeries != null)
        {
            overlap = firstSeries.__nd6c76e13bcba4c31455923d4() / 100f;
            gapWidth = firstSeries.__n3881cb4abec8244bb9f1f261() / 100f;
        }
        int slotCount = 0;
        int pointCount = categoryCount;
        // With bool_14 set, the number of category positions comes from the category axis maximum,
        // truncated to int, instead of categoryCount.
        if (categoryAxis.bool_14)
        {
            pointCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        }
        // When neither flag is set, categories sit on slot edges, so N points need N-1 slots. For
        // example, 5 points over a width of 400 give 4 slots of 100. A single point would give 0,
        // so it is raised to 1 to avoid dividing by zero. Otherwise each point gets a whole slot.
        if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        else
        {
            slotCount = pointCount;
        }
        double slotWidth = plotArea.Width / (double)slotCount;
        // barIndex is this series' position among the bar series of its group and sets the offset
        // inside a slot.
        int barIndex = seriesCollection.method_24(series, axisGroup, ChartKind.const_14);
        if (barIndex == -1)
        {
            return layouts;
        }
        int seriesIndex = series.method_30();
        PointCollection points = series.method_11();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.method_1(i);
            // The divisor counts series widths less the shared overlaps plus one gap. With 2
            // series, overlap 0, gap 1.5 and a 100 px slot, the bar is 100/3.5 = 28.57, the gap
            // 42.86 and the second bar's offset 28.57. That gives 2 × 28.57 + 42.86 = 100. With
            // overlap 0.5 the divisor becomes 3, so each bar is 33.3 and the step between bars is
            // 16.67.
            float barWidth = (float)slotWidth / (axisSeriesCount - overlap * (axisSeriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            float offset = barIndex * (barWidth - overlapWidth);
            // Half the gap goes before the first bar, so each cluster is centred in its slot. The
            // series offset then moves this bar across.
            float barX = (float)slotWidth * (float)i + gapSize / 2f + offset;
            // Same condition as the slot count: clusters are centred on slot edges, so the bar
            // moves back half a slot. Point 0 therefore starts left of the plot and is trimmed by
            // the horizontal clipping below.
            if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                barX -= (float)(slotWidth / 2.0);
            }
            // When the category axis flag is set, the position is mirrored across the plot width.
            // barWidth is subtracted so that the bar's right edge lands where its left edge would
            // have been.
            if (categoryAxis.__n7031245003a5041e8b66955c())
            {
                barX = (float)plotArea.X + (float)plotArea.Width - barX - barWidth;
            }
            else
            {
                barX = (float)plotArea.X + barX;
            }
            // Null points and points for which imethod_2 is true get no bar, no error bar and no
            // layout entry.
            if (point != null && !point.imethod_2())
            {
                double value = point.__na85700f27edee9e1be1fc1c1();
                // The height is signed: (base − value) over the axis span, times the plot height.
                // With base 0, value 50, span 0..100 and a height of 200, the result is −100. A
                // negative height means the value is above the base, which is upward on screen for
                // an unflagged value axis.
                float barHeight = (float)(baseValue - value) / (float)(maxValue - minValue) * (float)plotArea.Height;
                bool isEmpty = false;
                // A zero-height bar is not drawn, but it still gets a layout entry so that its
                // label can be placed.
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }
                ErrorBar errorBar = series.method_5();
                // The error bar is drawn unless its mode is Value2. Its lengths use the same
                // span-to-pixel scale as the bar height.
                if (errorBar != null && errorBar.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
                {
                    PointF anchor = new PointF(barX + barWidth / 2f, baseLine);
                    double plusValue = 0.0;
                    double minusValue = 0.0;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBar != null)
                    {
                        // Value0 reads the plus and minus amounts from per-point lists and uses 0
                        // when the list is shorter than the point index. Value1 uses one fixed
                        // amount for both directions. Value2 takes that amount as a percentage of
                        // the absolute point value; for example, 10 on a value of −40 gives 4.
                        switch (errorBar.__n15afb8c282ceb822a70985bd())
                        {
                            case NodeKind3.Value0:
                                plusValue = ((errorBar.__n2766e60a59bd7d5e6080c40e().Count > i) ? errorBar.method_3(errorBar.__n2766e60a59bd7d5e6080c40e()[i]) : 0.0);
                                minusValue = ((errorBar.__nb5eaf72f420fd39c5074ef2c().Count > i) ? errorBar.method_3(errorBar.__nb5eaf72f420fd39c5074ef2c()[i]) : 0.0);
                                break;
                            case NodeKind3.Value1:
                                plusValue = errorBar.__nfe1efa6701e9c6ed86da6152();
                                minusValue = plusValue;
                                break;
                            case NodeKind3.Value2:
                                plusValue = errorBar.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
                                minusValue = plusValue;
                                break;
                        }
                        plusLength = (float)plusValue / (float)(maxValue - minValue) * (float)plotArea.Height;
                        minusLength = (float)minusValue / (float)(maxValue - minValue) * (float)plotArea.Height;
                        // The anchor starts on the baseline and moves by the signed bar height to
                        // the bar's far end. With −100 on an unflagged axis it rises 100 px. A
                        // flagged value axis reverses the sign.
                        if (!valueAxis.__n7031245003a5041e8b66955c())
                        {
                            anchor.Y += barHeight;
                        }
                        else
                        {
                            anchor.Y -= barHeight;
                        }
                    }
                    errorBar.method_0(anchor, plusLength, minusLength);
                }
                // This step turns the signed height into a top and a positive height. On an
                // unflagged axis, a negative height means the bar rises and its top is baseLine −
                // |h|; otherwise it hangs down from the baseline. A flagged axis gives the
                // opposite result.
                float barTop = baseLine;
                if (!valueAxis.__n7031245003a5041e8b66955c())
                {
                    if (barHeight < 0f)
                    {
                        barHeight = -barHeight;
                        barTop -= barHeight;
                    }
                }
                else if (barHeight < 0f)
                {
                    barHeight = -barHeight;
                }
                else
                {
                    barTop -= barHeight;
                }
                // The extra pixel keeps very short bars visible and closes the seam against the
                // baseline.
                RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
                // Any part above the plot is cut off, and the top is pinned to plotArea.Y.
                if (barRect.Y < (float)plotArea.Y)
                {
                    barRect.Height -= (float)plotArea.Y - barRect.Y;
                    barRect.Y = plotArea.Y;
                }
                // A 1 px overhang below the plot is tolerated; anything beyond it is trimmed back
                // to plotArea.Bottom.
                if (barRect.Bottom > (float)(plotArea.Bottom + 1))
                {
                    barRect.Height -= barRect.Bottom - (float)plotArea.Bottom;
                }
                // Bars wholly outside the plot horizontally are dropped and get no layout entry. A
                // bar crossing one side is trimmed on that side only.
                if (barRect.Right >= (float)plotArea.X && barRect.Left <= (float)plotArea.Right)
                {
                    if (barRect.X < (float)plotArea.X)
                    {
                        barRect.Width -= (float)plotArea.X - barRect.X;
                        barRect.X = plotArea.X;
                    }
                    else if (barRect.Right > (float)plotArea.Right)
                    {
                        barRect.Width -= barRect.Right - plotArea.Right;
                    }
                    // Slivers left by clipping are dropped when width + 1 is below (barWidth −
                    // 1)/3. With a 28.57 px bar the threshold is 9.19, so at least 8.19 px of the
                    // bar must remain.
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            // The bar colour comes from the palette that method_14 returns,
                            // indexed by series index.
                            DrawBar(canvas, point, barRect, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(seriesIndex), baseLine, valueAxis);
                        }
                        bool labelAbove;
                        // The label goes above when the bar's top is above the baseline. For a bar
                        // that starts at the baseline, it goes above only when the value is
                        // exactly 0 and the value axis flag is clear.
                        if (barRect.Y < baseLine)
                        {
                            labelAbove = true;
                        }
                        else
                        {
                            labelAbove = (value == 0.0 && !valueAxis.__n7031245003a5041e8b66955c());
                        }
                        // DrawDataLabels casts these slots by position, so the order and types
                        // here must match it.
                        layouts.Add(new object[] { seriesIndex, i, barRect, categoryAxis, labelAbove });
                    }
                }
            }
        }
        return layouts;
    }

    /// <summary>
    /// Works like BuildBarLayouts but places each bar by its integer date category. Dates are
    /// converted to slot indexes in the axis base unit, so gaps between dates leave empty slots.
    /// The loop runs over the category values, not over the points.
    /// </summary>
    private static ArrayList BuildDateAxisBarLayouts(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle plotArea, float baseLine, double baseValue)
    {
        ChartModel chart = series.method_2();
        SeriesCollection2 seriesCollection = chart.method_7();
        int axisSeriesCount;
        AccessLevel axisGroup = series.method_22();
        float overlap = 0f;
        float gapWidth = 1.5f;
        ChartSeries2 firstSeries = chart.method_7().method_14(axisGroup);
        if (firstSeries != null)
        {
            overlap = firstSeries.__nd6c76e13bcba4c31455923d4() / 100f;
            gapWidth = firstSeries.__n3881cb4abec8244bb9f1f261() / 100f;
        }
        Axis categoryAxis;
        Axis valueAxis;
        ArrayList categoryValues;

        if (axisGroup == AccessLevel.Value0)
        {
            categoryAxis = chart.method_1();
            valueAxis = chart.method_9();
            axisSeriesCount = seriesCollection.method_15(AccessLevel.Value0);
            // Category values come from the first or second category list of the series
            // collection, chosen by axis group, and are passed through smethod_77.
            categoryValues = ChartUtils.smethod_77(chart.method_7().method_0(), series.method_2().__nc9921ec50396ad7d9aecf10f());
        }
        else
        {
            categoryAxis = chart.method_2();
            valueAxis = chart.method_10();
            axisSeriesCount = seriesCollection.method_15(AccessLevel.Value1);
            categoryValues = ChartUtils.smethod_77(chart.method_7().method_2(), series.method_2().__nc9921ec50396ad7d9aecf10f());
        }
        double maxValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7());
        double minValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295());
        baseValue = (valueAxis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(baseValue) : baseValue);
        ArrayList layouts = new ArrayList();
        // The loop count follows the category values. A missing point at an index comes back null
        // and is skipped.
        int count = categoryValues.Count;

        RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
        int minDate = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
        int maxDate = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
        int slotCount = 0;
        // The slot count comes from smethod_30 applied to the axis max and min in the base unit.
        // On-edge placement uses that count as is, raised to 1 if it is 0. Otherwise one slot is
        // added so that the last date also gets a full slot.
        if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
        {
            slotCount = AxisCalculator.smethod_30(baseUnit, maxDate, minDate, series.method_2().__nc9921ec50396ad7d9aecf10f());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        else
        {
            slotCount = AxisCalculator.smethod_30(baseUnit, maxDate, minDate, series.method_2().__nc9921ec50396ad7d9aecf10f()) + 1;
        }
        double slotWidth = plotArea.Width / (double)slotCount;
        for (int i = 0; i < count; i++)
        {
            DataPoint2 point = series.method_11().method_1(i);
            // The width rule is the same as for the category axis: series widths minus overlaps
            // plus one gap, fitted into one slot.
            float barWidth = (float)(slotWidth / (axisSeriesCount - overlap * (axisSeriesCount - 1) + gapWidth));
            float overlapWidth = barWidth * overlap;
            float gapSize = barWidth * gapWidth;
            // Each category value must be integer text, because int.Parse throws FormatException
            // otherwise. It is snapped to the base unit by smethod_33 before its slot is measured.
            int dateValue = int.Parse(categoryValues[i].ToString());
            dateValue = AxisCalculator.smethod_33(baseUnit, dateValue, series.method_2().__nc9921ec50396ad7d9aecf10f());
            // The slot index is measured with the same function and origin as the slot count, so
            // date positions and slot widths agree.
            int slotIndex = AxisCalculator.smethod_30(baseUnit, dateValue, minDate, series.method_2().__nc9921ec50396ad7d9aecf10f());
            float slotX = (float)(slotWidth * slotIndex);
            // This is the same half-slot shift used when categories sit on slot edges.
            if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
            {
                slotX -= (float)(slotWidth / 2.0);
            }
            float barX = 0f;
            // Both branches add a 1 px inset. The mirrored branch also subtracts the bar width so
            // that the bar grows leftward from the mirrored slot start.
            if (categoryAxis.__n7031245003a5041e8b66955c())
            {
                barX = (float)plotArea.X + (float)plotArea.Width - slotX - gapSize / 2f - barWidth - 1f;
            }
            else
            {
                barX = (float)plotArea.X + slotX + gapSize / 2f + 1f;
            }
            // barIndex does not depend on the loop. A -1 makes the first pass return the
            // still-empty list.
            int barIndex = seriesCollection.method_24(series, axisGroup, ChartKind.const_14);
            if (barIndex == -1)
            {
                return layouts;
            }
            int seriesIndex = series.method_30();
            // On a mirrored category axis, later series are stepped leftward, matching the
            // mirrored start.
            if (categoryAxis.__n7031245003a5041e8b66955c())
            {
                barX -= (float)barIndex * (barWidth - overlapWidth);
            }
            else
            {
                barX += (float)barIndex * (barWidth - overlapWidth);
            }
            // From here the height, error bar, clipping, sliver test, drawing and layout entry
            // follow the same rules as in BuildBarLayouts.
            if (point != null && !point.imethod_2())
            {
                double value = point.__na85700f27edee9e1be1fc1c1();
                float barHeight = (float)(baseValue - value) / (float)(maxValue - minValue) * (float)plotArea.Height;
                bool isEmpty = false;
                if (barHeight == 0f)
                {
                    isEmpty = true;
                }
                ErrorBar errorBar = series.method_5();
                if (errorBar != null && errorBar.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
                {
                    PointF anchor = new PointF(barX + barWidth / 2f, baseLine);
                    double plusValue = 0.0;
                    double minusValue = 0.0;
                    float plusLength = 0f;
                    float minusLength = 0f;
                    if (errorBar != null)
                    {
                        switch (errorBar.__n15afb8c282ceb822a70985bd())
                        {
                            case NodeKind3.Value0:
                                plusValue = ((errorBar.__n2766e60a59bd7d5e6080c40e().Count > i) ? errorBar.method_3(errorBar.__n2766e60a59bd7d5e6080c40e()[i]) : 0.0);
                                minusValue = ((errorBar.__nb5eaf72f420fd39c5074ef2c().Count > i) ? errorBar.method_3(errorBar.__nb5eaf72f420fd39c5074ef2c()[i]) : 0.0);
                                break;
                            case NodeKind3.Value1:
                                plusValue = errorBar.__nfe1efa6701e9c6ed86da6152();
                                minusValue = plusValue;
                                break;
                            case NodeKind3.Value2:
                                plusValue = errorBar.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
                                minusValue = plusValue;
                                break;
                        }
                        plusLength = (float)plusValue / (float)(maxValue - minValue) * (float)plotArea.Height;
                        minusLength = (float)minusValue / (float)(maxValue - minValue) * (float)plotArea.Height;
                        if (!valueAxis.__n7031245003a5041e8b66955c())
                        {
                            anchor.Y += barHeight;
                        }
                        else
                        {
                            anchor.Y -= barHeight;
                        }
                    }
                    errorBar.method_0(anchor, plusLength, minusLength);
                }
                float barTop = baseLine;
                if (!valueAxis.__n7031245003a5041e8b66955c())
                {
                    if (barHeight < 0f)
                    {
                        barHeight = -barHeight;
                        barTop -= barHeight;
                    }
                }
                else if (barHeight < 0f)
                {
                    barHeight = -barHeight;
                }
                else
                {
                    barTop -= barHeight;
                }
                RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
                if (barRect.Y < (float)plotArea.Y)
                {
                    barRect.Height -= (float)plotArea.Y - barRect.Y;
                    barRect.Y = plotArea.Y;
                }
                if (barRect.Bottom > (float)(plotArea.Bottom + 1))
                {
                    barRect.Height -= barRect.Bottom - (float)plotArea.Bottom;
                }
                if (barRect.Right >= (float)plotArea.X && barRect.Left <= (float)plotArea.Right)
                {
                    if (barRect.X < (float)plotArea.X)
                    {
                        barRect.Width -= (float)plotArea.X - barRect.X;
                        barRect.X = plotArea.X;
                    }
                    else if (barRect.Right > (float)plotArea.Right)
                    {
                        barRect.Width -= barRect.Right - plotArea.Right;
                    }
                    if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
                    {
                        if (!isEmpty)
                        {
                            DrawBar(canvas, point, barRect, chart.method_14(series.__nfa12ab50904310729f5c558e()).method_0(seriesIndex), baseLine, valueAxis);
                        }
                        bool labelAbove;
                        if (barRect.Y < baseLine)
                        {
                            labelAbove = true;
                        }
                        else
                        {
                            labelAbove = (value == 0.0 && !valueAxis.__n7031245003a5041e8b66955c());
                        }
                        layouts.Add(new object[] { seriesIndex, i, barRect, categoryAxis, labelAbove });
                    }
                }
            }
        }
        return layouts;
    }

    /// <summary>
    /// Draws one bar rectangle: it stores the rectangle on the point, fills it, draws its border
    /// and adds an offset outline. The rectangle is a value copy, so the trims here do not reach
    /// the caller's layout entry.
    /// </summary>
    private static void DrawBar(IGraphicsCanvas canvas, DataPoint2 point, RectangleF bar, Color color, float baseLine, Axis valueAxis)
    {
        // The rectangle is recorded only when there is a fill or method_1 on the border is true.
        if (point.method_4().__nc87ddbf6c11dd6a6d5049953() != Enum500.const_0 || point.method_5().method_1())
        {
            point.method_15(new RectangleF(bar.X, bar.Y, bar.Width, bar.Height));
        }
        // Bars narrower than 10 px get their X truncated to a whole pixel so that thin bars line
        // up.
        if (bar.Width < 10f)
        {
            bar.X = (int)bar.X;
        }
        // The flag normally comes from the series-level setting. It is replaced by the point's own
        // fill value when that fill's bool_1 is false.
        bool hasShadow = point.method_1().method_0().method_8().__n3d9bdc7176c33ae0c226cfd2();
        if (!point.method_4().bool_1)
        {
            hasShadow = point.method_4().__n3d9bdc7176c33ae0c226cfd2();
        }
        bool inverted = false;
        // The brush is inverted only when the flag is set and the bar extends away from the
        // baseline on the far side: its bottom is more than 2 px below the baseline on an
        // unflagged axis, or its top more than 2 px above it on a flagged one.
        if (((bar.Bottom - 2f > baseLine && hasShadow && !valueAxis.__n7031245003a5041e8b66955c()) || (bar.Y + 2f < baseLine && hasShadow && valueAxis.__n7031245003a5041e8b66955c())))
        {
            inverted = true;
        }
        if (point.method_4().__nc87ddbf6c11dd6a6d5049953() != Enum500.const_0)
        {
            // The brush is disposed after the fill. The half-pixel lift is applied to the
            // rectangle before the fill.
            using (Brush brush = BrushFactory2.smethod_2(point.method_4(), bar, inverted))
            {
                bar.Y -= 0.5f;
                canvas.FillRectangleFSpan(brush, bar, -1f);
            }
        }
        // Half the border width is taken off the width and height, each only when larger than that
        // half. This keeps the stroke from running past the filled area.
        if (bar.Width > point.method_5().__n4ce403afbd5b097e9c40c948().imethod_0() / 2.0)
        {
            bar.Width -= (float)(point.method_5().__n4ce403afbd5b097e9c40c948().imethod_0() / 2.0);
        }
        if (bar.Height > point.method_5().__n4ce403afbd5b097e9c40c948().imethod_0() / 2.0)
        {
            bar.Height -= (float)point.method_5().__n4ce403afbd5b097e9c40c948().imethod_0() / 2f;
        }
        LineRenderer.smethod_2(canvas, bar, point.method_5());
        bool belowBaseLine = false;
        // True when the bar's bottom is no more than 2 px past the baseline, meaning the bar rises
        // from it.
        if (bar.Bottom - 2f < baseLine)
        {
            belowBaseLine = true;
        }
        // The outline is drawn only when the point has the option set and has a fill or a border
        // style other than const_0.
        if (point.__n8566b7f69d0a5faa8ec27fcd())
        {
            if (point.method_4().__nc87ddbf6c11dd6a6d5049953() != Enum500.const_0 || point.method_5().__ne1c05a9c3998fd09030bbc05() != Enum503.const_0)
            {
                using (Pen pen = new Pen(Color.Black, 2f))
                {
                    int shadowInset = 2;
                    int shadowOffset = 1;
                    GraphicsPath graphicsPath = new GraphicsPath();
                    // A 2 px black line runs down the right edge. For bars that do not rise from
                    // the baseline, a second line along the bottom joins it into one open L-shaped
                    // figure.
                    graphicsPath.AddLine(bar.Right + 1f, bar.Y + 2f, bar.Right + 1f, bar.Bottom + 1f);
                    if (!belowBaseLine)
                    {
                        graphicsPath.AddLine(bar.X + shadowInset, bar.Bottom + shadowOffset, bar.Right + shadowOffset, bar.Bottom + shadowOffset);
                    }
                    canvas.DrawPathSimple(pen, graphicsPath);
                }
            }
        }
    }

    /// <summary>
    /// Fills a background area when its fill kind is not const_0. When method_1 on the border is
    /// true, it then draws the border on the area after trimming half the border width from the
    /// width and keeping the height at least 1 px.
    /// </summary>
    private static void DrawBackground(IGraphicsCanvas canvas, BackgroundInfo background, RectangleF area)
    {
        if (background.method_2().__nc87ddbf6c11dd6a6d5049953() != Enum500.const_0)
        {
            using (Brush brush = BrushFactory2.smethod_1(background.method_2(), area))
            {
                canvas.FillRectangleFSpan(brush, area, -1f);
            }
        }
        if (background.method_3().method_1())
        {
            if (area.Width > background.method_3().__n4ce403afbd5b097e9c40c948().imethod_0() / 2.0)
            {
                area.Width -= (float)background.method_3().__n4ce403afbd5b097e9c40c948().imethod_0() / 2f;
            }
            // A zero or fractional height is raised to 1 px so the border still appears.
            if (area.Height < 1f)
            {
                area.Height = 1f;
            }
            LineRenderer.smethod_2(canvas, area, background.method_3());
        }
    }

    /// <summary>
    /// Places and draws one data label per entry returned by BuildBarLayouts. Each entry is read by
    /// position as series index, point index, rectangle, axis and label-above flag.
    /// </summary>
    internal static void DrawDataLabels(IGraphicsCanvas canvas, ChartModel chart, ArrayList layouts)
    {
        for (int i = 0; i < layouts.Count; i++)
        {
            object[] layout = (object[])layouts[i];
            int seriesIndex = (int)layout[0];
            int pointIndex = (int)layout[1];
            RectangleF bar = (RectangleF)layout[2];
            Axis axis = (Axis)layout[3];
            bool labelAbove = (bool)layout[4];
            // The padding is a chart-level value scaled by DefaultBarGapRatio and truncated to
            // int. It is the same for every entry.
            int labelPadding = (int)(chart.__n978b63399f0c1b0421ab4d4b() * ChartHelpers.DefaultBarGapRatio);
            DrawDataLabel(canvas, axis, seriesIndex, pointIndex, bar, labelAbove, labelPadding);
        }
    }

    /// <summary>
    /// Measures the label for one point and centres it horizontally on the bar. It sets the label's
    /// vertical position from its alignment and the label-above flag, stores the rounded rectangle
    /// on the label, then draws it.
    /// </summary>
    private static void DrawDataLabel(IGraphicsCanvas canvas, Axis axis, int seriesIndex, int pointIndex, RectangleF bar, bool labelAbove, int labelPadding)
    {
        SeriesCollection2 seriesCollection = axis.method_6().method_7();
        LabelBox label = seriesCollection.method_9(seriesIndex).method_11().method_1(pointIndex).method_7();
        SizeF labelSize = LabelLayout.smethod_0(canvas, axis, seriesCollection, seriesIndex, pointIndex, labelPadding);
        float labelX = bar.X + bar.Width / 2f - labelSize.Width / 2f;
        float labelY = 0f;
        LabelAlignment alignment = label.__na0b0105825508a37d8af78d0();
        // const_9 is resolved from a series-level value through smethod_12, so the switch below
        // never sees it.
        if (alignment == LabelAlignment.const_9)
        {
            alignment = LabelLayout.smethod_12(seriesCollection.imethod_2(seriesIndex).imethod_20());
        }

        switch (alignment)
        {
            // Outside placement: just above the bar's top with a 1 px gap, or 5 px below its
            // bottom when the label goes below.
            default:
                if (labelAbove)
                {
                    labelY = bar.Y - labelSize.Height;
                    labelY += -1f;
                }
                else
                {
                    labelY = bar.Y + bar.Height;
                    labelY += 5f;
                }
                break;
            // The label is centred vertically within the bar.
            case LabelAlignment.const_1:
                labelY = bar.Y + bar.Height / 2f - labelSize.Height / 2f;
                break;
            // Inside placement at the bar's bottom edge, which is the baseline end for bars that
            // rise. For labels below, it sits 5 px under the bar's top.
            case LabelAlignment.const_2:
                if (labelAbove)
                {
                    labelY = bar.Y + bar.Height - labelSize.Height;
                    labelY += -1f;
                }
                else
                {
                    labelY = bar.Y;
                    labelY += 5f;
                }
                break;
            // The mirror of const_2: 5 px inside the top for labels above, or flush with the
            // bottom minus 1 px for labels below.
            case LabelAlignment.const_3:
                if (labelAbove)
                {
                    labelY = bar.Y;
                    labelY += 5f;
                }
                else
                {
                    labelY = bar.Y + bar.Height - labelSize.Height;
                    labelY += -1f;
                }
                break;
        }
        // For series of the bar kind, labels above are pulled up so that their bottom plus int_0
        // does not pass the bar's bottom, and labels below are kept from starting above the bar's
        // top. For example, bottom 200, int_0 4 and height 12 move labelY to 184.
        if (seriesCollection.method_9(seriesIndex).method_26(ChartKind.const_14))
        {
            if (labelAbove)
            {
                if (labelY + LabelLayout.int_0 + labelSize.Height > bar.Bottom)
                {
                    labelY -= labelY + LabelLayout.int_0 + labelSize.Height - bar.Bottom;
                }
            }
            else if (labelY < bar.Y)
            {
                labelY += bar.Y - labelY;
            }
        }
        // X and Y are rounded half up and the size rounded up, so the stored box never crops the
        // measured text.
        label.method_0().rectangle_1 = new Rectangle(ChartHelpers.RoundHalfUp(labelX), ChartHelpers.RoundHalfUp(labelY), ChartHelpers.RoundUp(labelSize.Width), ChartHelpers.RoundUp(labelSize.Height));
        label.method_0().method_10();
        // Drawing reads rectangle_0 after method_10 runs, not the rectangle_1 just assigned, so
        // method_10 must come first.
        LabelLayout.smethod_1(canvas, axis, seriesCollection, seriesIndex, pointIndex, label.method_0().rectangle_0);
    }

    /// <summary>
    /// Draws a series line through screen points; null entries are gaps. It first nulls points that
    /// smethod_3 reports for the saved clip bounds, then splits the rest into runs. Smoothed series
    /// go through DrawSmoothSegments; others are drawn through smethod_12, styled by a data point.
    /// The canvas state is saved on entry and restored on exit, so the clip change stays local.
    /// </summary>
    internal static void DrawSeriesLine(IGraphicsCanvas canvas, ChartSeries2 series, IList points, Pen pen, Rectangle plotArea)
    {
        GraphicsState state = canvas.SaveState();
        // The clip bounds are read before ExcludeRect changes the clip.
        RectangleF clipBounds = canvas.GetClipBounds();
        canvas.ExcludeRect(plotArea);
        // For these four chart kinds, points flagged by imethod_8, method_13 or imethod_6 are kept
        // as ordinary points rather than skipped.
        bool keepAllPoints = false;
        if (series.__nc67fd9afce6a35f293257508() == ChartKind.const_39 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_42 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_38 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_41)
        {
            keepAllPoints = true;
        }
        // The coordinates are divided by 10 before smethod_3 compares them with the clip bounds.
        // The caller's list is changed in place, so nulled entries stay null after return.
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] != null)
            {
                PointF point = (PointF)points[i];
                if (LineRenderer.smethod_3(new PointF(point.X / 10f, point.Y / 10f), clipBounds))
                {
                    points[i] = null;
                }
            }
        }
        // Smoothed branch. Flagged points are bridged, while null data or null screen points break
        // the line into separate runs.
        if (series.__n204bc7c1ace79fcb31be8633())
        {
            if (points.Count > 1)
            {
                ArrayList segment = new ArrayList();
                int segmentStart = 0;
                ArrayList skippedIndexes = new ArrayList();
                for (int i = 0; i < points.Count; i++)
                {
                    DataPoint2 dataPoint = series.method_11().method_1(i);
                    // For const_57 and const_58 the last position uses point 0's data, so the
                    // closing point is judged by the first point's flags.
                    if (i == points.Count - 1 && (series.__nc67fd9afce6a35f293257508() == ChartKind.const_57 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_58))
                    {
                        dataPoint = series.method_11().method_1(0);
                    }
                    // A missing data point ends the current run. Only runs of at least two points
                    // are drawn.
                    if (dataPoint == null)
                    {
                        if (segment.Count > 1)
                        {
                            DrawSmoothSegments(canvas, pen, segment, plotArea, segmentStart, i, skippedIndexes, series);
                        }
                        segment.Clear();
                        skippedIndexes.Clear();
                    }
                    else
                    {
                        // A flagged point is left out of the run, so the curve passes straight
                        // over it. Its index is recorded so that DrawSmoothSegments can map run
                        // positions back to series indexes.
                        if (dataPoint != null && !keepAllPoints && (dataPoint.imethod_8() || dataPoint.method_13() || dataPoint.imethod_6()))
                        {
                            skippedIndexes.Add(i);
                        }
                        else if (points[i] != null)
                        {
                            PointF point = (PointF)points[i];
                            segment.Add(point);
                            if (segment.Count == 1)
                            {
                                segmentStart = i;
                            }
                        }
                        else
                        {
                            if (segment.Count > 1)
                            {
                                DrawSmoothSegments(canvas, pen, segment, plotArea, segmentStart, i, skippedIndexes, series);
                            }
                            segment.Clear();
                            skippedIndexes.Clear();
                        }
                    }
                }
                // The final run is drawn with the last list index as its end index.
                if (segment.Count > 1)
                {
                    DrawSmoothSegments(canvas, pen, segment, plotArea, segmentStart, points.Count - 1, skippedIndexes, series);
                }
            }
        }
        else if (points.Count > 1)
        {
            // Unsmoothed branch. The first loop finds the first point that is null or not skipped
            // and seeds the run with its screen position. previousPoint supplies the style when a
            // run is drawn.
            ArrayList segment = new ArrayList();

            DataPoint2 previousPoint = null;
            for (int i = 0; i < points.Count; i++)
            {
                DataPoint2 candidate = series.method_11().method_1(i);
                if (candidate == null || keepAllPoints || (!candidate.imethod_8() && !candidate.method_13() && !candidate.imethod_6()))
                {
                    object first = points[i];
                    previousPoint = candidate;
                    if (first != null)
                    {
                        segment.Add(first);
                    }
                    break;
                }
            }
            for (int i = 1; i < points.Count; i++)
            {
                object current = points[i];
                DataPoint2 dataPoint = series.method_11().method_1(i);
                if (i == points.Count - 1 && (series.__nc67fd9afce6a35f293257508() == ChartKind.const_57 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_58))
                {
                    dataPoint = series.method_11().method_1(0);
                }
                // Skipped points are passed over without ending the run, so the line bridges them.
                if (dataPoint == null || keepAllPoints || (!dataPoint.imethod_8() && !dataPoint.method_13() && !dataPoint.imethod_6()))
                {
                    if (dataPoint != null && current != null)
                    {
                        // When the style from method_5 differs from the previous point's, the run
                        // so far is drawn in the old style. The new run restarts from the run's
                        // last point plus the current one, so the pieces stay joined.
                        if (previousPoint != null && !previousPoint.method_5().method_4(dataPoint.method_5()) && segment.Count > 1)
                        {
                            PointF[] curve = smethod_10(segment);
                            smethod_12(canvas, curve, previousPoint);
                            previousPoint = dataPoint;
                            PointF lastPoint = (PointF)segment[segment.Count - 1];
                            segment.Clear();
                            if (current != null)
                            {
                                segment.Add(lastPoint);
                                segment.Add(current);
                                continue;
                            }
                        }
                        if (current != null)
                        {
                            segment.Add(current);
                        }
                        previousPoint = dataPoint;
                    }
                    else
                    {
                        // A null data point or a null screen point ends the run. The run is drawn
                        // when it has two or more points.
                        if (segment.Count > 1)
                        {
                            PointF[] curve = smethod_10(segment);
                            smethod_12(canvas, curve, previousPoint);
                        }
                        segment.Clear();
                        previousPoint = dataPoint;
                    }
                }
            }
            if (segment.Count > 1)
            {
                PointF[] curve = smethod_10(segment);
                smethod_12(canvas, curve, previousPoint);
            }
        }
        // Restoring the saved state undoes the clip exclusion made on entry.
        canvas.Restore(state);
    }

    /// <summary>
    /// Draws one run at tension 0.5, except where the run jumps onto points that smethod_9 flags
    /// for the plot area. Those stretches are drawn separately through DrawScaledCurve at tension
    /// 0.3. If the series flag is set, drawing goes through smethod_9 with series indexes instead
    /// of the pen.
    /// </summary>
    private static void DrawSmoothSegments(IGraphicsCanvas canvas, Pen pen, IList points, Rectangle plotArea, int startIndex, int endIndex, ArrayList skippedIndexes, ChartSeries2 series)
    {
        float reducedTension = 0.3f;
        float tension = 0.5f;
        // Runs of one or two points have no jump to detect and are drawn whole.
        if (points.Count < 3)
        {
            PointF[] curve = smethod_10(points);
            if (!series.__n6eb70e99cba0a4096a0bf519())
            {
                canvas.DrawCurveTensionF(pen, curve, tension);
                return;
            }
            smethod_9(canvas, series.method_11(), curve, tension, startIndex, endIndex, skippedIndexes);
            return;
        }
        else
        {
            ArrayList segment = new ArrayList();
            bool hadFlagged = false;
            bool hadUnflagged = false;
            // currentIndex follows the series index of each run point. It starts at startIndex and
            // steps over recorded skipped indexes, so drawn sub-ranges report the right point
            // indexes.
            int currentIndex = startIndex;
            for (int i = 0; i < points.Count; i++)
            {
                PointF point = (PointF)points[i];
                segment.Add(point);
                if (segment.Count == 1)
                {
                    startIndex = currentIndex;
                }
                else
                {
                    currentIndex++;
                    while (skippedIndexes.Contains(currentIndex))
                    {
                        currentIndex++;
                    }
                }
                // Once three points exist, a point triggers the flag check only on a steep jump:
                // |slope| of at least 2 and a rise at least 8 times the previous one. A rise from
                // 5 to 50 over 10 px (slope 5, ratio 10) qualifies. A previous rise of 0 gives an
                // infinite or NaN ratio, which does not count as below 8.
                if (segment.Count >= 3)
                {
                    PointF firstPoint = (PointF)segment[segment.Count - 3];
                    PointF middlePoint = (PointF)segment[segment.Count - 2];
                    float firstSlope = (middlePoint.Y - firstPoint.Y) / (middlePoint.X - firstPoint.X);
                    float secondSlope = (point.Y - middlePoint.Y) / (point.X - middlePoint.X);
                    float firstRise = middlePoint.Y - firstPoint.Y;
                    float secondRise = point.Y - middlePoint.Y;
                    // Points that fail the test continue the run without changing the flagged or
                    // unflagged state.
                    if (Math.Abs(secondSlope) < 2f || secondRise / firstRise < 8f)
                    {
                        continue;
                    }
                }
                bool isFlagged;
                if (isFlagged = LineRenderer.smethod_9(point, plotArea))
                {
                    if (hadUnflagged)
                    {
                        // splitIndex is the run position just before the first flagged point. The
                        // following flagged points are taken into the run, and i is stepped back
                        // so that the outer loop resumes at the first point not taken.
                        int splitIndex = segment.Count - 1 - 1;
                        i++;
                        while (i < points.Count)
                        {
                            PointF nextPoint = (PointF)points[i];
                            if (!LineRenderer.smethod_9(nextPoint, plotArea))
                            {
                                break;
                            }
                            segment.Add(nextPoint);
                            i++;
                        }
                        i--;
                        // With no unflagged part before the split, the whole run is drawn at
                        // reduced tension. Otherwise the part up to splitIndex is drawn normally
                        // and the rest at reduced tension, both sharing the split point so that
                        // they join.
                        if (segment.Count == 2 || splitIndex == 0)
                        {
                            DrawScaledCurve(canvas, pen, smethod_10(segment), reducedTension, startIndex, currentIndex, skippedIndexes, series);
                            segment.Clear();
                            segment.Add(point);
                            startIndex = currentIndex;
                            hadFlagged = false;
                            hadUnflagged = false;
                        }
                        else if (segment.Count > 2)
                        {
                            PointF[] curve = smethod_11(segment, 0, splitIndex);
                            if (!series.__n6eb70e99cba0a4096a0bf519())
                            {
                                canvas.DrawCurveTensionF(pen, curve, tension);
                            }
                            else
                            {
                                smethod_9(canvas, series.method_11(), curve, tension, startIndex, startIndex + splitIndex, skippedIndexes);
                            }
                            DrawScaledCurve(canvas, pen, smethod_11(segment, splitIndex, segment.Count - 1), reducedTension, startIndex + splitIndex, currentIndex, skippedIndexes, series);
                            segment.Clear();
                            segment.Add(point);
                            startIndex = currentIndex;
                            hadFlagged = false;
                            hadUnflagged = false;
                        }
                    }
                }
                else if (hadFlagged)
                {
                    DrawScaledCurve(canvas, pen, smethod_10(segment), reducedTension, startIndex, currentIndex, skippedIndexes, series);
                    segment.Clear();
                    segment.Add(point);
                    startIndex = currentIndex;
                    hadFlagged = false;
                    hadUnflagged = false;
                }
                // This runs after any restart, so a fresh run's state reflects its first point.
                if (isFlagged)
                {
                    hadFlagged = true;
                }
                else
                {
                    hadUnflagged = true;
                }
            }
            // Any remainder is drawn at reduced tension if it contains a flagged point, otherwise
            // at the normal tension.
            if (segment.Count > 1)
            {
                if (hadFlagged)
                {
                    DrawScaledCurve(canvas, pen, smethod_10(segment), reducedTension, startIndex, currentIndex, skippedIndexes, series);
                    return;
                }
                PointF[] curve = smethod_10(segment);
                if (!series.__n6eb70e99cba0a4096a0bf519())
                {
                    canvas.DrawCurveTensionF(pen, curve, tension);
                    return;
                }
                smethod_9(canvas, series.method_11(), curve, tension, startIndex, currentIndex, skippedIndexes);
            }
            return;
        }
    }

    /// <summary>
    /// Lowers the tension for curves with large extents before drawing. The larger of the two
    /// bounding-box magnitudes from SignedCeilingLog10 is used. Every step above 4 divides the
    /// tension by 10. An empty array leaves both extents at 0.
    /// </summary>
    private static void DrawScaledCurve(IGraphicsCanvas canvas, Pen pen, PointF[] points, float tension, int startIndex, int endIndex, ArrayList skippedIndexes, ChartSeries2 series)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            if (i == 0)
            {
                minX = points[i].X;
                maxX = minX;
                minY = points[i].Y;
                maxY = minY;
            }
            else
            {
                if (points[i].X < minX)
                {
                    minX = points[i].X;
                }
                if (points[i].X > maxX)
                {
                    maxX = points[i].X;
                }
                if (points[i].Y < minY)
                {
                    minY = points[i].Y;
                }
                if (points[i].Y > maxY)
                {
                    maxY = points[i].Y;
                }
            }
        }
        int widthMagnitude = ChartHelpers.SignedCeilingLog10(maxX - minX);
        int heightMagnitude = ChartHelpers.SignedCeilingLog10(maxY - minY);
        int magnitude = (widthMagnitude > heightMagnitude) ? widthMagnitude : heightMagnitude;
        // For example, if the helper returns 5 for the width, a tension of 0.3 becomes 0.03.
        // Magnitudes of 4 or less leave the tension as given.
        if (magnitude > 4)
        {
            tension *= (float)Math.Pow(10.0, (double)(4 - magnitude));
        }
        // Without the series flag the curve goes straight to the pen. With it, smethod_9 draws it
        // using the series points and the index range.
        if (!series.__n6eb70e99cba0a4096a0bf519())
        {
            canvas.DrawCurveTensionF(pen, points, tension);
            return;
        }
        smethod_9(canvas, series.method_11(), points, tension, startIndex, endIndex, skippedIndexes);
    }
}
