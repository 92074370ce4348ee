/*
 * Builds the outline of a sixteen-point star that fills a rectangle, as a GraphicsPath for the
 * ShapePainter2 base to draw. CreatePath takes the depth of the points from the first adjustment
 * value, or from a default when there is none. It then walks sixteen outer points on the
 * rectangle's ellipse at 22.5 degree steps, placing an inner point halfway between each pair on a
 * smaller ellipse, and joins them with line segments.
 */
#pragma warning disable
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
#pragma warning restore
namespace MellaRio.Core.Spreadsheet.Collections
{
    using MellaRio.Core.Spreadsheet.Escher;
	using MellaRio.Core.Spreadsheet.Shape;
    /// <summary>
    /// Sixteen-point star.
    /// </summary>
    internal class RayShape : ShapePainter2
    {
        internal RayShape(RenderContext2 context, float width, float height, ShapeStyle5 style)
            : base(context, width, height, style)
        {
        }

        internal override GraphicsPath CreatePath(RectangleF bounds)
        {
            float left = bounds.X;
            float top = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;

            // Both branches give height: when width > height the minimum is height, and otherwise
            // the maximum is height.
            float size = width > height ? System.Math.Min(width, height) : System.Math.Max(width, height);
            float inset;
            if (ShapeData.Adjustments != null && ShapeData.Adjustments.Values.Count > 0)
            {
                // The adjustment is a fraction of size in hundred-thousandths. For example, size
                // 100 and value 38542 give an inset of 38.542.
                inset = size * System.Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f;
            }
            else
            {
                inset = size * 38542f / 100000f;
            }

            // innerHeight works out to 2 * inset. With height 100 and the default, the margin is
            // 11.458 and innerHeight is 77.084. innerWidth scales by width/height so the inner
            // ellipse keeps the shape's aspect, which needs a nonzero height.
            float margin = bounds.Height / 2f - inset;
            float innerHeight = height - 2f * margin;
            float innerWidth = innerHeight * width / height;
            GraphicsPath path = new GraphicsPath();
            PointF[] points = new PointF[3];

            // Angles are negated in y so they run counterclockwise on screen, and every coordinate
            // is truncated to whole pixels. Each pass adds two segments, 32 in all, and the last
            // outer point at 360 degrees lands on the first at 0 degrees.
            for (int index = 0; index < 16; index++)
            {
                points[0] = new PointF(
                    (int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(index * 22.5)) * width / 2d),
                    (int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(index * 22.5)) * height / 2d));
                points[2] = new PointF(
                    (int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians((index + 1) * 22.5)) * width / 2d),
                    (int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians((index + 1) * 22.5)) * height / 2d));
                points[1] = new PointF(
                    (int)(left + width / 2f + System.Math.Cos(AngleConversion.DegreesToRadians(11.25 + index * 22.5)) * innerWidth / 2d),
                    (int)(top + height / 2f + -System.Math.Sin(AngleConversion.DegreesToRadians(11.25 + index * 22.5)) * innerHeight / 2d));
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
            }

            return path;
        }
    }
}
