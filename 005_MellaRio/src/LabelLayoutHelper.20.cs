/*
 * Computes the points used to place and outline chart elements: arc-anchored label positions,
 * where a point's value sits between the crossing value and the furthest value on its side,
 * per-category stack totals, and an eight-corner bar outline. Corner positions all come from
 * GetCornerPoint. It is given a doubled distance from the centre reported by chart.agbh().hjz()
 * and a selector of 0 or 3 on the near side of that centre, 1 or 2 beyond it. BuildBarOutline
 * hands its eight points to DrawShadedCube.
 */
using System.Drawing;

internal partial struct LabelLayoutHelper
{
    private static PointF GetArcPoint(
        ChartModel chart, float x, float width, float y, float height,
        float depth, int index, int count)
    {
        float verticalShift = 0f;
        float depthShift = 0f;
        // The chart value is bucketed in steps of 45, so 100 gives sector 2. Sectors outside 0–8
        // match no case and keep both shifts at zero.
        int sector = chart.__nc2356069e9d1e79ca9243781() / 45;
        switch (sector)
        {
        case 0:
        case 7:
        case 8:
            verticalShift = height / 2f;
            break;
        case 1:
        case 2:
            verticalShift = height;
            depthShift = depth / 2f;
            break;
        case 3:
        case 4:
            verticalShift = height / 2f;
            depthShift = depth;
            break;
        case 5:
        case 6:
            verticalShift = 0f;
            depthShift = depth / 2f;
            break;
        }

        float center = chart.agbh().hjz();
        y += verticalShift;
        width /= 2f;
        ValueAxis axis = chart.agbf();
        float gap = depth * chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        float step = chart.agbh().hjw() / count;
        // middle is fractional for odd counts. With count 3 it is 1.5, so index 1 falls in the
        // first half and index 2 in the second.
        float middle = count / 2f;

        if (axis.__n2c624232cdd221771294dfbb())
        {
            // Mirrors the index so that with count 4, index 1 becomes 4. With the flag set, the
            // next test always fails and every index takes the second branch.
            index = count + 1 - index;
        }

        float offset;
        if (index <= middle && !axis.__n2c624232cdd221771294dfbb())
        {
            // For example, count 4, index 1, step s gives ((2 - 1) * s + gap / 2 + depth -
            // depthShift) * 2. The gap and depth are added here and subtracted in the other half,
            // which pushes the two halves apart.
            offset = ((middle - index) * step + gap / 2f + depth - depthShift) * 2f;
            if (y <= center)
            {
                // Selector 0 is used when the shifted y is at or before the centre, 1 when past
                // it. The distance passed is twice the gap to the centre.
                return GetCornerPoint(chart, x + width, 2f * (center - y), offset, 0);
            }
            return GetCornerPoint(chart, x + width, 2f * (y - center), offset, 1);
        }

        offset = ((index - middle) * step - gap / 2f - depth + depthShift) * 2f;
        if (y <= center)
        {
            return GetCornerPoint(chart, x + width, 2f * (center - y), offset, 3);
        }
        return GetCornerPoint(chart, x + width, 2f * (y - center), offset, 2);
    }

