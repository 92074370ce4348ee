/*
 * Draws a pie-of-bar chart. The first data points become pie slices, and the remaining points are
 * stacked in a bar on the right. That bar is represented in the pie by one aggregate slice at
 * index 0. The method splits the values, fills all slices, then outlines them. It then paints the
 * bar, optionally joins the aggregate slice to the bar with two lines, and finally places labels
 * for the slices and for the bar segments. The model and chart objects supply sizes, palette
 * colours and per-point formats, and the method writes some colours back onto the points before
 * drawing with them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Work is done in passes over the same pieValues and barValues arrays. Each pass recomputes
    /// its start angle, so the passes must agree on slice order: slice 0 first, then the data
    /// points in order.
    /// </summary>
    private static void DrawPieChart2(RenderContext2 context, ChartModel4 model, Rectangle bounds, ChartModel3 chart)
    {
        int radius = model.ahdd();
        int barSize = model.ahdf();
        model.ahdg();
        DataPoint3 firstPoint = chart.mvp();
        // The pie sits against the left edge of bounds. The bar, barSize wide and 2 * barSize
        // tall, sits flush right, and both are centred vertically, so barCenterY equals centerY.
        int centerX = bounds.X + radius;
        int centerY = bounds.Y + bounds.Height / 2;
        int barLeft = bounds.X + bounds.Width - barSize;
        int barCenterY = bounds.Y + bounds.Height / 2;
        model.ahcs();
        int formatIndex = chart.mwj();
        DataPointCollection2 points = chart.mvy();
        int pointCount = points.Count;
        int pieCount = 0;
        int barCount = 0;
        // With a single point, that point goes to the bar, and slice 0 (their total) fills the
        // whole pie.
        if (pointCount == 1)
        {
            pieCount = 1;
            barCount = 1;
        }
        else
        {
            // The bar count comes from the chart setting when one is given and positive, clamped
            // to pointCount. Otherwise it is derived from a third of the points.
            if (chart.__n3d914f9348c9cc0ff8a79716() == default || chart.__n73475cb40a568e8da8a045ce() <= 0d)
            {
                barCount = MathHelper.ayjn(pointCount / 3f);
            }
            else
            {
                barCount = (int)chart.__n73475cb40a568e8da8a045ce();
                if (barCount > pointCount)
                    barCount = pointCount;
            }
            // The extra slot is slice 0, which holds the bar total. For example, 7 points with 3
            // in the bar give pieCount 5.
            pieCount = pointCount - barCount + 1;
        }

        double[] pieValues = new double[pieCount];
        double[] barValues = new double[barCount];
        double pieTotal = 0d;
        double barTotal = 0d;
        double total = 0d;
        // Points 0 to pieCount-2 go to pie slots 1 onward, and the rest fill the bar in order.
        // With pieCount 5 and 7 points, points 0-3 land in pieValues[1..4] and points 4-6 in
        // barValues[0..2]. total sums every absolute value.
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 < pieCount)
            {
                pieValues[index + 1] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                pieTotal += pieValues[index + 1];
            }
            else
            {
                barValues[index + 1 - pieCount] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                barTotal += barValues[index + 1 - pieCount];
            }
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        // Slice 0 takes the bar total, and pieTotal is raised to match so that all slices together
        // span 360 degrees.
        pieValues[0] = barTotal;
        pieTotal += barTotal;

        // This centres slice 0 on angle 0, pointing at the bar. If slice 0 is 25% it sweeps 90
        // degrees, so filling starts at -45 and that slice ends at +45, with later slices
        // following clockwise.
        double startAngle = pieTotal != 0d ? -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d : 0d;
        if (pieCount == 1)
            startAngle = 0d;
        double sweep = 0d;
        // The drawn radius is shrunk by a percentage from the chart, so that radius equals
        // pieRadius plus that percentage of it.
        double pieRadius = (double)radius / (double)(1f + chart.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF pieBounds = new RectangleF((float)(centerX - pieRadius), (float)(centerY - pieRadius), (float)(2d * pieRadius), (float)(2d * pieRadius));
        // reverseAngle mirrors startAngle with the opposite sign. It is passed to ayjv alongside
        // the forward angle.
        double reverseAngle = -startAngle;
        for (int pieIndex = 0; pieIndex < pieValues.Length; pieIndex++)
        {
            DataPoint3 point = null;
            if (pieValues[pieIndex] == 0d)
                continue;
            Color color;
            if (pieIndex == 0)
            {
                // The aggregate slice takes the palette entry at index pointCount, past every data
                // point's index, and that colour is stored on firstPoint's format before it is
                // used for the fill.
                color = model.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).uoj(pointCount);
                if (firstPoint != null)
                {
                    firstPoint.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color);
                    point = firstPoint;
                }
            }
            else
            {
                point = points.GetAt(pieIndex - 1);
                color = model.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).uoj(pieIndex - 1);
            }
            // Slices whose value is 0 were skipped above. A zero sweep returned here is replaced
            // by a tiny one so the pie path still has an arc.
            sweep = ayjv(pieValues[pieIndex], pieTotal);
            if (sweep == 0d)
                sweep = 0.001;
            // ayjv runs before drawing and the context call after drawing runs under the same test
            // on the point's percentage value, so the two always come in pairs per slice.
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                ayjv(point, pieBounds, startAngle, (float)sweep, reverseAngle);
            GraphicsPath piePath = new GraphicsPath();
            piePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweep);
            Brush brush;
            if (point != null)
            {
                GetPieOutlineBounds(pieBounds, (float)startAngle, (float)sweep);
                brush = BrushFactory.uoh(point.__nd4735e3a265e16eee03f5971(), PathConverter.adtb(piePath));
            }
            else
            {
                // With no point for the slice, a plain solid brush of the palette colour is used.
                brush = new SolidBrush(color);
            }
            context.__n5feceb66ffc86f38d952786c(brush, piePath);
            if (brush != null)
                brush.Dispose();
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();
            startAngle += sweep;
            reverseAngle -= sweep;
        }

        // Outlines are drawn in a separate pass after every fill, so a later fill cannot paint
        // over an earlier slice's edge. The angles restart from the same values as the fill pass.
        startAngle = pieTotal != 0d ? -Math.Abs(pieValues[0]) / pieTotal * 360d / 2d : 0d;
        if (pieCount == 1)
            startAngle = 0d;
        reverseAngle = -startAngle;
        for (int pieIndex = 0; pieIndex < pieValues.Length; pieIndex++)
        {
            DataPoint3 point = null;
            if (pieValues[pieIndex] == 0d)
                continue;
            Color color;
            if (pieIndex == 0)
            {
                // The aggregate slice is outlined in black, and that colour is stored on
                // firstPoint's line format.
                color = Color.Black;
                if (firstPoint != null)
                {
                    firstPoint.yep().aykx(color);
                    point = firstPoint;
                }
            }
            else
            {
                point = points.GetAt(pieIndex - 1);
                color = point.yep().__n5feceb66ffc86f38d952786c();
            }
            Pen pen;
            if (point != null)
                pen = LineRenderer.CreatePen(point.yep());
            else
                pen = new Pen(color);
            sweep = ayjv(pieValues[pieIndex], pieTotal);
            if (sweep == 0d)
                sweep = 0.001;
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                ayjv(point, pieBounds, startAngle, (float)sweep, reverseAngle);
            GraphicsPath outlinePath = new GraphicsPath();
            // A full-circle slice is drawn as an arc only, so no radius line from the centre
            // shows.
            if (sweep == 360d)
                outlinePath.AddArc(pieBounds, (float)startAngle, (float)sweep);
            else
                outlinePath.AddPie(pieBounds.X, pieBounds.Y, pieBounds.Width, pieBounds.Height, (float)startAngle, (float)sweep);
            context.__n5feceb66ffc86f38d952786c(pen, outlinePath);
            if (pen != null)
                pen.Dispose();
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                context.__n4e07408562bedb8b60ce05c1();
            startAngle += sweep;
            reverseAngle -= sweep;
        }

        // Bar segments stack downward from the bar top. Their heights add up to 2 * barSize
        // because each is its share of barTotal.
        double barTop = barCenterY - barSize;
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
                continue;
            // Bar segment barIndex belongs to data point pieCount - 1 + barIndex. With pieCount 5,
            // segment 0 is point 4.
            int pointIndex = pieValues.Length - 1 + barIndex;
            Color color = model.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).uoj(pointIndex);
            DataPoint3 barPoint = points.GetAt(pointIndex);
            barPoint.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color);
            // For example, values 10, 30 and 60 with barSize 50 give heights 10, 30 and 60 pixels.
            double segmentHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barSize;
            RectangleF segment = new RectangleF((float)barLeft, (float)barTop, (float)barSize, (float)segmentHeight);
            using (Brush brush = BrushFactory.uoh(barPoint.__nd4735e3a265e16eee03f5971(), segment))
                context.__n6b86b273ff34fce19d6b804e(brush, segment);
            using (Pen pen = LineRenderer.CreatePen(barPoint.yep()))
                context.__nd4735e3a265e16eee03f5971(pen, (float)barLeft, (float)barTop, (float)barSize, (float)segmentHeight);
            barTop += segmentHeight;
        }

        // Connector lines run from the pie edge to the bar's top-left and bottom-left corners.
        // They are drawn only when the chart enables them and the pie has a non-zero total.
        if (chart.__nc6f3ac57944a531490cd3990() && pieTotal != 0d)
        {
            PointF barTopCorner = new PointF((float)barLeft, (float)(barCenterY - barSize));
            PointF barBottomCorner = new PointF((float)barLeft, (float)(barCenterY + barSize));
            double angle;
            // When slice 0 covers more than half the circle, its edges point away from the bar.
            // The start angle is then built from the distance d between the pie centre and the
            // bar's left edge: acos(pieRadius / d) plus asin(barSize / d).
            if (Math.Abs(pieValues[0]) / pieTotal * 2d * Math.PI > Math.PI)
            {
                double distance = Math.Sqrt(Math.Pow((double)(barCenterY - centerY), 2d) + Math.Pow((double)(barLeft - centerX), 2d));
                angle = Math.Acos(pieRadius / distance) + Math.Asin(barSize / distance);
                PointF upperStart = new PointF((float)(centerX + pieRadius * Math.Cos(angle)), (float)(centerY - pieRadius * Math.Sin(angle)));
                PointF lowerStart = new PointF((float)(centerX + pieRadius * Math.Cos(-angle)), (float)(centerY - pieRadius * Math.Sin(-angle)));
                if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    // If the aggregate slice has a positive percentage, both line starts move
                    // right by that percentage of pieRadius, following the offset slice.
                    float offset = (float)(pieRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += offset;
                    lowerStart.X += offset;
                }
                LineRenderer.DrawLine(context, upperStart, barTopCorner, chart.mwe());
                LineRenderer.DrawLine(context, lowerStart, barBottomCorner, chart.mwe());
            }
            else
            {
                // Otherwise the lines start at the edges of slice 0. Half its angle in radians is
                // the share times pi, so a 25% slice gives 45 degrees.
                angle = Math.Abs(pieValues[0]) / pieTotal * Math.PI;
                PointF upperStart = new PointF((float)(centerX + pieRadius * Math.Cos(angle)), (float)(centerY - pieRadius * Math.Sin(angle)));
                PointF lowerStart = new PointF((float)(centerX + pieRadius * Math.Cos(-angle)), (float)(centerY - pieRadius * Math.Sin(-angle)));
                if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float offset = (float)(pieRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += offset;
                    lowerStart.X += offset;
                }
                LineRenderer.DrawLine(context, upperStart, barTopCorner, chart.mwe());
                LineRenderer.DrawLine(context, lowerStart, barBottomCorner, chart.mwe());
            }
        }

        LabelInfo label = chart.mvr();
        double share = pieValues[0];
        SizeF labelSize = new SizeF(0f, 0f);
        double labelX = 0d;
        double labelY = 0d;
        // Label angles use the mathematical convention, counter-clockwise with y up, which is why
        // labelY is subtracted from centerY later. Starting at half of slice 0 and subtracting
        // each sweep walks the slices in the same screen order as the fill pass.
        startAngle = pieTotal != 0d ? Math.Abs(pieValues[0]) / pieTotal * 180d : 0d;
        if (pieCount == 1)
            startAngle = 0d;
        sweep = 0d;
        float zoom = model.__nc6f3ac57944a531490cd3990();
        float fontSize;
        for (int pieIndex = 0; pieIndex < pieValues.Length; pieIndex++)
        {
            if (pieValues[pieIndex] == 0d)
                continue;
            DataPoint3 point = null;
            double explosion = 0d;
            if (pieIndex == 0)
            {
                if (firstPoint != null)
                    point = firstPoint;
            }
            else
            {
                point = points.GetAt(pieIndex - 1);
            }
            if (point != null)
            {
                // When the slice has no point, the label format from the previous slice, or the
                // chart's own format, stays in use.
                label = point.yeq();
                explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            }
            // The font is a fixed fraction of a model size, 0.175 when the flag from the label
            // format is set and 0.2 otherwise.
            if (label.abnb().ahab().aykw())
                fontSize = model.__nd4735e3a265e16eee03f5971() * 0.175f;
            else
                fontSize = model.__nd4735e3a265e16eee03f5971() * 0.2f;
            // The share is taken against every point's value, not the pie total. It falls back to
            // 0.01 when all values are zero.
            share = total != 0d ? pieValues[pieIndex] / total : 0.01;
            // Slice 0 is measured and drawn with index -1, while slice i uses data point i - 1.
            labelSize = MeasureCellContent(context, model.ahcs(), formatIndex, pieIndex - 1, share, fontSize, zoom, pieValues[0]);
            sweep = pieTotal != 0d ? pieValues[pieIndex] / pieTotal * 2d * 180d : 0d;
            double explodeOffset = radius * explosion;
            // The label sits at the middle of the slice. With slice 0 at 25%, startAngle 45 and
            // sweep 90 give a middle of 0, pointing right.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double midRadians = midAngle * Math.PI / 180d;
            labelX = 0d;
            labelY = 0d;
            double labelRadius;
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                case LabelPosition.Center:
                    // Centre labels sit halfway out. Adding half the height before the y flip
                    // lifts the box so its middle lands on that point.
                    labelRadius = explodeOffset + pieRadius * 0.5;
                    labelX = labelRadius * Math.Cos(midRadians);
                    labelY = labelRadius * Math.Sin(midRadians);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                case LabelPosition.InsideEnd:
                    // Inside-end labels sit just inside the rim, and AdjustLabelOffset moves the
                    // box by the angle.
                    labelRadius = explodeOffset + pieRadius * 0.97;
                    labelX = labelRadius * Math.Cos(midRadians);
                    labelY = labelRadius * Math.Sin(midRadians);
                    AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                default:
                    // Every other position starts just outside the rim, adjusted by
                    // AdjustLabelPosition.
                    labelRadius = explodeOffset + pieRadius * 1.03;
                    labelX = labelRadius * Math.Cos(midRadians);
                    labelY = labelRadius * Math.Sin(midRadians);
                    AdjustLabelPosition(ref labelX, ref labelY, midAngle, labelSize);
                    // Manual labels can be turned by an angle in degrees and pushed outward by
                    // pieRadius times a value over 500, each only when its flag is false. The
                    // label is then placed again.
                    if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition.Manual)
                    {
                        if (!label.abnb().__n19581e27de7ced00ff1ce50b())
                        {
                            midRadians -= label.abnb().__ne7f6c011776e8db7cd330b54() * Math.PI / 180d;
                            midRadians %= 2d * Math.PI;
                        }
                        if (!label.abnb().__neb1e33e8a81b697b75855af6())
                            labelRadius += pieRadius * label.abnb().__n7902699be42c8a8e46fbbb45() / 500d;
                        labelX = labelRadius * Math.Cos(midRadians);
                        labelY = labelRadius * Math.Sin(midRadians);
                        AdjustLabelPosition(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }
            // The offsets are relative to the pie centre with y up, so they are converted to
            // screen coordinates here.
            labelX = centerX + labelX;
            labelY = centerY - labelY;
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellContent(context, model, formatIndex, pieIndex - 1, share, labelBounds, pieValues[0]);
            startAngle -= sweep;
        }

        // Bar labels restart at the bar top and track each segment's top, skipping zero segments
        // just like the bar pass.
        barTop = barCenterY - barSize;
        label = chart.mvr();
        for (int barIndex = 0; barIndex < barValues.Length; barIndex++)
        {
            if (barValues[barIndex] == 0d)
                continue;
            DataPoint3 barPoint = null;
            int pointIndex = pieValues.Length + barIndex - 1;
            // The index is checked against the point count. Without a point, the previous label
            // format is kept.
            if (pointIndex < chart.mvy().Count)
                barPoint = points.GetAt(pointIndex);
            if (barPoint != null)
                label = barPoint.yeq();
            if (label.abnb().ahab().aykw())
                fontSize = model.__nd4735e3a265e16eee03f5971() * 0.175f;
            else
                fontSize = model.__nd4735e3a265e16eee03f5971() * 0.2f;
            double segmentHeight = Math.Abs(barValues[barIndex]) / barTotal * 2d * barSize;
            labelX = barLeft;
            labelY = barTop;
            barTop += segmentHeight;
            int labelIndex = pieValues.Length - 1 + barIndex;
            share = total != 0d ? barValues[barIndex] / total : 0.01;
            labelSize = MeasureCellContent(context, model.ahcs(), formatIndex, labelIndex, share, fontSize, zoom, pieValues[0]);
            // Centre labels are centred in the segment. Inside-end labels are centred across the
            // segment's top. All other positions go 1 pixel right of the bar, centred vertically
            // on the segment.
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                case LabelPosition.Center:
                    labelX += (barSize - labelSize.Width) / 2f;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
                case LabelPosition.InsideEnd:
                    labelX += (barSize - labelSize.Width) / 2f;
                    break;
                default:
                    labelX = labelX + barSize + 1d;
                    labelY += (segmentHeight - labelSize.Height) / 2d;
                    break;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellContent(context, model, formatIndex, labelIndex, share, labelBounds, pieValues[0]);
        }
    }
}
