/*
 * Builds a 32-point star outline inside the given bounds. The inner size is the first value in
 * DrawingState.aqep.mdr, or a fixed 38542 when aqep is null or the list is empty, in 100000ths of
 * the bounds height. Outer vertices lie on the ellipse that fills the bounds, and inner vertices
 * lie on a smaller ellipse with the same aspect ratio.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Star32Shape : ShapeBase
{
    internal Star32Shape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
    {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
    {
        float innerHeight = default;
        float innerWidth = default;
        System.Drawing.Drawing2D.GraphicsPath path = default;
        System.Drawing.PointF[] points = default;
        int index = default;
        float left, top, width, height, adjust;
        float shortSide, longSide;
        float defaultShortSide, defaultLongSide, plainShortSide;
        float plainLongSide, innerGap;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        adjust = 0;
        // Both width branches resolve to the height, so 100×100 bounds with no adjustment value
        // give an adjust of 38.542.
        if (DrawingState.aqep != null)
        {
            if (DrawingState.aqep.mdr.Count > 0)
            {
                if (width > height)
                {
                    shortSide = System.Math.Min(width, height);
                    adjust = shortSide * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                }
                else
                {
                    longSide = System.Math.Max(width, height);
                    adjust = longSide * Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000;
                }
            }
            else
            {
                if (width > height)
                {
                    defaultShortSide = System.Math.Min(width, height);
                    adjust = defaultShortSide * 38542 / 100000;
                }
                else
                {
                    defaultLongSide = System.Math.Max(width, height);
                    adjust = defaultLongSide * 38542 / 100000;
                }
            }
        }
        else
        {
            if (width > height)
            {
                plainShortSide = System.Math.Min(width, height);
                adjust = plainShortSide * 38542 / 100000;
            }
            else
            {
                plainLongSide = System.Math.Max(width, height);
                adjust = plainLongSide * 38542 / 100000;
            }
        }
        // innerHeight reduces to 2 × adjust, and innerWidth keeps the width/height ratio. For
        // 100×100 bounds at the default, both are 77.084, which puts the inner points 38.542 from
        // the centre against an outer 50.
        innerGap = bounds.Height / 2f - adjust;
        innerHeight = height - 2 * innerGap;
        innerWidth = innerHeight * width / height;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        points = new PointF[3];
        // 32 spokes of 11.25 each cover 360. Every pass draws an outer vertex, an inner vertex
        // 5.625 further on, and then the next outer vertex, with coordinates truncated by the int
        // casts.
        for (index = 0; index < 32; index++)
        {
            points[0] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(index * 11.25))*width/2),(int)(top + height /2f + -Math.Sin(AngleConverter3.afrj(index * 11.25))*height/2));
            points[2] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(((index + 1)) * 11.25))*width/2), (int)(top + height /2f + -Math.Sin(AngleConverter3.afrj(((index + 1)) * 11.25))*height/2));
            points[1] = new System.Drawing.PointF((int)(left + width / 2f + Math.Cos(AngleConverter3.afrj(5.625 + index * 11.25)) * innerWidth / 2), (int)(top + height / 2f + -Math.Sin(AngleConverter3.afrj(5.625 + index * 11.25)) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
