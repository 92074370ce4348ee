/*
 * Draws a pie chart with a secondary pie. The trailing samples of a series form a pie on the
 * right, and their summed value becomes one slice, slot 0, of the main pie on the left. Values are
 * split into leftValues and rightValues once. Six passes then run in order: main-pie fills,
 * main-pie outlines, secondary fills, secondary outlines, optional connector lines, and labels.
 * The fill, outline and label passes each recompute their starting angle from slot 0's share of
 * leftTotal, so they only line up while that rule matches in all of them. The secondary outline
 * pass records each slice's start and sweep, which the connector pass needs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer2
{
    /// <summary>
    /// Slot 0 of the main pie stands for the whole secondary pie, and every sample is drawn by its
    /// absolute value.
    /// </summary>
    private static void DrawPieChart2(RenderContext context, ChartModel2 chart, Rectangle bounds, DataSeries series)
    {
        int leftRadius = chart.ahci();
        int rightRadius = chart.ahck();
        chart.ahcl();
        DataPoint3 firstPoint = series.muu();
        // Each center sits one radius in from its side of bounds, halfway down; the drawn radii
        // are reduced further below by a series percentage.
        int leftCenterX = bounds.X + leftRadius;
        int leftCenterY = bounds.Y + bounds.Height / 2;
        int rightCenterX = bounds.X + bounds.Width - rightRadius;
        int rightCenterY = bounds.Y + bounds.Height / 2;
        chart.ahbx();
        int seriesIndex = series.mvo();
        SampleCollection samples = series.mvd();
        int count = samples.Count;
        int leftCount = 0;
        int rightCount = 0;

        // A single sample goes to the secondary pie, and the main pie then holds only slot 0,
        // which covers the full circle.
        if (count == 1)
        {
            leftCount = 1;
            rightCount = 1;
        }
        else
        {
            // The secondary pie takes either a count derived from a third of the samples or the
            // series value truncated to a whole number (2.7 gives 2), capped at the sample count.
            if ((int)series.__n3d914f9348c9cc0ff8a79716() == 0 || series.__n73475cb40a568e8da8a045ce() <= 0d)
            {
                rightCount = MathHelper2.ayis(count / 3f);
            }
            else
            {
                rightCount = (int)series.__n73475cb40a568e8da8a045ce();
                if (rightCount > count)
                {
                    rightCount = count;
                }
            }
            // The extra slot is slot 0. Example: 6 samples with a right count of 2 give leftCount
            // 5, so samples 0-3 fill leftValues[1..4] and samples 4-5 fill rightValues[0..1].
            leftCount = count - rightCount + 1;
        }

        double[] leftValues = new double[leftCount];
        double[] rightValues = new double[rightCount];
        double leftTotal = 0d;
        double rightTotal = 0d;
        double total = 0d;
        for (int index = 0; index < count; index++)
        {
            // Slot 0 is skipped here, so sample i lands in leftValues[i+1] while i+1 < leftCount,
            // and otherwise in rightValues[i+1-leftCount].
            if (index + 1 < leftCount)
            {
                leftValues[index + 1] = Math.Abs(samples.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                leftTotal += leftValues[index + 1];
            }
            else
            {
                rightValues[index + 1 - leftCount] = Math.Abs(samples.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                rightTotal += rightValues[index + 1 - leftCount];
            }
            // total ends up equal to leftTotal after slot 0 is added below; labels use it as the
            // ratio denominator.
            total += Math.Abs(samples.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        // Slot 0 becomes the secondary pie's sum, and leftTotal grows by it. Example: left samples
        // 10, 20, 60 and right samples 15, 15 give leftValues {30, 10, 20, 60} and leftTotal 120.
        leftValues[0] = rightTotal;
        leftTotal += rightTotal;

        Color color;

        // Main pie: fill the slices.
        double startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
        // GDI+ angles run clockwise from the positive x axis, so starting at minus half of slot
        // 0's sweep centers the aggregated slice on 0 degrees, facing the secondary pie. With 30
        // of 120 it spans -45 to 45 degrees. With only slot 0 the start is reset to 0.
        if (leftCount == 1)
        {
            startAngle = 0d;
        }
        double sweep = 0d;
        // The series value acts as a percentage that shrinks the radius: 25 turns a leftRadius of
        // 100 into 80.
        double leftPieRadius = (double)leftRadius / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF leftBounds = new RectangleF((float)(leftCenterX - leftPieRadius), (float)(leftCenterY - leftPieRadius),
            (float)(2d * leftPieRadius), (float)(2d * leftPieRadius));
        // rotation is kept as the negative of the running start angle and is passed to
        // PlaceRotated along with it.
        double rotation = -startAngle;
        for (int index = 0; index < leftValues.Length; index++)
        {
            DataPoint3 point = null;
            // A zero slot builds no path and does not advance the angles.
            if (leftValues[index] == 0d)
            {
                continue;
            }
            if (index == 0)
            {
                // The aggregated slice takes palette entry count, one past the last sample index,
                // so it never shares a sample's entry. When firstPoint exists, the color is handed
                // to its fill settings and the slice is drawn through that point.
                color = chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(count);
                if (firstPoint != null)
                {
                    firstPoint.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color);
                    point = firstPoint;
                }
            }
            else
            {
                point = samples.GetSample(index - 1);
                color = chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(index - 1);
            }

            // A sweep that converts to exactly 0 is replaced by 0.001 degrees, so a path is still
            // built.
            sweep = ToSweepAngle(leftValues[index], leftTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            // Points with a positive offset value go through PlaceRotated before drawing. The same
            // test guards the context call after drawing, so the two calls pair up for each slice.
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                PlaceRotated(point, leftBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), rotation);
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPie(leftBounds.X, leftBounds.Y, leftBounds.Width, leftBounds.Height, (float)startAngle, (float)sweep);
            Brush brush;
            // Without a point the slice gets a plain palette fill. Otherwise the brush comes from
            // the point's fill settings, fitted to the bounds PieOutlineBounds gives for this
            // slice.
            if (point == null)
            {
                brush = new SolidBrush(color);
            }
            else
            {
                RectangleF brushBounds = PieOutlineBounds(leftBounds, (double)(float)startAngle, (double)(float)sweep);
                brush = BrushPainter.CreateBrush(point.__nd4735e3a265e16eee03f5971(), brushBounds);
            }
            context.__n5feceb66ffc86f38d952786c(brush, path);
            // A new brush is created for each slice, so each is disposed before the next.
            if (brush != null)
            {
                brush.Dispose();
            }
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            // Angles advance clockwise, so slices follow leftValues order, starting with the
            // aggregated slice.
            startAngle += sweep;
            rotation -= sweep;
        }

        // Main pie: outline the slices.
        startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
        // The outline pass repeats the fill pass's angle walk from the same start, so each outline
        // lies over its fill.
        if (leftCount == 1)
        {
            startAngle = 0d;
        }
        rotation = -startAngle;
        for (int index = 0; index < leftValues.Length; index++)
        {
            DataPoint3 point = null;
            if (leftValues[index] == 0d)
            {
                continue;
            }
            if (index == 0)
            {
                // The aggregated slice is outlined in black, and that color is also handed to
                // firstPoint's line settings. Sample slices use a pen built from their own line
                // settings.
                color = Color.Black;
                if (firstPoint != null)
                {
                    firstPoint.ydu().aykc(color);
                    point = firstPoint;
                }
            }
            else
            {
                point = samples.GetSample(index - 1);
                color = point.ydu().__n5feceb66ffc86f38d952786c();
            }

            Pen pen;
            if (point == null)
            {
                pen = new Pen(color);
            }
            else
            {
                pen = PenFactory.ycc(point.ydu());
            }

            sweep = ToSweepAngle(leftValues[index], leftTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                PlaceRotated(point, leftBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), rotation);
            }

            GraphicsPath path = new GraphicsPath();
            // A lone slice sweeping the whole circle is added as an arc, so only the circle is
            // stroked rather than a closed pie figure.
            if (sweep == 360d)
            {
                path.AddArc(leftBounds, (float)startAngle, (float)sweep);
            }
            else
            {
                path.AddPie(leftBounds.X, leftBounds.Y, leftBounds.Width, leftBounds.Height, (float)startAngle, (float)sweep);
            }
            context.__n5feceb66ffc86f38d952786c(pen, path);
            if (point != null && point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // Secondary pie: fill the slices.
        startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
        // The secondary pie starts at plus half of slot 0's sweep, not minus. With 30 of 120, its
        // first slice begins at 45 degrees.
        if (leftCount == 1)
        {
            startAngle = 0d;
        }
        double rightPieRadius = (double)rightRadius / (double)(1f + series.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF rightBounds = new RectangleF((float)(rightCenterX - rightPieRadius), (float)(rightCenterY - rightPieRadius),
            (float)(2d * rightPieRadius), (float)(2d * rightPieRadius));
        rotation = -startAngle;
        for (int index = 0; index < rightValues.Length; index++)
        {
            if (rightValues[index] == 0d)
            {
                continue;
            }
            // A right slot maps back to its sample as leftValues.Length - 1 + index: with
            // leftCount 5, slot 0 is sample 4. The palette entry uses that same sample index.
            int sampleIndex = leftValues.Length - 1 + index;
            color = chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(sampleIndex);
            DataPoint3 point = samples.GetSample(sampleIndex);
            // Sweeps are shares of rightTotal, so the secondary pie fills its own full circle.
            sweep = ToSweepAngle(rightValues[index], rightTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            // Secondary slices are always drawn through their sample point; there is no null
            // branch here as there is for slot 0.
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                PlaceRotated(point, rightBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), rotation);
            }

            GraphicsPath path = new GraphicsPath();
            path.AddPie(rightBounds.X, rightBounds.Y, rightBounds.Width, rightBounds.Height, (float)startAngle, (float)sweep);
            RectangleF brushBounds = PieOutlineBounds(rightBounds, (double)(float)startAngle, (double)(float)sweep);
            using (Brush brush = BrushPainter.CreateBrush(point.__nd4735e3a265e16eee03f5971(), brushBounds))
            {
                context.__n5feceb66ffc86f38d952786c(brush, path);
            }
            if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            startAngle += sweep;
            rotation -= sweep;
        }

        // Secondary pie: outline the slices and remember where each one lies.
        startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 360d / 2d;
        if (leftCount == 1)
        {
            startAngle = 0d;
        }
        rotation = -startAngle;
        // These arrays hold each drawn slice's GDI+ start and sweep in degrees, used by the
        // connector pass. Skipped zero slots keep 0 and 0.
        double[] sectorStarts = new double[rightValues.Length];
        double[] sectorSweeps = new double[rightValues.Length];
        for (int index = 0; index < rightValues.Length; index++)
        {
            if (rightValues[index] == 0d)
            {
                continue;
            }
            int sampleIndex = leftValues.Length - 1 + index;
            DataPoint3 point = samples.GetSample(sampleIndex);
            using (Pen pen = PenFactory.ycc(point.ydu()))
            {
                sweep = ToSweepAngle(rightValues[index], rightTotal);
                if (sweep == 0d)
                {
                    sweep = 0.001;
                }
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    PlaceRotated(point, rightBounds, startAngle, (double)(float)(sweep == 0d ? 0.01 : sweep), rotation);
                }

                GraphicsPath path = new GraphicsPath();
                if (sweep == 360d)
                {
                    path.AddArc(rightBounds, (float)startAngle, (float)sweep);
                }
                else
                {
                    path.AddPie(rightBounds.X, rightBounds.Y, rightBounds.Width, rightBounds.Height, (float)startAngle, (float)sweep);
                }
                context.__n5feceb66ffc86f38d952786c(pen, path);
                if (point.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    context.__n4e07408562bedb8b60ce05c1();
                }
            }
            sectorStarts[index] = startAngle;
            sectorSweeps[index] = sweep;
            startAngle += sweep;
            rotation -= sweep;
        }

        // Connector lines between the two pies.
        if (series.__nc6f3ac57944a531490cd3990() && leftTotal != 0d)
        {
            // When slot 0 sweeps more than 180 degrees, its edges face away from the secondary
            // pie. The lines then run along the outer common tangents of the two circles instead
            // of starting at the slice edges.
            if (Math.Abs(leftValues[0]) / leftTotal * 2d * Math.PI > Math.PI)
            {
                // Both centers share one y, so their horizontal gap is their distance, and
                // acos((r1 - r2) / d) is the tangent points' angle from the x axis. Example: r1
                // 80, r2 40 and d 240 give acos(1/6), about 80.4 degrees.
                double angle = Math.Acos((leftPieRadius - rightPieRadius) / (rightCenterX - leftCenterX));
                // Points use y = center - r*sin, so positive angles lie above the center: the
                // upper line uses +angle and the lower line uses -angle.
                PointF upperStart = new PointF((float)(leftCenterX + leftPieRadius * Math.Cos(angle)), (float)(leftCenterY - leftPieRadius * Math.Sin(angle)));
                PointF upperEnd = new PointF((float)(rightCenterX + rightPieRadius * Math.Cos(angle)), (float)(rightCenterY - rightPieRadius * Math.Sin(angle)));
                PointF lowerStart = new PointF((float)(leftCenterX + leftPieRadius * Math.Cos(-angle)), (float)(leftCenterY - leftPieRadius * Math.Sin(-angle)));
                PointF lowerEnd = new PointF((float)(rightCenterX + rightPieRadius * Math.Cos(-angle)), (float)(rightCenterY - rightPieRadius * Math.Sin(-angle)));
                // Slot 0 is centered on 0 degrees, so its offset moves both start points straight
                // right by that percentage of the radius.
                if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(leftPieRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }

                // The lower end sits at clockwise GDI+ angle +angle and the upper end at 360 -
                // angle, which is why those values are looked up among the recorded sectors. The
                // sample found supplies the offset for that end.
                int sector = FindSectorIndex(sectorStarts, sectorSweeps, angle * 180d / Math.PI);
                DataPoint3 sectorPoint = series.mvd().GetSample(leftValues.Length - 1 + sector);
                if (sectorPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(rightPieRadius * sectorPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    // The slice's clockwise mid angle is turned into counter-clockwise radians as
                    // 360 minus it. Example: start 30, sweep 60 gives a mid of 60 and a direction
                    // of 300 degrees, down and right on screen.
                    double direction = (360d - sectorStarts[sector] - sectorSweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(shift * Math.Cos(direction));
                    lowerEnd.Y -= (float)(shift * Math.Sin(direction));
                }

                sector = FindSectorIndex(sectorStarts, sectorSweeps, 360d - angle * 180d / Math.PI);
                sectorPoint = series.mvd().GetSample(leftValues.Length - 1 + sector);
                if (sectorPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(rightPieRadius * sectorPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - sectorStarts[sector] - sectorSweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(shift * Math.Cos(direction));
                    upperEnd.Y -= (float)(shift * Math.Sin(direction));
                }

                PenFactory.ycc(context, upperStart, upperEnd, series.mvj());
                PenFactory.ycc(context, lowerStart, lowerEnd, series.mvj());
            }
            else
            {
                // Here the lines start at the slice's own edges. startAngle is half of slot 0's
                // sweep in radians, and edgeX, edgeY is the slice's upper edge on the main circle.
                startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * Math.PI;
                if (leftCount == 1)
                {
                    startAngle = 0d;
                }
                double edgeX = leftCenterX + leftPieRadius * Math.Cos(startAngle);
                double edgeY = leftCenterY - leftPieRadius * Math.Sin(startAngle);
                double distance = Math.Sqrt(Math.Pow(edgeY - rightCenterY, 2d) + Math.Pow(edgeX - rightCenterX, 2d));
                // The first acos is the angle between the x axis and the line from the edge point
                // to the right center. The second is the angle at the right center between that
                // line and the radius to the tangent point. Their sum places the tangent point at
                // pi - angle around the right center.
                double angle = Math.Acos((rightCenterX - edgeX) / distance) + Math.Acos(rightPieRadius / distance);
                PointF upperStart = new PointF((float)edgeX, (float)edgeY);
                PointF upperEnd = new PointF((float)(rightCenterX + rightPieRadius * Math.Cos(Math.PI - angle)), (float)(rightCenterY - rightPieRadius * Math.Sin(Math.PI - angle)));
                // The lower line mirrors the upper one across the shared center line: -startAngle
                // on the main circle, and angle + pi, the reflection of pi - angle, on the
                // secondary circle.
                PointF lowerStart = new PointF((float)(leftCenterX + leftPieRadius * Math.Cos(-startAngle)), (float)(leftCenterY - leftPieRadius * Math.Sin(-startAngle)));
                PointF lowerEnd = new PointF((float)(rightCenterX + rightPieRadius * Math.Cos(angle + Math.PI)), (float)(rightCenterY - rightPieRadius * Math.Sin(angle + Math.PI)));
                if (firstPoint != null && firstPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(leftPieRadius * firstPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }

                int sector = FindSectorIndex(sectorStarts, sectorSweeps, angle * 180d / Math.PI);
                DataPoint3 sectorPoint = series.mvd().GetSample(leftValues.Length - 1 + sector);
                if (sectorPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(rightPieRadius * sectorPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - sectorStarts[sector] - sectorSweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(shift * Math.Cos(direction));
                    lowerEnd.Y -= (float)(shift * Math.Sin(direction));
                }

                sector = FindSectorIndex(sectorStarts, sectorSweeps, 360d - angle * 180d / Math.PI);
                sectorPoint = series.mvd().GetSample(leftValues.Length - 1 + sector);
                if (sectorPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float shift = (float)(rightPieRadius * sectorPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - sectorStarts[sector] - sectorSweeps[sector] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(shift * Math.Cos(direction));
                    upperEnd.Y -= (float)(shift * Math.Sin(direction));
                }

                PenFactory.ycc(context, upperStart, upperEnd, series.mvj());
                PenFactory.ycc(context, lowerStart, lowerEnd, series.mvj());
            }
        }

        // Data labels.
        SliceLabel label = series.muw();
        // Labels walk angles counter-clockwise with y up, starting at plus half of slot 0's sweep
        // and subtracting each sweep. This mirrors the clockwise fill walk and puts slot 0's mid
        // angle at 0.
        startAngle = leftTotal == 0d ? 0d : Math.Abs(leftValues[0]) / leftTotal * 180d;
        if (leftCount == 1)
        {
            startAngle = 0d;
        }
        float textScale = chart.__nc6f3ac57944a531490cd3990();
        // The first leftValues.Length indices are main-pie slots and the rest are secondary slots.
        // In both ranges the sample index is index - 1, with -1 standing for slot 0.
        for (int index = 0; index < leftValues.Length + rightValues.Length; index++)
        {
            DataPoint3 point = null;
            double explosion = 0d;
            if (index == 0)
            {
                if (firstPoint != null)
                {
                    point = firstPoint;
                }
            }
            else
            {
                point = samples.GetSample(index - 1);
            }
            // A point's own label settings replace the series ones, and its offset becomes a
            // fraction. If firstPoint is null, slot 0 keeps the series label and gets no offset.
            if (point != null)
            {
                label = point.ydv();
                explosion = point.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            }

            float fontSize;
            // The font size is 0.2 or 0.175 of a chart value, chosen by the label flag.
            if (!label.abmg().agzg().aykb())
            {
                fontSize = chart.__nd4735e3a265e16eee03f5971() * 0.2f;
            }
            else
            {
                fontSize = chart.__nd4735e3a265e16eee03f5971() * 0.175f;
            }

            // Text is measured with the slice's share of the total, the same ratio it is drawn with.
            double ratio = total == 0d ? 0.01 : (index < leftCount ? leftValues[index] : rightValues[index - leftCount]) / total;
            SizeF textSize = MeasureCellText(context, chart.ahbx(), seriesIndex, index - 1, ratio, fontSize, textScale, leftValues[0]);
            double radius;
            double offset;
            if (index < leftCount)
            {
                // Main-pie sweeps are shares of leftTotal, while ratio is always a share of total.
                // Example: slot 0 of 30 gives sweep 90 and ratio 0.25.
                ratio = total == 0d ? 0.01 : leftValues[index] / total;
                sweep = leftTotal == 0d ? 0d : leftValues[index] / leftTotal * 360d;
                radius = leftPieRadius;
                offset = leftPieRadius * explosion;
            }
            else
            {
                ratio = total == 0d ? 0.01 : rightValues[index - leftCount] / total;
                // The first secondary slot resets the walk to minus half of slot 0's sweep, which
                // matches the secondary fill's GDI+ start of plus half. With 30 of 120, -45 here
                // is 45 there.
                if (index == leftCount)
                {
                    startAngle = leftTotal == 0d ? 0d : -Math.Abs(leftValues[0]) / leftTotal * 180d;
                    if (leftCount == 1)
                    {
                        startAngle = 0d;
                    }
                }
                // A secondary value of 15 with rightTotal 30 gets a 180 degree sweep, while its
                // ratio is 15/120.
                sweep = rightTotal == 0d ? 0d : rightValues[index - leftCount] / rightTotal * 360d;
                radius = rightPieRadius;
                offset = rightPieRadius * explosion;
            }

            // Zero slices get no label and do not move the angle.
            if (sweep == 0d)
            {
                continue;
            }

            // In C#, % keeps the sign of startAngle, so midAngle can be negative; the trigonometry
            // below accepts that.
            double midAngle = (startAngle - sweep / 2d) % 360d;
            double angle = midAngle * Math.PI / 180d;
            double distance;
            double labelX;
            double labelY;
            switch (label.__n7902699be42c8a8e46fbbb45())
            {
                // The box is shifted by half its size so it centers on the point. Height is added
                // because y still points up here.
                case LabelPosition2.Center:
                    distance = offset + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    labelX -= textSize.Width / 2f;
                    labelY += textSize.Height / 2f;
                    break;
                case LabelPosition2.InsideEnd:
                    distance = offset + radius * 0.97;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetLabelByArc(ref labelX, ref labelY, midAngle, textSize);
                    break;
                case LabelPosition2.OutsideEnd:
                default:
                    distance = offset + radius * 1.03;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    OffsetLabelByQuadrant(ref labelX, ref labelY, midAngle, textSize);
                    // Custom has no case of its own, so it starts from the outside-end placement.
                    // Each adjustment applies only when its getter returns false: the angle turns
                    // clockwise by the label's degrees, and the distance grows by radius times the
                    // value over 500, so 100 adds a fifth of the radius. The quadrant offset still
                    // uses the original midAngle.
                    if (label.__n7902699be42c8a8e46fbbb45() == LabelPosition2.Custom)
                    {
                        if (!label.abmg().__n19581e27de7ced00ff1ce50b())
                        {
                            angle -= label.abmg().__ne7f6c011776e8db7cd330b54() * Math.PI / 180d;
                            angle %= 2d * Math.PI;
                        }
                        if (!label.abmg().__neb1e33e8a81b697b75855af6())
                        {
                            distance += radius * label.abmg().__n7902699be42c8a8e46fbbb45() / 500d;
                        }
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        OffsetLabelByQuadrant(ref labelX, ref labelY, midAngle, textSize);
                    }
                    break;
            }

            // Offsets so far are relative to a pie center with y up. Adding x and subtracting y
            // converts them to screen coordinates around the owning pie's center.
            if (index < leftCount)
            {
                labelX = leftCenterX + labelX;
                labelY = leftCenterY - labelY;
            }
            else
            {
                labelX = rightCenterX + labelX;
                labelY = rightCenterY - labelY;
            }

            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, textSize.Width, textSize.Height);
            DrawCellText(context, chart, seriesIndex, index - 1, ratio, labelBounds, leftValues[0]);
            // Only drawn slices advance the walk, keeping each label aligned with its slice.
            startAngle -= sweep;
        }
    }
}
