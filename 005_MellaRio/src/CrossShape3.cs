/*
 * Builds a plus-shaped outline by cutting a square notch of size inset from each corner of the
 * frame, giving twelve corner points joined in order. The inset is the shorter side times the
 * first hyperlink value over float_2, or 24% of it by default. A non-positive inset returns the
 * plain rectangle instead.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

class CrossShape3 : ShapeBase
{
    internal CrossShape3(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[12];
        float inset;
        if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 0)
        {
            // For a 200 by 100 frame with the default, inset is 100 × 0.24 = 24.
            inset = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
        }
        else
        {
            inset = Math.Min(rect.Width, rect.Height) * 0.24f;
        }
        // With no inset there are no notches, so rect itself is returned.
        if (inset <= 0f)
        {
            path.AddRectangle(rect);
            path.CloseFigure();
            return path;
        }
        // Points run clockwise, starting on the left edge at the upper notch. Only rect's size is
        // used, with float_4 and float_5 as the origin.
        points[0] = new PointF(float_4, inset + float_5);
        points[1] = new PointF(inset + float_4, inset + float_5);
        points[2] = new PointF(inset + float_4, float_5);
        // With width 200, inset 24 and float_4 0, the top edge runs from x 24 to x 176.
        points[3] = new PointF(rect.Width - inset + float_4, float_5);
        points[4] = new PointF(rect.Width - inset + float_4, inset + float_5);
        points[5] = new PointF(rect.Width + float_4, inset + float_5);
        points[6] = new PointF(rect.Width + float_4, rect.Height - inset + float_5);
        points[7] = new PointF(rect.Width - inset + float_4, rect.Height - inset + float_5);
        points[8] = new PointF(rect.Width - inset + float_4, rect.Height + float_5);
        points[9] = new PointF(inset + float_4, rect.Height + float_5);
        points[10] = new PointF(inset + float_4, rect.Height - inset + float_5);
        points[11] = new PointF(float_4, rect.Height - inset + float_5);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[7]);
        path.AddLine(points[7], points[8]);
        path.AddLine(points[8], points[9]);
        path.AddLine(points[9], points[10]);
        path.AddLine(points[10], points[11]);
        path.AddLine(points[11], points[0]);
        path.CloseFigure();
        return path;
    }
}
