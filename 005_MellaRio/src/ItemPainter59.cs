using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ItemPainter59 : ShapeElement
{
    internal ItemPainter59(RenderContext context, float left, float top, ShapeStyle3 style) : base(context, left, top, style)
    {
    }

    /// <summary>
    /// Adjustment angles are in 1/60000 of a degree, measured clockwise from the x-axis. The sweep
    /// runs clockwise from start to end, wrapping through 360 when end is below start.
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
                degVal2 = this.element.Adjustments.Values.Count > 1 ? Convert.ToSingle(this.element.Adjustments.Values[1]) / 60000f : 270f;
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
        float sweep = degVal2 - degVal;
        if (sweep < 0f) sweep += 360f;
        graphicsPath.AddArc(xArm, yArm, width, height, degVal, sweep);
        // Closing the figure adds the chord, so fill and outline share one path.
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
