/*
 * Draws a horizontal bar centred vertically in the shape, with one dot above it and one below,
 * both on the shape's vertical centre line. It uses the shape's fill and line, then hands off to
 * the base class to draw the content. Sizes come from three adjustment values scaled against the
 * shorter side of the shape, or from fixed defaults when fewer than three values are present.
 * Smoothing is set to antialiasing for all the drawing and restored at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BevelFrameRenderer : ShapePainter2
{
    internal BevelFrameRenderer(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
    {
    }

    internal override void Render()
    {
        SmoothingMode previousMode = Graphics.GetSmoothingMode();
        Graphics.SetSmoothingMode(SmoothingMode.AntiAlias);
        float barHeight;
        float gap;
        float dotRadius;
        float gapScale = 1f;
        // Adjustments are in units of 1/100000 of the shorter side, and fewer than three values
        // selects the defaults. For example, a 100x200 shape gets a bar height of 23.52, a gap of
        // 2.93 and a dot radius of 11.76.
        if (ShapeData.Adjustments == null || ShapeData.Adjustments.Values.Count <= 2)
        {
            barHeight = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * 23520f / 100000f;
            gap = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * 2930f / 100000f;
            dotRadius = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * 11760f / 100000f;
        }
        else
        {
            barHeight = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
            gap = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 100000f * gapScale;
            dotRadius = Math.Min(ShapeData.GetWidth(), ShapeData.GetHeight()) * Convert.ToSingle(ShapeData.Adjustments.Values[2]) / 100000f;
        }

        float dotSize = 2f * dotRadius;
        // The bar spans the middle 73% of the width, leaving 13.5% on each side, and its vertical
        // position centres it in the shape.
        RectangleF bar = new RectangleF(
            OriginX + 0.135f * ShapeData.GetBounds().Width,
            OriginY + (ShapeData.GetBounds().Height - barHeight) / 2f,
            0.73f * ShapeData.GetBounds().Width,
            barHeight);
        GraphicsPath barPath = new GraphicsPath();
        barPath.AddRectangle(bar);
        // The brush is built from the bar's path, and the same brush and pen are reused for both
        // dots.
        Brush brush = LabelLayout3.CreatePathBrush(ShapeData.GetFill(), barPath);
        Pen pen = LabelLayout3.CreatePen(ShapeData.GetLine());
        Graphics.FillRectangle(brush, bar);
        Graphics.DrawRectangle(pen, bar.X, bar.Y, bar.Width, bar.Height);

        float dotX = OriginX + ShapeData.GetBounds().Width / 2f - dotRadius;
        // The stack of dot, gap, bar, gap and dot is centred vertically. With the 100x200 example
        // the stack is 23.52 + 47.04 + 5.86 = 76.42, so the margin is (200 - 76.42) / 2 = 61.79.
        float verticalMargin = (ShapeData.GetBounds().Height - (barHeight + dotSize * 2f + gap * 2f)) / 2f;
        float topDotY = OriginY + verticalMargin;
        float bottomDotY = OriginY + ShapeData.GetBounds().Height - dotSize - verticalMargin;
        Graphics.FillEllipse(brush, dotX, topDotY, dotSize, dotSize);
        Graphics.DrawEllipse(pen, dotX, topDotY, dotSize, dotSize);
        Graphics.FillEllipse(brush, dotX, bottomDotY, dotSize, dotSize);
        Graphics.DrawEllipse(pen, dotX, bottomDotY, dotSize, dotSize);

        // The base content is drawn before the smoothing mode is restored, so it is also drawn
        // with antialiasing.
        base.DrawContent();
        Graphics.SetSmoothingMode(previousMode);
    }
}
