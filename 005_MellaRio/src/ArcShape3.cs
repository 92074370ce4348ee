/*
 * Builds an eight-pointed star outline for the given bounds. The tips lie on the ellipse that
 * fills the bounds, and the notches lie on a smaller concentric ellipse sized from the first
 * hex.armr.mmn value, or from a default when there is none. Each loop pass adds two joined
 * segments, tip to notch to next tip, into one figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape3 : ShapePainter2
{
    internal ArcShape3(RenderContext2 autoShape, float x, float y, ShapeStyle5 template)
        : base(autoShape, x, y, template)
    {

    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];

        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        // Both branches reduce to height times the value over 1E5, because Min picks the height
        // when the shape is wider and Max picks it otherwise; with height 100 and the default,
        // adjust is 38.542, the notch ellipse's vertical radius.
        float adjust = 0;
        if (hex.armr != null && hex.armr.mmn.Count > 0)
        {
            if (width > height)
                adjust = System.Math.Min(width, height) * Convert.ToSingle(hex.armr.mmn[0]) / 1E5f;
            else
                adjust = System.Math.Max(width, height) * Convert.ToSingle(hex.armr.mmn[0]) / 1E5f;
        }
        else if (width > height)
        {
            adjust = System.Math.Min(width, height) * 38542f / 1E5f;
        }
        else
        {
            adjust = System.Math.Max(width, height) * 38542f / 1E5f;
        }

        float inset = (bounds.Height / 2.0f - adjust);
        float innerHeight = (float)(height - 2.0f * inset);
        // innerHeight reduces to twice adjust, and innerWidth keeps the bounds' aspect ratio, so a
        // 200 by 100 box gives 154.168 by 77.084.
        float innerWidth = (float)((innerHeight) * width / height);

        int index = 0;
        while (index < 8)
        {
            // Subtracting the sine turns the angles counterclockwise on screen, because y grows
            // downward; the int cast truncates each coordinate.
            points[0] = new PointF((float)(int)(left + width / 2 + Math.Cos(AngleConversion.DegreesToRadians(index * 45)) * width / 2),
                (float)(int)(top + height / 2 - Math.Sin(AngleConversion.DegreesToRadians(index * 45)) * height / 2));
            points[2] = new PointF((float)(int)(left + width / 2 + Math.Cos(AngleConversion.DegreesToRadians((index + 1) * 45)) * width / 2),
                (float)(int)(top + height / 2 - Math.Sin(AngleConversion.DegreesToRadians((index + 1) * 45)) * height / 2));
            points[1] = new PointF((float)(int)(left + width / 2 + Math.Cos(AngleConversion.DegreesToRadians(22.5 + index * 45)) * innerWidth / 2),
                (float)(int)(top + height / 2 - Math.Sin(AngleConversion.DegreesToRadians(22.5 + index * 45)) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            index++;
        }
        return path;
    }
}
