/*
 * Draws a six-point chevron outline. CreatePath places a pointed tip on one side and a notch of
 * the same depth on the other. The notch depth comes from the first adjustment value in gee.asvn.
 * Render trims the text area for the outline and for the side that gee.aswn() reports, then passes
 * all drawing to DrawingHelper.ayvy.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonArrowShape : ShapeBase2
{
    internal HexagonArrowShape(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float inset = 0f;
        float size = Math.Min(width, height);
        // With no adjustment list, or an empty one, the inset is half the smaller side. Otherwise
        // the first entry is read in 1/100000 units, so 50000 on 200x100 bounds gives 100 * 0.5 =
        // 50.
        if (gee.asvn == null)
        {
            inset = size * 0.5f;
        }
        else if (gee.asvn.aksh.Count <= 0)
        {
            inset = size * 0.5f;
        }
        else
        {
            inset = size * (Convert.ToSingle(gee.asvn.aksh[0]) / 100000f);
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[6];
        // Values 1 and 2 put the tip at the right edge, 3 and 4 put it at the left edge, and any
        // other value returns an empty path.
        switch (gee.asva)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + width - inset, top);
                points[2] = new PointF(left + width, top + height / 2f);
                points[3] = new PointF(left + width - inset, top + height);
                points[4] = new PointF(left, top + height);
                points[5] = new PointF(left + inset, top + height / 2f);
                graphicsPath.AddPolygon(points);
                break;
            // Mirrors the right-pointing case, with the tip at the left edge and the notch cut
            // into the right edge.
            case 3:
            case 4:
                points[0] = new PointF(left + width, top);
                points[1] = new PointF(left + inset, top);
                points[2] = new PointF(left, top + height / 2f);
                points[3] = new PointF(left + inset, top + height);
                points[4] = new PointF(left + width, top + height);
                points[5] = new PointF(left + width - inset, top + height / 2f);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.AddLine(points[3], points[4]);
                graphicsPath.AddLine(points[4], points[5]);
                graphicsPath.AddLine(points[5], points[0]);
                break;
        }
        return graphicsPath;
    }

    internal override void Render()
    {
        RectangleF textBounds = gee.aswi();
        // Unless vgn() is true, the text area shrinks by half of vgu() on every side.
        if (!gee.aswk().vgn())
        {
            textBounds.Inflate(-(gee.aswk().vgu() / 2f), -(gee.aswk().vgu() / 2f));
        }
        RectangleF shapeBounds = gee.aswi();
        // The text area loses a third of the full width plus the helper offset, moving its left
        // edge for right-side kinds and narrowing it for left-side kinds. For example, width 90
        // and offset 2 give 32.
        float third = shapeBounds.Width / 3f;
        float offset = DrawingHelper.ayvy(gee.aswl());
        if (gee.aswn() == ShapeKind.Right || gee.aswn() == ShapeKind.TopRight)
        {
            textBounds.X += offset + third;
        }
        else if (gee.aswn() == ShapeKind.Left || gee.aswn() == ShapeKind.TopLeft)
        {
            textBounds.Width -= offset + third;
        }
        DrawingHelper.ayvy(gea, gee, textBounds, gee.aswx(), gee.aswr(), gee.aswl(), gee.aswm(), gee.aswn(), gee.aswp());
    }
}
