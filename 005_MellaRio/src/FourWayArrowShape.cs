/*
 * Builds the outline of a cross-shaped arrow with an arrowhead on each of its four arms, all
 * meeting at the centre of bounds. The three adjust values from shape.hyperlink are read only when
 * all three exist; otherwise each size is a quarter of the shorter side. The 24 points run
 * clockwise from the top head into one closed polygon, and shape.direction is not read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class FourWayArrowShape : ShapeBase
{
    internal FourWayArrowShape(IGraphicsCanvas canvas, float left, float top, DrawingShape owner) : base(canvas, left, top, owner)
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
        float num4 = Math.Min(width, height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 2)
            {
                // num is the arm thickness, num2 the arrowhead's half-width and num3 the
                // arrowhead's length. All are scaled by the shorter side, so the four heads match.
                num = num4 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
                num2 = num4 * Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale;
                num3 = num4 * Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale;
            }
            else
            {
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

        // num5 is the x of the top head's left base corner, num6 the head length, num7 half the
        // arm thickness, num8 how far the head's base overhangs the arm on each side, and num9 the
        // distance from the right edge to the vertical arm's right side. For a 100 x 100 box with
        // defaults: num5 = 25, num6 = 25, num7 = 12.5, num8 = 12.5, num9 = 37.5.
        float num5 = width / 2f - num2;
        float num6 = num3;
        float num7 = num / 2f;
        float num8 = num2 - num / 2f;
        float num9 = width / 2f - num7;
        PointF[] array = new PointF[24];
        // In that traced box the top head is (25,25), (50,0), (75,25), and the arm's right side
        // then drops at x = 62.5 to the horizontal arm's top at y = 37.5.
        array[0] = new PointF(x + num5, y + num6);
        array[1] = new PointF(x + width / 2f, y);
        array[2] = new PointF(x + width - num5, y + num6);
        array[3] = new PointF(x + width - num9, y + num6);
        array[4] = new PointF(x + width - num9, y + height / 2f - num7);
        array[5] = new PointF(x + width - num6, y + height / 2f - num7);
        array[6] = new PointF(x + width - num6, y + height / 2f - num7 - num8);
        // Vertical offsets use height / 2 and horizontal offsets use width / 2, so each tip stays
        // at an edge midpoint in a non-square box.
        array[7] = new PointF(x + width, y + height / 2f);
        array[8] = new PointF(x + width - num6, y + height / 2f + num7 + num8);
        array[9] = new PointF(x + width - num6, y + height / 2f + num7);
        array[10] = new PointF(x + width - num9, y + height / 2f + num7);
        array[11] = new PointF(x + width - num9, y + height - num6);
        array[12] = new PointF(x + width - num5, y + height - num6);
        array[13] = new PointF(x + width / 2f, y + height);
        array[14] = new PointF(x + num5, y + height - num6);
        // num5 + num8 equals width / 2 - num7, the vertical arm's left side, which mirrors x +
        // width - num9 on the right.
        array[15] = new PointF(x + num5 + num8, y + height - num6);
        array[16] = new PointF(x + num5 + num8, y + height / 2f + num7);
        array[17] = new PointF(x + num6, y + height / 2f + num7);
        array[18] = new PointF(x + num6, y + height / 2f + num7 + num8);
        array[19] = new PointF(x, y + height / 2f);
        array[20] = new PointF(x + num6, y + height / 2f - num7 - num8);
        array[21] = new PointF(x + num6, y + height / 2f - num7);
        array[22] = new PointF(x + num5 + num8, y + height / 2f - num7);
        array[23] = new PointF(x + num5 + num8, y + num6);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
