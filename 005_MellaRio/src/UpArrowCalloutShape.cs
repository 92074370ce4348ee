/*
 * Builds a callout outline, a box joined to a centred arrow, as one eleven-point polygon placed at
 * Left and Top with the layout bounds' size. Four segment values on a 100000 scale set shaft
 * width, head half-width and head length against the shorter side, and box height against the full
 * height. CornerRadius selects box-on-top with the arrow pointing down, or box-at-bottom with it
 * pointing up.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class UpArrowCalloutShape : ShapeBase
{
    internal UpArrowCalloutShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        PointF[] array;
        GraphicsPath graphicsPath;
        int num;
        float num2;
        float num3;
        float num4;
        float num5;
        float num6;
        float num7;
        float num8;
        float num9;
        float num10;
        float num11;
        float num12;
        float num13;
        float num14;
        num2 = this.Left;
        num3 = this.Top;
        num4 = this.Layout2.GetBounds().Width;
        num5 = this.Layout2.GetBounds().Height;
        // Scaling arrow parts by the shorter side keeps them in proportion in wide or tall bounds.
        num14 = Math.Min(num4, num5);
        // Only the first four values are read; with fewer, or no segments, all four defaults apply
        // together.
        if (this.Layout2.Segments != null && this.Layout2.Segments.Values2.Count > 3)
        {
            num6 = num14 * (Convert.ToSingle(this.Layout2.Segments.Values2[0]) / 100000f);
            num7 = num14 * Convert.ToSingle(this.Layout2.Segments.Values2[1]) / 100000f;
            num8 = num14 * Convert.ToSingle(this.Layout2.Segments.Values2[2]) / 100000f;
            num9 = num5 * Convert.ToSingle(this.Layout2.Segments.Values2[3]) / 100000f;
        }
        else
        {
            num6 = num14 * 0.25f;
            num7 = num14 * 0.25f;
            num8 = num14 * 0.25f;
            num9 = num5 * 0.66019f;
        }
        // With 200 by 100 bounds and defaults: box height about 66.02, head starts at num13 = 75,
        // num10 = 75 and num11 = 87.5, so the shaft spans 87.5 to 112.5 and the head 75 to 175.
        num12 = num9;
        num13 = num5 - num8;
        num10 = num4 / 2f - num7;
        num11 = num4 / 2f - num6 / 2f;
        array = new PointF[11];
        graphicsPath = new GraphicsPath();
        num = this.Layout2.CornerRadius;
        // Values other than 1 to 4 match no case and leave all eleven points at (0,0).
        switch (num)
        {
            case 1:
            case 4:
                // Box across the top, shaft down the centre, tip at the bottom middle.
                array[0] = new PointF(num2, num3);
                array[1] = new PointF(num2, num3 + num12);
                array[2] = new PointF(num2 + num11, num3 + num12);
                array[3] = new PointF(num2 + num11, num3 + num13);
                array[4] = new PointF(num2 + num10, num3 + num13);
                array[5] = new PointF(num2 + num4 / 2f, num3 + num5);
                array[6] = new PointF(num2 + num4 - num10, num3 + num13);
                array[7] = new PointF(num2 + num4 - num11, num3 + num13);
                array[8] = new PointF(num2 + num4 - num11, num3 + num12);
                array[9] = new PointF(num2 + num4, num3 + num12);
                array[10] = new PointF(num2 + num4, num3);
                break;
            case 2:
            case 3:
                // Mirror image: box along the bottom, tip at the top middle.
                array[0] = new PointF(num2, num3 + num5 - num12);
                array[1] = new PointF(num2 + num11, num3 + num5 - num12);
                array[2] = new PointF(num2 + num11, num3 + num8);
                array[3] = new PointF(num2 + num10, num3 + num8);
                array[4] = new PointF(num2 + num4 / 2f, num3);
                array[5] = new PointF(num2 + num4 - num10, num3 + num8);
                array[6] = new PointF(num2 + num4 - num11, num3 + num8);
                array[7] = new PointF(num2 + num4 - num11, num3 + num5 - num12);
                array[8] = new PointF(num2 + num4, num3 + num5 - num12);
                array[9] = new PointF(num2 + num4, num3 + num5);
                array[10] = new PointF(num2, num3 + num5);
                break;
        }
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
