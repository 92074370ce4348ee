/*
 * Draws a face-like figure: a filled, outlined ellipse, two small filled eyes, and a mouth that is
 * an arc or a straight line depending on the first adjustment value, followed by the host's text.
 * Eye and mouth positions are fractions of the bounds' width and height, measured from the host's
 * left and top plus Offset. The canvas smoothing mode is switched to anti-aliasing for the whole
 * drawing and restored at the end.
 */
using System;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;

internal class CellPart77 : ShapeBase
{
    internal CellPart77(RenderContext context, float originX, float originY, ShapeStyle style)
        : base(context, originX, originY, style)
    {
    }

    internal override void Draw()
    {
        SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The outer ellipse is placed at OriginX/OriginY, while the eyes and mouth use
        // GetLeft/GetTop plus Offset.
        RectangleF rectangleF = new RectangleF(OriginX, OriginY, ShapeHost.GetBounds().Width, ShapeHost.GetBounds().Height);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddEllipse(rectangleF);
        Brush fillBrush = BrushFactory.Create(ShapeHost.GetFill(), graphicsPath);
        Pen lineBorderPen = BrushFactory.Create(ShapeHost.GetLine());
        Canvas.FillEllipse(fillBrush, rectangleF);
        Canvas.DrawEllipse(BrushFactory.Create(ShapeHost.GetLine()), rectangleF);
        ShapeHost.GetFill().GetColor();

        GraphicsPath graphicsPath2 = new GraphicsPath();
        // The left eye is an ellipse 10% of the width by 10% of the height, with its top-left
        // corner at 30% of the width and 30% of the height.
        graphicsPath2.AddEllipse(ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.3f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);
        Brush b;
        // With a default fill, the eye brush is built from the eye's own path; otherwise it is
        // built from the whole face rectangle.
        if (ShapeHost.GetFill().IsDefault())
        {
            b = BrushFactory.Create(ShapeHost.GetFill(), graphicsPath2, 0.8f, 0f);
        }
        else
        {
            b = BrushFactory.Create(ShapeHost.GetFill(), rectangleF, 0.8f, 0f);
        }
        Canvas.FillEllipse(b, ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.3f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);
        Canvas.DrawEllipse(lineBorderPen, ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.3f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);

        GraphicsPath graphicsPath3 = new GraphicsPath();
        // The right eye has the same size and height as the left one but starts at 60% of the
        // width.
        graphicsPath3.AddEllipse(ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.6f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);
        Brush b2;
        if (ShapeHost.GetFill().IsDefault())
        {
            b2 = BrushFactory.Create(ShapeHost.GetFill(), graphicsPath3, 0.8f, 0f);
        }
        else
        {
            b2 = BrushFactory.Create(ShapeHost.GetFill(), rectangleF, 0.8f, 0f);
        }
        Canvas.FillEllipse(b2, ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.6f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);
        Canvas.DrawEllipse(lineBorderPen, ShapeHost.GetLeft() + ShapeHost.GetBounds().Width * 0.6f + Offset, ShapeHost.GetTop() + ShapeHost.GetBounds().Height * 0.3f + Offset, ShapeHost.GetBounds().Width * 0.1f, ShapeHost.GetBounds().Height * 0.1f);

        // The mouth box spans 2/9 to 7/9 of the width and 7/10 to 8/10 of the height. For example,
        // bounds of 90 by 100 give left 20, top 70, width 50 and height 10.
        float mouthLeft = 2f * ShapeHost.GetBounds().Width / 9f;
        float mouthTop = 7f * ShapeHost.GetBounds().Height / 10f;
        float mouthWidth = 5f * ShapeHost.GetBounds().Width / 9f;
        float mouthHeight = 1f * ShapeHost.GetBounds().Height / 10f;
        float curve = 0f;
        float radius = 0f;
        float halfAngle = 0f;
        if (ShapeHost.Format.Adjustments.Count > 0)
        {
            // Only the first adjustment entry is read. A value of 16473 gives a flat line, and
            // every 1888 units above or below moves curve by one mouthHeight, so 18361 gives
            // +mouthHeight and 14585 gives -mouthHeight.
            float adjustValue = Convert.ToSingle(((ShapeParameter)ShapeHost.Format.Adjustments[0]).GetValue());
            if (adjustValue < 16473f)
            {
                curve = -((16473f - adjustValue) / 1888f) * mouthHeight;
            }
            else if (adjustValue != 16473f)
            {
                curve = (adjustValue - 16473f) / 1888f * mouthHeight;
            }
            else
            {
                curve = 0f;
            }
        }
        else
        {
            // With no adjustments, curve is half the mouth height, so the mouth bows downward.
            curve = 0.5f * mouthHeight;
        }
        float depth = Math.Abs(curve);
        if (depth != 0f)
        {
            // radius is that of the circle through a chord of mouthWidth with sagitta 2 times
            // depth. It is never less than mouthWidth/2, so the Asin argument never exceeds 1. For
            // example, width 50 and depth 5 give radius 36.25 and halfAngle of about 43.6 degrees.
            radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
            halfAngle = Convert.ToSingle(180.0 * Math.Asin(mouthWidth / 2f / radius) / Math.PI);
        }
        if (curve < 0f)
        {
            // For a negative curve, the arc is centred on 270 degrees, the top of the circle, and
            // that top sits depth above the mouth's middle line. The mouth therefore bows upward,
            // with its ends depth below the middle line.
            Canvas.DrawArc(lineBorderPen, mouthLeft + mouthWidth / 2f - radius + Offset + ShapeHost.GetLeft(), mouthTop + mouthHeight / 2f - depth + Offset + ShapeHost.GetTop(), 2f * radius, 2f * radius, 270f - halfAngle, 2f * halfAngle);
        }
        else if (curve > 0f)
        {
            // For a positive curve, the arc is centred on 90 degrees, the bottom of the circle,
            // and that bottom sits depth below the middle line. The mouth therefore bows downward,
            // with its ends depth above the middle line.
            Canvas.DrawArc(lineBorderPen, mouthLeft + mouthWidth / 2f - radius + Offset + ShapeHost.GetLeft(), mouthTop + mouthHeight / 2f + depth - 2f * radius + Offset + ShapeHost.GetTop(), 2f * radius, 2f * radius, 90f - halfAngle, 2f * halfAngle);
        }
        else
        {
            // A zero curve, including an adjustment of exactly 16473, draws a straight line across
            // the middle of the mouth box.
            Canvas.DrawLine(lineBorderPen, mouthLeft + Offset + ShapeHost.GetLeft(), mouthTop + mouthHeight / 2f + Offset + ShapeHost.GetTop(), mouthLeft + mouthWidth + Offset + ShapeHost.GetLeft(), mouthTop + mouthHeight / 2f + Offset + ShapeHost.GetTop());
        }
        base.RenderText();
        // The mode is restored only after the text is rendered, so the text is also drawn
        // anti-aliased.
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
