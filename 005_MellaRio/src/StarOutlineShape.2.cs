/// <summary>
/// Builds a closed five-sided outline spanning the bounds size, offset by hdp and hdq. Its single
/// apex is at the bottom middle for arkt 2 or 3 and at the top middle for arkt 1 or 4. The other
/// corners sit at fixed fractions: 19% and 81% of the width (half the width times 0.38 and 0.62
/// from the left, or 0.62 either side of the middle) and 38% or 62% of the height.
/// </summary>
internal class StarOutlineShape : ShapeBase
{
	internal StarOutlineShape(RenderContext context, float offsetX, float offsetY, ShapeStyle2 style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.PointF[] points = new System.Drawing.PointF[5];
		// For any other arkt value all five points stay at (0, 0), so the path holds only
		// zero-length lines at the origin.
		switch (ShapeModel.arkt)
		{
		case 2:
		case 3:
			points[0] = new System.Drawing.PointF(hdp + bounds.Width / 2f * 0.38f, hdq);
			points[1] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + hdp, hdq);
			points[2] = new System.Drawing.PointF(bounds.Width + hdp, bounds.Height / 2f + bounds.Height / 2f * 0.24f + hdq);
			points[3] = new System.Drawing.PointF(bounds.Width / 2f + hdp, hdq + bounds.Height);
			points[4] = new System.Drawing.PointF(hdp, bounds.Height / 2f + bounds.Height / 2f * 0.24f + hdq);
			break;
		case 1:
		case 4:
			// With width 100 the lower corners land at hdp + 19 and hdp + 81, and the side points
			// at 38% of the height.
			points[0] = new System.Drawing.PointF(bounds.Width / 2f + hdp, hdq);
			points[1] = new System.Drawing.PointF(bounds.Width + hdp, bounds.Height / 2f - bounds.Height / 2f * 0.24f + hdq);
			points[2] = new System.Drawing.PointF(bounds.Width / 2f + bounds.Width / 2f * 0.62f + hdp, bounds.Height + hdq);
			points[3] = new System.Drawing.PointF(bounds.Width / 2f - bounds.Width / 2f * 0.62f + hdp, bounds.Height + hdq);
			points[4] = new System.Drawing.PointF(hdp, bounds.Height / 2f - bounds.Height / 2f * 0.24f + hdq);
			break;
		}
		// The five lines run in point order and CloseFigure ends the figure back at the first
		// point.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
