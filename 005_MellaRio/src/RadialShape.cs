/*
 * Builds a 32-point star outline. Its outer tips lie on the ellipse filling the bounds, and each
 * valley lies halfway between two tips on a smaller ellipse of the same aspect ratio. The first
 * adjustment sets the size of that smaller ellipse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class RadialShape : ShapeRenderer3
{
    internal RadialShape(RenderContext2 context, float originX, float originY, ShapeStyle style) : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float innerHalfHeight = 0f;
        if (Shape.ausx.agtn.Count > 0)
        {
            // Value v shrinks the inner ellipse linearly: 0 keeps it full size and 10800 collapses
            // it to the centre; height 200 with v 2700 gives 75.
            innerHalfHeight = height / 2f * (1f - Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) / 10800f);
        }
        else
        {
            innerHalfHeight = bounds.Height / 2f * 0.7708333f;
        }
        float ringDepth = bounds.Height / 2f - innerHalfHeight;
        float innerHeight = height - 2f * ringDepth;
        // innerHeight equals twice innerHalfHeight; scaling by width/height keeps both ellipses in
        // one aspect ratio.
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each of the 32 steps spans 11.25 degrees, and y uses minus sine, so angles run
        // counterclockwise on screen. Coordinates are truncated to whole numbers. Step 31 ends at
        // 360 degrees, back on step 0's start point.
        for (int i = 0; i < 32; i++)
        {
            points[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians(i * 11.25)) * width / 2), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians(i * 11.25)) * height / 2));
            points[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians((i + 1) * 11.25)) * width / 2), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians((i + 1) * 11.25)) * height / 2));
            points[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(AngleConverter.ToRadians(5.625 + i * 11.25)) * innerWidth / 2), (float)(int)(top + height / 2f + -Math.Sin(AngleConverter.ToRadians(5.625 + i * 11.25)) * innerHeight / 2));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
