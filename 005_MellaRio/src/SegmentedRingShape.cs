/*
 * Builds a closed zigzag of 24 teeth around an ellipse that fills the bounds. A ratio out of
 * 100000 sets the inner radius. It is taken from Adjustments[0] of the shared
 * GuideStateCodes.Active state when that state exists and has adjustments, otherwise from a fixed
 * default. Each tooth runs from the outer ellipse, in to a smaller ellipse with the same aspect
 * ratio, and back out.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentedRingShape : ShapeBase2
{
    internal SegmentedRingShape(ShapeContext context, float width, float height, ShapeOptions options)
        : base(context, width, height, options)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float radius = 0f;
        // With no active guide state, or an empty adjustment list, the value 38542 is used in
        // place of Adjustments[0].
        if (GuideStateCodes.Active == null || GuideStateCodes.Active.Adjustments.Count <= 0)
        {
            // Both branches pick the height: if width > height, Min is the height, otherwise (ties
            // included) Max is the height. So radius is always height * value / 100000.
            if (!(width > height))
            {
                radius = Math.Max(width, height) * 38542f / 100000f;
            }
            else
            {
                radius = Math.Min(width, height) * 38542f / 100000f;
            }
        }
        else
        {
            if (!(width > height))
            {
                radius = Math.Max(width, height) * Convert.ToSingle(GuideStateCodes.Active.Adjustments[0]) / 100000f;
            }
            else
            {
                radius = Math.Min(width, height) * Convert.ToSingle(GuideStateCodes.Active.Adjustments[0]) / 100000f;
            }
        }
        float margin = bounds.Height / 2f - radius;
        // margin cancels out, so innerHeight equals 2 * radius. For example, height 200 and value
        // 38542 give radius 77.084 and innerHeight 154.168, and innerWidth scales that by width /
        // height.
        float innerHeight = height - 2f * margin;
        float innerWidth = innerHeight * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each segment spans 15 degrees. Its outer ellipse points at the start and end angles are
        // joined through an inner ellipse point at the 7.5-degree midpoint. Sines are negated
        // because screen y grows downward, and every coordinate is truncated to a whole number.
        for (int segment = 0; segment < 24; segment++)
        {
            points[0] = new PointF((float)(int)(left + width / 2f + Math.Cos(MathUtil.ToRadians(segment * 15)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(MathUtil.ToRadians(segment * 15)) * height / 2.0));
            points[2] = new PointF((float)(int)(left + width / 2f + Math.Cos(MathUtil.ToRadians((segment + 1) * 15)) * width / 2.0), (float)(int)(top + height / 2f + -Math.Sin(MathUtil.ToRadians((segment + 1) * 15)) * height / 2.0));
            points[1] = new PointF((float)(int)(left + width / 2f + Math.Cos(MathUtil.ToRadians(7.5 + segment * 15)) * innerWidth / 2.0), (float)(int)(top + height / 2f + -Math.Sin(MathUtil.ToRadians(7.5 + segment * 15)) * innerHeight / 2.0));
            graphicsPath.AddLine(points[0], points[1]);
            graphicsPath.AddLine(points[1], points[2]);
        }
        return graphicsPath;
    }
}
