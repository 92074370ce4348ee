internal partial struct spr᪵ {
    private static void ᜁ(hh renderer, ayk plotArea, System.Drawing.Rectangle bounds, auh chartGroup) {
        // Reads the pie radius, the bar width and the gap between pie and bar from the plot area.
        // The bar is drawn 2 * barWidth tall, so barWidth also sets half its height.
        int radius = plotArea.rby();
        int barWidth = plotArea.ᜉ();
        int gapWidth = plotArea.rbz();
        bkf otherPoint = chartGroup.ᝄ();
        // Horizontal space left after the pie diameter, gap and bar is split evenly on both sides.
        // For example, X = 0, Width = 300, radius 80, gap 40 and barWidth 50 give spare 50,
        // centerX 105 and barLeft 225, so the pie's right edge at 185 sits 40 pixels from the bar.
        int spare = bounds.Width - (2 * radius + gapWidth + barWidth);
        int centerX = bounds.X + spare / 2 + radius;
        int centerY = bounds.Y + bounds.Height / 2;
        int barLeft = bounds.Right - spare / 2 - barWidth;
        // The bar is vertically centred on the pie's centre line, which the connector-line
        // distance calculation below relies on.
        int barCenterY = centerY;
        plotArea.ᜪ();
        int seriesIndex = chartGroup.oys();
        sprἤ points = chartGroup.ᜏ();
        int pointCount = points.Count;
        int primaryCount = 0;
        int secondaryCount = 0;
        // Slot 0 of primaryValues is reserved for the aggregate slice, so primaryCount is one more
        // than the number of points drawn individually in the pie. With a single point, that point
        // goes to the bar and the pie is only the aggregate slice.
        if (pointCount == 1) {
            primaryCount = 1;
            secondaryCount = 1;
        }
        else {
            // An explicit count from ᜰ() is used only when ᜧ() is non-zero and ᜰ() is positive. It
            // is truncated to int and capped at pointCount. Otherwise the count comes from
            // pointCount / 3 through sprឈ.ᜅ.
            if (chartGroup.ᜧ() != 0 && !(chartGroup.ᜰ() <= 0d)) {
                secondaryCount = (int)chartGroup.ᜰ();
                if (secondaryCount > pointCount) {
                    secondaryCount = pointCount;
                }
            }
            else {
                secondaryCount = sprឈ.ᜅ(pointCount / 3f);
            }
            primaryCount = pointCount - secondaryCount + 1;
        }
        double[] primaryValues = new double[primaryCount];
        double[] secondaryValues = new double[secondaryCount];
        double primaryTotal = 0d;
        double secondaryTotal = 0d;
        double grandTotal = 0d;
        // Points are split by position. With 9 points and 3 in the bar, primaryCount is 7: points
        // 0 to 5 fill slots 1 to 6, and points 6 to 8 fill secondaryValues 0 to 2. Only absolute
        // values are used, so negative data still gives positive slices.
        for (int index = 0; index < pointCount; ++index) {
            if (index + 1 < primaryCount) {
                primaryValues[index + 1] = System.Math.Abs(points.ᜀ(index).ᜎ());
                primaryTotal += primaryValues[index + 1];
            }
            else {
                secondaryValues[index + 1 - primaryCount] = System.Math.Abs(points.ᜀ(index).ᜎ());
                secondaryTotal += secondaryValues[index + 1 - primaryCount];
            }
            grandTotal += System.Math.Abs(points.ᜀ(index).ᜎ());
        }
        // The aggregate slice's value is the bar's total, and adding it to primaryTotal makes the
        // pie's slices sum to every point's absolute value.
        primaryValues[0] = secondaryTotal;
        primaryTotal += secondaryTotal;

        double startAngle;
        if (primaryTotal == 0d) {
            startAngle = 0d;
        }
        else {
            // Centres the aggregate slice on 0 degrees, the side facing the bar. For example,
            // aggregate 30 out of 120 sweeps 90 degrees, so the pie starts at -45 and that slice
            // spans -45 to 45. With only the aggregate slot, the start is 0.
            startAngle = -System.Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        }
        if (primaryCount == 1) {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // Divides radius by (1 + value / 100). A value of 25 turns radius 80 into a pie radius of
        // 64. The same pieBounds is used for all fills and outlines.
        double pieRadius = (double)radius / (double)(1f + chartGroup.__n844e20388dd97f9e974f1348() / 100f);
        System.Drawing.RectangleF pieBounds = new System.Drawing.RectangleF((float)(centerX - pieRadius), (float)(centerY - pieRadius), (float)(2d * pieRadius), (float)(2d * pieRadius));
        // reverseAngle tracks the negated running start angle and is passed alongside startAngle
        // to ᜀ.
        double reverseAngle = -startAngle;
        for (int sliceIndex = 0; sliceIndex < primaryValues.Length; ++sliceIndex) {
            bkf slicePoint = null;
            // Zero-valued slots are skipped without advancing the angle, so they take no room on
            // the circle.
            if (primaryValues[sliceIndex] == 0d) {
                continue;
            }
            if (sliceIndex != 0) {
                slicePoint = points.ᜁ(sliceIndex - 1);
            }
            else if (otherPoint != null) {
                // The aggregate slice gets its colour from entry pointCount of a palette of
                // pointCount + 1 colours, one past the entries available to the real points.
                System.Drawing.Color[] palette = plotArea.ᜬ().ᜀ().ᜀ(plotArea.__n8e460346e8391531988bbcb9(), pointCount + 1);
                System.Drawing.Color otherColor = palette[pointCount];
                otherPoint.tpt().ᜀ(otherColor);
                slicePoint = otherPoint;
            }
            sweepAngle = ᜀ(primaryValues[sliceIndex], primaryTotal);
            // A zero sweep is replaced by 0.001 so the pie path added below never has a zero
            // sweep.
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }
            // Slot 0 without an aggregate point is not drawn, but the angles still advance so the
            // other slices keep their positions.
            if (slicePoint == null) {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            if (slicePoint.__n8e460346e8391531988bbcb9() > 0f) {
                ᜀ(slicePoint, pieBounds, startAngle, (float)sweepAngle, reverseAngle);
            }
            System.Drawing.Drawing2D.GraphicsPath slicePath = new System.Drawing.Drawing2D.GraphicsPath();
            slicePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            slicePoint.tpt().ᜀ(slicePath);
            if (slicePoint.__n8e460346e8391531988bbcb9() > 0f) {
                renderer.ᜃ();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // The outline pass recomputes the same start angle as the fill pass, so the outlines line
        // up exactly with the filled slices.
        if (primaryTotal == 0d) {
            startAngle = 0d;
        }
        else {
            startAngle = -System.Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        }
        if (primaryCount == 1) {
            startAngle = 0d;
        }
        reverseAngle = -startAngle;
        for (int outlineIndex = 0; outlineIndex < primaryValues.Length; ++outlineIndex) {
            bkf outlinePoint = null;
            if (primaryValues[outlineIndex] == 0d) {
                continue;
            }
            if (outlineIndex != 0) {
                outlinePoint = points.ᜁ(outlineIndex - 1);
            }
            else if (otherPoint != null) {
                outlinePoint = otherPoint;
            }
            sweepAngle = ᜀ(primaryValues[outlineIndex], primaryTotal);
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }
            if (outlinePoint == null) {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            if (outlinePoint.__n8e460346e8391531988bbcb9() > 0f) {
                ᜀ(outlinePoint, pieBounds, startAngle, (float)sweepAngle, reverseAngle);
            }
            System.Drawing.Drawing2D.GraphicsPath outlinePath = new System.Drawing.Drawing2D.GraphicsPath();
            // A full-circle sweep is added as an arc rather than a pie, so GraphicsPath.AddPie's
            // radial lines from the centre are not drawn across the single slice.
            if (sweepAngle != 360d) {
                outlinePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweepAngle);
            }
            else {
                outlinePath.AddArc(pieBounds, (float)startAngle, (float)sweepAngle);
            }
            outlinePoint.ᜣ().ᜀ(outlinePath);
            if (outlinePoint.__n8e460346e8391531988bbcb9() > 0f) {
                renderer.ᜃ();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Segments are stacked downwards from barCenterY - barWidth, scaled so they fill 2 *
        // barWidth. Values 10, 20 and 30 with barWidth 50 give heights of about 16.7, 33.3 and 50.
        // Only non-zero values reach the division, so a zero secondaryTotal is never divided by.
        double barTop = barCenterY - barWidth;
        for (int barIndex = 0; barIndex < secondaryValues.Length; ++barIndex) {
            if (secondaryValues[barIndex] == 0d) {
                continue;
            }
            // primaryValues.Length - 1 + barIndex maps back to the original point index, matching
            // the split in the first loop.
            int barPointIndex = primaryValues.Length - 1 + barIndex;
            bkf barPoint = points.ᜁ(barPointIndex);
            double segmentHeight = System.Math.Abs(secondaryValues[barIndex]) / secondaryTotal * 2d * barWidth;
            System.Drawing.RectangleF segmentBounds = new System.Drawing.RectangleF((float)barLeft, (float)barTop, (float)barWidth, (float)segmentHeight);
            barPoint.tpt().ᜀ(segmentBounds);
            barPoint.ᜣ().ᜀ(segmentBounds);
            barTop += segmentHeight;
        }

        // Connector lines run from the pie's edge to the bar's top-left and bottom-left corners,
        // and are drawn only when ᜇ() is true and the pie has a non-zero total.
        if (chartGroup.ᜇ() && primaryTotal != 0d) {
            System.Drawing.PointF barTopCorner = new System.Drawing.PointF((float)barLeft, (float)(barCenterY - barWidth));
            System.Drawing.PointF barBottomCorner = new System.Drawing.PointF((float)barLeft, (float)(barCenterY + barWidth));
            double lineAngle;
            // When the aggregate slice covers more than half the circle, its edges would point
            // away from the bar. The angle then comes from the geometry of the centre-to-bar
            // distance: acos(pieRadius / d) + asin(barWidth / d).
            if (System.Math.Abs(primaryValues[0]) / primaryTotal * 2d * 3.141592653589793 > 3.141592653589793) {
                double centerDistance = System.Math.Sqrt(System.Math.Pow((double)(barCenterY - centerY), 2d) + System.Math.Pow((double)(barLeft - centerX), 2d));
                lineAngle = System.Math.Acos(pieRadius / centerDistance) + System.Math.Asin(barWidth / centerDistance);
            }
            else {
                // Otherwise the line starts at the slice's edge, at half its sweep in radians. For
                // example, 30 out of 120 gives pi / 4.
                lineAngle = System.Math.Abs(primaryValues[0]) / primaryTotal * 3.141592653589793;
            }
            // The Y offset is subtracted because screen Y grows downwards, so the positive angle
            // gives the upper point and its negation the mirrored lower point.
            System.Drawing.PointF upperStart = new System.Drawing.PointF((float)(centerX + pieRadius * System.Math.Cos(lineAngle)), (float)(centerY - pieRadius * System.Math.Sin(lineAngle)));
            System.Drawing.PointF lowerStart = new System.Drawing.PointF((float)(centerX + pieRadius * System.Math.Cos(-lineAngle)), (float)(centerY - pieRadius * System.Math.Sin(-lineAngle)));
            if (otherPoint != null && otherPoint.__n8e460346e8391531988bbcb9() > 0f) {
                // When the aggregate point has a positive value from __n8e460346e8391531988bbcb9,
                // both start points are shifted right by that percentage of pieRadius.
                float shift = (float)(pieRadius * otherPoint.__n8e460346e8391531988bbcb9() / 100d);
                upperStart.X += shift;
                lowerStart.X += shift;
            }
            chartGroup.ᜤ().ᜀ(upperStart, barTopCorner);
            chartGroup.ᜤ().ᜀ(lowerStart, barBottomCorner);
        }

        bpa labelInfo = chartGroup.ᝌ();
        if (primaryTotal == 0d) {
            startAngle = 0d;
        }
        else {
            // Label angles use the opposite sign convention, with Y flipped back when the label is
            // placed. So the start is +half the aggregate sweep, and each slice's middle is start
            // - sweep / 2, which is 0 for the aggregate slice. labelAngle is taken before the
            // single-slot reset below.
            startAngle = System.Math.Abs(primaryValues[0]) / primaryTotal * 180d;
        }
        double labelAngle = -startAngle;
        if (primaryCount == 1) {
            startAngle = 0d;
        }
        float fontSize;
        float labelOption = plotArea.__n353581f5e56762bc03effb33();
        for (int pointIndex = 0; pointIndex < primaryValues.Length; ++pointIndex) {
            if (primaryValues[pointIndex] == 0d) {
                continue;
            }
            bkf labelPoint = null;
            double explosion = 0d;
            if (pointIndex != 0) {
                labelPoint = points.ᜁ(pointIndex - 1);
            }
            else if (otherPoint != null) {
                labelPoint = otherPoint;
            }
            // labelInfo is replaced only when the slot has a point. Otherwise it keeps the chart
            // group's value or the previous slot's value.
            if (labelPoint != null) {
                labelInfo = labelPoint.ᜠ();
                explosion = labelPoint.__n8e460346e8391531988bbcb9() / 100f;
            }
            if (labelInfo.vaa().ᜣ().ᜂ()) {
                fontSize = plotArea.ᜢ() * 0.175f;
            }
            else {
                fontSize = plotArea.ᜢ() * 0.2f;
            }
            double fraction;
            if (grandTotal == 0d) {
                fraction = 0.01;
            }
            else {
                // The fraction passed for label text is relative to every point's total, not just
                // the pie slices.
                fraction = primaryValues[pointIndex] / grandTotal;
            }
            // pointIndex - 1 is -1 for the aggregate slot and the point index for every other
            // slot.
            System.Drawing.SizeF labelSize = ᜀ(renderer, plotArea.ᜪ(), seriesIndex, pointIndex - 1, fraction, fontSize, labelOption, primaryValues[0]);
            if (primaryTotal == 0d) {
                sweepAngle = 0d;
            }
            else {
                sweepAngle = primaryValues[pointIndex] / primaryTotal * 360d;
            }
            // Explosion is a percentage of the unscaled radius, which pushes labels outward along
            // the slice's middle angle.
            double explosionOffset = radius * explosion;
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = midAngle * 3.141592653589793 / 180d;
            bool placed = false;
            sprᵰ position = labelInfo.__n01485efd6a05ab365aec7ee8();
            double labelX = 0d;
            double labelY = 0d;
            // The loop repeats only when the default position fails both its fit test and its
            // alternative point. It then switches to ᜄ, which always places the label, so there
            // are at most two passes.
            while (!placed) {
                double distance;
                switch (position) {
                case sprᵰ.ᜁ:
                    distance = explosionOffset + pieRadius * 0.5;
                    labelX = distance * System.Math.Cos(angle);
                    labelY = distance * System.Math.Sin(angle);
                    // X and Y are relative to the centre with Y pointing up, so adding half the
                    // height puts the label's top edge there and centres it on the point at half
                    // the radius.
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    placed = true;
                    break;
                case sprᵰ.ᜃ:
                    distance = explosionOffset + pieRadius * 0.96;
                    labelX = distance * System.Math.Cos(angle);
                    labelY = distance * System.Math.Sin(angle);
                    ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                    placed = true;
                    break;
                case sprᵰ.ᜄ:
                case sprᵰ.ᜉ:
                    distance = explosionOffset + pieRadius * 1.04;
                    labelX = distance * System.Math.Cos(angle);
                    labelY = distance * System.Math.Sin(angle);
                    ᜁ(ref labelX, ref labelY, midAngle, labelSize);
                    placed = true;
                    break;
                case sprᵰ.ᜂ:
                default:
                    distance = explosionOffset + pieRadius * 0.96;
                    labelX = distance * System.Math.Cos(angle);
                    labelY = distance * System.Math.Sin(angle);
                    ᜀ(ref labelX, ref labelY, midAngle, labelSize);
                    System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                    bool fits = ᜀ(renderer, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explosionOffset, labelBounds, labelInfo);
                    if (fits) {
                        placed = true;
                    }
                    else {
                        System.Drawing.PointF adjusted = ᜀ(renderer, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)explosionOffset, labelSize, labelInfo);
                        if (!adjusted.IsEmpty) {
                            labelX = adjusted.X;
                            labelY = adjusted.Y;
                            placed = true;
                        }
                        else {
                            placed = false;
                            position = sprᵰ.ᜄ;
                        }
                    }
                    break;
                }
            }
            // Converts from centre-relative, Y-up coordinates to screen coordinates.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            // For position ᜉ, the rounded label rectangle is stored in fic and fis() is called.
            // The label is then moved to fib's corner.
            if (labelInfo.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ) {
                labelInfo.vaa().fic = new System.Drawing.Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                labelInfo.vaa().fis();
                labelX = labelInfo.vaa().fib.X;
                labelY = labelInfo.vaa().fib.Y;
            }
            System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            ᜀ(renderer, plotArea, seriesIndex, pointIndex - 1, fraction, labelRect, primaryValues[0]);
            // The angles move clockwise on screen by this slice's sweep for the next label.
            startAngle -= sweepAngle;
            labelAngle += sweepAngle;
        }

        barTop = barCenterY - barWidth;
        labelOption = plotArea.__n353581f5e56762bc03effb33();
        // Resets labelInfo so that label settings from the pie loop do not carry into the bar
        // labels.
        labelInfo = chartGroup.ᝌ();
        for (int barLabelIndex = 0; barLabelIndex < secondaryValues.Length; ++barLabelIndex) {
            if (secondaryValues[barLabelIndex] == 0d) {
                continue;
            }
            bkf barLabelPoint = null;
            int barLabelPointIndex = primaryValues.Length + barLabelIndex - 1;
            // The index is checked against the chart group's point count. When it is out of range,
            // the chart group's label settings are used.
            if (barLabelPointIndex < chartGroup.ᜏ().Count) {
                barLabelPoint = points.ᜁ(barLabelPointIndex);
            }
            if (barLabelPoint != null) {
                labelInfo = barLabelPoint.ᜠ();
            }
            if (labelInfo.vaa().ᜣ().ᜂ()) {
                fontSize = plotArea.ᜢ() * 0.175f;
            }
            else {
                fontSize = plotArea.ᜢ() * 0.2f;
            }
            double segmentHeight = System.Math.Abs(secondaryValues[barLabelIndex]) / secondaryTotal * 2d * barWidth;
            double labelX = barLeft;
            // The segment's top is captured before barTop moves down to the next segment.
            double labelY = barTop;
            barTop += segmentHeight;
            double fraction;
            if (grandTotal == 0d) {
                fraction = 0.01;
            }
            else {
                fraction = secondaryValues[barLabelIndex] / grandTotal;
            }
            System.Drawing.SizeF labelSize = ᜀ(renderer, plotArea.ᜪ(), seriesIndex, barLabelPointIndex, fraction, fontSize, labelOption, primaryValues[0]);
            // Position ᜁ centres the label in the segment. ᜃ centres it horizontally along the
            // segment's top. Every other position puts it 1 pixel right of the bar, centred
            // vertically on the segment.
            switch (labelInfo.__n01485efd6a05ab365aec7ee8()) {
            case sprᵰ.ᜁ:
                labelX += (barWidth - labelSize.Width) / 2f;
                labelY += (segmentHeight - labelSize.Height) / 2d;
                break;
            case sprᵰ.ᜃ:
                labelX += (barWidth - labelSize.Width) / 2f;
                break;
            default:
                labelX = labelX + barWidth + 1d;
                labelY += (segmentHeight - labelSize.Height) / 2d;
                break;
            }
            if (labelInfo.__n01485efd6a05ab365aec7ee8() == sprᵰ.ᜉ) {
                labelInfo.vaa().fic = new System.Drawing.Rectangle(sprឈ.ᜅ(labelX), sprឈ.ᜅ(labelY), sprឈ.ᜅ(labelSize.Width), sprឈ.ᜅ(labelSize.Height));
                labelInfo.vaa().fis();
                labelX = labelInfo.vaa().fib.X;
                labelY = labelInfo.vaa().fib.Y;
            }
            System.Drawing.RectangleF barLabelRect = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            ᜀ(renderer, plotArea, seriesIndex, barLabelPointIndex, fraction, barLabelRect, primaryValues[0]);
        }
    }
}
