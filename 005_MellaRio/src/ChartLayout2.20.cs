/*
 * Computes layout geometry for an arc-based chart: node positions, a point's ratio against its
 * series baseline, and positive and negative stacking extents. ComputeNodePosition and
 * PlaceChildren both turn an angle into a sweep of twice its distance from model.ahcy().hmu().
 * They then pick a ComputeArcPoint mode by which side of that angle it lies on, and for nodes by
 * which half of the index range the item falls in. GetExtents calls SumExtents once per position
 * and keeps the extreme totals.
 */
using System.Drawing;

internal partial struct ChartLayout2
{
    #region Implementation

    /// <summary>
    /// Returns the arc point for item index of count. The angle is shifted by a per-band width
    /// offset, half the span is added to radius, and the item's distance from the middle becomes
    /// the doubled offset.
    /// </summary>
    private static PointF ComputeNodePosition(ChartModel4 model, float radius, float span,
        float angle, float width, float depth, int index, int count)
    {
        // Integer division buckets the value into 45-wide bands: 0–44 gives 0 and 360 gives 8.
        // Results outside 0..8 match no case and leave both offsets at zero.
        int quadrant = model.__nd029fa3a95e174a19934857f() / 45;
        float angleOffset = 0f, depthOffset = 0f;

        switch (quadrant)
        {
            case 0:
                angleOffset = width / 2f;
                break;
            case 1:
                angleOffset = width;
                depthOffset = depth / 2f;
                break;
            case 2:
                angleOffset = width;
                depthOffset = depth / 2f;
                break;
            case 3:
                angleOffset = width / 2f;
                depthOffset = depth;
                break;
            case 4:
                angleOffset = width / 2f;
                depthOffset = depth;
                break;
            case 5:
                angleOffset = 0f;
                depthOffset = depth / 2f;
                break;
            case 6:
                angleOffset = 0f;
                depthOffset = depth / 2f;
                break;
            case 7:
                angleOffset = width / 2f;
                break;
            case 8:
                angleOffset = width / 2f;
                break;
        }

        float baseAngle = model.ahcy().hmu();
        angle += angleOffset;
        span /= 2f;
        ChartSeries2 series = model.ahcw();
        // The gap is a percentage of depth: depth 10 with 20 gives 2.
        float gap = depth * model.__n5f9c4ab08cac7457e9111a30() / 100f;
        float step = model.ahcy().hms() / count;
        float center = count / 2f;

        // With this flag set, indices are mirrored (1 of 4 becomes 4), and the first branch below
        // is always taken.
        if (series.__n44cb730c420480a0477b505a())
        {
            index = count + 1 - index;
        }

        float offset;
        PointF p = PointF.Empty;
        if (index > center || series.__n44cb730c420480a0477b505a())
        {
            // Example: with hms() 100, count 4, index 3, gap 2, depth 10 and depthOffset 0, step
            // is 25 and center is 2. The offset is (25 - 1 - 10) * 2 = 28.
            offset = ((index - center) * step - gap / 2f - depth + depthOffset) * 2f;
            // Modes 3 and 2 serve the upper half and modes 0 and 1 the lower half, each chosen by
            // whether the angle is at or past the reference angle.
            if (angle <= baseAngle)
            {
                float sweep = 2f * (baseAngle - angle);
                p = ComputeArcPoint(model, radius + span, sweep, offset, 3);
            }
            else
            {
                float sweep = 2f * (angle - baseAngle);
                p = ComputeArcPoint(model, radius + span, sweep, offset, 2);
            }
        }
        else
        {
            // The lower half adds the half gap and depth instead: index 1 with the numbers above
            // gives (25 + 1 + 10) * 2 = 72.
            offset = ((center - index) * step + gap / 2f + depth - depthOffset) * 2f;
            if (angle <= baseAngle)
            {
                float sweep = 2f * (baseAngle - angle);
                p = ComputeArcPoint(model, radius + span, sweep, offset, 0);
            }
            else
            {
                float sweep = 2f * (angle - baseAngle);
                p = ComputeArcPoint(model, radius + span, sweep, offset, 1);
            }
        }
        return p;
    }

    /// <summary>
    /// Finds the largest distance above and below the series baseline across all series at each
    /// position. It returns how far the point's scaled value falls short of that maximum on its
    /// side: maximum 10 with scaled 4 gives 0.6. It returns 1 when no value lies on that side.
    /// </summary>
    internal static double ComputeRatio(DataPoint3 point)
    {
        double maxAbove = 0, maxBelow = 0;
        ChartSeries2 series = point.yeo().ahcu();
        double baseline = series.paa();
        SeriesCollection collection = point.yeo().ahcs();
        collection.aryq();
        for (int i = 0; i < point.yem().Count; i++)
        {
            for (int j = 0; j < collection.Count; j++)
            {
                DataPoint3 other = collection.aryl(j).mvy().oxl(i);
                // Series with no value at this position are skipped.
                if (other == null)
                {
                    continue;
                }
                double value = other.__n8527a891e224136950ff32ca();
                if (value > baseline && maxAbove < value - baseline)
                {
                    maxAbove = value - baseline;
                }
                if (value < baseline && maxBelow < baseline - value)
                {
                    maxBelow = baseline - value;
                }
            }
        }
        // The side is chosen from the raw value, but the distance uses the scaled value.
        double scaled = series.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
        if (point.__n8527a891e224136950ff32ca() >= baseline)
        {
            if (maxAbove == 0d)
            {
                return 1d;
            }
            return (maxAbove - (scaled - baseline)) / maxAbove;
        }
        if (maxBelow == 0d)
        {
            return 1d;
        }
        return (maxBelow - (baseline - scaled)) / maxBelow;
    }

