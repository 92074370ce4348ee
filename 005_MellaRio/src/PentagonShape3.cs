/*
 * Builds a five-sided pointed outline whose tip faces right for zoom 1 and 2 and left for zoom 3
 * and 4. The shoulder position comes from one controller adjustment or from a fixed fraction of
 * the width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape3 : ShapeBase2
{    
    internal PentagonShape3(IGraphicsCanvas canvas, float left, float top, DiagramElement element) : base(canvas, left, top, element)
    {
    }
    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float tipOffset = 0f;
        if (this.element.Controller.Adjustments.Count > 0)
        {
            // tipOffset is the horizontal length of the pointed part: the adjustment over
            // geometrySize gives the shoulder's fraction of the width, and the remainder is the
            // tip.
            tipOffset = width - width * (Convert.ToSingle(((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue()) / this.geometrySize);
        }
        else
        {
            // For example, width 100 gives a tipOffset of about 26.4, so with the tip on the right
            // the shoulders sit near x + 73.6.
            tipOffset = width - width * 0.73583335f;
        }
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[5];
        switch (this.element.zoom)
        {
            case 3:
            case 4:
                points[0] = new PointF(x + width, y);
                points[1] = new PointF(x + tipOffset, y);
                points[2] = new PointF(x, y + height / 2f);
                points[3] = new PointF(x + tipOffset, y + height);
                points[4] = new PointF(x + width, y + height);
                // The left-pointing case adds five joined segments ending back at the first corner
                // instead of calling AddPolygon, and the figure is not explicitly closed.
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                path.AddLine(points[3], points[4]);
                path.AddLine(points[4], points[0]);
                break;
            case 1:
            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width - tipOffset, y);
                points[2] = new PointF(x + width, y + height / 2f);
                points[3] = new PointF(x + width - tipOffset, y + height);
                points[4] = new PointF(x, y + height);
                path.AddPolygon(points);
                break;
        }
        // Zoom values outside 1 to 4 add no figure, so the returned path is empty.
        return path;
    }
}
