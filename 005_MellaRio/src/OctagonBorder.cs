/*
 * Builds an eight-pointed star outline inside the bounds. Tips sit at multiples of 45° on the
 * inscribed ellipse, and notches sit at the 22.5° midpoints on an inner ellipse of the same aspect
 * ratio. The first adjustValues entry, or 38542, over adjustScale sets the notch depth.
 * Coordinates are truncated to whole units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OctagonBorder : ShapeBase
{
    internal OctagonBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float adjust = 38542f;
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            adjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
        }
        // Both branches give the height, so depth scales with height alone.
        float basis = width > height ? Math.Min(width, height) : Math.Max(width, height);
        float depth = basis * adjust / adjustScale;

        // bounds.Height equals height here, so innerHeight is 2·depth. For example, height 80 with
        // adjust half of adjustScale gives depth 40, inset 0 and innerHeight 80, putting the
        // notches on the outer ellipse.
        float inset = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int point = 0; point < 8; point++)
        {
            double startAngle = AngleConverter.DegreesToRadians(point * 45);
            double endAngle = AngleConverter.DegreesToRadians((point + 1) * 45);
            double midAngle = AngleConverter.DegreesToRadians(22.5 + point * 45);

            // The (int) casts truncate toward zero. Each end point equals the next start, so the
            // 16 segments join into one loop that closes at 360°.
            points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
            points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
            points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
