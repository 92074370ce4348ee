/*
 * Builds the outline of a five-pointed star fitted to a rectangle. The star points up for variants
 * 1 and 4 and down for variants 2 and 3. It stretches the bounds so the outer points of a regular
 * star span the original box, then derives a smaller inner ring for the notches. Outer, inner and
 * outer vertices are then traced in five passes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
///星形
/// </summary>
internal class StarShape : ShapeRenderer6
{
    internal StarShape(RenderContext2 context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        // 计算因子
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float inner = 0f;
        // The inner ring starts from 20% of the original height: with height 100, inner is 20 and
        // offset is 50 - 20 + 6 = 36.
        inner = height / 2f * 0.4f;
        // A regular star of radius R spans R(1 + sin 54°) vertically, so with R = height/2 this
        // stretch makes the upright star span the original height: 100 becomes about 110.6.
        height = (float)((double)(2f * height) / (1.0 + Math.Sin(AngleMath2.ToRadians(54.0))));
        // The outer points span 2R·cos 18° horizontally, so width is divided by cos 18°, and left
        // moves back by half the added width to keep the star centered.
        width = (float)((double)width / Math.Cos(AngleMath2.ToRadians(18.0)));
        float offset = bounds.Height / 2f - inner + 6f;
        float innerHeight = height - 2f * offset;
        // The inner ring keeps the stretched aspect ratio: height 110.6 and offset 36 give
        // innerHeight 38.6.
        float innerWidth = innerHeight * width / height;
        left = (float)(left - (double)width * (1.0 - Math.Cos(AngleMath2.ToRadians(18.0))) / 2.0);
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        switch (Shape.Variant)
        {
            case 2:
            case 3:
                // Outer points lie at 18° + 72°·i and the notches between them at 54° + 72°·i; the
                // last pass ends at 378°, back on the first point. Coordinates are truncated to
                // whole pixels. Here y grows with the sine, so the 90° point lands at the bottom.
                for (int i = 0; i < 5; i++)
                {
                    points[0] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians(18 + i * 72)) * (double)width / 2.0)), (float)((int)(top + height - (height / 2f + -Math.Sin(AngleMath2.ToRadians(18 + i * 72)) * (double)height / 2.0))));
                    points[1] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians(54 + i * 72)) * (double)innerWidth / 2.0)), (float)((int)(top + height - (height / 2f + -Math.Sin(AngleMath2.ToRadians(54 + i * 72)) * (double)innerHeight / 2.0))));
                    points[2] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians((i + 1) * 72 + 18)) * (double)width / 2.0)), (float)((int)(top + height - (height / 2f + -Math.Sin(AngleMath2.ToRadians((i + 1) * 72 + 18)) * (double)height / 2.0))));
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                }
                break;
            case 1:
            case 4:
                // Here y shrinks as the sine grows, so the 90° point is at the top; any variant
                // not listed returns an empty path.
                for (int j = 0; j < 5; j++)
                {
                    points[0] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians(18 + j * 72)) * (double)width / 2.0)), (float)((int)(top + height / 2f + -Math.Sin(AngleMath2.ToRadians(18 + j * 72)) * (double)height / 2.0)));
                    points[1] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians(54 + j * 72)) * (double)innerWidth / 2.0)), (float)((int)(top + height / 2f + -Math.Sin(AngleMath2.ToRadians(54 + j * 72)) * (double)innerHeight / 2.0)));
                    points[2] = new PointF((float)((int)(left + width / 2f + Math.Cos(AngleMath2.ToRadians((j + 1) * 72 + 18)) * (double)width / 2.0)), (float)((int)(top + height / 2f + -Math.Sin(AngleMath2.ToRadians((j + 1) * 72 + 18)) * (double)height / 2.0)));
                    graphicsPath.AddLine(points[0], points[1]);
                    graphicsPath.AddLine(points[1], points[2]);
                }
                break;
        }
        return graphicsPath;
    }
}
