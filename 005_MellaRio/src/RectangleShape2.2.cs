/// <summary>
/// Returns a new path holding only the bounds rectangle, with no input from hex or any style-driven
/// adjustment.
/// </summary>
internal class RectangleShape2 : ShapePainter2
{
	internal RectangleShape2(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
		result.AddRectangle(bounds);
		return result;
	}
}
