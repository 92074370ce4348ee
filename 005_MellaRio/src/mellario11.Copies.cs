// TriangleShape, moved unchanged out of mellario11.cs: another version of the TriangleShape built from its own file (listed in Copies.props).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class TriangleShape : AdjustableShapeBase
{
    internal TriangleShape(RenderContext context, float left, float top, ShapeFormat format)            : base(context,left,top,format)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] array = new PointF[3];
        float num;
        if (SheetState.arsc.aebs.Count > 0)
        {
            num = bounds.Width * Convert.ToSingle(((AdjustmentValue)SheetState.arsc.aebs[0]).vou()) / 21600f;
        }
        else
        {
            num = bounds.Width / 2f;
        }
        switch (SheetState.arrq)
        {
            case 1:
                array[0] = new PointF(num + fsw, fsx);
                array[1] = new PointF(bounds.Width + fsw, bounds.Height + fsx);
                array[2] = new PointF(fsw, bounds.Height + fsx);
                break;
            case 2:
                array[0] = new PointF(fsw, fsx);
                array[1] = new PointF(bounds.Width + fsw, fsx);
                array[2] = new PointF(num + fsw, bounds.Height + fsx);
                break;
            case 3:
                array[0] = new PointF(fsw, fsx);
                array[1] = new PointF(bounds.Width + fsw, fsx);
                array[2] = new PointF(num + fsw, bounds.Height + fsx);
                break;
            case 4:
                array[0] = new PointF(num + fsw, fsx);
                array[1] = new PointF(bounds.Width + fsw, bounds.Height + fsx);
                array[2] = new PointF(fsw, bounds.Height + fsx);
                break;
        }
        path.AddLine(array[0], array[1]);
        path.AddLine(array[1], array[2]);
        path.AddLine(array[2], array[0]);
        path.CloseFigure();
        return path;
    }
}
