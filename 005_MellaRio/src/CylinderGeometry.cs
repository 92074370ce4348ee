/*
 * Traces a band whose top and bottom edges are matching S-shaped waves joined by straight vertical
 * sides. Each wave is made of two half-ellipses, each half the width wide and a fifth of the
 * height tall. arme chooses which way the wave bends first.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CylinderGeometry : ShapePainter2
{
    internal CylinderGeometry(RenderContext2 context, float x, float y, ShapeStyle5 style)
        : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        int kind = ShapeData.arme;

        switch (kind)
        {
            case 1:
            case 3:
                // GDI+ measures angles clockwise with y pointing down. Starting at 180 and
                // sweeping -180 therefore traces the lower half of the left ellipse, and the next
                // arc traces the upper half of the right one, so the top edge dips then rises.
                // Example: a 100 by 50 bounds uses 50 by 10 ellipses, so the wave spans y 0 to 10
                // and the sides run from y 5 to 45.
                graphicsPath.AddArc(left, top, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddArc(left + 0.5f * width, top, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddLine(left + width, top + 0.1f * height, left + width, top + 0.9f * height);
                // The bottom wave is the top one shifted down by 0.8 of the height and traced
                // right to left, which keeps the two edges parallel.
                graphicsPath.AddArc(left + 0.5f * width, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddArc(left, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                graphicsPath.AddLine(left, top + 0.9f * height, left, top + 0.1f * height);
                break;
            case 2:
            case 4:
                // The sweeps are reversed here, so the top edge rises first and then dips.
                graphicsPath.AddArc(left, top, 0.5f * width, 0.2f * height, 180f, 180f);
                graphicsPath.AddArc(left + bounds.Width * 0.5f, top, 0.5f * width, 0.2f * height, 180f, -180f);
                graphicsPath.AddLine(left + width, top + 0.1f * height, left + width, top + 0.9f * height);
                graphicsPath.AddArc(left + bounds.Width * 0.5f, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, 180f);
                graphicsPath.AddArc(left, top + 0.8f * height, 0.5f * width, 0.2f * height, 0f, -180f);
                graphicsPath.AddLine(left, top + 0.9f * height, left, top + 0.1f * height);
                break;
        }
        // CloseFigure is not called. The final side ends where the first arc began, at (left, top
        // + 0.1 * height). Other arme values return an empty path.
        return graphicsPath;
    }
}
