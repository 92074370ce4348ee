/*
 * Builds the outline of a rectangle with all four corners cut at 45 degrees by the same distance
 * x1. When that distance is not positive, it returns a plain rectangle instead.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class BevelledRectangleShape : ShapeBase2
{
    internal BevelledRectangleShape(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {

    }
    internal override GraphicsPath Get(RectangleF rect)
    {
        float w = rect.Width;
        float h = rect.Height;
        // x1 is a fraction of the shorter side: 0.3 by default, or else the first adjust value
        // over 21600. Example: w = 200 and h = 100 with no values give x1 = 30.
        float x1 = 0;
        int adjCount = ShapeHost.Geometry.AdjustValues.Count;
        switch (adjCount)
        {
            case 0:
                x1 = Math.Min(w, h) * 0.3f;
                break;
            default:
                x1 = Math.Min(w, h) * (Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.AdjustValues[0]).GetValue()) / 21600f);
                break;
        }
        // A zero or negative cut returns rect itself, which uses rect.X and rect.Y rather than
        // hStartX and hStartY.
        if (x1 <= 0)
        {
            GraphicsPath path1 = new GraphicsPath();
            path1.AddRectangle(rect);
            path1.CloseFigure();
            return path1;
        }
        // The eight corners run clockwise from the left end of the top edge, offset by hStartX and
        // hStartY. In the example, the top edge spans 30 to 170 and the right edge 30 to 70.
        PointF[] shapePath = new PointF[8];
        shapePath[0] = new PointF(x1 + hStartX, hStartY);
        shapePath[1] = new PointF(w - x1 + hStartX, hStartY);
        shapePath[2] = new PointF(w + hStartX, x1 + hStartY);
        shapePath[3] = new PointF(w + hStartX, h - x1 + hStartY);
        shapePath[4] = new PointF(w - x1 + hStartX, h + hStartY);
        shapePath[5] = new PointF(x1 + hStartX, h + hStartY);
        shapePath[6] = new PointF(hStartX, h - x1 + hStartY);
        shapePath[7] = new PointF(hStartX, x1 + hStartY);
        GraphicsPath path = new GraphicsPath();
        path.AddLine(shapePath[0], shapePath[1]);
        path.AddLine(shapePath[1], shapePath[2]);
        path.AddLine(shapePath[2], shapePath[3]);
        path.AddLine(shapePath[3], shapePath[4]);
        path.AddLine(shapePath[4], shapePath[5]);
        path.AddLine(shapePath[5], shapePath[6]);
        path.AddLine(shapePath[6], shapePath[7]);
        path.AddLine(shapePath[7], shapePath[0]);
        path.CloseFigure();
        return path;
    }
}