    /// <summary>
    /// Returns the fraction of the furthest extent on this point's side of the crossing value that
    /// this point does not reach. It is 1 when nothing lies on that side.
    /// </summary>
    internal static double ComputeFillRatio(DataPoint3 point)
    {
        double above = 0d;
        double below = 0d;
        ValueAxis axis = point.xib().agbd();
        double crossing = axis.__nd4735e3a265e16eee03f5971();
        SeriesCollection seriesList = point.xib().agbb();
        seriesList.aqqo();

        // Scans every series at each point index up to this point's own list count. It records the
        // largest distance above and below the crossing value, and null entries are skipped.
        for (int pointIndex = 0; pointIndex < point.xia().Count; pointIndex++)
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                DataPoint3 other = seriesList.aqql(seriesIndex).mnb().ong(pointIndex);
                if (other == null)
                {
                    continue;
                }
                double value = other.__n8527a891e224136950ff32ca();
                if (value > crossing && above < value - crossing)
                {
                    above = value - crossing;
                }
                if (value < crossing && below < crossing - value)
                {
                    below = crossing - value;
                }
            }
        }

        double scaled = axis.__n6b86b273ff34fce19d6b804e(point.__n8527a891e224136950ff32ca());
        if (point.__n8527a891e224136950ff32ca() >= crossing)
        {
            if (above == 0d)
            {
                return 1d;
            }
            // For example, with crossing 0, above 10 and scaled 4, the result is (10 - 4) / 10 =
            // 0.6.
            return (above - (scaled - crossing)) / above;
        }
        if (below == 0d)
        {
            return 1d;
        }
        return (below - (crossing - scaled)) / below;
    }

    /// <summary>
    /// Zero values add to neither total, so positiveTotal is never negative and negativeTotal never
    /// positive. Values 3, -2, 5 give 8 and -2.
    /// </summary>
    internal static void AccumulateStackTotals(SeriesCollection seriesList, int pointIndex, out double positiveTotal, out double negativeTotal)
    {
        positiveTotal = 0d;
        negativeTotal = 0d;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.aqql(seriesIndex);
            double value = series.mnb().__n5feceb66ffc86f38d952786c(pointIndex).__n8527a891e224136950ff32ca();
            if (value > 0d)
            {
                positiveTotal = positiveTotal + value;
            }
            if (value < 0d)
            {
                negativeTotal = negativeTotal + value;
            }
        }
    }

    internal static void GetStackExtents(
        SeriesCollection seriesList, int pointIndex,
        out double maxTotal, out double minTotal)
    {
        // Both extents start at zero, so maxTotal stays at least 0 and minTotal at most 0, even
        // when every stack is one-signed.
        maxTotal = 0d;
        minTotal = 0d;
        int count = seriesList.aqqo();
        for (int index = 0; index < count; index++)
        {
            double positiveTotal;
            double negativeTotal;
            AccumulateStackTotals(seriesList, index, out positiveTotal, out negativeTotal);
            if (positiveTotal > maxTotal)
            {
                maxTotal = positiveTotal;
            }
            if (negativeTotal < minTotal)
            {
                minTotal = negativeTotal;
            }
        }
    }

    /// <summary>
    /// Fills slots 0–3 with the inner ring and slots 4–7 with the outer ring. The outer ring is
    /// moved down by yOffset.
    /// </summary>
    private static void BuildBarOutline(
        RenderContext context, DataPoint3 point,
        ChartModel chart, float start, float size, float depth,
        float x, float yOffset, float outerRatio, float innerRatio)
    {
        PointF[] points = new PointF[8];
        float center = chart.agbh().hjz();
        int step = 3;
        PointF corner = PointF.Empty;
        // Centres a band of width size * ratio inside size. With start 0, size 10 and ratio 0.6,
        // it starts at 2, and the second pass moves it to 8.
        float outer = start + size * (1f - outerRatio) / 2f;
        float inner = start + size * (1f - innerRatio) / 2f;

        for (int index = 0; index < 2; index++)
        {
            float distance;
            if (inner <= center)
            {
                distance = 2f * (center - inner);
                points[index] = GetCornerPoint(chart, x, distance, depth * innerRatio, 0);
                points[index + step] = GetCornerPoint(chart, x, distance, depth * innerRatio, 3);
            }
            else
            {
                distance = 2f * (inner - center);
                points[index] = GetCornerPoint(chart, x, distance, depth * innerRatio, 1);
                points[index + step] = GetCornerPoint(chart, x, distance, depth * innerRatio, 2);
            }

            if (outer <= center)
            {
                distance = 2f * (center - outer);
                corner = GetCornerPoint(chart, x, distance, depth * outerRatio, 0);
                points[index + 4].X = corner.X;
                points[index + 4].Y = corner.Y + yOffset;
                corner = GetCornerPoint(chart, x, distance, depth * outerRatio, 3);
                points[index + step + 4].X = corner.X;
                points[index + step + 4].Y = corner.Y + yOffset;
            }
            else
            {
                distance = 2f * (outer - center);
                corner = GetCornerPoint(chart, x, distance, depth * outerRatio, 1);
                points[index + 4].X = corner.X;
                points[index + 4].Y = corner.Y + yOffset;
                corner = GetCornerPoint(chart, x, distance, depth * outerRatio, 2);
                points[index + step + 4].X = corner.X;
                points[index + step + 4].Y = corner.Y + yOffset;
            }

            // The first pass writes slots 0 and 3, the second slots 1 and 2. This ordering makes
            // 0–1–2–3 run around each ring.
            step = 1;
            inner += size * innerRatio;
            outer += size * outerRatio;
        }

        DrawShadedCube(context, chart, point, points, yOffset);
    }
}
