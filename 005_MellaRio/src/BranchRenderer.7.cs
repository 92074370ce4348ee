/*
 * Draws, for each series, the edges that join a category's baseline to the height of its value,
 * and queues a data label for each point. Series are visited in an order set by the chart rotation
 * and the series axis direction. For each series, the category loop turns values into heights with
 * ToBranchHeight. It collects base and top edges in segments, then passes them to
 * SplitCurveSegments with the last non-empty point. It then passes the collected labels to
 * ChartLayout2.PositionLabels. Both shared lists are cleared after each series, so no series sees
 * another's geometry.
 */
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
    internal static void DrawBranches(RenderContext2 context, ChartModel4 model, float depth, double baseValue, int categoryCount)
    {
        // With fewer than two categories nothing is drawn. This also keeps divisions at 1 or more
        // below.
        if (categoryCount < 2)
        {
            return;
        }
        SeriesCollection seriesCollection = model.GetSeriesCollection();
        ChartSeries2 valueAxis = model.GetValueAxis();
        ChartSeries2 categoryAxis = model.GetCategoryAxis();
        // When the category axis has no label position, all drawing is handed to RenderLevel
        // instead.
        if (categoryAxis.GetLabelPosition() == LabelPosition2.None)
        {
            RenderLevel(context, model, depth, baseValue);
            return;
        }
        // Gap width and gap depth are stored as percentages. For example, 150 becomes 1.5.
        float gapWidth = model.GetGapWidth() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        ArrayList labels = new ArrayList();
        // A deleted category axis forces the between-categories layout.
        bool between = categoryAxis.IsDeleted() ? true : model.IsBetweenCategories();
        int divisions;
        // Between-categories layout gives each category its own slot, with points at slot centres.
        // Otherwise points sit on slot edges, so 5 categories need 4 divisions.
        if (between)
        {
            divisions = categoryCount;
        }
        else
        {
            divisions = categoryCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        // For example, a plot 400 wide with 5 categories gives a slotWidth of 80 when between, or
        // 100 when not.
        float slotWidth = model.GetPlotArea().GetWidth() / divisions;
        // For example, with slotWidth 80, gapWidth 1.5 and gapDepth 1.5, seriesDepth is 80 * 1.5 /
        // 2.5 = 48.
        float seriesDepth = slotWidth * gapWidth / (1f + gapDepth);
        ArrayList segments = new ArrayList();
        IList seriesList = seriesCollection.ToList();
        int rotation = model.GetRotation();

        // Rotations of 0–89 and 180–269 take this branch. Rotations of 90–179 and 270–359 take the
        // next one. Any other rotation draws nothing.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int t = 0; t < seriesList.Count; t++)
            {
                // For rotation 0–89 series are walked from last to first. For 180–269 the next
                // flip cancels this, so they go from first to last.
                int seriesPosition = seriesList.Count - 1 - t;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }
                // A reversed series axis flips the visiting order once more.
                if (model.GetSeriesAxis().IsReversed())
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }
                ChartModel3 series = (ChartModel3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                DataPointCollection2 points = series.GetDataPoints();
                DataPoint3 lastPoint = null;
                for (int column = 0; column < categoryCount; column++)
                {
                    int slot = column;
                    // For rotation 180–269 categories are walked from right to left.
                    if (rotation >= 180 && rotation < 270)
                    {
                        slot = categoryCount - 1 - slot;
                    }
                    float x = slotWidth * slot;
                    x = model.GetPlotArea().GetLeft() + x;
                    if (between)
                    {
                        // For example, with left 20, slotWidth 80 and slot 2, x is 20 + 160 + 40 =
                        // 220.
                        x += slotWidth / 2f;
                    }
                    int pointIndex = slot;
                    // The screen slot stays as computed. Only the data point read for it is
                    // mirrored when the category axis is reversed.
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }
                    DataPoint3 point = points.GetAt(pointIndex);
                    double value = 0d;
                    // A missing or empty point is drawn at value 0. It leaves lastPoint unchanged.
                    if (point != null && !point.IsEmpty())
                    {
                        value = point.GetValue();
                        lastPoint = point;
                    }
                    float height = ToBranchHeight(model, valueAxis, baseValue, value);
                    // Each point adds a base edge at height 0 and a top edge at the value height,
                    // in that order. SplitCurveSegments reads the list as these pairs.
                    PointF[] basePoints = ChartLayout2.ComputeBranchPoints(context, model, depth, 0f, x, seriesDepth, seriesIndex + 1, seriesList.Count);
                    segments.Add(basePoints);
                    PointF[] topPoints = ChartLayout2.ComputeBranchPoints(context, model, depth, height, x, seriesDepth, seriesIndex + 1, seriesList.Count);
                    segments.Add(topPoints);
                    // Missing or empty points get no label, though their edges were still added
                    // above.
                    if (point == null || point.IsEmpty())
                    {
                    }
                    else if (series.IsLabelCentered())
                    {
                        // A centred label is queued once per series, when point 0 is reached and
                        // is not empty. It is placed at the middle of the plot, at the height of
                        // the middle value.
                        if (pointIndex == 0)
                        {
                            float centerX = model.GetPlotArea().GetWidth() / 2f;
                            centerX = model.GetPlotArea().GetLeft() + centerX;
                            double centerValue = GetMiddleValue(points, categoryCount);
                            float centerHeight = ToBranchHeight(model, valueAxis, baseValue, centerValue);
                            PointF[] centerBase = ChartLayout2.ComputeBranchPoints(context, model, depth, 0f, centerX, seriesDepth, seriesIndex + 1, seriesList.Count);
                            PointF[] centerTop = ChartLayout2.ComputeBranchPoints(context, model, depth, centerHeight, centerX, seriesDepth, seriesIndex + 1, seriesList.Count);
                            labels.Add(new object[] { seriesIndex, pointIndex, GetBranchMidpoint(centerBase, centerTop, rotation) });
                        }
                    }
                    else
                    {
                        labels.Add(new object[] { seriesIndex, pointIndex, GetBranchMidpoint(basePoints, topPoints, rotation) });
                    }
                }
                // lastPoint is the last non-empty point in walk order, so it depends on rotation
                // and axis reversal.
                SplitCurveSegments(context, model, lastPoint, segments);
                segments.Clear();
                ChartLayout2.PositionLabels(context, model, labels);
                labels.Clear();
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            for (int t = 0; t < seriesList.Count; t++)
            {
                // For rotation 90–179 series go from first to last. For 270–359 they go from last
                // to first, and a reversed series axis flips this again.
                int seriesPosition = t;
                if (rotation >= 270 && rotation < 360)
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }
                if (model.GetSeriesAxis().IsReversed())
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }
                ChartModel3 series = (ChartModel3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                DataPointCollection2 points = series.GetDataPoints();
                DataPoint3 lastPoint = null;
                for (int column = 0; column < categoryCount; column++)
                {
                    int slot = column;
                    // For rotation 270–359 categories are walked from right to left.
                    if (rotation >= 270 && rotation < 360)
                    {
                        slot = categoryCount - 1 - slot;
                    }
                    float x = slotWidth * slot;
                    x = model.GetPlotArea().GetLeft() + x;
                    if (between)
                    {
                        x += slotWidth / 2f;
                    }
                    int pointIndex = slot;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - slot;
                    }
                    DataPoint3 point = points.GetAt(pointIndex);
                    double value = 0d;
                    // As in the first branch, a missing or empty point is drawn at value 0 and
                    // leaves lastPoint unchanged.
                    if (point != null && !point.IsEmpty())
                    {
                        value = point.GetValue();
                        lastPoint = point;
                    }
                    float height = ToBranchHeight(model, valueAxis, baseValue, value);
                    PointF[] basePoints = ChartLayout2.ComputeBranchPoints(context, model, depth, 0f, x, seriesDepth, seriesIndex + 1, seriesList.Count);
                    segments.Add(basePoints);
                    PointF[] topPoints = ChartLayout2.ComputeBranchPoints(context, model, depth, height, x, seriesDepth, seriesIndex + 1, seriesList.Count);
                    segments.Add(topPoints);
                    if (point == null || point.IsEmpty())
                    {
                    }
                    else if (series.IsLabelCentered())
                    {
                        if (pointIndex == 0)
                        {
                            float centerX = model.GetPlotArea().GetWidth() / 2f;
                            centerX = model.GetPlotArea().GetLeft() + centerX;
                            double centerValue = GetMiddleValue(points, categoryCount);
                            float centerHeight = ToBranchHeight(model, valueAxis, baseValue, centerValue);
                            PointF[] centerBase = ChartLayout2.ComputeBranchPoints(context, model, depth, 0f, centerX, seriesDepth, seriesIndex + 1, seriesList.Count);
                            PointF[] centerTop = ChartLayout2.ComputeBranchPoints(context, model, depth, centerHeight, centerX, seriesDepth, seriesIndex + 1, seriesList.Count);
                            labels.Add(new object[] { seriesIndex, pointIndex, GetBranchMidpoint(centerBase, centerTop, rotation) });
                        }
                    }
                    else
                    {
                        labels.Add(new object[] { seriesIndex, pointIndex, GetBranchMidpoint(basePoints, topPoints, rotation) });
                    }
                }
                // Segments and labels are flushed per series, in the same way as in the first
                // branch.
                SplitCurveSegments(context, model, lastPoint, segments);
                segments.Clear();
                ChartLayout2.PositionLabels(context, model, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// Scales the gap between baseValue and value by the plot height over the axis range. For
    /// example, baseValue 0, value 25, axis 0–100 and height 200 give (0 − 25) / 100 * 200 = −50.
    /// </summary>
    private static float ToBranchHeight(ChartModel4 model, ChartSeries2 valueAxis, double baseValue, double value)
    {
        float height = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
        // A reversed value axis mirrors the height about the base.
        if (valueAxis.IsReversed())
        {
            height = -height;
        }
        return height;
    }

    /// <summary>
    /// For an odd count the middle point is used. For example, 5 categories use index 2, and 4
    /// categories average indices 1 and 2. A missing point counts as 0.
    /// </summary>
    private static double GetMiddleValue(DataPointCollection2 points, int categoryCount)
    {
        if (categoryCount % 2 != 0)
        {
            DataPoint3 middlePoint = points.GetAt(categoryCount / 2);
            return middlePoint != null ? middlePoint.GetValue() : 0d;
        }
        DataPoint3 upper = points.GetAt(categoryCount / 2);
        DataPoint3 lower = points.GetAt(categoryCount / 2 - 1);
        return ((upper != null ? upper.GetValue() : 0d) + (lower != null ? lower.GetValue() : 0d)) / 2d;
    }

    private static PointF GetBranchMidpoint(PointF[] basePoints, PointF[] topPoints, int rotation)
    {
        // Corner 0 is used for rotations below 90 or from 270 up, and corner 1 otherwise. For
        // example, base (10,100) and top (10,50) give a midpoint of (10,75).
        int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
        PointF midpoint = new PointF(0f, 0f);
        midpoint.X = (basePoints[corner].X + topPoints[corner].X) / 2f;
        midpoint.Y = (basePoints[corner].Y + topPoints[corner].Y) / 2f;
        return midpoint;
    }
}
