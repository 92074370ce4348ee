/*
 * Builds 3D chart geometry: the endpoint for a slice from its index, a fraction for a point
 * measured against the largest spread of values from the axis origin, per-category signed sums and
 * their extremes, and an eight-corner outline that is passed to DrawShadedCube. The drawing
 * methods turn a vertical position into a span that is twice its distance from chart.ᜬ().ᜇ(). They
 * then call GetCornerPoint with selector 0 or 3 when the position is at or above that value, and 1
 * or 2 when it is below. ComputeCumulativeSums calls AccumulateSignedSums once per category.
 */
using System.Drawing;

internal partial class LabelLayout
{
    private static PointF ComputeArcEndpoint(ChartData chart, float left, float width,
        float top, float height, float depth, int index, int count)
    {
        // Integer division puts the value in 45-unit buckets. For example, 100 gives 2, so shiftY
        // becomes height and shiftX becomes depth/2. A bucket outside 0 to 8 leaves both shifts at
        // zero.
        int quadrant = chart.__n8e460346e8391531988bbcb9() / 45;
        float shiftY = 0f;
        float shiftX = 0f;
        switch (quadrant)
        {
            case 0:
            case 8:
                shiftY = height / 2f;
                break;
            case 1:
            case 2:
                shiftY = height;
                shiftX = depth / 2f;
                break;
            case 3:
            case 4:
                shiftY = height / 2f;
                shiftX = depth;
                break;
            case 5:
            case 6:
                shiftY = 0f;
                shiftX = depth / 2f;
                break;
            case 7:
                shiftY = height / 2f;
                break;
        }

        float center = chart.ᜬ().ᜇ();
        top = top + shiftY;
        // Halving width makes left + width the horizontal middle, which every branch below passes
        // to GetCornerPoint.
        width = width / 2f;
        AxisRange axis = chart.ᜑ();
        float gap = depth * chart.__nb90eea43b1018d208bd0d121() / 100f;
        float step = chart.ᜬ().ᜄ() / count;
        // half is a float, so an odd count splits cleanly. With count 5, half is 2.5: index 2 goes
        // to the first branch and index 3 to the second.
        float half = count / 2f;
        if (axis.ᜎ())
        {
            // Mirrors the index, so with count 5, index 1 becomes 5. Because the next test also
            // requires !axis.ᜎ(), every index then takes the second branch.
            index = count + 1 - index;
        }

        float offset;
        float span;
        if (index <= half && !axis.ᜎ())
        {
            // Example: half 2.5, index 1, step 10, gap 0, depth 4 and shiftX 0 give (15 + 0 + 4) *
            // 2 = 38.
            offset = ((half - index) * step + gap / 2f + depth - shiftX) * 2f;
            if (top <= center)
            {
                span = 2f * (center - top);
                return GetCornerPoint(chart, left + width, span, offset, 0);
            }
            span = 2f * (top - center);
            return GetCornerPoint(chart, left + width, span, offset, 1);
        }

        // Example: index 4 with the same values gives (1.5 * 10 - 0 - 4 + 0) * 2 = 22.
        offset = ((index - half) * step - gap / 2f - depth + shiftX) * 2f;
        if (top <= center)
        {
            span = 2f * (center - top);
            return GetCornerPoint(chart, left + width, span, offset, 3);
        }
        span = 2f * (top - center);
        return GetCornerPoint(chart, left + width, span, offset, 2);
    }

    /// <summary>
    /// First finds the largest distance of any value above and below origin, across all series and
    /// rows. It returns (extreme - distance of the scaled value) / extreme for the point's side.
    /// Example: origin 0, above 10, scaled 4 gives 0.6. If no value lies on that side, it returns
    /// 1.
    /// </summary>
    internal static double ComputeCoverage(DataPoint2 point)
    {
        double above = 0d;
        double below = 0d;
        AxisRange axis = point.ᜈ().ᜐ();
        double origin = axis.ᜂ();
        AxisScaler seriesList = point.ᜈ().dto();
        seriesList.ᜏ();
        for (int row = 0; row < point.vrx().Count; row++)
        {
            for (int column = 0; column < seriesList.Count; column++)
            {
                DataPoint2 other = seriesList.ᜁ(column).ᜐ().ᜁ(row);
                // Series with fewer rows return null here, and those cells are skipped.
                if (other == null)
                {
                    continue;
                }
                double value = other.__ne22aa5195d3e052c35b9387e();
                if (value > origin && above < value - origin)
                {
                    above = value - origin;
                }
                if (value < origin && below < origin - value)
                {
                    below = origin - value;
                }
            }
        }

        double scaled = axis.ᜁ(point.__ne22aa5195d3e052c35b9387e());
        if (point.__ne22aa5195d3e052c35b9387e() >= origin)
        {
            if (above == 0d)
            {
                return 1d;
            }
            return (above - (scaled - origin)) / above;
        }
        if (below == 0d)
        {
            return 1d;
        }
        return (below - (origin - scaled)) / below;
    }

