/*
 * Small static helpers over System.Drawing types: a path's bounds, copies of size and rectangle
 * values, widening from integer to float types, and a matrix's elements.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GeometryConverter
{
    internal static RectangleF GetPathBounds(GraphicsPath path)
    {
        return path.GetBounds();
    }

    internal static Size CloneSize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CloneRectF(RectangleF rect)
    {
        return new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
    }

    internal static Rectangle CloneRect(Rectangle rect)
    {
        return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
    }

    internal static RectangleF ToRectangleF(Rectangle rect)
    {
        // Uses the built-in implicit conversion from Rectangle to RectangleF.
        return rect;
    }

    internal static SizeF ToSizeF(Size size)
    {
        return size;
    }

    internal static float[] GetMatrixElements(Matrix matrix)
    {
        // Matrix.Elements returns a new six-float array each call, so changing it leaves the
        // matrix unchanged.
        return matrix.Elements;
    }
}
