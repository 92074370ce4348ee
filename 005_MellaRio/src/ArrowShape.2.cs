/*
 * Builds a block arrow as an eight-point polygon inside the given bounds, with the head on the
 * right for variants 1 and 2 and on the left for variants 3 and 4. Head length and shaft thickness
 * come from the shape's adjustment values, scaled against 21600 and 10800, or from fixed fractions
 * of the bounds when none are given.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeRenderer3
{
    internal ArrowShape(RenderContext2 context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;

        float num = 0f;
        float num2 = 0f;
        // With two adjustments, the first sets the head length and the second the shaft thickness.
        // Example: width 100 and value 16200 give num = 100 × 5400 / 21600 = 25; height 60 and
        // value 5400 give num2 = 60 × 5400 / 10800 = 30.
        if (Shape.Geometry.Adjustments.Count == 2)
        {
            num = width * (Convert.ToSingle(21600 - ((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f);
            num2 = height * Convert.ToSingle(10800 - ((ShapeAdjustment)Shape.Geometry.Adjustments[1]).GetValue()) / 10800f;
        }
        else if (Shape.Geometry.Adjustments.Count == 1)
        {
            // A lone adjustment with id 327 sets the head length; any other id sets the shaft
            // thickness, and the other dimension keeps its default fraction.
            if (((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetId() == 327)
            {
                num = width * (Convert.ToSingle(21600 - ((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetValue()) / 21600f);
                num2 = height * 0.46666667f;
            }
            else
            {
                num = width * 0.23333333f;
                num2 = height * Convert.ToSingle(10800 - ((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetValue()) / 10800f;
            }
        }
        else
        {
            num = width * 0.23333333f;
            num2 = height * 0.46666667f;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        // num3 is the margin above and below the shaft; with the numbers above, (60 − 30) / 2 =
        // 15.
        float num3 = (height - num2) / 2f;
        // num4 is how deep the tail notch cuts in, on the same slope as the head: 15 / (15 + 15) ×
        // 25 = 12.5.
        float num4 = num2 / 2f / (num3 + num2 / 2f) * num;
        PointF[] array = new PointF[8];
        // Any other variant leaves all eight points at the origin.
        switch (Shape.Variant)
        {
            case 3:
            case 4:
                array[0] = new PointF(x + width, y + num3);
                array[1] = new PointF(x + num, y + num3);
                array[2] = new PointF(x + num, y);
                array[3] = new PointF(x, y + height / 2f);
                array[4] = new PointF(x + num, y + height);
                array[5] = new PointF(x + num, y + height - num3);
                array[6] = new PointF(x + width, y + height - num3);
                array[7] = new PointF(x + width - num4, y + num3 + num2 / 2f);
                break;
            case 1:
            case 2:
                array[0] = new PointF(x, y + num3);
                array[1] = new PointF(x + width - num, y + num3);
                array[2] = new PointF(x + width - num, y);
                array[3] = new PointF(x + width, y + height / 2f);
                array[4] = new PointF(x + width - num, y + height);
                array[5] = new PointF(x + width - num, y + height - num3);
                array[6] = new PointF(x, y + height - num3);
                array[7] = new PointF(x + num4, y + num3 + num2 / 2f);
                break;
        }

        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
