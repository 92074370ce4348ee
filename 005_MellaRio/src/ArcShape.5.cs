using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape : ShapeBase
{
	internal ArcShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style)
		: base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = hem;
		float top = hen;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath path = new GraphicsPath();
		float startAngle = 0f;
		float endAngle = 0f;
		if (Layout2.Segments != null && Layout2.Segments.Values2.Count > 0)
		{
			// Stored angles are in 60000ths of a degree, so 5400000 becomes 90 degrees. A missing
			// Values2[1] leaves the end at 270.
			startAngle = Convert.ToSingle(Layout2.Segments.Values2[0]) / 60000f;
			endAngle = Layout2.Segments.Values2.Count > 1 ? Convert.ToSingle(Layout2.Segments.Values2[1]) / 60000f : 270f;
		}
		else
		{
			startAngle = 38f;
			endAngle = 270f;
		}
		// AddArc takes a sweep, not an end angle: 38 to 270 sweeps 232 degrees, clockwise; an end
		// below the start wraps through 360.
		float sweepAngle = endAngle - startAngle;
		if (sweepAngle < 0f) sweepAngle += 360f;
		path.AddArc(left, top, width, height, startAngle, sweepAngle);
		path.CloseFigure();
		return path;
	}
}
