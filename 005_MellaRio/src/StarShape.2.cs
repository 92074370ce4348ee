/*
 * Builds the outline of a star with ten tips at 36-degree steps and inner vertices between them,
 * fitted to a bounding rectangle and sized by the shape's first adjust value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StarShape : ShapePainter2
{
    internal StarShape(RenderContext2 context, float _width, float _height, ShapeStyle5 _fromCell)
        : base(context, _width, _height, _fromCell)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float num = bounds.X;
        float num2 = bounds.Y;
        float val = bounds.Width;
        float val2 = bounds.Height;
        float num3 = 0f;
        // Either branch of each width/height test picks the height, so the inner depth is height
        // times the adjust value, or 42533 when none is given, over 100000; a 100-high box with no
        // adjust values gives 42.533.
        if (ShapeData.AdjustValues != null)
        {
            if (ShapeData.AdjustValues.Items.Count > 0)
            {
                if (val > val2)
                {
                    num3 = Math.Min(val, val2) * Convert.ToSingle(ShapeData.AdjustValues.Items[0]) / 100000f;
                }
                else
                {
                    num3 = Math.Max(val, val2) * Convert.ToSingle(ShapeData.AdjustValues.Items[0]) / 100000f;
                }
            }
            else if (val > val2)
            {
                num3 = Math.Min(val, val2) * 42533f / 100000f;
            }
            else
            {
                num3 = Math.Max(val, val2) * 42533f / 100000f;
            }
        }
        else if (val > val2)
        {
            num3 = Math.Min(val, val2) * 42533f / 100000f;
        }
        else
        {
            num3 = Math.Max(val, val2) * 42533f / 100000f;
        }
        // Width is divided by cos 18 degrees, about 0.951, and the left edge moved left by half
        // the extra, so a 100-wide box becomes about 105.15 wide starting about 2.57 further left.
        val = (float)((double)val / Math.Cos(AngleConversion.DegreesToRadians(18.0)));
        // Continuing the 100-high example, num4 is 7.467 and the inner vertical diameter num5 is
        // 85.066, with the inner horizontal diameter scaled by the same width-to-height ratio.
        float num4 = bounds.Height / 2f - num3;
        float num5 = val2 - 2f * num4;
        float num6 = num5 * val / val2;
        num = (float)((double)num - (double)val * (1.0 - Math.Cos(AngleConversion.DegreesToRadians(18.0))) / 2.0);
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] array = new PointF[3];
        for (int i = 0; i < 10; i++)
        {
            // Each pass adds two lines, from a tip to the inner vertex and on to the next tip;
            // every coordinate is truncated toward zero to a whole number.
            array[0] = new PointF((float)(int)((double)num + (double)val / 2.0 + Math.Cos(AngleConversion.DegreesToRadians(18 + i * 36)) * (double)val / 2.0), (float)(int)((double)num2 + (double)val2 / 2.0 + (0.0 - Math.Sin(AngleConversion.DegreesToRadians(18 + i * 36))) * (double)val2 / 2.0));
            array[2] = new PointF((float)(int)((double)num + (double)val / 2.0 + Math.Cos(AngleConversion.DegreesToRadians(18 + (i + 1) * 36)) * (double)val / 2.0), (float)(int)((double)num2 + (double)val2 / 2.0 + (0.0 - Math.Sin(AngleConversion.DegreesToRadians(18 + (i + 1) * 36))) * (double)val2 / 2.0));
            array[1] = new PointF((float)(int)((double)num + (double)val / 2.0 + Math.Cos(AngleConversion.DegreesToRadians(36 + i * 36)) * (double)num6 / 2.0), (float)(int)((double)num2 + (double)val2 / 2.0 + (0.0 - Math.Sin(AngleConversion.DegreesToRadians(36 + i * 36))) * (double)num5 / 2.0));
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
        }
        return graphicsPath;
    }
}
