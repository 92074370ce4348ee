/*
 * Builds a hexagon path with flat top and bottom edges and points at the middle of the left and
 * right sides, insetting the slanted corners from the box edges.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape3 : ShapeRenderer3
{
    internal HexagonShape3(RenderContext2 canvas, float left, float top, ShapeStyle shape) : base(canvas, left, top, shape)
    {

    }


    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {

        GraphicsPath graphicsPath;
        float num;

        graphicsPath = new GraphicsPath();
        if (Shape.ausx.ShapeAdjustments.Count > 0)
        {
            // The inset is on a 21600 scale of the smaller side: a 100 × 80 box with value 5400
            // gives 80 × 5400 / 21600 = 20.
            num = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle((((ShapeAdjustment)Shape.ausx.ShapeAdjustments[0]).xzz()))) / 21600f;
        }
        else
        {
            // The default inset is 24% of the smaller side, for example 19.2 for a 100 × 80 box.
            num = Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }

        // A zero or negative inset returns the plain bounding rectangle instead of a hexagon.
        if (num <= 0)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        PointF[] array = new PointF[6];
        // Points are placed from OriginLeft and OriginTop, not bounds.X and bounds.Y; only the
        // size of bounds is used.
        array[0] = new PointF(num + OriginLeft, OriginTop);
        array[1] = new PointF(bounds.Width - num + OriginLeft, OriginTop);
        array[2] = new PointF(bounds.Width + OriginLeft, bounds.Height / 2F + OriginTop);
        array[3] = new PointF(bounds.Width - num + OriginLeft, bounds.Height + OriginTop);
        array[4] = new PointF(num + OriginLeft, bounds.Height + OriginTop);
        array[5] = new PointF(OriginLeft, bounds.Height / 2F + OriginTop);
        graphicsPath.AddLine(array[0], array[1]);
        graphicsPath.AddLine(array[1], array[2]);
        graphicsPath.AddLine(array[2], array[3]);
        graphicsPath.AddLine(array[3], array[4]);
        graphicsPath.AddLine(array[4], array[5]);
        graphicsPath.AddLine(array[5], array[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
