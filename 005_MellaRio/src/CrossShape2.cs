/*
 * Builds the outline of a four-way arrow around a central rectangle. Arms of equal thickness leave
 * the middle of each side of the rectangle and end in arrowheads at the midpoints of the edges of
 * bounds. Four entries of shape.hyperlink.adjustValues are read together; if fewer exist or
 * shape.hyperlink is null, fixed defaults set all five sizes. The 32 points run clockwise from the
 * left tip into one closed polygon. shape.direction is not read, so the shape is the same for
 * every direction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class CrossShape2 : ShapeBase
{
    internal CrossShape2(IGraphicsCanvas canvas, float left, float top, DrawingShape owner) : base(canvas, left, top, owner)
    {
    }

    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        float num5 = 0f;
        PointF[] array = new PointF[32];
        // Arm and head sizes scale with the shorter side, so the four arrowheads match in size
        // even in a non-square box.
        float num6 = Math.Min(bounds.Width, bounds.Height);
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 3)
            {
                // num is the arm thickness, num2 the arrowhead's half-width and num3 the
                // arrowhead's length in from the outer edge.
                num = num6 * (Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustScale);
                num2 = num6 * Convert.ToSingle(shape.hyperlink.adjustValues[1]) / adjustScale;
                num3 = num6 * Convert.ToSingle(shape.hyperlink.adjustValues[2]) / adjustScale;
                // Index 3 scales both height and width, so the central rectangle (num4 tall, num5
                // wide) keeps the proportions of bounds.
                num4 = bounds.Height * Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale;
                num5 = bounds.Width * Convert.ToSingle(shape.hyperlink.adjustValues[3]) / adjustScale;
            }
            else
            {
                // When values are missing, all five sizes come from constants, and num4 and num5
                // still share one factor.
                num = num6 * 0.18515f;
                num2 = (num6 * 18515f) / adjustScale;
                num3 = (num6 * 18515f) / adjustScale;
                num4 = bounds.Height * 48123f / adjustScale;
                num5 = bounds.Width * 48123f / adjustScale;
            }
        }
        else
        {
            num = num6 * 0.18515f;
            num2 = (num6 * 18515f) / adjustScale;
            num3 = (num6 * 18515f) / adjustScale;
            num4 = bounds.Height * 48123f / adjustScale;
            num5 = bounds.Width * 48123f / adjustScale;
        }

        // Trace for 100 x 100 bounds with num = 20, num2 = 30, num3 = 20 and num4 = num5 = 50. The
        // left tip is (0,50), the left head's base runs from (20,20) to (20,80), the arm's top
        // edge is at y = 40, and it meets the rectangle's left side at x = 25.
        array[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        array[1] = new PointF(bounds.X + num3, bounds.Y + bounds.Height / 2f - num2);
        array[2] = new PointF(bounds.X + num3, bounds.Y + bounds.Height / 2f - num / 2f);
        // Points 3 to 5 step around the rectangle's top-left corner: along the arm to x = (width -
        // num5) / 2, up to the rectangle's top at y = 25, then right to the top arm's left side at
        // x = 40.
        array[3] = new PointF(bounds.X + (bounds.Width - num5) / 2f, bounds.Y + bounds.Height / 2f - num / 2f);
        array[4] = new PointF(bounds.X + (bounds.Width - num5) / 2f, bounds.Y + (bounds.Height - num4) / 2f);
        array[5] = new PointF(bounds.X + bounds.Width / 2f - num / 2f, bounds.Y + (bounds.Height - num4) / 2f);
        array[6] = new PointF(bounds.X + bounds.Width / 2f - num / 2f, bounds.Y + num3);
        array[7] = new PointF(bounds.X + (bounds.Width - 2f * num2) / 2f, bounds.Y + num3);
        // The top tip is at the midpoint of the upper edge, and the head's base spans num2 on each
        // side of centre at depth num3.
        array[8] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        array[9] = new PointF(bounds.X + bounds.Width / 2f + num2, bounds.Y + num3);
        array[10] = new PointF(bounds.X + bounds.Width / 2f + num / 2f, bounds.Y + num3);
        array[11] = new PointF(bounds.X + bounds.Width / 2f + num / 2f, bounds.Y + (bounds.Height - num4) / 2f);
        // Points 11 to 13 step around the rectangle's top-right corner the same way, using width
        // minus the left offset.
        array[12] = new PointF(bounds.X + (bounds.Width - (bounds.Width - num5) / 2f), bounds.Y + (bounds.Height - num4) / 2f);
        array[13] = new PointF(bounds.X + (bounds.Width - (bounds.Width - num5) / 2f), bounds.Y + bounds.Height / 2f - num / 2f);
        array[14] = new PointF(bounds.X + bounds.Width - num3, bounds.Y + bounds.Height / 2f - num / 2f);
        array[15] = new PointF(bounds.X + bounds.Width - num3, bounds.Y + bounds.Height / 2f - num2);
        array[16] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        array[17] = new PointF(bounds.X + bounds.Width - num3, bounds.Y + bounds.Height / 2f + num2);
        array[18] = new PointF(bounds.X + bounds.Width - num3, bounds.Y + bounds.Height / 2f + num / 2f);
        array[19] = new PointF(bounds.X + (bounds.Width - (bounds.Width - num5) / 2f), bounds.Y + bounds.Height / 2f + num / 2f);
        array[20] = new PointF(bounds.X + (bounds.Width - (bounds.Width - num5) / 2f), bounds.Y + (bounds.Height - num4) / 2f + num4);
        array[21] = new PointF(bounds.X + bounds.Width / 2f + num / 2f, bounds.Y + (bounds.Height - num4) / 2f + num4);
        array[22] = new PointF(bounds.X + bounds.Width / 2f + num / 2f, bounds.Y + bounds.Height - num3);
        array[23] = new PointF(bounds.X + bounds.Width / 2f + num2, bounds.Y + bounds.Height - num3);
        // The bottom tip comes next. The remaining points return up the bottom arm's left side and
        // around the lower-left corner of the rectangle to the left head's lower half, and the
        // polygon closes at the left tip.
        array[24] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        array[25] = new PointF(bounds.X + (bounds.Width - 2f * num2) / 2f, bounds.Y + bounds.Height - num3);
        array[26] = new PointF(bounds.X + bounds.Width / 2f - num / 2f, bounds.Y + bounds.Height - num3);
        array[27] = new PointF(bounds.X + bounds.Width / 2f - num / 2f, bounds.Y + (bounds.Height - num4) / 2f + num4);
        array[28] = new PointF(bounds.X + (bounds.Width - num5) / 2f, bounds.Y + (bounds.Height - num4) / 2f + num4);
        array[29] = new PointF(bounds.X + (bounds.Width - num5) / 2f, bounds.Y + bounds.Height / 2f + num / 2f);
        array[30] = new PointF(bounds.X + num3, bounds.Y + bounds.Height / 2f + num / 2f);
        array[31] = new PointF(bounds.X + num3, bounds.Y + bounds.Height / 2f + num2);
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
