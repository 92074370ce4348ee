/*
 * Builds the outline of a diamond inside a bounding rectangle: a four-point polygon through the
 * midpoints of the rectangle's edges, plus a horizontal line between the left and right corners.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DiamondShape2 : ShapeBase
{
	internal DiamondShape2(RenderContext3 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] points = new PointF[4];
		points[0] = new PointF(x + width / 2f, y);
		points[1] = new PointF(x + width, y + height / 2f);
		points[2] = new PointF(x + width / 2f, y + height);
		points[3] = new PointF(x, y + height / 2f);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(points);
		// This line runs at half height from the left vertex to the right one, so the path holds a
		// divider as well as the outline.
		graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return graphicsPath;
	}
}
