/*
 * Draws a face-like symbol inside the shape's bounds: a filled, outlined rectangle, two small
 * ellipses, and a mouth. The mouth is a straight line or a circular arc, bent by the geometry's
 * first adjust value. The canvas smoothing mode is switched to antialiasing for every stroke and
 * the base content, then restored.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcBarSymbol : ShapeBase
{
    internal ArcBarSymbol(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override void Draw()
    {
        GraphicsPath path;
        Brush brush;
        Pen pen;
        // Kept so that the last line can restore the caller's mode.
        SmoothingMode smoothingMode = this.Canvas.GetSmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        RectangleF rect = new RectangleF(this.Left, this.Top, this.DrawingState.GetBounds().Width, this.DrawingState.GetBounds().Height);
        path = new GraphicsPath();
        path.AddRectangle(rect);
        brush = BoundsCalculator.CreatePathBrush(this.DrawingState.GetFill(), path);
        pen = BoundsCalculator.CreatePen(this.DrawingState.GetLine());
        this.Canvas.FillRectangle(brush, rect);
        this.Canvas.DrawRectangle(pen, rect);
        this.DrawingState.GetFill().Darken();
        this.Canvas.FillEllipse(brush, (this.DrawingState.GetLeft() + (this.DrawingState.GetBounds().Width * 0.3f)) + this.Offset, (this.DrawingState.GetTop() + (this.DrawingState.GetBounds().Height * 0.3f)) + this.Offset, this.DrawingState.GetBounds().Width * 0.1f, this.DrawingState.GetBounds().Height * 0.1f);
        this.Canvas.DrawEllipse(pen, (this.DrawingState.GetLeft() + (this.DrawingState.GetBounds().Width * 0.3f)) + this.Offset, (this.DrawingState.GetTop() + (this.DrawingState.GetBounds().Height * 0.3f)) + this.Offset, this.DrawingState.GetBounds().Width * 0.1f, this.DrawingState.GetBounds().Height * 0.1f);
        this.Canvas.FillEllipse(brush, (this.DrawingState.GetLeft() + (this.DrawingState.GetBounds().Width * 0.6f)) + this.Offset, (this.DrawingState.GetTop() + (this.DrawingState.GetBounds().Height * 0.3f)) + this.Offset, this.DrawingState.GetBounds().Width * 0.1f, this.DrawingState.GetBounds().Height * 0.1f);
        this.Canvas.DrawEllipse(pen, (this.DrawingState.GetLeft() + (this.DrawingState.GetBounds().Width * 0.6f)) + this.Offset, (this.DrawingState.GetTop() + (this.DrawingState.GetBounds().Height * 0.3f)) + this.Offset, this.DrawingState.GetBounds().Width * 0.1f, this.DrawingState.GetBounds().Height * 0.1f);
        // For 90 by 100 bounds, the mouth box is left 20, top 70, width 50, height 10, measured
        // from the shape's left and top.
        float mouthLeft = 2f * this.DrawingState.GetBounds().Width / 9f;
        float mouthTop = 7f * this.DrawingState.GetBounds().Height / 10f;
        float mouthWidth = 5f * this.DrawingState.GetBounds().Width / 9f;
        float mouthHeight = 1f * this.DrawingState.GetBounds().Height / 10f;
        float curve = 0f;
        float radius = 0f;
        float sweep = 0f;

        // Missing geometry or adjust values default the bend to half the mouth height. Otherwise
        // 10000 equals one mouth height, so -5000 with height 10 gives -5.
        if (this.DrawingState.Geometry == null)
        {
            curve = 0.5f * mouthHeight;
        }
        else if (this.DrawingState.Geometry.AdjustValues.Count <= 0)
        {
            curve = 0.5f * mouthHeight;
        }
        else
        {
            curve = Convert.ToSingle(this.DrawingState.Geometry.AdjustValues[0]) / 10000f * mouthHeight;
        }

        // A depth of zero skips the radius maths, which would divide by zero.
        float depth = Math.Abs(curve);
        if (depth != 0f)
        {
            // Radius of a circle whose arc over a mouthWidth chord rises 2*depth. Sweep is the
            // chord's half-angle in degrees. For width 50 and depth 5, the radius is 36.25 and the
            // sweep is about 43.6°.
            radius = ((16f * depth * depth) + (mouthWidth * mouthWidth)) / 16f / depth;
            sweep = Convert.ToSingle(180.0 * Math.Asin((double)((mouthWidth / 2f) / radius)) / Math.PI);
        }

        if (curve < 0f)
        {
            // The circle's top lies depth above the mouth's middle, and the arc centres on 270°,
            // the top in GDI+ y-down angles, so the mouth bows up.
            this.Canvas.DrawArc(pen, ((mouthLeft + (mouthWidth / 2f)) - radius) + this.Offset + this.DrawingState.GetLeft(), ((mouthTop + (mouthHeight / 2f)) - depth) + this.Offset + this.DrawingState.GetTop(), 2f * radius, 2f * radius, 270f - sweep, 2f * sweep);
        }
        else if (curve > 0f)
        {
            // The circle's bottom lies depth below the middle, and the arc centres on 90°, so the
            // mouth bows down.
            this.Canvas.DrawArc(pen, ((mouthLeft + (mouthWidth / 2f)) - radius) + this.Offset + this.DrawingState.GetLeft(), (((mouthTop + (mouthHeight / 2f)) + depth) - (2f * radius)) + this.Offset + this.DrawingState.GetTop(), 2f * radius, 2f * radius, 90f - sweep, 2f * sweep);
        }
        else
        {
            this.Canvas.DrawLine(pen, mouthLeft + this.Offset + this.DrawingState.GetLeft(), (mouthTop + (mouthHeight / 2f)) + this.Offset + this.DrawingState.GetTop(), (mouthLeft + mouthWidth) + this.Offset + this.DrawingState.GetLeft(), (mouthTop + (mouthHeight / 2f)) + this.Offset + this.DrawingState.GetTop());
        }

        // Runs before the restore, so it is still antialiased.
        base.DrawContent();
        this.Canvas.SetSmoothingMode(smoothingMode);
    }
}
