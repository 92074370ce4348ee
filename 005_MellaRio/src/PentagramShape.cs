/*
 * Draws a star with its outer points on an ellipse that is widened sideways and kept centred on
 * the bounds, and its inner points on a smaller ellipse. The first adjust value, or a default,
 * sets the notch depth. CreatePath builds the result as one connected figure of ten
 * outer–inner–outer steps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagramShape : ShapeBase
{
    internal PentagramShape(IGraphicsCanvas graphicsCanvas, float originX, float originY, DrawingShape drawingShape) : base(graphicsCanvas, originX, originY, drawingShape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float innerOffset = 0f;
        // When there is no hyperlink or the adjust list is empty, the default 42533 is used. In
        // both size branches the factor is the height.
        if (shape.hyperlink != null)
        {
            if (shape.hyperlink.adjustValues.Count > 0)
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * Convert.ToSingle(shape.hyperlink.adjustValues[0]) / adjustDivisor;
            }
            else
            {
                if (width > height)
                    innerOffset = Math.Min(width, height) * 42533f / adjustDivisor;
                else
                    innerOffset = Math.Max(width, height) * 42533f / adjustDivisor;
            }
        }
        else
        {
            if (width > height)
                innerOffset = Math.Min(width, height) * 42533f / adjustDivisor;
            else
                innerOffset = Math.Max(width, height) * 42533f / adjustDivisor;
        }

        // Dividing by cos 18° widens the ellipse, so the points at 18° and 162° fall exactly on
        // the original right and left edges. With width 100, the new width is about 105.15, and
        // cos 18° × 105.15 / 2 = 50.
        width = (float)(width / Math.Cos(AngleConverter.DegreesToRadians(18.0)));
        // innerMargin still uses the original height, but innerWidth is derived from the widened
        // width, so the inner ellipse follows the new aspect ratio.
        float innerMargin = bounds.Height / 2f - innerOffset;
        float innerHeight = height - 2f * innerMargin;
        float innerWidth = (innerHeight * width / height);
        // Moving X left by half the added width keeps the centre where it was. For x 0 and width
        // 100, X becomes about −2.57, and the centre stays at 50.
        x = (float)(x - width * (1 - Math.Cos(AngleConverter.DegreesToRadians(18.0))) / 2);

        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[3];
        // Each of the ten passes adds outer points 36° apart, starting at 18°, with an inner point
        // at 36 + i × 36°, halfway between them. The negated sine and the int truncation work as
        // in the other star shapes.
        for (int i = 0; i < 10; i++)
        {
            points[0] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(18 + i * 36))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(18 + i * 36))) * height / 2));
            points[2] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(18 + (i + 1) * 36))) * width / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(18 + (i + 1) * 36))) * height / 2));
            points[1] = new PointF((float)(int)(x + width / 2 + Math.Cos(AngleConverter.DegreesToRadians((float)(36 + i * 36))) * innerWidth / 2), (float)(int)(y + height / 2 + -Math.Sin(AngleConverter.DegreesToRadians((float)(36 + i * 36))) * innerHeight / 2));
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
        }

        return path;
    }
}
