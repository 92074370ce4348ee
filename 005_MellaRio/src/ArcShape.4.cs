using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape : ShapeBase
{
	internal ArcShape(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		// Position comes from hcj/hck, not from bounds; only the size of bounds is used.
		float X = hcj;
		float Y = hck;
		float Width = bounds.Width;
		float Height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		float startAngle = default(float);
		float endAngle = default(float);
		if (ChartContext.aqeu != null && ChartContext.aqeu.mdt.Count > 0)
		{
			// Angles are stored in 60000ths of a degree. The sweep runs clockwise from start to end,
			// so an end angle smaller than the start wraps through 360.
			startAngle = Convert.ToSingle(ChartContext.aqeu.mdt[0]) / 60000f;
			endAngle = ChartContext.aqeu.mdt.Count > 1 ? Convert.ToSingle(ChartContext.aqeu.mdt[1]) / 60000f : 270f;
		}
		else
		{
			startAngle = 38f;
			endAngle = 270f;
		}
		float sweepAngle = endAngle - startAngle;
		if (sweepAngle < 0f) sweepAngle += 360f;
		graphicsPath.AddArc(X, Y, Width, Height, startAngle, sweepAngle);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
