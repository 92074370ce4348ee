/*
 * Builds a six-pointed star outline. Tips sit at -30° + k·60° on an ellipse widened so the side
 * tips meet the bounds' edges, and notches sit at k·60° on a smaller ellipse. The notch ellipse is
 * sized by the first adjustValues entry (default 28868) over adjustScale. Vertices are truncated
 * to whole units, and consecutive AddLine segments form one closed loop.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonBorder : ShapeBase
{
    internal HexagonBorder(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float adjust = 28868f;
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            adjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
        }
        float basis = width > height ? Math.Min(width, height) : Math.Max(width, height);
        float depth = basis * adjust / adjustScale;

        // Tips at ±30° reach only cos 30° of the half-width, so dividing restores the full span.
        // For example, width 100 becomes ≈115.47, and left moves by ≈7.74 so the center stays put.
        width = (float)(width / Math.Cos(AngleConverter.DegreesToRadians(30d)));
        // Height is not rescaled because the tips at 90° and 270° already touch top and bottom, so
        // innerHeight equals 2·depth.
        float inset = height / 2f - depth;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        left = (float)(left - width * (1d - Math.Cos(AngleConverter.DegreesToRadians(30d))) / 2d);

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int point = 0; point < 6; point++)
        {
            double startAngle = AngleConverter.DegreesToRadians(-30 + point * 60);
            double endAngle = AngleConverter.DegreesToRadians(-30 + (point + 1) * 60);
            // Each notch angle falls exactly halfway between its two tips.
            double midAngle = AngleConverter.DegreesToRadians(point * 60);

            // The (int) casts truncate each coordinate toward zero. The end point of one iteration
            // equals the next start, so the loop closes at 330°.
            points[0] = new PointF((int)(centerX + Math.Cos(startAngle) * width / 2d), (int)(centerY - Math.Sin(startAngle) * height / 2d));
            points[2] = new PointF((int)(centerX + Math.Cos(endAngle) * width / 2d), (int)(centerY - Math.Sin(endAngle) * height / 2d));
            points[1] = new PointF((int)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (int)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
