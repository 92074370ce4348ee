/*
 * Paints a bevelled frame as five quadrilaterals: four side faces between the outer frame and an
 * inset inner rectangle, plus the inner front face. The inset fraction comes from the first
 * hyperlink value over float_2, or 0.14 by default. Every face is filled with one brush and then
 * outlined with one pen. The TextBody method_1 check and the Outline method_3 check skip the fill
 * and outline passes respectively, and base.vmethod_4 runs last.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

partial class BevelFrame : ShapeBase
{
    internal BevelFrame(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
        : base(canvas, x, y, shape)
    {
    }

    internal override void Paint()
    {
        interface83_0.GetSmoothingMode();
        interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
        float left = float_4;
        float top = float_5;
        float width = class1065_0.Frame().Width;
        float height = class1065_0.Frame().Height;
        float inset = 0f;
        RectangleF bounds = new RectangleF(left, top, width, height);
        GraphicsPath boundsPath = new GraphicsPath();
        // This path only shapes the fill brush's bounds.
        boundsPath.AddRectangle(bounds);
        Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
        Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
        if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 0)
        {
            // The inset is a fraction, not a length. It scales width and height separately, so
            // 0.14 on a 200 by 100 frame gives an inner rectangle 28 in from the left and 14 down
            // from the top.
            inset = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2;
        }
        else
        {
            inset = 0.14f;
        }
        PointF outerTopLeft = new PointF(left, top);
        PointF outerTopRight = new PointF(left + width, top);
        PointF outerBottomRight = new PointF(left + width, top + height);
        PointF outerBottomLeft = new PointF(left, top + height);
        // Inner corners use inset from the near edge and 1 - inset from the far edge, so an inset
        // above 0.5 would cross them over.
        PointF innerTopLeft = new PointF(left + inset * width, top + inset * height);
        PointF innerTopRight = new PointF(left + (1f - inset) * width, top + inset * height);
        PointF innerBottomRight = new PointF(left + (1f - inset) * width, top + (1f - inset) * height);
        PointF innerBottomLeft = new PointF(left + inset * width, top + (1f - inset) * height);
        // Each side face lists two outer corners followed by the matching inner corners in
        // reverse, so the quadrilateral winds around without self-crossing.
        PointF[] topFace = new PointF[]{outerTopLeft, outerTopRight, innerTopRight, innerTopLeft};
        PointF[] rightFace = new PointF[]{outerTopRight, outerBottomRight, innerBottomRight, innerTopRight};
        PointF[] bottomFace = new PointF[]{outerBottomRight, outerBottomLeft, innerBottomLeft, innerBottomRight};
        PointF[] leftFace = new PointF[]{outerBottomLeft, outerTopLeft, innerTopLeft, innerBottomLeft};
        PointF[] frontFace = new PointF[]{innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft};
        if (!class1065_0.TextBody().method_1())
        {
            // The front face is filled last and so covers the inner edges of the side faces.
            interface83_0.FillPolygonF(brush, topFace);
            interface83_0.FillPolygonF(brush, rightFace);
            interface83_0.FillPolygonF(brush, bottomFace);
            interface83_0.FillPolygonF(brush, leftFace);
            interface83_0.FillPolygonF(brush, frontFace);
        }
        if (!class1065_0.Outline().method_3())
        {
            interface83_0.DrawPolygonF(pen, topFace);
            interface83_0.DrawPolygonF(pen, rightFace);
            interface83_0.DrawPolygonF(pen, bottomFace);
            interface83_0.DrawPolygonF(pen, leftFace);
            interface83_0.DrawPolygonF(pen, frontFace);
        }
        base.vmethod_4();
    }
}
