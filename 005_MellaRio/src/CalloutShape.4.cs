/*
 * Builds the outline of a single-headed horizontal arrow as a GraphicsPath sized to a rectangle's
 * Width and Height. Shaft thickness and head length come from DrawingState.aqep.mdr on a 100000
 * scale, or default to half the height and half the shorter side. DrawingState.aqec chooses
 * whether the tip sits at the left or the right edge, and every point is shifted by hce on x and
 * hcf on y. A zero or negative shaft thickness can end in a reduced outline instead of the
 * seven-point polygon.
 */
using System;
using MellaRio;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape : ShapeBase
{
    internal CalloutShape(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
    {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float widthRatio = 1;
        float adjust1 = 1;
        float adjust2 = 1;

        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();

        if (DrawingState.aqep != null)
        {
            if (DrawingState.aqep.mdr.Count > 0)
            {
                // adjust1 is the shaft thickness, mdr[0] as a fraction of 100000 times the height,
                // so 50000 on a height of 100 gives 50.
                adjust1 = A_0.Height * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                // widthRatio stays 1 unless the shape is wider than tall, so the head length Width
                // - adjust2 equals the shorter side times mdr[1]/100000. For width 200, height 100
                // and mdr[1] 50000, widthRatio is 2 and adjust2 = 200 * (1 - 0.25) = 150, a head
                // 50 long.
                if (A_0.Width > A_0.Height)
                {
                    widthRatio = A_0.Width / A_0.Height;
                }
                // A list holding only one value keeps the default of 50000 for mdr[1].
                adjust2 = A_0.Width * (1 - (DrawingState.aqep.mdr.Count > 1 ? Convert.ToSingle(DrawingState.aqep.mdr[1]) : 50000f) / (100000 * widthRatio));
            }
            else
            {
                adjust1 = A_0.Height * 0.5f;
                if (A_0.Width < A_0.Height)
                {
                    widthRatio = 1;
                }
                else
                {
                    widthRatio = A_0.Width / A_0.Height;
                }
                adjust2 = A_0.Width * (1 - 50000f / (100000f * widthRatio));
            }
        }
        else
        {
            adjust1 = A_0.Height * 0.5f;
            if (A_0.Width < A_0.Height)
            {
                widthRatio = 1;
            }
            else
            {
                widthRatio = A_0.Width / A_0.Height;
            }
            adjust2 = A_0.Width * (1 - 50000f / (100000f * widthRatio));
        }

        // With no shaft thickness two cases return early, and any other adjust2 falls through to
        // the seven-point outline.
        if (adjust1 <= 0)
        {
            // With no head the path is three open segments, a midline plus the right edge split at
            // mid-height, and CloseFigure is not called.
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
            // A head filling the whole width gives a triangle whose tip is at the right edge's
            // middle, whatever aqec holds.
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

        switch (DrawingState.aqec)
        {
            // Values 1 and 2 put the tip at the left edge's middle, the head from x 0 to Width -
            // adjust2, and a vertically centred shaft from there to the right edge.
            case 1:
            case 2:
                points[0] = new PointF(hce, A_0.Height / 2 + hcf);
                points[1] = new PointF(A_0.Width - adjust2 + hce, hcf);
                points[2] = new PointF(A_0.Width - adjust2 + hce, (A_0.Height - adjust1) / 2 + hcf);
                points[3] = new PointF(A_0.Width + hce, (A_0.Height - adjust1) / 2 + hcf);
                points[4] = new PointF(A_0.Width + hce, (A_0.Height - adjust1) / 2 + adjust1 + hcf);
                points[5] = new PointF(A_0.Width - adjust2 + hce, A_0.Height - (A_0.Height - adjust1) / 2 + hcf);
                points[6] = new PointF(A_0.Width - adjust2 + hce, A_0.Height + hcf);
                break;
            // Values 3 and 4 mirror this, with the shaft from the left edge to x adjust2. With the
            // numbers above, the shaft lies between y 25 and 75 and the head between x 150 and
            // 200.
            case 3:
            case 4:
                points[0] = new PointF(hce, (A_0.Height - adjust1) / 2 + hcf);
                points[1] = new PointF(adjust2 + hce, (A_0.Height - adjust1) / 2 + hcf);
                points[2] = new PointF(adjust2 + hce, hcf);
                points[3] = new PointF(A_0.Width + hce, A_0.Height / 2 + hcf);
                points[4] = new PointF(adjust2 + hce, A_0.Height + hcf);
                points[5] = new PointF(adjust2 + hce, A_0.Height - (A_0.Height - adjust1) / 2 + hcf);
                points[6] = new PointF(hce, A_0.Height - (A_0.Height - adjust1) / 2 + hcf);
                break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();

        return path;
    }
}
