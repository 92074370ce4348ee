/*
 * Supplies the geometry for laying out a pie series: region codes for a point against a rectangle,
 * points on a circle in screen coordinates, rectangle containment, fitting an exploded pie inside
 * the page, and building slice paths and label anchors. DrawPieSlices2 walks the data points
 * twice. The first pass builds fill and outline paths using clockwise GDI+ angles. The second pass
 * places labels using a counter-clockwise angle that starts at 90 minus the first slice angle, and
 * passes the combined outline from the first pass to DrawClippedEdge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ColumnLayout
{
    /// <summary>
    /// Edges count as inside and give 0. Otherwise the codes are 1 right, 2 right-below, 8
    /// right-above, 5 left, 4 left-below, 6 left-above, 3 below and 7 above, where below means a
    /// larger Y. They are plain region numbers, not combinable bit flags.
    /// </summary>
    private static int OutcodeOf(PointF point, RectangleF rect)
    {
        if (rect.Right < point.X)
        {
            if (rect.Bottom < point.Y)
            {
                return 2;
            }
            if (rect.Top > point.Y)
            {
                return 8;
            }
            return 1;
        }
        if (rect.Left > point.X)
        {
            if (rect.Bottom < point.Y)
            {
                return 4;
            }
            if (rect.Top > point.Y)
            {
                return 6;
            }
            return 5;
        }
        if (rect.Bottom < point.Y)
        {
            return 3;
        }
        if (rect.Top > point.Y)
        {
            return 7;
        }
        return 0;
    }

    /// <summary>
    /// The angle is in degrees, counter-clockwise from the positive X axis. Y is subtracted because
    /// screen Y grows downward, so with center (100,100) and radius 10, angle 0 gives (110,100) and
    /// angle 90 gives (100,90).
    /// </summary>
    private static PointF PointOnCircle(double centerX, double centerY, double angle, double radius)
    {
        double radians = angle * Math.PI / 180.0 % (2.0 * Math.PI);
        double offsetX = radius * Math.Cos(radians);
        double offsetY = radius * Math.Sin(radians);
        offsetX = centerX + offsetX;
        offsetY = centerY - offsetY;
        return new PointF((float) offsetX, (float) offsetY);
    }

    private static bool ContainsRect(RectangleF inner, Rectangle outer)
    {
        return IsRectInside(inner, new RectangleF((float) outer.X, (float) outer.Y, (float) outer.Width, (float) outer.Height));
    }

    /// <summary>
    /// Comparisons are strict, so an inner rectangle sharing an edge with the outer one still
    /// counts as inside.
    /// </summary>
    private static bool IsRectInside(RectangleF inner, RectangleF outer)
    {
        if (inner.Left < outer.Left)
        {
            return false;
        }
        if (inner.Right > outer.Right)
        {
            return false;
        }
        if (inner.Top < outer.Top)
        {
            return false;
        }
        if (inner.Bottom > outer.Bottom)
        {
            return false;
        }
        return true;
    }

    private static void PlaceLabel(AnimationSequence2 sequence, Rectangle bounds, double startAngle, double sweepAngle, double referenceAngle)
    {
        PrintLayout layout = sequence.Presentation();
        RenderContext renderer = layout.GetRenderer();
        Rectangle pageBounds = new Rectangle(0, 0, layout.GetPageWidthValue(), layout.GetPageHeightValue());
        int offset = sequence.Index();
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2d;
        // The loop moves the explosion percentage one unit toward zero on each try. With a width
        // of 200 and a starting offset of 25, it tests distances 25, 24 and so on. It stops at the
        // first offset whose pie bounds fit the page, or after testing offset 0.
        int step = offset > 0 ? -1 : 1;
        PointF center;
        while (true)
        {
            double distance = radius * offset / 100d;
            center = PointOnCircle(centerX, centerY, referenceAngle - sweepAngle / 2d, distance);
            Rectangle shifted = new Rectangle(ShapeLayoutHelper.RoundHalfUp(center.X - radius), ShapeLayoutHelper.RoundHalfUp(center.Y - radius), bounds.Width, bounds.Height);
            RectangleF pieBounds = CreatePieBounds(shifted, startAngle, sweepAngle);
            if (ContainsRect(pieBounds, pageBounds))
            {
                break;
            }
            if (step < 0 ? offset <= 0 : offset >= 0)
            {
                break;
            }
            offset += step;
        }
        // Only the displacement of the chosen center is applied, as a translation on the renderer.
        Matrix transform = new Matrix();
        transform.Translate((float) (center.X - centerX), (float) (center.Y - centerY));
        renderer.SetTransform(transform);
    }

    private static void DrawPieSlices2(RenderContext context, PrintLayout layout, Rectangle bounds, ChartSeries2 series)
    {
        layout.GetPageList();
        int seriesIndex = series.GetIndex();
        double total = 0d;
        PointCollection points = series.GetDataPoints();
        for (int i = 0; i < points.Count; i++)
        {
            total += Math.Abs(points.GetItem(i).Offset());
        }

        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        GraphicsPath outline = new GraphicsPath();
        // GDI+ pie angles run clockwise from the X axis, so subtracting 90 starts the first slice
        // at twelve o'clock, turned by the first slice angle.
        double startAngle = series.GetFirstSliceAngle() - 90f;
        double sweep = 0d;
        // Tracks the same position as startAngle in counter-clockwise degrees, so it decreases by
        // each sweep while startAngle increases.
        double sliceAngle = 90f - series.GetFirstSliceAngle();
        for (int index = 0; index < points.Count; index++)
        {
            points.GetEntry(index).Trigger();
            sweep = ComputeAngle(points.GetItem(index).Offset(), total);
            double midAngle = (sliceAngle - sweep / 2d) * Math.PI / 180d % (2.0 * Math.PI);
            AnimationSequence2 entry = points.GetEntry(index);
            double explosion = entry.Index() / 100f;
            // The radius is shrunk so that radius plus shift equals half the width. With a width
            // of 200 and 25% explosion, the radius is 80 and the shift is 20, keeping the slice's
            // outer edge 100 from the center.
            double radius = bounds.Width / 2d / (1d + explosion);
            double shift = radius * explosion;
            double sliceX = centerX + shift * Math.Cos(midAngle);
            double sliceY = centerY - shift * Math.Sin(midAngle);
            Rectangle sliceBounds = new Rectangle((int) (sliceX - radius), (int) (sliceY - radius), (int) (2d * radius), (int) (2d * radius));
            // A zero sweep becomes a tiny positive one. The adjusted value also advances
            // startAngle and sliceAngle.
            if (sweep == 0d)
            {
                sweep = 0.001;
            }
            GraphicsPath slicePath = new GraphicsPath();
            slicePath.AddPie(sliceBounds, (float) startAngle, (float) sweep);
            outline.AddPie(sliceBounds, (float) startAngle, (float) sweep);
            entry.Timeline().SetFillPath(slicePath);
            // For a full circle, the outline is rebuilt as an arc only, so no radius line from the
            // center is stroked. The fill path keeps the pie.
            if (sweep == 360d)
            {
                slicePath = new GraphicsPath();
                slicePath.AddArc(sliceBounds, (float) startAngle, (float) sweep);
            }
            entry.Effects().SetOutlinePath(slicePath);
            startAngle += sweep;
            sliceAngle -= sweep;
        }

        double labelAngle = 90f - series.GetFirstSliceAngle();
        for (int index = 0; index < points.Count; index++)
        {
            AnimationSequence2 entry = points.GetEntry(index);
            SliceLabel2 label = entry.Trigger();
            double share;
            // A zero total would divide by zero, so each label then gets a fixed share of 0.01.
            if (total == 0d)
            {
                share = 0.01;
            }
            else
            {
                share = Math.Abs(entry.Offset()) / total;
            }
            sweep = ComputeAngle(points.GetItem(index).Offset(), total);
            double angle = (labelAngle - sweep / 2d) % 360d;
            double radians = angle * Math.PI / 180d;
            label.Angle = radians;
            double explosion = entry.Index() / 100f;
            double radius = bounds.Width / 2d / (1d + explosion);
            // Since (1 + explosion) times radius equals half the width, the anchor always lies on
            // the unexploded circle at the slice's mid-angle.
            double anchorX = (1d + explosion) * radius * Math.Cos(radians);
            double anchorY = (1d + explosion) * radius * Math.Sin(radians);
            anchorX = centerX + anchorX;
            anchorY = centerY - anchorY;
            RectangleF labelBounds = label.Bounds;
            layout.ClampBounds(ref labelBounds);
            DrawDataLabel(context, layout, seriesIndex, index, share, labelBounds, 0d);
            label.AnchorPoint = new PointF((float) anchorX, (float) anchorY);
            float leaderLength = (float) (radius * OffsetRatio);
            // Leader lines are drawn only when enabled, and are skipped for labels whose layout is
            // both custom and inside.
            if (series.ShowLeaderLines() && (!label.GetLayoutInfo().IsCustom() || !label.GetLayoutInfo().IsInside()))
            {
                DrawClippedEdge(context, series.GetLeaderLineStyle(), outline, labelBounds, label.AnchorPoint, leaderLength);
            }
            labelAngle -= sweep;
        }
    }
}
