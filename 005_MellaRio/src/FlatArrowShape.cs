/*
 * Builds the outline of a horizontal arrow with a notched tail. A centred shaft of thickness num
 * runs along the box, a triangular head of length num2 sits at one end, and a V-shaped notch is
 * cut into the other end. shape.direction 1 or 2 points the head right, and 3 or 4 points it left.
 * Up to two adjust values from shape.hyperlink are read, with defaults for any that are missing,
 * and the eight points go into a new GraphicsPath as one polygon.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class FlatArrowShape : ShapeBase
{
    internal FlatArrowShape(IGraphicsCanvas canvas, float left, float top, DrawingShape owner) : base(canvas, left, top, owner)
    {
    }

    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num = 0f;
        float num2 = 0f;
        float num4 = Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                // Both branches give a shaft thickness of height * value / adjustScale. When
                // height > width the shorter side is width, and dividing by width / height swaps
                // it for height; otherwise the shorter side already is height.
                if (height > width)
                {
                    num = num4 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / (adjustScale * width / height));
                }
                else
                {
                    num = num4 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
                }

                // Index 1 is read only when the list holds it; otherwise the default half is used.
                num2 = shape.hyperlink.adjustValues.Count > 1 ? num4 * Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale : num4 * 0.5f;
            }
            else
            {
                if (height > width)
                {
                    num = num4 * (50000f / (adjustScale * width / height));
                }
                else
                {
                    // With no values and height not above width, the shaft is half the height.
                    num = num4 * 0.5f;
                }

                num2 = num4 * 0.5f;
            }
        }
        else
        {
            if (height > width)
            {
                num = num4 * (50000f / (adjustScale * width / height));
            }
            else
            {
                num = num4 * 0.5f;
            }

            num2 = num4 * 0.5f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // num5 is the gap from the top of the box to the shaft, which centres the shaft
        // vertically.
        float num5 = (height - num) / 2f;
        // num6 is the notch depth, chosen so the notch's sides have the same slope as the head's.
        // For 200 x 100 bounds with num = num2 = 50: num5 = 25 and num6 = 25 / 50 * 50 = 25,
        // giving (0,25), (150,25), (150,0), (200,50), (150,100), (150,75), (0,75) and the notch
        // point (25,50).
        float num6 = num / 2f / (num5 + num / 2f) * num2;

        PointF[] array = new PointF[8];
        switch (shape.direction)
        {
            case 1:
            case 2:
                array[0] = new PointF(x, y + num5);
                array[1] = new PointF(x + width - num2, y + num5);
                array[2] = new PointF(x + width - num2, y);
                array[3] = new PointF(x + width, y + height / 2f);
                array[4] = new PointF(x + width - num2, y + height);
                array[5] = new PointF(x + width - num2, y + height - num5);
                array[6] = new PointF(x, y + height - num5);
                // num5 + num / 2 equals height / 2, so the notch point sits at the vertical
                // centre. Closing the polygon draws the notch's upper side back to the first
                // point.
                array[7] = new PointF(x + num6, y + num5 + num / 2f);
                break;
            case 3:
            case 4:
                // Mirror of the right-pointing case: the head is at the left edge and the notch is
                // indented from the right edge.
                array[0] = new PointF(x + width, y + num5);
                array[1] = new PointF(x + num2, y + num5);
                array[2] = new PointF(x + num2, y);
                array[3] = new PointF(x, y + height / 2f);
                array[4] = new PointF(x + num2, y + height);
                array[5] = new PointF(x + num2, y + height - num5);
                array[6] = new PointF(x + width, y + height - num5);
                array[7] = new PointF(x + width - num6, y + num5 + num / 2f);
                break;
        }
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
