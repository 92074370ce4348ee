/*
 * Works out screen geometry and value proportions for a chart renderer. The label and outline
 * methods both convert a position into a horizontal distance from the model's axis position and
 * pass it to GetLabelCorner with a corner code from 0 to 3. DrawOutline gathers eight such corners
 * and hands them to DrawCube. ComputeRatio, SumSegments and GetExtents read values across the
 * series collection, category by category, to get per-point ratios and positive and negative
 * stacked totals.
 */
using System.Drawing;

internal partial struct ChartRenderer2
{
    private static PointF ComputeLabelPoint(ChartModel2 model, float center, float size, float position, float width, float height, int index, int count)
    {
        // Integer division by 45 picks one of nine cases, 0 to 8, which set how far the anchor is
        // shifted within the label box; for example 100 gives 2, a shift of the full width and
        // half the height.
        int octant = model.__nd029fa3a95e174a19934857f() / 45;
        float shiftX = 0.0f;
        float shiftY = 0.0f;
        switch (octant)
        {
            case 0:
            case 7:
            case 8:
                shiftX = width / 2f;
                break;
            case 1:
            case 2:
                shiftX = width;
                shiftY = height / 2f;
                break;
            case 3:
            case 4:
                shiftX = width / 2f;
                shiftY = height;
                break;
            case 5:
            case 6:
                shiftX = 0.0f;
                shiftY = height / 2f;
                break;
        }
        float axisPosition = model.ahcd().hlz();
        position += shiftX;
        // Only half the size is added to center when corners are requested.
        size /= 2f;
        ValueRange range = model.ahcb();
        float gap = height * model.__n5f9c4ab08cac7457e9111a30() / 100f;
        float step = model.ahcd().hlx() / count;
        float half = count / 2f;
        // Reversing the order maps index 1 of 4 to 4, so numbering runs from the other end.
        if (range.__n44cb730c420480a0477b505a())
            index = count + 1 - index;
        float offset;
        // When the range flag is set, this test is always false, so every label takes the lower
        // branch below.
        if (index <= half && !range.__n44cb730c420480a0477b505a())
        {
            // With count 4 and index 1, half is 2, so the offset is twice (step + gap/2 + height -
            // shiftY).
            offset = ((half - index) * step + gap / 2f + height - shiftY) * 2f;
            // Which side of the axis position the label lies on chooses corner code 0 or 1 here,
            // and 3 or 2 below.
            if (position <= axisPosition)
                return ChartRenderer2.GetLabelCorner(model, center + size, 2f * (axisPosition - position), offset, 0);
            return ChartRenderer2.GetLabelCorner(model, center + size, 2f * (position - axisPosition), offset, 1);
        }
        offset = ((index - half) * step - gap / 2f - height + shiftY) * 2f;
        if (position <= axisPosition)
            return ChartRenderer2.GetLabelCorner(model, center + size, 2f * (axisPosition - position), offset, 3);
        return ChartRenderer2.GetLabelCorner(model, center + size, 2f * (position - axisPosition), offset, 2);
    }

    /// <summary>
    /// Returns 1 when no value lies on the point's side of the origin. With origin 0, largest
    /// distance above 10 and a scaled value of 4, it returns (10 - 4) / 10 = 0.6.
    /// </summary>
    internal static double ComputeRatio(DataPoint3 point)
    {
        double maxAbove = 0.0;
        double maxBelow = 0.0;
        ValueRange range = point.ydt().ahbz();
        double origin = range.ozf();
        SeriesCollection seriesCollection = point.ydt().ahbx();
        seriesCollection.arxv();
        // Scans every category and every series for the largest distance above and below the
        // origin, skipping null points.
        for (int category = 0; category < point.ydr().Count; ++category)
        {
            for (int index = 0; index < seriesCollection.Count; ++index)
            {
                DataPoint3 other = seriesCollection.arxq(index).mvd().owq(category);
                if (other == null)
                    continue;
                double value = other.__n8527a891e224136950ff32ca();
                if (value > origin && maxAbove < value - origin)
                    maxAbove = value - origin;
                if (value < origin && maxBelow < origin - value)
                    maxBelow = origin - value;
            }
        }
        // The side is chosen from the raw value, but the ratio is measured with the range's
        // converted value.
        double scaled = range.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
        if (point.__n8527a891e224136950ff32ca() >= origin)
        {
            if (maxAbove == 0.0)
                return 1.0;
            return (maxAbove - (scaled - origin)) / maxAbove;
        }
        if (maxBelow == 0.0)
            return 1.0;
        return (maxBelow - (origin - scaled)) / maxBelow;
    }

