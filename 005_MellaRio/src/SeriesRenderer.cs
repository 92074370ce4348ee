/*
 * Lays out one series as a line in pixel space and draws it. Each point's category value is spread
 * across bounds.Width, and its value relative to origin is placed above or below the baseline
 * across bounds.Height. The resulting positions, with nulls for skipped points, go to ChartLayout2
 * for line and marker drawing. Along the way each point's X and Y error extents are converted to
 * pixel lengths and stored on the series' ErrorBar objects for ChartHelpers.DrawErrorBars. The
 * method returns one entry per point whose data label is visible.
 */
using System;
using System.Collections;
using System.Drawing;

internal struct SeriesRenderer
{
    internal static ArrayList DrawSeriesAndCollectLabels(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle bounds, float baseline, double origin, int pointCount)
    {
        ChartModel chart = series.GetChart();
        Axis valueAxis;
        Axis categoryAxis;
        if (series.GetAxisGroup() == AccessLevel.Value0)
        {
            categoryAxis = chart.GetPrimaryCategoryAxis();
            valueAxis = chart.GetPrimaryValueAxis();
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
        }
        // On logarithmic axes the limits and origin are moved into log10 space, so the mapping
        // below compares them with point values in that space.
        double valueMin = (valueAxis.IsLogScale() ? ChartHelpers.Log10Value(valueAxis.GetMinValue()) : valueAxis.GetMinValue());
        double valueMax = (valueAxis.IsLogScale() ? ChartHelpers.Log10Value(valueAxis.GetMaxValue()) : valueAxis.GetMaxValue());
        origin = (valueAxis.IsLogScale() ? ChartHelpers.Log10Value(origin) : origin);
        double categoryMin = (categoryAxis.IsLogScale() ? ChartHelpers.Log10Value(categoryAxis.GetMinValue()) : categoryAxis.GetMinValue());
        double categoryMax = (categoryAxis.IsLogScale() ? ChartHelpers.Log10Value(categoryAxis.GetMaxValue()) : categoryAxis.GetMaxValue());
        series.EnsureFormat();
        series.GetMarkerType();
        series.GetMarkerSize();
        series.GetMarkerFill();
        series.GetMarkerBorder();
        ArrayList result = new ArrayList();
        // Pixels per category unit: a bounds width of 400 over categories 1 to 5 gives 100.
        double unitWidth = (double)bounds.Width / (categoryMax - categoryMin);
        int count = pointCount;
        // On a category axis the loop runs to the axis maximum instead of pointCount.
        // Between-categories placement adds one slot, so the example gives 80, and the half-slot
        // shift below centers each point in its slot.
        if (categoryAxis.IsCategoryAxis)
        {
            count = (int)categoryAxis.GetMaxValue();
            if (categoryAxis.IsBetweenCategories())
            {
                unitWidth = (double)bounds.Width / (categoryMax - categoryMin + 1.0);
            }
        }
        ArrayList lines = new ArrayList();
        Pen pen = null;
        ArrayList points = new ArrayList();
        PointCollection seriesPoints = series.GetPoints();
        for (int i = 0; i < count; i++)
        {
            DataPoint2 point = seriesPoints.GetPoint(i);
            // Skipped points add null so that the points list stays aligned with the point
            // indices.
            if (point == null || point.IsEmpty() || point.IsHidden() || point.IsExcluded())
            {
                points.Add(null);
                continue;
            }
            // Each drawn point replaces the pen with one built from its own line format and
            // disposes the old pen. The series line is therefore drawn with the last visible
            // point's pen, or with the series format when no point was visible.
            if (pen != null)
            {
                pen.Dispose();
            }
            pen = LineRenderer.CreatePen(point.GetLineFormat());
            double x = (float)unitWidth * (point.GetX() - categoryMin);
            if (categoryAxis.IsBetweenCategories())
            {
                x += (float)unitWidth / 2f;
            }
            // A reversed category axis measures x from the right edge.
            x = ((!categoryAxis.IsReversed()) ? ((double)bounds.X + x) : ((double)bounds.X + (double)bounds.Width - x));
            double y = baseline;
            // Value offset in pixels: with range 0 to 100, height 200 and origin 0, Y 25 gives 50.
            // Screen Y grows downward, so a normal axis subtracts the offset from the baseline.
            double offset = (point.GetY() - origin) / (valueMax - valueMin) * (double)bounds.Height;
            ErrorBar errorBarX = series.GetErrorBarX();
            PointF position = new PointF((float)x, baseline);
            if (!valueAxis.IsReversed())
            {
                position.Y -= (float)offset;
            }
            else
            {
                position.Y += (float)offset;
            }
            double plusValue = 0.0;
            double minusValue = 0.0;
            float plusLength = 0f;
            float minusLength = 0f;
            if (errorBarX != null)
            {
                // NodeKind3.Value0 reads per-point plus and minus values, using 0 when a list is
                // shorter than the point index. Value1 uses one fixed amount for both sides, and
                // Value2 takes that amount as a percentage of |X|. Any other type leaves both
                // sides at 0.
                switch (errorBarX.GetValueType())
                {
                    case NodeKind3.Value0:
                        plusValue = ((errorBarX.GetPlusValues().Count > i) ? errorBarX.ToDouble(errorBarX.GetPlusValues()[i]) : 0.0);
                        minusValue = ((errorBarX.GetMinusValues().Count > i) ? errorBarX.ToDouble(errorBarX.GetMinusValues()[i]) : 0.0);
                        break;
                    case NodeKind3.Value1:
                        plusValue = errorBarX.GetAmount();
                        minusValue = plusValue;
                        break;
                    case NodeKind3.Value2:
                        plusValue = errorBarX.GetAmount() * Math.Abs(point.GetX()) / 100.0;
                        minusValue = plusValue;
                        break;
                }
                // X extents are converted with the same pixels-per-unit as the positions.
                plusLength = (float)(plusValue * unitWidth);
                minusLength = (float)(minusValue * unitWidth);
                errorBarX.AddPoint(position, plusLength, minusLength);
            }
            ErrorBar errorBarY = series.GetErrorBarY();
            plusValue = 0.0;
            minusValue = 0.0;
            plusLength = 0f;
            minusLength = 0f;
            if (errorBarY != null)
            {
                switch (errorBarY.GetValueType())
                {
                    case NodeKind3.Value0:
                        plusValue = ((errorBarY.GetPlusValues().Count > i) ? errorBarY.ToDouble(errorBarY.GetPlusValues()[i]) : 0.0);
                        minusValue = ((errorBarY.GetMinusValues().Count > i) ? errorBarY.ToDouble(errorBarY.GetMinusValues()[i]) : 0.0);
                        break;
                    case NodeKind3.Value1:
                        plusValue = errorBarY.GetAmount();
                        minusValue = plusValue;
                        break;
                    case NodeKind3.Value2:
                        plusValue = errorBarY.GetAmount() * Math.Abs(point.GetY()) / 100.0;
                        minusValue = plusValue;
                        break;
                }
                // Y extents scale by height over the value range. For example, 10 percent of Y 50
                // is 5, which over range 100 and height 200 is 10 pixels.
                plusLength = (float)plusValue / (float)(valueMax - valueMin) * (float)bounds.Height;
                minusLength = (float)minusValue / (float)(valueMax - valueMin) * (float)bounds.Height;
                errorBarY.AddPoint(position, plusLength, minusLength);
            }
            // Repeats the position.Y computation in double precision for the point that is drawn.
            if (!valueAxis.IsReversed())
            {
                y -= offset;
            }
            else
            {
                y += offset;
            }
            PointF pointF = new PointF((float)x, (float)y);
            points.Add(pointF);
            if (point.GetDataLabel().IsVisible())
            {
                // Each label entry holds the series index, point index, pixel position and
                // category axis, in that order.
                object[] value = new object[4] { series.GetIndex(), i, pointF, categoryAxis };
                result.Add(value);
            }
        }
        if (pen == null)
        {
            pen = LineRenderer.CreatePen(series.GetLineFormat());
        }
        ChartLayout2.DrawSeriesLine(canvas, series, points, pen, bounds);
        ChartLayout2.DrawSeriesMarkers(canvas, series, points, bounds);
        if (pen != null)
        {
            pen.Dispose();
        }
        lines.Add(points);
        return result;
    }
}
