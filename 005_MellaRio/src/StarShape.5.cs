/*
 * Builds a ten-pointed star outline from twenty straight segments that alternate between points on
 * an outer ellipse and points on a smaller inner ellipse. The inner size comes from the first
 * ShapeModel.arlg.mld value scaled by 100000, or from a fixed default. The outer ellipse is
 * widened and shifted so that its side tips land on the box edges.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Ten-pointed star shape.
/// </summary>
internal class StarShape : ShapeBase
{
    /// <summary>
    /// Initializes a new instance of the StarShape class.
    /// </summary>
    internal StarShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style) : base(context, offsetX, offsetY, style)
    {
    }

    /// <summary>
    /// Covert bounds to GraphicsPath .
    /// </summary>
    /// <param name="bounds">The bounds of the shape.</param>
    /// <returns>GraphicsPath</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        GraphicsPath path;
        PointF[] points;
        int i;
        float side;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float innerOffset = 0f;
        if (ShapeModel.arlg == null || ShapeModel.arlg.mld.Count <= 0)
        {
            // Both branches take the height as side: when the width exceeds the height the minimum
            // is the height, and otherwise the maximum is. innerOffset ends up as the inner radius
            // in the vertical direction.
            if (width > height)
            {
                side = System.Math.Min(width, height);
                innerOffset = (side * 42533f) / 100000f;
            }
            else
            {
                side = System.Math.Max(width, height);
                innerOffset = (side * 42533f) / 100000f;
            }
        }
        else if (width > height)
        {
            side = System.Math.Min(width, height);
            innerOffset = (side * Convert.ToSingle(ShapeModel.arlg.mld[0])) / 100000f;
        }
        else
        {
            side = System.Math.Max(width, height);
            innerOffset = (side * Convert.ToSingle(ShapeModel.arlg.mld[0])) / 100000f;
        }
        // The outer tips at 18, 162, 198 and 342 have a cosine of plus or minus cos 18. Widening
        // by 1/cos 18 (about 1.0515) and moving x left by half the growth therefore puts those
        // tips on the original left and right edges. Example, width 100: the widened width is
        // about 105.15 and x moves left by about 2.57.
        width = (float)(width / System.Math.Cos(AngleHelper.agru(18d)));
        float gap = bounds.Height / 2f - innerOffset;
        // innerHeight reduces to twice innerOffset, and innerWidth keeps the outer ellipse's ratio
        // of width to height.
        float innerHeight = height - (2f * gap);
        float innerWidth = (innerHeight * width) / height;
        x = (float)(x - (width * (1.0 - System.Math.Cos(AngleHelper.agru(18d)))) / 2.0);
        path = new GraphicsPath();
        points = new PointF[3];
        // Outer points sit at 18 + 36·i, and inner points lie halfway between at 36 + 36·i. The
        // sine is negated because y grows downward, and every coordinate is truncated to a whole
        // number. The last outer point, at 378, repeats the first, so the outline ends where it
        // started.
        for (i = 0; i < 10; i++)
        {
            points[0] = new PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleHelper.agru(18 + i * 36)) * width / 2.0), (float)(int)(y + height / 2f + -System.Math.Sin(AngleHelper.agru(18 + i * 36)) * height / 2.0));
            points[2] = new PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleHelper.agru(18 + (i + 1) * 36)) * width / 2.0), (float)(int)(y + height / 2f + -System.Math.Sin(AngleHelper.agru(18 + (i + 1) * 36)) * height / 2.0));
            points[1] = new PointF((float)(int)(x + width / 2f + System.Math.Cos(AngleHelper.agru(36 + i * 36)) * innerWidth / 2.0), (float)(int)(y + height / 2f + -System.Math.Sin(AngleHelper.agru(36 + i * 36)) * innerHeight / 2.0));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
