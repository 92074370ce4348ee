/*
 * Draws a pie whose trailing points are split off into a stacked bar to its right. The points are
 * divided between pie slices and bar segments, and the bar points are summed into slot 0 of
 * pieValues, which becomes an aggregate slice. The pie is drawn in two passes, fills and then
 * outlines, and each pass restarts the same clockwise angle walk so the two line up. After the bar
 * segments, optional connector lines join the aggregate slice to the bar's corners. Labels are
 * then sized, placed and drawn for the slices and for the bar segments.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
    private static void RenderPie(RenderContext context, ChartArea chartArea, Rectangle bounds, DataSeries2 series)
    {
        int pieRadius = chartArea.akbn();
        int barWidth = chartArea.__n19581e27de7ced00ff1ce50b();
        int gapWidth = chartArea.akbo();
        DataPoint2 otherPoint = series.afvi();
        // Whatever width remains after the pie diameter, the gap and the bar is split evenly on
        // both sides so the group is centred; with width 400, radius 100, gap 40 and bar 60,
        // spareWidth is 100, pieCenterX is X+150 and barLeft is Right-110.
        int spareWidth = bounds.Width - (2 * pieRadius + gapWidth + barWidth);
        int pieCenterX = bounds.X + spareWidth / 2 + pieRadius;
        int pieCenterY = bounds.Y + bounds.Height / 2;
        int barLeft = bounds.Right - spareWidth / 2 - barWidth;
        // The bar shares the pie's centre line, so the connector geometry below only has to cover
        // a horizontal offset between the two centres.
        int barCenterY = pieCenterY;
        chartArea.akaz();
        int seriesIndex = series.afwg();
        ValueList points = series.afvs();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;

        // A single point becomes both the only pie slot and the only bar segment: the loop below
        // sends it to barValues[0], and slot 0 then holds its value as the aggregate.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            if (series.__n3d914f9348c9cc0ff8a79716() == 0 || series.__n73475cb40a568e8da8a045ce() <= 0d)
            {
                barCount = MathHelper.adur(pointCount / 3f);
            }
            else
            {
                // A configured bar count is capped at pointCount; when it equals pointCount,
                // pieCount is 1 and every point goes to the bar.
                barCount = (int)series.__n73475cb40a568e8da8a045ce();
                if (barCount > pointCount)
                {
                    barCount = pointCount;
                }
            }
            // The extra slot is index 0, reserved for the aggregate; with 7 points and 3 bars,
            // pieCount is 5.
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double grandTotal = 0d;
        // Points whose index is below pieCount-1 fill pieValues[1..], and the rest fill barValues
        // in order; with 7 points and pieCount 5, indices 0 to 3 map to pieValues[1..4] and
        // indices 4 to 6 to barValues[0..2]. Only absolute values are used.
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 >= pieCount)
            {
                barValues[index + 1 - pieCount] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                barTotal += barValues[index + 1 - pieCount];
            }
            else
            {
                pieValues[index + 1] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                pieTotal += pieValues[index + 1];
            }
            grandTotal += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        // Once the bar total is added, pieTotal equals grandTotal, the sum of every point's
        // absolute value.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // Slice fills
        double startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        // The start angle above centres the aggregate slice on 0 degrees, which faces the bar; a
        // 30 out of 120 aggregate sweeps 90 degrees from -45 to 45. A lone slot is the full
        // circle, so its start is reset to 0.
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // The drawn radius is shrunk by a series percentage so an offset slice still fits in
        // pieRadius; 100 with 25 gives 80.
        double radius = (double)pieRadius / (1f + series.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF pieRect = new RectangleF((float)(pieCenterX - radius), (float)(pieCenterY - radius), (float)(2d * radius), (float)(2d * radius));
        // reverseAngle is kept as the negation of startAngle; both move by the same sweep on every
        // step, skipped slices included.
        double reverseAngle = -startAngle;
        for (int sliceIndex = 0; sliceIndex < pieValues.Length; sliceIndex++)
        {
            DataPoint2 slicePoint = null;
            // Zero-valued slots would sweep nothing, so skipping them without advancing the angles
            // leaves later slices in place.
            if (pieValues[sliceIndex] == 0d)
            {
                continue;
            }
            if (sliceIndex != 0)
            {
                // Slot n corresponds to point n-1 because slot 0 is the aggregate.
                slicePoint = points.hgz(sliceIndex - 1);
            }
            else if (otherPoint != null)
            {
                // A palette one entry longer than the point count is built, and its last colour
                // goes to otherPoint so the aggregate slice is tinted apart from every point.
                Color[] colors = chartArea.akbi().rmw().alvm(chartArea.__n785f3ec7eb32f30b90cd0fcf(), pointCount + 1);
                Color otherColor = colors[pointCount];
                otherPoint.aqkj().__n5feceb66ffc86f38d952786c(otherColor);
                slicePoint = otherPoint;
            }
            sweepAngle = ArcSweepDegrees(pieValues[sliceIndex], pieTotal);
            // A zero sweep is widened to 0.001 degrees so the path still has a shape.
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            // With no otherPoint the aggregate slice is not drawn, but its angle still advances so
            // the gap toward the bar stays.
            if (slicePoint == null)
            {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            // When the slice point's value is positive, awxg gets the slice angles and the context
            // call after the fill runs as well.
            if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                awxg(slicePoint, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }
            GraphicsPath fillPath = new GraphicsPath();
            fillPath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweepAngle);
            slicePoint.aqkj().__n5feceb66ffc86f38d952786c(fillPath);
            if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Slice outlines
        startAngle = pieTotal == 0d ? 0d : -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        reverseAngle = -startAngle;
        for (int sliceIndex = 0; sliceIndex < pieValues.Length; sliceIndex++)
        {
            DataPoint2 slicePoint = null;
            if (pieValues[sliceIndex] == 0d)
            {
                continue;
            }
            if (sliceIndex != 0)
            {
                slicePoint = points.hgz(sliceIndex - 1);
            }
            else if (otherPoint != null)
            {
                slicePoint = otherPoint;
            }
            sweepAngle = ArcSweepDegrees(pieValues[sliceIndex], pieTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (slicePoint == null)
            {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }
            if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                awxg(slicePoint, pieRect, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }
            GraphicsPath outlinePath = new GraphicsPath();
            // AddPie draws two radial edges; a full 360-degree slice would show a stray line from
            // the centre, so a plain arc is outlined instead.
            if (sweepAngle != 360d)
            {
                outlinePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outlinePath.AddArc(pieRect, (float)startAngle, (float)sweepAngle);
            }
            slicePoint.aqkk().afxf(outlinePath);
            if (slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Bar segments
        double barTop = barCenterY - barWidth;
        // The bar spans 2*barWidth in height, starting at barWidth above the shared centre line,
        // and the segments stack downward in point order.
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
            {
                continue;
            }
            // This inverts the earlier split, so barIndex b maps back to point pieCount-1+b.
            int pointIndex = pieValues.Length - 1 + barIndex;
            DataPoint2 barPoint = points.hgz(pointIndex);
            // Each segment gets its share of the full bar height; barWidth 50 with values 10 and
            // 30 gives heights 25 and 75. A zero barTotal only occurs when every bar value is
            // zero, and those are all skipped.
            double segmentHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barWidth;
            RectangleF segmentRect = new RectangleF((float)barLeft, (float)barTop, (float)barWidth, (float)segmentHeight);
            barPoint.aqkj().__n5feceb66ffc86f38d952786c(segmentRect);
            barPoint.aqkk().afxf(segmentRect);
            barTop += segmentHeight;
        }

        // Connector lines
        if (series.__nc6f3ac57944a531490cd3990() && pieTotal != 0d)
        {
            PointF barTopCorner = new PointF((float)barLeft, (float)(barCenterY - barWidth));
            PointF barBottomCorner = new PointF((float)barLeft, (float)(barCenterY + barWidth));
            // An aggregate slice wider than half the circle would put its edges behind the pie.
            // Instead the endpoints use the angle acos(radius/d)+asin(barWidth/d), where d is the
            // horizontal distance between the pie centre and barLeft.
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                double centerDistance = Math.Sqrt(Math.Pow((double)(barCenterY - pieCenterY), 2d) + Math.Pow((double)(barLeft - pieCenterX), 2d));
                double angle = Math.Acos(radius / centerDistance) + Math.Asin(barWidth / centerDistance);
                PointF connectorTop = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF connectorBottom = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                // When otherPoint has a positive value, both endpoints move right by that
                // percentage of the radius.
                if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float explodeOffset = (float)(radius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    connectorTop.X += explodeOffset;
                    connectorBottom.X += explodeOffset;
                }
                series.afwa().afxf(connectorTop, barTopCorner);
                series.afwa().afxf(connectorBottom, barBottomCorner);
            }
            else
            {
                // Otherwise the endpoints are the edges of the aggregate slice, at plus and minus
                // half its angle. The y terms are subtracted, so a positive angle lies above the
                // centre line.
                double angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF connectorTop = new PointF((float)(pieCenterX + radius * Math.Cos(angle)), (float)(pieCenterY - radius * Math.Sin(angle)));
                PointF connectorBottom = new PointF((float)(pieCenterX + radius * Math.Cos(-angle)), (float)(pieCenterY - radius * Math.Sin(-angle)));
                if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float explodeOffset = (float)(radius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    connectorTop.X += explodeOffset;
                    connectorBottom.X += explodeOffset;
                }
                series.afwa().afxf(connectorTop, barTopCorner);
                series.afwa().afxf(connectorBottom, barBottomCorner);
            }
        }

        // Pie labels
        LabelInfo label = series.afvl();
        double fraction = pieValues[0];
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        startAngle = pieTotal == 0d ? 0d : Math.Abs(pieValues[0]) / pieTotal * 180d;
        // The label walk runs counter-clockwise in y-up coordinates, starting at +half the
        // aggregate angle, while labelStart mirrors it as a negative clockwise start. For a single
        // slot, startAngle is then reset to 0 but labelStart keeps -180.
        double labelStart = -startAngle;
        if (pieCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float areaScale = chartArea.__n4e07408562bedb8b60ce05c1();
        for (int labelIndex = 0; labelIndex < pieValues.Length; labelIndex++)
        {
            if (pieValues[labelIndex] == 0d)
            {
                continue;
            }
            DataPoint2 labelPoint = null;
            double explosion = 0d;
            if (labelIndex != 0)
            {
                labelPoint = points.hgz(labelIndex - 1);
            }
            else if (otherPoint != null)
            {
                labelPoint = otherPoint;
            }
            if (labelPoint != null)
            {
                label = labelPoint.aqkl();
                explosion = labelPoint.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            }
            float fontScale;
            // Depending on a flag on the label's text object, the font factor is 0.175 or 0.2
            // times the same chart-area value.
            if (label.atse().hic().afxg())
            {
                fontScale = chartArea.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            else
            {
                fontScale = chartArea.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            // The fraction is taken against grandTotal; if that is zero, 0.01 is passed instead.
            fraction = grandTotal == 0d ? 0.01 : pieValues[labelIndex] / grandTotal;
            // labelIndex-1 is -1 for the aggregate slot and the point index for every other slot.
            labelSize = awxg(context, chartArea.akaz(), seriesIndex, labelIndex - 1, fraction, fontScale, areaScale, pieValues[0]);
            sweepAngle = pieTotal == 0d ? 0d : pieValues[labelIndex] / pieTotal * 360d;
            double explodeDistance = pieRadius * explosion;
            // The label sits at the slice's mid angle; with an aggregate of 90 degrees, slot 0
            // runs from 45 down to -45 and its mid angle is 0.
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            bool placed = false;
            LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
            labelX = 0d;
            labelY = 0d;
            // Every case except the default sets placed, and the default falls back to OutsideEnd,
            // so the loop runs at most twice.
            while (!placed)
            {
                double distance;
                switch (position)
                {
                    case LabelPosition.Center:
                        // Centre places the box midway along the radius; adding half the height
                        // here becomes subtracting it after the y flip, so the box is centred on
                        // that point.
                        distance = explodeDistance + radius * 0.5;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        labelX -= labelSize.Width / 2f;
                        labelY += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPosition.InsideEnd:
                        distance = explodeDistance + radius * 0.96;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
                        placed = true;
                        break;
                    case LabelPosition.OutsideEnd:
                    case LabelPosition.Custom:
                        distance = explodeDistance + radius * 1.04;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetLabelAnchorUpper(ref labelX, ref labelY, midAngle, labelSize);
                        placed = true;
                        break;
                    // The default first tries the inside-end box, then a fitted point from awxg.
                    // An empty point means neither fits, and the loop retries with OutsideEnd.
                    default:
                        distance = explodeDistance + radius * 0.96;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetLabelAnchorLower(ref labelX, ref labelY, midAngle, labelSize);
                        RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        bool fits = awxg(context, (float)labelStart, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)explodeDistance, labelRect, label);
                        if (fits)
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF fittedPoint = awxg(context, (float)labelStart, (float)startAngle, (float)sweepAngle, (float)pieRadius, (float)explodeDistance, labelSize, label);
                            if (!fittedPoint.IsEmpty)
                            {
                                labelX = fittedPoint.X;
                                labelY = fittedPoint.Y;
                                placed = true;
                            }
                            else
                            {
                                placed = false;
                                position = LabelPosition.OutsideEnd;
                            }
                        }
                        break;
                }
            }
            // Offsets were computed with y pointing up, so y is subtracted from the centre to
            // reach screen coordinates.
            labelX = pieCenterX + labelX;
            labelY = pieCenterY - labelY;
            // For Custom, the rounded box is stored in hhm on the label's text object, hii() is
            // called, and the final position is read back from hhl.
            if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Custom)
            {
                label.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
                label.atse().hii();
                labelX = label.atse().hhl.X;
                labelY = label.atse().hhl.Y;
            }
            RectangleF textRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, chartArea, seriesIndex, labelIndex - 1, fraction, textRect, pieValues[0]);
            // Angles advance only for non-zero slots, which matches the drawing passes.
            startAngle -= sweepAngle;
            labelStart += sweepAngle;
        }

        // Bar labels
        barTop = barCenterY - barWidth;
        areaScale = chartArea.__n4e07408562bedb8b60ce05c1();
        // The label resets to the series label. When a segment has no point, the label from the
        // previous iteration carries over.
        label = series.afvl();
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
            {
                continue;
            }
            DataPoint2 barLabelPoint = null;
            int pointIndex = pieValues.Length + barIndex - 1;
            // The index is checked against the series point count before it is used.
            if (pointIndex < series.afvs().Count)
            {
                barLabelPoint = points.hgz(pointIndex);
            }
            if (barLabelPoint != null)
            {
                label = barLabelPoint.aqkl();
            }
            float fontScale;
            if (label.atse().hic().afxg())
            {
                fontScale = chartArea.__nd4735e3a265e16eee03f5971() * 0.175f;
            }
            else
            {
                fontScale = chartArea.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            double segmentHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barWidth;
            labelX = barLeft;
            labelY = barTop;
            barTop += segmentHeight;
            int textIndex = pieValues.Length - 1 + barIndex;
            fraction = grandTotal == 0d ? 0.01 : barValues[barIndex] / grandTotal;
            labelSize = awxg(context, chartArea.akaz(), seriesIndex, textIndex, fraction, fontScale, areaScale, pieValues[0]);
            // Center centres the text in its segment, InsideEnd centres it horizontally at the
            // segment top, and every other position puts it 1 pixel right of the bar, vertically
            // centred on the segment.
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                case LabelPosition.Center:
                    labelX += (barWidth - labelSize.Width) / 2f;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (barWidth - labelSize.Width) / 2f;
                    break;
                default:
                    labelX = labelX + barWidth + 1d;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
            }
            if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Custom)
            {
                label.atse().hhm = new Rectangle(MathHelper.adur(labelX), MathHelper.adur(labelY), MathHelper.adur(labelSize.Width), MathHelper.adur(labelSize.Height));
                label.atse().hii();
                labelX = label.atse().hhl.X;
                labelY = label.atse().hhl.Y;
            }
            RectangleF textRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, chartArea, seriesIndex, textIndex, fraction, textRect, pieValues[0]);
        }
    }
}
