/*
 * Lays out a two-pie chart: the last points of one series move into a second pie beside the first,
 * and the first pie shows their sum as one aggregate slice. DrawPie splits the points between the
 * pies. It then builds fill paths and outline paths for every slice and stores them on the owning
 * data points. It can add two connector lines between the pies, and finally measures, places and
 * formats one label per slice. Path angles use the GDI+ clockwise convention; label math uses
 * counterclockwise angles and flips y against each pie's center at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer {
    /// <summary>
    /// Builds geometry only: slice paths, connectors and label rectangles are stored on the points,
    /// series and labels for later drawing. First-pie slot n maps to point n - 1, with slot 0 as
    /// the aggregate; second-pie slot m maps to point firstCount - 1 + m.
    /// </summary>
    private static void DrawPie(RenderContext2 context, ChartModel2 chart,
        Rectangle bounds, ChartSeries3 series) {
        int firstRadius = chart.aghp();
        int secondRadius = chart.aghr();
        int gap = chart.aghs();
        DataPoint3 otherPoint = series.avke();
        // Horizontal space left after both diameters and the gap; half of it pads each side. E.g.
        // width 400, radii 100 and 50, gap 40: spare = 60, first center at X + 130, second center
        // at Right - 80.
        int spare = bounds.Width - (2 * firstRadius + gap + 2 * secondRadius);
        int firstX = bounds.X + spare / 2 + firstRadius;
        int firstY = bounds.Y + bounds.Height / 2;
        int secondX = bounds.Right - spare / 2 - secondRadius;
        int secondY = firstY;
        chart.aghe();
        int seriesIndex = series.avky();
        PointCollection points = series.avko();
        int pointCount = points.Count;
        int firstCount;
        int secondCount;
        // A single point sets both counts to 1, so the first pie holds only the aggregate slot and
        // the point itself lands in the second pie.
        if (pointCount == 1) {
            firstCount = 1;
            secondCount = 1;
        }
        else {
            // secondCount comes from a third of the point count; the first pie gets the remaining
            // points plus one extra slot for the aggregate. E.g. 6 points with secondCount 2 gives
            // firstCount 5.
            secondCount = MathHelper.rcf(pointCount / 3f);
            firstCount = pointCount - secondCount + 1;
        }

        double[] firstValues = new double[firstCount];
        double[] secondValues = new double[secondCount];
        double firstTotal = 0;
        double secondTotal = 0;
        double grandTotal = 0;
        // Points are taken in order: while n + 1 < firstCount a point fills first-pie slot n + 1,
        // and after that the second-pie slots from 0. With 6 points and firstCount 5, points 0–3
        // fill firstValues[1..4] and points 4–5 fill secondValues[0..1]. Absolute values keep
        // negative data from producing negative slices.
        for (int n = 0; n < pointCount; n++) {
            if (n + 1 < firstCount) {
                firstValues[n + 1] = Math.Abs(points.aeog(n).GetValue());
                firstTotal += firstValues[n + 1];
            }
            else {
                secondValues[n + 1 - firstCount] = Math.Abs(points.aeog(n).GetValue());
                secondTotal += secondValues[n + 1 - firstCount];
            }
            grandTotal += Math.Abs(points.aeog(n).GetValue());
        }
        // The aggregate slot holds the second pie's total and is added to the first pie's total,
        // so the first pie's slices add up to grandTotal.
        firstValues[0] = secondTotal;
        firstTotal += secondTotal;

        // Starting half an aggregate slice counterclockwise of 0° centers the aggregate slice on
        // the right side, facing the second pie. E.g. aggregate 25 of total 100 spans 90°, so
        // drawing starts at -45°.
        double startAngle = firstTotal == 0 ? 0 : -Math.Abs(firstValues[0]) / firstTotal * 360 / 2;
        if (firstCount == 1) {
            startAngle = 0;
        }
        double sweep = 0;
        Rectangle firstBounds = new Rectangle(firstX - firstRadius, firstY - firstRadius,
            2 * firstRadius, 2 * firstRadius);
        // First pass builds fill paths. Zero values get no slice, and the aggregate slot only gets
        // an owner when the series has an other point.
        for (int n = 0; n < firstValues.Length; n++) {
            DataPoint3 point = null;
            if (firstValues[n] == 0) {
                continue;
            }
            if (n != 0) {
                point = points.aeog(n - 1);
            }
            else if (otherPoint != null) {
                // The aggregate slice takes the color at index pointCount from a scheme sized
                // pointCount + 1, one past the last point's index.
                Color[] colors = chart.GetColorScheme().ajrm().axrm(chart.GetStyleIndex(), pointCount + 1);
                Color color = colors[pointCount];
                otherPoint.amie().Add(color);
                point = otherPoint;
            }
            sweep = aena(firstValues[n], firstTotal);
            // A zero sweep from aena is raised to 0.001 degrees so a slice path is still produced.
            if (sweep == 0) {
                sweep = 0.001;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(firstBounds, (float)startAngle, (float)sweep);
            if (point != null) {
                point.amie().Add(path);
            }
            startAngle += sweep;
        }

        // Second pass repeats the same angles to build outline paths, which are stored apart from
        // the fill paths.
        startAngle = firstTotal == 0 ? 0 : -Math.Abs(firstValues[0]) / firstTotal * 360 / 2;
        if (firstCount == 1) {
            startAngle = 0;
        }
        for (int n = 0; n < firstValues.Length; n++) {
            DataPoint3 owner = null;
            if (firstValues[n] == 0) {
                continue;
            }
            if (n != 0) {
                owner = points.aeog(n - 1);
            }
            else if (otherPoint != null) {
                owner = otherPoint;
            }
            sweep = aena(firstValues[n], firstTotal);
            if (sweep == 0) {
                sweep = 0.001;
            }
            GraphicsPath outline = new GraphicsPath();
            // A slice covering the full circle is outlined as a bare arc, so no radius line is
            // drawn from the center.
            if (sweep != 360) {
                outline.AddPie(firstBounds, (float)startAngle, (float)sweep);
            }
            else {
                outline.AddArc(firstBounds, (float)startAngle, (float)sweep);
            }
            if (owner != null) {
                owner.amif().Add(outline);
            }
            startAngle += sweep;
        }

        // The second pie starts at plus half the aggregate angle, mirroring the first pie's start
        // below the horizontal.
        startAngle = firstTotal == 0 ? 0 : Math.Abs(firstValues[0]) / firstTotal * 360 / 2;
        if (firstCount == 1) {
            startAngle = 0;
        }
        Rectangle secondBounds = new Rectangle(secondX - secondRadius, secondY - secondRadius,
            2 * secondRadius, 2 * secondRadius);
        for (int n = 0; n < secondValues.Length; n++) {
            if (secondValues[n] == 0) {
                continue;
            }
            // Second-pie slot n belongs to point firstCount - 1 + n, continuing after the last
            // first-pie point.
            DataPoint3 point = points.aeog(firstValues.Length - 1 + n);
            sweep = aena(secondValues[n], secondTotal);
            if (sweep == 0) {
                sweep = 0.001;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(secondBounds, (float)startAngle, (float)sweep);
            point.amie().Add(path);
            startAngle += sweep;
        }

        startAngle = firstTotal == 0 ? 0 : Math.Abs(firstValues[0]) / firstTotal * 360 / 2;
        if (firstCount == 1) {
            startAngle = 0;
        }
        for (int n = 0; n < secondValues.Length; n++) {
            if (secondValues[n] == 0) {
                continue;
            }
            DataPoint3 owner = points.aeog(firstValues.Length - 1 + n);
            sweep = aena(secondValues[n], secondTotal);
            if (sweep == 0) {
                sweep = 0.001;
            }
            GraphicsPath outline = new GraphicsPath();
            if (sweep != 360) {
                outline.AddPie(secondBounds, (float)startAngle, (float)sweep);
            }
            else {
                outline.AddArc(secondBounds, (float)startAngle, (float)sweep);
            }
            owner.amif().Add(outline);
            startAngle += sweep;
        }

        if (series.HasSeriesLines()) {
            // When the aggregate slice spans more than half the first pie, the connectors are the
            // outer common tangents of both circles. Their tangent points lie at ±acos((r1 - r2) /
            // d) from the line joining the centers.
            if (Math.Abs(firstValues[0]) / firstTotal * 2 * Math.PI > Math.PI) {
                double tangent = Math.Acos((double)(firstRadius - secondRadius) / (secondX - firstX));
                PointF upperStart = new PointF((float)(firstX + firstRadius * Math.Cos(tangent)),
                    (float)(firstY - firstRadius * Math.Sin(tangent)));
                PointF upperEnd = new PointF((float)(secondX + secondRadius * Math.Cos(tangent)),
                    (float)(secondY - secondRadius * Math.Sin(tangent)));
                PointF lowerStart = new PointF((float)(firstX + firstRadius * Math.Cos(-tangent)),
                    (float)(firstY - firstRadius * Math.Sin(-tangent)));
                PointF lowerEnd = new PointF((float)(secondX + secondRadius * Math.Cos(-tangent)),
                    (float)(secondY - secondRadius * Math.Sin(-tangent)));
                series.avkv().Add(upperStart, upperEnd);
                series.avkv().Add(lowerStart, lowerEnd);
            }
            else {
                // Otherwise the connectors start at the aggregate slice's edges, at plus and minus
                // half its angle in radians; y is subtracted because screen y grows downward.
                startAngle = firstTotal == 0 ? 0 : Math.Abs(firstValues[0]) / firstTotal * Math.PI;
                if (firstCount == 1) {
                    startAngle = 0;
                }
                double startX = firstX + firstRadius * Math.Cos(startAngle);
                double startY = firstY - firstRadius * Math.Sin(startAngle);
                double distance = Math.Sqrt(Math.Pow(startY - secondY, 2) + Math.Pow(startX - secondX, 2));
                // The angle of the line toward the second center, plus acos(r2 / distance),
                // locates where a line from the slice edge touches the second circle; the lower
                // connector uses the mirrored angle.
                double tangent = Math.Acos((secondX - startX) / distance) + Math.Acos(secondRadius / distance);
                PointF upperStart = new PointF((float)startX, (float)startY);
                PointF upperEnd = new PointF((float)(secondX + secondRadius * Math.Cos(Math.PI - tangent)),
                    (float)(secondY - secondRadius * Math.Sin(Math.PI - tangent)));
                PointF lowerStart = new PointF((float)(firstX + firstRadius * Math.Cos(-startAngle)),
                    (float)(firstY - firstRadius * Math.Sin(-startAngle)));
                PointF lowerEnd = new PointF((float)(secondX + secondRadius * Math.Cos(tangent + Math.PI)),
                    (float)(secondY - secondRadius * Math.Sin(tangent + Math.PI)));
                series.avkv().Add(upperStart, upperEnd);
                series.avkv().Add(lowerStart, lowerEnd);
            }
        }

        ChartElement label = series.avkh();
        // Label angles start at plus half the aggregate angle in degrees, and each slice subtracts
        // its sweep. labelAngle tracks the same edge with the opposite sign for the fit checks.
        startAngle = firstTotal == 0 ? 0 : Math.Abs(firstValues[0]) / firstTotal * 180;
        double labelAngle = -startAngle;
        if (firstCount == 1) {
            startAngle = 0;
        }
        sweep = 0;
        float fontScale = chart.GetFontScale();
        // One pass covers every slot of both pies. Slot 0 is the aggregate and uses the other
        // point's label when there is one, otherwise the series label.
        for (int n = 0; n < firstValues.Length + secondValues.Length; n++) {
            DataPoint3 point = null;
            double explosion = 0;
            if (n != 0) {
                point = points.aeog(n - 1);
            }
            else if (otherPoint != null) {
                point = otherPoint;
            }
            if (point != null) {
                label = point.amig();
                // Explosion is a percentage, turned into a fraction of the radius that pushes the
                // label outward.
                explosion = point.GetExplosion() / 100f;
            }
            // Label text may wrap within 17.5% or 20% of the chart width, depending on the label's
            // text flag.
            float textWidth = label.amgy().atid().tde()
                ? chart.GetChartWidth() * 0.175f
                : chart.GetChartWidth() * 0.2f;
            // A zero grand total yields a fixed share of 0.01 instead of a division by zero.
            double ratio = grandTotal == 0 ? 0.01
                : (n < firstCount ? firstValues[n] : secondValues[n - firstCount]) / grandTotal;
            // Index n - 1 is -1 for the aggregate slot; the aggregate value is passed along as the
            // last argument.
            SizeF size = MeasureFormattedText(context, chart.aghe(), seriesIndex, n - 1, ratio,
                textWidth, fontScale, firstValues[0]);
            double labelX = 0;
            double labelY = 0;
            double offset;
            double radius;
            if (n < firstCount) {
                ratio = grandTotal == 0 ? 0.01 : firstValues[n] / grandTotal;
                sweep = firstTotal == 0 ? 0 : firstValues[n] / firstTotal * 360;
                radius = firstRadius;
                offset = firstRadius * explosion;
            }
            else {
                ratio = grandTotal == 0 ? 0.01 : secondValues[n - firstCount] / grandTotal;
                // Entering the second pie resets both angles to its own start, at minus half the
                // aggregate angle.
                if (n == firstCount) {
                    startAngle = firstTotal == 0 ? 0 : -Math.Abs(firstValues[0]) / firstTotal * 180;
                    labelAngle = -startAngle;
                    if (firstCount == 1) {
                        startAngle = 0;
                    }
                }
                sweep = secondTotal == 0 ? 0 : secondValues[n - firstCount] / secondTotal * 360;
                radius = secondRadius;
                offset = secondRadius * explosion;
            }
            // Zero-sweep slots get no label and leave the running angles unchanged.
            if (sweep == 0) {
                continue;
            }

            // The label sits on the slice's middle angle; e.g. a 90° aggregate slice starting at
            // 45° has its middle at 0°.
            double middle = (startAngle - sweep / 2) % 360;
            double angle = middle * Math.PI / 180;
            bool placed = false;
            LabelPosition position = label.GetPosition();
            // Loops until a position is found. BestFit may fall back to OutsideEnd, which always
            // places, so at most two passes run.
            while (!placed) {
                double distance;
                switch (position) {
                case LabelPosition.Outside:
                    // Outside and OutsideEnd anchor just beyond the rim, at 104% of the radius
                    // plus explosion, and let aene adjust the box by the middle angle; InsideEnd
                    // uses 96% with aena.
                    distance = offset + radius * 1.04;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    aene(ref labelX, ref labelY, middle, size);
                    placed = true;
                    break;
                case LabelPosition.Center:
                    distance = offset + radius * 0.5;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    // The box is centered on the point; y is added because it is still measured
                    // upward at this stage.
                    labelX -= size.Width / 2f;
                    labelY += size.Height / 2f;
                    placed = true;
                    break;
                case LabelPosition.InsideEnd:
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    aena(ref labelX, ref labelY, middle, size);
                    placed = true;
                    break;
                case LabelPosition.OutsideEnd:
                    distance = offset + radius * 1.04;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    aene(ref labelX, ref labelY, middle, size);
                    placed = true;
                    break;
                case LabelPosition.BestFit:
                default:
                    distance = offset + radius * 0.96;
                    labelX = distance * Math.Cos(angle);
                    labelY = distance * Math.Sin(angle);
                    aena(ref labelX, ref labelY, middle, size);
                    // BestFit first tries the inside-end box and keeps it if aena accepts it for
                    // this slice, then tries an anchor from ComputeAnchorPoint. An empty anchor
                    // switches to OutsideEnd for the next pass.
                    RectangleF candidate = new RectangleF((float)labelX, (float)labelY, size.Width, size.Height);
                    if (aena(context, (float)labelAngle, (float)startAngle, (float)sweep, (float)radius,
                        (float)offset, candidate, label)) {
                        placed = true;
                    }
                    else {
                        PointF anchor = ComputeAnchorPoint(context, (float)labelAngle, (float)startAngle,
                            (float)sweep, (float)radius, (float)offset, size, label);
                        if (!anchor.IsEmpty) {
                            labelX = anchor.X;
                            labelY = anchor.Y;
                            placed = true;
                        }
                        else {
                            position = LabelPosition.OutsideEnd;
                        }
                    }
                    break;
                }
            }

            // Offsets are relative to the slice's pie center with y pointing up; adding X and
            // subtracting Y converts them to screen coordinates.
            if (n < firstCount) {
                labelX = firstX + labelX;
                labelY = firstY - labelY;
            }
            else {
                labelX = secondX + labelX;
                labelY = secondY - labelY;
            }
            // Unless the label has an absolute manual layout, the rounded box is stored on its
            // layout and atij() is called. The position read back from athn then replaces the
            // computed one.
            if (!label.amgy().HasManualLayout() || !label.amgy().IsAbsolute()) {
                label.amgy().atho = new Rectangle(
                    MathHelper.rcf(labelX),
                    MathHelper.rcf(labelY),
                    MathHelper.rcf(size.Width),
                    MathHelper.rcf(size.Height));
                label.amgy().atij();
                labelX = label.amgy().athn.X;
                labelY = label.amgy().athn.Y;
            }
            RectangleF labelBounds = new RectangleF((float)labelX, (float)labelY, size.Width, size.Height);
            FormatParagraph(context, chart, seriesIndex, n - 1, ratio, labelBounds, firstValues[0]);
            // Advancing both angle trackers by the sweep makes the next slot start at this slice's
            // far edge.
            startAngle -= sweep;
            labelAngle += sweep;
        }
    }
}
