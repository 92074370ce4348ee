/*
 * Builds a ring from an outer ellipse that fills the element's box and an inner ellipse inset by
 * ringRatio times the shorter side, both in one GraphicsPath, so the default alternate fill leaves
 * the middle empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EllipsePathShape : ShapeElement
{
    internal EllipsePathShape(RenderContext context, float x, float y, ShapeStyle3 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // The box comes from originX, originY and element.armr(), not from the bounds argument.
        float left = originX;
        float top = originY;
        float width = element.armr().Width;
        float height = element.armr().Height;
        float ringRatio = 0f;
        if (element.arlw != null)
        {
            if (element.arlw.mls.Count > 0)
            {
                ringRatio = Convert.ToSingle(element.arlw.mls[0]) / 100000f;
            }
            else
            {
                ringRatio = 0.25f;
            }
        }
        else
        {
            ringRatio = 0.25f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        RectangleF rect = new RectangleF(left, top, width, height);
        graphicsPath.AddEllipse(rect);
        float minSide = width > height ? height : width;
        // A negative inflate shrinks every side, so 200 by 100 at 0.25 becomes 150 by 50.
        rect.Inflate(-ringRatio * minSide, -ringRatio * minSide);
        graphicsPath.AddEllipse(rect);
        return graphicsPath;
    }
}
