/*
 * Builds a diamond through the midpoints of a rectangle's edges, plus a line joining its left and
 * right corners.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class DiamondShape2 : ShapeBase
{
    internal DiamondShape2(RenderContext A_0, float A_1, float A_2, ShapeStyle2 A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        float x = A_0.X;
        float y = A_0.Y;
        float width = A_0.Width;
        float height = A_0.Height;
        PointF[] points = new PointF[]
        {
            new PointF(x + width / 2f, y),
            new PointF(x + width, y + height / 2f),
            new PointF(x + width / 2f, y + height),
            new PointF(x, y + height / 2f)
        };
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(points);
        // AddPolygon closes its figure, so this line forms a separate figure. For a box at (0,0)
        // sized 100×60, it runs from (0,30) to (100,30).
        graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
        return graphicsPath;
    }
}
