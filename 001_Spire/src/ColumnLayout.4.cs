internal partial struct ColumnLayout {
    /// <summary>
    /// Lays out a pie-of-column chart. The first points become pie slices, the last points are
    /// stacked in a column, and pie slot 0 is one combined slice worth the column's total. The
    /// method then sets slice paths, outlines, column segments, connector lines and the labels for
    /// both parts, in that order.
    /// </summary>
    private static void PlaceLabel(RenderContext context, PrintLayout layout, System.Drawing.Rectangle bounds, ChartSeries2 series) {
        int radius = layout.GetOffsetX();
        int columnWidth = layout.GetMargin();
        int gap = layout.GetClipWidth();
        AnimationSequence2 otherPoint = series.OtherPoint();
        // Spare is the width left over after the pie diameter, the gap and the column. Half of it
        // is put before the pie and half after the column, which centres the whole group in
        // bounds.
        int spare = bounds.Width - (2 * radius + gap + columnWidth);
        int centerX = bounds.X + spare / 2 + radius;
        int centerY = bounds.Y + bounds.Height / 2;
        int columnX = bounds.Right - spare / 2 - columnWidth;
        int columnCenterY = centerY;
        layout.GetPageList();
        int seriesIndex = series.SeriesIndex();
        PointCollection points = series.Points();
        int count = points.Count;
        int pieCount;
        int columnCount;
        // For count 6, count/3f is exactly 2, so columnCount is 2 and pieCount is 5. The extra pie
        // slot holds the combined column slice. A single point gets one pie slot and one column
        // slot.
        if (count != 1) {
            columnCount = ShapeLayoutHelper.RoundUp(count / 3f);
            pieCount = count - columnCount + 1;
        } else {
            pieCount = 1;
            columnCount = 1;
        }

        double[] pieValues = new double[pieCount];
        double[] columnValues = new double[columnCount];
        double pieTotal = 0d;
        double columnTotal = 0d;
        double total = 0d;
        // Points are split in order. With pieCount 5, points 0–3 go to pieValues[1..4] and points
        // 4–5 go to columnValues[0..1]. Index 0 of pieValues stays free for the column total. A
        // single point always lands in the column, because k+1 >= 1.
        for (int k = 0; k < count; k++) {
            if (k + 1 >= pieCount) {
                columnValues[k + 1 - pieCount] = System.Math.Abs(points.GetPoint(k).Offset());
                columnTotal += columnValues[k + 1 - pieCount];
            } else {
                pieValues[k + 1] = System.Math.Abs(points.GetPoint(k).Offset());
                pieTotal += pieValues[k + 1];
            }
            total += System.Math.Abs(points.GetPoint(k).Offset());
        }
        pieValues[0] = columnTotal;
        pieTotal += columnTotal;

        // This centres slot 0 on 0°, the side facing the column. If slot 0 is 25% of pieTotal, its
        // sweep is 90° and it starts at -45°. A lone slice starts at 0° instead.
        double startAngle = pieTotal == 0d ? 0d : -System.Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1) {
            startAngle = 0d;
        }
        double sweep;
        System.Drawing.Rectangle pieRect = new System.Drawing.Rectangle(centerX - radius, centerY - radius, 2 * radius, 2 * radius);
        for (int k = 0; k < pieValues.Length; k++) {
            AnimationSequence2 point = null;
            // Zero-valued slots get no path. The loop still stays aligned, because point k-1 is
            // looked up by slot index rather than by counting drawn slices.
            if (pieValues[k] == 0d) {
                continue;
            }
            if (k != 0) {
                point = points.GetEntry(k - 1);
            } else if (otherPoint != null) {
                // The combined slice takes palette colour number count, one past the colours used
                // by the count points. Without an other point, slot 0's path is built but not
                // stored anywhere.
                System.Drawing.Color[] colors = layout.GetPageSettingsObject().GetPalette().GetColors(layout.PageIndexValue(), count + 1);
                System.Drawing.Color otherColor = colors[count];
                otherPoint.Timeline().Set(otherColor);
                point = otherPoint;
            }
            sweep = ComputeAngle(pieValues[k], pieTotal);
            // A zero result from ComputeAngle is raised to 0.001 so that every nonzero value still
            // gets a pie with a positive sweep.
            if (sweep == 0d) {
                sweep = 0.001;
            }
            System.Drawing.Drawing2D.GraphicsPath slice = new System.Drawing.Drawing2D.GraphicsPath();
            slice.AddPie(pieRect, (float) startAngle, (float) sweep);
            if (point != null) {
                point.Timeline().Set(slice);
            }
            startAngle += sweep;
        }

        // The start angle must be reset so that the outlines follow exactly the same angles as the
        // slice paths of the first pass.
        startAngle = pieTotal == 0d ? 0d : -System.Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1) {
            startAngle = 0d;
        }
        for (int k = 0; k < pieValues.Length; k++) {
            AnimationSequence2 point = null;
            if (pieValues[k] == 0d) {
                continue;
            }
            if (k != 0) {
                point = points.GetEntry(k - 1);
            } else if (otherPoint != null) {
                point = otherPoint;
            }
            sweep = ComputeAngle(pieValues[k], pieTotal);
            if (sweep == 0d) {
                sweep = 0.001;
            }
            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            // A full 360° sweep uses AddArc, which adds only the circle. AddPie would also add the
            // radial edge lines to the centre.
            if (sweep != 360d) {
                outline.AddPie(pieRect, (float) startAngle, (float) sweep);
            } else {
                outline.AddArc(pieRect, (float) startAngle, (float) sweep);
            }
            if (point != null) {
                point.Effects().Add(outline);
            }
            startAngle += sweep;
        }

        // The stack spans 2*columnWidth in height, centred on the pie's centre line. Each
        // segment's height is its share of columnTotal. A columnTotal of zero never divides here,
        // because every zero value is skipped.
        double columnY = columnCenterY - columnWidth;
        for (int k = 0; k < columnValues.Length; k++) {
            if (columnValues[k] == 0d) {
                continue;
            }
            // This inverts the split index k+1-pieCount, mapping column slot k back to its point
            // number.
            int pointIndex = pieValues.Length - 1 + k;
            AnimationSequence2 point = points.GetEntry(pointIndex);
            double height = System.Math.Abs(columnValues[k]) / columnTotal * 2d * columnWidth;
            System.Drawing.RectangleF segment = new System.Drawing.RectangleF((float) columnX, (float) columnY, (float) columnWidth, (float) height);
            point.Timeline().Set(segment);
            point.Effects().Add(segment);
            columnY += height;
        }

        if (series.ShowConnectors()) {
            // Connectors run to the top and bottom of the column's left edge.
            System.Drawing.PointF columnTop = new System.Drawing.PointF((float) columnX, (float) (columnCenterY - columnWidth));
            System.Drawing.PointF columnBottom = new System.Drawing.PointF((float) columnX, (float) (columnCenterY + columnWidth));
            double angle;
            // When the combined slice covers more than half the pie, its edges would point away
            // from the column. In that case the angle comes from tangent geometry on the distance
            // between the pie centre and the column. Otherwise it is half of slot 0's sweep in
            // radians, which is the slice edge.
            if (System.Math.Abs(pieValues[0]) / pieTotal * 2d * 3.141592653589793 > 3.141592653589793) {
                double distance = System.Math.Sqrt(System.Math.Pow((double) (columnCenterY - centerY), 2d) + System.Math.Pow((double) (columnX - centerX), 2d));
                angle = System.Math.Acos(radius / distance) + System.Math.Asin(columnWidth / distance);
            } else {
                angle = System.Math.Abs(pieValues[0]) / pieTotal * 3.141592653589793;
            }
            // Y is subtracted because the angle is measured upward, while screen Y grows downward.
            System.Drawing.PointF upper = new System.Drawing.PointF((float) (centerX + radius * System.Math.Cos(angle)), (float) (centerY - radius * System.Math.Sin(angle)));
            System.Drawing.PointF lower = new System.Drawing.PointF((float) (centerX + radius * System.Math.Cos(-angle)), (float) (centerY - radius * System.Math.Sin(-angle)));
            series.ConnectorLines().Add(upper, columnTop);
            series.ConnectorLines().Add(lower, columnBottom);
        }

        SliceLabel2 label = series.DefaultLabel();
        // Labels use y-up angles that go down by each sweep, so they mirror the clockwise GDI+
        // slices. Slot 0 starts at half its sweep, so its midpoint falls at 0°. With a single
        // slice, startAngle becomes 0 and the midpoint becomes -180°, on the left.
        startAngle = pieTotal == 0d ? 0d : System.Math.Abs(pieValues[0]) / pieTotal * 180d;
        double placedAngle = -startAngle;
        if (pieCount == 1) {
            startAngle = 0d;
        }
        sweep = 0d;
        float pageHeight = layout.GetPageHeightValue();
        float fontSize;
        for (int k = 0; k < pieValues.Length; k++) {
            if (pieValues[k] == 0d) {
                continue;
            }
            AnimationSequence2 point = null;
            double explosion = 0d;
            if (k != 0) {
                point = points.GetEntry(k - 1);
            } else if (otherPoint != null) {
                point = otherPoint;
            }
            if (point != null) {
                label = point.Trigger();
                // Index() is divided by 100. A value of 25 therefore pushes the label out by a
                // quarter of the radius through offset.
                explosion = point.Index() / 100f;
            }
            if (!label.Layout().TextFormat().IsCompact()) {
                fontSize = layout.GetBaseSize() * 0.2f;
            } else {
                fontSize = layout.GetBaseSize() * 0.175f;
            }
            // The label value is the share of all points, not only of the pie. When the total is
            // zero, 0.01 is passed instead.
            double labelValue = total == 0d ? 0.01 : pieValues[k] / total;
            System.Drawing.SizeF labelSize = MeasureLabel(context, layout.GetPageList(), seriesIndex, k - 1, labelValue, fontSize, pageHeight, pieValues[0]);
            sweep = pieTotal == 0d ? 0d : pieValues[k] / pieTotal * 360d;
            double offset = radius * explosion;
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double radians = midAngle * 3.141592653589793 / 180d;
            bool placed = false;
            LabelPlacement placement = label.Placement();
            double labelX = 0d;
            double labelY = 0d;
            double distance;
            // The loop repeats only for BestFit. If the candidate is rejected and
            // ComputeLabelPoint returns an empty point, placement falls back to OutsideEnd, which
            // always places the label on the next pass.
            while (!placed) {
                switch (placement) {
                case LabelPlacement.Default:
                case LabelPlacement.OutsideEnd:
                    distance = offset + radius * 1.04;
                    labelX = distance * System.Math.Cos(radians);
                    labelY = distance * System.Math.Sin(radians);
                    AdjustPointBySector(ref labelX, ref labelY, midAngle, labelSize);
                    placed = true;
                    break;
                case LabelPlacement.Center:
                    distance = offset + radius * 0.5;
                    labelX = distance * System.Math.Cos(radians);
                    labelY = distance * System.Math.Sin(radians);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    placed = true;
                    break;
                case LabelPlacement.InsideEnd:
                    distance = offset + radius * 0.96;
                    labelX = distance * System.Math.Cos(radians);
                    labelY = distance * System.Math.Sin(radians);
                    AdjustPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
                    placed = true;
                    break;
                case LabelPlacement.BestFit:
                default:
                    distance = offset + radius * 0.96;
                    labelX = distance * System.Math.Cos(radians);
                    labelY = distance * System.Math.Sin(radians);
                    AdjustPointByAngle(ref labelX, ref labelY, midAngle, labelSize);
                    System.Drawing.RectangleF candidate = new System.Drawing.RectangleF((float) labelX, (float) labelY, labelSize.Width, labelSize.Height);
                    bool fits = OverlapsRegion(context, (float) placedAngle, (float) startAngle, (float) sweep, (float) radius, (float) offset, candidate, label);
                    if (fits) {
                        placed = true;
                    } else {
                        System.Drawing.PointF bestPoint = ComputeLabelPoint(context, (float) placedAngle, (float) startAngle, (float) sweep, (float) radius, (float) offset, labelSize, label);
                        if (!bestPoint.IsEmpty) {
                            labelX = bestPoint.X;
                            labelY = bestPoint.Y;
                            placed = true;
                        } else {
                            placed = false;
                            placement = LabelPlacement.OutsideEnd;
                        }
                    }
                    break;
                }
            }
            // The offset is converted from centre-relative, y-up coordinates to screen
            // coordinates.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // Unless the label has a manual layout with a fixed position, the computed bounds are
            // written to it. Arrange may then move them, and the final location is read back for
            // drawing.
            if (!label.Layout().HasManualLayout() || !label.Layout().IsPositionFixed()) {
                label.Layout().Bounds = new System.Drawing.Rectangle(ShapeLayoutHelper.RoundUp(labelX), ShapeLayoutHelper.RoundUp(labelY), ShapeLayoutHelper.RoundUp(labelSize.Width), ShapeLayoutHelper.RoundUp(labelSize.Height));
                label.Layout().Arrange();
                labelX = label.Layout().Location.X;
                labelY = label.Layout().Location.Y;
            }
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float) labelX, (float) labelY, labelSize.Width, labelSize.Height);
            DrawLabel(context, layout, seriesIndex, k - 1, labelValue, labelRect, pieValues[0]);
            // startAngle and placedAngle move in opposite directions by each sweep, so both
            // describe the same slice boundary in their own conventions.
            startAngle -= sweep;
            placedAngle += sweep;
        }

        // The column is walked again from the top, recomputing the same heights as the segment
        // pass. The label resets to the series default, but a later point with no entry keeps the
        // label of the point before it.
        columnY = columnCenterY - columnWidth;
        pageHeight = layout.GetPageHeightValue();
        label = series.DefaultLabel();
        for (int k = 0; k < columnValues.Length; k++) {
            if (columnValues[k] == 0d) {
                continue;
            }
            AnimationSequence2 point = null;
            int pointIndex = pieValues.Length + k - 1;
            if (pointIndex < series.Points().Count) {
                point = points.GetEntry(pointIndex);
            }
            if (point != null) {
                label = point.Trigger();
            }
            if (!label.Layout().TextFormat().IsCompact()) {
                fontSize = layout.GetBaseSize() * 0.2f;
            } else {
                fontSize = layout.GetBaseSize() * 0.175f;
            }
            double height = System.Math.Abs(columnValues[k]) / columnTotal * 2d * columnWidth;
            // The label position is taken from the segment's top before columnY moves to the next
            // segment.
            double labelX = columnX;
            double labelY = columnY;
            columnY += height;
            double labelValue = total == 0d ? 0.01 : columnValues[k] / total;
            System.Drawing.SizeF labelSize = MeasureLabel(context, layout.GetPageList(), seriesIndex, pointIndex, labelValue, fontSize, pageHeight, pieValues[0]);
            // Center puts the label in the middle of the segment. InsideEnd centres it
            // horizontally at the segment's top. All other placements, including OutsideEnd, put
            // it one unit right of the column, centred vertically.
            switch (label.Placement()) {
            case LabelPlacement.Center:
                labelX += (columnWidth - labelSize.Width) / 2f;
                labelY += (height - labelSize.Height) / 2d;
                break;
            case LabelPlacement.InsideEnd:
                labelX += (columnWidth - labelSize.Width) / 2f;
                break;
            case LabelPlacement.BestFit:
            default:
                labelX = labelX + columnWidth + 1d;
                labelY += (height - labelSize.Height) / 2d;
                break;
            }
            if (!label.Layout().HasManualLayout() || !label.Layout().IsPositionFixed()) {
                label.Layout().Bounds = new System.Drawing.Rectangle(ShapeLayoutHelper.RoundUp(labelX), ShapeLayoutHelper.RoundUp(labelY), ShapeLayoutHelper.RoundUp(labelSize.Width), ShapeLayoutHelper.RoundUp(labelSize.Height));
                label.Layout().Arrange();
                labelX = label.Layout().Location.X;
                labelY = label.Layout().Location.Y;
            }
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float) labelX, (float) labelY, labelSize.Width, labelSize.Height);
            DrawLabel(context, layout, seriesIndex, pointIndex, labelValue, labelRect, pieValues[0]);
        }
    }
}
