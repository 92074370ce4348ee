/*
 * Builds the outline of an isosceles triangle with its base along the top edge of the given bounds
 * and its apex at the bottom centre.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TriangleShape : ShapeElement
{
	#region .ctor
	internal TriangleShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style)
	{
	}
	#endregion
	#region methods
	
	internal override GraphicsPath GetShapePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;

		PointF[] polygonPoints = new PointF[3];
		polygonPoints[0] = new PointF(x, y);
		polygonPoints[1] = new PointF(x + width, y);
		// Apex: a 10 by 6 box at the origin gives (5, 6).
		polygonPoints[2] = new PointF(x + width / 2, y + height);

		GraphicsPath path = new GraphicsPath();
		path.AddPolygon(polygonPoints);
		return path;
	}
	#endregion

}
