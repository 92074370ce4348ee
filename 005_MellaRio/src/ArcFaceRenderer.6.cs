/*
 * Builds the point outlines and label anchors for every series of a chart area when the category
 * axis is not horizontal. Horizontal category axes are handed to LayoutBranch instead. For each
 * series, every category slot gets a base outline at height zero and a top outline at the value's
 * height, both from BarChartLayout.BuildRadialPoints. The outlines are kept in base/top pairs and
 * passed to SplitSegments once the series is done. The series' label anchors then go to
 * BarChartLayout.PlaceRows. The segment and label lists are shared across series and cleared after
 * each flush, so each series is handled on its own.
 */
using System.Collections;
using System.Drawing;

internal partial struct ArcFaceRenderer {
    /// <summary>
    /// A_4 is the number of category slots and A_3 is the value that height is measured from; the
    /// angle read from A_1 selects which of the two loop bodies runs and in which order.
    /// </summary>
    internal static void RenderSeries(RenderContext A_0, ChartArea A_1, float A_2, double A_3, int A_4) {
        // A single point cannot span a slot, so fewer than two points draws nothing.
        if (A_4 < 2) {
            return;
        }

        LayoutEngine layout = A_1.akaz();
        AxisRange valueAxis = A_1.akbb();
        AxisRange categoryAxis = A_1.akau();
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Horizontal) {
            LayoutBranch(A_0, A_1, A_2, A_3);
            return;
        }

