/*
 * Fills and outlines the frame rectangle, then two small rectangles, then a curve or straight line
 * below them whose bend comes from an adjustment value. The small rectangles are a tenth of the
 * frame in each direction. They sit at 30% and 60% of the width and 30% of the height, measured
 * from Left() and Top() plus float_3. The curve spans 5/9 of the frame width starting 2/9 in. It
 * lies in a band one tenth of the frame height tall, starting at 7/10 of the height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class SmileyFaceRenderer : ShapeBase
{
    //Methods

    internal SmileyFaceRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Draw()
    {
        SmoothingMode smoothingModeOld = interface83_0.GetSmoothingMode();
        interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
        RectangleF rect_cube = new RectangleF(float_0, float_1, class1065_0.Frame().Width, class1065_0.Frame().Height);
        GraphicsPath path_cube = new GraphicsPath();
        path_cube.AddRectangle(rect_cube);
        Brush brush_fill = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), path_cube);
        Pen pen_outline = GraphicsHelper.CreateLinePen(class1065_0.Outline());
        interface83_0.FillRectF(brush_fill, rect_cube);
        interface83_0.DrawRectangleOutlineF(pen_outline, rect_cube);
        class1065_0.TextBody().method_3();
        interface83_0.FillRectFloats(brush_fill, class1065_0.Left() + class1065_0.Frame().Width * 0.3f + float_3, class1065_0.Top() + class1065_0.Frame().Height * 0.3f + float_3, class1065_0.Frame().Width * 0.1f, class1065_0.Frame().Height * 0.1f);
        interface83_0.DrawRectFloats(pen_outline, class1065_0.Left() + class1065_0.Frame().Width * 0.3f + float_3, class1065_0.Top() + class1065_0.Frame().Height * 0.3f + float_3, class1065_0.Frame().Width * 0.1f, class1065_0.Frame().Height * 0.1f);
        interface83_0.FillRectFloats(brush_fill, class1065_0.Left() + class1065_0.Frame().Width * 0.6f + float_3, class1065_0.Top() + class1065_0.Frame().Height * 0.3f + float_3, class1065_0.Frame().Width * 0.1f, class1065_0.Frame().Height * 0.1f);
        interface83_0.DrawRectFloats(pen_outline, class1065_0.Left() + class1065_0.Frame().Width * 0.6f + float_3, class1065_0.Top() + class1065_0.Frame().Height * 0.3f + float_3, class1065_0.Frame().Width * 0.1f, class1065_0.Frame().Height * 0.1f);
        // float_height holds the curve's horizontal span and float_width holds the band height,
        // whatever their names suggest.
        float float_lurcornerx = 2.0f * class1065_0.Frame().Width / 9;
        float float_lurcornery = 7.0f * class1065_0.Frame().Height / 10;
        float float_height = 5.0f * class1065_0.Frame().Width / 9;
        float float_width = 1.0f * class1065_0.Frame().Height / 10;
        float float_adjValue = 0;
        float float_heightHalf = 0;
        float float_twopai = 0;
        if (class1065_0.hyperlink != null)
        {
            if (class1065_0.hyperlink.arrayList_0.Count > 0)
            {
                // The first hyperlink value is divided by 10000 and scaled by the band height, so
                // the default equals a value of 5000, half the band.
                float_adjValue = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / 10000 * float_width;
            }
            else
            {
                float_adjValue = 0.5f * float_width;
            }
        }
        else
        {
            float_adjValue = 0.5f * float_width;
        }
        float float_absAdjValue = Math.Abs(float_adjValue);
        if (float_absAdjValue != 0)
        {
            // float_heightHalf is the radius of a circle whose arc rises or falls 2 × |adj| across
            // the span, and float_twopai is half the arc's sweep in degrees. Example: span 50,
            // band 10, adj 5 gives radius (400 + 2500) / 80 = 36.25 and half-angle asin(25 /
            // 36.25) ≈ 43.6°.
            float_heightHalf = (16 * float_absAdjValue * float_absAdjValue + float_height * float_height) / 16 / float_absAdjValue;
            float_twopai = Convert.ToSingle(180 * Math.Asin((float_height / 2) / float_heightHalf) / Math.PI);
        }
        // A negative adj centres the arc on 270°, the top of its circle, so it bows upward from
        // the band. A positive adj centres it on 90° so it bows downward, with its lowest point at
        // band centre + adj. Zero draws a straight line across the middle of the band.
        if (float_adjValue < 0)
        {
            interface83_0.DrawArcFloats(pen_outline, float_lurcornerx + float_height / 2 - float_heightHalf + float_3 + class1065_0.Left(), float_lurcornery + float_width / 2 - float_absAdjValue + float_3 + class1065_0.Top(), 2 * float_heightHalf, 2 * float_heightHalf, 270 - float_twopai, 2 * float_twopai);
        }
        else if (float_adjValue > 0)
        {
            interface83_0.DrawArcFloats(pen_outline, float_lurcornerx + float_height / 2 - float_heightHalf + float_3 + class1065_0.Left(), float_lurcornery + float_width / 2 + float_absAdjValue - 2 * float_heightHalf + float_3 + class1065_0.Top(), 2 * float_heightHalf, 2 * float_heightHalf, 90 - float_twopai, 2 * float_twopai);
        }
        else
        {
            interface83_0.DrawLineFloats(pen_outline, float_lurcornerx + float_3 + class1065_0.Left(), float_lurcornery + float_width / 2 + float_3 + class1065_0.Top(), float_lurcornerx + float_height + float_3 + class1065_0.Left(), float_lurcornery + float_width / 2 + float_3 + class1065_0.Top(), -1, -1);
        }

        base.vmethod_4();
        interface83_0.SetSmoothingMode(smoothingModeOld);
    }
}
