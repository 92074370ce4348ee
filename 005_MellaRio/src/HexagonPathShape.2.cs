/*
 * Builds a six-pointed outline inside a bounding box. Six outer vertices on an ellipse are joined
 * through six inner points on a smaller ellipse, and the first adjust value of AppState.Geometry
 * sets how deep the inner points sit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonPathShape : ShapeBase
{
    internal HexagonPathShape(RenderContext3 context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float adjust = 0f;
        // Both branches use the height: when width exceeds height the minimum is the height, and
        // otherwise the maximum is. The default 28868 places the inner points at 0.577 (2 ×
        // 0.28868) of the outer half-height.
        if (AppState.Geometry == null || AppState.Geometry.AdjustValues.Count <= 0)
        {
            if (width > height)
            {
                adjust = Math.Min(width, height) * 28868f / 100000f;
            }
            else
            {
                adjust = Math.Max(width, height) * 28868f / 100000f;
            }
        }
        else
        {
            if (width > height)
            {
                adjust = Math.Min(width, height) * Convert.ToSingle(AppState.Geometry.AdjustValues[0]) / 100000f;
            }
            else
            {
                adjust = Math.Max(width, height) * Convert.ToSingle(AppState.Geometry.AdjustValues[0]) / 100000f;
            }
        }

        // Widening by 1/cos 30° (about 1.155) and shifting left by half the increase keeps the box
        // centered. This places the four side vertices exactly on the original left and right
        // edges.
        width = (float)(width / Math.Cos(AngleConverter2.ToRadians(30.0)));
        // These two lines reduce to innerHeight = 2 × adjust; innerWidth keeps the widened box's
        // aspect ratio.
        float inset = height / 2f - adjust;
        float innerHeight = height - 2f * inset;
        float innerWidth = innerHeight * width / height;
        left = (float)(left - width * (1.0 - Math.Cos(AngleConverter2.ToRadians(30.0))) / 2.0);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each pass adds an outer vertex, the inner point at the angle halfway between, and the
        // next outer vertex; the sixth pass ends at the vertex where the first began. Coordinates
        // are truncated toward zero to whole units.
        for (int index = 0; index < 6; index++)
        {
            points[0] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleConverter2.ToRadians(-30 + index * 60)) * width / 2.0),
                (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.ToRadians(-30 + index * 60)) * height / 2.0));
            points[2] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleConverter2.ToRadians(-30 + (index + 1) * 60)) * width / 2.0),
                (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.ToRadians(-30 + (index + 1) * 60)) * height / 2.0));
            points[1] = new PointF(
                (float)(int)(left + width / 2f + Math.Cos(AngleConverter2.ToRadians(index * 60)) * innerWidth / 2.0),
                (float)(int)(top + height / 2f + -Math.Sin(AngleConverter2.ToRadians(index * 60)) * innerHeight / 2.0));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }
        return path;
    }
}
