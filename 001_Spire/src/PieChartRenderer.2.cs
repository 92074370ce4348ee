/*
 * Draws a pie series and its leader lines with GDI+. DrawPieSlices2 first fills and strokes each
 * slice and collects all slice shapes into one path. It then walks the points again to find each
 * label's mid angle and its anchor on the slice's outer arc, draws the text, and, when leader
 * lines apply, calls DrawConnector with that combined path. DrawConnector uses ComputeRegionCode
 * to find where the anchor lies relative to the label box, then tries one or two elbow-shaped
 * routes and keeps the first that passes its checks. PositionLabel separately shrinks a slice's
 * explosion until its arc bounds fit the chart, then applies the resulting offset as a translation
 * on the render context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieChartRenderer
{
    /// <summary>
    /// Draws an elbow line that starts at the midpoint of one side of the label box, runs straight
    /// out by extent, then goes to the anchor. A route is drawn only if its pen-widened probe does
    /// not intersect slicePath and the bend does not pass the anchor. When the anchor is inside or
    /// on the label box, the code is 0, no case matches and nothing is drawn.
    /// </summary>
    private static void DrawConnector(RenderContext3 context, LabelFormat format, GraphicsPath slicePath, RectangleF labelBounds, PointF anchor, float extent)
    {
        RectangleF bounds = PathConverter.GetBounds(slicePath);
        PointF center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
        // The probe ends one unit beyond the anchor, away from the centre of the combined slice
        // bounds, so a route that only reaches the anchor on a slice's edge is less likely to
        // count as crossing it. The drawn line still ends at the anchor itself.
        PointF target = anchor;
        if (anchor.X < center.X)
        {
            target.X -= 1f;
        }
        else
        {
            target.X += 1f;
        }
        if (anchor.Y < center.Y)
        {
            target.Y -= 1f;
        }
        else
        {
            target.Y += 1f;
        }

        // Midpoints of the label box's four sides, the possible starting points of a connector.
        PointF left = new PointF(labelBounds.Left, labelBounds.Top + labelBounds.Height / 2f);
        PointF top = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Top);
        PointF right = new PointF(labelBounds.Right, labelBounds.Top + labelBounds.Height / 2f);
        PointF bottom = new PointF(labelBounds.Left + labelBounds.Width / 2f, labelBounds.Bottom);
        int regionCode = ComputeRegionCode(anchor, labelBounds);
        Pen pen = PenFactory.CreatePen(format);
        GraphicsPath probe = new GraphicsPath();
        Region overlap = null;
        PointF bend = PointF.Empty;
        // Each case starts from the side facing the anchor. Diagonal codes 2, 4, 6 and 8 try a
        // horizontal route first and fall back to a vertical one; codes 1, 3, 5 and 7 try a single
        // route. If every try fails, no line is drawn.
        switch (regionCode)
        {
            case 1:
            {
                // Anchor to the right: go right by extent from the right midpoint, then to the
                // anchor.
                bend = new PointF(right.X + extent, right.Y);
                probe.AddLine(right, bend);
                probe.AddLine(bend, target);
                // Widening turns the thin probe into the outline of the stroked line, so the
                // overlap test covers the pen's width.
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                // Draw only if the stroke misses every slice and the bend is not past the anchor.
                // For example, right.X 100 and extent 20 give bend.X 120, which is accepted only
                // when anchor.X is at least 120.
                if (context.GetGraphics().IsEmpty(overlap) && bend.X <= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 2:
            {
                bend = new PointF(right.X + extent, right.Y);
                probe.AddLine(right, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.X <= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                    // Leaving the switch here skips the downward fallback below.
                    break;
                }
                // Fallback for a right-and-below anchor: go down from the bottom midpoint by
                // extent; the bend must not lie below the anchor.
                probe = new GraphicsPath();
                bend = new PointF(bottom.X, bottom.Y + extent);
                probe.AddLine(bottom, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y <= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(bottom, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 3:
            {
                probe = new GraphicsPath();
                // Anchor straight below the box: only the downward route is tried.
                bend = new PointF(bottom.X, bottom.Y + extent);
                probe.AddLine(bottom, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y <= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(bottom, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 4:
            {
                probe = new GraphicsPath();
                // Left-and-below anchor mirrors case 2: go left from the left midpoint; the bend
                // must not lie left of the anchor.
                bend = new PointF(left.X - extent, left.Y);
                probe.AddLine(left, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.X >= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                    break;
                }
                probe = new GraphicsPath();
                bend = new PointF(bottom.X, bottom.Y + extent);
                probe.AddLine(bottom, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y <= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(bottom, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 5:
            {
                probe = new GraphicsPath();
                // Anchor to the left within the box's height: only the leftward route is tried.
                bend = new PointF(left.X - extent, left.Y);
                probe.AddLine(left, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.X >= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 6:
            {
                probe = new GraphicsPath();
                bend = new PointF(left.X - extent, left.Y);
                probe.AddLine(left, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.X >= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(left, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                    break;
                }
                probe = new GraphicsPath();
                // Fallback for a left-and-above anchor: go up from the top midpoint; the bend must
                // not lie above the anchor.
                bend = new PointF(top.X, top.Y - extent);
                probe.AddLine(top, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y >= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(top, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 7:
            {
                probe = new GraphicsPath();
                // Anchor straight above the box: only the upward route is tried.
                bend = new PointF(top.X, top.Y - extent);
                probe.AddLine(top, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y >= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(top, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
            case 8:
            {
                probe = new GraphicsPath();
                // Right-and-above anchor: try the rightward route first, then fall back to the
                // upward one.
                bend = new PointF(right.X + extent, right.Y);
                probe.AddLine(right, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.X <= anchor.X)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(right, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                    break;
                }
                probe = new GraphicsPath();
                bend = new PointF(top.X, top.Y - extent);
                probe.AddLine(top, bend);
                probe.AddLine(bend, target);
                probe.Widen(pen);
                overlap = new Region(probe);
                overlap.Intersect(slicePath);
                if (context.GetGraphics().IsEmpty(overlap) && bend.Y >= anchor.Y)
                {
                    GraphicsPath line = new GraphicsPath();
                    line.AddLine(top, bend);
                    line.AddLine(bend, anchor);
                    context.DrawPath(pen, line);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Classifies the point against rect in screen coordinates, where Y grows downward: 1 right, 2
    /// right and below, 3 below, 4 left and below, 5 left, 6 left and above, 7 above, 8 right and
    /// above. A point inside or on an edge stays 0. For example, rect (0,0,10,10) and point (15,12)
    /// give 2.
    /// </summary>
    private static int ComputeRegionCode(PointF point, RectangleF rect)
    {
        int result = 0;
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
            {
                result = 2;
            }
            else if (rect.Top > point.Y)
            {
                result = 8;
            }
            else
            {
                result = 1;
            }
        }
        else if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
            {
                result = 4;
            }
            else if (rect.Top > point.Y)
            {
                result = 6;
            }
            else
            {
                result = 5;
            }
        }
        else
        {
            if (rect.Bottom < point.Y)
            {
                result = 3;
            }
            else if (rect.Top > point.Y)
            {
                result = 7;
            }
        }
        return result;
    }

    /// <summary>
    /// Turns an angle in degrees, counterclockwise from the positive X axis, and a distance into a
    /// screen point. Y is subtracted because screen Y grows downward. For example, centre
    /// (100,100), angle 90 and distance 10 give about (100,90).
    /// </summary>
    private static PointF PolarToPoint(double centerX, double centerY, double angle, double distance)
    {
        double rad = angle * Math.PI / 180d % (2 * Math.PI);
        double px = distance * Math.Cos(rad);
        double py = distance * Math.Sin(rad);
        return new PointF((float)(centerX + px), (float)(centerY - py));
    }

    /// <summary>
    /// Converts the integer rectangle so the float overload does the test.
    /// </summary>
    private static bool IsWithin(RectangleF inner, Rectangle outer)
    {
        RectangleF rect = new RectangleF(outer.X, outer.Y, outer.Width, outer.Height);
        return IsWithin(inner, rect);
    }

    /// <summary>
    /// Containment is inclusive, so edges that coincide still count as within.
    /// </summary>
    private static bool IsWithin(RectangleF inner, RectangleF outer)
    {
        return inner.Left >= outer.Left
            && inner.Right <= outer.Right
            && inner.Top >= outer.Top
            && inner.Bottom <= outer.Bottom;
    }

    /// <summary>
    /// Moves a slice out along its mid angle by the point's explosion percentage of half the frame
    /// width. It steps the percentage one unit toward zero until the arc bounds fit inside the
    /// chart's full area, then sets the render context's transform to the resulting shift. With
    /// frame width 200 and explosion 10, the first shift is 10 units.
    /// </summary>
    private static void PositionLabel(DataPoint2 point, Rectangle frame, double arcStart, double sweep, double polarStart)
    {
        ChartModel2 chart = point.GetChart();
        RenderContext3 renderContext = chart.GetRenderContext();
        Rectangle cFrame = new Rectangle(0, 0, chart.GetWidth(), chart.GetHeight());
        int xPercent = point.GetExplosion();
        double cx = frame.X + frame.Width / 2d, cy = frame.Y + frame.Height / 2d;
        double radis = frame.Width / 2d, off = radis * xPercent / 100d;
        // polarStart - sweep / 2 is the slice's mid angle.
        PointF newCenter = PolarToPoint(cx, cy, polarStart - sweep / 2d, off);
        Rectangle target = new Rectangle(MathUtil.Round(newCenter.X - radis), MathUtil.Round(newCenter.Y - radis), frame.Width, frame.Height);
        RectangleF src = GetArcBounds(target, arcStart, sweep);
        // A positive explosion counts down and a negative one counts up. Both loops stop at zero,
        // where the shift vanishes, even if the arc still does not fit. With zero explosion
        // neither loop runs.
        if (xPercent > 0)
        {
            while (!IsWithin(src, cFrame) && xPercent > 0)
            {
                xPercent--;
                off = radis * xPercent / 100d;
                newCenter = PolarToPoint(cx, cy, polarStart - sweep / 2d, off);
                target = new Rectangle(MathUtil.Round(newCenter.X - radis), MathUtil.Round(newCenter.Y - radis), frame.Width, frame.Height);
                src = GetArcBounds(target, arcStart, sweep);
            }
        }
        else
        {
            while (!IsWithin(src, cFrame) && xPercent < 0)
            {
                xPercent++;
                off = radis * xPercent / 100d;
                newCenter = PolarToPoint(cx, cy, polarStart - sweep / 2d, off);
                target = new Rectangle(MathUtil.Round(newCenter.X - radis), MathUtil.Round(newCenter.Y - radis), frame.Width, frame.Height);
                src = GetArcBounds(target, arcStart, sweep);
            }
        }
        // The translation is the offset between the shifted and original centres, so later drawing
        // through the context moves by the same amount.
        Matrix mtx = new Matrix();
        mtx.Translate((float)(newCenter.X - cx), (float)(newCenter.Y - cy));
        renderContext.SetTransform(mtx);
    }

    /// <summary>
    /// The first loop draws the slices and gathers their shapes into path. The second loop places
    /// labels and leader lines, which test routes against the full path, so the two loops must run
    /// in this order.
    /// </summary>
    private static void DrawPieSlices2(RenderContext3 context, ChartModel2 chart, Rectangle plotArea, ChartSeries2 series)
    {
        chart.ResetLayout();
        int labelPosition = series.GetLabelPosition();
        double total = 0d;
        PointCollection points = series.GetPoints();
        int r = 0;
        // The total uses absolute values, so a negative point still gets a slice sized by its
        // magnitude.
        while (r < points.Count)
        {
            total += Math.Abs(points.GetItem(r).GetValue());
            r++;
        }

        double cx = plotArea.X + plotArea.Width / 2d, cy = plotArea.Y + plotArea.Height / 2d;
        // angle uses the GDI+ convention, clockwise from the X axis, so subtracting 90 starts the
        // first slice at twelve o'clock. startAngle is the same direction measured
        // counterclockwise, and the two stay negatives of each other as each slice advances.
        double angle = series.GetFirstSliceAngle() - 90f;
        double sweep = 0d;
        double startAngle = 90f - series.GetFirstSliceAngle();
        GraphicsPath path = new GraphicsPath();
        int i = 0;
        while (i < points.Count)
        {
            points.GetPoint(i).GetLabelLayout();
            sweep = ToSweepAngle(points.GetItem(i).GetValue(), total);
            // Mid angle of the slice in radians, counterclockwise, used to push an exploded slice
            // out along its bisector.
            double mid = (startAngle - sweep / 2d) * Math.PI / 180d % (2 * Math.PI);
            DataPoint2 point = points.GetPoint(i);
            double explosion = point.GetExplosion() / 100f;
            // The radius shrinks so that radius plus explosion offset equals half the plot width.
            // For example, width 200 with explosion 25 gives radius 80 and offset 20.
            double radius = plotArea.Width / 2d / (1d + explosion);
            double offset = radius * explosion;
            double px = cx + offset * Math.Cos(mid);
            double py = cy - offset * Math.Sin(mid);
            Rectangle barFrame = new Rectangle((int)(px - radius), (int)(py - radius), (int)(2d * radius), (int)(2d * radius));
            // A zero-value slice gets a tiny sweep so a pie figure is still added; that tiny sweep
            // also advances the angles.
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath dr = new GraphicsPath();
            dr.AddPie(barFrame, (float)angle, (float)sweep);
            RectangleF arcBounds = GetArcBounds(barFrame, (float)angle, (float)sweep);
            Brush br = BrushFactory.CreateBrush(point.GetFill(), arcBounds);
            context.FillPath(br, dr);
            // Each slice shape is appended to path, which the leader-line loop later tests routes
            // against.
            path.AddPath(dr, false);
            Pen stroke = PenFactory.CreatePen(point.GetLine());
            // A slice covering the whole circle is outlined by its arc only, so no radius line
            // from the centre is stroked.
            if (sweep == 360d)
            {
                dr = new GraphicsPath();
                dr.AddArc(barFrame, (float)angle, (float)sweep);
            }
            context.DrawPath(stroke, dr);
            angle += sweep;
            startAngle -= sweep;
            i++;
        }

        // Reset to the first slice's angle for the label loop.
        startAngle = 90f - series.GetFirstSliceAngle();
        int l = 0;
        while (l < points.Count)
        {
            DataPoint2 labelPoint = points.GetPoint(l);
            BoundsHolder layout = labelPoint.GetLabelLayout();
            // The label's share of the total; a zero total gives 0.01 instead of dividing by zero.
            double share = total == 0d ? 0.01 : Math.Abs(labelPoint.GetValue()) / total;
            sweep = ToSweepAngle(points.GetItem(l).GetValue(), total);
            // Here the modulo is applied in degrees before conversion, and the radian result is
            // stored on the layout.
            double midAngle = ((startAngle - sweep / 2d) % 360d) * Math.PI / 180d;
            layout.MidAngle = midAngle;
            double explode = labelPoint.GetExplosion() / 100f;
            double radius = plotArea.Width / 2d / (1d + explode);
            // (1 + explode) * radius equals half the plot width, so the anchor lies on the
            // exploded slice's outer arc at its mid angle.
            double ex = cx + (1d + explode) * radius * Math.Cos(midAngle);
            double ey = cy - (1d + explode) * radius * Math.Sin(midAngle);
            RectangleF labelBounds = layout.Bounds;
            DrawText(context, chart, labelPosition, l, share, labelBounds, 0d);
            layout.AnchorPoint = new PointF((float)ex, (float)ey);
            // The connector's bend length scales with the slice radius through ExplodeScale.
            float extent = (float)(radius * ExplodeScale);
            // A leader line is skipped only when placement is nonzero and the label is both
            // manually laid out and inside; otherwise it is drawn whenever the series has leader
            // lines.
            if (series.HasLeaderLines()
                && ((int)layout.GetPlacement() == 0
                    || !layout.GetLabel().IsManualLayout()
                    || !layout.GetLabel().IsInside()))
            {
                DrawConnector(context, series.GetLeaderLineFormat(), path, labelBounds, layout.AnchorPoint, extent);
            }
            // Advance to the next slice, matching the first loop.
            startAngle -= sweep;
            l++;
        }
    }
}
