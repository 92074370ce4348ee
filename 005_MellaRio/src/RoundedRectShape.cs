/*
 * Builds a rounded-rectangle outline whose corner radius is a fifth of the shorter side, and falls
 * back to a plain rectangle when that radius is not positive.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectShape : ShapeRenderer3
{
    // Methods
    internal RoundedRectShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // For 100 by 50 bounds the radius is 10, so each corner arc fits a 20 by 20 box; a zero or
        // negative side gives a radius of zero or less.
        float radius = Math.Min(bounds.Width, bounds.Height) * 0.2f;
        if (radius > 0f)
        {
            float diameter = radius * 2f;
            RectangleF corner = new RectangleF(bounds.Location, new SizeF(diameter, diameter));
            // One box moves through the corners in order: top-left, top-right, bottom-right, then
            // bottom-left. Each arc turns 90 degrees, and the path joins consecutive arcs with
            // straight edges.
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - diameter;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - diameter;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
        }
        else
        {
            path.AddRectangle(bounds);
        }
        path.CloseFigure();
        return path;
    }
}
