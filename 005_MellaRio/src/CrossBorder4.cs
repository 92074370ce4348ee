/*
 * Builds a closed four-pointed star outline. The outer tips sit on the ellipse inscribed in the
 * bounds at 0°, 90°, 180° and 270°. The notches between them sit on a smaller ellipse at the 45°
 * angles. The notch depth is the first shape.hyperlink.adjustValues entry, or 13542 when there is
 * none, divided by adjustScale and scaled by the height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossBorder4 : ShapeBase
{
    internal CrossBorder4(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float adjust = 13542f;
        if (shape.hyperlink != null && shape.hyperlink.adjustValues.Count > 0)
        {
            adjust = Convert.ToSingle(shape.hyperlink.adjustValues[0]);
        }
        // Both branches give the height. When the shape is wider, the smaller side is the height;
        // otherwise the larger side is. So depth scales with height alone.
        float basis = width > height ? Math.Min(width, height) : Math.Max(width, height);
        float depth = basis * adjust / adjustScale;

        // Since innerHeight = height - 2·inset = 2·depth, depth is the inner ellipse's vertical
        // radius. For example, height 100 with adjust a quarter of adjustScale gives depth 25,
        // inset 25 and innerHeight 50.
        float inset = height / 2f - depth;
        float innerHeight = height - 2f * inset;
        // Keeps the inner ellipse at the outer ellipse's aspect ratio.
        float innerWidth = innerHeight * width / height;

        float centerX = left + width / 2f;
        float centerY = top + height / 2f;

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int arm = 0; arm < 4; arm++)
        {
            double startAngle = AngleConverter.DegreesToRadians(arm * 90);
            double midAngle = AngleConverter.DegreesToRadians(45 + arm * 90);
            double endAngle = AngleConverter.DegreesToRadians((arm + 1) * 90);

            // Y subtracts the sine because screen y grows downward, so angles run counterclockwise
            // on screen. Each arm's end at (arm+1)·90° equals the next arm's start, and AddLine
            // joins consecutive segments, so the eight lines form one outline ending where it
            // began.
            points[0] = new PointF((float)(centerX + Math.Cos(startAngle) * width / 2d), (float)(centerY - Math.Sin(startAngle) * height / 2d));
            points[1] = new PointF((float)(centerX + Math.Cos(midAngle) * innerWidth / 2d), (float)(centerY - Math.Sin(midAngle) * innerHeight / 2d));
            points[2] = new PointF((float)(centerX + Math.Cos(endAngle) * width / 2d), (float)(centerY - Math.Sin(endAngle) * height / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
