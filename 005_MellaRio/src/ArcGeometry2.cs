/*
 * Builds a closed pie-slice path for a shape from two adjustment angles, measuring width and
 * height from the passed bounds but positioning it at the element's stored origin rather than at
 * bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcGeometry2 : ShapeElement
{
    internal ArcGeometry2(RenderContext context, float originX, float originY, ShapeStyle3 style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        float x = originX;
        float y = originY;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath path = new GraphicsPath();
        float startAngle = 0f;
        float endAngle = 0f;

        // With no adjustments, or an empty list, the slice runs from 0 to 270 degrees; otherwise
        // each raw value is divided by 60000 to get degrees.
        if (element.Adjustments == null)
        {
            startAngle = 0f;
            endAngle = 270f;
        }
        else if (element.Adjustments.Values.Count <= 0)
        {
            startAngle = 0f;
            endAngle = 270f;
        }
        else
        {
            startAngle = Convert.ToSingle(element.Adjustments.Values[0]) / 60000f;
            endAngle = Convert.ToSingle(element.Adjustments.Values[1]) / 60000f;
        }

        // The sweep is the clockwise distance from start to end. For example, start 270 and end 90
        // give 360 + 90 - 270 = 180, and equal angles give a full 360 sweep.
        if (endAngle > startAngle)
        {
            path.AddPie(x, y, width, height, startAngle, endAngle - startAngle);
        }
        else
        {
            path.AddPie(x, y, width, height, startAngle, 360f + endAngle - startAngle);
        }

        path.CloseFigure();
        return path;
    }
}
