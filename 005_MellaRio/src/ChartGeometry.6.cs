/*
 * Lays out and draws the segments of a chart with depth, one series at a time, and records where
 * each series' labels go. The rotation value picks one of two loops, which differ only in the
 * order they visit series and points. For each point, the code finds an x position from the
 * category step, scales the value into a height, and asks CurveMath.adia for a base outline and a
 * top outline. The segments and markers lists are shared buffers: DrawCurveSegments and
 * CurveMath.adia consume them after each series, and they are cleared before the next one. A
 * category range whose step kind is Node goes to DrawNode instead.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry {
    internal static void LayoutSegments(RenderContext context, Analyzer analyzer, float depth, double baseValue, int pointCount) {
        // At least two points are needed; with fewer the method draws nothing.
        if (pointCount < 2) {
            return;
        }

        SeriesCollection seriesCollection = analyzer.vpr();
        _ = seriesCollection.Count;
        ValueRange valueRange = analyzer.vpt();
        ValueRange categoryRange = analyzer.__n3fdba35f04dc8c462986c992();

        if (categoryRange.__n4e07408562bedb8b60ce05c1() == StepKind2.Node) {
            DrawNode(context, analyzer, depth, baseValue);
            return;
        }

        float depthRatio = analyzer.__nb7a56873cd771f2c446d369b() / 100f;
        float gapRatio = analyzer.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList markers = new ArrayList();
        // When this is true, each point sits in the middle of its own slot. Otherwise the points
        // sit on the slot boundaries, spanning the full width.
        bool betweenCategories = categoryRange.__n5feceb66ffc86f38d952786c() || analyzer.__ne29c9c180c6279b0b02abd6a();

        int divisions;
        // With 4 points and an agjo() span of 300, the between-slot layout makes 4 slots of 75,
        // with x at 37.5, 112.5, 187.5 and 262.5. The boundary layout makes 3 gaps of 100, with x
        // at 0, 100, 200 and 300. Both are offset by agjm().
        if (betweenCategories) {
            divisions = pointCount;
        } else {
            divisions = pointCount - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }

        float stepWidth = analyzer.vpx().agjo() / divisions;
        // The depth ratio scales the step, and the gap ratio widens the share left empty. With a
        // step of 100, a depth ratio of 1.5 and a gap ratio of 0.5, the result is 100 * 1.5 / 1.5
        // = 100.
        float segmentDepth = stepWidth * depthRatio / (1f + gapRatio);
        ArrayList segments = new ArrayList();
        IList seriesList = seriesCollection.scs();
        var rotation = analyzer.__nc2356069e9d1e79ca9243781();

        // A rotation below 0, or at 360 or above, matches neither branch, so nothing is drawn.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270)) {
            for (int t = 0; t < seriesList.Count; t++) {
                // The count-1-t start walks the series from last to first. Rotations from 180 to
                // under 270 flip this back to first to last, and the vpv() flag flips the order
                // once more. With 3 series, no flag and a rotation of 30, the order is 2, 1, 0.
                int seriesIndex = seriesList.Count - 1 - t;
                if (rotation >= 180 && rotation < 270) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }
                if (analyzer.vpv().__n73475cb40a568e8da8a045ce()) {
                    seriesIndex = seriesList.Count - 1 - seriesIndex;
                }

                DataPoint point = (DataPoint)seriesList[seriesIndex];
                int order = point.avxr();
                ChartSheet sheet = point.avxf();
                ChartElement lastElement = null;

                for (int step = 0; step < pointCount; step++) {
                    int position = step;
                    // From 180 to under 270 the points are also visited in reverse screen order,
                    // so position runs from pointCount-1 down to 0.
                    if (rotation >= 180 && rotation < 270) {
                        position = pointCount - 1 - position;
                    }

                    float posX = stepWidth * position;
                    posX = analyzer.vpx().agjm() + posX;
                    if (betweenCategories) {
                        posX += stepWidth / 2f;
                    }

                    int elementIndex = position;
                    // When the category range flag is set, the element is read from the opposite
                    // end, so screen position 0 shows the last element.
                    if (categoryRange.__n73475cb40a568e8da8a045ce()) {
                        elementIndex = pointCount - 1 - position;
                    }

                    ChartElement element = sheet.psn(elementIndex);
                    double value = 0d;
                    // Missing or empty elements keep a value of zero, so their segments are laid
                    // out at zero height.
                    if (element != null && !element.__n5feceb66ffc86f38d952786c()) {
                        value = element.Left();
                        lastElement = element;
                    }

                    // The height is the gap from baseValue as a fraction of the span between the
                    // two value-range bounds, times the agjq() length. With baseValue 0, a value
                    // of 25, a span of 100 and a length of 200, the height is -50. A value above
                    // the base therefore gives a negative height, and the range flag below flips
                    // the sign.
                    float height = (float)(baseValue - value) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
                    if (valueRange.__n73475cb40a568e8da8a045ce()) {
                        height = -height;
                    }

                    // Each point contributes a base outline and a top outline, and
                    // DrawCurveSegments reads them in that order.
                    PointF[] baseLine = CurveMath.adia(context, analyzer, depth, 0f, posX, segmentDepth, order + 1, seriesList.Count);
                    segments.Add(baseLine);
                    PointF[] topLine = CurveMath.adia(context, analyzer, depth, height, posX, segmentDepth, order + 1, seriesList.Count);
                    segments.Add(topLine);

                    // An empty point gets no label.
                    if (element == null || element.__n5feceb66ffc86f38d952786c()) {
                    } else if (point.avye()) {
                        if (elementIndex == 0) {
                            // The centre x is the middle of the full span, not a step position, so
                            // it does not depend on the between-slot setting.
                            float centerX = analyzer.vpx().agjo() / 2f;
                            centerX = analyzer.vpx().agjm() + centerX;

                            double centerValue;
                            // The middle value is the centre element for an odd count, or the mean
                            // of the two centre elements for an even count; with 4 points that is
                            // the mean of indices 1 and 2. A missing element counts as zero.
                            if (pointCount % 2 != 0) {
                                ChartElement center = sheet.psn(pointCount / 2);
                                centerValue = center != null ? center.Left() : 0d;
                            } else {
                                ChartElement upper = sheet.psn(pointCount / 2);
                                ChartElement lower = sheet.psn(pointCount / 2 - 1);
                                centerValue = ((upper != null ? upper.Left() : 0d) + (lower != null ? lower.Left() : 0d)) / 2d;
                            }

                            float centerHeight = (float)(baseValue - centerValue) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
                            if (valueRange.__n73475cb40a568e8da8a045ce()) {
                                centerHeight = -centerHeight;
                            }

                            PointF[] centerBase = CurveMath.adia(context, analyzer, depth, 0f, centerX, segmentDepth, order + 1, seriesList.Count);
                            PointF[] centerTop = CurveMath.adia(context, analyzer, depth, centerHeight, centerX, segmentDepth, order + 1, seriesList.Count);
                            PointF centerPoint = new PointF(0f, 0f);
                            // The label anchor is the midpoint between the base and top outlines.
                            // Corner 0 of the outlines is used for rotations under 90 or from 270
                            // up, and corner 1 otherwise.
                            if (rotation < 90 || rotation >= 270) {
                                centerPoint.X = (centerBase[0].X + centerTop[0].X) / 2f;
                                centerPoint.Y = (centerBase[0].Y + centerTop[0].Y) / 2f;
                            } else {
                                centerPoint.X = (centerBase[1].X + centerTop[1].X) / 2f;
                                centerPoint.Y = (centerBase[1].Y + centerTop[1].Y) / 2f;
                            }

                            // Each marker is an object array holding the series order, the element
                            // index and the anchor point, in that order.
                            markers.Add(new object[] { order, elementIndex, centerPoint });
                        }
                    } else {
                        // Every other non-empty point gets its own label at the vertical middle of
                        // its segment.
                        PointF labelPoint = new PointF(0f, 0f);
                        if (rotation < 90 || rotation >= 270) {
                            labelPoint.X = (baseLine[0].X + topLine[0].X) / 2f;
                            labelPoint.Y = (baseLine[0].Y + topLine[0].Y) / 2f;
                        } else {
                            labelPoint.X = (baseLine[1].X + topLine[1].X) / 2f;
                            labelPoint.Y = (baseLine[1].Y + topLine[1].Y) / 2f;
                        }

                        markers.Add(new object[] { order, elementIndex, labelPoint });
                    }
                }

                // lastElement is the last non-empty element visited in this series, or null if all
                // were empty. The outlines are drawn before the markers, and both buffers are
                // emptied so the next series starts fresh.
                DrawCurveSegments(context, analyzer, lastElement, segments);
                segments.Clear();
                CurveMath.adia(context, analyzer, markers);
                markers.Clear();
            }
        } else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360)) {
            // This branch starts from the first series. It reverses for rotations from 270 to
            // under 360, and the vpv() flag flips the order again.
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++) {
                int seriesPos = seriesStep;
                if (rotation >= 270 && rotation < 360) {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (analyzer.vpv().__n73475cb40a568e8da8a045ce()) {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }

                DataPoint seriesPoint = (DataPoint)seriesList[seriesPos];
                int seriesOrder = seriesPoint.avxr();
                ChartSheet seriesSheet = seriesPoint.avxf();
                ChartElement lastSeriesElement = null;

                for (int pointStep = 0; pointStep < pointCount; pointStep++) {
                    int pointPos = pointStep;
                    // From 270 to under 360 the points are visited from the last screen position
                    // to the first.
                    if (rotation >= 270 && rotation < 360) {
                        pointPos = pointCount - 1 - pointPos;
                    }

                    float pointX = stepWidth * pointPos;
                    pointX = analyzer.vpx().agjm() + pointX;
                    if (betweenCategories) {
                        pointX += stepWidth / 2f;
                    }

                    int pointIndex = pointPos;
                    if (categoryRange.__n73475cb40a568e8da8a045ce()) {
                        pointIndex = pointCount - 1 - pointPos;
                    }

                    ChartElement pointElement = seriesSheet.psn(pointIndex);
                    // Unlike the first loop, a non-null element flagged as empty still supplies
                    // its Left() value here. Only lastSeriesElement skips it, and a missing
                    // element counts as zero.
                    double pointValue = pointElement != null ? pointElement.Left() : 0d;
                    if (pointElement != null && !pointElement.__n5feceb66ffc86f38d952786c()) {
                        pointValue = pointElement.Left();
                        lastSeriesElement = pointElement;
                    }

                    // The height is scaled the same way as in the first loop, the gap from
                    // baseValue over the value-range span times agjq(), and the range flag negates
                    // it.
                    float pointHeight = (float)(baseValue - pointValue) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
                    if (valueRange.__n73475cb40a568e8da8a045ce()) {
                        pointHeight = -pointHeight;
                    }

                    // The base outline and then the top outline are added for each point, matching
                    // the pairs DrawCurveSegments reads.
                    PointF[] pointBase = CurveMath.adia(context, analyzer, depth, 0f, pointX, segmentDepth, seriesOrder + 1, seriesList.Count);
                    segments.Add(pointBase);
                    PointF[] pointTop = CurveMath.adia(context, analyzer, depth, pointHeight, pointX, segmentDepth, seriesOrder + 1, seriesList.Count);
                    segments.Add(pointTop);

                    if (pointElement == null || pointElement.__n5feceb66ffc86f38d952786c()) {
                    } else if (seriesPoint.avye()) {
                        // As in the first loop, a series with avye() set gets one centre marker,
                        // added while element 0 is handled, and only if element 0 is not empty.
                        if (pointIndex == 0) {
                            float middleX = analyzer.vpx().agjo() / 2f;
                            middleX = analyzer.vpx().agjm() + middleX;

                            double middleValue;
                            // With 5 points the middle value is element 2. With 4 it is the mean
                            // of elements 1 and 2, and a missing element counts as zero.
                            if (pointCount % 2 != 0) {
                                ChartElement middle = seriesSheet.psn(pointCount / 2);
                                middleValue = middle != null ? middle.Left() : 0d;
                            } else {
                                ChartElement upper = seriesSheet.psn(pointCount / 2);
                                ChartElement lower = seriesSheet.psn(pointCount / 2 - 1);
                                middleValue = ((upper != null ? upper.Left() : 0d) + (lower != null ? lower.Left() : 0d)) / 2d;
                            }

                            float middleHeight = (float)(baseValue - middleValue) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * analyzer.vpx().agjq();
                            if (valueRange.__n73475cb40a568e8da8a045ce()) {
                                middleHeight = -middleHeight;
                            }

                            PointF[] middleBase = CurveMath.adia(context, analyzer, depth, 0f, middleX, segmentDepth, seriesOrder + 1, seriesList.Count);
                            PointF[] middleTop = CurveMath.adia(context, analyzer, depth, middleHeight, middleX, segmentDepth, seriesOrder + 1, seriesList.Count);
                            PointF middlePoint = new PointF(0f, 0f);
                            // The midpoint uses corner 0 for rotations under 90 or from 270 up,
                            // and corner 1 otherwise. Within this branch that means 270 to under
                            // 360 uses corner 0, and 90 to under 180 uses corner 1.
                            if (rotation < 90 || rotation >= 270) {
                                middlePoint.X = (middleBase[0].X + middleTop[0].X) / 2f;
                                middlePoint.Y = (middleBase[0].Y + middleTop[0].Y) / 2f;
                            } else {
                                middlePoint.X = (middleBase[1].X + middleTop[1].X) / 2f;
                                middlePoint.Y = (middleBase[1].Y + middleTop[1].Y) / 2f;
                            }

                            markers.Add(new object[] { seriesOrder, pointIndex, middlePoint });
                        }
                    } else {
                        PointF pointLabel = new PointF(0f, 0f);
                        if (rotation < 90 || rotation >= 270) {
                            pointLabel.X = (pointBase[0].X + pointTop[0].X) / 2f;
                            pointLabel.Y = (pointBase[0].Y + pointTop[0].Y) / 2f;
                        } else {
                            pointLabel.X = (pointBase[1].X + pointTop[1].X) / 2f;
                            pointLabel.Y = (pointBase[1].Y + pointTop[1].Y) / 2f;
                        }

                        markers.Add(new object[] { seriesOrder, pointIndex, pointLabel });
                    }
                }

                // The series is drawn and its markers handed on before the shared lists are
                // cleared for the next series.
                DrawCurveSegments(context, analyzer, lastSeriesElement, segments);
                segments.Clear();
                CurveMath.adia(context, analyzer, markers);
                markers.Clear();
            }
        }
    }
}
