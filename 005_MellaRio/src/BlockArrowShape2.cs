/*
 * Builds the outline of a double-headed bent arrow: an L-shaped shaft with an arrowhead on each
 * end, one pointing along each axis. Sizes come from up to three entries of
 * shape.hyperlink.adjustValues. Each entry is divided by adjustScale and multiplied by the shorter
 * side of bounds, and a quarter of that side is the fallback. shape.direction picks one of four
 * mirrored layouts of the same twelve points, and the result is returned as one polygon in a new
 * GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class BlockArrowShape2 : ShapeBase
{
    internal BlockArrowShape2(IGraphicsCanvas canvas, float left, float top, DrawingShape owner) : base(canvas, left, top, owner)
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
        float num3 = 0f;
        // Every size is a fraction of the shorter side, so a wide, flat box still gets arrowheads
        // sized to its height; for example, 200 x 80 bounds give num4 = 80.
        float num4 = Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                // num is the shaft thickness. num2 is the arrowhead's half-width, measured so the
                // head spans 2 * num2 in from the outer edge. num3 is the arrowhead's length along
                // its axis.
                num = num4 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
                // A list with fewer than three values leaves the missing ones at a quarter of the
                // shorter side.
                num2 = shape.hyperlink.adjustValues.Count > 1 ? num4 * Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale : num4 * 0.25f;
                num3 = shape.hyperlink.adjustValues.Count > 2 ? num4 * Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale : num4 * 0.25f;
            }
            else
            {
                // With an empty list all three sizes fall back to a quarter of the shorter side,
                // the same as when shape.hyperlink is null.
                num = num4 * 0.25f;
                num2 = num4 * 0.25f;
                num3 = num4 * 0.25f;
            }
        }
        else
        {
            num = num4 * 0.25f;
            num2 = num4 * 0.25f;
            num3 = num4 * 0.25f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        // num5 is the gap between the head's outer edge and the shaft's outer side, which centres
        // the shaft of thickness num inside the head's width 2 * num2. With num = num2 = 25, num5
        // = 25 - 12.5 = 12.5, so the shaft spans 12.5 to 37.5 in from the edge.
        float num5 = num2 - num / 2f;
        PointF[] array = new PointF[12];
        switch (shape.direction)
        {
            // Direction 1 puts one head at the top-right pointing up and the other at the
            // bottom-left pointing left. Trace a 100 x 100 box with all sizes 25: (50,25), (75,0),
            // (100,25), down the outer side at x = 87.5 to y = 87.5, left to x = 25, out to the
            // tip (0,75), then back along the inner side at y = 62.5 and x = 62.5.
            case 1:
                array[0] = new PointF(x + (width - 2f * num2), y + num3);
                array[1] = new PointF(x + (width - num2), y);
                array[2] = new PointF(x + width, y + num3);
                array[3] = new PointF(x + (width - num5), y + num3);
                array[4] = new PointF(x + (width - num5), y + (height - num5));
                array[5] = new PointF(x + num3, y + (height - num5));
                array[6] = new PointF(x + num3, y + height);
                array[7] = new PointF(x, y + (height - num2));
                array[8] = new PointF(x + num3, y + (height - 2f * num2));
                array[9] = new PointF(x + num3, y + (height - 2f * num2 + num5));
                array[10] = new PointF(x + (width - 2f * num2 + num5), y + (height - 2f * num2 + num5));
                array[11] = new PointF(x + (width - 2f * num2 + num5), y + num3);
                break;
            // Direction 2 flips case 1 top to bottom, so the right-hand head sits at the bottom
            // and points down.
            case 2:
                array[0] = new PointF(x + (width - 2f * num2), y + height - num3);
                array[1] = new PointF(x + (width - num2), y + height);
                array[2] = new PointF(x + width, y + height - num3);
                array[3] = new PointF(x + (width - num5), y + height - num3);
                array[4] = new PointF(x + (width - num5), y + num5);
                array[5] = new PointF(x + num3, y + num5);
                array[6] = new PointF(x + num3, y);
                array[7] = new PointF(x, y + num2);
                array[8] = new PointF(x + num3, y + 2f * num2);
                array[9] = new PointF(x + num3, y + 2f * num2 - num5);
                array[10] = new PointF(x + (width - 2f * num2 + num5), y + 2f * num2 - num5);
                array[11] = new PointF(x + (width - 2f * num2 + num5), y + height - num3);
                break;
            // Direction 3 flips case 2 left to right: the vertical head is at the bottom-left
            // pointing down, and the horizontal head is at the top-right pointing right.
            case 3:
                array[0] = new PointF(x + 2f * num2, y + height - num3);
                array[1] = new PointF(x + num2, y + height);
                array[2] = new PointF(x, y + height - num3);
                array[3] = new PointF(x + num5, y + height - num3);
                array[4] = new PointF(x + num5, y + num5);
                array[5] = new PointF(x + width - num3, y + num5);
                array[6] = new PointF(x + width - num3, y);
                array[7] = new PointF(x + width, y + num2);
                array[8] = new PointF(x + width - num3, y + 2f * num2);
                array[9] = new PointF(x + width - num3, y + 2f * num2 - num5);
                array[10] = new PointF(x + 2f * num2 - num5, y + 2f * num2 - num5);
                array[11] = new PointF(x + 2f * num2 - num5, y + height - num3);
                break;
            // Direction 4 flips case 1 left to right: one head is at the top-left pointing up, and
            // the other is at the bottom-right pointing right.
            case 4:
                array[0] = new PointF(x + 2f * num2, y + num3);
                array[1] = new PointF(x + num2, y);
                array[2] = new PointF(x, y + num3);
                array[3] = new PointF(x + num5, y + num3);
                array[4] = new PointF(x + num5, y + height - num5);
                array[5] = new PointF(x + width - num3, y + height - num5);
                array[6] = new PointF(x + width - num3, y + height);
                array[7] = new PointF(x + width, y + height - num2);
                array[8] = new PointF(x + width - num3, y + height - 2f * num2);
                array[9] = new PointF(x + width - num3, y + height - 2f * num2 + num5);
                array[10] = new PointF(x + 2f * num2 - num5, y + height - 2f * num2 + num5);
                array[11] = new PointF(x + 2f * num2 - num5, y + num3);
                break;
        }
        // The polygon closes from the last point back to the first, along the base of the first
        // arrowhead.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
