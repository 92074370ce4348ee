/*
 * Geometry and value helpers for 3D chart drawing, which turn data values and layout spans into
 * ratios and corner points. ComputeArcPoint and FillPolygon both map a position to its distance
 * from the layout centre. They pass that distance, with a size and a corner selector 0–3, to
 * GetCornerPoint, and FillPolygon hands the eight resulting points to DrawSlice3D. SplitSignedSums
 * totals one point index across all series, and ComputeExtents folds those totals over every
 * point. ComputeFraction measures one value against the largest distance from the axis baseline.
 */
using Spire.Presentation;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    private static System.Drawing.PointF ComputeArcPoint(ChartModel2 model, float left, float span, float position,
float depth, float height, int index, int count)
    {
        // Integer division buckets the model value in steps of 45, so 0–44 gives 0 and 90–134
        // gives 2; a bucket not listed below leaves offset and inset at 0.
        int quadrant = model.__n785f3ec7eb32f30b90cd0fcf() / 45;
        float offset = 0f, inset = 0f;

        switch (quadrant)
        {
            case 0:
            case 7:
            case 8:
                offset = depth / 2f;
                break;
            case 1:
            case 2:
                offset = depth;
                inset = height / 2f;
                break;
            case 3:
            case 4:
                offset = depth / 2f;
                inset = height;
                break;
            case 5:
            case 6:
                offset = 0f;
                inset = height / 2f;
                break;
        }

        float center = model.cxr().axsp();
        // The position is shifted by the bucket's depth offset and the span is halved, so left +
        // span below is the middle of the original span.
        position += offset;
        span /= 2f;
        ValueAxis axis = model.cxp();

        // The gap is a percentage of height: height 4 with a value of 50 gives 2.
        float gap = height * model.__nc2356069e9d1e79ca9243781() / 100f;
        float step = model.cxr().axsr() / (float)count;
        float middle = (float)count / 2f;

        // With the axis flag set, indices are mirrored: with count 4, index 1 becomes 4 and index
        // 4 becomes 1.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            index = count + 1 - index;
        }

        float size;
        // When the flag is set, this branch is taken for every index, not only those past the
        // middle. Example without the flag: count 4, step 10, gap 0, height 2 and inset 0 give,
        // for index 3, ((3-2)*10-0-2+0)*2 = 16.
        if (index > middle || axis.__n2c624232cdd221771294dfbb())
        {
            size = (((float)index - middle) * step - gap / 2f - height + inset) * 2f;
            // The distance passed on is twice the gap between position and centre, and the side of
            // the centre selects corner 3 or 2.
            if (position <= center)
            {
                return GetCornerPoint(model, left + span, 2f * (center - position), size, 3);
            }
            return GetCornerPoint(model, left + span, 2f * (position - center), size, 2);
        }

        // With the same numbers, index 1 gives ((2-1)*10+0+2-0)*2 = 24; this branch uses selectors
        // 0 and 1.
        size = ((middle - (float)index) * step + gap / 2f + height - inset) * 2f;
        if (position <= center)
        {
            return GetCornerPoint(model, left + span, 2f * (center - position), size, 0);
        }
        return GetCornerPoint(model, left + span, 2f * (position - center), size, 1);
    }

    /// <summary>
    /// Scans every series at each point index, skipping null points, and records the largest
    /// distance above and below the axis baseline; values equal to the baseline count toward
    /// neither.
    /// </summary>
    internal static double ComputeFraction(DataPoint2 point)
    {
        double positive = 0.0;
        double negative = 0.0;
        ValueAxis axis = point.ajuc().cxn();
        double baseline = axis.__nd4735e3a265e16eee03f5971();
        ChartBuilder series = point.ajuc().cxl();
        series.atji();
        for (int pointIndex = 0; pointIndex < point.ajua().Count; pointIndex++)
        {
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                DataPoint2 other = series.atjd(seriesIndex).axuv().ahyk(pointIndex);
                if (other == null)
                {
                    continue;
                }
                double value = other.__n3fdba35f04dc8c462986c992();
                if (value > baseline)
                {
                    if (positive < value - baseline)
                    {
                        positive = value - baseline;
                    }
                }
                else if (value < baseline)
                {
                    if (negative < baseline - value)
                    {
                        negative = baseline - value;
                    }
                }
            }
        }

        // The side of the baseline is chosen from the raw value, but the distance uses the
        // axis-converted value.
        double scaled = axis.__ne7f6c011776e8db7cd330b54(point.__n3fdba35f04dc8c462986c992());
        if (point.__n3fdba35f04dc8c462986c992() >= baseline)
        {
            // Returns 1.0 when no value lies above the baseline, so there is no division by zero.
            if (positive == 0.0)
            {
                return 1.0;
            }
            // This equals 1 minus the distance over the largest distance: baseline 0, largest 50
            // and scaled 20 give (50-20)/50 = 0.6.
            return (positive - (scaled - baseline)) / positive;
        }
        if (negative == 0.0)
        {
            return 1.0;
        }
        return (negative - (baseline - scaled)) / negative;
    }

    /// <summary>
    /// Totals one point index across all series, keeping positive and negative values apart and
    /// ignoring zeros: values 3, -2, 0 and 5 give 8 and -2.
    /// </summary>
    internal static void SplitSignedSums(ChartBuilder series, int pointIndex, out double positiveSum,
out double negativeSum)
    {
        positiveSum = 0.0;
        negativeSum = 0.0;
        for (int index = 0; index < series.Count; index++)
        {
            ChartSeries2 item = series.atjd(index);
            double value = item.axuv().__n5feceb66ffc86f38d952786c(pointIndex).__n3fdba35f04dc8c462986c992();
            if (value > 0.0)
            {
                positiveSum += value;
            }
            else if (value < 0.0)
            {
                negativeSum += value;
            }
        }
    }

    /// <summary>
    /// Both results start at 0, so maximum is never below 0 and minimum never above 0, and with no
    /// points both stay 0. For example, per-point sums (8, -2) and (4, -6) give 8 and -6.
    /// </summary>
    internal static void ComputeExtents(ChartBuilder series, int seriesIndex, out double maximum,
out double minimum)
    {
        maximum = 0.0;
        minimum = 0.0;
        int pointCount = series.atji();
        for (int index = 0; index < pointCount; index++)
        {
            double positiveSum;
            double negativeSum;
            SplitSignedSums(series, index, out positiveSum, out negativeSum);
            if (positiveSum > maximum)
            {
                maximum = positiveSum;
            }
            if (negativeSum < minimum)
            {
                minimum = negativeSum;
            }
        }
    }

    private static void FillPolygon(RenderContext3 context, DataPoint2 point, ChartModel2 model, float start,
float span, float size, float left, float offsetY, float topRatio, float bottomRatio)
    {
        // Slots 0–3 hold the bottom outline and slots 4–7 the top outline raised by offsetY. The
        // first pass fills 0, 3, 4 and 7, and the second, with mirror set to 1, fills 1, 2, 5 and
        // 6.
        PointF[] array = new PointF[8];
        float center = model.cxr().axsp();
        int mirror = 3;
        PointF corner = System.Drawing.PointF.Empty;
        // Each edge is centred in the span at its ratio's width: start 0, span 100 and ratio 0.6
        // give 20, then 80 after the step at the end of the loop.
        float top = start + span * (1f - topRatio) / 2f;
        float bottom = start + span * (1f - bottomRatio) / 2f;
        for (int index = 0; index < 2; index++)
        {
            float distance;
            // A value at or below the centre uses selectors 0 and 3, and one above it uses 1 and
            // 2; the distance is twice the offset from the centre.
            if (bottom <= center)
            {
                distance = 2f * (center - bottom);
                array[index] = GetCornerPoint(model, left, distance, size * bottomRatio, 0);
                array[index + mirror] = GetCornerPoint(model, left, distance, size * bottomRatio, 3);
            }
            else
            {
                distance = 2f * (bottom - center);
                array[index] = GetCornerPoint(model, left, distance, size * bottomRatio, 1);
                array[index + mirror] = GetCornerPoint(model, left, distance, size * bottomRatio, 2);
            }

            if (top <= center)
            {
                distance = 2f * (center - top);
                corner = GetCornerPoint(model, left, distance, size * topRatio, 0);
                array[index + 4].X = corner.X;
                array[index + 4].Y = corner.Y + offsetY;
                corner = GetCornerPoint(model, left, distance, size * topRatio, 3);
                array[index + mirror + 4].X = corner.X;
                array[index + mirror + 4].Y = corner.Y + offsetY;
            }
            else
            {
                distance = 2f * (top - center);
                corner = GetCornerPoint(model, left, distance, size * topRatio, 1);
                array[index + 4].X = corner.X;
                array[index + 4].Y = corner.Y + offsetY;
                corner = GetCornerPoint(model, left, distance, size * topRatio, 2);
                array[index + mirror + 4].X = corner.X;
                array[index + mirror + 4].Y = corner.Y + offsetY;
            }

            mirror = 1;
            bottom += span * bottomRatio;
            top += span * topRatio;
        }
        DrawSlice3D(context, model, point, array, offsetY);
    }
}
