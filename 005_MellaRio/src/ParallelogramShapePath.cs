/// <summary>
/// Builds a four-point GraphicsPath for a parallelogram whose top and bottom edges are shifted
/// against each other by 30% of the shorter side. Only the width and height of the bounds are used.
/// The position comes from originX and originY, and element.arlj sets which way the shape leans.
/// </summary>
internal class ParallelogramShapePath : ShapeElement {
	internal ParallelogramShapePath(RenderContext context, float x, float y, ShapeStyle3 style)
	: base(context, x, y, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[4];
		// For a 100 by 50 rectangle the shift is 0.3 * 50 = 15.
		float num = 0.3f * System.Math.Min(bounds.Width, bounds.Height);
		switch (element.arlj)
		{
		// Indents the top-left and bottom-right corners by the shift.
		case 1:
		case 3:
			array[0] = new System.Drawing.PointF(num + originX, originY);
			array[1] = new System.Drawing.PointF(bounds.Width + originX, originY);
			array[2] = new System.Drawing.PointF(bounds.Width - num + originX, bounds.Height + originY);
			array[3] = new System.Drawing.PointF(originX, bounds.Height + originY);
			break;
		// Mirrors the slant by indenting the top-right and bottom-left corners instead.
		case 2:
		case 4:
			array[0] = new System.Drawing.PointF(originX, originY);
			array[1] = new System.Drawing.PointF(bounds.Width - num + originX, originY);
			array[2] = new System.Drawing.PointF(bounds.Width + originX, bounds.Height + originY);
			array[3] = new System.Drawing.PointF(num + originX, bounds.Height + originY);
			break;
		}
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
