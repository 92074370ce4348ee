/*
 * Builds the outline of a 24-point star inside a rectangle as a GraphicsPath. Outer points lie
 * every 15 degrees on the ellipse that fills the rectangle. Inner points sit midway between them
 * on a smaller ellipse, sized by the first adjustment value in ᜅ.tox.ᜀ read in 1/100000 units, or
 * by 38542 when none is set.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using INT = System.Int32;
using CHAR = System.Char;
using BOOLEAN = System.Boolean;
using BYTE = System.Byte;
using CHAR_POINTER = System.IntPtr;
using CONST_CHAR_POINTER = System.IntPtr;
using INT_POINTER = System.IntPtr;
using VOID = System.Void;

internal class Star24Shape : ShapeBase
{
    internal Star24Shape(RenderContext shape, float adjval1, float adjval2, spr៍ shape_context) : base(shape, adjval1, adjval2, shape_context)
    {
    }
    internal override GraphicsPath BuildTrianglePath(RectangleF rect)
    {
        float num = rect.X;
        float num2 = rect.Y;
        float width = rect.Width;
        float height = rect.Height;
        float num3 = 0f;
        if (ᜅ.tox != null && ᜅ.tox.ᜀ.Count > 0)
        {
            // Both branches pick the height: for 200x100 the min is 100, and for 100x200 the max
            // is 200.
            if (width > height)
            {
                num3 = Math.Min(width, height) * Convert.ToSingle(ᜅ.tox.ᜀ[0]) / 100000f;
            }
            else
            {
                num3 = Math.Max(width, height) * Convert.ToSingle(ᜅ.tox.ᜀ[0]) / 100000f;
            }
        }
        else
        {
            if (width > height)
            {
                num3 = Math.Min(width, height) * 38542f / 100000f;
            }
            else
            {
                num3 = Math.Max(width, height) * 38542f / 100000f;
            }
        }
        // For 200x100 with the default value, num3 is 38.542, num4 is 11.458, num5 is 77.084 and
        // num6 is 154.168, so the inner radii are 77.084 across and 38.542 down.
        float num4 = rect.Height / 2f - num3;
        float num5 = height - 2f * num4;
        float num6 = num5 * width / height;
        GraphicsPath graphicsPath = new GraphicsPath();

        PointF[] array = new PointF[3];
        int i = 0;
        while (i < 24)
        {
            // The sine is negated because screen y grows downward, and the int casts snap each
            // vertex to whole units.
            array[0] = new PointF((float)((int)(num + width / 2f + Math.Cos(AngleHelper.ᜁ((double)((float)i * 15f))) * (double)width / 2.0)), (float)((int)(num2 + height / 2f + -Math.Sin(AngleHelper.ᜁ((double)((float)i * 15f))) * (double)height / 2.0)));
            array[2] = new PointF((float)((int)(num + width / 2f + Math.Cos(AngleHelper.ᜁ((double)((float)(i + 1) * 15f))) * (double)width / 2.0)), (float)((int)(num2 + height / 2f + -Math.Sin(AngleHelper.ᜁ((double)((float)(i + 1) * 15f))) * (double)height / 2.0)));
            array[1] = new PointF((float)((int)(num + width / 2f + Math.Cos(AngleHelper.ᜁ(7.5 + i * 15)) * (double)num6 / 2.0)), (float)((int)(num2 + height / 2f + -Math.Sin(AngleHelper.ᜁ(7.5 + i * 15)) * (double)num5 / 2.0)));
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            i++;
        }

        return graphicsPath;
    }
}
