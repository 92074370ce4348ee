/*
 * Draws a 24-pointed star outline inside an ellipse and lays text over it. CreatePath computes the
 * inner radius from the first shape adjustment and stores it in inset. RenderContent reads inset
 * to shrink and center the text box, so the text is placed correctly only after CreatePath has
 * run.
 */
using System;

internal class ArcGaugePainter : ShapeRenderer3
{
    internal ArcGaugePainter(RenderContext2 context, float x, float y, ShapeStyle shape)
        : base(context, x, y, shape)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        if (Shape.canvas.ShapeAdjustments.Count > 0)
        {
            // An adjustment value v gives inset = h/2·(1 − v/10800); with h=100 and v=5400, inset
            // is 25.
            this.inset = height / 2 * (1f - System.Convert.ToSingle(((ShapeAdjustment)Shape.canvas.ShapeAdjustments[0]).GetValue()) / 10800f);
        }
        else
        {
            // With no adjustment and h=100, inset ≈ 38.54, so gap ≈ 11.46 and innerHeight ≈ 77.08.
            this.inset = height / 2 * 0.7708333f;
        }

        float gap = bounds.Height / 2 - this.inset;
        float innerHeight = height - 2 * gap;
        // Scaling by width/height keeps the inner ellipse in the same proportions as the bounds.
        float innerWidth = innerHeight * width / height;

        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];

        int step = 0;
        float centerX = (left + width / 2);
        float centerY = (top + height / 2);

        // 360/15 gives 24 steps of 15°, one star point per step.
        while (step < 360 / 15)
        {
            // Sine is negated because screen y grows downward, and the int cast drops each
            // coordinate to a whole pixel.
            points[0] = new System.Drawing.PointF((float)(int)(centerX + Math.Cos(AngleConverter.ToRadians(15 * step)) * width / 2),
                                                  (float)(int)(centerY + (-Math.Sin(AngleConverter.ToRadians(15 * step))) * height / 2));

            points[2] = new System.Drawing.PointF((float)(int)(centerX + Math.Cos(AngleConverter.ToRadians(15 * (step + 1))) * width / 2),
                                                  (float)(int)(centerY + (-Math.Sin(AngleConverter.ToRadians(15 * (step + 1)))) * height / 2));

            // The valley point sits at the mid-angle of the step on the inner ellipse.
            points[1] = new System.Drawing.PointF((float)(int)(centerX + Math.Cos(AngleConverter.ToRadians(7.5 + 15 * step)) * innerWidth / 2),
                                                              (float)(int)(centerY + (-Math.Sin(AngleConverter.ToRadians(7.5 + 15 * step))) * innerHeight / 2));

            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);

            step++;
        }

        return path;
    }

    /// <summary>
    /// Set by CreatePath and zero until it runs.
    /// </summary>
    private float inset;

    internal override void RenderContent()
    {
        Canvas.Reset();
        System.Drawing.RectangleF bounds = Shape.Rectangle();

        // Shrinking by inset here and shifting by inset/2 below centers the text box inside the
        // star.
        bounds.Width -= this.inset;
        bounds.Height -= this.inset;

        if (!Shape.Metrics.IsEmpty())
        {
            bounds.Inflate(-(Shape.Metrics.GetWidth() / 2f), -(Shape.Metrics.GetWidth() / 2f));
        }

        float spacing = DrawingStyles.GetFontSpacing(Shape.Font);

        // Font spacing is taken from the side the anchor points toward.
        if (Shape.SourceAnchor == ShapeKind2.Right
            || Shape.SourceAnchor == ShapeKind2.BottomRight)
        {
            bounds.X += spacing;
        }
        else if (Shape.SourceAnchor == ShapeKind2.Left
            || Shape.SourceAnchor == ShapeKind2.BottomLeft)
        {
            bounds.Width -= spacing;
        }

        bounds.X += (float)Shape.Formatter.GetOffsetX() + this.inset / 2;
        bounds.Y += (float)Shape.Formatter.GetOffsetY() + this.inset / 2;

        // A box shorter than one font line is grown to the font height about its own middle.
        if (bounds.Height < Shape.Font.Height)
        {
            float off = (Shape.Font.Height - bounds.Height) / 2;
            bounds = new System.Drawing.RectangleF(bounds.X,
                                                   bounds.Y - off,
                                                   bounds.Width,
                                                   (float)Shape.Font.Height);
        }

        DrawingStyles.DrawTextInRect(Canvas, Shape, bounds, Shape.Text, Shape.Alignment, Shape.Font,
                                    Shape.ForeColor, Shape.SourceAnchor, Shape.TargetAnchor);
    }
}
