/*
 * Builds the outline of a rectangular box with one arrow leaving it. The box fills part of the
 * length, a narrower shaft leaves the middle of its side, and a triangular head ends at the far
 * edge. Position comes from originX and originY and size from shape.Frame(), so the bounds
 * argument does not change the result. Four adjust values are read together; if fewer exist or
 * shape.hyperlink is null, every size takes its default. Directions 1 and 2 point the arrow right,
 * and 3 and 4 point it left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ChevronArrowShape : ShapeBase
{
    internal ChevronArrowShape(IGraphicsCanvas canvas, float left, float top, DrawingShape owner)
    : base(canvas, left, top, owner)
    {
    }

    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        float num = originX;
        float num2 = originY;
        float width = shape.Frame().Width;
        float height = shape.Frame().Height;
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        // The first three sizes scale with the shorter side. num6 scales with the width alone and
        // sets the box's length along the arrow's axis.
        float num11 = Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 3)
            {
                // num3 is the shaft thickness, num4 the head's half-height and num5 the head's
                // length. None of them is read unless all four values exist.
                num3 = num11 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
                num4 = num11 * Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale;
                num5 = num11 * Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale;
                num6 = width * Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale;
            }
            else
            {
                num3 = num11 * 0.25f;
                num4 = num11 * 0.25f;
                num5 = num11 * 0.25f;
                num6 = width * 0.64616f;
            }
        }
        else
        {
            num3 = num11 * 0.25f;
            num4 = num11 * 0.25f;
            num5 = num11 * 0.25f;
            num6 = width * 0.64616f;
        }

        // num7 is the box length, num8 the distance to where the head starts, num9 the head's
        // offset from the top and num10 the shaft's offset from the top. For a 100 x 100 frame
        // with defaults: num7 = 64.616, num8 = 75, num9 = 25, num10 = 37.5.
        num7 = num6;
        num8 = width - num5;
        num9 = height / 2f - num4;
        num10 = height / 2f - num3 / 2f;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[11];
        switch (shape.direction)
        {
            // This mirrored layout puts the box against the right edge and the tip at (num, num2 +
            // height / 2). The head length num5 is measured in from the left edge.
            case 3:
            case 4:
                array[0] = new PointF(num + width - num7, num2);
                array[1] = new PointF(num + width, num2);
                array[2] = new PointF(num + width, num2 + height);
                array[3] = new PointF(num + width - num7, num2 + height);
                array[4] = new PointF(num + width - num7, num2 + height - num10);
                array[5] = new PointF(num + num5, num2 + height - num10);
                array[6] = new PointF(num + num5, num2 + height - num9);
                array[7] = new PointF(num, num2 + height / 2f);
                array[8] = new PointF(num + num5, num2 + num9);
                array[9] = new PointF(num + num5, num2 + num10);
                array[10] = new PointF(num + width - num7, num2 + num10);
                graphicsPath.AddPolygon(array);
                break;
            case 1:
            case 2:
                // Traced with the 100 x 100 defaults: the box's top corners are (0,0) and
                // (64.616,0), the shaft runs from y = 37.5 to 62.5 out to x = 75, the head's base
                // spans y = 25 to 75, and the tip is (100,50).
                array[0] = new PointF(num, num2);
                array[1] = new PointF(num + num7, num2);
                array[2] = new PointF(num + num7, num2 + num10);
                array[3] = new PointF(num + num8, num2 + num10);
                array[4] = new PointF(num + num8, num2 + num9);
                array[5] = new PointF(num + width, num2 + height / 2f);
                array[6] = new PointF(num + num8, num2 + height - num9);
                array[7] = new PointF(num + num8, num2 + height - num10);
                array[8] = new PointF(num + num7, num2 + height - num10);
                array[9] = new PointF(num + num7, num2 + height);
                array[10] = new PointF(num, num2 + height);
                graphicsPath.AddPolygon(array);
                break;
        }

        return graphicsPath;
    }
}
