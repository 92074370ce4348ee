/*
 * Builds a seven-pointed star outline whose tips lie on an enlarged ellipse. The ellipse is
 * stretched so the top tip touches the top of the bounds and the extreme tips reach the sides and
 * bottom. Notches lie on a smaller ellipse scaled from the first adjustValues entry (default
 * 35591) over adjustScale. Every vertex is truncated to whole units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HeptagonBorder : ShapeBase
{
    internal HeptagonBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float adjust = 35591f;
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            adjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
        }
        float basis = width > height ? Math.Min(width, height) : Math.Max(width, height);
        float depth = basis * adjust / adjustScale;

        // The top tip is at 90° and the lowest tips are about 64.29° below horizontal, so the path
        // spans h'(1 + sin 64.29°)/2 vertically. For example, height 100 gives h' ≈ 105.21 and a
        // lowest tip at top + 100.
        height = (float)(2f * height / (1d + Math.Sin(AngleConverter.DegreesToRadians(64.28571428571429))));
        // Tips near 0° and 180° reach only cos 12.857° of the half-width, so dividing restores the
        // full span (100 becomes ≈102.57).
        width = (float)(width / Math.Cos(AngleConverter.DegreesToRadians(12.857142857142858)));
        // inset uses the unscaled height while innerHeight subtracts it from the scaled one, so
        // innerHeight = h' - bounds.Height + 2·depth.
        float inset = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        // Shifting left by half the extra width keeps centerX at the original center.
        left = (float)(left - width * (1d - Math.Cos(AngleConverter.DegreesToRadians(12.857142857142858))) / 2d);

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int point = 0; point < 7; point++)
        {
            // point·360/7 is integer division, so angles are whole degrees. Point 1 gives -12 + 51
            // = 39°, and point 7 ends at 348°, which wraps back to the first start of -12°.
            double startAngle = AngleConverter.DegreesToRadians(-12 + point * 360 / 7);
            double endAngle = AngleConverter.DegreesToRadians(-12 + (point + 1) * 360 / 7);
            double midAngle = AngleConverter.DegreesToRadians(12 + point * 360 / 7);

            // The (int) casts truncate toward zero before each value is stored as a float.
            points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
            points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
            points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
