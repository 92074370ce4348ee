/*
 * Draws a chart made of two pies, where the trailing data points are split off into a second pie
 * on the right. On the left pie, slot 0 is one aggregate slice holding the sum of those split-off
 * values. The single method computes the split, then makes four drawing passes: left-pie fills,
 * left-pie outlines, right-pie fills, and right-pie outlines. The last pass records each right-pie
 * slice's angles, and the connecting series lines use them to find which slice they meet. Labels
 * for the aggregate slot and for every data point are drawn last, using the same angle layout.
 */
using System;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// The left pie is drawn with GDI+ angles, clockwise from the positive x-axis, and its
    /// aggregate slice is centred on 0°, facing the right pie. Zero-value slices are skipped in
    /// every pass without advancing the angle, so the fill and outline passes stay aligned.
    /// </summary>
    private static void DrawPieChart(RenderContext2 context, ChartModel4 view, System.Drawing.Rectangle plotArea, ChartModel3 chart)
    {
        // These sizes act as each pie's outer radius before explosion shrinks it.
        int firstSize = view.GetFirstPieSize();
        int secondSize = view.GetSecondPieSize();

        double[] firstValues;
        double[] secondValues;
        view.GetPieGap();
        DataPoint3 otherPoint = chart.GetOtherPoint();
        // The left pie's centre sits firstSize in from the plot's left edge and the right pie's
        // centre sits secondSize in from its right edge, so at full radius each pie touches its
        // side of the plot; both are vertically centred.
        int firstCenterX = plotArea.X + firstSize;
        int firstCenterY = plotArea.Y + plotArea.Height / 2;
        int secondCenterX = plotArea.X + plotArea.Width - secondSize;
        int secondCenterY = plotArea.Y + plotArea.Height / 2;

        view.GetDataSource();
        int labelFlags = chart.GetLabelFlags();

        DataPointCollection2 points = chart.GetPoints();
        int pointCount = points.Count;

        // secondCount is how many trailing points move to the right pie; firstCount then counts
        // the left pie's own points plus one aggregate slot.
        int firstCount = 0;
        int secondCount = 0;
        // A single point becomes the aggregate slot plus a right pie holding only that point; the
        // shared formula below also yields firstCount 1 here.
        if (pointCount == 1)
        {
            firstCount = 1;
            secondCount = 1;
        }
        else if (chart.GetSplitType() == PieSplitType.Auto || chart.GetSplitValue() <= 0d)
        {
            // In automatic mode, a third of the points, rounded up, go to the right pie; for
            // example, 7 points give ceil(2.33) = 3.
            secondCount = MathHelper.CeilingToInt((float)pointCount / 3f);
        }
        else
        {
            // An explicit split value is truncated to an int and clamped so it never exceeds the
            // number of points.
            secondCount = (int)chart.GetSplitValue();
            if (secondCount > pointCount)
            {
                secondCount = pointCount;
            }
        }
        // Example: 7 points with 3 split off gives 7 - 3 + 1 = 5, which is four own slices plus
        // the aggregate at index 0.
        firstCount = pointCount - secondCount + 1;

        firstValues = new double[firstCount];
        secondValues = new double[secondCount];
        double firstTotal = 0d;
        double secondTotal = 0d;
        double grandTotal = 0d;
        // Points whose index + 1 is below firstCount fill firstValues[1..]; the rest fill
        // secondValues from 0. With firstCount 5, points 0 to 3 go to firstValues[1..4] and points
        // 4 to 6 go to secondValues[0..2]. Negative values count by their magnitude.
        for (int index = 0; index < pointCount; index++)
        {
            if (index + 1 < firstCount)
            {
                firstValues[index + 1] = Math.Abs(points.GetPoint(index).GetValue());
                firstTotal = firstTotal + firstValues[index + 1];
            }
            else
            {
                secondValues[index + 1 - firstCount] = Math.Abs(points.GetPoint(index).GetValue());
                secondTotal += secondValues[index + 1 - firstCount];
            }
            // grandTotal sums every point once, without the aggregate slot, so label ratios are
            // shares of the whole series.
            grandTotal += Math.Abs(points.GetPoint(index).GetValue());
        }
        // The aggregate slot holds the right pie's total, and adding it to firstTotal makes the
        // left pie's slices sum to 360°.
        firstValues[0] = secondTotal;
        firstTotal += secondTotal;

        double startAngle = 0d;
        if (firstTotal != 0d)
        {
            // The aggregate slice is centred on 0°; for example, an aggregate of 30 out of a
            // firstTotal of 120 sweeps 90°, so it starts at -45°.
            startAngle = (-Math.Abs(firstValues[0]) / firstTotal) * 360d / 2d;
        }
        else
        {
            startAngle = 0d;
        }

        if (firstCount == 1)
        {
            // With only the aggregate slot there is nothing to centre, so the full circle starts
            // at 0°.
            startAngle = 0d;
        }
        double sweepAngle = 0d;
        // The radius is reduced by the chart's explosion percentage; for example, a size of 100
        // with explosion 25 gives 100 / 1.25 = 80.
        double firstRadius = (double)firstSize / (1f + (float)chart.GetExplosion() / 100f);
        System.Drawing.RectangleF firstBounds = new System.Drawing.RectangleF((float)(firstCenterX - firstRadius), (float)(firstCenterY - firstRadius), (float)(2d * firstRadius), (float)(2d * firstRadius));
        // offsetAngle runs opposite to startAngle and is passed to ApplyExplosion alongside it.
        double offsetAngle = -startAngle;
        int sliceIndex = 0;
        // First pass: fill each left-pie slice in order, starting with the aggregate slot.
        while (sliceIndex < firstValues.Length)
        {
            DataPoint3 point = null;
            System.Drawing.Color color = System.Drawing.Color.Empty;
            if (firstValues[sliceIndex] != 0d)
            {
                if (sliceIndex == 0)
                {
                    // The aggregate takes the palette colour at index pointCount, past the indices
                    // used by the data points; that colour is also written into otherPoint's fill
                    // so its brush matches.
                    color = view.GetPalette(chart.GetColorScheme()).GetColor(pointCount);
                    if (otherPoint != null)
                    {
                        otherPoint.GetFill().SetColor(color);
                        point = otherPoint;
                    }
                }
                else
                {
                    // Slot n on the left pie corresponds to data point n - 1 and palette colour n
                    // - 1.
                    point = points.GetAt(sliceIndex - 1);
                    color = view.GetPalette(chart.GetColorScheme()).GetColor(sliceIndex - 1);
                }

                sweepAngle = ComputeSweepAngle(firstValues[sliceIndex], firstTotal);
                if (sweepAngle == 0d)
                {
                    // A non-zero value whose computed sweep comes back as zero still gets a tiny
                    // slice, so the pie path is not degenerate.
                    sweepAngle = 0.001;
                }
                // RestoreState is called further down under the same condition, which keeps each
                // ApplyExplosion paired with one restore per slice.
                if (point != null && point.GetExplosion() > 0f)
                {
                    ApplyExplosion(point, firstBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), offsetAngle);
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
                System.Drawing.Brush brush = null;
                // A slot backed by a data point uses that point's fill format sized to the slice's
                // outline bounds; an aggregate without otherPoint falls back to a solid palette
                // colour.
                if (point != null)
                {
                    System.Drawing.RectangleF outline = GetPieOutlineBounds(firstBounds, (float)startAngle, (float)sweepAngle);
                    brush = BrushFactory.CreateBrush(point.GetFill(), outline);
                }
                else
                {
                    brush = new System.Drawing.SolidBrush(color);
                }
                // The brush is disposed in finally so it is released even if filling the path
                // throws.
                try
                {
                    context.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        ((System.IDisposable)brush).Dispose();
                    }
                }
                if (point != null && point.GetExplosion() > 0f)
                {
                    context.RestoreState();
                }
                // The next slice starts where this one ended.
                startAngle += sweepAngle;
                offsetAngle -= sweepAngle;
            }
            sliceIndex++;
        }

        // Start angles are recomputed exactly as for the fill pass, so the outlines trace the same
        // slices.
        if (firstTotal != 0d)
        {
            startAngle = -Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else
        {
            startAngle = 0d;
        }

        if (firstCount == 1)
        {
            startAngle = 0d;
        }
        offsetAngle = -startAngle;
        int outlineIndex = 0;
        // Second pass: outline the left-pie slices.
        while (outlineIndex < firstValues.Length)
        {
            DataPoint3 point = null;
            System.Drawing.Color color = System.Drawing.Color.Empty;
            if (firstValues[outlineIndex] != 0d)
            {
                if (outlineIndex == 0)
                {
                    // The aggregate border is black, and that colour is also stored on
                    // otherPoint's border so the pen built from it matches.
                    color = System.Drawing.Color.Black;
                    if (otherPoint != null)
                    {
                        otherPoint.GetBorder().SetColor(color);
                        point = otherPoint;
                    }
                }
                else
                {
                    point = points.GetAt(outlineIndex - 1);
                    color = point.GetBorder().GetColor();
                }

                System.Drawing.Pen pen = null;
                if (point != null)
                {
                    pen = LineRenderer.CreatePen(point.GetBorder());
                }
                else
                {
                    pen = new System.Drawing.Pen(color);
                }

                sweepAngle = ComputeSweepAngle(firstValues[outlineIndex], firstTotal);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                if (point != null && point.GetExplosion() > 0f)
                {
                    ApplyExplosion(point, firstBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), offsetAngle);
                }
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // A full 360° slice is outlined as a plain arc, because AddPie would also draw the
                // radius line where the slice starts and ends.
                if (sweepAngle == 360d)
                {
                    path.AddArc(firstBounds, (float)startAngle, (float)sweepAngle);
                }
                else
                {
                    path.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
                }
                context.DrawPath(pen, path);
                if (point != null && point.GetExplosion() > 0f)
                {
                    context.RestoreState();
                }
                // The pen is created for each slice, so it is disposed after each draw.
                if (pen != null)
                {
                    pen.Dispose();
                }

                startAngle += sweepAngle;
                offsetAngle -= sweepAngle;
            }
            outlineIndex++;
        }

        if (firstTotal != 0d)
        {
            // The right pie starts at plus half the aggregate's sweep; for example, 30 out of 120
            // gives 45°.
            startAngle = Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else
        {
            startAngle = 0d;
        }

        if (firstCount == 1)
        {
            startAngle = 0d;
        }
        // The right pie's radius uses the same explosion shrink as the left pie.
        double secondRadius = (double)secondSize / (1f + (float)chart.GetExplosion() / 100f);
        System.Drawing.RectangleF secondBounds = new System.Drawing.RectangleF((float)(secondCenterX - secondRadius), (float)(secondCenterY - secondRadius), (float)(2d * secondRadius), (float)(2d * secondRadius));
        int fillIndex = 0;
        offsetAngle = -startAngle;
        while (fillIndex < secondValues.Length)
        {
            if (secondValues[fillIndex] != 0d)
            {
                // Right-pie slot n is data point firstCount - 1 + n; with firstCount 5, slot 0 is
                // point 4.
                int pointIndex = firstValues.Length - 1 + fillIndex;
                DataPoint3 point = points.GetAt(pointIndex);

                sweepAngle = ComputeSweepAngle(secondValues[fillIndex], secondTotal);
                if (sweepAngle == 0d)
                {
                    sweepAngle = 0.001;
                }
                if (point.GetExplosion() > 0f)
                {
                    ApplyExplosion(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), offsetAngle);
                }

                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);

                // The brush is sized to the slice's outline rectangle, not to the whole pie's
                // bounds.
                System.Drawing.RectangleF outline = GetPieOutlineBounds(secondBounds, (float)startAngle, (float)sweepAngle);
                System.Drawing.Brush brush = null;
                brush = BrushFactory.CreateBrush(point.GetFill(), outline);
                try
                {
                    context.FillPath(brush, path);
                }
                finally
                {
                    if (brush != null)
                    {
                        ((System.IDisposable)brush).Dispose();
                    }
                }
                if (point.GetExplosion() > 0f)
                {
                    context.RestoreState();
                }
                startAngle += sweepAngle;
                offsetAngle -= sweepAngle;
            }
            fillIndex++;
        }
        if (firstTotal != 0d)
        {
            startAngle = Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else
        {
            startAngle = 0d;
        }

        if (firstCount == 1)
        {
            startAngle = 0d;
        }
        // Fourth pass: outline the right pie and record each slice's start and sweep for the
        // series lines.
        offsetAngle = -startAngle;
        // Slots with a zero value are never written and keep 0 for both angles.
        double[] secondStartAngles = new double[secondValues.Length];
        double[] secondSweepAngles = new double[secondValues.Length];
        int borderIndex = 0;
        while (borderIndex < secondValues.Length)
        {
            if (secondValues[borderIndex] != 0d)
            {
                int pointIndex = firstValues.Length - 1 + borderIndex;
                DataPoint3 point = points.GetAt(pointIndex);
                System.Drawing.Pen pen = LineRenderer.CreatePen(point.GetBorder());
                try
                {
                    sweepAngle = ComputeSweepAngle(secondValues[borderIndex], secondTotal);
                    if (sweepAngle == 0d)
                    {
                        sweepAngle = 0.001;
                    }
                    if (point.GetExplosion() > 0f)
                    {
                        ApplyExplosion(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), offsetAngle);
                    }

                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    // As on the left pie, a full-circle slice is outlined as an arc so no radius
                    // line is drawn.
                    if (sweepAngle == 360d)
                    {
                        path.AddArc(secondBounds, (float)startAngle, (float)sweepAngle);
                    }
                    else
                    {
                        path.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
                    }
                    context.DrawPath(pen, path);
                    if (point.GetExplosion() > 0f)
                    {
                        context.RestoreState();
                    }
                }
                finally
                {
                    // The pen is disposed in finally because the drawing calls above sit inside
                    // try.
                    if (pen != null)
                    {
                        ((System.IDisposable)pen).Dispose();
                    }
                }

                // These recorded angles are in the same clockwise degrees that FindArcIndex is
                // queried with below.
                secondStartAngles[borderIndex] = startAngle;
                secondSweepAngles[borderIndex] = sweepAngle;
                startAngle += sweepAngle;
                offsetAngle -= sweepAngle;
            }
            borderIndex++;
        }

        double angle = 0d;
        // Series lines are drawn only when enabled and the left pie has a non-zero total, which
        // rules out dividing by zero below.
        if (chart.GetShowSeriesLines() && firstTotal != 0d)
        {
            // When the aggregate covers more than half the left pie, its edges face away from the
            // right pie, so the lines follow the two outer common tangents of the circles instead.
            if (Math.Abs(firstValues[0]) / firstTotal * 2d * Math.PI > Math.PI)
            {
                // For two circles on one horizontal line, the outer tangent touches both at
                // ±acos((r1 - r2) / d) from the positive x-axis, where d is the distance between
                // the centres.
                angle = Math.Acos((firstRadius - secondRadius) / (secondCenterX - firstCenterX));
                // Sine is subtracted because screen y grows downward, which puts the positive
                // angle above the centres.
                System.Drawing.PointF upperStart = new System.Drawing.PointF((float)(firstCenterX + firstRadius * Math.Cos(angle)), (float)(firstCenterY - firstRadius * Math.Sin(angle)));
                System.Drawing.PointF upperEnd = new System.Drawing.PointF((float)(secondCenterX + secondRadius * Math.Cos(angle)), (float)(secondCenterY - secondRadius * Math.Sin(angle)));
                System.Drawing.PointF lowerStart = new System.Drawing.PointF((float)(firstCenterX + firstRadius * Math.Cos(-angle)), (float)(firstCenterY - firstRadius * Math.Sin(-angle)));
                System.Drawing.PointF lowerEnd = new System.Drawing.PointF((float)(secondCenterX + secondRadius * Math.Cos(-angle)), (float)(secondCenterY - secondRadius * Math.Sin(-angle)));

                // The aggregate slice is centred on 0°, so exploding it moves its lines' start
                // points straight right by its explosion share of the radius.
                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(firstRadius * otherPoint.GetExplosion() / 100d);
                    upperStart.X += shift;
                    lowerStart.X += shift;
                }
                // The tangent angle in degrees picks the right-pie slice the lower end lands on;
                // if that slice is exploded, the end moves with it along its mid-angle.
                int arcIndex = FindArcIndex(secondStartAngles, secondSweepAngles, angle * 180d / Math.PI);
                DataPoint3 arcPoint = chart.GetPoints().GetAt(firstValues.Length - 1 + arcIndex);
                if (arcPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(secondRadius * arcPoint.GetExplosion() / 100d);
                    // The slice's clockwise mid-angle is turned into a counterclockwise angle in
                    // radians, so that cosine adds to x and sine subtracts from y on screen.
                    double shiftAngle = ((360d - (secondStartAngles[arcIndex] + secondSweepAngles[arcIndex] / 2d)) * Math.PI / 180d) % (2 * Math.PI);
                    lowerEnd.X += (float)(shift * Math.Cos(shiftAngle));
                    lowerEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
                }
                // The mirrored angle, 360° minus the tangent angle, finds the slice under the
                // upper end.
                arcIndex = FindArcIndex(secondStartAngles, secondSweepAngles, 360d - angle * 180d / Math.PI);
                arcPoint = chart.GetPoints().GetAt(firstValues.Length - 1 + arcIndex);
                if (arcPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(secondRadius * arcPoint.GetExplosion() / 100d);
                    double shiftAngle = ((360d - (secondStartAngles[arcIndex] + secondSweepAngles[arcIndex] / 2d)) * Math.PI / 180d) % (2 * Math.PI);
                    upperEnd.X += (float)(shift * Math.Cos(shiftAngle));
                    upperEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
                }
                LineRenderer.DrawLine(context, upperStart, upperEnd, chart.GetSeriesLineFormat());
                LineRenderer.DrawLine(context, lowerStart, lowerEnd, chart.GetSeriesLineFormat());
            }
            else
            {
                // Otherwise the lines start at the aggregate's two edges, at plus and minus half
                // its sweep in radians; for example, 30 out of 120 gives π/4.
                startAngle = Math.Abs(firstValues[0]) / firstTotal * Math.PI;
                if (firstCount == 1)
                {
                    startAngle = 0d;
                }
                double startX = firstCenterX + firstRadius * Math.Cos(startAngle);
                double startY = firstCenterY - firstRadius * Math.Sin(startAngle);
                // The tangent from an external point P at distance D from a circle's centre makes
                // an angle of acos(r / D) with the line PC; adding the direction angle gives the
                // touching point on the right pie.
                double distance = Math.Sqrt(Math.Pow(startY - secondCenterY, 2d) + Math.Pow(startX - secondCenterX, 2d));
                angle = Math.Acos((secondCenterX - startX) / distance) + Math.Acos(secondRadius / distance);
                System.Drawing.PointF lineStart = new System.Drawing.PointF((float)startX, (float)startY);
                System.Drawing.PointF lineEnd = new System.Drawing.PointF((float)(secondCenterX + secondRadius * Math.Cos(Math.PI - angle)), (float)(secondCenterY - secondRadius * Math.Sin(Math.PI - angle)));
                // The second line is the mirror image of the first, below the horizontal axis.
                System.Drawing.PointF otherLineStart = new System.Drawing.PointF((float)(firstCenterX + firstRadius * Math.Cos(-startAngle)), (float)(firstCenterY - firstRadius * Math.Sin(-startAngle)));
                System.Drawing.PointF otherLineEnd = new System.Drawing.PointF((float)(secondCenterX + secondRadius * Math.Cos(angle + Math.PI)), (float)(secondCenterY - secondRadius * Math.Sin(angle + Math.PI)));

                if (otherPoint != null && otherPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(firstRadius * otherPoint.GetExplosion() / 100d);
                    lineStart.X += shift;
                    otherLineStart.X += shift;
                }
                // The same slice lookup and explosion shift as in the other branch is applied to
                // both end points.
                int arcIndex = FindArcIndex(secondStartAngles, secondSweepAngles, angle * 180d / Math.PI);
                DataPoint3 arcPoint = chart.GetPoints().GetAt(firstValues.Length - 1 + arcIndex);
                if (arcPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(secondRadius * arcPoint.GetExplosion() / 100d);
                    double shiftAngle = ((360d - (secondStartAngles[arcIndex] + secondSweepAngles[arcIndex] / 2d)) * Math.PI / 180d) % (2 * Math.PI);
                    otherLineEnd.X += (float)(shift * Math.Cos(shiftAngle));
                    otherLineEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
                }
                arcIndex = FindArcIndex(secondStartAngles, secondSweepAngles, 360d - angle * 180d / Math.PI);
                arcPoint = chart.GetPoints().GetAt(firstValues.Length - 1 + arcIndex);
                if (arcPoint.GetExplosion() > 0f)
                {
                    float shift = (float)(secondRadius * arcPoint.GetExplosion() / 100d);
                    double shiftAngle = ((360d - (secondStartAngles[arcIndex] + secondSweepAngles[arcIndex] / 2d)) * Math.PI / 180d) % (2 * Math.PI);
                    lineEnd.X += (float)(shift * Math.Cos(shiftAngle));
                    lineEnd.Y -= (float)(shift * Math.Sin(shiftAngle));
                }
                LineRenderer.DrawLine(context, lineStart, lineEnd, chart.GetSeriesLineFormat());
                LineRenderer.DrawLine(context, otherLineStart, otherLineEnd, chart.GetSeriesLineFormat());
            }
        }
        // Chart-level label settings are used for the aggregate unless otherPoint supplies its
        // own.
        LabelInfo labels = chart.GetDataLabels();
        if (firstTotal != 0d)
        {
            // Labels walk the angles counterclockwise in math orientation and flip y at the end.
            // Starting at plus half the aggregate sweep therefore matches the fill pass's start at
            // minus half in clockwise screen angles.
            startAngle = (Math.Abs(firstValues[0]) / firstTotal) * 180d;
        }
        else
        {
            startAngle = 0d;
        }

        if (firstCount == 1)
        {
            startAngle = 0d;
        }
        sweepAngle = 0d;
        float labelHeight = view.GetLabelHeight();
        int labelIndex = 0;
        // There is one iteration per left slot plus one per right slot, which is pointCount + 1
        // labels.
        while (labelIndex < firstValues.Length + secondValues.Length)
        {
            DataPoint3 labelPoint = null;
            double explosion = 0d;
            // Index 0 is the aggregate; it gets otherPoint's label and explosion only when
            // otherPoint exists.
            if (labelIndex == 0)
            {
                if (otherPoint != null)
                {
                    labelPoint = otherPoint;
                }
            }
            else
            {
                labelPoint = points.GetAt(labelIndex - 1);
            }
            if (labelPoint != null)
            {
                // Each data point's own label settings replace the chart-level ones for its
                // iteration.
                labels = labelPoint.GetDataLabel();
                explosion = (float)labelPoint.GetExplosion() / 100f;
            }

            float maxWidth;
            // Bold labels may use 17.5% of the plot width and regular ones 20%.
            if (labels.GetLayout().GetFont().IsBold())
            {
                maxWidth = view.GetPlotWidth() * 0.175f;
            }
            else
            {
                maxWidth = view.GetPlotWidth() * 0.2f;
            }

            // The ratio is the slot's share of grandTotal, with 0.01 used when every value is
            // zero.
            double ratio = grandTotal == 0d ? 0.01 : (labelIndex < firstCount ? firstValues[labelIndex] : secondValues[labelIndex - firstCount]) / grandTotal;
            System.Drawing.SizeF labelSize = new System.Drawing.SizeF(0f, 0f);
            // The index passed is labelIndex - 1, so the aggregate is measured with -1 and data
            // points with their own index.
            labelSize = MeasureCellContent(context, view.GetDataSource(), labelFlags, labelIndex - 1, ratio, maxWidth, labelHeight, firstValues[0]);
            double labelX = 0d;
            double labelY = 0d;
            double explosionOffset = 0d;
            double radius;
            // The ratio and sweep are recomputed per pie; the left pie uses firstTotal, which
            // includes the aggregate, and the right pie uses secondTotal.
            if (labelIndex < firstCount)
            {
                if (grandTotal == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = firstValues[labelIndex] / grandTotal;
                }
                if (firstTotal == 0d)
                {
                    sweepAngle = 0d;
                }
                else
                {
                    sweepAngle = (firstValues[labelIndex] / firstTotal) * 360d;
                }
                radius = firstRadius;
                // The explosion offset pushes the label outward by the same fraction of the radius
                // as the slice.
                explosionOffset = firstRadius * explosion;
            }
            else
            {
                if (grandTotal == 0d)
                {
                    ratio = 0.01;
                }
                else
                {
                    ratio = secondValues[labelIndex - firstCount] / grandTotal;
                }
                // At the first right-pie label the angle restarts at minus half the aggregate
                // sweep, which matches the right pie's clockwise start of plus half.
                if (labelIndex == firstCount)
                {
                    if (firstTotal != 0d)
                    {
                        startAngle = (-Math.Abs(firstValues[0]) / firstTotal) * 180d;
                    }
                    else
                    {
                        startAngle = 0d;
                    }

                    if (firstCount == 1)
                    {
                        startAngle = 0d;
                    }
                }
                if (secondTotal == 0d)
                {
                    sweepAngle = 0d;
                }
                else
                {
                    sweepAngle = (secondValues[labelIndex - firstCount] / secondTotal) * 360d;
                }
                radius = secondRadius;
                explosionOffset = secondRadius * explosion;
            }

            // Zero-sweep slots get no label and do not advance the angle.
            if (sweepAngle != 0d)
            {
                // The label is aimed at the middle of its slice.
                double midAngle = (startAngle - sweepAngle / 2d) % 360d;
                angle = midAngle * Math.PI / 180d;
                LabelPosition position = labels.GetPosition();
                double distance;
                switch (position)
                {
                    case LabelPosition.Center:
                        // A centred label sits halfway out along the radius. Shifting it left by
                        // half its width and up by half its height centres the box on that point
                        // once y is flipped.
                        distance = explosionOffset + radius * 0.5;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        labelX = labelX - labelSize.Width / 2f;
                        labelY = labelY + labelSize.Height / 2f;
                        break;
                    case LabelPosition.InsideEnd:
                        // InsideEnd places the anchor at 97% of the radius, just inside the rim,
                        // and AdjustLabelOffset then positions the box from the mid-angle.
                        distance = explosionOffset + radius * 0.97;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        AdjustLabelOffset(ref labelX, ref labelY, midAngle, labelSize);
                        break;
                    case LabelPosition.OutsideEnd:
                    default:
                        // OutsideEnd, Custom and any other position place the anchor at 103% of
                        // the radius, just outside the rim.
                        distance = explosionOffset + radius * 1.03;
                        labelX = distance * Math.Cos(angle);
                        labelY = distance * Math.Sin(angle);
                        AdjustLabelPosition(ref labelX, ref labelY, midAngle, labelSize);
                        if (labels.GetPosition() == LabelPosition.Custom)
                        {
                            if (!labels.GetLayout().IsDefaultAngle())
                            {
                                // A custom layout angle, in degrees, rotates the label clockwise
                                // on screen from the slice's mid-angle.
                                angle -= labels.GetLayout().GetAngle() * Math.PI / 180d;
                                angle %= 2 * Math.PI;
                            }
                            if (!labels.GetLayout().IsDefaultDistance())
                            {
                                // A custom distance is scaled by the radius; for example, 100 on a
                                // radius of 80 adds 80 × 100 / 500 = 16.
                                distance += radius * labels.GetLayout().GetDistance() / 500d;
                            }
                            labelX = distance * Math.Cos(angle);
                            labelY = distance * Math.Sin(angle);
                            AdjustLabelPosition(ref labelX, ref labelY, midAngle, labelSize);
                        }
                        break;
                }
                // Offsets so far are relative to the pie centre with y pointing up, so they are
                // translated to the owning pie and y is flipped for the screen.
                if (labelIndex < firstCount)
                {
                    labelX = firstCenterX + labelX;
                    labelY = firstCenterY - labelY;
                }
                else
                {
                    labelX = secondCenterX + labelX;
                    labelY = secondCenterY - labelY;
                }
                System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                // The draw call gets the same index and ratio used to measure the label, so the
                // text and its box stay consistent.
                DrawCellContent(context, view, labelFlags, labelIndex - 1, ratio, labelBounds, firstValues[0]);
                // Moving counterclockwise by this slice's sweep gives the next slice's start.
                startAngle = startAngle - sweepAngle;
            }
            labelIndex++;
        }
    }
}
