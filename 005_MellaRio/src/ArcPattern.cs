/*
 * Fills and outlines a curly-brace figure in the host's inner rectangle, drawing straight onto
 * Canvas2 instead of returning a path. Adjust values set how deep each curl is and how far down
 * the point sits, and the orientation picks which way the brace faces. The fill uses one closed
 * GraphicsPath, but the outline is drawn as separate arcs and lines. Anti-aliasing is on while
 * drawing, and the earlier smoothing mode is put back after base.FinishPaint.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class ArcPattern : ShapeBase2
{
    internal ArcPattern(RenderContext context, float left, float top, ShapeStyle2 style)
        : base(context, left, top, style)
    {

    }
    private int GetAdjustId(int index)
    {
        return ((AdjustValue2)ShapeHost.Geometry.AdjustValues[index]).GetNameId();
    }
    /// <summary>
    /// Callers scale this value by h1 / 21600, so a value of 21600 equals the full inner height.
    /// </summary>
    private float GetAdjust(int index)
    {
        return Convert.ToSingle(((AdjustValue2)ShapeHost.Geometry.AdjustValues[index]).GetValue());
    }
    internal override void Paint()
    {
        float x = this.startX;
        float y = this.startY;
        float w1 = ShapeHost.GetInnerRect().Width;
        float h1 = ShapeHost.GetInnerRect().Height;
        SmoothingMode oldSmoothingMode = Canvas2.GetSmoothingMode();
        Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
        RectangleF relativRect = new RectangleF(this.startX, this.startY, w1, h1);
        Brush brush = PaintFactory.Create(ShapeHost.GetFill(), relativRect);
        Pen pen = PaintFactory.Create(ShapeHost.GetLine());
        // u is the vertical radius of each curl, since every arc's ellipse is 2u high. v is the
        // distance from the top edge to the brace's point. Example: h1 = 216 with values 2160 and
        // 10800 gives u = 21.6 and v = 108.
        float u = 0;
        float v = 0;
        switch (ShapeHost.Geometry.AdjustValues.Count)
        {
            case 2:
                u = h1 * GetAdjust(0) / 21600f;
                v = h1 * GetAdjust(1) / 21600f;
                break;
            // A lone value sets u or v according to its name id, and the other keeps its default.
            // An unrecognised id leaves both at their defaults.
            case 1:
                if (GetAdjustId(0) == 327)
                    u = h1 * GetAdjust(0) / 21600f;
                else
                    u = h1 / 10f;
                if (GetAdjustId(0) == 328)
                    v = h1 * GetAdjust(0) / 21600f;
                else
                    v = 3f * h1 / 6f;
                break;
            default:
                u = h1 / 10f;
                v = 3f * h1 / 6f;
                break;
        }
        switch (ShapeHost.Orientation)
        {
            // Orientations 1 and 2 face left. The spine runs down x + w1/2, the end curls finish
            // on the right edge, and the point touches x at y + v. GDI+ angles run clockwise, so
            // 270 is an ellipse's top and a sweep of -90 turns back counter-clockwise.
            case 1:
            case 2:
                if (!ShapeHost.GetFill().IsNone())
                {
                    GraphicsPath pathtop = new GraphicsPath();
                    pathtop.AddArc(x + w1 / 2, y, w1, 2 * u, 270, -90);
                    pathtop.AddLine(x + w1 / 2, y + u, x + w1 / 2, y + v - u);
                    pathtop.AddArc(x - w1 / 2, y + v - 2 * u, w1, 2 * u, 0, 90);
                    pathtop.AddArc(x - w1 / 2, y + v, w1, 2 * u, 270, 90);
                    pathtop.AddLine(x + w1 / 2, y + v + u, x + w1 / 2, y + h1 - u);
                    pathtop.AddArc(x + w1 / 2, y + h1 - 2 * u, w1, 2 * u, 180, -90);
                    // Closing the figure runs from (x + w1, y + h1) up to (x + w1, y), so the fill
                    // covers the area between the brace and the right edge.
                    pathtop.CloseFigure();
                    Canvas2.FillPath(brush, pathtop);
                }
                // The outline repeats the same segments one at a time, so the closing edge of the
                // fill path is never stroked.
                if (!ShapeHost.GetLine().IsHidden())
                {
                    Canvas2.DrawArc(pen, x + w1 / 2, y, w1, 2 * u, 270, -90);
                    Canvas2.DrawArc(pen, x - w1 / 2, y + v - 2 * u, w1, 2 * u, 0, 90);
                    Canvas2.DrawArc(pen, x - w1 / 2, y + v, w1, 2 * u, 270, 90);
                    Canvas2.DrawArc(pen, x + w1 / 2, y + h1 - 2 * u, w1, 2 * u, 180, -90);
                    Canvas2.DrawLine(pen, x + w1 / 2, y + u, x + w1 / 2, y + v - u);
                    Canvas2.DrawLine(pen, x + w1 / 2, y + v + u, x + w1 / 2, y + h1 - u);
                }
                break;
            // Orientations 3 and 4 mirror this: the curls end on the left edge x and the point
            // touches x + w1. The fill's closing edge then runs along the left side.
            case 3:
            case 4:
                if (!ShapeHost.GetFill().IsNone())
                {
                    GraphicsPath pathbottom = new GraphicsPath();
                    pathbottom.AddArc(x - w1 / 2, y, w1, 2 * u, 270, 90);
                    pathbottom.AddLine(x + w1 / 2, y + u, x + w1 / 2, y + v - u);
                    pathbottom.AddArc(x + w1 / 2, y + v - 2 * u, w1, 2 * u, 180, -90);
                    pathbottom.AddArc(x + w1 / 2, y + v, w1, 2 * u, 270, -90);
                    pathbottom.AddLine(x + w1 / 2, y + v + u, x + w1 / 2, y + h1 - u);
                    pathbottom.AddArc(x - w1 / 2, y + h1 - 2 * u, w1, 2 * u, 0, 90);
                    pathbottom.CloseFigure();
                    Canvas2.FillPath(brush, pathbottom);
                }
                if (!ShapeHost.GetLine().IsHidden())
                {
                    Canvas2.DrawArc(pen, x - w1 / 2, y, w1, 2 * u, 270, 90);
                    Canvas2.DrawArc(pen, x + w1 / 2, y + v - 2 * u, w1, 2 * u, 180, -90);
                    Canvas2.DrawArc(pen, x + w1 / 2, y + v, w1, 2 * u, 270, -90);
                    Canvas2.DrawArc(pen, x - w1 / 2, y + h1 - 2 * u, w1, 2 * u, 0, 90);
                    Canvas2.DrawLine(pen, x + w1 / 2, y + u, x + w1 / 2, y + v - u);
                    Canvas2.DrawLine(pen, x + w1 / 2, y + v + u, x + w1 / 2, y + h1 - u);
                }
                break;
        }
        // Any other orientation draws nothing, but FinishPaint still runs.
        base.FinishPaint();
        Canvas2.SetSmoothingMode(oldSmoothingMode);
    }
}
