/*
 * Draws each series of the analyzer's data as a 3D-projected curve and places its value labels.
 * For every series, it walks the categories and finds each category's x from the plot-area left
 * plus category widths. It finds a height from the value's distance to baseValue, scaled by the
 * value-axis span, and projects a base and a top point array through CurveMath.ProjectPoints. The
 * collected pairs go to DrawCurveSegments, then the labels go to CurveMath.DrawLabels, and both
 * lists are cleared before the next series. Rotation decides series order, category direction and
 * which projected face anchors the labels.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
    /// <summary>
    /// The method returns before drawing anything when rotation is outside 0 to 359; baseValue is
    /// the value that maps to zero height.
    /// </summary>
    private static void DrawNode(RenderContext context, Analyzer analyzer, float depth, double baseValue)
    {
        SeriesCollection seriesCollection = analyzer.GetSeriesCollection();
        ValueRange valueAxis = analyzer.GetValueAxis();
        ValueRange categoryAxis = analyzer.GetCategoryAxis();
        float widthScale = analyzer.GetWidthPercent() / 100f;
        float gapRatio = analyzer.GetGapWidth() / 100f;
        ArrayList labels = new ArrayList();
        Grid2 grid = categoryAxis.GetGrid();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        bool betweenCategories = categoryAxis.IsEmpty() || analyzer.IsBetweenCategories();

        int categoryCount;
        if (betweenCategories)
        {
            categoryCount = ChartRenderer.CountCategories(grid, maximum, minimum, analyzer.IsVisibleOnly()) + 1;
        }
        else
        {
            categoryCount = ChartRenderer.CountCategories(grid, maximum, minimum, analyzer.IsVisibleOnly());
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        float categoryWidth = analyzer.GetPlotArea().GetWidth() / categoryCount;
        // Example: categoryWidth 100, width percent 80 and gap 50 give 100 * 0.8 / 1.5, about
        // 53.3.
        float barWidth = categoryWidth * widthScale / (1f + gapRatio);
        ArrayList segments = new ArrayList();
        IList points = seriesCollection.GetDataPoints();
        ArrayList categoryIndices = ArrayUtil.GetCategoryIndices(analyzer.GetSeriesCollection().GetCategoryKeys(), analyzer.IsVisibleOnly());
        int indexCount = categoryIndices.Count;

        int rotation = analyzer.GetRotation();
        if (rotation < 0 || rotation >= 360)
        {
            return;
        }

        // Rotations 180 to 359 walk categories from last to first; 0 to 89 and 270 to 359 count as
        // front view and use projected point 0 for labels, other angles use point 1.
        bool reverseCategories = rotation >= 180;
        bool frontView = rotation < 90 || rotation >= 270;
        int face = frontView ? 0 : 1;

        for (int seriesNumber = 0; seriesNumber < points.Count; seriesNumber++)
        {
            // In front view, series are taken last to first, and a reversed series axis flips that
            // again. Example: 3 points, seriesNumber 0 gives pointNumber 2, or 0 if the axis is
            // reversed.
            int pointNumber = frontView ? points.Count - 1 - seriesNumber : seriesNumber;
            if (analyzer.GetSeriesAxis().IsReversed())
            {
                pointNumber = points.Count - 1 - pointNumber;
            }

            DataPoint point = (DataPoint)points[pointNumber];
            int seriesIndex = point.GetIndex();
            ChartSheet values = point.GetValues();
            ChartElement lastElement = null;

            for (int n = 0; n < indexCount; n++)
            {
                int position = reverseCategories ? indexCount - 1 - n : n;
                int categoryIndex = int.Parse(categoryIndices[position].ToString());
                categoryIndex = ChartRenderer.MapCategoryIndex(grid, categoryIndex, analyzer.IsVisibleOnly());
                // Counts the categories from the axis minimum up to this one, so x advances by
                // that many category widths.
                int offsetCount = ChartRenderer.CountCategories(grid, categoryIndex, (int)categoryAxis.GetMinimum(), analyzer.IsVisibleOnly());
                float offsetWidth = categoryWidth * offsetCount;
                float x = analyzer.GetPlotArea().GetLeft() + offsetWidth;
                if (betweenCategories)
                {
                    x += categoryWidth / 2f;
                }

                // A reversed category axis reads values from the opposite end, apart from the
                // rotation-based reversal above.
                int elementIndex = categoryAxis.IsReversed() ? indexCount - 1 - position : position;
                ChartElement element = values.GetElement(elementIndex);
                bool hasValue = element != null && !element.IsEmpty();
                double value = 0d;
                if (hasValue)
                {
                    value = element.Left();
                    lastElement = element;
                }

                // Example: baseValue 0, value 50, axis 0 to 100, plot height 200 gives -100. Empty
                // categories use value 0, so they still get a segment.
                float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * analyzer.GetPlotArea().GetHeight();
                if (valueAxis.IsReversed())
                {
                    height = -height;
                }

                // segments gets a base array then a top array for each category, in traversal
                // order, which is the pairing DrawCurveSegments receives.
                PointF[] basePoints = CurveMath.ProjectPoints(context, analyzer, depth, 0f, x, barWidth, seriesIndex + 1, points.Count);
                segments.Add(basePoints);
                PointF[] topPoints = CurveMath.ProjectPoints(context, analyzer, depth, height, x, barWidth, seriesIndex + 1, points.Count);
                segments.Add(topPoints);

                // A category with no value gets no label.
                if (!hasValue)
                {
                }
                else if (point.IsAggregated())
                {
                    // An aggregated series gets one label only, added at element 0. It sits at the
                    // horizontal center of the plot, at the middle value: element 2 when there are
                    // 5 elements, or the mean of elements 2 and 1 when there are 4. Missing
                    // elements count as 0.
                    if (elementIndex == 0)
                    {
                        float center = analyzer.GetPlotArea().GetWidth() / 2f;
                        center = analyzer.GetPlotArea().GetLeft() + center;
                        double middle;
                        if (indexCount % 2 != 0)
                        {
                            ChartElement middlePoint = values.GetElement(indexCount / 2);
                            middle = middlePoint != null ? middlePoint.Left() : 0d;
                        }
                        else
                        {
                            ChartElement upper = values.GetElement(indexCount / 2);
                            ChartElement lower = values.GetElement(indexCount / 2 - 1);
                            middle = ((upper != null ? upper.Left() : 0d) + (lower != null ? lower.Left() : 0d)) / 2d;
                        }

                        float middleHeight = (float)(baseValue - middle) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * analyzer.GetPlotArea().GetHeight();
                        if (valueAxis.IsReversed())
                        {
                            middleHeight = -middleHeight;
                        }

                        PointF[] centerBase = CurveMath.ProjectPoints(context, analyzer, depth, 0f, center, barWidth, seriesIndex + 1, points.Count);
                        PointF[] centerTop = CurveMath.ProjectPoints(context, analyzer, depth, middleHeight, center, barWidth, seriesIndex + 1, points.Count);
                        PointF labelPoint = new PointF(
                            (centerBase[face].X + centerTop[face].X) / 2f,
                            (centerBase[face].Y + centerTop[face].Y) / 2f);
                        labels.Add(new object[] { seriesIndex, elementIndex, labelPoint });
                    }
                }
                else
                {
                    // The label sits halfway between the base and top projected points of the
                    // chosen face.
                    PointF labelPoint = new PointF(
                        (basePoints[face].X + topPoints[face].X) / 2f,
                        (basePoints[face].Y + topPoints[face].Y) / 2f);
                    labels.Add(new object[] { seriesIndex, elementIndex, labelPoint });
                }
            }

            // lastElement is the last category with a value in traversal order, or null if the
            // series had none.
            DrawCurveSegments(context, analyzer, lastElement, segments);
            segments.Clear();
            CurveMath.DrawLabels(context, analyzer, labels);
            labels.Clear();
        }
    }
}
