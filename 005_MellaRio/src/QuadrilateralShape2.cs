/// <summary>
/// Builds a four-point polygon on the bounds' corners in the order top-left, top-right,
/// bottom-left, bottom-right. In that order, the edge from top-right to bottom-left crosses the
/// closing edge from bottom-right to top-left at the centre, giving an hourglass outline.
/// </summary>
internal class QuadrilateralShape2 : ShapePainter2
{
	internal QuadrilateralShape2(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		System.Drawing.PointF[] array = new System.Drawing.PointF[4];
		array[0] = new System.Drawing.PointF(x, y);
		array[1] = new System.Drawing.PointF(x + width, y);
		array[2] = new System.Drawing.PointF(x, y + height);
		array[3] = new System.Drawing.PointF(x + width, y + height);
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
