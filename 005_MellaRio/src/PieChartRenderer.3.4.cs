/*
 * Draws a pie chart with a second pie to its right: the leading points are slices of the left pie,
 * and the trailing points are summed into one extra slice of that pie and shown one by one in the
 * right pie. DrawPieSlices first splits the absolute point values into two arrays, with slot 0 of
 * the primary array holding the sum of the secondary ones. It then makes four drawing passes
 * (primary fills, primary outlines, secondary fills, secondary outlines), and each pass restarts
 * its angle from the same formula. The secondary outline pass records each slice's angles so that
 * optional connector lines can join the aggregate slice to the right pie. A last pass places one
 * label per slice, the aggregate slice included.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Each pie's radius is its layout extent scaled down by a chart percentage. The primary pie is
    /// drawn at the left of bounds and the secondary at the right, both centred vertically. The
    /// aggregate slice is rotated to be centred on 0 degrees, so it faces the secondary pie.
    /// </summary>
    private static void DrawPieSlices(RenderContext context, LayoutContext layout, Rectangle bounds, ChartData chart)
    {
        int primaryExtent = layout.ahbs();
        int secondaryExtent = layout.ahbu();
        layout.ahbv();
        DataPoint2 otherPoint = chart.muf();
        // The primary centre is one extent in from the left edge and the secondary centre one
        // extent in from the right edge, so each circle of radius extent would touch its side of
        // bounds.
        int primaryCenterX = bounds.X + primaryExtent;
        int primaryCenterY = bounds.Y + bounds.Height / 2;
        int secondaryCenterX = bounds.X + bounds.Width - secondaryExtent;
        int secondaryCenterY = bounds.Y + bounds.Height / 2;
        layout.ahbh();
        int seriesIndex = chart.muz();
        SliceCollection points = chart.muo();
        int pointCount = points.Count;
        int primaryCount = 0;
        int secondaryCount = 0;

        // With one point, that point lands in secondaryValues[0] and becomes the aggregate too, so
        // each pie shows one full-circle slice.
        if (pointCount == 1)
        {
            primaryCount = 1;
            secondaryCount = 1;
        }
        else
        {
            // When the setting is off or not positive, a third of the points goes to the secondary
            // pie. Otherwise the configured count is used, capped at pointCount; a cap of
            // pointCount leaves primaryCount at 1, so every point is secondary.
            if ((int)chart.__n3d914f9348c9cc0ff8a79716() == 0 || chart.__n73475cb40a568e8da8a045ce() <= 0d)
            {
                secondaryCount = MathHelper.ayia(pointCount / 3f);
            }
            else
            {
                secondaryCount = (int)chart.__n73475cb40a568e8da8a045ce();
                if (secondaryCount > pointCount)
                {
                    secondaryCount = pointCount;
                }
            }
            // The extra slot is index 0, which holds the aggregate of the secondary values.
            // Example: 6 points and a count of 2 give primaryCount 5.
            primaryCount = pointCount - secondaryCount + 1;
        }

        double[] primaryValues = new double[primaryCount];
        double[] secondaryValues = new double[secondaryCount];
        double primaryTotal = 0d;
        double secondaryTotal = 0d;
        double absoluteTotal = 0d;
        // With primaryCount 5, points 0 to 3 fill primaryValues[1..4] and points 4 and 5 fill
        // secondaryValues[0..1]. Negative values count by their magnitude.
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 < primaryCount)
            {
                primaryValues[index + 1] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                primaryTotal += primaryValues[index + 1];
            }
            else
            {
                secondaryValues[index + 1 - primaryCount] = Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
                secondaryTotal += secondaryValues[index + 1 - primaryCount];
            }
            absoluteTotal += Math.Abs(points.__n5feceb66ffc86f38d952786c(index).__n8527a891e224136950ff32ca());
        }
        primaryValues[0] = secondaryTotal;
        // After this, primaryTotal covers the aggregate and every primary value, so it matches
        // absoluteTotal, the sum of all magnitudes.
        primaryTotal += secondaryTotal;

        // Rotates back by half the aggregate slice so that slice is centred on 0 degrees. Example:
        // aggregate 25 of 100 gives a 90 degree slice starting at -45, which spans -45 to 45.
        double startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        // A single primary slice is a full circle, so the rotation is not needed.
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // Example: extent 100 and a chart percentage of 20 give a radius of 100 / 1.2, about 83.3,
        // which leaves room for the percentage beyond the radius.
        double primaryRadius = (double)primaryExtent / (double)(1f + chart.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF primaryRect = new RectangleF((float)(primaryCenterX - primaryRadius), (float)(primaryCenterY - primaryRadius), (float)(2d * primaryRadius), (float)(2d * primaryRadius));
        // reverseAngle runs the same path with the opposite sign and is passed with startAngle to
        // AdjustLabelPosition.
        double reverseAngle = -startAngle;
        Color color;

        // Fill pass over the primary pie. Slot 0 maps to otherPoint, and slot i maps to point i -
        // 1.
        for (int index = 0; index < primaryValues.Length; index++)
        {
            DataPoint2 slicePoint = null;
            // Zero slices are skipped and do not advance startAngle, so the next slice starts
            // where the last drawn one ended.
            if (primaryValues[index] == 0d)
            {
                continue;
            }
            if (index == 0)
            {
                // The aggregate slice takes the palette entry just past the real points, at index
                // pointCount, so its colour differs from the points' own.
                color = layout.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).umz(pointCount);
                if (otherPoint != null)
                {
                    // Writes the colour into otherPoint's fill settings so the brush made from
                    // them below uses that colour.
                    otherPoint.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(color);
                    slicePoint = otherPoint;
                }
            }
            else
            {
                slicePoint = points.owb(index - 1);
                color = layout.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).umz(index - 1);
            }
            sweepAngle = ComputeAngle(primaryValues[index], primaryTotal);
            // When the computed sweep is 0, a minimal sweep of 0.001 degrees is used in its place.
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (slicePoint != null && slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                AdjustLabelPosition(slicePoint, primaryRect, startAngle, (float)sweepAngle, reverseAngle);
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height, (float)startAngle, (float)sweepAngle);
            Brush brush;
            // Without a point there are no fill settings, so a plain solid brush is used.
            // Otherwise the brush is built from the point's fill over the slice's outline bounds.
            if (slicePoint == null)
            {
                brush = new SolidBrush(color);
            }
            else
            {
                RectangleF sliceBounds = PieOutlineBounds(primaryRect, (float)startAngle, (float)sweepAngle);
                brush = BrushFactory.CreateBrush(slicePoint.__nd4735e3a265e16eee03f5971(), sliceBounds);
            }
            context.__n5feceb66ffc86f38d952786c(brush, slicePath);
            if (brush != null)
            {
                brush.Dispose();
            }
            // Uses the same condition as the AdjustLabelPosition call before drawing, so the two
            // calls happen together or not at all.
            if (slicePoint != null && slicePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            // Drawing runs clockwise in GDI+ degrees, so each slice starts where the previous one
            // ended.
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Outline pass, run after the fills so the outlines lie on top. It restarts from the same
        // start angle so the edges line up with the fills.
        startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        reverseAngle = -startAngle;

        for (int index = 0; index < primaryValues.Length; index++)
        {
            DataPoint2 outlinePoint = null;
            if (primaryValues[index] == 0d)
            {
                continue;
            }
            if (index == 0)
            {
                // The aggregate outline is black, and this colour is written into otherPoint's
                // line settings so the pen made from them matches.
                color = Color.Black;
                if (otherPoint != null)
                {
                    otherPoint.ydf().ayjk(color);
                    outlinePoint = otherPoint;
                }
            }
            else
            {
                outlinePoint = points.owb(index - 1);
                color = outlinePoint.ydf().__n5feceb66ffc86f38d952786c();
            }
            // Points with line settings get a pen built from them; the aggregate without a point
            // gets a plain pen in the chosen colour.
            Pen pen = outlinePoint == null ? new Pen(color) : ShapeDrawer.CreatePen(outlinePoint.ydf());
            sweepAngle = ComputeAngle(primaryValues[index], primaryTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (outlinePoint != null && outlinePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                AdjustLabelPosition(outlinePoint, primaryRect, startAngle, (float)sweepAngle, reverseAngle);
            }
            GraphicsPath outlinePath = new GraphicsPath();
            // A full 360 degree slice is outlined as an arc only, so no radius line is drawn from
            // the centre.
            if (sweepAngle == 360d)
            {
                outlinePath.AddArc(primaryRect, (float)startAngle, (float)sweepAngle);
            }
            else
            {
                outlinePath.AddPie(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height, (float)startAngle, (float)sweepAngle);
            }
            context.__n5feceb66ffc86f38d952786c(pen, outlinePath);
            if (outlinePoint != null && outlinePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // The secondary pie starts at +half the aggregate angle. Example: aggregate 25 of 100
        // gives +45 degrees, the lower edge of the aggregate slice on screen.
        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        // Scaled by the same chart percentage as the primary radius.
        double secondaryRadius = (double)secondaryExtent / (double)(1f + chart.__nd59eced1ded07f84c145592f() / 100f);
        RectangleF secondaryRect = new RectangleF((float)(secondaryCenterX - secondaryRadius), (float)(secondaryCenterY - secondaryRadius), (float)(2d * secondaryRadius), (float)(2d * secondaryRadius));
        reverseAngle = -startAngle;

        for (int index = 0; index < secondaryValues.Length; index++)
        {
            if (secondaryValues[index] == 0d)
            {
                continue;
            }
            // Maps back to the source point. With primaryCount 5, secondary slot 0 is point 4 and
            // slot 1 is point 5.
            int pointIndex = primaryValues.Length - 1 + index;
            color = layout.__n7902699be42c8a8e46fbbb45(chart.__n0b918943df0962bc7a1824c0()).umz(pointIndex);
            DataPoint2 secondaryPoint = points.owb(pointIndex);
            // Angles are relative to secondaryTotal, so the secondary slices fill a whole circle
            // of their own.
            sweepAngle = ComputeAngle(secondaryValues[index], secondaryTotal);
            if (sweepAngle == 0d)
            {
                sweepAngle = 0.001;
            }
            if (secondaryPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                AdjustLabelPosition(secondaryPoint, secondaryRect, startAngle, (float)sweepAngle, reverseAngle);
            }
            GraphicsPath secondaryPath = new GraphicsPath();
            secondaryPath.AddPie(secondaryRect.X, secondaryRect.Y, secondaryRect.Width, secondaryRect.Height, (float)startAngle, (float)sweepAngle);
            RectangleF secondaryBounds = PieOutlineBounds(secondaryRect, (float)startAngle, (float)sweepAngle);
            using (Brush secondaryBrush = BrushFactory.CreateBrush(secondaryPoint.__nd4735e3a265e16eee03f5971(), secondaryBounds))
            {
                context.__n5feceb66ffc86f38d952786c(secondaryBrush, secondaryPath);
            }
            if (secondaryPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
            {
                context.__n4e07408562bedb8b60ce05c1();
            }
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 360d / 2d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        reverseAngle = -startAngle;
        // The arrays are filled by the outline pass for the connector lookup. Skipped zero slices
        // keep 0 for both angles.
        double[] secondaryStartAngles = new double[secondaryValues.Length];
        double[] secondarySweepAngles = new double[secondaryValues.Length];

        for (int index = 0; index < secondaryValues.Length; index++)
        {
            if (secondaryValues[index] == 0d)
            {
                continue;
            }
            int outlineIndex = primaryValues.Length - 1 + index;
            DataPoint2 secondaryOutlinePoint = points.owb(outlineIndex);
            using (Pen secondaryPen = ShapeDrawer.CreatePen(secondaryOutlinePoint.ydf()))
            {
                sweepAngle = ComputeAngle(secondaryValues[index], secondaryTotal);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                if (secondaryOutlinePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    AdjustLabelPosition(secondaryOutlinePoint, secondaryRect, startAngle, (float)sweepAngle, reverseAngle);
                }
                GraphicsPath secondaryOutlinePath = new GraphicsPath();
                if (sweepAngle == 360d)
                {
                    secondaryOutlinePath.AddArc(secondaryRect, (float)startAngle, (float)sweepAngle);
                }
                else
                {
                    secondaryOutlinePath.AddPie(secondaryRect.X, secondaryRect.Y, secondaryRect.Width, secondaryRect.Height, (float)startAngle, (float)sweepAngle);
                }
                context.__n5feceb66ffc86f38d952786c(secondaryPen, secondaryOutlinePath);
                if (secondaryOutlinePoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    context.__n4e07408562bedb8b60ce05c1();
                }
            }
            // Records the angle actually drawn, including the 0.001 degree minimum.
            secondaryStartAngles[index] = startAngle;
            secondarySweepAngles[index] = sweepAngle;
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Connector lines are drawn only when the chart flag is set and there is something to
        // divide by.
        if (chart.__nc6f3ac57944a531490cd3990() && primaryTotal != 0d)
        {
            // The aggregate slice covers more than half the primary pie, so its edges lie behind
            // the primary centre and the lines follow the circles' common outer tangents instead.
            if (Math.Abs(primaryValues[0]) / primaryTotal * 2d * Math.PI > Math.PI)
            {
                // This angle is the outer common tangent of the two circles. It needs
                // |primaryRadius - secondaryRadius| to be no more than the centre distance, or
                // Acos returns NaN.
                double connectorAngle = Math.Acos((primaryRadius - secondaryRadius) / (secondaryCenterX - primaryCenterX));
                // Angles here are counter-clockwise radians and y is subtracted from the centre. A
                // positive angle is therefore above the centre on screen and -connectorAngle is
                // below it.
                PointF upperStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(connectorAngle)), (float)(primaryCenterY - primaryRadius * Math.Sin(connectorAngle)));
                PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(connectorAngle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(connectorAngle)));
                PointF lowerStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-connectorAngle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-connectorAngle)));
                PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(-connectorAngle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(-connectorAngle)));
                // The aggregate slice is centred on 0 degrees, so exploding it moves it straight
                // right and only X changes, by primaryRadius times the percentage over 100.
                if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float explosion = (float)(primaryRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += explosion;
                    lowerStart.X += explosion;
                }
                // As a clockwise GDI+ angle, +connectorAngle degrees points below the axis. The
                // slice found there is the one under the lower end point, which moves if that
                // slice is exploded.
                int arcIndex = FindContainingArc(secondaryStartAngles, secondarySweepAngles, connectorAngle * 180d / Math.PI);
                DataPoint2 arcPoint = chart.muo().owb(primaryValues.Length - 1 + arcIndex);
                if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    // Converts the slice's clockwise mid-angle in degrees to counter-clockwise
                    // radians, matching the subtracted y below.
                    double direction = (360d - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(offset * Math.Cos(direction));
                    lowerEnd.Y -= (float)(offset * Math.Sin(direction));
                }
                // 360 minus the angle is the mirror image above the axis and gives the slice under
                // the upper end point.
                arcIndex = FindContainingArc(secondaryStartAngles, secondarySweepAngles, 360d - connectorAngle * 180d / Math.PI);
                arcPoint = chart.muo().owb(primaryValues.Length - 1 + arcIndex);
                if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(offset * Math.Cos(direction));
                    upperEnd.Y -= (float)(offset * Math.Sin(direction));
                }
                ShapeDrawer.DrawLine(context, upperStart, upperEnd, chart.muu());
                ShapeDrawer.DrawLine(context, lowerStart, lowerEnd, chart.muu());
            }
            else
            {
                // The start points are the two straight edges of the aggregate slice. startAngle
                // is now half its angle in radians: 25 of 100 gives π/4.
                startAngle = Math.Abs(primaryValues[0]) / primaryTotal * Math.PI;
                if (primaryCount == 1)
                {
                    startAngle = 0d;
                }
                double startX = primaryCenterX + primaryRadius * Math.Cos(startAngle);
                double startY = primaryCenterY - primaryRadius * Math.Sin(startAngle);
                double centerDistance = Math.Sqrt(Math.Pow(startY - secondaryCenterY, 2d) + Math.Pow(startX - secondaryCenterX, 2d));
                // Adds the direction from the start point to the secondary centre and
                // acos(secondaryRadius / centerDistance), the angle at the centre between the line
                // to an outside point and the radius to its tangent point. This needs the start
                // point to lie outside the secondary circle.
                double connectorAngle = Math.Acos((secondaryCenterX - startX) / centerDistance) + Math.Acos(secondaryRadius / centerDistance);
                PointF upperStart = new PointF((float)startX, (float)startY);
                PointF upperEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(Math.PI - connectorAngle)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(Math.PI - connectorAngle)));
                PointF lowerStart = new PointF((float)(primaryCenterX + primaryRadius * Math.Cos(-startAngle)), (float)(primaryCenterY - primaryRadius * Math.Sin(-startAngle)));
                PointF lowerEnd = new PointF((float)(secondaryCenterX + secondaryRadius * Math.Cos(connectorAngle + Math.PI)), (float)(secondaryCenterY - secondaryRadius * Math.Sin(connectorAngle + Math.PI)));
                if (otherPoint != null && otherPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float explosion = (float)(primaryRadius * otherPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    upperStart.X += explosion;
                    lowerStart.X += explosion;
                }
                int arcIndex = FindContainingArc(secondaryStartAngles, secondarySweepAngles, connectorAngle * 180d / Math.PI);
                DataPoint2 arcPoint = chart.muo().owb(primaryValues.Length - 1 + arcIndex);
                if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    lowerEnd.X += (float)(offset * Math.Cos(direction));
                    lowerEnd.Y -= (float)(offset * Math.Sin(direction));
                }
                arcIndex = FindContainingArc(secondaryStartAngles, secondarySweepAngles, 360d - connectorAngle * 180d / Math.PI);
                arcPoint = chart.muo().owb(primaryValues.Length - 1 + arcIndex);
                if (arcPoint.__n785f3ec7eb32f30b90cd0fcf() > 0f)
                {
                    float offset = (float)(secondaryRadius * arcPoint.__n785f3ec7eb32f30b90cd0fcf() / 100d);
                    double direction = (360d - secondaryStartAngles[arcIndex] - secondarySweepAngles[arcIndex] / 2d) * Math.PI / 180d % (2d * Math.PI);
                    upperEnd.X += (float)(offset * Math.Cos(direction));
                    upperEnd.Y -= (float)(offset * Math.Sin(direction));
                }
                ShapeDrawer.DrawLine(context, upperStart, upperEnd, chart.muu());
                ShapeDrawer.DrawLine(context, lowerStart, lowerEnd, chart.muu());
            }
        }

        // The chart's label settings are the default, and each point's own settings replace them.
        LabelInfo labelInfo = chart.muh();
        // Labels use counter-clockwise degrees and step downward. Starting at +half the aggregate
        // angle puts the aggregate label's mid-angle at 0, matching the clockwise fills.
        startAngle = primaryTotal == 0d ? 0d : Math.Abs(primaryValues[0]) / primaryTotal * 180d;
        if (primaryCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float layoutScale = layout.__nc6f3ac57944a531490cd3990();

        // Runs over primaryCount + secondaryCount = pointCount + 1 slots: slot 0 is the aggregate,
        // and slot i is point i - 1 in either pie.
        for (int index = 0; index < primaryValues.Length + secondaryValues.Length; index++)
        {
            DataPoint2 labelPoint = index == 0 ? otherPoint : points.owb(index - 1);
            double explosionRatio = 0d;
            if (labelPoint != null)
            {
                // When labelPoint is null, the settings from the previous point, or the chart
                // defaults for slot 0, stay in use.
                labelInfo = labelPoint.ydg();
                explosionRatio = labelPoint.__n785f3ec7eb32f30b90cd0fcf() / 100f;
            }
            float textScale = labelInfo.ablr().agyq().ayjj()
                ? layout.__nd4735e3a265e16eee03f5971() * 0.175f
                : layout.__nd4735e3a265e16eee03f5971() * 0.2f;
            // With all values zero the ratio falls back to 0.01. The cell index passed is index -
            // 1, which is -1 for the aggregate slot.
            double valueRatio = absoluteTotal == 0d ? 0.01 : (index < primaryCount ? primaryValues[index] : secondaryValues[index - primaryCount]) / absoluteTotal;
            SizeF labelSize = MeasureCellText(context, layout.ahbh(), seriesIndex, index - 1, valueRatio, textScale, layoutScale, primaryValues[0]);
            double radius;
            double explosionOffset;

            if (index < primaryCount)
            {
                valueRatio = absoluteTotal == 0d ? 0.01 : primaryValues[index] / absoluteTotal;
                sweepAngle = primaryTotal == 0d ? 0d : primaryValues[index] / primaryTotal * 360d;
                radius = primaryRadius;
                explosionOffset = primaryRadius * explosionRatio;
            }
            else
            {
                valueRatio = absoluteTotal == 0d ? 0.01 : secondaryValues[index - primaryCount] / absoluteTotal;
                // At the first secondary slot the angle restarts at -half the aggregate angle.
                // This is the +half GDI+ start used for the secondary fills, seen with y flipped.
                if (index == primaryCount)
                {
                    startAngle = primaryTotal == 0d ? 0d : -Math.Abs(primaryValues[0]) / primaryTotal * 180d;
                    if (primaryCount == 1)
                    {
                        startAngle = 0d;
                    }
                }
                sweepAngle = secondaryTotal == 0d ? 0d : secondaryValues[index - primaryCount] / secondaryTotal * 360d;
                radius = secondaryRadius;
                explosionOffset = secondaryRadius * explosionRatio;
            }

            // Zero slices get no label and do not move startAngle.
            if (sweepAngle == 0d)
            {
                continue;
            }

            // Mid-angle of the slice, stepping backwards from startAngle. Example: startAngle 45
            // with a 90 degree sweep gives 0.
            double midAngle = (startAngle - sweepAngle / 2d) % 360d;
            double labelRadians = midAngle * Math.PI / 180d;
            double distance;
            double labelX;
            double labelY;
            switch (labelInfo.__n7902699be42c8a8e46fbbb45())
            {
                // Half a radius out. The Y offset of half the height becomes the top edge once it
                // is subtracted from the centre, so the text is centred on the point.
                case LabelPosition.Center:
                    distance = explosionOffset + radius * 0.5;
                    labelX = distance * Math.Cos(labelRadians);
                    labelY = distance * Math.Sin(labelRadians);
                    labelX -= labelSize.Width / 2f;
                    labelY += labelSize.Height / 2f;
                    break;
                // Just inside the rim, at 97% of the radius plus the explosion offset.
                case LabelPosition.InsideEnd:
                    distance = explosionOffset + radius * 0.97;
                    labelX = distance * Math.Cos(labelRadians);
                    labelY = distance * Math.Sin(labelRadians);
                    AdjustLabelAnchor(ref labelX, ref labelY, midAngle, labelSize);
                    break;
                // Just outside the rim, at 103% of the radius. Custom positions then rotate by a
                // degree value and push outward.
                default:
                    distance = explosionOffset + radius * 1.03;
                    labelX = distance * Math.Cos(labelRadians);
                    labelY = distance * Math.Sin(labelRadians);
                    AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    if (labelInfo.__n7902699be42c8a8e46fbbb45() == LabelPosition.Custom)
                    {
                        if (!labelInfo.ablr().__n19581e27de7ced00ff1ce50b())
                        {
                            labelRadians -= labelInfo.ablr().__ne7f6c011776e8db7cd330b54() * Math.PI / 180d;
                            labelRadians %= 2d * Math.PI;
                        }
                        if (!labelInfo.ablr().__neb1e33e8a81b697b75855af6())
                        {
                            // Example: a value of 100 adds a fifth of the radius.
                            distance += radius * labelInfo.ablr().__n7902699be42c8a8e46fbbb45() / 500d;
                        }
                        labelX = distance * Math.Cos(labelRadians);
                        labelY = distance * Math.Sin(labelRadians);
                        AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                    }
                    break;
            }

            // Labels were placed around the origin and are now moved to their pie's centre, with y
            // flipped to screen coordinates.
            if (index < primaryCount)
            {
                labelX = primaryCenterX + labelX;
                labelY = primaryCenterY - labelY;
            }
            else
            {
                labelX = secondaryCenterX + labelX;
                labelY = secondaryCenterY - labelY;
            }
            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawCellText(context, layout, seriesIndex, index - 1, valueRatio, labelRect, primaryValues[0]);
            // Steps to the next slice in the same downward direction used for midAngle.
            startAngle -= sweepAngle;
        }
    }
}
