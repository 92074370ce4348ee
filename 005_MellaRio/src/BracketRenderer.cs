/*
 * Draws a curly-brace outline in the shape's frame, with anti-aliasing on while drawing and the
 * old smoothing mode put back at the end. Two sizes shape the curve: the vertical radius of its
 * corner arcs and the distance from the top down to the tip. They come from the first two values
 * of hyperlink.arrayList_0, or from defaults. int_3 picks a tip on the right edge (1 or 2) or on
 * the left edge (3 or 4). Each case builds a closed path for the fill, then strokes the same arcs
 * and lines one by one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BracketRenderer : ShapeBase
{
    //Methods
    internal BracketRenderer(IGraphicsCanvas canvas, float offsetX, float offsetY, DrawingShape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Draw()
    {
        // The brace is placed at (float_0, float_1); Frame() gives only its width and height, not
        // its position.
        float float_xChord = float_0;
        float float_yChord = float_1;
        float float_widthChord, float_heightChord;
        float_widthChord = class1065_0.Frame().Width;
        float_heightChord = class1065_0.Frame().Height;
        SmoothingMode smoothingModeOld = interface83_0.GetSmoothingMode();
        interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
        RectangleF rectChord = new RectangleF(float_xChord, float_yChord, float_widthChord, float_heightChord);
        Pen pen_outline = GraphicsHelper.CreateLinePen(class1065_0.Outline());
        // float_heightHalf is the vertical radius of every corner arc, since each arc box is 2 *
        // float_heightHalf tall and a full frame width wide. float_widthSnipReg is the distance
        // from the top edge down to the tip.
        float float_heightHalf = 0;
        float float_widthSnipReg = 0;
        if (class1065_0.hyperlink != null)
        {
            // Both values must be present; with only one, or none, both defaults below are used.
            // Each value is scaled by the frame height, so a second value of float_2 / 2 puts the
            // tip half way down.
            if (class1065_0.hyperlink.arrayList_0.Count > 1)
            {
                float_heightHalf = float_heightChord * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / 209999.98f;
                float_widthSnipReg = float_heightChord * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2;
            }
            else
            {
                // Defaults for a frame 140 high: the corner radius is 140 / 35 = 4 and the tip is
                // at 3 * 140 / 6 = 70, which is mid-height.
                float_heightHalf = float_heightChord / 35;
                float_widthSnipReg = 3 * float_heightChord / 6;
            }
        }
        else
        {
            float_heightHalf = float_heightChord / 35;
            float_widthSnipReg = 3 * float_heightChord / 6;
        }
        // Only int_3 values 1 to 4 draw anything. Any other value skips straight to vmethod_4 and
        // the smoothing restore.
        switch (class1065_0.int_3)
        {
            case 1:
            case 2:
                if (!class1065_0.TextBody().method_1())
                {
                    // The path runs top to bottom. A quarter arc goes from (x, top) out to the
                    // spine at x + w/2, and the spine runs down to the upper tip arc. Two arcs
                    // meet at the tip (x + w, tip). The spine continues down, and a last quarter
                    // arc returns to (x, bottom).
                    GraphicsPath path_p1 = new GraphicsPath();
                    path_p1.AddArc(float_xChord - (float_widthChord / 2.0f), float_yChord, float_widthChord, 2.0f * float_heightHalf, 270, 90);
                    path_p1.AddLine(float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - float_heightHalf);
                    path_p1.AddArc(float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 180, -90);
                    path_p1.AddArc(float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg, float_widthChord, 2.0f * float_heightHalf, 270, -90);
                    path_p1.AddLine(float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - float_heightHalf);
                    path_p1.AddArc(float_xChord - (float_widthChord / 2.0f), float_yChord + float_heightChord - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 0, 90);
                    // CloseFigure joins the bottom end to the top start along x, so that straight
                    // edge bounds the filled area. The stroke below never draws it.
                    path_p1.CloseFigure();
                    Brush brush_fill = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), path_p1);
                    interface83_0.FillPath(brush_fill, path_p1);
                }
                // The outline repeats the fill path's arcs and lines as separate calls instead of
                // stroking the path, which keeps the closing edge unstroked. It is skipped when
                // Outline().method_3() returns true.
                if (!class1065_0.Outline().method_3())
                {
                    interface83_0.DrawArcFloats(pen_outline, float_xChord - (float_widthChord / 2.0f), float_yChord, float_widthChord, 2.0f * float_heightHalf, 270, 90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 180, -90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg, float_widthChord, 2.0f * float_heightHalf, 270, -90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord - (float_widthChord / 2.0f), float_yChord + float_heightChord - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 0, 90);

                    interface83_0.DrawLineFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - float_heightHalf, -1, -1);
                    interface83_0.DrawLineFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - float_heightHalf, -1, -1);
                }
                break;
            case 3:
            case 4:
                // Mirror of cases 1 and 2: the ends sit at x + w and the tip at x. Every start
                // angle and sweep direction is reversed to match.
                if (!class1065_0.TextBody().method_1())
                {
                    GraphicsPath path_p2 = new GraphicsPath();
                    path_p2.AddArc(float_xChord + (float_widthChord / 2.0f), float_yChord, float_widthChord, 2.0f * float_heightHalf, 270, -90);
                    path_p2.AddLine(float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - float_heightHalf);
                    path_p2.AddArc(float_xChord - (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 0, 90);
                    path_p2.AddArc(float_xChord - (float_widthChord / 2.0f), float_yChord + float_widthSnipReg, float_widthChord, 2.0f * float_heightHalf, 270, 90);
                    path_p2.AddLine(float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - float_heightHalf);
                    path_p2.AddArc(float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 180, -90);
                    path_p2.CloseFigure();
                    Brush brush_fill = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), path_p2);
                    interface83_0.FillPath(brush_fill, path_p2);
                }
                if (!class1065_0.Outline().method_3())
                {
                    interface83_0.DrawArcFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord, float_widthChord, 2.0f * float_heightHalf, 270, -90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord - (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 0, 90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord - (float_widthChord / 2.0f), float_yChord + float_widthSnipReg, float_widthChord, 2.0f * float_heightHalf, 270, 90);
                    interface83_0.DrawArcFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - 2.0f * float_heightHalf, float_widthChord, 2.0f * float_heightHalf, 180, -90);

                    interface83_0.DrawLineFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg - float_heightHalf, -1, -1);
                    interface83_0.DrawLineFloats(pen_outline, float_xChord + (float_widthChord / 2.0f), float_yChord + float_widthSnipReg + float_heightHalf, float_xChord + (float_widthChord / 2.0f), float_yChord + float_heightChord - float_heightHalf, -1, -1);
                }
                break;
        }
        // vmethod_4 runs while anti-aliasing is still on; the caller's smoothing mode is restored
        // only after it.
        base.vmethod_4();
        interface83_0.SetSmoothingMode(smoothingModeOld);
        return;
    }
}
