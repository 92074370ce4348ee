using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ColumnLayout
{
    /// <summary>
    /// Scaled by the pie radius in DrawPieSlices to give the shift that DrawClippedEdge uses to
    /// push each leader line's bend point out from the label rectangle.
    /// </summary>
    private static float OffsetRatio;
    private static float OffsetScale;

    /// <summary>
    /// Pie-type series on the same page are drawn as one group, and the plot type decides which
    /// routine draws it. The doughnut variants receive the whole related list, while the pie
    /// variants receive only this series.
    /// </summary>
    internal static void DrawSeries(RenderContext A_0, Rectangle A_1, ChartSeries2 A_2)
    {
        PrintLayout layout = A_2.oei();
        IList related = layout.GetPageList().SelectByKindAndTags(A_2.oey(), new SymbolSet[] { A_2.__n8527a891e224136950ff32ca() });
        int position = layout.GetPageList().IndexOfSelected(A_2, A_2.oey(), new SymbolSet[] { A_2.__n8527a891e224136950ff32ca() });
        // Only the first series among those selected by the same kind and plot type passes, so a
        // group of related series is drawn once rather than once per member.
        if (position != 0)
        {
            return;
        }
        SymbolSet plotType = A_2.__n8527a891e224136950ff32ca();
        if (plotType == SymbolSet.Doughnut)
        {
            DrawRings(A_0, layout, A_1, related);
        }
        else if (plotType == SymbolSet.ExplodedDoughnut)
        {
            DrawSegments(A_0, layout, A_1, related);
        }
        else if (plotType == SymbolSet.Pie)
        {
            LayoutBounds(A_0, layout, A_1, A_2);
            DrawPieSlices(A_0, layout, A_1, A_2);
        }
        else if (plotType == SymbolSet.PieOfPie)
        {
            DrawPieSeries(A_0, layout, A_1, A_2);
        }
        else if (plotType == SymbolSet.ExplodedPie)
        {
            LayoutBounds(A_0, layout, A_1, A_2);
            DrawPieSlices2(A_0, layout, A_1, A_2);
        }
        else if (plotType == SymbolSet.BarOfPie)
        {
            PlaceLabel(A_0, layout, A_1, A_2);
        }
    }

    /// <summary>
    /// Makes three passes over the same points. The first builds each point's slice path and a
    /// combined path of all slices, the second draws the slice outlines, and the third places data
    /// labels and leader lines. Angles are tracked twice: start is in GDI+ degrees (clockwise,
    /// since y grows downward) and width in counterclockwise math degrees for PointOnCircle.
    /// </summary>
    private static void DrawPieSlices(RenderContext A_0, PrintLayout A_1, Rectangle A_2, ChartSeries2 A_3)
    {
        int labelMode = A_3.ofb();
        // Absolute values are summed, so a negative value gets a slice sized by its magnitude.
        double total = 0.0;
        PointCollection points = A_3.oeq();
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.__n5feceb66ffc86f38d952786c(i).__n3fdba35f04dc8c462986c992());
        }

        // With a rotation of 0, start is -90 and width is 90; both point straight up on screen.
        double start = A_3.__n59e19706d51d39f66711c265() - 90.0F;
        double sweep = 0.0;
        double width = 90 - A_3.__n59e19706d51d39f66711c265();
        GraphicsPath allSlices = new GraphicsPath();
        for (int i = 0; i < points.Count; i++)
        {
            AnimationSequence2 point = points.GetEntry(i);
            sweep = ComputeAngle(points.__n5feceb66ffc86f38d952786c(i).__n3fdba35f04dc8c462986c992(), total);
            // A zero angle becomes 0.01 degrees here so a zero-value point still yields a slice
            // path.
            float pieSweep = (float)(sweep == 0.0 ? 0.01 : sweep);
            // Points with a positive Index() get PlaceLabel before their path is built, and a
            // matching call on the render context afterwards.
            bool exploded = point.Index() > 0;
            if (exploded)
            {
                PlaceLabel(point, A_2, start, pieSweep, width);
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(A_2, (float)start, pieSweep);
            // Each point keeps its own slice path, and allSlices collects all of them so
            // DrawClippedEdge can find the overall bounds.
            point.Timeline().__n5feceb66ffc86f38d952786c(slicePath);
            allSlices.AddPie(A_2, (float)start, pieSweep);
            if (exploded)
            {
                A_0.__n4e07408562bedb8b60ce05c1();
            }
            // start moves clockwise while width moves counterclockwise by the same amount, keeping
            // both conventions on the same boundary.
            start += sweep;
            width -= sweep;
        }

        double cx = A_2.X + A_2.Width / 2.0D;
        double cy = A_2.Y + A_2.Height / 2.0D;
        double radius = A_2.Width / 2.0D;
        start = A_3.__n59e19706d51d39f66711c265() - 90.0F;
        sweep = 0.0;
        PointF pointDrawFrom = PointF.Empty;
        PointF pointDrawTo = PointF.Empty;
        PointF center = new PointF((float)cx, (float)cy);
        width = 90 - A_3.__n59e19706d51d39f66711c265();
        bool drawMarker = false;
        for (int j = 0; j < points.Count; j++)
        {
            AnimationSequence2 point = points.GetEntry(j);
            sweep = ComputeAngle(points.__n5feceb66ffc86f38d952786c(j).__n3fdba35f04dc8c462986c992(), total);
            if (j == 0)
            {
                // The outer point of the first boundary is computed once. Later slices reuse the
                // previous pointDrawTo (set at the end of the loop), so neighbouring slices share
                // one exact edge point.
                pointDrawFrom = PointOnCircle(cx, cy, width, radius);
            }
            pointDrawTo = PointOnCircle(cx, cy, width - sweep, radius);
            if (point.Index() > 0)
            {
                PlaceLabel(point, A_2, start, (float)(sweep == 0.0 ? 0.01 : sweep), width);
            }
            // In this pass sweep itself becomes 0.01, so start and width also advance by 0.01 for
            // a zero point.
            if (sweep == 0.0)
            {
                sweep = 0.01F;
            }
            GraphicsPath outline = new GraphicsPath();
            // A slice covering the full circle is drawn as a bare arc, with no radius lines to the
            // centre.
            if (sweep == 360.0)
            {
                outline.AddArc(A_2, (float)start, (float)sweep);
            }
            else
            {
                outline.AddLine(center, pointDrawFrom);
                outline.AddArc(A_2, (float)start, (float)sweep);
                outline.AddLine(pointDrawTo, center);
            }
            point.Effects().DrawPath(outline);
            // A 1×1 pie is drawn at the centre once, for the first point that is not exploded and
            // whose effects are active.
            if (!drawMarker && point.Effects().IsActive() && point.Index() <= 0)
            {
                A_0.__n5feceb66ffc86f38d952786c(new SolidBrush(Color.Black), center.X - 0.5F, center.Y - 0.5F, 1F, 1F, 0F, 360F);
                drawMarker = true;
            }
            if (point.Index() > 0)
            {
                A_0.__n4e07408562bedb8b60ce05c1();
            }
            start += sweep;
            width -= sweep;
            pointDrawFrom = pointDrawTo;
        }

        // The label pass walks counterclockwise from 90 minus the rotation, subtracting each
        // angle.
        start = 90F - A_3.__n59e19706d51d39f66711c265();
        sweep = 0.0;
        float shift = (float)(radius * OffsetRatio);
        for (int index = 0; index < points.Count; index++)
        {
            AnimationSequence2 point = points.GetEntry(index);
            SliceLabel2 label = point.Trigger();
            // Points without a shown label still consume their angle, so the labels that follow
            // stay aligned with their slices.
            if (!label.dnb())
            {
                start -= ComputeAngle(point.Offset(), total);
                continue;
            }
            // Fraction of the total for this point, with 0.01 used when the total is zero.
            double share = total != 0.0 ? Math.Abs(point.Offset()) / total : 0.01;
            sweep = ComputeAngle(point.Offset(), total);
            // Mid-angle of the slice in radians. For example, start 90 and sweep 90 give 45
            // degrees, which is π/4.
            double radianAngle = (start - sweep / 2) * Math.PI / 180 % (2 * Math.PI);
            // Index() pushes the label anchor outward by a percentage: an Index() of 20 puts it at
            // 1.2 times the radius.
            double relativeAddedDistance = point.Index() / 100f;
            double xPos = (1 + relativeAddedDistance) * radius * Math.Cos(radianAngle);
            double yPos = (1 + relativeAddedDistance) * radius * Math.Sin(radianAngle);
            RectangleF labelBounds = label.dmt;
            A_1.ClampBounds(ref labelBounds);
            PositionDataLabel(A_0, A_1, labelMode, index, share, labelBounds, 0.0);
            // y is subtracted because screen y grows downward while the angle is in math
            // convention.
            label.dmv = new PointF((float)(cx + xPos), (float)(cy - yPos));
            // A leader line is drawn when the series flag is set, unless both label flags are
            // true.
            if (A_3.__nc2356069e9d1e79ca9243781()
                && !(label.dna().__n19581e27de7ced00ff1ce50b() && label.dna().__n4a44dc15364204a80fe80e90()))
            {
                DrawClippedEdge(A_0, A_3.oeu(), allSlices, labelBounds, label.dmv, shift);
            }
            start -= sweep;
        }
    }

    /// <summary>
    /// Connects a label rectangle to its anchor point. The candidate attachment points sit one
    /// third along the left, top, right and bottom edges, and each reference point is moved outward
    /// by shift. The outcode of the point relative to the rectangle picks an edge. For a diagonal
    /// outcode, a second edge is tried when the first one fails.
    /// </summary>
    private static void DrawClippedEdge(RenderContext A_0, LineFormat A_1, GraphicsPath rectPath, RectangleF rect, PointF point, float shift)
    {
        PointF a = new PointF(rect.Left, rect.Top + rect.Height / 3F);
        PointF b = new PointF(rect.Left + rect.Width / 3F, rect.Top);
        PointF c = new PointF(rect.Right, rect.Top + (rect.Height) / 3F);
        PointF d = new PointF(rect.Left + rect.Width / 3F, rect.Bottom);

        RectangleF rec = GeometryConverter.GetPathBounds(rectPath);
        PointF recCenter = new PointF(rec.X + rec.Width / 2F, rec.Y + rec.Height / 2F);
        // pointTemp is nudged one pixel away from the centre of all slices' bounds. TryDrawEdge
        // tests this nudged point, while the line it draws goes to the exact point.
        PointF pointTemp = point;
        if (pointTemp.X < recCenter.X)
        {
            pointTemp.X -= 1;
        }
        else
        {
            pointTemp.X += 1;
        }
        if (point.Y < recCenter.Y)
        {
            pointTemp.Y -= 1;
        }
        else
        {
            pointTemp.Y += 1;
        }

        PointF rightRef = new PointF(c.X + shift, c.Y);
        PointF bottomRef = new PointF(d.X, d.Y + shift);
        PointF leftRef = new PointF(a.X - shift, a.Y);
        PointF topRef = new PointF(b.X, b.Y - shift);
        // Each flag says whether the point lies beyond that edge's shifted reference point, so the
        // bend never doubles back toward the label.
        bool rightReaches = rightRef.X <= point.X;
        bool bottomReaches = bottomRef.Y <= point.Y;
        bool leftReaches = leftRef.X >= point.X;
        bool topReaches = topRef.Y >= point.Y;

        // Cases 1, 3, 5 and 7 use only the right, bottom, left or top edge respectively. The even
        // cases try two edges in turn. Any other outcode draws nothing.
        switch (OutcodeOf(point, rect))
        {
            case 1:
                TryDrawEdge(A_0, A_1, rect, c, rightRef, pointTemp, point, rightReaches);
                break;
            case 2:
                if (!TryDrawEdge(A_0, A_1, rect, c, rightRef, pointTemp, point, rightReaches))
                {
                    TryDrawEdge(A_0, A_1, rect, d, bottomRef, pointTemp, point, bottomReaches);
                }
                break;
            case 3:
                TryDrawEdge(A_0, A_1, rect, d, bottomRef, pointTemp, point, bottomReaches);
                break;
            case 4:
                if (!TryDrawEdge(A_0, A_1, rect, a, leftRef, pointTemp, point, leftReaches))
                {
                    TryDrawEdge(A_0, A_1, rect, d, bottomRef, pointTemp, point, bottomReaches);
                }
                break;
            case 5:
                TryDrawEdge(A_0, A_1, rect, a, leftRef, pointTemp, point, leftReaches);
                break;
            case 6:
                if (!TryDrawEdge(A_0, A_1, rect, a, leftRef, pointTemp, point, leftReaches))
                {
                    TryDrawEdge(A_0, A_1, rect, b, topRef, pointTemp, point, topReaches);
                }
                break;
            case 7:
                TryDrawEdge(A_0, A_1, rect, b, topRef, pointTemp, point, topReaches);
                break;
            case 8:
                if (!TryDrawEdge(A_0, A_1, rect, c, rightRef, pointTemp, point, rightReaches))
                {
                    TryDrawEdge(A_0, A_1, rect, b, topRef, pointTemp, point, topReaches);
                }
                break;
        }
    }

    /// <summary>
    /// Returns false without drawing when the render context's test on the clipped region fails or
    /// the point is not reached, which lets the caller try another edge. On success it draws anchor
    /// to reference point to the exact point.
    /// </summary>
    private static bool TryDrawEdge(RenderContext A_0, LineFormat A_1, RectangleF rect, PointF anchor, PointF refPoint, PointF pointTemp, PointF point, bool reachesPoint)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLine(anchor, refPoint);
        path.AddLine(refPoint, pointTemp);
        Pen tmpPen = A_1.CreatePen(path);
        // Widening turns the polyline into an outline as thick as the pen, so the intersection
        // with the label rectangle covers the whole stroke.
        path.Widen(tmpPen);
        Region region = new Region(path);
        region.Intersect(rect);
        if (!A_0.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(region) || !reachesPoint)
        {
            return false;
        }
        GraphicsPath edgePath = new GraphicsPath();
        edgePath.AddLine(anchor, refPoint);
        edgePath.AddLine(refPoint, point);
        Pen p = A_1.CreatePen(path);
        A_0.__n5feceb66ffc86f38d952786c(p, edgePath);
        return true;
    }
}
