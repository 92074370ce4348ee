/*
 * Builds the outline of a vertical arrow with a head at both the top and the bottom as a
 * GraphicsPath sized to a rectangle's Width and Height. The shaft width comes from
 * DrawingState.aqep.mdr[0] and the head length from mdr[1], both on a 100000 scale. Without those
 * values they default to half the width and half the shorter side. Every point is offset by hce on
 * x and hcf on y, and the ten points are joined into one closed figure.
 */
using System;
using MellaRio;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class GaugeSpanShape : ShapeBase
{
    internal GaugeSpanShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float heightRatio = 1;
        float adjust1 = 1;
        float adjust2 = 1;

        PointF[] points = new PointF[10];
        GraphicsPath path = new GraphicsPath();
        if (DrawingState.aqep != null)
        {
            if (DrawingState.aqep.mdr.Count > 0)
            {
                // adjust1 is the shaft width as a fraction of the width, so 50000 on a width of 50
                // gives 25.
                adjust1 = A_0.Width * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                // heightRatio stays 1 unless the shape is taller than wide, so each head's length,
                // Height - adjust2, equals the shorter side times mdr[1]/100000. For width 50,
                // height 200 and mdr[1] 50000, heightRatio is 4 and adjust2 = 200 * (1 - 0.125) =
                // 175, giving heads 25 long.
                if (A_0.Height > A_0.Width)
                {
                    heightRatio = A_0.Height / A_0.Width;
                }
                // A list holding only one value keeps the default of 50000 for mdr[1].
                adjust2 = A_0.Height * (1 - (DrawingState.aqep.mdr.Count > 1 ? Convert.ToSingle(DrawingState.aqep.mdr[1]) : 50000f) / (100000 * heightRatio));
            }
            else
            {
                adjust1 = A_0.Width * 0.5f;
                // The default branches also keep heightRatio at 1 unless the shape is taller than
                // wide. For width 100 and height 50 this gives adjust2 = 50 * (1 - 0.5) = 25.
                heightRatio = A_0.Height > A_0.Width ? A_0.Height / A_0.Width : 1;
                adjust2 = A_0.Height * (1 - 50000f / (100000f * heightRatio));
            }
        }
        else
        {
            adjust1 = A_0.Width * 0.5f;
            heightRatio = A_0.Height > A_0.Width ? A_0.Height / A_0.Width : 1;
            adjust2 = A_0.Height * (1 - 50000f / (100000f * heightRatio));
        }

        if (adjust1 <= 0)
        {
            if (adjust2 == A_0.Width)
            {
                points[0] = new PointF(hce, A_0.Height / 2 + hcf);
                points[1] = new PointF(A_0.Width + hce, hcf);
                points[2] = new PointF(A_0.Width + hce, A_0.Height / 2 + hcf);
                points[3] = new PointF(A_0.Width + hce, A_0.Height + hcf);

                path.AddLine(points[0], points[2]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[3]);
                return path;
            }
            if (adjust2 <= 0)
            {
                points[0] = new PointF(hce, hcf);
                points[1] = new PointF(A_0.Width + hce, A_0.Height / 2 + hcf);
                points[2] = new PointF(hce, A_0.Height + hcf);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        // Every aqec value from 1 to 4 yields the same outline.
        switch (DrawingState.aqec)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                // The points run from the top head's left barb at y Height - adjust2 to the top
                // tip and the right barb. They then go down the shaft's right side to y adjust2,
                // out to the bottom head's right barb, the bottom tip and its left barb, and back
                // up the shaft's left side. With the numbers above, the shaft spans x 12.5 to 37.5
                // and the heads' bases sit at y 25 and 175.
                points[0] = new PointF(hce, A_0.Height - adjust2 + hcf);
                points[1] = new PointF(A_0.Width / 2 + hce, hcf);
                points[2] = new PointF(A_0.Width + hce, A_0.Height - adjust2 + hcf);
                points[3] = new PointF((A_0.Width - adjust1) / 2 + adjust1 + hce, A_0.Height - adjust2 + hcf);
                points[4] = new PointF((A_0.Width - adjust1) / 2 + adjust1 + hce, adjust2 + hcf);
                points[5] = new PointF(A_0.Width + hce, adjust2 + hcf);
                points[6] = new PointF(A_0.Width / 2 + hce, A_0.Height + hcf);
                points[7] = new PointF(hce, adjust2 + hcf);
                points[8] = new PointF((A_0.Width - adjust1) / 2 + hce, adjust2 + hcf);
                points[9] = new PointF((A_0.Width - adjust1) / 2 + hce, A_0.Height - adjust2 + hcf);
                break;
        }

        // CloseFigure joins the last point back to the first, so the ten segments form one closed
        // outline for filling.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[0]);
        path.CloseFigure();

        return path;
    }
}
