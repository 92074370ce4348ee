/*
 * Builds the outline of a block arrow with a notched tail as one eight-point polygon inside the
 * given bounds. The first value in Layout2.Segments.Values2 sets the shaft thickness and the
 * second sets the head length, both as parts of 100000; with no values each defaults to half. A
 * Layout2.CornerRadius of 1 or 2 points the head right, and 3 or 4 points it left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowGeometry : ShapeBase
{
    internal ArrowGeometry(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftThickness;
        float headLength;
        float size = Math.Min(width, height);

        // Both branches give a thickness of height times the value over 100000. When height
        // exceeds width, size is the width, so size times height over width is the height.
        // Example: 100 by 200 with 50000 gives 100 * 50000 / 50000 = 100, half the height.
        if (Layout2.Segments == null || Layout2.Segments.Values2.Count <= 0)
        {
            shaftThickness = height > width
                ? size * (50000f / (100000f * width / height))
                : size * 0.5f;
            headLength = size * 0.5f;
        }
        else
        {
            shaftThickness = height > width
                ? size * (Convert.ToSingle(Layout2.Segments.Values2[0]) / (100000f * width / height))
                : size * (Convert.ToSingle(Layout2.Segments.Values2[0]) / 100000f);
            headLength = Layout2.Segments.Values2.Count > 1 ? size * Convert.ToSingle(Layout2.Segments.Values2[1]) / 100000f : size * 0.5f;
        }

        GraphicsPath path = new GraphicsPath();
        float shaftOffset = (height - shaftThickness) / 2f;
        // shaftOffset plus half the thickness equals half the height, so the notch depth is
        // headLength times thickness over height. For height 100, thickness 50 and headLength 50,
        // the notch is 25 deep.
        float notchDepth = shaftThickness / 2f / (shaftOffset + shaftThickness / 2f) * headLength;
        PointF[] points = new PointF[8];

        switch (Layout2.CornerRadius)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top + shaftOffset);
                points[1] = new PointF(left + width - headLength, top + shaftOffset);
                points[2] = new PointF(left + width - headLength, top);
                points[3] = new PointF(left + width, top + height / 2f);
                points[4] = new PointF(left + width - headLength, top + height);
                points[5] = new PointF(left + width - headLength, top + height - shaftOffset);
                points[6] = new PointF(left, top + height - shaftOffset);
                // Point 7 sits on the vertical centre line, pulled in from the tail edge, which
                // cuts the V-shaped notch between points 6 and 0.
                points[7] = new PointF(left + notchDepth, top + shaftOffset + shaftThickness / 2f);
                break;
            case 3:
            case 4:
                points[0] = new PointF(left + width, top + shaftOffset);
                points[1] = new PointF(left + headLength, top + shaftOffset);
                points[2] = new PointF(left + headLength, top);
                points[3] = new PointF(left, top + height / 2f);
                points[4] = new PointF(left + headLength, top + height);
                points[5] = new PointF(left + headLength, top + height - shaftOffset);
                points[6] = new PointF(left + width, top + height - shaftOffset);
                points[7] = new PointF(left + width - notchDepth, top + shaftOffset + shaftThickness / 2f);
                break;
        }

        path.AddPolygon(points);
        return path;
    }
}
