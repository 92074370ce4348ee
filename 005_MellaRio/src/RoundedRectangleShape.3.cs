/*
 * Builds a rounded-rectangle outline whose corner radius is a fifth of the shorter side of the
 * bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedRectangleShape : ShapeBase2
{
    internal RoundedRectangleShape(ShapeContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float height;
        GraphicsPath graphicsPath = new GraphicsPath();
        // height holds the corner radius: a 100 by 50 box gives 10, so each corner arc sits in a
        // 20 by 20 square.
        height = Math.Min(bounds.Width, bounds.Height) * 0.2f;
        // A box whose shorter side is not positive gets a plain rectangle instead.
        if (height <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        float diameter = height * 2f;
        SizeF sizeF = new SizeF(diameter, diameter);
        RectangleF rectangleF = new RectangleF(bounds.Location, sizeF);
        // The one square moves clockwise from top-left to top-right, bottom-right and bottom-left.
        // The path joins consecutive arcs with straight edges, and CloseFigure adds the left side.
        graphicsPath.AddArc(rectangleF, 180f, 90f);
        rectangleF.X = bounds.Right - diameter;
        graphicsPath.AddArc(rectangleF, 270f, 90f);
        rectangleF.Y = bounds.Bottom - diameter;
        graphicsPath.AddArc(rectangleF, 0f, 90f);
        rectangleF.X = bounds.Left;
        graphicsPath.AddArc(rectangleF, 90f, 90f);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
