/*
 * Builds the outline for a rectangle with the given bounds' size, placed at OriginLeft and
 * OriginTop, with each corner cut by an inward quarter circle of one shared radius.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class BeveledRectangleShape : ShapeRenderer3
{
    internal BeveledRectangleShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[8];
        float num = 0f;
        // Only the first entry is read, whatever its ID: 100 by 200 bounds with value 5400 give
        // 100 × 5400 / 21600 = 25, and without entries a height of 200 gives 26.
        if (Shape.ausx.agtn.Count > 0)
        {
            num = (Math.Min(bounds.Width, bounds.Height) * Convert.ToSingle(((ShapeAdjustment) Shape.ausx.agtn[0]).xzz())) / 21600f;
        }
        else
        {
            num = bounds.Height * 0.13f;
        }
        // A zero or negative radius yields a plain rectangle at the unmoved bounds.
        if (num <= 0f)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        float num2 = num * 2f;
        SizeF size = new SizeF(num2, num2);
        // This centers o, a square of side 2num, on the top-left corner; moving it to Right and
        // Bottom later centers it on the other corners, and each -90 degree arc runs between that
        // corner's two cut points.
        bounds.X = -num + OriginLeft;
        bounds.Y = -num + OriginTop;
        RectangleF o = new RectangleF(bounds.Location, size);
        points[0] = new PointF(num + OriginLeft, OriginTop);
        points[1] = new PointF(bounds.Width - num + OriginLeft, OriginTop);
        points[2] = new PointF(bounds.Width + OriginLeft, num + OriginTop);
        points[3] = new PointF(bounds.Width + OriginLeft, bounds.Height - num + OriginTop);
        points[4] = new PointF(bounds.Width - num + OriginLeft, bounds.Height + OriginTop);
        points[5] = new PointF(num + OriginLeft, bounds.Height + OriginTop);
        points[6] = new PointF(OriginLeft, bounds.Height - num + OriginTop);
        points[7] = new PointF(OriginLeft, num + OriginTop);
        path.AddLine(points[6], points[7]);
        path.AddArc(o, 90f, -90f);
        path.AddLine(points[0], points[1]);
        o.X = bounds.Right;
        path.AddArc(o, 180f, -90f);
        path.AddLine(points[2], points[3]);
        o.Y = bounds.Bottom;
        path.AddArc(o, 270f, -90f);
        path.AddLine(points[4], points[5]);
        o.X = bounds.Left;
        path.AddArc(o, 360f, -90f);
        path.AddLine(points[6], points[7]);
        return path;
    }
}
