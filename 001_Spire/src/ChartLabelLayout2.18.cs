/*
 * Lays out per-point shapes and label anchors for each series of a chart drawn along a category
 * axis, except when that axis sits at AxisPosition.Right, where the work is handed to
 * LayoutChildren. The method derives a slot width and a bar width from the plot size and two model
 * percentages. It then walks the series in an order chosen by the model's angle value, turning
 * each point into a position along the category axis and an offset along the value axis.
 * ComputeArcPoints turns these into points, which are buffered and passed to RenderStoredPaths and
 * PlaceNodes once per series, and the buffers are cleared before the next series.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout2
{
    internal static void CollectSpans(RenderContext2 context, ChartModel2 model, float depth, double value, int pointCount)
    {
        ChartBuilder builder = model.aghe();
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
        {
            LayoutChildren(context, model, depth, value);
            return;
        }

        // Both model settings are percentages turned into fractions, so 80 becomes 0.8.
        float gapRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
        float overlapRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
        ArrayList nodes = new ArrayList();

        // When this axis flag is set, max, min and the incoming value all pass through ahxv, so
        // the offset below is measured in the same transformed units.
        double max = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.ahxv(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
            : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        double min = valueAxis.__ne7f6c011776e8db7cd330b54()
            ? valueAxis.ahxv(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
            : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        value = valueAxis.__ne7f6c011776e8db7cd330b54() ? valueAxis.ahxv(value) : value;

        // Between-tick layout gives each point its own slot. Otherwise points sit on slot edges,
        // so 5 points need 4 slots, and a single point still gets 1 slot so the width division has
        // a non-zero divisor.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
        int slotCount;
        if (betweenTicks)
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            if (slotCount == 0)
                slotCount = 1;
        }

        float slotWidth = model.aghk().ager() / slotCount;
        // Example: a slot width of 100 with ratios 0.8 and 0.25 gives 100 × 0.8 / 1.25 = 64.
        float barWidth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList paths = new ArrayList();
        IList seriesList = builder.avme();

        // The angle value chooses one of two loops. Each loop covers two 90-degree ranges, and a
        // value outside 0 to 360 matches neither, so nothing is laid out.
        if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 0 && model.__n785f3ec7eb32f30b90cd0fcf() < 90)
            || (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270))
        {
            for (int s = 0; s < seriesList.Count; s++)
            {
                // Series are taken from last to first. In the 180–270 range the index is flipped
                // back, and the aghi() flag flips it again, so both together restore last-to-first
                // order. With 3 series, s = 0 starts at index 2.
                int seriesIndex = seriesList.Count - 1 - s;
                if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                if (model.aghi().__n2c624232cdd221771294dfbb())
                    seriesIndex = seriesList.Count - 1 - seriesIndex;

                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int order = series.avky();
                PointCollection points = series.avko();

                for (int p = 0; p < pointCount; p++)
                {
                    int slot = p;
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                        slot = pointCount - 1 - slot;

                    // Example: slot 2, slot width 100 and axis start 10 give 210, and between-tick
                    // layout adds half a slot for 260.
                    float position = slotWidth * slot;
                    position = model.aghk().agen() + position;
                    if (betweenTicks)
                        position += slotWidth / 2f;

                    // The slot fixes the drawn position, while a reversed category axis reads the
                    // point from the opposite end.
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                        pointIndex = pointCount - 1 - slot;

                    DataPoint3 point = points.aeog(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                    {
                        // A null placeholder is kept here, unlike in the second loop, which drops
                        // the entry.
                        paths.Add(null);
                        continue;
                    }

                    double baseValue = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    // Example: value 50, base 20, range 0 to 100 and axis length 400 give (50 −
                    // 20) / 100 × 400 = 120. A reversed value axis negates the offset.
                    float offset = (float)(value - baseValue) / (float)(max - min) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                        offset = -offset;

                    object[] path = new object[2];
                    path[0] = point;
                    // The series order is passed one-based together with the series count, and
                    // ComputeArcPoints uses them to place this series' shape.
                    path[1] = ComputeArcPoints(context, model, depth, offset, position, barWidth, order + 1, seriesList.Count);
                    paths.Add(path);

                    // The anchor is the first returned point for angles in the 0–90 and 270–360
                    // ranges and the second point for 90–270.
                    int corner = 0;
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                        corner = 1;

                    // Each node holds the series order, the point index and the anchor point, in
                    // that order, for PlaceNodes.
                    object[] node = new object[3];
                    node[0] = order;
                    node[1] = pointIndex;
                    node[2] = ((PointF[])path[1])[corner];
                    nodes.Add(node);
                }

                // Paths are drawn before labels are placed, and both lists are cleared so each
                // series is handled on its own.
                RenderStoredPaths(context, model, paths);
                paths.Clear();
                PlaceNodes(context, model, nodes);
                nodes.Clear();
            }
        }
        else if ((model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 180)
            || (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360))
        {
            for (int s = 0; s < seriesList.Count; s++)
            {
                // This loop runs series first to last. The 270–360 range and the aghi() flag each
                // reverse that order.
                int seriesIndex = s;
                if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                if (model.aghi().__n2c624232cdd221771294dfbb())
                    seriesIndex = seriesList.Count - 1 - seriesIndex;

                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int order = series.avky();
                PointCollection points = series.avko();

                for (int p = 0; p < pointCount; p++)
                {
                    int slot = p;
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360)
                        slot = pointCount - 1 - slot;

                    float position = slotWidth * slot;
                    position = model.aghk().agen() + position;
                    if (betweenTicks)
                        position += slotWidth / 2f;

                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb())
                        pointIndex = pointCount - 1 - slot;

                    DataPoint3 point = points.aeog(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c())
                        continue;

                    double baseValue = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    float offset = (float)(value - baseValue) / (float)(max - min) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                        offset = -offset;

                    object[] path = new object[2];
                    path[0] = point;
                    path[1] = ComputeArcPoints(context, model, depth, offset, position, barWidth, order + 1, seriesList.Count);
                    paths.Add(path);

                    int corner = 0;
                    if (model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 270)
                        corner = 1;

                    object[] node = new object[3];
                    node[0] = order;
                    node[1] = pointIndex;
                    node[2] = ((PointF[])path[1])[corner];
                    nodes.Add(node);
                }

                RenderStoredPaths(context, model, paths);
                paths.Clear();
                PlaceNodes(context, model, nodes);
                nodes.Clear();
            }
        }
    }
}
