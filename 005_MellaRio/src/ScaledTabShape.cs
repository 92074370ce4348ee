/*
 * Builds a closed outline of a right triangle with its right-angle corner cut off straight, and
 * gum.appj picks the corner: 1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right. The cut size
 * is the first entry of gum.appw.lsm, scaled so that 100000 spans the full side. When there is no
 * entry, the cut is half of each side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ScaledTabShape : ShapeBase
{
    internal ScaledTabShape(RenderContext3 context, float left, float top, ShapeStyle style)
     : base(context, left, top, style)
    {}

    /// <summary>
    /// Only bounds.Width and bounds.Height are read; positions are offset by guo and gup, not by
    /// bounds.X and bounds.Y.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[4];
        float cutHeight = 0f;
        float cutWidth = 0f;

        if (gum.appw == null)
        {
            cutHeight = bounds.Height * 0.5f;
            cutWidth = bounds.Width * 0.5f;
        }
        else if (gum.appw.lsm.Count <= 0)
        {
            cutHeight = bounds.Height * 0.5f;
            cutWidth = bounds.Width * 0.5f;
        }
        else
        {
            // With lsm[0] = 25000, a 200 by 80 box is cut 50 across and 20 down; 50000 matches the
            // default.
            cutHeight = bounds.Height * Convert.ToSingle(gum.appw.lsm[0]) / 100000f;
            cutWidth = bounds.Width * Convert.ToSingle(gum.appw.lsm[0]) / 100000f;
        }

        // A non-positive first entry or a zero height ends here with the uncut top-left triangle,
        // whatever gum.appj holds.
        if (cutHeight <= 0f)
        {
            points[0] = new PointF(guo, gup);
            points[1] = new PointF(bounds.Width + guo, gup);
            points[2] = new PointF(guo, bounds.Height + gup);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[0]);
            path.CloseFigure();
            return path;
        }

        // Any other gum.appj leaves all four points at (0, 0).
        switch (gum.appj)
        {
            case 1:
                points[0] = new PointF(guo, cutHeight + gup);
                points[1] = new PointF(cutWidth + guo, gup);
                points[2] = new PointF(bounds.Width + guo, gup);
                points[3] = new PointF(guo, bounds.Height + gup);
                break;
            case 2:
                points[0] = new PointF(guo, gup);
                points[1] = new PointF(bounds.Width + guo, bounds.Height + gup);
                points[2] = new PointF(cutWidth + guo, bounds.Height + gup);
                points[3] = new PointF(guo, bounds.Height - cutHeight + gup);
                break;
            case 3:
                points[0] = new PointF(bounds.Width + guo, gup);
                points[1] = new PointF(bounds.Width + guo, bounds.Height - cutHeight + gup);
                points[2] = new PointF(bounds.Width - cutWidth + guo, bounds.Height + gup);
                points[3] = new PointF(guo, bounds.Height + gup);
                break;
            case 4:
                points[0] = new PointF(guo, gup);
                points[1] = new PointF(bounds.Width - cutWidth + guo, gup);
                points[2] = new PointF(bounds.Width + guo, cutHeight + gup);
                points[3] = new PointF(bounds.Width + guo, bounds.Height + gup);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[0]);
        path.CloseFigure();
        return path;
    }
}
