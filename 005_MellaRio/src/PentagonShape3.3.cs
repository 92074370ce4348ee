/*
 * Builds a five-point arrow outline in a given rectangle: a box whose far end tapers to a point at
 * mid-height. The taper length is the first entry of element.arlw.mls, read as a fraction out of
 * 100000 of the shorter side, and defaults to half of it. An arlj of 1 or 2 puts the point on the
 * right, 3 or 4 puts it on the left, and other values return an empty path.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class PentagonShape3 : ShapeElement
{
    internal PentagonShape3(RenderContext A_0, float A_1, float A_2, ShapeStyle3 A_3) : base( A_0, A_1, A_2, A_3)
    {

    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        float num = Math.Min(width, height);
        PointF[] apt2 = new PointF[5];
        float num4 = 0f;
        if (element.arlw != null && element.arlw.mls.Count > 0)
        {
            num4 = num * (Convert.ToSingle(element.arlw.mls[0]) / 100000f);
        }
        else
        {
            num4 = num * 0.5f;
        }
        switch (element.arlj)
        {
            case 1:
            case 2:
                {
                    // Example: a 200 by 100 box with the default taper of 50 gives (0,0), (150,0),
                    // (200,50), (150,100), (0,100) from the box corner.
                    apt2[0] = new PointF(x, y);
                    apt2[1] = new PointF(x + width - num4, y);
                    apt2[2] = new PointF(x + width, y + height / 2f);
                    apt2[3] = new PointF(x + width - num4, y + height);
                    apt2[4] = new PointF(x, y + height);
                    graphicsPath.AddPolygon(apt2);
                    break;
                }
            case 3:
            case 4:
                {
                    apt2[0] = new PointF(x + width, y);
                    apt2[1] = new PointF(x + num4, y);
                    apt2[2] = new PointF(x, y + height / 2f);
                    apt2[3] = new PointF(x + num4, y + height);
                    apt2[4] = new PointF(x + width, y + height);

                    // The five edges are added one by one, and the last line runs back to the
                    // first point.
                    graphicsPath.AddLine(apt2[0], apt2[1]);
                    graphicsPath.AddLine(apt2[1], apt2[2]);
                    graphicsPath.AddLine(apt2[2], apt2[3]);
                    graphicsPath.AddLine(apt2[3], apt2[4]);
                    graphicsPath.AddLine(apt2[4], apt2[0]);
                    break;
                }
        }
        return graphicsPath;
    }
}
