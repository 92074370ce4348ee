/// <summary>
/// Builds one of four banner outlines inside the bounds, chosen by hex.arme. Each is a rectangle
/// with one edge, the bottom for 1 and 4 or the top for 2 and 3, replaced by a cubic Bézier curve.
/// Both control points sit at mid-width, and one of them lies outside the bounds (1.13 or −0.13 of
/// the height) so the edge bows. Variants 1 and 4 mirror each other, as do 2 and 3. Any other value
/// adds no segments to the returned path.
/// </summary>
internal class BezierBannerShape : ShapePainter2
{
	internal BezierBannerShape(RenderContext2 context, float x, float y, ShapeStyle5 style)
		: base(context, x, y, style)
	{
	}
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath;
		System.Drawing.PointF[] array;
		System.Drawing.PointF secondControlPoint;
		System.Drawing.PointF firstControlPoint;
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		array = new System.Drawing.PointF[4];
		int variant = hex.arme;
		switch (variant)
		{
		// The top and right edges are straight, then the bottom curve runs right to left from 0.8
		// to 0.93 of the height. For bounds (0,0,100,50) the corners are (0,0), (100,0), (100,40)
		// and (0,46.5), with controls (50,40) and then (50,56.5).
		case 1:
			array[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
			array[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
			array[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + 0.8f * bounds.Height);
			array[3] = new System.Drawing.PointF(bounds.X, bounds.Y + 0.93f * bounds.Height);
			secondControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
			firstControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddBezier(array[2], firstControlPoint, secondControlPoint, array[3]);
			graphicsPath.AddLine(array[3], array[0]);
			break;
		// The curve runs left to right along the top, from 0.07 to 0.2 of the height, using the
		// control above the bounds first. The other three edges are straight.
		case 2:
			array[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height * 0.07f);
			array[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.2f);
			array[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
			secondControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
			firstControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
			graphicsPath.AddBezier(array[0], secondControlPoint, firstControlPoint, array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
			break;
		// Mirror of variant 2: the top falls from 0.2 to 0.07 of the height, and the controls are
		// taken in the opposite order.
		case 3:
			array[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height * 0.2f);
			array[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.07f);
			array[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[3] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height);
			secondControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y - bounds.Height * 0.13f);
			firstControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.2f * bounds.Height);
			graphicsPath.AddBezier(array[0], firstControlPoint, secondControlPoint, array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddLine(array[2], array[3]);
			graphicsPath.AddLine(array[3], array[0]);
			break;
		// Mirror of variant 1: the right end sits at 0.93 and the left end at 0.8 of the height,
		// with the control below the bounds taken first.
		case 4:
			array[0] = new System.Drawing.PointF(bounds.X, bounds.Y);
			array[1] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y);
			array[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + 0.93f * bounds.Height);
			array[3] = new System.Drawing.PointF(bounds.X, bounds.Y + 0.8f * bounds.Height);
			secondControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height * 1.13f);
			firstControlPoint = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + 0.8f * bounds.Height);
			graphicsPath.AddLine(array[0], array[1]);
			graphicsPath.AddLine(array[1], array[2]);
			graphicsPath.AddBezier(array[2], secondControlPoint, firstControlPoint, array[3]);
			graphicsPath.AddLine(array[3], array[0]);
			break;
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
