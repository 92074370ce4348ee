/*
 * Builds a horizontal tab outline, rounded at one end and pointed at the other, with its direction
 * chosen by ShapeDefaults.atki.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CurvedTabShape : ShapeBase2
{
    internal CurvedTabShape(ShapeContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        GraphicsPath graphicsPath = new GraphicsPath();
        int tabKind = ShapeDefaults.atki;
        if (tabKind == 1 || tabKind == 2)
        {
            // For kinds 1 and 2, half an ellipse over the right third sweeps from the top round to
            // the bottom. Straight edges then run to a point at the left middle and back along the
            // top.
            graphicsPath.AddArc(x + 2f * width / 3f, y, width / 3f, height, 270f, 180f);
            graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
            graphicsPath.AddLine(x + width / 6f, y + height, x, y + height / 2f);
            graphicsPath.AddLine(x, y + height / 2f, x + width / 6f, y);
            graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
        }
        else if (tabKind == 3 || tabKind == 4)
        {
            // Kinds 3 and 4 mirror this, rounding the left third and pointing right; any other
            // kind leaves the path empty.
            graphicsPath.AddArc(x, y, width / 3f, height, 90f, 180f);
            graphicsPath.AddLine(x + width / 6f, y, x + 5f * width / 6f, y);
            graphicsPath.AddLine(x + 5f * width / 6f, y, x + width, y + height / 2f);
            graphicsPath.AddLine(x + width, y + height / 2f, x + 5f * width / 6f, y + height);
            graphicsPath.AddLine(x + 5f * width / 6f, y + height, x + width / 6f, y + height);
        }
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
