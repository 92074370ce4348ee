internal partial struct ChartLayoutBuilder {
    /// <summary>
    /// Builds one filled band from the last entry of pointLists, with the entry before it (or the
    /// baseline) as its lower edge, and queues a label anchor for each of its points. When
    /// drawMarkers is set, it also draws a vertical from each interior point of every list down to
    /// the baseline. The two RenderContext2 and AxisScale arguments are not used for drawing; axis
    /// is only stored with each label.
    /// </summary>
    private static void AppendOutline(RenderContext2 context, System.Collections.IList seriesList, System.Collections.IList pointLists, float baseline, bool drawMarkers, OutlineFormat outline, System.Collections.ArrayList labels, AxisScale axis) {
        // Starting at Count - 1 means the loop body runs for the final list only. A preceding
        // list, when there is one, gives the lower edge of the band.
        int index = pointLists.Count - 1;
        while (index < pointLists.Count) {
            System.Collections.ArrayList points = (System.Collections.ArrayList)pointLists[index];
            ChartSeries3 series = (ChartSeries3)seriesList[index];
            System.Collections.ArrayList previous = null;
            if (index > 0) {
                previous = (System.Collections.ArrayList)pointLists[index - 1];
            }
            // A band needs at least two points, so a single point yields no path and no labels.
            if (points.Count >= 2) {
                System.Drawing.PointF first = (System.Drawing.PointF)points[0];
                // Sends the vertical from the first point down to the baseline to the object
                // returned by avkk, before any fill.
                series.avkk().__n5feceb66ffc86f38d952786c(first.X, first.Y, first.X, baseline);
                // The polygon runs left to right along the upper edge and then back right to left
                // along the lower edge. With 3 points, slots 0..2 hold the points and slots 5, 4,
                // 3 hold lower points 0, 1, 2, which closes the shape.
                System.Drawing.PointF[] polygon = new System.Drawing.PointF[2 * points.Count];
                int pointIndex = 0;
                while (pointIndex < points.Count) {
                    System.Drawing.PointF point = (System.Drawing.PointF)points[pointIndex];
                    polygon[pointIndex] = point;
                    if (previous != null) {
                        // Assumes the previous list has at least as many points as this one.
                        polygon[polygon.Length - 1 - pointIndex] = (System.Drawing.PointF)previous[pointIndex];
                    } else {
                        polygon[polygon.Length - 1 - pointIndex] = new System.Drawing.PointF(point.X, baseline);
                    }
                    // Each label entry holds the series order, the point index, the midpoint
                    // between the upper and lower edge at that X, and the axis.
                    labels.Add(new object[] { series.avky(), pointIndex, new System.Drawing.PointF(point.X, (point.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f), axis });
                    pointIndex++;
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPolygon(polygon);
                // The same closed path goes first to the object from avkl and then to the object
                // from avkk.
                series.avkl().__n5feceb66ffc86f38d952786c(path);
                series.avkk().__n5feceb66ffc86f38d952786c(path);
            }
            index++;
        }
        if (drawMarkers) {
            int listIndex = 0;
            while (listIndex < pointLists.Count) {
                System.Collections.ArrayList points = (System.Collections.ArrayList)pointLists[listIndex];
                int pointIndex = 1;
                // Skips the first and last point of each list, so a two-point list draws no
                // markers.
                while (pointIndex < points.Count - 1) {
                    System.Drawing.PointF point = (System.Drawing.PointF)points[pointIndex];
                    outline.__n5feceb66ffc86f38d952786c(point.X, point.Y, point.X, baseline);
                    pointIndex++;
                }
                listIndex++;
            }
        }
    }
    /// <summary>
    /// Lays out the 3D form of the chart one series at a time. For each slot it computes a base arc
    /// and a top arc, collects them into segments, and hands each series' segments and labels to
    /// RenderSegments and PlaceNodes before moving on. A category axis at the Right position is
    /// drawn by DrawRadial instead.
    /// </summary>
    internal static void AppendOutline(RenderContext2 context, ChartModel2 model, float offset, double crossValue, int pointCount) {
        if (pointCount < 2) {
            return;
        }
        ChartBuilder builder = model.aghe();
        _ = builder.Count;
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right) {
            DrawRadial(context, model, offset, crossValue);
            return;
        }
        // Both model values are percentages. A value of 150 becomes 1.5.
        float gapWidth = model.__n535fa30d7e25dd8a49f15367() / 100f;
        float gapDepth = model.__nc2356069e9d1e79ca9243781() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        // Centered layouts put each point in the middle of its own slot. Otherwise points sit on
        // slot edges, so n points need n - 1 slots.
        bool centered = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
        int slotCount;
        if (centered) {
            slotCount = pointCount;
        } else {
            slotCount = pointCount - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }
        // For example, a width of 400 with 5 points gives 100 per slot when not centered, and 80
        // when centered.
        float slotWidth = model.aghk().ager() / slotCount;
        // With slotWidth 100, gapWidth 1.5 and gapDepth 0.5, the depth is 100 * 1.5 / 1.5 = 100.
        float barDepth = slotWidth * gapWidth / (1f + gapDepth);
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        System.Collections.IList seriesList = builder.avme();
        // The angle is split into four quarter ranges. An angle outside [0, 360) matches neither
        // branch below, so nothing is drawn.
        bool inFirstQuadrant = model.__n785f3ec7eb32f30b90cd0fcf() >= 0 && model.__n785f3ec7eb32f30b90cd0fcf() < 90;
        bool inSecondQuadrant = model.__n785f3ec7eb32f30b90cd0fcf() >= 90 && model.__n785f3ec7eb32f30b90cd0fcf() < 180;
        bool inThirdQuadrant = model.__n785f3ec7eb32f30b90cd0fcf() >= 180 && model.__n785f3ec7eb32f30b90cd0fcf() < 270;
        bool inFourthQuadrant = model.__n785f3ec7eb32f30b90cd0fcf() >= 270 && model.__n785f3ec7eb32f30b90cd0fcf() < 360;
        // Picks which point of each arc anchors the label midpoint. Index 0 is used for the first
        // and fourth ranges, index 1 otherwise.
        int corner = inFirstQuadrant || inFourthQuadrant ? 0 : 1;
        // The first range visits series from last to first and slots ascending. The third range
        // visits series from first to last and slots descending.
        if (inFirstQuadrant || inThirdQuadrant) {
            int seriesStep = 0;
            while (seriesStep < seriesList.Count) {
                int seriesIndex = inFirstQuadrant ? seriesList.Count - 1 - seriesStep : seriesStep;
                // When this flag is set, the series order chosen above is mirrored.
                if (model.aghi().__n2c624232cdd221771294dfbb()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int order = series.avky();
                PointCollection points = series.avko();
                DataPoint3 lastPoint = null;
                int step = 0;
                while (step < pointCount) {
                    int slot = inFirstQuadrant ? step : pointCount - 1 - step;
                    // position is the slot's start offset from agen(), plus half a slot when
                    // centered. For example, slot 2 with width 80 lands at agen() + 200.
                    float position = slotWidth * slot;
                    position = model.aghk().agen() + position;
                    if (centered) {
                        position += slotWidth / 2f;
                    }
                    // Slots run in drawing order. The data index is mirrored when the category
                    // axis flag is set.
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = pointCount - 1 - slot;
                    }
                    DataPoint3 point = points.aeog(pointIndex);
                    double value = 0d;
                    // A null or flagged point counts as zero here, and lastPoint only tracks
                    // points that are present and unflagged.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c()) {
                        value = point.__n3fdba35f04dc8c462986c992();
                        lastPoint = point;
                    }
                    // Height scales the distance from crossValue by aget() over the span between
                    // the two value-axis bounds. With crossValue 0, value 25, a span of 100 and
                    // aget 200, height is -50.
                    float height = (float)(crossValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }
                    // Both arcs use the same position and depth and differ only in height. order +
                    // 1 and the series count are passed through to ComputeArcPoints.
                    System.Drawing.PointF[] basePoints = ChartLabelLayout2.ComputeArcPoints(context, model, offset, 0f, position, barDepth, order + 1, seriesList.Count);
                    segments.Add(basePoints);
                    System.Drawing.PointF[] topPoints = ChartLabelLayout2.ComputeArcPoints(context, model, offset, height, position, barDepth, order + 1, seriesList.Count);
                    segments.Add(topPoints);
                    // A present point adds two entries to segments. A missing or flagged point
                    // adds a third, null entry after its pair.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        segments.Add(null);
                    } else {
                        System.Drawing.PointF labelPoint = new System.Drawing.PointF(0f, 0f);
                        labelPoint.X = (basePoints[corner].X + topPoints[corner].X) / 2f;
                        labelPoint.Y = (basePoints[corner].Y + topPoints[corner].Y) / 2f;
                        labels.Add(new object[] { order, pointIndex, labelPoint });
                    }
                    step++;
                }
                // Each series is rendered and its labels placed before the next series starts, so
                // the drawing order follows the series order chosen above. Clearing both lists
                // keeps entries from leaking into the next series.
                RenderSegments(context, model, lastPoint, (System.Collections.IList)segments);
                segments.Clear();
                ChartLabelLayout2.PlaceNodes(context, model, labels);
                labels.Clear();
                seriesStep++;
            }
        } else if (inSecondQuadrant || inFourthQuadrant) {
            // The second range visits series from first to last and slots ascending. The fourth
            // range visits series from last to first and slots descending.
            int seriesStep = 0;
            while (seriesStep < seriesList.Count) {
                int seriesIndex = inSecondQuadrant ? seriesStep : seriesList.Count - 1 - seriesStep;
                if (model.aghi().__n2c624232cdd221771294dfbb()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                ChartSeries3 series = (ChartSeries3)seriesList[seriesIndex];
                int order = series.avky();
                PointCollection points = series.avko();
                DataPoint3 lastPoint = null;
                int step = 0;
                while (step < pointCount) {
                    int slot = inSecondQuadrant ? step : pointCount - 1 - step;
                    float position = slotWidth * slot;
                    position = model.aghk().agen() + position;
                    if (centered) {
                        position += slotWidth / 2f;
                    }
                    int pointIndex = slot;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = pointCount - 1 - slot;
                    }
                    DataPoint3 point = points.aeog(pointIndex);
                    // Unlike the branch above, a flagged point still contributes its value here.
                    // Only a null point falls back to zero.
                    double value = point != null ? point.__n3fdba35f04dc8c462986c992() : 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c()) {
                        lastPoint = point;
                    }
                    float height = (float)(crossValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }
                    System.Drawing.PointF[] basePoints = ChartLabelLayout2.ComputeArcPoints(context, model, offset, 0f, position, barDepth, order + 1, seriesList.Count);
                    segments.Add(basePoints);
                    System.Drawing.PointF[] topPoints = ChartLabelLayout2.ComputeArcPoints(context, model, offset, height, position, barDepth, order + 1, seriesList.Count);
                    segments.Add(topPoints);
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        segments.Add(null);
                    } else {
                        System.Drawing.PointF labelPoint = new System.Drawing.PointF(0f, 0f);
                        labelPoint.X = (basePoints[corner].X + topPoints[corner].X) / 2f;
                        labelPoint.Y = (basePoints[corner].Y + topPoints[corner].Y) / 2f;
                        labels.Add(new object[] { order, pointIndex, labelPoint });
                    }
                    step++;
                }
                // As above, segments and labels are handed off and cleared once per series.
                RenderSegments(context, model, lastPoint, (System.Collections.IList)segments);
                segments.Clear();
                ChartLabelLayout2.PlaceNodes(context, model, labels);
                labels.Clear();
                seriesStep++;
            }
        }
    }
}
