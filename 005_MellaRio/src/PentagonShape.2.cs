/*
 * Builds a five-sided polygon that fills the given bounds, with its point at the bottom or at the
 * top depending on the element's flip mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PentagonShape : ShapeElement
{
    internal PentagonShape(RenderContext context, float originX, float originY, ShapeStyle3 style)
        : base(context, originX, originY, style)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] array = new PointF[5];
        switch (element.FlipMode)
        {
            // Modes 1 and 4 put the apex at the bottom centre, with the side corners at 80% of the
            // height. For bounds 100 tall starting at y=0, those corners sit at y=80.
            case 1:
            case 4:
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + width, y);
                array[2] = new PointF(x + width, y + 0.8f * height);
                array[3] = new PointF(x + 0.5f * width, y + height);
                array[4] = new PointF(x, y + 0.8f * height);
                break;
            // Modes 2 and 3 put the apex at the top centre, with the shoulders 20% down and a flat
            // base.
            case 2:
            case 3:
                array[0] = new PointF(x, y + bounds.Height * 0.2f);
                array[1] = new PointF(x + width * 0.5f, y);
                array[2] = new PointF(x + width, y + 0.2f * height);
                array[3] = new PointF(x + width, y + height);
                array[4] = new PointF(x, y + height);
                break;
        }

        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }
}
