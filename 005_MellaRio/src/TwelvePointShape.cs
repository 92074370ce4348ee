/*
 * Builds a closed 12-point polygon shaped like an L-shaped band with an arrowhead at each end.
 * hex.arme picks which corner the band bends around and where the heads point. Up to three
 * adjustment values set the band thickness, the arrowhead half-width and the arrowhead length,
 * each as a fraction of the shorter side.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TwelvePointShape : ShapePainter2
{
    internal TwelvePointShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle5 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float size = Math.Min(width, height);
        // With no adjustments, all three sizes are a quarter of min(width, height). If only one or
        // two values are present, the missing ones fall back to that quarter.
        if (hex.armr == null || hex.armr.mmn.Count <= 0)
        {
            num = size * 0.25f;
            num2 = size * 0.25f;
            num3 = size * 0.25f;
        }
        else
        {
            num = size * (Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
            // Multiplying before dividing gives the same scale as the first value, apart from
            // float rounding.
            num2 = hex.armr.mmn.Count > 1 ? size * Convert.ToSingle(hex.armr.mmn[1]) / 100000f : size * 0.25f;
            num3 = hex.armr.mmn.Count > 2 ? size * Convert.ToSingle(hex.armr.mmn[2]) / 100000f : size * 0.25f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        // num4 is the inset of the band edge from the arrowhead's outer side, so the band spans
        // 2*num2 - 2*num4 = num. With size 100 and the defaults, num4 is 12.5, so the band is 25
        // wide.
        float num4 = num2 - num / 2f;
        PointF[] array = new PointF[12];
        switch (hex.arme)
        {
            // Case 1 puts one head at the top right pointing up and the other at the bottom left
            // pointing left. For a 200 by 100 box at the origin, the tip is (175, 0), the head
            // base runs from (150, 25) to (200, 25), and the band runs between x 162.5 and 187.5.
            case 1:
                array[0] = new PointF(x + (width - 2f * num2), y + num3);
                array[1] = new PointF(x + (width - num2), y);
                array[2] = new PointF(x + width, y + num3);
                array[3] = new PointF(x + (width - num4), y + num3);
                array[4] = new PointF(x + (width - num4), y + (height - num4));
                array[5] = new PointF(x + num3, y + (height - num4));
                array[6] = new PointF(x + num3, y + height);
                array[7] = new PointF(x, y + (height - num2));
                array[8] = new PointF(x + num3, y + (height - 2f * num2));
                array[9] = new PointF(x + num3, y + (height - 2f * num2 + num4));
                array[10] = new PointF(x + (width - 2f * num2 + num4), y + (height - 2f * num2 + num4));
                array[11] = new PointF(x + (width - 2f * num2 + num4), y + num3);
                break;
            // Case 2 is case 1 mirrored vertically: the heads point down at the bottom right and
            // left at the top left.
            case 2:
                array[0] = new PointF(x + (width - 2f * num2), y + height - num3);
                array[1] = new PointF(x + (width - num2), y + height);
                array[2] = new PointF(x + width, y + height - num3);
                array[3] = new PointF(x + (width - num4), y + height - num3);
                array[4] = new PointF(x + (width - num4), y + num4);
                array[5] = new PointF(x + num3, y + num4);
                array[6] = new PointF(x + num3, y);
                array[7] = new PointF(x, y + num2);
                array[8] = new PointF(x + num3, y + 2f * num2);
                array[9] = new PointF(x + num3, y + 2f * num2 - num4);
                array[10] = new PointF(x + (width - 2f * num2 + num4), y + 2f * num2 - num4);
                array[11] = new PointF(x + (width - 2f * num2 + num4), y + height - num3);
                break;
            // Case 3 mirrors case 2 horizontally, with one head pointing down at the bottom left
            // and one pointing right at the top right.
            case 3:
                array[0] = new PointF(x + 2f * num2, y + height - num3);
                array[1] = new PointF(x + num2, y + height);
                array[2] = new PointF(x, y + height - num3);
                array[3] = new PointF(x + num4, y + height - num3);
                array[4] = new PointF(x + num4, y + num4);
                array[5] = new PointF(x + width - num3, y + num4);
                array[6] = new PointF(x + width - num3, y);
                array[7] = new PointF(x + width, y + num2);
                array[8] = new PointF(x + width - num3, y + 2f * num2);
                array[9] = new PointF(x + width - num3, y + 2f * num2 - num4);
                array[10] = new PointF(x + 2f * num2 - num4, y + 2f * num2 - num4);
                array[11] = new PointF(x + 2f * num2 - num4, y + height - num3);
                break;
            // Case 4 places the heads up at the top left and right at the bottom right.
            case 4:
                array[0] = new PointF(x + 2f * num2, y + num3);
                array[1] = new PointF(x + num2, y);
                array[2] = new PointF(x, y + num3);
                array[3] = new PointF(x + num4, y + num3);
                array[4] = new PointF(x + num4, y + height - num4);
                array[5] = new PointF(x + width - num3, y + height - num4);
                array[6] = new PointF(x + width - num3, y + height);
                array[7] = new PointF(x + width, y + height - num2);
                array[8] = new PointF(x + width - num3, y + height - 2f * num2);
                array[9] = new PointF(x + width - num3, y + height - 2f * num2 + num4);
                array[10] = new PointF(x + 2f * num2 - num4, y + height - 2f * num2 + num4);
                array[11] = new PointF(x + 2f * num2 - num4, y + num3);
                break;
        }
        // For any arme outside 1 to 4, every point stays at (0, 0).
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
