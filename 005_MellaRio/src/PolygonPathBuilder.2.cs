/*
 * Builds an L-shaped six-point outline by removing a rectangle from one corner. This leaves a
 * vertical arm armWidth wide and a horizontal arm armHeight tall, and the orientation chooses
 * which corner is removed. The bounds supply only the size, while every point is placed relative
 * to OriginX and OriginY. When both arm sizes are zero or negative, an open two-segment path along
 * the left and bottom edges is returned instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonPathBuilder : ShapePainter2
{
    internal PolygonPathBuilder(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float armHeight;
        float armWidth;
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[6];
        // Each arm defaults to 50000, which is half the shorter side, and the second value falls
        // back on its own. For example, an 80x120 box with a single value of 25000 gives armHeight
        // 80 * 25000 / 100000 = 20 and armWidth 40.
        if (ShapeData.Adjustments == null || ShapeData.Adjustments.Values.Count <= 0)
        {
            armHeight = Math.Min(bounds.Width, bounds.Height) * 0.5f;
            armWidth = Math.Min(bounds.Width, bounds.Height) * 0.5f;
        }
        else
        {
            armHeight = Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
            armWidth = Math.Min(bounds.Width, bounds.Height) * (ShapeData.Adjustments.Values.Count > 1 ? Convert.ToSingle(ShapeData.Adjustments.Values[1]) : 50000f) / 100000f;
        }

        // This branch is taken only when both sizes are non-positive. If either one is positive,
        // the notched outline is built.
        if (armHeight <= 0f && armWidth <= 0f)
        {
            // This figure is left open: a line down the left edge, then a line along the bottom
            // edge.
            points[0] = new PointF(OriginX, OriginY);
            points[1] = new PointF(OriginX, bounds.Height + OriginY);
            points[2] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            return path;
        }

        switch (ShapeData.Orientation)
        {
            // Orientation 1 removes the top-right corner. With the origin at (0, 0), a 100x60 box
            // and both arms at 20, the points are (0, 0), (20, 0), (20, 40), (100, 40), (100, 60)
            // and (0, 60).
            case 1:
                points[0] = new PointF(OriginX, OriginY);
                points[1] = new PointF(armWidth + OriginX, OriginY);
                points[2] = new PointF(armWidth + OriginX, bounds.Height - armHeight + OriginY);
                points[3] = new PointF(bounds.Width + OriginX, bounds.Height - armHeight + OriginY);
                points[4] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                points[5] = new PointF(OriginX, bounds.Height + OriginY);
                break;
            // Orientation 2 removes the bottom-right corner, with the horizontal arm along the
            // top.
            case 2:
                points[0] = new PointF(OriginX, OriginY);
                points[1] = new PointF(bounds.Width + OriginX, OriginY);
                points[2] = new PointF(bounds.Width + OriginX, armHeight + OriginY);
                points[3] = new PointF(armWidth + OriginX, armHeight + OriginY);
                points[4] = new PointF(armWidth + OriginX, bounds.Height + OriginY);
                points[5] = new PointF(OriginX, bounds.Height + OriginY);
                break;
            // Orientation 3 removes the bottom-left corner, with the vertical arm on the right and
            // the horizontal arm along the top.
            case 3:
                points[0] = new PointF(OriginX, OriginY);
                points[1] = new PointF(bounds.Width + OriginX, OriginY);
                points[2] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                points[3] = new PointF(bounds.Width - armWidth + OriginX, bounds.Height + OriginY);
                points[4] = new PointF(bounds.Width - armWidth + OriginX, armHeight + OriginY);
                points[5] = new PointF(OriginX, armHeight + OriginY);
                break;
            // Orientation 4 removes the top-left corner, with the vertical arm on the right and
            // the horizontal arm along the bottom.
            case 4:
                points[0] = new PointF(bounds.Width - armWidth + OriginX, OriginY);
                points[1] = new PointF(bounds.Width + OriginX, OriginY);
                points[2] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
                points[3] = new PointF(OriginX, bounds.Height + OriginY);
                points[4] = new PointF(OriginX, bounds.Height - armHeight + OriginY);
                points[5] = new PointF(bounds.Width - armWidth + OriginX, bounds.Height - armHeight + OriginY);
                break;
        }

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[5], points[0]);
        path.CloseFigure();
        return path;
    }
}
