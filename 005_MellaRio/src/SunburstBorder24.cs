/*
 * Builds a 24-pointed starburst outline. Tips sit every 15° on the ellipse inscribed in the
 * bounds, and notches sit halfway between them on an inner ellipse of the same aspect ratio. The
 * notch depth is the first adjustValues entry (default 38542) over adjustScale, scaled by the
 * height. Every vertex is truncated to whole units.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SunburstBorder24 : ShapeBase
{
    internal SunburstBorder24(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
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

        // innerHeight works out to 2·depth. An adjust of half adjustScale gives innerHeight =
        // height, placing the notches on the outer ellipse and flattening the rays.
        float inset = bounds.Height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int ray = 0; ray < 24; ray++)
        {
            double startAngle = AngleConverter.DegreesToRadians(ray * 15);
            double endAngle = AngleConverter.DegreesToRadians((ray + 1) * 15);
            double midAngle = AngleConverter.DegreesToRadians(7.5 + ray * 15);

            // The (int) casts truncate toward zero. Ray 23 ends at 360°, the first start angle, so
            // the 48 joined segments close the loop.
            points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
            points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
            points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
