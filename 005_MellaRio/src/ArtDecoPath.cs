/*
 * Draws a filled and outlined horizontal bar centred on the frame, with one filled and outlined
 * circle above it and one below, all centred horizontally. Bar height, circle radius and gap are
 * fractions of the shorter frame side, taken from three adjust values or from built-in defaults.
 * The circles are placed so that the whole bar, circle and gap stack sits centred vertically.
 * Smoothing is switched to anti-aliasing while drawing and restored after base.Draw runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArtDecoPath : ShapeBase
{
    #region Constructors

    internal ArtDecoPath(RenderContext context, float left, float top, ShapeData data)
        : base(context, left, top, data)
    {
    }

    #endregion

    #region Methods

    internal override void Render()
    {
        SmoothingMode mode = GraphicsCanvas.GetSmoothingMode();

        GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        float barHeight = 0.0f, gap = 0.0f, radius = 0.0f, gapScale = 1;

        float minSide = Math.Min(ShapeContext.GetWidth(), ShapeContext.GetHeight());

        // All three adjust values are needed; with two or fewer, every size falls back to the
        // defaults. Values are in 100000ths of the shorter side, so 23520 on a 100-unit side gives
        // a 23.52 bar.
        if (ShapeContext.AdjustValues != null && ShapeContext.AdjustValues.Values.Count > 2)
        {
            barHeight = minSide * Convert.ToSingle(ShapeContext.AdjustValues.Values[0]) / 100000f;
            gap = minSide * Convert.ToSingle(ShapeContext.AdjustValues.Values[1]) / 100000f * gapScale;
            radius = minSide * Convert.ToSingle(ShapeContext.AdjustValues.Values[2]) / 100000f;
        }
        else
        {
            barHeight = minSide * 23520f / 100000f;
            gap = minSide * 2930f / 100000f;
            radius = minSide * 11760f / 100000f;
        }

        float diameter = 2f * radius;
        RectangleF frame = ShapeContext.GetFrame();
        // Half the space left over after the bar, two circle diameters and two gaps: with height
        // 100 and the defaults, (100 - (23.52 + 47.04 + 5.86)) / 2 = 11.79, which becomes the top
        // circle's offset and the bottom circle's margin.
        float stackOffset = (frame.Height - (barHeight + diameter * 2f + gap * 2f)) / 2f;

        RectangleF bar = new RectangleF(Left + 0.135f * frame.Width, Top + (frame.Height - barHeight) / 2f, 0.73f * frame.Width, barHeight);

        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bar);

        Brush brush = BrushFactory2.GetBrush(ShapeContext.GetFill(), path);
        Pen pen = BrushFactory2.GetPen(ShapeContext.GetLine());

        GraphicsCanvas.FillRectangle(brush, bar);
        GraphicsCanvas.DrawRectangle(pen, bar.X, bar.Y, bar.Width, bar.Height);

        float dotX = Left + frame.Width / 2f - radius;

        GraphicsCanvas.FillEllipse(brush, dotX, Top + stackOffset, diameter, diameter);
        GraphicsCanvas.DrawEllipse(pen, dotX, Top + stackOffset, diameter, diameter);

        GraphicsCanvas.FillEllipse(brush, dotX, Top + frame.Height - diameter - stackOffset, diameter, diameter);
        GraphicsCanvas.DrawEllipse(pen, dotX, Top + frame.Height - diameter - stackOffset, diameter, diameter);

        base.Draw();
        GraphicsCanvas.SetSmoothingMode(mode);
    }
    #endregion
}
