/*
 * Lays out the bars of a 3D bar chart whose category axis holds dates. Each category date maps to
 * a slot, counted in the axis base unit from the axis minimum, and each nonblank point gets a bar
 * height scaled from the value axis. The rotation picks the visiting order: series outer and
 * categories inner in one pair of quadrants, categories outer in the other. For every point,
 * DrawCorners draws the bar, ComputeArcPoint finds an anchor, and ApplyPlacements receives that
 * single anchor through a shared list that is cleared each time.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    private static void LayoutNodes(RenderContext3 context, ChartModel2 model, float depthOffset, double baseValue)
    {
        ChartBuilder seriesCollection = model.GetSeriesCollection();
        ValueAxis valueAxis = model.GetValueAxis();
        ValueAxis categoryAxis = model.GetCategoryAxis();
        ValueAxis seriesAxis = model.GetSeriesAxis();
        // Percent settings become fractions, so a gap width of 150 gives 1.5.
        float depthPercent = model.GetDepthPercent() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        float gapWidth = model.GetGapWidth() / 100f;
        // Reused for every point, so it holds one entry at a time.
        ArrayList placements = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        PairedIndex baseUnit = categoryAxis.GetBaseUnit();
        // Slots cover every base unit from the axis minimum to the maximum inclusive, so dates
        // with no data still take room.
        int slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, maximum, minimum, model.GetUse1904()) + 1;
        float slotWidth = model.GetPlotArea().GetWidth() / slotCount;
        // barWidth plus gapSize always equals slotWidth: with slotWidth 60 and gapWidth 1.5, the
        // bar is 24 wide and the gap is 36.
        float barWidth = slotWidth / (1f + gapWidth);
        float gapSize = barWidth * gapWidth;
        float barDepth = slotWidth * depthPercent / (1f + gapDepth);
        IList seriesList = seriesCollection.GetSeriesList();
        ArrayList categories = ChartLayoutHelper.BuildNestedList((IList)model.GetSeriesCollection().GetCategories(), model.GetUse1904());
        int categoryCount = categories.Count;
        var rotation = model.GetRotation();

        // Rotations outside 0 to 360 match neither branch, and nothing is laid out.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // Series are walked from last to first here. A rotation of 180 or more and a
                // reversed series axis each flip that direction, so both together cancel.
                int seriesIndex = seriesList.Count - 1 - seriesStep;
                if (rotation >= 180)
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                if (seriesAxis.IsReversed())
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int order = series.GetIndex();
                PointCollection points = series.GetDataPoints();
                for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
                {
                    int categoryIndex = categoryStep;
                    // Categories are walked backwards when the rotation is 180 or more.
                    if (rotation >= 180)
                        categoryIndex = categoryCount - 1 - categoryIndex;
                    // Category values are read as integer date serials, and text that is not an
                    // integer makes int.Parse throw.
                    int category = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                    category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, model.GetUse1904());
                    // Truncating to the base unit first puts every date within one unit in the
                    // same slot, and the difference from the axis minimum is the slot number.
                    int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, (int)categoryAxis.GetMinimum(), model.GetUse1904());
                    if (categoryAxis.IsReversed())
                        offset = slotCount - 1 - offset;
                    float slotOffset = (float)(slotWidth * offset);
                    // Half the gap on the left centres the bar in its slot: slot 3 with slotWidth
                    // 60 and gapSize 36 starts at left + 198.
                    float position = model.GetPlotArea().GetLeft() + slotOffset + gapSize / 2f;
                    int pointIndex = categoryIndex;
                    // A reversed category axis reads points from the other end, and the slot
                    // position comes from that point's date, mirrored.
                    if (categoryAxis.IsReversed())
                        pointIndex = categoryCount - 1 - categoryIndex;
                    DataPoint2 point = points.GetPoint(pointIndex);
                    // Missing or blank points get no bar and no placement.
                    if (point == null || point.IsBlank())
                        continue;
                    double transformed = valueAxis.TransformValue(point.GetValue());
                    // The height is the distance from baseValue to the transformed value, as a
                    // share of the value axis range, scaled to the plot height. Base 0, value 50,
                    // range 0 to 100 and height 200 give -100. A reversed value axis flips the
                    // sign.
                    float height = (float)(baseValue - transformed) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                        height = -height;
                    // order + 1 is the series' 1-based position. DrawCorners and ComputeArcPoint
                    // get the same arguments, so the drawn bar and its anchor agree.
                    DrawCorners(context, point, model, depthOffset, height, position, barWidth, barDepth, order + 1, seriesList.Count);
                    PointF anchor = ComputeArcPoint(model, depthOffset, height, position, barWidth, barDepth, order + 1, seriesList.Count);
                    placements.Clear();
                    // Each entry holds the series order, the point index and the anchor.
                    placements.Add(new object[] { order, pointIndex, anchor });
                    ApplyPlacements(context, model, placements);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // In these quadrants each category slot is finished across all series before the next.
            // A rotation of 270 or more walks the categories backwards.
            for (int categoryStep = 0; categoryStep < categoryCount; categoryStep++)
            {
                int categoryIndex = categoryStep;
                if (rotation >= 270)
                    categoryIndex = categoryCount - 1 - categoryIndex;
                // Same date-to-slot mapping as in the first branch.
                int category = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
                category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, model.GetUse1904());
                int offset = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, (int)categoryAxis.GetMinimum(), model.GetUse1904());
                if (categoryAxis.IsReversed())
                    offset = slotCount - 1 - offset;
                float slotOffset = (float)(slotWidth * offset);
                float position = model.GetPlotArea().GetLeft() + slotOffset + gapSize / 2f;
                for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
                {
                    int seriesIndex = seriesStep;
                    // Series go first to last here. A rotation of 270 or more reverses them, and a
                    // reversed series axis flips them again.
                    if (rotation >= 270)
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    if (seriesAxis.IsReversed())
                        seriesIndex = seriesList.Count - 1 - seriesIndex;
                    ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                    int order = series.GetIndex();
                    PointCollection points = series.GetDataPoints();
                    // The point index follows the category index and is mirrored for a reversed
                    // category axis, as in the first branch.
                    int pointIndex = categoryIndex;
                    if (categoryAxis.IsReversed())
                        pointIndex = categoryCount - 1 - categoryIndex;
                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsBlank())
                        continue;
                    double transformed = valueAxis.TransformValue(point.GetValue());
                    float height = (float)(baseValue - transformed) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                        height = -height;
                    DrawCorners(context, point, model, depthOffset, height, position, barWidth, barDepth, order + 1, seriesList.Count);
                    PointF anchor = ComputeArcPoint(model, depthOffset, height, position, barWidth, barDepth, order + 1, seriesList.Count);
                    // As in the first branch, each point gets its own single-entry placement call.
                    placements.Clear();
                    placements.Add(new object[] { order, pointIndex, anchor });
                    ApplyPlacements(context, model, placements);
                }
            }
        }
    }
}
