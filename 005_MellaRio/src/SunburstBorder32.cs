/*
 * Builds a 32-pointed starburst outline. Tips sit every 11.25° on the ellipse inscribed in the
 * bounds, and notches sit at the 5.625° midpoints on an inner ellipse of the same aspect ratio.
 * The notch depth is the first adjustValues entry, or 38542, over adjustScale times the height.
 * Coordinates are truncated to whole units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SunburstBorder32 : ShapeBase
{
    internal SunburstBorder32(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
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

        // With bounds.Height equal to height, innerHeight = 2·depth. For example, height 64 with
        // adjust a quarter of adjustScale gives depth 16 and innerHeight 32.
        float inset = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int ray = 0; ray < 32; ray++)
        {
            // ray·11.25 is computed in double, so ray 31 ends at exactly 360°, the first start
            // angle.
            double startAngle = AngleConverter.DegreesToRadians(ray * 11.25);
            double endAngle = AngleConverter.DegreesToRadians((ray + 1) * 11.25);
            double midAngle = AngleConverter.DegreesToRadians(5.625 + ray * 11.25);

            // The (int) casts truncate toward zero. Consecutive AddLine calls join the 64 segments
            // into one loop.
            points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
            points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
            points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
