/*
 * Computes the geometry for a circular 3D chart's bars and labels. It scales a value against the
 * largest distance any series reaches from the value-axis origin, sums stacked values per category
 * into positive and negative totals, and finds their extremes. It also converts bar positions into
 * points along an arc, using ComputeArcVertex with a distance from the plot's vertical center and
 * a radius. DrawSeriesLabels collects eight such points and passes them to DrawCubeFaces.
 */
using System.Drawing;

internal partial struct LabelLayout3
{
    internal static double ComputeOverlap(DataPoint point)
    {
        // Both extremes start at zero and only grow, so a side with no values stays zero and makes
        // the method return 1.
        double maxAbove = 0;
        double maxBelow = 0;
        var range = point.GetChart().GetValueAxisRange();
        var origin = range.GetOrigin();
        var seriesList = point.GetChart().GetSeriesList();
        seriesList.GetMaxChildCount();
        for (int pointIndex = 0; pointIndex < point.GetCategories().Count; pointIndex++)
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                var other = seriesList.GetSeries(seriesIndex).Values2().FindPoint(pointIndex);
                // A series with no point for this category is skipped rather than counted as zero.
                if (other == null)
                {
                    continue;
                }
                var value = other.GetValue();
                if (value > origin && maxAbove < value - origin)
                {
                    maxAbove = value - origin;
                }
                if (value < origin && maxBelow < origin - value)
                {
                    maxBelow = origin - value;
                }
            }
        }
        // Example with origin 0, maxAbove 10 and a mapped value of 4: (10 - (4 - 0)) / 10 gives
        // 0.6, so a value closer to the origin gives a larger result.
        var mapped = range.MapValue(point.GetValue());
        if (point.GetValue() >= origin)
        {
            if (maxAbove == 0)
            {
                return 1;
            }
            return (maxAbove - (mapped - origin)) / maxAbove;
        }
        if (maxBelow == 0)
        {
            return 1;
        }
        return (maxBelow - (origin - mapped)) / maxBelow;
    }

    /// <summary>
    /// Zero values go into neither total, so values 3, -2, 0 and 5 give positiveSum 8 and
    /// negativeSum -2.
    /// </summary>
    internal static void SumSeriesValues(NodeList seriesList, int pointIndex, out double positiveSum, out double negativeSum)
    {
        positiveSum = 0;
        negativeSum = 0;
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            var series = seriesList.GetSeries(seriesIndex);
            var value = series.Values2().GetPoint(pointIndex).GetValue();
            if (value > 0)
            {
                positiveSum = positiveSum + value;
            }
            if (value < 0)
            {
                negativeSum = negativeSum + value;
            }
        }
    }

    /// <summary>
    /// Scans every category up to the series list's largest child count. maxValue starts at 0 and
    /// can only rise, and minValue starts at 0 and can only fall. Category sums (8, -2) and (5, -6)
    /// give 8 and -6.
    /// </summary>
    internal static void GetValueRange(NodeList seriesList, int pointIndex, out double maxValue, out double minValue)
    {
        maxValue = 0;
        minValue = 0;
        var pointCount = seriesList.GetMaxChildCount();
        for (int index = 0; index < pointCount; index++)
        {
            var positiveSum = 0.0;
            var negativeSum = 0.0;
            SumSeriesValues(seriesList, index, out positiveSum, out negativeSum);
            if (positiveSum > maxValue)
            {
                maxValue = positiveSum;
            }
            if (negativeSum < minValue)
            {
                minValue = negativeSum;
            }
        }
    }

    private static void DrawSeriesLabels(RenderContext context, DataPoint point, ChartModel2 chart, float start, float length, float size, float left, float offsetY, float frontRatio, float backRatio)
    {
        // Slots 0 and 3 are filled in the first pass and slots 1 and 2 in the second, because
        // stride changes from 3 to 1. Slots 4 to 7 hold the matching front points, shifted down by
        // offsetY.
        var corners = new PointF[8];
        var center = chart.GetPlotArea().GetCenterY();
        var stride = 3;
        var vertex = PointF.Empty;
        // Centers a segment of length times ratio inside the span. For example, start 0, length
        // 100 and ratio 0.5 begin it at 25, and the second pass moves it to 75.
        var frontPosition = start + length * (1f - frontRatio) / 2f;
        var backPosition = start + length * (1f - backRatio) / 2f;
        for (int index = 0; index < 2; index++)
        {
            // Points at or above the plot center use arc codes 0 and 3, and points below it use 1
            // and 2. The distance is always twice the gap to the center.
            if (backPosition <= center)
            {
                var distance = 2 * (center - backPosition);
                corners[index] = ComputeArcVertex(chart, left, distance, size * backRatio, 0);
                corners[index + stride] = ComputeArcVertex(chart, left, distance, size * backRatio, 3);
            }
            else
            {
                var distance = 2 * (backPosition - center);
                corners[index] = ComputeArcVertex(chart, left, distance, size * backRatio, 1);
                corners[index + stride] = ComputeArcVertex(chart, left, distance, size * backRatio, 2);
            }
            if (frontPosition <= center)
            {
                var distance = 2 * (center - frontPosition);
                vertex = ComputeArcVertex(chart, left, distance, size * frontRatio, 0);
                corners[index + 4].X = vertex.X;
                corners[index + 4].Y = vertex.Y + offsetY;
                vertex = ComputeArcVertex(chart, left, distance, size * frontRatio, 3);
                corners[index + stride + 4].X = vertex.X;
                corners[index + stride + 4].Y = vertex.Y + offsetY;
            }
            else
            {
                var distance = 2 * (frontPosition - center);
                vertex = ComputeArcVertex(chart, left, distance, size * frontRatio, 1);
                corners[index + 4].X = vertex.X;
                corners[index + 4].Y = vertex.Y + offsetY;
                vertex = ComputeArcVertex(chart, left, distance, size * frontRatio, 2);
                corners[index + stride + 4].X = vertex.X;
                corners[index + stride + 4].Y = vertex.Y + offsetY;
            }
            stride = 1;
            backPosition += length * backRatio;
            frontPosition += length * frontRatio;
        }
        DrawCubeFaces(context, chart, point, corners, offsetY);
    }

    private static PointF ComputePoint(ChartModel2 chart, float left, float span, float top, float width, float depth, int index, int count)
    {
        // Rotation divided by 45 selects one of nine cases. Any other result leaves both shifts at
        // zero.
        var octant = chart.GetRotation() / 45;
        var positionShift = 0.0f;
        var depthShift = 0.0f;
        switch (octant)
        {
            case 0:
                positionShift = width / 2;
                break;
            case 1:
                positionShift = width;
                depthShift = depth / 2;
                break;
            case 2:
                positionShift = width;
                depthShift = depth / 2;
                break;
            case 3:
                positionShift = width / 2;
                depthShift = depth;
                break;
            case 4:
                positionShift = width / 2;
                depthShift = depth;
                break;
            case 5:
                positionShift = 0;
                depthShift = depth / 2;
                break;
            case 6:
                positionShift = 0;
                depthShift = depth / 2;
                break;
            case 7:
                positionShift = width / 2;
                break;
            case 8:
                positionShift = width / 2;
                break;
        }

        var center = chart.GetPlotArea().GetCenterY();
        top += positionShift;
        // Only half the span is added to left, which places the arc point at the middle of the
        // span.
        span /= 2f;
        var axisRange = chart.GetCategoryAxisRange();
        var gap = depth * chart.GetGapWidth() / 100f;
        var step = chart.GetPlotArea().GetWidth() / count;
        var middle = count / 2f;
        if (axisRange.IsReversed())
        {
            // Mirrors 1-based indices, so with count 4, index 1 becomes 4. A reversed axis always
            // takes the second branch below.
            index = count + 1 - index;
        }

        float radius;
        float distance;
        PointF result;
        if (index <= middle && !axisRange.IsReversed())
        {
            // Example with count 4, index 1, step 50, gap 20, depth 10 and no depth shift: ((2 -
            // 1) * 50 + 10 + 10) * 2 gives a radius of 140.
            radius = ((middle - index) * step + gap / 2f + depth - depthShift) * 2f;
            if (top <= center)
            {
                distance = 2f * (center - top);
                result = ComputeArcVertex(chart, left + span, distance, radius, 0);
            }
            else
            {
                distance = 2f * (top - center);
                result = ComputeArcVertex(chart, left + span, distance, radius, 1);
            }
        }
        else
        {
            // Indices past the middle measure outward from the middle with the gap and depth
            // subtracted, the mirror of the first branch.
            radius = ((index - middle) * step - gap / 2f - depth + depthShift) * 2f;
            if (top <= center)
            {
                distance = 2f * (center - top);
                result = ComputeArcVertex(chart, left + span, distance, radius, 3);
            }
            else
            {
                distance = 2f * (top - center);
                result = ComputeArcVertex(chart, left + span, distance, radius, 2);
            }
        }

        return result;
    }
}
