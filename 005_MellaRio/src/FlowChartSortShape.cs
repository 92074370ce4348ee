/*
 * Builds the outline for a flowchart sort symbol: a diamond whose corners sit at the midpoints of
 * the bounds' four edges, split by a horizontal line between its left and right corners.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlowChartSortShape : ShapeBase
{
    internal FlowChartSortShape(RenderContext context, float width, float height, ShapeStyle style)
        : base(context, width, height, style)
    {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left = bounds.X;
        float top = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] points = new PointF[4] {	new PointF(left + width/2, top),
											new PointF(left + width, top + height/2),
											new PointF(left + width/2, top + height),
											new PointF(left, top + height/2)};
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        // The divider goes from the left corner to the right corner, so the diamond is split into
        // top and bottom triangles.
        path.AddLine(left, top + height / 2, left + width, top + height / 2);
        return path;
    }
}
