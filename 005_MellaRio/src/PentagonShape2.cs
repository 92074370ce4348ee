/*
 * Builds the outline of a pentagon pointing sideways: a rectangle with one end replaced by a point
 * at the middle of that edge. The point's depth num is the first adjust value scaled by the
 * shorter side, or half that side when there is no value. Directions 1 and 2 point right, and 3
 * and 4 point left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class PentagonShape2 : ShapeBase
{
    internal PentagonShape2(IGraphicsCanvas canvas, float left, float top, DrawingShape owner) : base(canvas, left, top, owner)
    {
    }

    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num = 0f;
        float num2 = Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                // For 200 x 100 bounds with the default, num = 50, so the right-pointing shape
                // runs (0,0), (150,0), (200,50), (150,100), (0,100).
                num = num2 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
            }
            else
            {
                num = num2 * 0.5f;
            }
        }
        else
        {
            num = num2 * 0.5f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[5];
        switch (shape.direction)
        {
            case 1:
            case 2:
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + width - num, y);
                array[2] = new PointF(x + width, y + height / 2f);
                array[3] = new PointF(x + width - num, y + height);
                array[4] = new PointF(x, y + height);
                graphicsPath.AddPolygon(array);
                break;
            case 3:
            case 4:
                array[0] = new PointF(x + width, y);
                // Mirrored points: the tip is on the left edge and the flat end is on the right.
                array[1] = new PointF(x + num, y);
                array[2] = new PointF(x, y + height / 2f);
                array[3] = new PointF(x + num, y + height);
                array[4] = new PointF(x + width, y + height);
                // The left-pointing case builds the same five-sided outline from consecutive line
                // segments in one figure, ending back at array[0], instead of using AddPolygon.
                graphicsPath.AddLine(array[0], array[1]);
                graphicsPath.AddLine(array[1], array[2]);
                graphicsPath.AddLine(array[2], array[3]);
                graphicsPath.AddLine(array[3], array[4]);
                graphicsPath.AddLine(array[4], array[0]);
                break;
        }
        return graphicsPath;
    }
}