    /// <summary>
    /// Zero values are added to neither sum. Example: values 3, -2, 0, 5 give positive 8 and
    /// negative -2.
    /// </summary>
    internal static void AccumulateSignedSums(AxisScaler scaler, int category, out double positive, out double negative)
    {
        positive = 0d;
        negative = 0d;
        for (int seriesIndex = 0; seriesIndex < scaler.Count; seriesIndex++)
        {
            DataSeries series = scaler.ᜁ(seriesIndex);
            double value = series.ᜐ().ᜀ(category).ᜍ();
            if (value > 0d)
            {
                positive = positive + value;
            }
            if (value < 0d)
            {
                negative = negative + value;
            }
        }
    }

    internal static void ComputeCumulativeSums(AxisScaler scaler, int category, out double maximum, out double minimum)
    {
        double positiveSum = default(double), negativeSum = default(double);
        // Both start at zero, so maximum is never negative and minimum is never positive.
        maximum = 0d;
        minimum = 0d;
        int count = scaler.ᜏ();
        for (int i = 0; i < count; i = i + 1)
        {
            // Each pass sums one category index i in turn. Example: categories with sums (5, -2)
            // and (3, -7) give maximum 5 and minimum -7.
            AccumulateSignedSums(scaler, i, out positiveSum, out negativeSum);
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

    private static void DrawCalloutOutline(RenderContext5 context, DataPoint2 point, ChartData chart,
        float top, float height, float width, float centerX, float offsetY, float shiftedScale, float baseScale)
    {
        // Indices 0 to 3 form the base ring and 4 to 7 the ring shifted by offsetY. In each ring,
        // 0 and 3 are the upper edge and 1 and 2 the lower edge.
        PointF[] corners = new PointF[8];
        float center = chart.ᜬ().ᜇ();
        int opposite = 3;
        PointF corner = PointF.Empty;
        // Centres a band of height * scale inside height. Example: height 100 and scale 0.6 give
        // top + 20.
        float shiftedTop = top + height * (1f - shiftedScale) / 2f;
        float baseTop = top + height * (1f - baseScale) / 2f;
        for (int edge = 0; edge < 2; edge++)
        {
            float span;
            if (baseTop <= center)
            {
                span = 2f * (center - baseTop);
                corners[edge] = GetCornerPoint(chart, centerX, span, width * baseScale, 0);
                corners[edge + opposite] = GetCornerPoint(chart, centerX, span, width * baseScale, 3);
            }
            else
            {
                span = 2f * (baseTop - center);
                corners[edge] = GetCornerPoint(chart, centerX, span, width * baseScale, 1);
                corners[edge + opposite] = GetCornerPoint(chart, centerX, span, width * baseScale, 2);
            }

            if (shiftedTop <= center)
            {
                span = 2f * (center - shiftedTop);
                corner = GetCornerPoint(chart, centerX, span, width * shiftedScale, 0);
                corners[edge + 4].X = corner.X;
                corners[edge + 4].Y = corner.Y + offsetY;
                corner = GetCornerPoint(chart, centerX, span, width * shiftedScale, 3);
                corners[edge + opposite + 4].X = corner.X;
                corners[edge + opposite + 4].Y = corner.Y + offsetY;
            }
            else
            {
                span = 2f * (shiftedTop - center);
                corner = GetCornerPoint(chart, centerX, span, width * shiftedScale, 1);
                corners[edge + 4].X = corner.X;
                corners[edge + 4].Y = corner.Y + offsetY;
                corner = GetCornerPoint(chart, centerX, span, width * shiftedScale, 2);
                corners[edge + opposite + 4].X = corner.X;
                corners[edge + opposite + 4].Y = corner.Y + offsetY;
            }

            // The second pass writes indices 1, 2, 5 and 6, so each ring goes round in order.
            opposite = 1;
            // Moves to the band's lower edge. In the example above, that is top + 20 + 60 = top +
            // 80.
            baseTop = baseTop + height * baseScale;
            shiftedTop = shiftedTop + height * shiftedScale;
        }
        DrawShadedCube(context, chart, point, corners, offsetY);
    }
}