        // Both settings are percentages, turned into ratios here; for example, 150 becomes 1.5.
        float gapRatio = A_1.__nb7a56873cd771f2c446d369b() / 100f;
        float overlapRatio = A_1.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList labelRows = new ArrayList();
        // When points sit between ticks, each point owns a whole slot; otherwise the points lie on
        // the slot edges, so there is one slot fewer than points.
        bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || A_1.__ne29c9c180c6279b0b02abd6a();
        int slotCount;
        if (betweenTicks) {
            slotCount = A_4;
        } else {
            slotCount = A_4 - 1;
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        // For example, an axis length of 400 with 5 points gives 4 edge slots of 100 each, or 5
        // centred slots of 80 each.
        float slotWidth = A_1.akbf().aftd() / slotCount;
        // With a slot width of 100, a gap ratio of 1.5 and an overlap ratio of 0, the depth is 100
        // × 1.5 / 1 = 150.
        float barDepth = slotWidth * gapRatio / (1f + overlapRatio);
        ArrayList segments = new ArrayList();
        IList seriesList = layout.omr();

        // Angles in [0,90) and [180,270) use this body; [90,180) and [270,360) use the second one.
        // Any angle outside 0–360 matches neither, and nothing is drawn.
        if ((A_1.__nc2356069e9d1e79ca9243781() >= 0 && A_1.__nc2356069e9d1e79ca9243781() < 90)
            || (A_1.__nc2356069e9d1e79ca9243781() >= 180 && A_1.__nc2356069e9d1e79ca9243781() < 270)) {
            for (int step = 0; step < seriesList.Count; step++) {
                // By default this branch walks the series from last to first. The two checks below
                // can each flip that order again, so two flips give forward order.
                int seriesIndex = seriesList.Count - 1 - step;
                if (A_1.__nc2356069e9d1e79ca9243781() >= 180 && A_1.__nc2356069e9d1e79ca9243781() < 270) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                // A reversed setting on this axis inverts the series order on top of the
                // angle-based order.
                if (A_1.akbd().__n2c624232cdd221771294dfbb()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int order = series.afwg();
                ValueList values = series.afvs();
                // Holds the last point that had a usable value, which is handed to SplitSegments
                // for the whole series.
                DataPoint2 lastPoint = null;

                for (int slot = 0; slot < A_4; slot++) {
                    int position = slot;
                    // In the [180,270) quadrant the slots are walked right to left along the axis,
                    // so the drawing order follows the view angle.
                    if (A_1.__nc2356069e9d1e79ca9243781() >= 180 && A_1.__nc2356069e9d1e79ca9243781() < 270) {
                        position = A_4 - 1 - position;
                    }

                    // The offset starts at the axis origin; in the between-ticks case it then
                    // moves to the slot centre, for example 80 × 2 + 40 for position 2.
                    float offset = slotWidth * position;
                    offset = A_1.akbf().aftb() + offset;
                    if (betweenTicks) {
                        offset += slotWidth / 2f;
                    }

                    // Position is where the slot is drawn, while pointIndex is which data point
                    // fills it; a reversed category axis maps position 0 to the last point.
                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = A_4 - 1 - position;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    double pointValue = 0d;
                    // A missing or flagged point is drawn at value 0, so its outline pair is still
                    // produced.
                    if (point != null && !point.__n5feceb66ffc86f38d952786c()) {
                        pointValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }

                    // The height is the distance from A_3 scaled by the span between the value
                    // axis's two bounds. For example, (100 − 40) / 200 × 400 gives 120.
                    float height = (float)(A_3 - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    // The series order plus one and the series count go with each outline, so
                    // BuildRadialPoints can place this series' band among the others.
                    PointF[] basePoints = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, 0f, offset, barDepth, order + 1, seriesList.Count);
                    // Segments are stored in pairs of base and top. Both arrays are added even for
                    // empty points, so each slot keeps its place in the list.
                    segments.Add(basePoints);
                    PointF[] topPoints = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, height, offset, barDepth, order + 1, seriesList.Count);
                    segments.Add(topPoints);

                    // Missing or flagged points get outlines but no label.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }

                    // For series with this flag, one label is placed for the whole series: it is
                    // made only at point index 0 and anchored at the axis centre.
                    if (series.afwt()) {
                        if (pointIndex != 0) {
                            continue;
                        }

                        float centerOffset = A_1.akbf().aftd() / 2f;
                        centerOffset = A_1.akbf().aftb() + centerOffset;
                        double middleValue = 0d;
                        // The label height uses the middle value. With 5 points that is index 2;
                        // with 4 points it is the average of indices 2 and 1, each counting as 0
                        // if missing.
                        if (A_4 % 2 != 0) {
                            DataPoint2 middle = values.hgz(A_4 / 2);
                            middleValue = middle != null ? middle.__n8527a891e224136950ff32ca() : 0d;
                        } else {
                            DataPoint2 upper = values.hgz(A_4 / 2);
                            DataPoint2 lower = values.hgz(A_4 / 2 - 1);
                            middleValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }

                        float middleHeight = (float)(A_3 - middleValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.akbf().aftf();
                        if (valueAxis.__n2c624232cdd221771294dfbb()) {
                            middleHeight = -middleHeight;
                        }

                        PointF[] middleBase = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, 0f, centerOffset, barDepth, order + 1, seriesList.Count);
                        PointF[] middleTop = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, middleHeight, centerOffset, barDepth, order + 1, seriesList.Count);
                        PointF middleAnchor = new PointF(0f, 0f);
                        // Which outline vertex is used for the anchor depends on the angle: vertex
                        // 0 below 90 or from 270 up, vertex 1 otherwise. The anchor is the
                        // midpoint between that vertex on the base and on the top.
                        if (A_1.__nc2356069e9d1e79ca9243781() < 90 || A_1.__nc2356069e9d1e79ca9243781() >= 270) {
                            middleAnchor.X = (middleBase[0].X + middleTop[0].X) / 2f;
                            middleAnchor.Y = (middleBase[0].Y + middleTop[0].Y) / 2f;
                        } else {
                            middleAnchor.X = (middleBase[1].X + middleTop[1].X) / 2f;
                            middleAnchor.Y = (middleBase[1].Y + middleTop[1].Y) / 2f;
                        }

                        // Each label row holds the series order, the point index and the anchor,
                        // in that order, for PlaceRows to read.
                        labelRows.Add(new object[] { order, pointIndex, middleAnchor });
                        continue;
                    }

                    PointF anchor = new PointF(0f, 0f);
                    if (A_1.__nc2356069e9d1e79ca9243781() < 90 || A_1.__nc2356069e9d1e79ca9243781() >= 270) {
                        anchor.X = (basePoints[0].X + topPoints[0].X) / 2f;
                        anchor.Y = (basePoints[0].Y + topPoints[0].Y) / 2f;
                    } else {
                        anchor.X = (basePoints[1].X + topPoints[1].X) / 2f;
                        anchor.Y = (basePoints[1].Y + topPoints[1].Y) / 2f;
                    }

                    labelRows.Add(new object[] { order, pointIndex, anchor });
                }

                // Segments and label rows are flushed after every series, so the lists only ever
                // hold one series' data.
                SplitSegments(A_0, A_1, lastPoint, segments);
                segments.Clear();
                BarChartLayout.PlaceRows(A_0, A_1, labelRows);
                labelRows.Clear();
            }
            return;
        }

