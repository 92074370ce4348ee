/*
 * Builds an arc outline whose angles come from the first two values in class1065_0.hyperlink, or
 * fixed defaults when there are none. Only rect's size is used; the position comes from float_4
 * and float_5. CloseFigure then joins the arc's two ends with a straight chord.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArcShape : ShapeBase
{
    internal ArcShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF rect)
    {
        float x = float_4;
        float y = float_5;
        float width = rect.Width;
        float height = rect.Height;
        GraphicsPath path = new GraphicsPath();
        float startAngle = 0f;
        float endAngle = 0f;
        if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 0)
        {
            // Stored values are divided by 60000 to get degrees, so 5400000 becomes 90. If only
            // one value is present, the end angle defaults to 270.
            startAngle = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / 60000f;
            endAngle = class1065_0.hyperlink.arrayList_0.Count > 1 ? Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / 60000f : 270f;
        }
        else
        {
            startAngle = 38f;
            endAngle = 270f;
        }
        float sweepAngle = endAngle - startAngle;
        // The sweep always runs forward from start to end and wraps past 360. For example, start
        // 270 and end 90 gives -180, which becomes 180.
        if (sweepAngle < 0f) sweepAngle += 360f;
        path.AddArc(x, y, width, height, startAngle, sweepAngle);
        path.CloseFigure();
        return path;
    }
}
