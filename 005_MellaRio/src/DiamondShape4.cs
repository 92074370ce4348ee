/// <summary>
/// Builds a diamond path inscribed in a rectangle, with a horizontal line across its middle; the
/// constructor only forwards its arguments to ShapePainter2.
/// </summary>
internal class DiamondShape4 : ShapePainter2
{
	internal DiamondShape4(RenderContext2 context, float firstValue, float secondValue, ShapeStyle5 style)
		: base(context, firstValue, secondValue, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] array = new System.Drawing.PointF[4];
		// The corners run clockwise from the top middle: bounds (0,0,10,6) give (5,0), (10,3),
		// (5,6), (0,3).
		array[0] = new System.Drawing.PointF(x + width / 2f, y);
		array[1] = new System.Drawing.PointF(x + width, y + height / 2f);
		array[2] = new System.Drawing.PointF(x + width / 2f, y + height);
		array[3] = new System.Drawing.PointF(x, y + height / 2f);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(array);
		// A separate open segment from the left corner to the right corner draws the midline.
		graphicsPath.AddLine(x, y + height / 2f, x + width, y + height / 2f);
		return graphicsPath;
	}
}
