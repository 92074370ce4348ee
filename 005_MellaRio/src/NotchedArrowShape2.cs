/*
 * Builds an eight-point outline of a horizontal arrow with a V-shaped notch cut into its tail,
 * pointing right or left depending on the element's zoom value. Head length and shaft thickness
 * come from controller adjustments when present, otherwise from fixed fractions of the bounds. The
 * notch depth is derived from both, so the notch edges run parallel to the arrowhead's edges.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowShape2 : ShapeBase2
{
    internal NotchedArrowShape2(IGraphicsCanvas canvas, float left, float top, DiagramElement element) : base(canvas, left, top, element)
    {
    }
    internal override GraphicsPath BuildPath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftHeight = 0f;
        float headLength = 0f;
        // Each adjustment is subtracted from a constant before scaling, so a larger first value
        // gives a shorter head and a larger second value a thinner shaft.
        if (this.element.Controller.Adjustments.Count == 2)
        {
            headLength = width * (Convert.ToSingle(21600 - ((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue()) / this.geometrySize);
            shaftHeight = (height * Convert.ToSingle(10800 - ((ShapeParameter)this.element.Controller.Adjustments[1]).GetValue())) / 10800f;
        }
        else if (this.element.Controller.Adjustments.Count == 1)
        {
            // With a single adjustment, its property id decides whether it sets the head length or
            // the shaft height; the other dimension takes its fixed fraction.
            if (((ShapeParameter)this.element.Controller.Adjustments[0]).GetPropertyId() == 327)
            {
                headLength = width * (Convert.ToSingle(21600 - ((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue()) / this.geometrySize);
                shaftHeight = height * 0.46666667f;
            }
            else
            {
                headLength = width * 0.23333333f;
                shaftHeight = (height * Convert.ToSingle(10800 - ((ShapeParameter)this.element.Controller.Adjustments[0]).GetValue())) / 10800f;
            }
        }
        else
        {
            // With no adjustments, the head is about 23% of the width and the shaft about 47% of
            // the height.
            headLength = width * 0.23333333f;
            shaftHeight = height * 0.46666667f;
        }
        GraphicsPath path = new GraphicsPath();
        float shaftOffset = (height - shaftHeight) / 2f;
        // Since shaftOffset + shaftHeight / 2 equals height / 2, this is headLength times
        // shaftHeight / height. For example, height 100 and shaftHeight 40 give shaftOffset 30 and
        // notchDepth 0.4 * headLength.
        float notchDepth = shaftHeight / 2f / (shaftOffset + shaftHeight / 2f) * headLength;
        PointF[] points = new PointF[8];
        switch (this.element.zoom)
        {
            // Zoom 1 and 2 put the head on the right and the notch on the left edge; 3 and 4
            // mirror the same points horizontally.
            case 1:
            case 2:
                points[0] = new PointF(x, y + shaftOffset);
                points[1] = new PointF(x + width - headLength, y + shaftOffset);
                points[2] = new PointF(x + width - headLength, y);
                points[3] = new PointF(x + width, y + height / 2f);
                points[4] = new PointF(x + width - headLength, y + height);
                points[5] = new PointF(x + width - headLength, y + height - shaftOffset);
                points[6] = new PointF(x, y + height - shaftOffset);
                points[7] = new PointF(x + notchDepth, y + shaftOffset + shaftHeight / 2f);
                break;
            case 3:
            case 4:
                points[0] = new PointF(x + width, y + shaftOffset);
                points[1] = new PointF(x + headLength, y + shaftOffset);
                points[2] = new PointF(x + headLength, y);
                points[3] = new PointF(x, y + height / 2f);
                points[4] = new PointF(x + headLength, y + height);
                points[5] = new PointF(x + headLength, y + height - shaftOffset);
                points[6] = new PointF(x + width, y + height - shaftOffset);
                points[7] = new PointF(x + width - notchDepth, y + shaftOffset + shaftHeight / 2f);
                break;
        }
        path.AddPolygon(points);
        return path;
    }
}