    /// <summary>
    /// Values of exactly zero go into neither sum, and negativeSum stays at or below zero.
    /// </summary>
    internal static void SumSegments(SeriesCollection seriesCollection, int category, out double positiveSum, out double negativeSum)
    {
        positiveSum = 0.0;
        negativeSum = 0.0;
        for (int index = 0; index < seriesCollection.Count; ++index)
        {
            DataSeries series = seriesCollection.arxq(index);
            double value = series.mvd().__n5feceb66ffc86f38d952786c(category).__n8527a891e224136950ff32ca();
            if (value > 0.0)
                positiveSum = positiveSum + value;
            if (value < 0.0)
                negativeSum = negativeSum + value;
        }
    }

    /// <summary>
    /// Both extents start at zero, so the result always includes zero even if every total is
    /// positive or every total is negative.
    /// </summary>
    internal static void GetExtents(SeriesCollection seriesCollection, int category, out double maximum, out double minimum)
    {
        maximum = 0.0;
        minimum = 0.0;
        int count = seriesCollection.arxv();
        for (int index = 0; index < count; ++index)
        {
            double positiveSum;
            double negativeSum;
            // The loop index is passed as the category, so count is used as the number of
            // categories.
            ChartRenderer2.SumSegments(seriesCollection, index, out positiveSum, out negativeSum);
            if (positiveSum > maximum)
                maximum = positiveSum;
            if (negativeSum < minimum)
                minimum = negativeSum;
        }
    }

    /// <summary>
    /// Points 0 to 3 come from the outer edge at the base; points 4 to 7 come from the inner edge,
    /// moved down by depth.
    /// </summary>
    private static void DrawOutline(RenderContext context, DataPoint3 point, ChartModel2 model, float start, float length, float size, float center, float depth, float innerRatio, float outerRatio)
    {
        PointF[] points = new PointF[8];
        float axisPosition = model.ahcd().hlz();
        int offset = 3;
        PointF corner = PointF.Empty;
        // Centres a band of width length times ratio inside start to start+length. With length 10
        // and ratio 0.6, the band begins at start+2.
        float inner = start + length * (1f - innerRatio) / 2f;
        float outer = start + length * (1f - outerRatio) / 2f;
        for (int index = 0; index < 2; ++index)
        {
            float distance;
            if (outer <= axisPosition)
            {
                distance = 2f * (axisPosition - outer);
                points[index] = ChartRenderer2.GetLabelCorner(model, center, distance, size * outerRatio, 0);
                points[index + offset] = ChartRenderer2.GetLabelCorner(model, center, distance, size * outerRatio, 3);
            }
            else
            {
                distance = 2f * (outer - axisPosition);
                points[index] = ChartRenderer2.GetLabelCorner(model, center, distance, size * outerRatio, 1);
                points[index + offset] = ChartRenderer2.GetLabelCorner(model, center, distance, size * outerRatio, 2);
            }
            if (inner <= axisPosition)
            {
                distance = 2f * (axisPosition - inner);
                corner = ChartRenderer2.GetLabelCorner(model, center, distance, size * innerRatio, 0);
                points[index + 4].X = corner.X;
                points[index + 4].Y = corner.Y + depth;
                corner = ChartRenderer2.GetLabelCorner(model, center, distance, size * innerRatio, 3);
                points[index + offset + 4].X = corner.X;
                points[index + offset + 4].Y = corner.Y + depth;
            }
            else
            {
                distance = 2f * (inner - axisPosition);
                corner = ChartRenderer2.GetLabelCorner(model, center, distance, size * innerRatio, 1);
                points[index + 4].X = corner.X;
                points[index + 4].Y = corner.Y + depth;
                corner = ChartRenderer2.GetLabelCorner(model, center, distance, size * innerRatio, 2);
                points[index + offset + 4].X = corner.X;
                points[index + offset + 4].Y = corner.Y + depth;
            }
            // In the first pass the pair is written to slots 0 and 3, then 4 and 7. Here the gap
            // becomes 1, so the second pass writes slots 1 and 2, then 5 and 6.
            offset = 1;
            // Moves each edge to the far side of its band, so with length 10 and ratio 0.6 it goes
            // from start+2 to start+8.
            outer += length * outerRatio;
            inner += length * innerRatio;
        }
        ChartRenderer2.DrawCube(context, model, point, points, depth);
    }
}
