/*
 * Builds an L-shaped outline inside rectangle A_0, offset by originX and originY, and returns it
 * as a GraphicsPath without drawing it. Two arm thicknesses are read from element.arlw.mls and
 * scaled by the shorter side of A_0. element.arlj picks the corner where the arms meet.
 */
using System;
using System.Drawing;

internal class PolygonShape : ShapeElement
{
    internal PolygonShape(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        float num = 0f;
        float num2 = 0f;
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        PointF[] array = new PointF[6];
        // Values are in 1/100000 of min(width, height). A missing second value becomes 50000,
        // which is half the shorter side. A null arlw or an empty list makes both thicknesses half
        // the shorter side.
        if (element.arlw != null)
        {
            if (element.arlw.mls.Count > 0)
            {
                num = Math.Min(A_0.Width, A_0.Height) * Convert.ToSingle(element.arlw.mls[0])
                    / 100000f;
                num2 = Math.Min(A_0.Width, A_0.Height) * (element.arlw.mls.Count > 1 ? Convert.ToSingle(element.arlw.mls[1]) : 50000f)
                    / 100000f;
            }
            else
            {
                num = Math.Min(A_0.Width, A_0.Height) * 0.5f;
                num2 = Math.Min(A_0.Width, A_0.Height) * 0.5f;
            }
        }
        else
        {
            num = Math.Min(A_0.Width, A_0.Height) * 0.5f;
            num2 = Math.Min(A_0.Width, A_0.Height) * 0.5f;
        }
        // When both thicknesses are zero or negative, the result is an open two-segment path down
        // the left edge and along the bottom, with no CloseFigure.
        if (num <= 0f && num2 <= 0f)
        {
            array[0] = new PointF(originX, originY);
            array[1] = new PointF(originX, A_0.Height + originY);
            array[2] = new PointF(A_0.Width + originX, A_0.Height + originY);
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            return graphicsPath;
        }
        // num is the thickness of the horizontal arm and num2 the width of the vertical arm. Case
        // 1 joins them at the bottom-left, case 2 at the top-left, case 3 at the top-right and
        // case 4 at the bottom-right. Example with origin 0, A_0 of 200 by 100 and mls 25000,
        // 50000: the shorter side is 100, so num is 25 and num2 is 50. Case 1 then gives (0,0),
        // (50,0), (50,75), (200,75), (200,100), (0,100).
        switch (element.arlj)
        {
            case 1:
                array[0] = new PointF(originX, originY);
                array[1] = new PointF(num2 + originX, originY);
                array[2] = new PointF(num2 + originX, A_0.Height - num + originY);
                array[3] = new PointF(A_0.Width + originX, A_0.Height - num + originY);
                array[4] = new PointF(A_0.Width + originX, A_0.Height + originY);
                array[5] = new PointF(originX, A_0.Height + originY);
                break;
            case 2:
                array[0] = new PointF(originX, originY);
                array[1] = new PointF(A_0.Width + originX, originY);
                array[2] = new PointF(A_0.Width + originX, num + originY);
                array[3] = new PointF(num2 + originX, num + originY);
                array[4] = new PointF(num2 + originX, A_0.Height + originY);
                array[5] = new PointF(originX, A_0.Height + originY);
                break;
            case 3:
                array[0] = new PointF(originX, originY);
                array[1] = new PointF(A_0.Width + originX, originY);
                array[2] = new PointF(A_0.Width + originX, A_0.Height + originY);
                array[3] = new PointF(A_0.Width - num2 + originX, A_0.Height + originY);
                array[4] = new PointF(A_0.Width - num2 + originX, num + originY);
                array[5] = new PointF(originX, num + originY);
                break;
            case 4:
                array[0] = new PointF(A_0.Width - num2 + originX, originY);
                array[1] = new PointF(A_0.Width + originX, originY);
                array[2] = new PointF(A_0.Width + originX, A_0.Height + originY);
                array[3] = new PointF(originX, A_0.Height + originY);
                array[4] = new PointF(originX, A_0.Height - num + originY);
                array[5] = new PointF(A_0.Width - num2 + originX, A_0.Height - num
                    + originY);
                break;
        }
        // The segments are added to one figure, and CloseFigure closes it so the returned path is
        // a single closed outline.
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[3]);
        graphicsPath.AddLine(array[3], array[4]);
        graphicsPath.AddLine(array[5], array[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
