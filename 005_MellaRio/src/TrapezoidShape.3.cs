/*
 * Builds a trapezoid path inside a given rectangle by insetting one horizontal edge by an amount
 * taken from the host shape's first adjust value, or from a default fraction of the width. The
 * host's FlipMode picks which edge is the narrow one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape : ShapeBase
{
    //constructor
    internal TrapezoidShape(RenderContext master, float width, float height, ShapeStyle anchor)
        : base(master, width, height, anchor)
    { }

    //Implements the method and considers the adjust parameter
    internal override GraphicsPath GetGraphicsPath(RectangleF rectangle)
    {
        float x = rectangle.X;
        float y = rectangle.Y;
        float width = rectangle.Width;
        float height = rectangle.Height;
        PointF[] points = new PointF[4];
        float adjVal = 0;
        if (ShapeHost.AutoShape.AdjustValList.Count > 0)
        {
            // The adjust value is on a 21600 scale of the width; e.g. width 100 and value 5400
            // give 25, so the inset edge runs from x+25 to x+75.
            adjVal = rectangle.Width * (Convert.ToSingle(((ShapeParameter)ShapeHost.AutoShape.AdjustValList[0]).GetValue()) / 21600f);
        }
        else
        {
            // Without an adjust value, about a quarter of the width is used.
            adjVal = rectangle.Width * 0.2549537f;
        }
        switch (ShapeHost.FlipMode)
        {
            // Modes 2 and 3 inset the top edge and leave the bottom at full width.
            case 2:
            case 3:
                points[0] = new PointF(x + adjVal, y);
                points[1] = new PointF(x + width - adjVal, y);
                points[2] = new PointF(x + width, y + height);
                points[3] = new PointF(x, y + height);
                break;
            // Modes 1 and 4 keep the top at full width and inset the bottom.
            case 1:
            case 4:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width, y);
                points[2] = new PointF(x + width - adjVal, y + height);
                points[3] = new PointF(x + adjVal, y + height);
                break;
        }

        GraphicsPath result = new GraphicsPath();
        // AddPolygon closes the figure by joining the last point back to the first.
        result.AddPolygon(points);
        return result;
    }
}
