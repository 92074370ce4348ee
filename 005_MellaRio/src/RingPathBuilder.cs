/*
 * Builds a ring as two ellipses in one path: the outer one fills the shape's frame, and the inner
 * one is the same ellipse pulled in by an equal amount on every side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RingPathBuilder : ShapeBase
{
    internal RingPathBuilder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// The size is read from shape.Frame(), not from the bounds argument. The inset on each side is
    /// thickness times the shorter side, where thickness is values[0] divided by adjustScale, or
    /// 0.25 by default. A 100 by 60 frame loses 15 on each side, giving a 70 by 30 inner ellipse,
    /// which the path's default alternate fill mode leaves unfilled.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = originX;
        float y = originY;
        float width = shape.Frame().Width;
        float height = shape.Frame().Height;
        float thickness = 0f;
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.values.Count > 0)
            {
                thickness = Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale;
            }
            else
            {
                thickness = 0.25f;
            }
        }
        else
        {
            thickness = 0.25f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        RectangleF rect = new RectangleF(x, y, width, height);
        graphicsPath.AddEllipse(rect);
        float minSide = ((width > height) ? height : width);
        rect.Inflate(-thickness * minSide, -thickness * minSide);
        graphicsPath.AddEllipse(rect);
        return graphicsPath;
    }
}
