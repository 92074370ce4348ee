/*
 * Lays out a pie-of-pie chart: the last RoundUp(count / 3) data points go to a smaller second pie
 * on the right, and the main pie on the left holds the other points plus one aggregate slice equal
 * to the second pie's total. Four passes, each restarting from the same start angle, attach fill
 * paths to each point's Timeline() and outline paths to its Effects(). If the series has series
 * lines, two connector segments joining the pies are added to its connector path. Labels are then
 * measured, placed around their pie's center and passed to DrawLabel.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial struct ColumnLayout
{
    /// <summary>
    /// Fill and outline angles use GDI+ degrees, clockwise on screen. The label pass uses the
    /// opposite, y-up sense and flips y when converting to page coordinates.
    /// </summary>
    private static void DrawPieSeries(RenderContext context, PrintLayout layout, Rectangle bounds, ChartSeries2 series)
    {
        int mainRadius = layout.GetOffsetX();
        int secondRadius = layout.GetMargin();
        int gap = layout.GetClipWidth();
        AnimationSequence2 defaultPoint = series.GetDefaultPoint();
        // The pies plus the gap are centered in bounds. With width 500, radii 100 and 50 and gap
        // 40, spare is 160. The main center then sits 180 from the left edge and the second center
        // 130 from the right edge.
        int spare = bounds.Width - (2 * mainRadius + gap + 2 * secondRadius);
        int mainX = bounds.X + spare / 2 + mainRadius;
        int mainY = bounds.Y + bounds.Height / 2;
        int secondX = bounds.Right - spare / 2 - secondRadius;
        int secondY = mainY;
        layout.GetPageList();
        int seriesIndex = series.GetSeriesIndex();
        PointCollection points = series.GetDataPoints();
        int count = points.Count;

        int mainCount;
        int secondCount;
        // With six points, secondCount is 2 and mainCount is 5, because main slot 0 is reserved
        // for the aggregate. A single point gets one slot in each pie.
        if (count != 1)
        {
            secondCount = ShapeLayoutHelper.RoundUp(count / 3f);
            mainCount = count - secondCount + 1;
        }
        else
        {
            mainCount = 1;
            secondCount = 1;
        }

        double[] mainValues = new double[mainCount];
        double[] secondValues = new double[secondCount];
        double mainTotal = 0d;
        double secondTotal = 0d;
        double total = 0d;
        for (int index = 0; index < count; index++)
        {
            // For six points, points 0 to 3 fill main slots 1 to 4, and points 4 and 5 fill second
            // slots 0 and 1. total sums each absolute value once, without the aggregate.
            if (index + 1 >= mainCount)
            {
                secondValues[index + 1 - mainCount] = Math.Abs(points.GetItem(index).Offset());
                secondTotal += secondValues[index + 1 - mainCount];
            }
            else
            {
                mainValues[index + 1] = Math.Abs(points.GetItem(index).Offset());
                mainTotal += mainValues[index + 1];
            }
            total += Math.Abs(points.GetItem(index).Offset());
        }
        // The aggregate is filled in after the loop because it needs the full second-pie total.
        // Adding it to mainTotal makes the main angles span 360 degrees.
        mainValues[0] = secondTotal;
        mainTotal += secondTotal;

        // Slices of the main pie
        double start = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        // The start above is minus half the aggregate angle, which centers that slice on 0
        // degrees, facing the second pie. An aggregate of a quarter of mainTotal spans -45 to 45.
        // With one main slot, the slice is the whole circle and starts at 0.
        if (mainCount == 1)
        {
            start = 0d;
        }
        double sweep = 0d;
        Rectangle mainRect = new Rectangle(mainX - mainRadius, mainY - mainRadius, 2 * mainRadius, 2 * mainRadius);
        for (int index = 0; index < mainValues.Length; index++)
        {
            AnimationSequence2 point = null;
            if (mainValues[index] == 0d)
            {
                continue;
            }
            // Slot i belongs to data point i - 1. The aggregate slot uses the default point,
            // colored with palette entry count, one past the data points' colors.
            if (index != 0)
            {
                point = points.GetEntry(index - 1);
            }
            else if (defaultPoint != null)
            {
                Color[] colors = layout.GetPageSettingsObject().GetPalette().GetColors(layout.PageIndexValue(), count + 1);
                Color color = colors[count];
                defaultPoint.Timeline().Apply(color);
                point = defaultPoint;
            }
            sweep = ComputeAngle(mainValues[index], mainTotal);
            // A zero sweep from ComputeAngle is raised to 0.001 degrees so the slice still gets a
            // path.
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(mainRect, (float)start, (float)sweep);
            point?.Timeline().Apply(path);
            start += sweep;
        }

        // Outlines of the main pie
        start = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            start = 0d;
        }
        for (int index = 0; index < mainValues.Length; index++)
        {
            AnimationSequence2 point = null;
            if (mainValues[index] == 0d)
            {
                continue;
            }
            if (index != 0)
            {
                point = points.GetEntry(index - 1);
            }
            else if (defaultPoint != null)
            {
                point = defaultPoint;
            }
            sweep = ComputeAngle(mainValues[index], mainTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath outline = new GraphicsPath();
            // A full circle is outlined as an arc, since AddPie would also add radial lines to the
            // center.
            if (sweep != 360d)
            {
                outline.AddPie(mainRect, (float)start, (float)sweep);
            }
            else
            {
                outline.AddArc(mainRect, (float)start, (float)sweep);
            }
            point?.Effects().Add(outline);
            start += sweep;
        }

        // Slices of the second pie
        start = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        // The second pie starts at plus half the aggregate angle, the opposite sign of the main
        // start.
        if (mainCount == 1)
        {
            start = 0d;
        }
        Rectangle secondRect = new Rectangle(secondX - secondRadius, secondY - secondRadius, 2 * secondRadius, 2 * secondRadius);
        for (int index = 0; index < secondValues.Length; index++)
        {
            if (secondValues[index] == 0d)
            {
                continue;
            }
            // Second slot i maps to data point mainCount - 1 + i, right after the main pie's
            // points.
            AnimationSequence2 point = points.GetEntry(mainValues.Length - 1 + index);
            sweep = ComputeAngle(secondValues[index], secondTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddPie(secondRect, (float)start, (float)sweep);
            point.Timeline().Apply(path);
            start += sweep;
        }

        // Outlines of the second pie
        start = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 360d / 2d;
        if (mainCount == 1)
        {
            start = 0d;
        }
        for (int index = 0; index < secondValues.Length; index++)
        {
            if (secondValues[index] == 0d)
            {
                continue;
            }
            AnimationSequence2 point = points.GetEntry(mainValues.Length - 1 + index);
            sweep = ComputeAngle(secondValues[index], secondTotal);
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath outline = new GraphicsPath();
            if (sweep != 360d)
            {
                outline.AddPie(secondRect, (float)start, (float)sweep);
            }
            else
            {
                outline.AddArc(secondRect, (float)start, (float)sweep);
            }
            point.Effects().Add(outline);
            start += sweep;
        }

        // Connector lines between the two pies
        if (series.HasSeriesLines())
        {
            // If the aggregate covers more than half the main pie, the connectors are the circles'
            // outer common tangents. Otherwise they run from the aggregate slice's edges to the
            // second pie.
            if (Math.Abs(mainValues[0]) / mainTotal * 2d * Math.PI > Math.PI)
            {
                // Outer tangent points lie at the same angle from the line of centers on both
                // circles, with cosine (R - r) / d. For radii 100 and 50 with centers 190 apart,
                // that is about 74.7 degrees, mirrored for the lower line.
                double angle = Math.Acos((double)(mainRadius - secondRadius) / (secondX - mainX));
                PointF upperStart = new PointF((float)(mainX + mainRadius * Math.Cos(angle)), (float)(mainY - mainRadius * Math.Sin(angle)));
                PointF upperEnd = new PointF((float)(secondX + secondRadius * Math.Cos(angle)), (float)(secondY - secondRadius * Math.Sin(angle)));
                PointF lowerStart = new PointF((float)(mainX + mainRadius * Math.Cos(-angle)), (float)(mainY - mainRadius * Math.Sin(-angle)));
                PointF lowerEnd = new PointF((float)(secondX + secondRadius * Math.Cos(-angle)), (float)(secondY - secondRadius * Math.Sin(-angle)));
                series.GetConnectorPath().Add(upperStart, upperEnd);
                series.GetConnectorPath().Add(lowerStart, lowerEnd);
            }
            else
            {
                // start is now half the aggregate angle in radians, giving the upper edge of the
                // aggregate slice.
                start = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * Math.PI;
                if (mainCount == 1)
                {
                    start = 0d;
                }
                double edgeX = mainX + mainRadius * Math.Cos(start);
                double edgeY = mainY - mainRadius * Math.Sin(start);
                double distance = Math.Sqrt(Math.Pow(edgeY - secondY, 2d) + Math.Pow(edgeX - secondX, 2d));
                // The first acos is the slope angle from the edge point to the second center. The
                // second is the angle between that line and the radius to the tangent point, so π
                // - angle is the upper touching point. The lower line mirrors both ends across the
                // centers' horizontal.
                double angle = Math.Acos((secondX - edgeX) / distance) + Math.Acos(secondRadius / distance);
                PointF upperStart = new PointF((float)edgeX, (float)edgeY);
                PointF upperEnd = new PointF((float)(secondX + secondRadius * Math.Cos(Math.PI - angle)), (float)(secondY - secondRadius * Math.Sin(Math.PI - angle)));
                PointF lowerStart = new PointF((float)(mainX + mainRadius * Math.Cos(-start)), (float)(mainY - mainRadius * Math.Sin(-start)));
                PointF lowerEnd = new PointF((float)(secondX + secondRadius * Math.Cos(angle + Math.PI)), (float)(secondY - secondRadius * Math.Sin(angle + Math.PI)));
                series.GetConnectorPath().Add(upperStart, upperEnd);
                series.GetConnectorPath().Add(lowerStart, lowerEnd);
            }
        }

        // Data labels
        SliceLabel2 label = series.GetLabel();
        // start is plus half the aggregate angle, so slot 0's middle, start - sweep / 2, is 0.
        // Each slot then moves start down by its sweep, mirroring the clockwise fill order.
        start = mainTotal == 0d ? 0d : Math.Abs(mainValues[0]) / mainTotal * 180d;
        // labelAngle advances by +sweep per slot and is what OverlapsRegion and ComputeLabelPoint
        // receive. The one-slot reset below does not touch it.
        double labelAngle = -start;
        if (mainCount == 1)
        {
            start = 0d;
        }
        sweep = 0d;
        float pageHeight = layout.GetPageHeightValue();
        // Indices at or above mainCount are second-pie slots. index - 1 is the point index given
        // to MeasureLabel and DrawLabel, which is -1 for the aggregate.
        for (int index = 0; index < mainValues.Length + secondValues.Length; index++)
        {
            AnimationSequence2 point = null;
            double explosion = 0d;
            if (index != 0)
            {
                point = points.GetEntry(index - 1);
            }
            else if (defaultPoint != null)
            {
                point = defaultPoint;
            }
            if (point != null)
            {
                label = point.Trigger();
                // explosion scales the radius into an outward offset: an Index() of 20 adds a
                // fifth of the radius.
                explosion = point.Index() / 100f;
            }

            float fontSize;
            if (!label.GetLayout().GetText().IsMultiline())
            {
                fontSize = layout.GetBaseSize() * 0.2f;
            }
            else
            {
                fontSize = layout.GetBaseSize() * 0.175f;
            }

            // A zero total gives 0.01 instead of dividing by zero.
            double percentage = total == 0d ? 0.01 : (index < mainCount ? mainValues[index] : secondValues[index - mainCount]) / total;
            SizeF labelSize = MeasureLabel(context, layout.GetPageList(), seriesIndex, index - 1, percentage, fontSize, pageHeight, mainValues[0]);
            double labelX = 0d;
            double labelY = 0d;
            double offset = 0d;
            double radius;
            if (index >= mainCount)
            {
                percentage = total == 0d ? 0.01 : secondValues[index - mainCount] / total;
                // Entering the second pie resets start to minus half the aggregate angle, matching
                // the second pie's fill start in the opposite sense.
                if (index == mainCount)
                {
                    start = mainTotal == 0d ? 0d : -Math.Abs(mainValues[0]) / mainTotal * 180d;
                    labelAngle = -start;
                    if (mainCount == 1)
                    {
                        start = 0d;
                    }
                }
                sweep = secondTotal == 0d ? 0d : secondValues[index - mainCount] / secondTotal * 360d;
                radius = secondRadius;
                offset = secondRadius * explosion;
            }
            else
            {
                percentage = total == 0d ? 0.01 : mainValues[index] / total;
                sweep = mainTotal == 0d ? 0d : mainValues[index] / mainTotal * 360d;
                radius = mainRadius;
                offset = mainRadius * explosion;
            }

            if (sweep == 0d)
            {
                continue;
            }

            double middle = (start - sweep / 2d) % 360d;
            double radians = middle * Math.PI / 180d;
            bool placed = false;
            LabelPlacement placement = label.GetPlacement();
            // The loop runs at most twice. Only the default case can leave placed false, and it
            // switches to OutsideEnd, which always places.
            while (!placed)
            {
                double distanceFromCenter;
                switch (placement)
                {
                    case LabelPlacement.Outside:
                    case LabelPlacement.OutsideEnd:
                        distanceFromCenter = offset + radius * 1.04;
                        labelX = distanceFromCenter * Math.Cos(radians);
                        labelY = distanceFromCenter * Math.Sin(radians);
                        AdjustPointBySector(ref labelX, ref labelY, middle, labelSize);
                        placed = true;
                        break;
                    case LabelPlacement.Center:
                        distanceFromCenter = offset + radius * 0.5;
                        labelX = distanceFromCenter * Math.Cos(radians);
                        labelY = distanceFromCenter * Math.Sin(radians);
                        // Since y is later subtracted from the center, adding half the height puts
                        // the rectangle's top half a height above the anchor, centering the label.
                        labelX -= labelSize.Width / 2f;
                        labelY += labelSize.Height / 2f;
                        placed = true;
                        break;
                    case LabelPlacement.InsideEnd:
                        distanceFromCenter = offset + radius * 0.96;
                        labelX = distanceFromCenter * Math.Cos(radians);
                        labelY = distanceFromCenter * Math.Sin(radians);
                        AdjustPointByAngle(ref labelX, ref labelY, middle, labelSize);
                        placed = true;
                        break;
                    default:
                        distanceFromCenter = offset + radius * 0.96;
                        labelX = distanceFromCenter * Math.Cos(radians);
                        labelY = distanceFromCenter * Math.Sin(radians);
                        AdjustPointByAngle(ref labelX, ref labelY, middle, labelSize);
                        RectangleF candidate = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                        // The inside-end candidate is kept when OverlapsRegion returns true.
                        // Otherwise ComputeLabelPoint supplies a position, and an empty result
                        // falls back to OutsideEnd.
                        if (OverlapsRegion(context, (float)labelAngle, (float)start, (float)sweep, (float)radius, (float)offset, candidate, label))
                        {
                            placed = true;
                        }
                        else
                        {
                            PointF labelPoint = ComputeLabelPoint(context, (float)labelAngle, (float)start, (float)sweep, (float)radius, (float)offset, labelSize, label);
                            if (!labelPoint.IsEmpty)
                            {
                                labelX = labelPoint.X;
                                labelY = labelPoint.Y;
                                placed = true;
                            }
                            else
                            {
                                placed = false;
                                placement = LabelPlacement.OutsideEnd;
                            }
                        }
                        break;
                }
            }

            // The y-up offsets become page coordinates around the center of the slot's own pie.
            if (index >= mainCount)
            {
                labelX = secondX + labelX;
                labelY = secondY - labelY;
            }
            else
            {
                labelX = mainX + labelX;
                labelY = mainY - labelY;
            }

            // Unless the layout is custom with an absolute position, the position is rounded into
            // RequestedBounds and replaced by the arranged ActualBounds position.
            if (!label.GetLayout().IsCustom() || !label.GetLayout().UsesAbsolutePosition())
            {
                label.GetLayout().RequestedBounds = new Rectangle(ShapeLayoutHelper.RoundUp(labelX), ShapeLayoutHelper.RoundUp(labelY), ShapeLayoutHelper.RoundUp(labelSize.Width), ShapeLayoutHelper.RoundUp(labelSize.Height));
                label.GetLayout().Arrange();
                labelX = label.GetLayout().ActualBounds.X;
                labelY = label.GetLayout().ActualBounds.Y;
            }

            RectangleF labelRect = new RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
            DrawLabel(context, layout, seriesIndex, index - 1, percentage, labelRect, mainValues[0]);
            start -= sweep;
            labelAngle += sweep;
        }
    }
}