    /// <summary>
    /// Sums each series' value at position i into max when positive and into min when negative.
    /// Values 3, -2 and 5 give 8 and -2, and an empty array gives 0 and 0.
    /// </summary>
    internal static void SumExtents(SeriesCollection array,
        int i, out double max, out double min)
    {
        max = 0;
        min = 0;
        int j;
        for (j = 0; j < array.Count; j++)
        {
            ChartModel3 w = array.aryl(j);
            double weight = w.mvy()
                .__n5feceb66ffc86f38d952786c(i).__n8527a891e224136950ff32ca();
            if (weight > 0)
            {
                max = max + weight;
            }
            if (weight < 0)
            {
                min = min + weight;
            }
        }
    }

    /// <summary>
    /// Both results start at zero, so addmax is never below 0 and submax never above 0.
    /// </summary>
    internal static void GetExtents(SeriesCollection array, int index,
        out double addmax, out double submax)
    {
        addmax = 0;
        submax = 0;
        int count = array.aryq();
        int i;
        for (i = 0; i < count; i++)
        {
            double addw = 0, subw = 0;
            SumExtents(array, i, out addw, out subw);

            if (addw > addmax)
            {
                addmax = addw;
            }
            if (subw < submax)
            {
                submax = subw;
            }
        }
    }

    /// <summary>
    /// Builds an eight-point outline from a narrowed arc and hands it to DrawBlockByCurves. Inner
    /// points at radius * innerRatio go into slots 0–3, and outer points at radius * outerRatio,
    /// shifted by offsetY, go into slots 4–7.
    /// </summary>
    private static void PlaceChildren(RenderContext2 context, DataPoint3 block, ChartModel4 model,
        float startAngle, float sweep, float radius, float length,
        float offsetY, float outerRatio, float innerRatio)
    {
        PointF[] points = new PointF[8];
        float max = model.ahcy().hmu();

        int pairOffset = 3;

        // Centres the narrowed sweep in the full one: startAngle 10, sweep 40 and innerRatio 0.5
        // give 20, then 40 after the step below, symmetric about 30.
        float outerAngle = startAngle + sweep * (1f - outerRatio) / 2f;
        float innerAngle = startAngle + sweep * (1f - innerRatio) / 2f;
        PointF ptEnd = PointF.Empty;

        // Pass 0 writes the start edge into slots 0 and 3 (outer 4 and 7). Once pairOffset drops
        // to 1, pass 1 writes the end edge into slots 1 and 2 (outer 5 and 6).
        for (int i = 0; i < 2; i++)
        {
            if (innerAngle <= max)
            {
                float angle = 2f * (max - innerAngle);
                points[i] = ComputeArcPoint(model, length, angle, radius * innerRatio, 0);
                points[i + pairOffset] = ComputeArcPoint(model, length, angle, radius * innerRatio, 3);
            }
            else
            {
                float angle = 2f * (innerAngle - max);
                points[i] = ComputeArcPoint(model, length, angle, radius * innerRatio, 1);
                points[i + pairOffset] = ComputeArcPoint(model, length, angle, radius * innerRatio, 2);
            }

            if (outerAngle <= max)
            {
                float angle = 2f * (max - outerAngle);
                ptEnd = ComputeArcPoint(model, length, angle, radius * outerRatio, 0);
                points[i + 4].X = ptEnd.X;
                points[i + 4].Y = ptEnd.Y + offsetY;
                ptEnd = ComputeArcPoint(model, length, angle, radius * outerRatio, 3);
                points[i + pairOffset + 4].X = ptEnd.X;
                points[i + pairOffset + 4].Y = ptEnd.Y + offsetY;
            }
            else
            {
                float angle = 2f * (outerAngle - max);
                ptEnd = ComputeArcPoint(model, length, angle, radius * outerRatio, 1);
                points[i + 4].X = ptEnd.X;
                points[i + 4].Y = ptEnd.Y + offsetY;
                ptEnd = ComputeArcPoint(model, length, angle, radius * outerRatio, 2);
                points[i + pairOffset + 4].X = ptEnd.X;
                points[i + pairOffset + 4].Y = ptEnd.Y + offsetY;
            }

            pairOffset = 1;

            // Advancing by the narrowed sweep moves each angle to the far end of its centred
            // sub-arc for the second pass.
            innerAngle += sweep * innerRatio;
            outerAngle += sweep * outerRatio;
        }
        DrawBlockByCurves(context, model, block, points, offsetY);
    }

    #endregion      //End Implementation
}
