/*
 * Builds a four-pointed star as one path of eight lines. The tips lie on the ellipse that fills
 * the bounds, and the inner notches lie on a smaller ellipse scaled by an adjust value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star4Shape : ShapeBase
{
    internal Star4Shape(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float adjust = 0;
        // Both branches give the height: if the width is larger, the minimum is the height;
        // otherwise the maximum is.
        float side = width > height ? Math.Min(width, height) : Math.Max(width, height);

        if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 0)
        {
            // The first adjust value is a fraction of the height in hundred-thousandths.
            adjust = side * Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f;
        }
        else
        {
            adjust = side * 13542f / 100000f;
        }
        float offset = height / 2 - adjust;
        // This works out to 2 × adjust. Example: height 100 with the default 13542 gives adjust
        // 13.542 and innerHeight 27.084; width 200 then gives innerWidth 54.168.
        float innerHeight = height - 2 * offset;
        float innerWidth = innerHeight * width / height;
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        for (int i = 0; i < 4; i++)
        {
            // Sine is negated because screen y grows downward, so angle 0 is the right tip and 90
            // is the top tip. Each pass joins one tip through the 45° notch to the next tip.
            points[0] = new PointF((float)(left + width / 2 + Math.Cos(AngleConverter.ToRadians(i * 90)) * width / 2d), (float)(top + height / 2 + -Math.Sin(AngleConverter.ToRadians(i * 90)) * height / 2d));
            points[1] = new PointF((float)(left + width / 2 + Math.Cos(AngleConverter.ToRadians(45 + i * 90)) * innerWidth / 2d), (float)(top + height / 2 + -Math.Sin(AngleConverter.ToRadians(45 + i * 90)) * innerHeight / 2d));
            points[2] = new PointF((float)(left + width / 2 + Math.Cos(AngleConverter.ToRadians((i + 1) * 90)) * width / 2d), (float)(top + height / 2 + -Math.Sin(AngleConverter.ToRadians((i + 1) * 90)) * height / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
