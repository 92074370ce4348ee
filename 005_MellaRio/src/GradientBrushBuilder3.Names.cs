using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>The brush of a gradient fill under the name the fill's brush builders call (auqr).</summary>
internal partial class GradientBrushBuilder3
{
    internal Brush auqr(GraphicsPath path, Pen pen, bool option, float brightness)
    {
        return CreateBrush(path, pen, option, brightness);
    }

    /// <summary>The brush for a rectangle: the gradient over a path that is the rectangle.</summary>
    internal Brush auqr(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        return CreateBrush(path, null, false, 1f);
    }
}