        if ((A_1.__nc2356069e9d1e79ca9243781() >= 90 && A_1.__nc2356069e9d1e79ca9243781() < 180)
            || (A_1.__nc2356069e9d1e79ca9243781() >= 270 && A_1.__nc2356069e9d1e79ca9243781() < 360)) {
            for (int step = 0; step < seriesList.Count; step++) {
                // This branch walks the series from first to last, and [270,360) flips that order,
                // as does a reversed axis.
                int seriesIndex = step;
                if (A_1.__nc2356069e9d1e79ca9243781() >= 270 && A_1.__nc2356069e9d1e79ca9243781() < 360) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (A_1.akbd().__n2c624232cdd221771294dfbb()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataSeries2 series = (DataSeries2)seriesList[seriesIndex];
                int order = series.afwg();
                ValueList values = series.afvs();
                DataPoint2 lastPoint = null;

                for (int slot = 0; slot < A_4; slot++) {
                    int position = slot;
                    // In the [270,360) quadrant the slots are walked right to left, which mirrors
                    // the first branch.
                    if (A_1.__nc2356069e9d1e79ca9243781() >= 270 && A_1.__nc2356069e9d1e79ca9243781() < 360) {
                        position = A_4 - 1 - position;
                    }

                    float offset = slotWidth * position;
                    offset = A_1.akbf().aftb() + offset;
                    if (betweenTicks) {
                        offset += slotWidth / 2f;
                    }

                    int pointIndex = position;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = A_4 - 1 - position;
                    }

                    DataPoint2 point = values.hgz(pointIndex);
                    // Unlike the first branch, a point that is present but flagged keeps its own
                    // value for the height here. It is only kept out of lastPoint and the labels.
                    double pointValue = point != null ? point.__n8527a891e224136950ff32ca() : 0d;
                    if (point != null && !point.__n5feceb66ffc86f38d952786c()) {
                        pointValue = point.__n8527a891e224136950ff32ca();
                        lastPoint = point;
                    }

                    float height = (float)(A_3 - pointValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.akbf().aftf();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    PointF[] basePoints = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, 0f, offset, barDepth, order + 1, seriesList.Count);
                    segments.Add(basePoints);
                    PointF[] topPoints = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, height, offset, barDepth, order + 1, seriesList.Count);
                    segments.Add(topPoints);

                    // Outlines were already stored above, so skipping here only drops the label
                    // for this slot.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        continue;
                    }

                    if (series.afwt()) {
                        if (pointIndex != 0) {
                            continue;
                        }

                        float centerOffset = A_1.akbf().aftd() / 2f;
                        centerOffset = A_1.akbf().aftb() + centerOffset;
                        double middleValue = 0d;
                        if (A_4 % 2 != 0) {
                            DataPoint2 middle = values.hgz(A_4 / 2);
                            middleValue = middle != null ? middle.__n8527a891e224136950ff32ca() : 0d;
                        } else {
                            DataPoint2 upper = values.hgz(A_4 / 2);
                            DataPoint2 lower = values.hgz(A_4 / 2 - 1);
                            middleValue = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                        }

                        float middleHeight = (float)(A_3 - middleValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.akbf().aftf();
                        if (valueAxis.__n2c624232cdd221771294dfbb()) {
                            middleHeight = -middleHeight;
                        }

                        PointF[] middleBase = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, 0f, centerOffset, barDepth, order + 1, seriesList.Count);
                        PointF[] middleTop = BarChartLayout.BuildRadialPoints(A_0, A_1, A_2, middleHeight, centerOffset, barDepth, order + 1, seriesList.Count);
                        PointF middleAnchor = new PointF(0f, 0f);
                        if (A_1.__nc2356069e9d1e79ca9243781() < 90 || A_1.__nc2356069e9d1e79ca9243781() >= 270) {
                            middleAnchor.X = (middleBase[0].X + middleTop[0].X) / 2f;
                            middleAnchor.Y = (middleBase[0].Y + middleTop[0].Y) / 2f;
                        } else {
                            middleAnchor.X = (middleBase[1].X + middleTop[1].X) / 2f;
                            middleAnchor.Y = (middleBase[1].Y + middleTop[1].Y) / 2f;
                        }

                        labelRows.Add(new object[] { order, pointIndex, middleAnchor });
                        continue;
                    }

                    PointF anchor = new PointF(0f, 0f);
                    if (A_1.__nc2356069e9d1e79ca9243781() < 90 || A_1.__nc2356069e9d1e79ca9243781() >= 270) {
                        anchor.X = (basePoints[0].X + topPoints[0].X) / 2f;
                        anchor.Y = (basePoints[0].Y + topPoints[0].Y) / 2f;
                    } else {
                        anchor.X = (basePoints[1].X + topPoints[1].X) / 2f;
                        anchor.Y = (basePoints[1].Y + topPoints[1].Y) / 2f;
                    }

                    labelRows.Add(new object[] { order, pointIndex, anchor });
                }

                // The same per-series flush as in the first branch; the lists are empty again
                // before the next series starts.
                SplitSegments(A_0, A_1, lastPoint, segments);
                segments.Clear();
                BarChartLayout.PlaceRows(A_0, A_1, labelRows);
                labelRows.Clear();
            }
        }
    }
}
