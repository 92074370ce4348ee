/*
 * Builds a six-pointed star outline sized to the bounds. CreatePath derives an inset from the
 * first adjustment (or a default ratio), widens the figure by 1/cos 30° while keeping it centred,
 * and walks six steps. Each step joins an outer tip to an inner point and on to the next tip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SixPointShape : ShapePainter2
{
    internal SixPointShape(RenderContext2 context, float originX, float originY, ShapeStyle5 style)
        : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float inset = 0f;
        // Each branch ends up using the height, since it is the minimum when width exceeds height
        // and the maximum otherwise. The default ratio is 28868/100000, so height 100 gives an
        // inset of 28.868.
        if (ShapeData.Adjustments == null)
        {
            if (width > height)
                inset = Math.Min(width, height) * 28868f / 100000f;
            else
                inset = Math.Max(width, height) * 28868f / 100000f;
        }
        else if (ShapeData.Adjustments.Values.Count <= 0)
        {
            if (width > height)
                inset = Math.Min(width, height) * 28868f / 100000f;
            else
                inset = Math.Max(width, height) * 28868f / 100000f;
        }
        else
        {
            if (width > height)
                inset = Math.Min(width, height) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
            else
                inset = Math.Max(width, height) * Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
        }

        // Only the width is enlarged: width 100 becomes about 115.47, and x moves left by
        // 115.47*(1-0.866)/2, about 7.74, which is half the added width, so the figure stays
        // centred.
        width = (float)(width / Math.Cos(AngleConversion.DegreesToRadians(30d)));
        float halfGap = height / 2f - inset;
        // innerHeight simplifies to twice the inset, so height 100 gives 57.736 and innerWidth
        // 57.736*115.47/100, about 66.67.
        float innerHeight = height - 2f * halfGap;
        float innerWidth = innerHeight * width / height;
        x = (float)(x - width * (1d - Math.Cos(AngleConversion.DegreesToRadians(30d))) / 2d);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Outer tips sit at -30 + 60i degrees and inner points at 60i, halfway between them; the
        // last step ends at 330, the same direction as -30. Casting to int drops fractional
        // pixels, and y subtracts the sine because screen y grows downward.
        for (int i = 0; i < 6; i++)
        {
            points[0] = new PointF((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians(-30 + i * 60)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConversion.DegreesToRadians(-30 + i * 60)) * height / 2d));
            points[2] = new PointF((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians(-30 + (i + 1) * 60)) * width / 2d), (int)(y + height / 2f - Math.Sin(AngleConversion.DegreesToRadians(-30 + (i + 1) * 60)) * height / 2d));
            points[1] = new PointF((int)(x + width / 2f + Math.Cos(AngleConversion.DegreesToRadians(i * 60)) * innerWidth / 2d), (int)(y + height / 2f - Math.Sin(AngleConversion.DegreesToRadians(i * 60)) * innerHeight / 2d));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
