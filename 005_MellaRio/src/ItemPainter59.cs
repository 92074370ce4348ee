using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter59 : ShapeElement
{
    internal ItemPainter59(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Adjustment angles are in 1/60000 of a degree. The sweep is end minus start, measured
    /// clockwise from the x-axis.
    /// </summary>
    internal override GraphicsPath CreateOutline(RectangleF bounds)
    {
        float xArm = this.originX;
        float yArm = this.originY;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        float degVal = 0f;
        float degVal2 = 0f;
        if (this.element.Adjustments != null)
        {
            if (this.element.Adjustments.Values.Count > 0)
            {
                degVal = Convert.ToSingle(this.element.Adjustments.Values[0]) / 60000f;
                degVal2 = Convert.ToSingle(this.element.Adjustments.Values[1]) / 60000f;
            }
            else
            {
                // The default arc starts at 38 degrees and ends at 270 degrees, a sweep of 232.
                degVal = 38f;
                degVal2 = 270f;
            }
        }
        else
        {
            degVal = 38f;
            degVal2 = 270f;
        }
        graphicsPath.AddArc(xArm, yArm, width, height, degVal, degVal2 - degVal);
        // Closing the figure adds the chord, so fill and outline share one path.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
